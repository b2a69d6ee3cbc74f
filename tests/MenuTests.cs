/*
 * Checks that the main menu lists best times, quits and loads the level, and that the settings
 * screen shows the current values and applies the chosen ones.
 */
using UnityEngine;
using Xunit;

public class MenuTests
{
    [Fact]
    public void MenuListsBestTimesQuitsAndLoadsScenes()
    {
        Program.Start();
        // A level with no saved best shows a dash.
        Assert.StartsWith("Level 1  -\n", Program.Show());
        PlayerPrefs.SetFloat("Level 1", 75.4f);
        GameObject.Find("MainMenu").GetComponent<MainMenu>().LoadMainMenuScene();
        Engine.Run(.04f);
        // 75.4 s shows as 01:15; the fraction is dropped.
        Assert.StartsWith("Level 1  01:15\n", Program.Show());
        Play.Do("quit");
        Assert.True(Application.quitting);
        Play.Do("play 1");
        Assert.NotNull(GameObject.Find("Player"));
    }

    [Fact]
    public void SettingsShowTheCurrentOnesAndApplyTheChosenKeepingFullscreen()
    {
        Program.Start();
        Assert.EndsWith("resolution 1920 x 1080  quality High  fullscreen on", Program.Show());
        // Index 0 picks the lowest resolution and quality. Fullscreen is set by its own command
        // and is not reset by the other choices.
        Assert.EndsWith("resolution 1280 x 720  quality Low  fullscreen off", Play.Do("fullscreen off", "resolution 0", "quality 0"));
        Assert.Equal(1280, Screen.currentResolution.width);
        Assert.False(Screen.fullScreen);
        Assert.Equal(0, QualitySettings.GetQualityLevel());
        Play.Do("fullscreen on");
        Assert.True(Screen.fullScreen);
    }
}
