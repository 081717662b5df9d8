using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace DalnoRa.Core
{
    /// <summary>
    /// This class fades the screen to a colour, loads a scene and fades back in.
    /// </summary>
    public class Transition : MonoBehaviour
    {
        /// <summary>
        /// Loads the given scene, fading to the given colour in the first half of the duration and
        /// back in the second half.
        /// </summary>
        public static void LoadLevel(string level, float duration, Color color)
        {
            var transition = new GameObject("Transition");
            DontDestroyOnLoad(transition);
            var image = transition.AddComponent<Image>();
            var component = transition.AddComponent<Transition>();
            component.StartCoroutine(component.Fade(image, level, duration / 2, color));
        }

        private IEnumerator Fade(Image image, string level, float halfDuration, Color color)
        {
            for (float t = 0; t < halfDuration; t += Time.deltaTime)
            {
                image.color = new Color(color.r, color.g, color.b, t / halfDuration);
                yield return null;
            }
            SceneManager.LoadScene(level);
            for (float t = 0; t < halfDuration; t += Time.deltaTime)
            {
                image.color = new Color(color.r, color.g, color.b, 1 - t / halfDuration);
                yield return null;
            }
            Destroy(gameObject);
        }
    }
}
