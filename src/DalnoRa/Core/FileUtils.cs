using UnityEngine;

namespace DalnoRa.Core
{
    /// <summary>
    /// Utilities for the game's data files.
    /// </summary>
    public static class FileUtils
    {
        /// <summary>
        /// Returns true if the Resources folder holds a text file at the given path.
        /// </summary>
        public static bool FileExists(string path)
        {
            return Resources.Load<TextAsset>(path) != null;
        }
    }
}
