/*
 * Covers core play: which levels open, dragging and the clock, losing stars over time, crashes and
 * their counts, checkpoints, and scoring and records on completion. It also covers navigation
 * after a level, pause, reset and the rewarded skip. Each test uses InLevel to start fresh,
 * optionally place objects or set PlayerPrefs, and open a level. It then drives the Host with
 * commands and checks printed lines, game state and saved values.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PlayTests
{
    /// <summary>
    /// Play.Fresh clears PlayerPrefs before running place, so progress a test sets there is what
    /// the game reads at start. nmb is the level index, with 0 for 1-1.
    /// </summary>
    static Host InLevel(int nmb = 0, System.Action<Host> place = null)
    {
        var host = Play.Fresh(place);
        host.Do("send uiController toLevelSelect");
        host.Level(nmb);
        return host;
    }

    [Fact]
    public void J4_an_unlocked_level_plays_and_a_locked_one_does_nothing()
    {
        var host = Play.Fresh();
        host.Do("send uiController toLevelSelect");
        // On a fresh start only level index 0 is open, so asking for index 1 prints nothing and
        // level select stays.
        Assert.Empty(host.Do("send uiController playLevel 1"));
        Assert.Equal("level_select", host.scene.ui.currentMenu);
        var shown = host.Level(0);
        Assert.Contains("show level 1-1", shown);
        Assert.Contains("text pauseTitle = \"LEVEL 1-1\"", shown);
        Assert.Contains("play fingerGuide showTouch", shown);
        Assert.Contains("show player", shown);
        Assert.Equal(-6, host.scene.player.transform.position.x);
        // Level 1-1 loses stars at 10, 20 and 30 seconds.
        Assert.Equal(new[] { 10, 20, 30 }, host.scene.game.starTimers);
    }

    [Fact]
    public void J5_drag_starts_the_timer_moves_stops_on_a_jump_and_resets_off_screen()
    {
        var host = InLevel();
        var player = host.scene.player;
        // Touching the player at its start (−6, 0) starts the timer.
        host.Do("touch -6 0");
        Assert.True(host.scene.game.timerRunning);
        host.Do("move -2 1 1");
        Assert.InRange(player.transform.position.x, -2.01f, -1.99f);
        // A jump of four units in 0.05 seconds leaves the player where it was.
        host.Do("move 2 1 0.05");
        Assert.InRange(player.transform.position.x, -2.01f, -1.99f);
        // The player is picked up again at (−2, 1) and carried upward. At y = 6 it leaves the
        // screen, is put back at −6 and the timer stops, while touched stays set until release.
        host.Do("release", "wait 0.3", "touch -2 1", "move -2 4.8 1");
        Assert.True(player.GetComponent<playerController>().touched);
        var shown = host.Do("move -2 6 0.5");
        Assert.Contains("sound clip 14", shown);
        Assert.Equal(-6, player.transform.position.x);
        Assert.False(host.scene.game.timerRunning);
        host.Do("release");
        Assert.False(player.GetComponent<playerController>().touched);
    }

    [Fact]
    public void J6_timer_text_and_stars_lost_at_their_thresholds()
    {
        var host = InLevel();
        host.Do("wait 0.5", "touch -6 0");
        Assert.StartsWith("00:00:0", host.Text("timeText"));
        // After nine seconds the clock reads 00:09. Another 1.5 seconds passes the 10-second
        // threshold: the first star animates and its sound plays exactly once, not again the next
        // second.
        host.Do("wait 9");
        Assert.StartsWith("00:09", host.Text("timeText"));
        var lost = host.Do("wait 1.5");
        Assert.Contains("play starAnimation 0 star_animation", lost);
        Assert.Single(lost, l => l == "sound clip 16");
        Assert.DoesNotContain("sound clip 16", host.Do("wait 1"));
        Assert.InRange(host.scene.game.timeIndicator.fillAmount, 0.8f, 0.95f);
        // Twenty more seconds pass all three thresholds: three stars are lost, the indicator is
        // empty and its background full.
        host.Do("wait 20");
        Assert.Equal(3, host.scene.game.reduceStars_nmb);
        Assert.Equal(0, host.scene.game.timeIndicator.fillAmount);
        Assert.Equal(1, host.scene.game.timeIndicator_bg.fillAmount);
    }

    [Fact]
    public void J7_crash_into_a_wall_splatters_and_resets()
    {
        // A 1 × 4 wall in the middle blocks the path, so a drag to x = 0.5 crashes into it.
        var host = InLevel(0, h => h.Box(0, "wall", "wall", 0, 0, 1, 4));
        var shown = host.Drag(0.5f, 0, 0.9f);
        Assert.Contains("show splatterManager/splatter 0", shown);
        Assert.Contains("sound clip 14", shown);
        Assert.Equal(-6, host.scene.player.transform.position.x);
        Assert.True(host.scene.camera.GetComponent<RandomShake>().start_shake);
        Assert.True(host.scene["particleManager/crashParticle"].GetComponent<ParticleSystem>().isPlaying);
        Assert.False(host.scene.game.timerRunning);
        Assert.Equal("00:00:00", host.Text("timeText"));
        Assert.Equal(1, PlayerPrefs.GetInt("ss_splatter_count"));
    }

    [Fact]
    public void Doors_bullets_and_an_unready_finish_crash_too()
    {
        GameObject door = null;
        var host = InLevel(0, h =>
        {
            // The door at (−3, 0) crashes the player. The keypad at (−5, 3) is off the drag's
            // path, so it is never pressed and the finish is never made ready.
            door = h.Box(0, "door", "door", -3, 0);
            h.Pad<keyPadManager>(0, "keypad", -5, 3);
        });
        Assert.Contains("sound clip 14", host.Drag(-2, 0));
        Assert.True(host.scene["particleManager/crashDoorParticle 0"].GetComponent<ParticleSystem>().isPlaying);
        door.SetActive(false);
        host.Do("release", "wait 0.3");
        // With the door hidden the player reaches x = 6 but crashes at the unready finish, making
        // two crashes so far.
        Assert.Contains("sound clip 14", host.Drag(6, 0, 1.5f));
        Assert.False(host.scene.game.levelCompleted);
        Assert.Equal(2, host.scene.game.splatterCount);

        // A bullet at the player's start, activated while the player is held there, crashes it and
        // is itself made inactive. This is the third crash.
        var bullet = host.Box(0, "bullet", "projectile", -6, 0);
        bullet.SetActive(false);
        bullet.AddComponent<Rigidbody>();
        var b = bullet.AddComponent<bulletController>();
        b.particleManager = host.scene.particleObject;
        b.soundController = host.scene.soundObject;
        host.Do("release", "wait 0.3", "touch -6 0");
        bullet.SetActive(true);
        Assert.Contains("sound clip 14", host.Do("wait 0.1"));
        Assert.False(bullet.activeSelf);
        Assert.Equal(3, PlayerPrefs.GetInt("ss_splatter_count"));
    }

    [Fact]
    public void Splatter_achievements_and_skip_offers_come_at_their_counts()
    {
        var host = InLevel();
        var game = host.scene.game;
        // Six crashes from 49 reach 55, granting and saving the 50 achievement without the skip
        // offer. The seventh, at 56, shows the offer.
        game.splatterCount = 49;
        for (int i = 0; i < 6; i++) game.increaseSplatter();
        Assert.False(host.scene["showSkipVideo"].activeSelf);
        Assert.Contains("GPGS_ACHIEVEMENT_SPLATTER50", GooglePlayManager.instance.achievements);
        Assert.Equal(1, PlayerPrefs.GetInt("ss_splatter_complete50"));
        game.increaseSplatter();
        Assert.True(host.scene["showSkipVideo"].activeSelf);
        // One crash from 99 gives the 100 achievement but not the 250 one.
        game.splatterCount = 99;
        game.increaseSplatter();
        Assert.Contains("GPGS_ACHIEVEMENT_SPLATTER100", GooglePlayManager.instance.achievements);
        Assert.DoesNotContain("GPGS_ACHIEVEMENT_SPLATTER250", GooglePlayManager.instance.achievements);
    }

    [Fact]
    public void J8_checkpoint_is_the_new_restart_point_and_keeps_the_timer()
    {
        var host = InLevel(0, h =>
        {
            // A checkpoint at (−2, 0) with its sprite listed in the level, and a wall at (2, 0)
            // past it.
            var cp = h.Box(0, "checkpoint", "checkpoint", -2, 0);
            cp.AddComponent<checkpointController>().cp_nmb = 0;
            h.Info(0).checkPoints = new[] { cp.AddComponent<SpriteRenderer>() };
            h.Box(0, "wall", "wall", 2, 0, 1, 4);
        });
        var shown = host.Drag(0, 0);
        Assert.Contains("sprite level 1-1/checkpoint = checkpoint_on", shown);
        Assert.Contains(shown, l => l == "sound clip 5" || l == "sound clip 6");
        // Moving into the wall crashes the player, and the restart is at the checkpoint's x = −2
        // with the clock still running.
        host.Do("move 3 0 0.5");
        Assert.Equal(-2, host.scene.player.transform.position.x);
        Assert.True(host.scene.game.timerRunning);
    }

    [Fact]
    public void J17_completing_a_level_scores_records_unlocks_and_submits_the_stage()
    {
        var host = InLevel(5, h =>
        {
            // Level index 5 is 1-6. Saved times of 2 seconds on the stage's other five levels,
            // plus 1-6 unlocked, mean completing it completes stage 1.
            for (int l = 1; l <= 5; l++) PlayerPrefs.SetFloat("splt_stage_1_" + l + "_time", 2f);
            PlayerPrefs.SetInt("ss_stage1_level6_level_unlocked", 1);
        });
        // The default 1.5-second drag reaches the finish well under 10 seconds. That gives three
        // stars (image index 2 is the third), a first record and three star sounds.
        var shown = host.Drag(6, 0);
        shown.AddRange(host.Do("wait 2"));
        Assert.Contains("text lvl_title = \"LEVEL 1-6 COMPLETED!\"", shown);
        Assert.Contains("sprite lvl_stars_image 2 = star_on", shown);
        Assert.Contains("text recordTime = \"NEW PERSONAL RECORD!\"", shown);
        Assert.Equal(3, shown.Count(l => l == "sound clip 13"));
        Assert.Equal(3, PlayerPrefs.GetInt("splt_stage_1_6_stars"));
        Assert.False(host.scene.game.levelUnlocksBtn[6].GetComponent<levelBtnManager>().locked);
        Assert.True(host.scene.game.stageCompleted[0]);
        Assert.Contains(DeltaDNA.DDNA.Instance.events, e => e.name == "missionCompleted" && (int)e.parameters["userScore"] == 3);
        Assert.Contains(Debug.lines, l => l.StartsWith("[Everyplay] recording stopped") && l.Contains("level_stars: 3"));
        // Completion is also reported to analytics, the recording log and the stage leaderboard.
        Assert.NotNull(GooglePlayManager.instance.GetLeaderBoard("GPGS_LEADERBOARD_STAGE1"));
    }

    [Fact]
    public void A_slower_run_keeps_the_record_and_the_best_stars()
    {
        var host = InLevel();
        host.Drag(6, 0);
        // The second run waits 12 seconds before moving, past the 10-second threshold, so the
        // third star is off. The first run's record, between 1 and 3 seconds, and its three stars
        // are kept.
        host.Do("release", "wait 2", "send uiController restartLevel", "wait 1", "touch -6 0", "wait 12");
        var shown = host.Do("move 6 0 1.5", "wait 2");
        Assert.Contains("sprite lvl_stars_image 2 = star_off", shown);
        Assert.Contains(shown, l => l.StartsWith("text recordTime = \"PERSONAL RECORD: 00:01"));
        Assert.Equal(3, PlayerPrefs.GetInt("splt_stage_1_1_stars"));
        Assert.InRange(PlayerPrefs.GetFloat("splt_stage_1_1_time"), 1f, 3f);
    }

    [Fact]
    public void J18_next_level_restart_retry_and_back()
    {
        var host = InLevel();
        host.Drag(6, 0);
        host.Do("wait 2");
        // After the game over screen, toNextLevel shows level 1-2.
        Assert.Contains("show level 1-2", host.Do("send uiController toNextLevel", "wait 2"));
        host.Do("release");
        host.Drag(6, 0);
        // restartLevel puts the player back at its start and hides the game over screen.
        host.Do("wait 2", "send uiController restartLevel", "wait 1.5");
        Assert.Equal(-6, host.scene.player.transform.position.x);
        Assert.False(host.scene["gameOverObject"].activeSelf);
        host.Drag(6, 0);
        host.Do("wait 2");
        Assert.Contains("play uiAnimator hideLevelUI", host.Do("send uiController backToLevelSelect"));
        Assert.Equal("level_select", host.scene.ui.currentMenu);
    }

    [Fact]
    public void The_last_level_of_a_stage_goes_back_while_the_next_stage_is_locked()
    {
        // With stage 2 still locked, asking for the next level after 1-6 returns to level select
        // and currentLevel stays 5.
        var host = InLevel(5, h => PlayerPrefs.SetInt("ss_stage1_level6_level_unlocked", 1));
        host.Drag(6, 0);
        host.Do("wait 2");
        Assert.Contains("play uiAnimator hideLevelUI", host.Do("send uiController toNextLevel", "wait 1"));
        Assert.Equal(5, host.scene.game.currentLevel);
    }

    [Fact]
    public void J19_pause_stops_the_timer_resume_restarts_it_and_quit_goes_back()
    {
        var host = InLevel();
        host.Do("touch -6 0", "wait 1");
        var shown = host.Do("send uiController showPauseScreen", "wait 2");
        Assert.Contains("play pauseAnimator showPauseScreen", shown);
        Assert.False(host.scene.game.timerRunning);
        Assert.NotEqual("", host.Text("tTitle"));
        host.Do("send uiController resumeFromPause", "wait 0.5");
        Assert.True(host.scene.game.timerRunning);
        // timeTaken is about 1.5 seconds: the second before the pause and half a second after
        // resume, because pausing stops the clock.
        Assert.InRange(host.scene.game.timeTaken, 1.4f, 2.6f);
        // Five rounds of pause and reset bring the skip offer.
        for (int i = 0; i < 5; i++) host.Do("send uiController showPauseScreen", "send uiController resetFromPause");
        Assert.True(host.scene["showSkipVideo"].activeSelf);
        // Quitting from pause returns to level select, hides the player and logs a failed
        // progression for 1-1.
        host.Do("wait 1", "send uiController showPauseScreen", "send uiController closePauseScreen", "wait 1");
        Assert.Equal("level_select", host.scene.ui.currentMenu);
        Assert.False(host.scene.player.activeSelf);
        Assert.Contains(GameAnalyticsSDK.GameAnalytics.events, e => e == "progression Fail Level_1-1");
    }

    [Fact]
    public void J20_reset_button_restarts_and_offers_a_skip_at_five()
    {
        var host = InLevel();
        host.Drag(-3, 0);
        host.Do("send uiController resetLevel", "wait 0.5");
        Assert.Equal(-6, host.scene.player.transform.position.x);
        Assert.False(host.scene.game.timerRunning);
        // Four resets in all bring no skip offer; the fifth does.
        for (int i = 0; i < 3; i++) host.Do("send uiController resetLevel");
        Assert.False(host.scene["showSkipVideo"].activeSelf);
        host.Do("send uiController resetLevel");
        Assert.True(host.scene["showSkipVideo"].activeSelf);
    }

    [Fact]
    public void J21_skip_by_rewarded_video_unlocks_and_loads_the_next_level()
    {
        var host = InLevel();
        var events = DeltaDNA.DDNA.Instance.events;
        // The DDNA event list is reached through one instance and counted before the click, so the
        // check holds whatever earlier tests added.
        int rewards = events.Count(e => e.name == "videoRewardAwarded");
        // The rewarded video skips 1-1: level index 1 opens and is saved as unlocked.
        host.Do("send adManager RewardedVideoButtonClicked", "wait 2");
        Assert.Equal(1, host.scene.game.currentLevel);
        Assert.True(host.scene.levels[1].activeSelf);
        Assert.Equal(1, PlayerPrefs.GetInt("ss_stage1_level2_level_unlocked"));
        Assert.Equal(rewards + 1, events.Count(e => e.name == "videoRewardAwarded"));

        // With devMode set, a second skip moves on to level index 2.
        host.scene.adObject.GetComponent<adsController>().devMode = true;
        host.Do("send adManager RewardedVideoButtonClicked", "wait 2");
        Assert.Equal(2, host.scene.game.currentLevel);
    }
}
