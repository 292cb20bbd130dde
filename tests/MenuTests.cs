/*
 * Checks menu behaviour and saved settings: the back key in each menu, stage paging by swipe,
 * mouse and page command, and unlocking a stage with stars. It also covers progress reset and the
 * audio and particle toggles. Tests read ui.currentMenu, printed lines, PlayerPrefs and object
 * state. One test starts a second Host without clearing PlayerPrefs to show that settings are
 * remembered.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests
{
    /// <summary>
    /// Escape acts on the current menu: it closes settings, leaves level select for the intro, and
    /// toggles the pause screen in a level. From the intro it stops the host.
    /// </summary>
    [Fact]
    public void J2_menus_and_the_back_key()
    {
        var host = Play.Fresh();
        var ui = host.scene.ui;
        Assert.Contains("show settingsContainer", host.Do("send uiController toggleSettings"));
        Assert.Equal("settings", ui.currentMenu);
        Assert.Contains("hide settingsContainer", host.Do("key Escape"));
        Assert.Contains("play uiAnimator levelSelect", host.Do("send uiController toLevelSelect"));
        Assert.Contains("play uiAnimator goIntro", host.Do("key Escape"));
        host.Do("send uiController toLevelSelect");
        host.Level(0);
        Assert.Contains("play pauseAnimator showPauseScreen", host.Do("key Escape"));
        Assert.Equal("pause_screen", ui.currentMenu);
        Assert.Contains("play pauseAnimator hidePauseScreen", host.Do("key Escape"));
        Assert.Equal("game", ui.currentMenu);
        host.Do("send uiController toIntro");
        Assert.False(host.stopped);
        host.Do("key Escape");
        Assert.True(host.stopped);
    }

    /// <summary>
    /// Escape hides the reset popup without leaving home. From the game over screen, reached two
    /// seconds after the drag to x = 6, it returns to level select.
    /// </summary>
    [Fact]
    public void Back_key_closes_the_popups_and_the_game_over_screen()
    {
        var host = Play.Fresh();
        host.Do("send uiController showResetPopup");
        Assert.Contains("play resetAnim hidePopup", host.Do("key Escape"));
        Assert.Equal("home", host.scene.ui.currentMenu);
        host.Do("send uiController toLevelSelect");
        host.Level(0);
        host.Drag(6, 0);
        host.Do("wait 2");
        Assert.Equal("game_over", host.scene.ui.currentMenu);
        Assert.Contains("play uiAnimator hideLevelUI", host.Do("key Escape"));
        Assert.Equal("level_select", host.scene.ui.currentMenu);
    }

    [Fact]
    public void J3_stage_pages_by_swipe_mouse_and_icon()
    {
        var host = Play.Fresh();
        var pages = host.scene["stageSelect"].GetComponent<stageSelect>();
        host.Do("send uiController toLevelSelect", "wait 0.5");
        // A swipe from x = 3 to x = −3 goes leftward and turns one page forward, to stage 1.
        var shown = host.Do("touch 3 0", "move -3 0", "release", "wait 1.8");
        Assert.Equal(1, pages.currentStage);
        Assert.Contains("play unlockBtn showBtn", shown);
        // Pages are 770 units apart, so stage 1 sits at −770 and stage 3 at −3 × 770 = −2310.
        Assert.Equal(-770, pages.transform.localPosition.x);
        Assert.Equal(1, PlayerPrefs.GetInt("selected_stage"));
        // Page icons are named from 1, so pageIcon 2 belongs to stage 1. The current icon is
        // opaque and the others have alpha 0.25.
        Assert.Equal(1f, host.scene["pageIcon 2"].GetComponent<UnityEngine.UI.Image>().color.a);
        Assert.Equal(0.25f, host.scene["pageIcon 1"].GetComponent<UnityEngine.UI.Image>().color.a);
        Assert.InRange(Camera.main.backgroundColor.b, 0.85f, 0.95f);

        // the mouse alone swipes back
        Input.SetFinger(Camera.main.WorldToScreenPoint(new Vector3(-3, 0, 0)), true);
        host.Do("wait 0.1");
        Input.SetFinger(Camera.main.WorldToScreenPoint(new Vector3(3, 0, 0)), true);
        host.Do("wait 0.1");
        // Setting the finger to null lifts it, ending the rightward swipe that returns to stage 0.
        Input.SetFinger(null, true);
        Assert.Contains("play unlockBtn hideBtn", host.Do("wait 1.2"));
        Assert.Equal(0, pages.currentStage);

        // gotoPage jumps straight to a page and saves it as the selected stage.
        host.Do("send stageSelect gotoPage 3", "wait 1.2");
        Assert.Equal(3, PlayerPrefs.GetInt("selected_stage"));
        Assert.Equal(-2310, pages.transform.localPosition.x);

        // in a level the pages stay where they are
        host.Do("send uiController playLevel 0", "wait 1", "touch 3 3", "move -3 3", "release", "wait 1.2");
        Assert.Equal(3, pages.currentStage);
    }

    [Fact]
    public void Swipes_stop_at_the_first_and_last_stage_and_short_ones_do_nothing()
    {
        var host = Play.Fresh();
        var pages = host.scene["stageSelect"].GetComponent<stageSelect>();
        // A rightward swipe at stage 0 has nowhere to go, and the 0.001-unit swipe is too short to
        // count.
        host.Do("send uiController toLevelSelect", "touch -3 0", "move 3 0", "release", "wait 1.2");
        Assert.Equal(0, pages.currentStage);
        host.Do("touch 0 0", "move -0.001 0", "release", "wait 1.2");
        Assert.Equal(0, pages.currentStage);
        // Page 10 is the last page, so a forward swipe there leaves it in place.
        host.Do("send stageSelect gotoPage 10", "wait 1.2", "touch 3 0", "move -3 0", "release", "wait 1.2");
        Assert.Equal(10, pages.currentStage);
    }

    [Fact]
    public void J22_enough_stars_unlock_the_next_stage()
    {
        var host = Play.Fresh();
        // Levels 1 to 3 of stage 1 get three stars each and level 4 is unlocked. checkStats alone
        // shows no popup; the unlock comes when level index 3 is completed.
        for (int l = 1; l <= 3; l++) PlayerPrefs.SetInt("splt_stage_1_" + l + "_stars", 3);
        PlayerPrefs.SetInt("ss_stage1_level4_level_unlocked", 1);
        host.scene.game.checkStats();
        Assert.False(host.scene["stageUnlockPopup"].activeSelf);
        host.Do("send uiController toLevelSelect", "send uiController playLevel 3", "wait 1");
        var shown = host.Drag(6, 0);
        Assert.Contains("text unlockStageText = \"YOU HAVE UNLOCKED STAGE 2!\"", shown);
        Assert.Contains("hide stageLock 2", shown);
        Assert.Equal(1, PlayerPrefs.GetInt("ss_stage2_level1_level_unlocked"));
        // Button 6 is the first level of stage 2, because stage 1's six levels use buttons 0 to 5.
        Assert.False(host.scene.game.levelUnlocksBtn[6].GetComponent<levelBtnManager>().locked);
        Assert.Equal("unlock", host.scene.ui.currentMenu);
        host.Do("send uiController hideUnlockStage", "wait 1");
        Assert.False(host.scene["stageUnlockPopup"].activeSelf);
    }

    [Fact]
    public void J23_progress_reset_confirm_and_cancel()
    {
        var host = Play.Fresh();
        host.Do("send uiController toLevelSelect");
        host.Level(0);
        host.Drag(6, 0);
        // Finishing 1-1 quickly earns three stars, shown on the home screen as "03".
        host.Do("wait 2", "send uiController backToLevelSelect", "send uiController toIntro");
        // Cancelling the popup leaves progress as it was.
        host.Do("send uiController showResetPopup", "send uiController hideResetPopup", "wait 1");
        Assert.Equal("03", host.Text("totalStarsText"));
        Assert.False(host.scene["resetPopup"].activeSelf);
        host.Do("send uiController showResetPopup");
        // Confirming clears the stars, locks every level except the first and zeroes the saved
        // times.
        var shown = host.Do("send uiController resetScores", "wait 2");
        Assert.Contains("text resetText = \"PROGRESS RESET.\"", shown);
        Assert.Equal("00", host.Text("totalStarsText"));
        Assert.True(host.scene.game.levelUnlocksBtn[1].GetComponent<levelBtnManager>().locked);
        Assert.False(host.scene.game.levelUnlocksBtn[0].GetComponent<levelBtnManager>().locked);
        Assert.Equal(0, PlayerPrefs.GetFloat("splt_stage_1_1_time"));
        Assert.False(host.scene["resetPopup"].activeSelf);
    }

    [Fact]
    public void J24_audio_off_is_silent_and_remembered_and_particles_toggle()
    {
        var host = Play.Fresh();
        // Audio is turned off before any sound plays, so no printed line starts with "sound" and
        // the music is silent.
        var shown = host.Do("send uiController toggleAudio", "send uiController toLevelSelect");
        Assert.Contains("hide audioBtn", shown);
        Assert.DoesNotContain(shown, l => l.StartsWith("sound"));
        Assert.False(host.scene["soundController/music"].GetComponent<AudioSource>().isPlaying);

        // A new Host started without Play.Fresh keeps PlayerPrefs, so audio is still off at start
        // with its button hidden. Turning it on plays clip 10 and saves "on".
        var again = new Host();
        Assert.DoesNotContain("sound music", again.Begin());
        Assert.False(again.scene["audioBtn"].activeSelf);
        Assert.Contains("sound clip 10", again.Do("send uiController toggleAudio"));
        Assert.Equal("on", PlayerPrefs.GetString("ss_settings_audio"));

        // particlesEnabled is read on the type, so it is static and outlives any one host. The
        // first toggle turns particles off; the second turns them on and shows the finger guide.
        Assert.Contains("hide particleBtn", again.Do("send uiController toggleParticles"));
        Assert.False(uiManager.particlesEnabled);
        Assert.Contains("show fingerGuideObject", again.Do("send uiController toggleParticles"));
    }
}
