/*
 * Loads the menu scene, index 0, and the level-select scene, index 1, and checks how they read,
 * default and flip the saved settings held in PlayerPrefs. Every test begins with Play.Fresh, so
 * prefs written in its callback exist before the scene starts, and anything not written there is
 * absent. The tests cover the defaults written at start, the top-three list, the highscore panel,
 * the options labels and clicks, and the scene loads that lead into the game.
 */
using UnityEngine;
using Xunit;

public class MenuTests
{
    [Fact]
    public void Menu_writes_only_missing_defaults_and_shows_top_three()
    {
        Play.Fresh(0, () =>
        {
            // Fog is set in advance to show that start fills in only missing keys and leaves this
            // one untouched.
            PlayerPrefs.SetInt("fog", 1);
            PlayerPrefs.SetFloat("score0", 630);
            PlayerPrefs.SetFloat("score1", 12.5f);
        });
        Assert.Equal(1, PlayerPrefs.GetInt("fog"));
        Assert.Equal(1, PlayerPrefs.GetInt("sound"));
        Assert.True(PlayerPrefs.HasKey("steering"));
        // Steering is written as a real key with value 0, not just read back as the default.
        Assert.Equal(0, PlayerPrefs.GetInt("steering"));
        var menu = Play.Find<GUIEvents>("Menu");
        // Scores print with two decimals, and a score that was never stored shows as 0.00.
        Assert.Equal(new[] { "1. 630.00", "2. 12.50", "3. 0.00" }, new[] { menu.first.text, menu.second.text, menu.third.text });
    }

    [Fact]
    public void Highscore_panel_opens_and_closes_with_its_children()
    {
        Play.Fresh(0);
        var menu = Play.Find<GUIEvents>("Menu");
        menu.openHighscore();
        Assert.True(menu.highscorePanel.gameObject.activeSelf && menu.first.gameObject.activeInHierarchy);
        menu.closeHighscore();
        // Closing deactivates the child rows themselves as well as the panel, so opening must
        // switch them back on one by one.
        Assert.False(menu.highscorePanel.gameObject.activeSelf || menu.first.gameObject.activeSelf || menu.third.gameObject.activeSelf);
        menu.openHighscore();
        Assert.True(menu.highscorePanel.gameObject.activeSelf && menu.first.gameObject.activeSelf && menu.third.gameObject.activeSelf);
    }

    [Fact]
    public void Play_loads_the_scene_and_rate_us_opens_the_store_page()
    {
        Play.Fresh(0);
        var menu = Play.Find<GUIEvents>("Menu");
        // The rate button is checked through the OpenURL line it writes to the console.
        Assert.Contains("OpenURL: market://details?id=com.veldatro.wrongwayracer", Play.Console(menu.Rateus));
        menu.changeLevel(1);
        Scenes.Run(0.02f);
        Assert.Equal(1, Application.loadedLevel);
        // Fog was never set here, so the level-select screen shows OFF.
        Assert.Equal("OFF", Play.Find<changeLevel>("LevelSelect").fogText.text);
    }

    [Fact]
    public void Options_show_saved_settings_and_each_click_flips_and_saves()
    {
        Play.Fresh(0, () =>
        {
            PlayerPrefs.SetInt("steering", 1);
            PlayerPrefs.SetInt("sound", 0);
            PlayerPrefs.SetInt("fog", 1);
        });
        var options = Scenes.optionsPanel;
        options.show();
        Scenes.Run(0.02f);
        Assert.True(options.fogText.gameObject.activeInHierarchy);
        // Steering 1, sound 0 and fog 1 appear as ANALOG, OFF and ON.
        Assert.Equal(new[] { "ANALOG", "OFF", "ON" }, new[] { options.steeringText.text, options.soundText.text, options.fogText.text });
        // Each click flips its setting and saves it at once, and a second click flips it back.
        options.steering();
        options.sound();
        options.fog();
        Assert.Equal(new[] { "TILT", "ON", "OFF" }, new[] { options.steeringText.text, options.soundText.text, options.fogText.text });
        Assert.Equal(new[] { 0, 1, 0 }, new[] { PlayerPrefs.GetInt("steering"), PlayerPrefs.GetInt("sound"), PlayerPrefs.GetInt("fog") });
        options.steering();
        options.sound();
        Assert.Equal(new[] { 1, 0 }, new[] { PlayerPrefs.GetInt("steering"), PlayerPrefs.GetInt("sound") });
        options.hide();
        Assert.False(options.gameObject.activeSelf || options.fogText.gameObject.activeSelf);
    }

    [Fact]
    public void Options_with_an_unknown_sound_value_keep_the_label_and_the_next_click_sets_on()
    {
        // 5 matches neither known value, so the sound label stays empty, and the next click treats
        // it as off and switches it on.
        Play.Fresh(0, () => PlayerPrefs.SetInt("sound", 5));
        var options = Scenes.optionsPanel;
        options.show();
        Scenes.Run(0.02f);
        Assert.Equal("", options.soundText.text);
        options.sound();
        Assert.Equal("ON", options.soundText.text);
        Assert.Equal(1, PlayerPrefs.GetInt("sound"));
    }

    [Fact]
    public void Level_select_follows_and_toggles_fog_saves_the_level_and_loads_the_game()
    {
        Play.Fresh(1, () => PlayerPrefs.SetInt("fog", 1));
        var select = Play.Find<changeLevel>("LevelSelect");
        Assert.Equal("ON", select.fogText.text);
        select.fog();
        Assert.Equal("OFF", select.fogText.text);
        Assert.Equal(0, PlayerPrefs.GetInt("fog"));
        select.fog();
        Assert.Equal(1, PlayerPrefs.GetInt("fog"));
        // The chosen level is saved for the game scene to read when it starts.
        select.level(2);
        Assert.Equal(2, PlayerPrefs.GetInt("level"));
        select.loadLevel(0);
        // loadLevel(0) is expected to load the game scene, index 2.
        Assert.Equal(2, Application.loadedLevel);
    }
}
