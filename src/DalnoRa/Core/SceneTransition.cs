using DalnoRa.Core;
using UnityEngine;

namespace DalnoRa.Core
{
    /// <summary>
    /// This script performs a scene transition.
    /// </summary>
    public class SceneTransition : MonoBehaviour
    {
        // Parameters.
        public string scene = "LevelScene";
        public float duration = 1.0f;
        public Color color = Color.black;

        /// <summary>
        /// Performs the scene transition.
        /// </summary>
        public void PerformTransition()
        {
            Transition.LoadLevel(scene, duration, color);
        }

        public void PerformTransitionNext()
        {
            // The flag is written before the load starts, so it is already stored when the next
            // scene opens.
            PlayerPrefs.SetInt("next", 1);
            Transition.LoadLevel(scene, duration, color);
        }
    }
}
