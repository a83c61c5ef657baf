// Scene 0, the menu: save manager, level manager with its loading canvas, log file, the turret shop
// (BaceUi) with its buttons, texts and sliders, the settings menu, and the camera orbiting the gun display.
using System;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.UI;

/// <summary>
/// Builds the menu scene: a save manager holding all player prefabs, a level manager with a hidden
/// loading canvas, the turret shop BaceUi, and the menu canvas with level, selection, buy and
/// settings controls. Buttons are wired to BaceUi methods as they are made, and one Set call at the
/// end fills BaceUi's references. Per-player data lines up by index, so PlayerNames, prices, the
/// Players entries and the PlayerStats assets must stay in the same order. Button and Settings are
/// shared with the level scene.
/// </summary>
public static class MenuScene
{
    public static readonly string[] PlayerNames = { "Tunguska", "Shilka", "Gepard" };
    /// <summary>
    /// Index 0 costs 0 and is the only entry marked oned below.
    /// </summary>
    static readonly int[] prices = { 0, 500, 2000 };

    public static void Build()
    {
        var save = B.Obj("Save Manger");
        // Running PlayerPrefabs here means the first menu build also builds the missile and bullet
        // prefabs those players use.
        B.Add<SaveManger>(save, "playerPrefabs", LevelScene.PlayerPrefabs(), "sensitivty", 5f);

        var manager = B.Obj("Level Manager");
        var loading = B.Ui("Loading Canvas", manager.transform);
        var bar = B.Add<Image>(B.Ui("Progress Bar", loading.transform), "fillAmount", 0f);
        // The canvas is deactivated before LevelManager is added, and its progress bar starts
        // empty.
        loading.SetActive(false);
        B.Add<LevelManager>(manager, "canvas", loading, "progressBar", bar);

        B.Add<LogToFile>(B.Obj("Log To File"));
        Prefabs.Events();

        var canvas = B.Ui("MENU CANVES", null);
        SettingsMenu settings = Settings(canvas.transform, false);

        var shop = B.Obj("Gun Display", null, new Vector3(0, 0, 0));
        var ui = shop.AddComponent<BaceUi>();
        var camera = Prefabs.MainCamera(null, new Vector3(0, 3, -10));
        camera.gameObject.AddComponent<PostProcessVolume>().profile = Profile();
        B.Add<BaceCamiraRotate>(camera.gameObject, "camiraFollowTarget", shop.transform);

        // Players is a private nested type of BaceUi, so the array gets that exact element type
        // through reflection. Each entry is created by Activator and filled by Set, which returns
        // the same object.
        Type playersType = typeof(BaceUi).GetNestedType("Players", BindingFlags.NonPublic);
        Array players = Array.CreateInstance(playersType, PlayerNames.Length);
        for (int i = 0; i < players.Length; i++)
            players.SetValue(B.Set(Activator.CreateInstance(playersType), "playerPrefab", DisplayModel(PlayerNames[i]), "prise", prices[i], "oned", i == 0), i);

        var levelPanel = B.Ui("Level Panel", canvas.transform);
        Button[] levels = new Button[2];
        for (int i = 0; i < levels.Length; i++)
        {
            // The copy gives each listener its own value, 1 or 2, instead of the shared loop
            // variable.
            int level = i + 1;
            levels[i] = B.Add<Button>(B.Ui("Level " + level + " button", levelPanel.transform, 200 * i));
            B.Add<Text>(B.Ui("Level " + level + " number", levels[i].transform), "text", level.ToString());
            B.Add<Image>(B.Ui("Level " + level + " lock", levels[i].transform));
            levels[i].onClick.AddListener(() => ui.LevelManagerButton(level));
        }
        B.Add<Button>(B.Ui("Back From Levels", levelPanel.transform)).onClick.AddListener(ui.BackFromLevelPanel);

        Sprite selected = new Sprite { name = "selected" }, notSelected = new Sprite { name = "not selected" };
        Button[] selection = new Button[PlayerNames.Length];
        for (int i = 0; i < selection.Length; i++)
        {
            // This copy is made for the same reason as level above.
            int player = i;
            // Buttons sit at x = 0, 150 and 300 on the row y = -400.
            selection[i] = B.Add<Button>(B.Ui(PlayerNames[i] + " select", canvas.transform, 150 * i, -400));
            B.Add<Image>(selection[i].gameObject, "sprite", notSelected);
            selection[i].onClick.AddListener(() => ui.PlayerSelection(player));
        }
        var play = B.Add<Button>(B.Ui("Play Button", canvas.transform, 0, -300));
        play.onClick.AddListener(ui.StartLevel);
        // Buy shares Play's position, (0, -300).
        var buy = B.Add<Button>(B.Ui("Buy Button", canvas.transform, 0, -300));
        B.Add<Text>(B.Ui("Buy Price", buy.transform));
        buy.onClick.AddListener(ui.BuyButton);
        Button(canvas.transform, "Next Player", ui.NextPlayer);
        Button(canvas.transform, "Previous Player", ui.PreviousPlayer);
        Button(canvas.transform, "Settings Button", ui.SettingsButton);
        Button(settings.transform, "Exit Settings", ui.ExitSettingsButton);
        Button(canvas.transform, "Clear Data", ui.ClearData);

        var stats = B.Ui("Player Stats", canvas.transform);
        Func<string, TMP_Text> text = n => B.Add<TextMeshProUGUI>(B.Ui(n, stats.transform));
        // maxValue sets each slider's scale, for example 3000 for gun range.
        Func<string, float, Slider> slider = (n, max) => B.Add<Slider>(B.Ui(n, stats.transform), "maxValue", max);
        // selectedPlayer starts at 0. Select with an index passes each name and its position to
        // Stats.
        B.Set(ui, "players", players, "levelButtonns", levels, "selectid", selected, "nonSelectid", notSelected,
            "playerSelection", selection, "selectedPlayer", 0,
            "moneyText", B.Add<Text>(B.Ui("Money Text", canvas.transform, 800, 500)),
            "playButton", play.gameObject, "levelPanel", levelPanel, "buyButton", buy, "settingsMenuUi", settings.gameObject,
            "ao", B.Add<Toggle>(B.Ui("AO Toggle", settings.transform), "isOn", true),
            "colorGrading", B.Add<Toggle>(B.Ui("Color Grading Toggle", settings.transform), "isOn", true),
            "bloom", B.Add<Toggle>(B.Ui("Bloom Toggle", settings.transform), "isOn", true),
            "playerStats", PlayerNames.Select(Stats).ToArray(),
            "PlayerName", text("Player Name"), "gunDamege", text("Gun Damege"), "gunRange", text("Gun Range"),
            "missleDameg", text("Missle Dameg"), "missleRange", text("Missle Range"), "radarRange", text("Radar Range"), "rpm", text("RPM"),
            "gunDamSlider", slider("Gun Damege Slider", 100), "gunRangSlider", slider("Gun Range Slider", 3000),
            "missleDamSlider", slider("Missle Dameg Slider", 200), "missleRangSlider", slider("Missle Range Slider", 5000),
            "radarRangSlider", slider("Radar Range Slider", 5000));
    }

    public static Button Button(Transform parent, string name, UnityEngine.Events.UnityAction action)
    {
        var b = B.Add<Button>(B.Ui(name, parent));
        b.onClick.AddListener(action);
        return b;
    }

    // The settings menu of the menu (all settings) or of a level (volume and sensitivity only).
    public static SettingsMenu Settings(Transform parent, bool level)
    {
        var go = B.Ui(level ? "Level Settings Menu" : "Settings Menu", parent);
        // Toggles are named with a 0-based suffix, for example Quality 0 to Quality 2.
        Func<string, int, Toggle[]> toggles = (n, count) => Enumerable.Range(0, count)
            .Select(i => B.Add<Toggle>(B.Ui(n + " " + i, go.transform))).ToArray();
        // Every call makes a new AudioMixer. The volume slider runs from -80 to 0, and sensitivity
        // runs from 1 to 20.
        return B.Add<SettingsMenu>(go, "levelSettings", level, "audioMixer", new AudioMixer { name = "Game Mixer" },
            "grapics", toggles("Quality", 3), "frameRate", toggles("Frame Rate", 2), "controls", toggles("Controls", 2),
            "volumeSlider", B.Add<Slider>(B.Ui("Volume Slider", go.transform), "minValue", -80f, "maxValue", 0f),
            "sensitivitySlider", B.Add<Slider>(B.Ui("Sensitivity Slider", go.transform), "minValue", 1f, "maxValue", 20f));
    }

    public static PostProcessProfile Profile()
    {
        // Every call makes a new profile, so each camera volume gets its own.
        var profile = new PostProcessProfile { name = "Post Process Profile" };
        profile.AddSettings<AmbientOcclusion>();
        profile.AddSettings<ColorGrading>();
        profile.AddSettings<Bloom>();
        profile.AddSettings<Vignette>();
        return profile;
    }

    static GameObject DisplayModel(string name) => Prefabs.Get(name + " Display", go =>
    {
        B.Obj(name + " Model", go.transform);
        return go;
    });

    static PlayerStats Stats(string name, int i)
    {
        var s = ScriptableObject.CreateInstance<PlayerStats>();
        // Gun damage, rpm and range grow with the index; for i = 2 they are 20, 1200 and 2000.
        // Missile damage, missile count and radar range are the same for every player.
        return B.Set(s, "name", name + " Stats", "playerName", name, "gunDameg", 10 + 5 * i, "missleDameg", 100, "missleNumber", 4,
            "rpm", 600 + 300 * i, "gunRange", 1500 + 250 * i, "radarRagne", 3000);
    }
}
