// The start: it does Unity's part. It registers the popup prefabs, builds the scenes that the Unity
// editor would hold (blank art), delivers the player's button presses and runs the frames.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using DalnoRa.Core;
using DalnoRa.Game.Common;
using DalnoRa.Game.Popups;
using DalnoRa.Game.Scenes;
using DalnoRa.Game.UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Example
{
    public static void Main()
    {
        // The scene must exist before the first command, since most commands look objects up among
        // the live roots.
        Boot();
        // Reads one command per line until input ends; runs of spaces are collapsed by dropping
        // empty words, so "wait  1" still gives two words.
        for (string line; (line = Console.ReadLine()) != null;)
        {
            try
            {
                Console.WriteLine(Run(line.Split(' ', StringSplitOptions.RemoveEmptyEntries)));
            }
            catch (Exception e)
            {
                // Methods reached through SendMessage run by reflection, and their exceptions come
                // wrapped, so the inner message is printed when there is one; a bad number or a
                // missing word ends up here too, as a FormatException or an
                // IndexOutOfRangeException.
                Console.WriteLine("error: " + (e.InnerException ?? e).Message);
            }
        }
    }

    static string Run(string[] words)
    {
        // A blank line has no first word, so the switch gets null and the reply is an empty line.
        switch (words.FirstOrDefault())
        {
            case "set":
                PlayerPrefs.SetInt(words[1], int.Parse(words[2]));
                return $"{words[1]} = {words[2]}";
            case "get":
                return $"{words[1]} = {PlayerPrefs.GetInt(words[1])}";
            case "click":
                // Only active objects are searched, so an inactive object or a registered prefab
                // gives the "no active object" reply.
                var target = GameObject.Find(words[1]);
                if (target == null) return "no active object " + words[1];
                // Words after the method name are parsed as integers and boxed, so a line with two
                // extra numbers passes two int arguments to every component of the object that has
                // a method of that name.
                target.SendMessage(words[2], words.Skip(3).Select(int.Parse).Cast<object>().ToArray());
                return "clicked";
            case "open":
                // The word is prefixed to reach the registered "Popups/" prefab; if no active
                // BaseScene exists, the lookup gives null and the call throws, which Main prints
                // as an error.
                Object.FindObjectOfType<BaseScene>().OpenPopup<Popup>("Popups/" + words[1]);
                return "opened";
            case "wait":
                // Parsed with the invariant culture, so a dot is always the decimal mark; the time
                // becomes frames of 1/60 s, so "wait 0.5" runs 30 frames.
                Engine.RunFrames(float.Parse(words[1], CultureInfo.InvariantCulture));
                return "waited";
            case "show":
                // Every root is printed with its active subtree, and the reply names the last
                // loaded scene.
                Engine.roots.ForEach(g => Show(g, ""));
                return "scene " + Engine.scene;
            case null:
                return "";
            default:
                return "unknown command " + words[0];
        }
    }

    /// <summary>
    /// An inactive object is skipped together with all its children; the position printed is the
    /// world position, and each level of children is indented two more spaces.
    /// </summary>
    static void Show(GameObject g, string indent)
    {
        if (!g.activeSelf) return;
        var line = $"{indent}{g.name} {g.transform.position}";
        if (g.GetComponent<Text>() is Text text) line += $" text \"{text.text}\"";
        if (g.GetComponent<Image>() is Image image) line += $" image {image.color}";
        if (g.GetComponent<Button>() is Button button) line += button.interactable ? " button" : " button locked";
        // A sound is reported only while its source says it is playing.
        if (g.GetComponent<AudioSource>() is AudioSource audio && audio.isPlaying) line += " sound played";
        if (g.GetComponent<ParticleSystem>() is ParticleSystem particles) line += $" particles {particles.main.startColor}";
        Console.WriteLine(line);
        for (int i = 0; i < g.transform.childCount; i++) Show(g.transform.GetChild(i).gameObject, indent + "  ");
    }

    /// <summary>
    /// Clears what an earlier start left, registers the prefabs and loads the first scene.
    /// </summary>
    public static void Boot()
    {
        // The roots are copied first because destroying a root detaches it from the root list.
        // Kept objects go too, and since destroyed objects compare equal to null, a singleton left
        // from an earlier start no longer blocks the new one.
        Engine.roots.ToList().ForEach(g => Object.Destroy(g));
        // The three alert prefabs share one layout; only the bonus one is given body text in
        // advance.
        foreach (var name in new[] { "AlertPopup", "AlertPopup2", "AlertPopupBonus" })
        {
            var alert = new GameObject(name);
            var bonus = name == "AlertPopupBonus" ? "You earned 100 bonus coins!" : "";
            // Private serialized fields are filled by reflection, as the inspector would fill
            // them.
            Set(alert.AddComponent<AlertPopup>(), ("titleText", Label(alert, "Title")), ("bodyText", Label(alert, "Text", bonus)));
            // Registering removes the object from the roots, so the prefab itself is never shown,
            // found or destroyed by a scene load; only its clones appear.
            Engine.Register("Popups/" + name, alert);
        }
        var start = new GameObject("StartGamePopup");
        Set(start.AddComponent<StartGamePopup>(), ("levelText", Label(start, "Level")));
        var shop = new GameObject("BuyCoinsPopup");
        var loading = Label(shop, "Loading", "Loading...").gameObject;
        // The loading label starts hidden and is shown when a purchase starts.
        loading.SetActive(false);
        Set(shop.AddComponent<BuyCoinsPopup>(), ("loadingPopup", loading));
        var lives = new GameObject("BuyLivesPopup");
        lives.AddComponent<BuyLivesPopup>();
        var settings = new GameObject("SettingsPopup");
        settings.AddComponent<SettingsPopup>();
        foreach (var popup in new[] { start, shop, lives, settings }) Engine.Register("Popups/" + popup.name, popup);
        // This must be set before LoadScene, which calls it to build each scene.
        Engine.build = Build;
        SceneManager.LoadScene("HomeScene");
    }

    /// <summary>
    /// Builds the named scene as the Unity editor holds it, each field set as the inspector would.
    /// </summary>
    public static void Build(string scene)
    {
        // Any other name builds nothing, which leaves an empty scene apart from kept objects.
        if (scene == "HomeScene")
        {
            new GameObject("HomeScene").AddComponent<BaseScene>();
            new GameObject("PuzzleMatchManager").AddComponent<PuzzleMatchManager>();
            var easyMobile = new GameObject("EasyMobile");
            easyMobile.AddComponent<LocalisationTexts>();
            // EasyMobile's own runtime keeps its object across loads.
            Object.DontDestroyOnLoad(easyMobile);
            var particlePlay = new GameObject("ParticlePlay").AddComponent<ParticlePlay>();
            // There are eight slots: slot i puts its image at (2i, 1) and its audio button at (2i,
            // 0), so slot 3 uses (6, 1) and (6, 0).
            for (int i = 1; i <= 8; i++)
            {
                var image = Child(particlePlay.gameObject, "Image" + i, i * 2, 1);
                image.AddComponent<Image>();
                image.AddComponent<AudioSource>();
                Set(particlePlay, ("Image" + i, image));
                // Slots 2, 5 and 8 get only an image, so their audio, particle and colour fields
                // keep their defaults.
                if (i == 2 || i == 5 || i == 8) continue;
                var audio = Child(particlePlay.gameObject, "ImageAudio" + i, i * 2, 0);
                audio.AddComponent<AudioSource>();
                audio.AddComponent<Button>();
                var particle = new GameObject("Particle" + i);
                // Each particle object is registered as a prefab under its slot number, so it is
                // absent from the scene while the field still refers to its ParticleSystem.
                Engine.Register("Particles/" + i, particle);
                // The colours run from mostly green to mostly red across the slots: slot 1 gets
                // (0.125, 0.875, 0.5) and slot 7 gets (0.875, 0.125, 0.5).
                Set(particlePlay, ("ImageAudio" + i, audio), ("ParticleImage" + i, particle.AddComponent<ParticleSystem>()),
                    ("ParticleColor" + i, new Color(i / 8f, 1 - i / 8f, 0.5f)));
            }
            new GameObject("DelPlayPrefs").AddComponent<DelPlayPrefs>();
            new GameObject("SceneTransition").AddComponent<SceneTransition>();
        }
        else if (scene == "LevelScene")
        {
            var levelScene = new GameObject("LevelScene");
            var scrollRect = Child(levelScene, "ScrollRect");
            var scrollView = Child(scrollRect, "ScrollView");
            // Level i sits at (0, 2i) in the scroll view and gets number i, so Level10 is at (0,
            // 20).
            for (int i = 1; i <= 10; i++) Child(scrollView, "Level" + i, 0, i * 2).AddComponent<LevelButton>().numLevel = i;
            var avatar = new GameObject("Avatar");
            avatar.AddComponent<LevelAvatar>();
            // The avatar is a prefab too, held out of the scene until something clones it.
            Engine.Register("Avatar", avatar);
            var adButton = Child(levelScene, "RewardedAdButton", 3, 0);
            adButton.AddComponent<Button>();
            var wheel = Child(levelScene, "FortuneWheel");
            var wheelButton = Child(wheel, "WheelAdButton");
            wheelButton.AddComponent<Button>();
            // The wheel's ad checker lives on the wheel's own button, so the wheel's CheckAds
            // locks and unlocks that button.
            Set(wheel.AddComponent<FortuneWheelManager>(), ("adButton", wheelButton.AddComponent<rwCheckAds>()));
            // The wheel is hidden from the start, so its Awake, which sets
            // FortuneWheelManager.instance, runs only once it is activated.
            wheel.SetActive(false);
            Child(levelScene, "pontosLevelText", 0, 5).AddComponent<Text>();
            // One button object serves both as the host of rwCheckAdslevel and as
            // rewardedAdButton.
            Set(levelScene.AddComponent<LevelScene>(), ("scrollRect", scrollRect.AddComponent<ScrollRect>()), ("scrollView", scrollView),
                ("rwCheckAdslevel", adButton.AddComponent<rwCheckAds>()), ("avatarPrefab", avatar), ("rewardedAdButton", adButton), ("fortuneWheel", wheel));
        }
    }

    /// <summary>
    /// The child is parented without keeping its world position, and then its local position is
    /// set, so x and y are relative to the parent.
    /// </summary>
    static GameObject Child(GameObject parent, string name, float x = 0, float y = 0)
    {
        var child = new GameObject(name);
        child.transform.SetParent(parent.transform, false);
        child.transform.localPosition = new Vector3(x, y, 0);
        return child;
    }

    static Text Label(GameObject parent, string name, string text = "")
    {
        var label = Child(parent, name).AddComponent<Text>();
        label.text = text;
        return label;
    }

    /// <summary>
    /// Each field is looked up by name on the static type T; a name that T lacks, including a
    /// private field of a base class, gives null, and the SetValue call then throws a
    /// NullReferenceException.
    /// </summary>
    static void Set<T>(T target, params (string field, object value)[] fields)
    {
        foreach (var (field, value) in fields)
            typeof(T).GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
    }
}
