using UnityEngine;

namespace DalnoRa.Game.UI
{
    /// <summary>
    /// A level's button on the level map.
    /// </summary>
    public class LevelButton : MonoBehaviour
    {
        public int numLevel;
    }
}
