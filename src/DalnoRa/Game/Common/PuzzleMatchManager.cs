/*
 * Keeps a single manager alive across scene loads: the first one to wake becomes the static
 * instance and is kept, and any later copy destroys its own object. The first one also reads the
 * game configuration and creates the purchase manager.
 */
using UnityEngine;

namespace DalnoRa.Game.Common
{
    /// <summary>
    /// This class holds the game's state that lives across scenes.
    /// </summary>
    public class PuzzleMatchManager : MonoBehaviour
    {
        public static PuzzleMatchManager instance;

        public GameConfig gameConfig;
        public CoinsSystem coinsSystem = new CoinsSystem();
        public IapManager iapManager;
        public bool unlockedNextLevel;
        public int lastSelectedLevel;

        private void Awake()
        {
            if (instance != null)
            {
                Destroy(gameObject);
                return;
            }
            instance = this;
            DontDestroyOnLoad(gameObject);
            // A missing game_configuration resource makes Load return null, and reading its text
            // then throws.
            gameConfig = JsonUtility.FromJson<GameConfig>(Resources.Load<TextAsset>("game_configuration").text);
            iapManager = new IapManager();
        }
    }
}
