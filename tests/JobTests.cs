/*
 * Runs the game's scenes under xUnit facts. Each test resets saved prefs and advertising flags,
 * calls Example.Boot, then loads LevelScene or sends messages to objects found by name. It
 * advances simulated time with Engine.RunFrames and checks prefs, on-screen text and component
 * state. The helpers share one process-wide object registry and PlayerPrefs, so every lookup sees
 * whatever the earlier calls in the same test created, and tests must run one at a time.
 */
using System;
using System.IO;
using System.Linq;
using DalnoRa.Core;
using DalnoRa.Game.Common;
using DalnoRa.Game.Popups;
using DalnoRa.Game.UI;
using EasyMobile;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

// The stand-in engine is one static world.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each job of ../shared/JOBS.md, started as the player or Unity starts it, on the start's scenes.
/// </summary>
public class JobTests
{
    /// <summary>
    /// xUnit builds a new instance per fact, so this reset runs before every test; Boot comes after
    /// the wipe so it never reads values left by a previous test.
    /// </summary>
    public JobTests()
    {
        PlayerPrefs.DeleteAll();
        Advertising.ResetRemoveAds();
        Advertising.rewardedAdReady = false;
        Example.Boot();
    }

    /// <summary>
    /// GameObject.Find gives null for an unknown name, so a wrong name fails here with a null
    /// dereference; the whole args array travels as the single message argument.
    /// </summary>
    static void Click(string name, string method, params object[] args) => GameObject.Find(name).SendMessage(method, args);
    static string TextOf(string name) => GameObject.Find(name).GetComponent<Text>().text;

    // Unity loads the scene and calls LevelScene.Start on the first frame.
    static void Visit()
    {
        // A single 1/60 s frame is enough for Start to run, so anything checked right after Visit
        // must happen in Start or earlier.
        SceneManager.LoadScene("LevelScene");
        Engine.RunFrames(1 / 60f);
    }

    [Fact]
    public void TotalScoreIsShownAndReported()
    {
        // The scores sit at sparse indices 0 and 500, so the expected total 100 + 250 = 350 only
        // holds if every level_score key is summed, not just a contiguous run.
        PlayerPrefs.SetInt("level_score_0", 100);
        PlayerPrefs.SetInt("level_score_500", 250);
        var output = new StringWriter();
        // Console output is redirected before the visit so the reported leaderboard line can be
        // read back from the writer.
        Console.SetOut(output);
        Visit();
        Assert.Equal("350", TextOf("pontosLevelText"));
        Assert.Contains("Leaderboard Score: 350", output.ToString());
    }

    [Fact]
    public void NextLevelPopupOpensOncePerSetting()
    {
        // With next_level 3 and lastLevelPlayed 4, the scene shows level 5 and stores 5 back;
        // "next" reads as 0 afterwards, so the second visit opens no StartGamePopup.
        PlayerPrefs.SetInt("next_level", 3);
        PlayerPrefs.SetInt("num_lives", 2);
        PlayerPrefs.SetInt("lastLevelPlayed", 4);
        Visit();
        Assert.Equal("5", TextOf("Level"));
        Assert.Equal(5, PlayerPrefs.GetInt("lastLevelPlayed"));
        Assert.Equal(0, PlayerPrefs.GetInt("next"));
        Visit();
        Assert.Null(Object.FindObjectOfType<StartGamePopup>());
    }

    [Fact]
    public void MissingLevelAlertsAndNoLivesOffersLives()
    {
        // A lastLevelPlayed of 10 has no level to open, so the alert text is expected; the second
        // visit sets next and zero lives to reach the lives offer instead.
        PlayerPrefs.SetInt("next_level", 3);
        PlayerPrefs.SetInt("num_lives", 1);
        PlayerPrefs.SetInt("lastLevelPlayed", 10);
        Visit();
        Assert.Equal("This level does not exist.", TextOf("Text"));
        PlayerPrefs.SetInt("next", 1);
        PlayerPrefs.SetInt("num_lives", 0);
        Visit();
        Assert.NotNull(Object.FindObjectOfType<BuyLivesPopup>());
    }

    [Fact]
    public void AvatarStandsAboveTheNextLevel()
    {
        PlayerPrefs.SetInt("next_level", 4);
        Visit();
        var button = GameObject.Find("Level4").transform.position;
        // Level4 sits at y 0, and the avatar is expected 0.75 units above the button it stands on.
        Assert.Equal(0, button.y, 0.001);
        Assert.Equal(button.y + 0.75f, Object.FindObjectOfType<LevelAvatar>().transform.position.y, 0.001);
        Assert.True(Object.FindObjectOfType<ScrollRect>().vertical);
    }

    [Fact]
    public void AvatarWalksFromTheLastSelectedLevelAfterAnUnlock()
    {
        PlayerPrefs.SetInt("next_level", 3);
        PuzzleMatchManager.instance.unlockedNextLevel = true;
        PuzzleMatchManager.instance.lastSelectedLevel = 2;
        Visit();
        var avatar = Object.FindObjectOfType<LevelAvatar>().transform;
        var scrollRect = Object.FindObjectOfType<ScrollRect>();
        Assert.Equal(GameObject.Find("Level2").transform.position.y + 0.75f, avatar.position.y, 0.001);
        // At 1.2 s the walk is still running and scrolling stays locked; by 1.4 s scrolling is
        // back and the avatar is within 0.05 of its spot above Level3.
        Engine.RunFrames(1.2f);
        Assert.False(scrollRect.vertical);
        Engine.RunFrames(0.2f);
        Assert.True(scrollRect.vertical);
        Assert.Equal(GameObject.Find("Level3").transform.position.y + 0.75f, avatar.position.y, 0.05);
    }

    [Fact]
    public void MilestonesGiveOneBonusPerVisit()
    {
        // One score of 60000 is enough for three milestone bonuses. Each of the first three visits
        // adds 100 coins and shows the bonus alert, giving 100, 200 and 300. The fourth visit adds
        // nothing and shows no alert.
        PlayerPrefs.SetInt("level_score_1", 60000);
        foreach (var (coins, bonus) in new[] { (100, true), (200, true), (300, true), (300, false) })
        {
            Visit();
            Assert.Equal(coins, PlayerPrefs.GetInt("num_coins"));
            Assert.Equal(bonus, GameObject.Find("AlertPopupBonus(Clone)") != null);
        }
    }

    [Fact]
    public void SettingsOpen()
    {
        Visit();
        Click("LevelScene", "OnSettingsButtonPressed");
        Assert.NotNull(GameObject.Find("SettingsPopup(Clone)"));
    }

    [Fact]
    public void AdButtonsWaitForARewardedAd()
    {
        Visit();
        Click("LevelScene", "openFortuneWheel");
        var buttons = new[] { "WheelAdButton", "RewardedAdButton" }.Select(name => GameObject.Find(name).GetComponent<Button>()).ToList();
        // Both ad buttons start disabled while no rewarded ad is ready; one more second of frames
        // lets them see the flag and enable.
        Assert.All(buttons, button => Assert.False(button.interactable));
        Advertising.rewardedAdReady = true;
        Engine.RunFrames(1);
        Assert.All(buttons, button => Assert.True(button.interactable));
    }

    [Fact]
    public void TransitionFadesAndLoadsTheScene()
    {
        // The "next" pref is set to 1 as soon as the transition starts. At 0.45 s the scene is
        // still HomeScene with the overlay nearly opaque. By 1.05 s LevelScene is loaded and the
        // overlay is gone.
        PlayerPrefs.SetInt("next", 0);
        Click("SceneTransition", "PerformTransitionNext");
        Assert.Equal(1, PlayerPrefs.GetInt("next"));
        Engine.RunFrames(0.45f);
        Assert.Equal("HomeScene", Engine.scene);
        Assert.InRange(GameObject.Find("Transition").GetComponent<Image>().color.a, 0.8f, 1f);
        Engine.RunFrames(0.6f);
        Assert.Equal("LevelScene", Engine.scene);
        Assert.Null(GameObject.Find("Transition"));
    }

    [Fact]
    public void DebugButtonsClearPrefsAndRemoveAds()
    {
        PlayerPrefs.SetInt("next_level", 7);
        var removed = false;
        // Subscribing before the debug click lets the test confirm the event fired as well as the
        // stored state.
        Advertising.AdsRemoved += () => removed = true;
        Click("DelPlayPrefs", "DelPrefs");
        Click("DelPlayPrefs", "RemoveAds");
        Assert.Equal(0, PlayerPrefs.GetInt("next_level"));
        Assert.True(removed && Advertising.IsAdRemoved());
        Click("DelPlayPrefs", "RestoreAds");
        Assert.False(Advertising.IsAdRemoved());
    }

    [Fact]
    public void PictureBurstsIntoParticles()
    {
        var particlePlay = Object.FindObjectOfType<ParticlePlay>();
        Click("ParticlePlay", "Play");
        var copy = GameObject.Find("Particle1(Clone)").GetComponent<ParticleSystem>();
        Assert.False(particlePlay.Image1.activeSelf);
        Assert.True(particlePlay.ImageAudio1.GetComponent<AudioSource>().isPlaying && copy.isPlaying);
        Assert.Equal(particlePlay.Image1.transform.position, copy.transform.position);
        Assert.Equal(particlePlay.ParticleColor1, copy.main.startColor);
        // The picture is hidden while its burst plays and comes back after 2 s; the particle clone
        // is destroyed by 10 s.
        Engine.RunFrames(2);
        Assert.True(particlePlay.Image1.activeSelf);
        Engine.RunFrames(8);
        Assert.Null(GameObject.Find("Particle1(Clone)"));
    }

    [Fact]
    public void Play3LocksItsButtonPlay2RecoloursPlay5Turns()
    {
        var particlePlay = Object.FindObjectOfType<ParticlePlay>();
        var button = particlePlay.ImageAudio3.GetComponent<Button>();
        Click("ParticlePlay", "Play3");
        Assert.True(particlePlay.Image3.activeSelf);
        // Play3 disables its button for about 3 s: still disabled at 2.9 s, enabled again at 3.1
        // s.
        Engine.RunFrames(2.9f);
        Assert.False(button.interactable);
        Engine.RunFrames(0.2f);
        Assert.True(button.interactable);
        Click("ParticlePlay", "Play2");
        var color = particlePlay.Image2.GetComponent<Image>().color;
        var channels = new[] { color.r, color.g, color.b };
        // Play2's new colour keeps at least one channel at 0 and its strongest channel between 0.5
        // and 1.
        Assert.Equal(0, channels.Min(), 0.001);
        Assert.InRange(channels.Max(), 0.5f, 1f);
        Click("ParticlePlay", "Play5");
        // The expected turn is 1000 / 60 ≈ 16.67 degrees, the same as 1000 degrees per second over
        // one 1/60 s step.
        Assert.Equal(1000 / 60f, particlePlay.Image5.transform.eulerAngles.z, 0.01);
    }

    static void BuyInShop(int numItem, bool paid)
    {
        Object.FindObjectOfType<BaseScene>().OpenPopup<BuyCoinsPopup>("Popups/BuyCoinsPopup");
        // The paid flag must be set before the button press, because the press starts the purchase
        // that reads it.
        UnityPurchasing.nextPurchasePaid = paid;
        Click("BuyCoinsPopup(Clone)", "OnBuyButtonPressed", numItem);
    }

    [Fact]
    public void UnpaidPurchaseShowsTheReason()
    {
        // A declined purchase of item 0 shows the reason, removes the loading indicator and adds
        // no coins.
        BuyInShop(0, false);
        Assert.Equal("The payment was declined.", TextOf("Text"));
        Assert.Null(GameObject.Find("Loading"));
        Assert.Equal(0, PlayerPrefs.GetInt("num_coins"));
    }

    [Fact]
    public void PaidPurchasesAddCoinsOrRemoveAds()
    {
        // Item 1 grants 1200 coins and its message; item 3 is the ad-removal product.
        BuyInShop(1, true);
        Assert.Equal(1200, PlayerPrefs.GetInt("num_coins"));
        Assert.Equal("You purchased 1200 coins!", TextOf("Text"));
        BuyInShop(3, true);
        Assert.True(Advertising.IsAdRemoved());
    }
}
