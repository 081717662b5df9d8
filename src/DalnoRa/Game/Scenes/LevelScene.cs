/*
 * Sets up the level-select screen when it starts and gives it its button actions. Start begins an
 * ad check and makes sure game services are initialized. It then adds up the saved per-level
 * scores, shows the total and reports it. It may offer the next level in a popup, places an avatar
 * over the current level's button and scrolls the list to it. Last, it may award one tier of bonus
 * coins. The two public methods open the settings popup and the fortune wheel.
 */
using EasyMobile;
using DalnoRa.Core;
using DalnoRa.Game.Common;
using DalnoRa.Game.Popups;
using DalnoRa.Game.UI;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;

namespace DalnoRa.Game.Scenes
{
    /// <summary>
    /// This is the scene where you can select the levels to play.
    /// </summary>
    public class LevelScene : BaseScene
    {
        [SerializeField]
        private ScrollRect scrollRect;
        [SerializeField]
        private GameObject scrollView;
        /// <summary>
        /// Its CheckAds coroutine is started at the top of Start.
        /// </summary>
        [SerializeField]
        private rwCheckAds rwCheckAdslevel;
        [SerializeField]
        private GameObject avatarPrefab;
        [SerializeField]
        private GameObject rewardedAdButton;
        [SerializeField]
        private GameObject fortuneWheel;
        /// <summary>
        /// Sum of all stored level scores, built once in Start; it feeds the score text, the
        /// leaderboard report and the bonus tiers.
        /// </summary>
        private int scoretotal = 0;
        /// <summary>
        /// Found by object name at runtime rather than set in the inspector.
        /// </summary>
        private Text pontosLevelText;

        private void Awake()
        {
        }

        private void Start()
        {
            // Runs as a coroutine, so the rest of Start goes on without waiting for it.
            StartCoroutine(rwCheckAdslevel.CheckAds());
            // Skips ManagedInit when services are already up, for example when the scene is
            // entered again.
            if (!GameServices.IsInitialized())
            {
                GameServices.ManagedInit();
            }
            
            // Reads keys level_score_0 through level_score_500, 501 in all; absent keys read as 0.
            // Example: only levels 1 and 2 scored, at 1200 and 800, gives 2000.
            for (int j = 0; j < 501; j++)
            {
                scoretotal += (PlayerPrefs.GetInt("level_score_" + j));
            }
            // If the object or its Text is missing, a message is logged and neither score is
            // reported.
            GameObject pontosLevelTextParent = GameObject.Find("pontosLevelText");
            if (pontosLevelTextParent == null)
            {
                Debug.Log("pontosLevelText gameobject was not found by the name pontosLevelText");
            }
            else
            {
                this.pontosLevelText = pontosLevelTextParent.GetComponent<Text>();
                if (pontosLevelText == null)
                {
                    Debug.Log("Could not find Text Component of pontosLevelText, pontosLevelText is null");
                }
                else
                {
                    this.pontosLevelText.text = scoretotal.ToString();
                    // The total goes to the "Score" board and the next_level value to the "Level"
                    // board.
                    GameServices.ReportScore(scoretotal, "Score");
                    int next_level = PlayerPrefs.GetInt("next_level");
                    GameServices.ReportScore(next_level, "Level");
                }
            }


            // Read again here because the avatar placement below needs it; an absent key gives 0.
            int nextLevel = PlayerPrefs.GetInt("next_level");

            // "next" defaults to 1, so the popup is offered the first time; setting it to 0 keeps
            // it off while the key holds 0.
            if (nextLevel > 1 && PlayerPrefs.GetInt("next", 1) == 1)
            {
                PlayerPrefs.SetInt("next", 0);

                // One past the last level played; with no stored value this is 2.
                var numLevel = PlayerPrefs.GetInt("lastLevelPlayed", 1) + 1;
                var gameScene = GameObject.Find("LevelScene").GetComponent<LevelScene>();
                if (gameScene != null)
                {
                    // Zero or absent lives lead to the buy-lives popup instead.
                    int numLives = PlayerPrefs.GetInt("num_lives");
                    if (numLives > 0)
                    {
                        if (FileUtils.FileExists($"Levels/{numLevel}"))
                        {
                            gameScene.OpenPopup<StartGamePopup>("Popups/StartGamePopup", (popup) =>
                            {
                                // The stored last level changes only inside the callback, once the
                                // start popup has been opened.
                                PlayerPrefs.SetInt("lastLevelPlayed", numLevel);
                                popup.LoadLevelData(numLevel);
                            });
                        }
                        else
                        {
                            gameScene.OpenPopup<AlertPopup>("Popups/AlertPopup", (popup) =>
                            {
                                popup.SetText("This level does not exist.");
                            });
                        }
                    }
                    else
                    {
                        gameScene.OpenPopup<BuyLivesPopup>("Popups/BuyLivesPopup");
                    }
                }
            }

            // Scrolling stays locked until the avatar is placed; both branches below unlock it.
            scrollRect.vertical = false;

            rewardedAdButton.SetActive(true);

            // With worldPositionStays false, the avatar keeps its prefab-local layout under the
            // scroll content.
            var avatar = Instantiate(avatarPrefab);
            avatar.transform.SetParent(scrollView.transform, false);

            // 0 indicates a new start
            if (nextLevel == 0)
            {
                nextLevel = 1;
            }

            // If no button has that number, Start returns below with scrolling still locked, the
            // avatar at its spawn spot and no bonus check.
            LevelButton avatarLevelButton = null;

            // Find current level's level button
            foreach (LevelButton levelButton in scrollView.GetComponentsInChildren<LevelButton>())
            {
                // We found the right nextLevel
                if (levelButton.numLevel == nextLevel)
                {
                    avatarLevelButton = levelButton;
                    break;
                }
            }

            if (avatarLevelButton == null)
            {
                return;
            }

            // scroll to the right level button in the UI scroll box
            Vector2 nextLevelScrollPosition = scrollView.GetComponent<RectTransform>().anchoredPosition;

            // Both points are taken into the scroll rect's local space. The y difference is how
            // far the content must move to bring the button to the top. Example: content top at
            // 400 and button at -600 gives 1000.
            float scrollViewTop = scrollRect.transform.InverseTransformPoint(scrollView.GetComponent<RectTransform>().position).y;
            float nextLevelScrollViewY = scrollRect.transform.InverseTransformPoint(avatarLevelButton.transform.position).y;

            nextLevelScrollPosition.y = (scrollViewTop - nextLevelScrollViewY);
            // The new offset is applied only when it is smaller than the current one.
            if (nextLevelScrollPosition.y < scrollView.GetComponent<RectTransform>().anchoredPosition.y)
            {
                scrollView.GetComponent<RectTransform>().anchoredPosition = nextLevelScrollPosition;
            }

            // The avatar rests 0.75 world units above the button.
            var avatarTargetPosition = avatarLevelButton.transform.position + new Vector3(0, 0.75f, 0);

            LevelButton unlockedLevelButton = null;

            // When the manager flags an unlock, the avatar starts on the last selected level's
            // button and walks to the target.
            if (PuzzleMatchManager.instance.unlockedNextLevel)
            {
                foreach (LevelButton levelButton in scrollView.GetComponentsInChildren<LevelButton>())
                {
                    if (levelButton.numLevel == PuzzleMatchManager.instance.lastSelectedLevel)
                    {
                        unlockedLevelButton = levelButton;
                        break;
                    }
                }
            }
             
            // neben das letzte Level Symbol platzieren, und auf das Zielfeld bewegen
            if (unlockedLevelButton != null)
            {
                avatar.transform.position = unlockedLevelButton.transform.position + new Vector3(0, 0.75f, 0);
                // Wait 0.5 s, move for 0.8 s, then start floating and only then unlock scrolling.
                var sequence = LeanTween.sequence();
                sequence.append(0.5f);
                sequence.append(LeanTween.move(avatar, avatarTargetPosition, 0.8f));
                sequence.append(() => avatar.GetComponent<LevelAvatar>().StartFloatingAnimation());
                sequence.append(() => scrollRect.vertical = true);
            }
            else
            {
                // With no unlocked level, the avatar appears on the target at once.
                avatar.transform.position = avatarTargetPosition;
                avatar.GetComponent<LevelAvatar>().StartFloatingAnimation();
                scrollRect.vertical = true;
            }

            // give bonus coins at certain scores
            var bonusCoins = 100;
            // firstScoreBonus marks the first tier, and scoreBonus holds the threshold of the next
            // one. The else-if chain grants at most one tier per Start. Example: with a total of
            // 60000, the first visit grants the first tier; later visits step scoreBonus
            // 25000→50000→75000 and then stop.
            if (scoretotal > 10000 && PlayerPrefs.GetInt("firstScoreBonus", 0) != 10000)
            {
                PlayerPrefs.SetInt("firstScoreBonus", 10000);
                PlayerPrefs.SetInt("scoreBonus", 25000);
                OpenPopup<AlertPopup>("Popups/AlertPopupBonus");
                // BuyCoins is how the 100 bonus coins are credited.
                PuzzleMatchManager.instance.coinsSystem.BuyCoins(bonusCoins);
            }
            else if (scoretotal > 25000 && PlayerPrefs.GetInt("scoreBonus", 0) == 25000)
            {
                PlayerPrefs.SetInt("scoreBonus", 50000);
                OpenPopup<AlertPopup>("Popups/AlertPopupBonus");
                PuzzleMatchManager.instance.coinsSystem.BuyCoins(bonusCoins);
            }
            else if (scoretotal > 50000 && PlayerPrefs.GetInt("scoreBonus", 0) == 50000)
            {
                PlayerPrefs.SetInt("scoreBonus", 75000);
                OpenPopup<AlertPopup>("Popups/AlertPopupBonus");
                PuzzleMatchManager.instance.coinsSystem.BuyCoins(bonusCoins);
            }
            else if (scoretotal > 75000 && PlayerPrefs.GetInt("scoreBonus", 0) == 75000)
            {
                PlayerPrefs.SetInt("scoreBonus", 100000);
                OpenPopup<AlertPopup>("Popups/AlertPopupBonus");
                PuzzleMatchManager.instance.coinsSystem.BuyCoins(bonusCoins);
            }
            else if (scoretotal > 100000 && PlayerPrefs.GetInt("scoreBonus", 0) == 100000)
            {
                PlayerPrefs.SetInt("scoreBonus", 125000);
                OpenPopup<AlertPopup>("Popups/AlertPopupBonus");
                PuzzleMatchManager.instance.coinsSystem.BuyCoins(bonusCoins);
            }
            else if (scoretotal > 125000 && PlayerPrefs.GetInt("scoreBonus", 0) == 125000)
            {
                PlayerPrefs.SetInt("scoreBonus", 150000);
                OpenPopup<AlertPopup>("Popups/AlertPopupBonus");
                PuzzleMatchManager.instance.coinsSystem.BuyCoins(bonusCoins);
            }
            else if (scoretotal > 150000 && PlayerPrefs.GetInt("scoreBonus", 0) == 150000)
            {
                // The step widens here, from 150000 to 200000.
                PlayerPrefs.SetInt("scoreBonus", 200000);
                OpenPopup<AlertPopup>("Popups/AlertPopupBonus");
                PuzzleMatchManager.instance.coinsSystem.BuyCoins(bonusCoins);
            }
            else if (scoretotal > 200000 && PlayerPrefs.GetInt("scoreBonus", 0) == 200000)
            {
                PlayerPrefs.SetInt("scoreBonus", 250000);
                OpenPopup<AlertPopup>("Popups/AlertPopupBonus");
                PuzzleMatchManager.instance.coinsSystem.BuyCoins(bonusCoins);
              
            }
            else if (scoretotal > 250000 && PlayerPrefs.GetInt("scoreBonus", 0) == 250000)
            {
                PlayerPrefs.SetInt("scoreBonus", 300000);
                OpenPopup<AlertPopup>("Popups/AlertPopupBonus");
                PuzzleMatchManager.instance.coinsSystem.BuyCoins(bonusCoins);
  
            }
            else if (scoretotal > 300000 && PlayerPrefs.GetInt("scoreBonus", 0) == 300000)
            {
                PlayerPrefs.SetInt("scoreBonus", 500000);
                OpenPopup<AlertPopup>("Popups/AlertPopupBonus");
                PuzzleMatchManager.instance.coinsSystem.BuyCoins(bonusCoins);
                   
            }
            else if (scoretotal > 500000 && PlayerPrefs.GetInt("scoreBonus", 0) == 500000)
            {
                // Once scoreBonus is 1000000, no branch matches, so no more bonuses are given.
                PlayerPrefs.SetInt("scoreBonus", 1000000);
                OpenPopup<AlertPopup>("Popups/AlertPopupBonus");
                PuzzleMatchManager.instance.coinsSystem.BuyCoins(bonusCoins);
                 
            }
        }

        public void OnSettingsButtonPressed()
        {
            // Opens the settings popup through the base scene's popup loader.
            OpenPopup<SettingsPopup>("Popups/SettingsPopup");
        }

        public void openFortuneWheel()
        {
            // Shows the wheel object and starts its ad check through the FortuneWheelManager
            // singleton.
            fortuneWheel.SetActive(true);
            StartCoroutine(FortuneWheelManager.instance.CheckAds());
        }
    }
}
