using UnityEngine;

namespace DalnoRa.Game.UI
{
    /// <summary>
    /// The player's avatar on the level map.
    /// </summary>
    public class LevelAvatar : MonoBehaviour
    {
        /// <summary>
        /// Moves the avatar a little up and down, forever.
        /// </summary>
        public void StartFloatingAnimation()
        {
            var position = transform.position;
            var sequence = LeanTween.sequence();
            sequence.append(LeanTween.move(gameObject, position + new Vector3(0, 0.1f, 0), 0.5f));
            sequence.append(LeanTween.move(gameObject, position, 0.5f));
            sequence.append(StartFloatingAnimation);
        }
    }
}
