/*
 * Exercises the main menu scene. It covers restoring a save into money, the player display and
 * settings, choosing and buying vehicles, level selection with its loading bar, settings and
 * post-processing toggles, quitting and the log file, and touch orbit of the menu camera. Tests
 * that need a save write it with Saved and then call Reopen. The others start from a state that,
 * as BuyRefusedWhenMoneyShort shows, has no money and only the first vehicle unlocked.
 */
using System.IO;
using System.Linq;
using System.Text.Json;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest
{
    string SaveFile => Path.Combine(Save, "playerInfo.dat");
    /// <summary>
    /// Parses the save afresh on each call and returns a property's raw JSON text, so numbers come
    /// back as "700" and arrays as "[true,false,false,false]". GetProperty throws if the key is
    /// absent.
    /// </summary>
    string Data(string key) => JsonDocument.Parse(File.ReadAllText(SaveFile)).RootElement.GetProperty(key).GetRawText();
    string Text(string name) => Get<Text>(name).text;
    bool Shown(string name) => Obj(name).activeSelf;
    int Scene => Engine.ActiveScene.buildIndex;
    Vector3 Cam => Obj("Main Camera").transform.position;

    [Fact]
    public void M1_OpenMenuRestoresSave()
    {
        // The restored save must show the Shilka, which is curentPlayer 1, with its stats, quality
        // 1 and a 60 fps target. The mixer's "Game Voiume" must read -20.
        Saved("{\"curentPlayer\":1,\"money\":700,\"levelsUnlocked\":2,\"playerUnlock\":[true,true,false,false],\"qualtyIndex\":1,\"frameRate\":1,\"controls\":1,\"volume\":-20,\"sensitivty\":8}");
        Reopen();
        Assert.Equal("700$", Text("Money Text"));
        Assert.True(Obj("Shilka Display(Clone)").activeInHierarchy);
        Assert.Equal("selected", Get<Image>("Shilka select").sprite.name);
        Assert.Equal(new[] { "Shilka", "15", "1750", "3000", "900" }, new[] { "Player Name", "Gun Damege", "Gun Range", "Radar Range", "RPM" }.Select(n => Get<TMP_Text>(n).text));
        Assert.Equal(1750, Get<Slider>("Gun Range Slider").value);
        Assert.True(Shown("Play Button"));
        // The Level 2 button becomes interactable only once Play opens the level panel.
        Assert.False(Get<Button>("Level 2 button").interactable);
        Run("click Play Button");
        Assert.True(Get<Button>("Level 2 button").interactable);
        Assert.True(new[] { "Quality 1", "Frame Rate 1", "Controls 1" }.All(n => Get<Toggle>(n).isOn));
        Assert.Equal((1, 60), (QualitySettings.GetQualityLevel(), Application.targetFrameRate));
        Assert.Equal((-20f, 8f), (Get<Slider>("Volume Slider").value, Get<Slider>("Sensitivity Slider").value));
        Get<SettingsMenu>("Settings Menu").audioMixer.GetFloat("Game Voiume", out float volume);
        Assert.Equal(-20, volume);
    }

    [Fact]
    public void M2_ChoosePlayer()
    {
        // From a fresh save the Shilka is not owned, so its selection shows Buy at 500 instead of
        // Play.
        Run("click Shilka select");
        Tick(1);
        Assert.True(Obj("Shilka Display(Clone)").activeInHierarchy);
        Assert.Null(Obj("Tunguska Display(Clone)"));
        Assert.Equal("Shilka", Get<TMP_Text>("Player Name").text);
        Assert.Equal(15, Get<Slider>("Gun Damege Slider").value);
        // The select sprites follow MenuScene.PlayerNames, with only the current choice marked as
        // selected.
        Assert.Equal(new[] { "not selected", "selected", "not selected" }, MenuScene.PlayerNames.Select(n => Get<Image>(n + " select").sprite.name));
        Assert.False(Shown("Play Button"));
        Assert.True(Shown("Buy Button"));
        Assert.Equal("500", Text("Buy Price"));
        // Next Player moves to the Gepard, priced at 2000, then to an owned vehicle that shows
        // Play. Previous Player brings back the Gepard and removes the other display.
        Run("click Next Player");
        Tick(1);
        Assert.True(Obj("Gepard Display(Clone)").activeInHierarchy);
        Assert.Null(Obj("Shilka Display(Clone)"));
        Assert.Equal("Gepard", Get<TMP_Text>("Player Name").text);
        Assert.Equal("2000", Text("Buy Price"));
        Run("click Next Player");
        Assert.True(Shown("Play Button"));
        Assert.False(Shown("Buy Button"));
        Run("click Previous Player");
        Tick(1);
        Assert.True(Obj("Gepard Display(Clone)").activeInHierarchy);
        Assert.Null(Obj("Tunguska Display(Clone)"));
        Assert.Equal(20, Get<Slider>("Gun Damege Slider").value);
        Assert.Equal("2000", Text("Buy Price"));
        Assert.False(Shown("Play Button"));
    }

    [Fact]
    public void M3_BuyLockedPlayer()
    {
        // Exactly 500 buys the Shilka. The save then holds money 0, the second slot unlocked and
        // curentPlayer 1.
        Run("call BaceUi AddMoney 500");
        Run("click Shilka select");
        Assert.Equal("clicked Buy Button", Run("click Buy Button"));
        Assert.Equal("0$", Text("Money Text"));
        Assert.True(Shown("Play Button"));
        Assert.False(Shown("Buy Button"));
        Assert.Equal(("0", "[true,true,false,false]", "1"), (Data("money"), Data("playerUnlock"), Data("curentPlayer")));
    }

    [Fact]
    public void BuyRefusedWhenMoneyShort()
    {
        // One short of the price: the button is disabled, and even a direct BuyButton call only
        // logs "no enof cash" and changes nothing.
        Run("call BaceUi AddMoney 499");
        Run("click Shilka select");
        Assert.False(Get<Button>("Buy Button").interactable);
        Run("call BaceUi BuyButton");
        Assert.Contains("no enof cash", Logs);
        Assert.Equal("499$", Text("Money Text"));
        Assert.True(Shown("Buy Button"));
        Assert.False(Shown("Play Button"));
        Assert.Equal(("499", "[true,false,false,false]"), (Data("money"), Data("playerUnlock")));
    }

    [Fact]
    public void M4_PickLevel()
    {
        Run("click Play Button");
        Assert.True(Shown("Level Panel"));
        Assert.True(Get<Button>("Level 1 button").interactable);
        Assert.True(Shown("Level 1 number"));
        Assert.False(Shown("Level 1 lock"));
        Run("click Level 1 button");
        var fill = new float[3];
        // For three ticks the loading canvas shows while the menu scene stays active, and the bar
        // fill must rise strictly each tick.
        for (int i = 0; i < 3; i++)
        {
            Assert.True(Obj("Loading Canvas").activeInHierarchy);
            Assert.Equal(0, Scene);
            Tick(1);
            fill[i] = Get<Image>("Progress Bar").fillAmount;
        }
        Assert.True(fill[0] < fill[1] && fill[1] < fill[2], string.Join(" ", fill));
        // Two more ticks load scene 1, hide the canvas and reset the fill to 0.
        Tick(2);
        Assert.Equal(1, Scene);
        Assert.False(Shown("Loading Canvas"));
        Assert.Equal(0, Get<Image>("Progress Bar").fillAmount);
        Reopen();
        // Calling LevelButton 2 directly switches to scene 2 only after one tick.
        Run("call BaceUi LevelButton 2");
        Assert.Equal(0, Scene);
        Tick(1);
        Assert.Equal(2, Scene);
    }

    [Fact]
    public void NoSaveFileYet_OnlyLevel1Unlocked_OldSaveWithoutUnlocks()
    {
        Run("click Play Button");
        Assert.True(Get<Button>("Level 1 button").interactable);
        Assert.False(Get<Button>("Level 2 button").interactable);
        Assert.False(Shown("Level 2 number"));
        Assert.True(Shown("Level 2 lock"));
        // The locked Level 2 button refuses the click.
        Assert.EndsWith("not interactable", Run("click Level 2 button"));
        // An older save with no playerUnlock still lets the Tunguska show Play, while the Shilka
        // needs buying.
        Saved("{\"money\":50,\"levelsUnlocked\":1}");
        Reopen();
        Assert.Equal("clicked Tunguska select", Run("click Tunguska select"));
        Assert.True(Shown("Play Button"));
        Run("click Shilka select");
        Assert.True(Shown("Buy Button"));
    }

    [Fact]
    public void M5_SettingsSavedAndRestored()
    {
        Run("click Settings Button");
        // Each setting applies at once: quality 1 and a 60 fps target, and a mixer volume of -30.
        foreach (string c in new[] { "SetQualty 1", "SetFramRate 1", "SetControls 1", "SetVolume -30", "SetSensitivity 12" })
            Run("call SettingsMenu " + c);
        Assert.Equal((1, 60), (QualitySettings.GetQualityLevel(), Application.targetFrameRate));
        Get<SettingsMenu>("Settings Menu").audioMixer.GetFloat("Game Voiume", out float volume);
        Assert.Equal(-30, volume);
        Run("click Exit Settings");
        // After Exit Settings the save holds all five values, and a reopened menu restores them to
        // the toggles and sliders.
        Assert.Equal(new[] { "1", "1", "1", "-30", "12" }, new[] { "qualtyIndex", "frameRate", "controls", "volume", "sensitivty" }.Select(Data));
        Reopen();
        Assert.True(new[] { "Quality 1", "Frame Rate 1", "Controls 1" }.All(n => Get<Toggle>(n).isOn));
        Assert.Equal((-30f, 12f), (Get<Slider>("Volume Slider").value, Get<Slider>("Sensitivity Slider").value));
    }

    [Fact]
    public void M6_PostProcessingToggles()
    {
        PostProcessProfile p = Get<PostProcessVolume>("Main Camera").profile;
        p.TryGetSettings(out AmbientOcclusion ao);
        p.TryGetSettings(out ColorGrading grading);
        p.TryGetSettings(out Bloom bloom);
        // Each effect in the profile follows its own toggle; turning colour grading back on leaves
        // AO and bloom off.
        foreach (string t in new[] { "AoToggle", "ColorGradingToggle", "BloomToggle" }) Run("call BaceUi " + t + " false");
        Assert.False(ao.active || grading.active || bloom.active);
        Run("call BaceUi ColorGradingToggle true");
        Assert.True(grading.active);
        Assert.False(ao.active || bloom.active);
    }

    [Fact]
    public void M7_AddMoneyAndSaveOnQuit()
    {
        Run("click Gepard select");
        // AddMoney writes the save at once. scenNumber stays 0 after LevelButton 2 until quit
        // writes 2.
        Run("call BaceUi AddMoney 250");
        Assert.Equal("250$", Text("Money Text"));
        Assert.Equal("250", Data("money"));
        Run("call BaceUi LevelButton 2");
        Assert.Equal("0", Data("scenNumber"));
        Run("quit");
        Assert.Equal("2", Data("scenNumber"));
    }

    [Fact]
    public void M7_QuitAtOnceKeepsSave()
    {
        Saved("{\"money\":700,\"levelsUnlocked\":2}");
        // The game is booted from the save with no menu actions, and quitting must keep money and
        // levelsUnlocked as saved.
        Game.Boot(Save);
        Run("quit");
        Assert.Equal(("700", "2"), (Data("money"), Data("levelsUnlocked")));
    }

    [Fact]
    public void ClearDataNotSavedAgainOnQuit()
    {
        Run("call BaceUi AddMoney 250");
        // After Clear Data the file must stay absent through closing the settings, adding money
        // and quitting.
        Run("click Clear Data");
        Assert.False(File.Exists(SaveFile));
        Run("click Settings Button");
        Run("click Exit Settings");
        Run("call BaceUi AddMoney 250");
        Assert.False(File.Exists(SaveFile));
        Run("quit");
        Assert.False(File.Exists(SaveFile));
    }

    [Fact]
    public void M8_LogToFile()
    {
        Reopen();
        string[] log = File.ReadAllLines(Path.Combine(Save, "log.txt"));
        Assert.StartsWith("Log file created at: ", log[0]);
        // After Reopen the log starts with its header and holds exactly two "Menu. NEW" lines for
        // player 0.
        Assert.Equal(2, log.Count(l => l == "[Log] Player: 0. Menu. NEW"));
        Run("call BaceUi LevelButton 1");
        Tick(300);
        Run("quit");
        // After 300 ticks in level 1, quitting must leave a line about a level 1 enemy.
        Assert.Contains(File.ReadAllLines(Path.Combine(Save, "log.txt")), l => l.StartsWith("[Log] Player: 0. Level 1. Enemy "));
    }

    [Fact]
    public void M8_QuitOnTheFrameAfterLevelLoads()
    {
        Run("call BaceUi LevelButton 1");
        Tick(1);
        Run("quit");
        NoExceptions();
        // Quitting on the first tick after the level loads must throw nothing, and the log then
        // holds exactly two headers.
        Assert.Equal(2, File.ReadAllLines(Path.Combine(Save, "log.txt")).Count(l => l.StartsWith("Log file created at: ")));
    }

    [Fact]
    public void M9_OrbitCamera()
    {
        // The camera starts at (0, 3, -10), as the next test checks. It ends 60 degrees round the
        // vertical axis at radius 10: x = -10 sin 60 = -8.66, z = -10 cos 60 = -5, with y
        // unchanged at 3.
        Run("touch 0 moved 500 300 60 0");
        Tick(30);
        Assert.Equal(-8.66, Cam.x, 2);
        Assert.Equal(3, Cam.y, 3);
        Assert.Equal(-5, Cam.z, 2);
    }

    [Fact]
    public void M9_NoOrbitWhenTouchOverUi()
    {
        // While the touch is held over the Play button, the camera doesn't move. After release,
        // one tick moves its x off 0.
        Run("down Play Button");
        Run("touch 0 moved 0 -300 60 0");
        Tick(10);
        Assert.Equal(new Vector3(0, 3, -10), Cam);
        Run("up Play Button");
        Tick(1);
        Assert.NotEqual(0, Cam.x);
    }
}
