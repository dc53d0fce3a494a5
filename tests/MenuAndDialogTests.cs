/*
 * Covers the splash, the level menu, the dialog scene and sound handling, each test building only
 * the objects the script under test needs. DialogScene and Character assemble a dialog scene of
 * eight packs with characters placed in them by index. Engine.AddScene registers scenes by name,
 * optionally with a builder such as Build in the sound test, so loads between them can be
 * followed.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuAndDialogTests : Scene
{
    /// <summary>
    /// Splash must set its animator's Splash bool, start the audio one frame after each of 0.1, 0.6
    /// and 0.9 s, and load Main Menu one frame after 2.3 s; Stop clears each play so the next check
    /// sees a new one.
    /// </summary>
    [Fact]
    public void SplashTriggersPlaysThriceAndLoadsSceneOne()
    {
        Engine.AddScene("Splash");
        Engine.AddScene("Main Menu");
        Engine.Open("Splash");
        var splash = Make("Splash");
        var audio = splash.AddComponent<AudioSource>();
        splash.AddComponent<Animator>();
        splash.AddComponent<Splash>();
        Engine.Frame();
        Assert.True(splash.GetComponent<Animator>().GetBool("Splash"));
        foreach (var time in new[] { 0.1f, 0.6f, 0.9f })
        {
            RunTo(time);
            Assert.False(audio.isPlaying);
            Engine.Frame();
            Assert.True(audio.isPlaying);
            audio.Stop();
        }
        RunTo(2.3f);
        Assert.Equal("Splash", Application.loadedLevelName);
        Engine.Frame();
        Assert.Equal("Main Menu", Application.loadedLevelName);
    }

    /// <summary>
    /// A non-interactable button with a Label text child.
    /// </summary>
    static GameObject LevelButton(string name, GameObject parent = null)
    {
        var button = Make(name, parent);
        button.AddComponent<Button>().interactable = false;
        Add<Text>("Label", button);
        return button;
    }

    /// <summary>
    /// With lastSubmittedLevel 2 and three levels, the panel, which starts with one stale button,
    /// must hold four children labelled Level1 to Level4 after a frame, of which only the second
    /// and third are interactable; the fourth must still exist a frame later, and clicking the
    /// third opens level 3.
    /// </summary>
    [Fact]
    public void LevelMenuRebuildsButtonsUnlocksFinishedLevelsAndOpensThem()
    {
        PlayerPrefs.SetInt("lastSubmittedLevel", 2);
        var panel = Make("Content");
        LevelButton("Button", panel);
        var prefab = LevelButton("LevelButton");
        Engine.Register("LevelButton", prefab);
        var menu = Add<LevelManager>("Menu");
        menu.levelCount = 3;
        menu.contentPanel = panel;
        menu.levelButton = prefab;
        menu.createNewButtons = true;
        Engine.Frame();
        var buttons = Enumerable.Range(0, panel.transform.childCount).Select(i => panel.transform.GetChild(i)).ToArray();
        Engine.Frame();
        Assert.False(buttons[3] == null);
        Assert.Equal(new[] { "Level1", "Level2", "Level3", "Level4" }, buttons.Select(b => b.GetChild(0).GetComponent<Text>().text));
        Assert.Equal(new[] { false, true, true, false }, buttons.Select(b => b.GetComponent<Button>().interactable));
        buttons[2].GetComponent<Button>().onClick.Invoke();
        Engine.Frame();
        Assert.Equal("level 3", Application.loadedLevelName);
    }

    /// <summary>
    /// Speed 10, a walk target made under the pack, a hidden message box with a Text child and a
    /// single line.
    /// </summary>
    static DialogController Character(string name, GameObject pack, string line, float x)
    {
        var character = Add<DialogController>(name, pack, x, 0);
        character.speed = 10;
        character.truePosition = Make(name + "Spot", pack).transform;
        character.messageBox = Make(name + "Box", pack);
        character.messageBox.SetActive(false);
        Add<Text>("Text", character.messageBox);
        character.messageTexts = new[] { line };
        return character;
    }

    /// <summary>
    /// Sets lastSubmittedLevel before opening DialogScene, so the controller sees it when choosing
    /// a pack.
    /// </summary>
    static DialogSceneController DialogScene(int lastLevel, params (string name, int pack, string line, float x)[] characters)
    {
        PlayerPrefs.SetInt("lastSubmittedLevel", lastLevel);
        Engine.Open("DialogScene");
        Add<GoogleAnalyticsV3>("GAv3");
        Add<LoadingScreen>("LoadingCanvas");
        var packs = Enumerable.Range(0, 8).Select(i => Make("Pack" + i)).ToArray();
        foreach (var (name, pack, line, x) in characters)
            Character(name, packs[pack], line, x);
        var scene = Add<DialogSceneController>("Main Camera");
        scene.dialogPacks = packs;
        return scene;
    }

    /// <summary>
    /// After level 1 only pack 1 shows; KelOglan walks from x 5 to the origin by 0.6 s and says the
    /// part of its line before '/', then Kara, named after it, says Bye without the trailing '_',
    /// and level 2 loads between 3.85 and 3.95 s.
    /// </summary>
    [Fact]
    public void DialogShowsTheLastLevelsPackHandsOnAndOpensTheNextLevel()
    {
        var scene = DialogScene(1, ("Dede", 0, "Hi", 0), ("KelOglan", 1, "Hello/Kara", 5), ("Kara", 1, "Bye_", -5));
        var kel = GameObject.Find("KelOglan").GetComponent<DialogController>();
        var kara = GameObject.Find("Kara").GetComponent<DialogController>();
        Engine.Frame();
        Assert.Equal(new[] { false, true }, scene.dialogPacks.Take(2).Select(p => p.activeSelf));
        Assert.Equal(new[] { "Dialog Scene" }, GameObject.Find("GAv3").GetComponent<GoogleAnalyticsV3>().screens);
        RunTo(0.6f);
        Assert.Equal(Vector3.zero, kel.transform.position);
        Assert.Equal("Hello", kel.messageBox.transform.GetChild(0).GetComponent<Text>().text);
        Assert.False(kara.messageBox.activeSelf);
        RunTo(2.2f);
        Assert.True(kel.messageBox.activeSelf);
        RunTo(2.3f);
        Assert.False(kel.messageBox.activeSelf);
        Assert.Equal("Bye", kara.messageBox.transform.GetChild(0).GetComponent<Text>().text);
        RunTo(3.85f);
        Assert.Equal("DialogScene", Application.loadedLevelName);
        RunTo(3.95f);
        Assert.Equal("level 2", Application.loadedLevelName);
    }

    /// <summary>
    /// After level 7, progress is reset to 0 and Main Menu loads within 2.5 s; in a fresh dialog
    /// scene, Back plays Sounds0 at once and loads Main Menu a frame later.
    /// </summary>
    [Fact]
    public void DialogAfterLevelSevenResetsProgressAndBackGoesToTheMenuWithAClick()
    {
        DialogScene(7, ("KelOglan", 7, "The end_", 0));
        Engine.Run(2.5f);
        Assert.Equal(0, PlayerPrefs.GetInt("lastSubmittedLevel"));
        Assert.Equal("Main Menu", Application.loadedLevelName);

        Engine.Reset();
        var scene = DialogScene(0, ("Dede", 0, "Hi", 0));
        var sounds = Sounds();
        Engine.Frame();
        scene.Back();
        Assert.Equal("Sounds0", Playing(sounds, 1));
        Engine.Frame();
        Assert.Equal("Main Menu", Application.loadedLevelName);
    }

    /// <summary>
    /// Build runs for each scene; first keeps the sounds object made on the first load, which must
    /// be the S&amp;M object still found after level 6 loads.
    /// </summary>
    [Fact]
    public void SoundPlaysOnlyWhenOnAndOneSoundAndMusicSurvivesLoads()
    {
        GameObject first = null;
        void Build()
        {
            var sounds = Sounds();
            sounds.AddComponent<SoundAndMusic>().isPersistant = true;
            Add<HeliSound>("Heli").gameObject.AddComponent<AudioSource>();
            first ??= sounds;
        }
        Engine.AddScene("level 1", Build);
        Engine.AddScene("level 6", Build);
        Engine.Open("level 1");
        // With Sound 0, PlaySound plays nothing; after Sound is set to 1, the same call plays
        // OtherSounds2.
        PlayerPrefs.SetInt("Sound", 0);
        Engine.Frame();
        var others = first.transform.GetChild(2).GetComponent<OtherSounds>();
        others.PlaySound(2);
        Assert.Null(Playing(first, 2));
        PlayerPrefs.SetInt("Sound", 1);
        Engine.Frame();
        others.PlaySound(2);
        Assert.Equal("OtherSounds2", Playing(first, 2));
        // The Heli source is silent on level 1 but at full volume on level 6.
        Assert.Equal(0, GameObject.Find("Heli").GetComponent<AudioSource>().volume);

        Application.LoadLevel("level 6");
        Engine.Run(0.04f);
        Assert.True(GameObject.Find("S&M") == first);
        Assert.Equal(1, GameObject.Find("Heli").GetComponent<AudioSource>().volume);
    }
}
