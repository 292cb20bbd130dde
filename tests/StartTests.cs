/*
 * Checks the first start and a second start on the same PlayerPrefs. The first run finishes level
 * 1-1 and turns audio off. The second start must then, without errors, unlock level 1-2, show its
 * stars, time and star total of 3, keep audio off and record an interstitial ad event.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void J1_start_shows_home_and_saved_progress_on_the_next_start()
    {
        var first = Play.Fresh();
        Assert.Empty(Debug.errors);
        Assert.Equal("00", first.Text("totalStarsText"));
        Assert.Equal("SIGN OUT", first.Text("gpSettingsText"));
        Assert.True(first.scene["wrBtn"].activeSelf);
        first.Level(0);
        first.Drag(6, 0);
        first.Do("wait 2", "send uiController toggleAudio");

        var second = new Host();
        var shown = second.Begin();
        Assert.Empty(Debug.errors);
        Assert.Contains("hide levelBtn 1-2/lockImage", shown);
        Assert.Contains("sprite levelBtn 1-1/levelInfo/star 2 = btn_star_on", shown);
        Assert.StartsWith("00:0", second.Text("levelBtn 1-1/levelInfo/level_time"));
        Assert.Equal("03", second.Text("totalStarsText"));
        Assert.Equal("off", uiManager.audioEnabled);
        Assert.Contains(DeltaDNA.DDNA.Instance.events, e => e.name == "interstitialAdShown");
    }
}
