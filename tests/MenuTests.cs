using UnityEngine;
using Xunit;

public class MenuTests
{
    [Fact]
    public void J1_menu_writes_only_missing_defaults_and_shows_top_three()
    {
        Play.Fresh(0, () =>
        {
            PlayerPrefs.SetInt("fog", 1);
            PlayerPrefs.SetFloat("score0", 630);
            PlayerPrefs.SetFloat("score1", 12.5f);
        });
        Assert.Equal(1, PlayerPrefs.GetInt("fog"));
        Assert.Equal(1, PlayerPrefs.GetInt("sound"));
        Assert.True(PlayerPrefs.HasKey("steering"));
        Assert.Equal(0, PlayerPrefs.GetInt("steering"));
        var menu = Play.Find<GUIEvents>("Menu");
        Assert.Equal(new[] { "1. 630.00", "2. 12.50", "3. 0.00" }, new[] { menu.first.text, menu.second.text, menu.third.text });
    }
}
