/*
 * Drives the game through scripted hosts and checks its online services: Google Play sign-in,
 * achievements, leaderboards and cloud saves, rating prompts, sharing, Everyplay recording, push
 * popups and pausing. Each test starts from `Play.Fresh`, sometimes seeding PlayerPrefs first,
 * then sends commands through `host.Do`. It asserts on the text that call returns, on the shared
 * `Debug.lines` log, on PlayerPrefs, or on the recorded state of the service managers. Tests that
 * create a second `Host` and call `Begin` check what survives a restart through PlayerPrefs.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class ServiceTests
{
    /// <summary>
    /// True only when some logged line equals the given text exactly; partial matches use
    /// `StartsWith` on `Debug.lines` instead.
    /// </summary>
    static bool Logged(string line) => Debug.lines.Contains(line);

    [Fact]
    public void J26_sign_out_and_in_sends_achievements_earned_offline()
    {
        // A fresh start is signed in (StartTests expects "SIGN OUT"), so the first login command
        // signs out and disables the save/restore button.
        var host = Play.Fresh();
        var save = host.scene["saveRestore"].GetComponent<UnityEngine.UI.Button>();
        Assert.True(save.interactable);
        Assert.Contains("text gpSettingsText = \"SIGN IN\"", host.Do("send iosController GooglePlayLogin"));
        Assert.False(save.interactable);
        Assert.Equal(GPConnectionState.STATE_DISCONNECTED, GooglePlayConnection.State);
        // Sharing while disconnected must not grant the share achievement at once, but signing
        // back in has to deliver it.
        host.Do("send iosController shareGame");
        Assert.DoesNotContain("GPGS_ACHIEVEMENT_SHARE", GooglePlayManager.instance.achievements);
        Assert.Contains("text gpSettingsText = \"SIGN OUT\"", host.Do("send iosController GooglePlayLogin"));
        Assert.True(save.interactable);
        Assert.Contains("GPGS_ACHIEVEMENT_SHARE", GooglePlayManager.instance.achievements);
    }

    [Fact]
    public void J27_a_completed_stage_is_ranked_and_the_boards_show()
    {
        // The setup lambda seeds PlayerPrefs before the scene starts: levels 1 to 5 of stage 1
        // each get a stored time of 2, and level 6 is unlocked.
        var host = Play.Fresh(h =>
        {
            for (int l = 1; l <= 5; l++) PlayerPrefs.SetFloat("splt_stage_1_" + l + "_time", 2f);
            PlayerPrefs.SetInt("ss_stage1_level6_level_unlocked", 1);
        });
        // Playing level index 5 (the sixth level), dragging and releasing finishes it. That
        // completes stage 1, whose total is the five stored times of 2 plus this run.
        host.Do("send uiController toLevelSelect", "send uiController playLevel 5", "wait 1");
        host.Drag(6, 0);
        host.Do("release", "wait 2", "send uiController backToLevelSelect", "wait 1");
        // 5 × 2 = 10 from the seeded times plus the short played run gives a total starting
        // "00:1". The board score between 11000 and 13000 matches that same total.
        Assert.StartsWith("STAGE COMPLETION TIME: 00:1", host.Text("stageCompletionText"));
        var ios = host.scene["iosController"].GetComponent<iosHelper>();
        Assert.Equal(1, PlayerPrefs.GetInt(ios.leaderboardId + "_rank"));
        // `Single` requires exactly one score posted to the stage 1 board.
        long best = GooglePlayManager.instance.boards["GPGS_LEADERBOARD_STAGE1"].Values.Single();
        Assert.InRange(best, 11000, 13000);

        // Each display command should log the score just posted, and the challenge should name the
        // same leaderboard id that holds the stored rank.
        host.Do("send iosController showLeaderBoard", "send iosController showStageLeaderBoard", "send iosController showAchievements",
            "send iosController challengeFriends");
        Assert.Contains(Debug.lines, l => l.StartsWith("[GooglePlay] leaderboards: GPGS_LEADERBOARD_STAGE1 " + best));
        Assert.Contains(Debug.lines, l => l.StartsWith("[GooglePlay] leaderboard GPGS_LEADERBOARD_STAGE1: " + best));
        Assert.Contains(Debug.lines, l => l.StartsWith("[GooglePlay] achievements:"));
        Assert.Contains(Debug.lines, l => l.StartsWith("[GameCenter] challenge on " + ios.leaderboardId));

        // The login command signs out here, so finishing the level again has to fail to load the
        // boards with a "not signed in" message.
        host.Do("send iosController GooglePlayLogin", "send uiController playLevel 5", "wait 1");
        host.Drag(6, 0);
        host.Do("release", "wait 2");
        Assert.True(Logged("[Android] message: Leader-Boards Loaded error: not signed in"));

        // A restart shows the rank saved in PlayerPrefs as the world rank.
        Assert.Contains("text stageRankText = \"WORLD RANK: 1TH\"", new Host().Begin());
    }

    [Fact]
    public void J28_cloud_save_and_load_restore_progress()
    {
        // Completing level index 0 with the drag earns 3 stars. A new save slot is then created,
        // and the single snapshot's title names it for loading later.
        var host = Play.Fresh();
        host.Do("send uiController toLevelSelect", "send uiController playLevel 0", "wait 1");
        host.Drag(6, 0);
        host.Do("release", "wait 2", "send iosController saveLoadGame");
        Assert.Contains("text saveMessage = \"GAME SAVED!\"", host.Do("choose new", "wait 0.1"));
        var name = GooglePlaySavedGamesManager.instance.snapshots.Single().meta.Title;
        var again = new Host();
        again.Begin();
        // After a reset the star total is "00". Loading the named snapshot on this second host
        // must bring back 3 stars and unlock the next level button.
        again.Do("send uiController resetScores", "wait 2");
        Assert.Equal("00", again.Text("totalStarsText"));
        again.Do("send iosController saveLoadGame");
        var shown = again.Do("choose " + name);
        Assert.Contains("text saveMessage = \"GAME LOADED SUCCESFULLY!\"", shown);
        Assert.Equal("03", again.Text("totalStarsText"));
        Assert.False(again.scene.game.levelUnlocksBtn[1].GetComponent<levelBtnManager>().locked);
    }

    [Fact]
    public void A_save_conflict_keeps_the_newer_snapshot()
    {
        Play.Fresh();
        var saves = GooglePlaySavedGamesManager.instance;
        // Both saves use the slot name "slot", so the second must replace the first and leave a
        // single snapshot holding "new data".
        saves.CreateNewSnapshot("slot", "old", null, "old data", 0);
        saves.CreateNewSnapshot("slot", "new", null, "new data", 0);
        Assert.Equal("new data", saves.snapshots.Single().stringData);
    }

    [Fact]
    public void J29_rate_popup_after_forty_stars_and_ten_checks_and_its_answers()
    {
        var host = Play.Fresh(h =>
        {
            // Fourteen levels get 3 stars each, 42 in total: levels 1 to 6 of stage 1 (l ≤ 6) and
            // levels 1 to 8 of stage 2 (l − 6 for l from 7 to 14). The check counter starts at 9.
            for (int l = 1; l <= 14; l++) PlayerPrefs.SetInt("splt_stage_" + (l <= 6 ? 1 : 2) + "_" + (l <= 6 ? l : l - 6) + "_stars", 3);
            PlayerPrefs.SetInt("sp_rate_check", 9);
        });
        host.Do("send uiController toLevelSelect");
        // The first visit only raises the counter to 10. No dialog is open yet, so choosing
        // "RATED" returns false.
        Assert.False(NativeDialog.Choose("RATED"));
        Assert.Equal(10, PlayerPrefs.GetInt("sp_rate_check"));
        // With the counter at 10, the next visit opens the prompt. "REMIND" sets the counter back
        // to 0.
        host.Do("send uiController toIntro", "send uiController toLevelSelect", "choose REMIND");
        Assert.Equal(0, PlayerPrefs.GetInt("sp_rate_check"));
        PlayerPrefs.SetInt("sp_rate_check", 10);
        host.Do("send uiController toIntro", "send uiController toLevelSelect", "choose DECLINED");
        Assert.Equal("decline", PlayerPrefs.GetString("sp_rate_option"));
        // After "DECLINED" stores "decline", later visits must not open the prompt, even though
        // the counter was reset to 10 before the decline.
        host.Do("send uiController toIntro", "send uiController toLevelSelect");
        Assert.False(NativeDialog.Choose("RATED"));
        // Clearing the stored option lets the prompt appear again. "RATED" stores "rated" and
        // sends a rateUs analytics event.
        PlayerPrefs.SetString("sp_rate_option", "");
        host.Do("send uiController toIntro", "send uiController toLevelSelect", "choose RATED");
        Assert.Equal("rated", PlayerPrefs.GetString("sp_rate_option"));
        Assert.Contains(DeltaDNA.DDNA.Instance.events, e => e.name == "rateUs");
    }

    [Fact]
    public void J30_J37_share_links_and_rating_page()
    {
        var host = Play.Fresh();
        // `shareGame` and `shareEveryPlay` each add one share event, hence the count of 2. The
        // share achievement is granted because a fresh start is already signed in.
        host.Do("send iosController shareGame", "send iosController shareEveryPlay", "send uiController openDaltaVoSite", "send iosController rateGameApp");
        Assert.Contains(Debug.lines, l => l.StartsWith("[Android] share: "));
        Assert.Contains(Debug.lines, l => l.StartsWith("[Everyplay] sharing"));
        Assert.Equal(2, DeltaDNA.DDNA.Instance.events.Count(e => e.name == "share"));
        Assert.Contains("GPGS_ACHIEVEMENT_SHARE", GooglePlayManager.instance.achievements);
        Assert.True(Logged("open https://store.example/developer/sample-studio/id000000000"));
        Assert.True(Logged("[Android] rating page " + host.scene["iosController"].GetComponent<iosHelper>().rateUrl));
    }

    [Fact]
    public void J31_recording_of_a_level_with_its_name_stars_and_time()
    {
        var host = Play.Fresh();
        // The world-record button is visible from the start, and recording begins as soon as a
        // level loads.
        Assert.True(host.scene["wrBtn"].activeSelf);
        host.Do("send uiController toLevelSelect", "send uiController playLevel 0", "wait 1");
        Assert.True(Everyplay.IsRecording());
        host.Drag(6, 0);
        // Finishing the level stops recording. The recording carries metadata naming level 1-1
        // with 3 stars and a time starting with 1.
        host.Do("release", "wait 2", "send iosController viewRecord", "send iosController showEveryPlay");
        Assert.False(Everyplay.IsRecording());
        Assert.Contains(Debug.lines, l => l.StartsWith("[Everyplay] playing recording {level_name: 1-1, level_stars: 3, level_time: 1."));
        Assert.True(Logged("[Everyplay] hub"));
        // Restarting the level records again, while opening and closing the pause screen leaves
        // recording stopped.
        host.Do("send uiController restartLevel", "wait 1");
        Assert.True(Everyplay.IsRecording());
        host.Do("send uiController showPauseScreen", "send uiController closePauseScreen");
        Assert.False(Everyplay.IsRecording());
    }

    [Fact]
    public void J34_a_push_shows_as_a_popup()
    {
        Play.Fresh();
        // The data dictionary is written as JSON after the message, so an empty dictionary shows
        // as {}. A popup is expected whether the last argument is false or true.
        GoogleCloudMessageService.instance.DeliverPush("New stages!", new Dictionary<string, object> { { "stage", 12 } }, false);
        GoogleCloudMessageService.instance.DeliverPush("Come back", new Dictionary<string, object>(), true);
        Assert.True(Logged("[Android] popup: New stages! {\"stage\":12}"));
        Assert.True(Logged("[Android] popup: Come back {}"));
    }

    [Fact]
    public void J35_leaving_mid_level_pauses_recording_and_shows_the_pause_screen()
    {
        var host = Play.Fresh();
        // Pausing outside a level must not open the pause screen.
        host.Do("pause");
        Assert.False(host.scene["pauseObject"].activeSelf);
        host.Do("send uiController toLevelSelect", "send uiController playLevel 0", "wait 1", "touch -6 0", "wait 1");
        // Pausing mid-level, after a touch has started play, pauses recording, plays the pause
        // animation and stops the level timer. Resuming continues the same recording.
        var shown = host.Do("pause");
        Assert.True(Everyplay.IsPaused());
        Assert.Contains("play pauseAnimator showPauseScreen", shown);
        Assert.False(host.scene.game.timerRunning);
        host.Do("resume");
        Assert.False(Everyplay.IsPaused());
        Assert.True(Everyplay.IsRecording());
    }

    [Fact]
    public void J36_connect_button_signs_in_and_logs_the_event()
    {
        var host = Play.Fresh();
        // Signs out first so the connect button is on screen. The tap targets the screen point 100
        // pixels in from the left and top edges, converted to world coordinates because the tap
        // command takes world positions.
        host.Do("send iosController GooglePlayLogin");
        var button = Camera.main.ScreenToWorldPoint(new Vector3(100, Screen.height - 100, 0));
        host.Do("tap " + button.x + " " + button.y);
        Assert.True(Logged("Player Connected Event received"));
        Assert.Equal(GPConnectionState.STATE_CONNECTED, GooglePlayConnection.State);
        Assert.Empty(Debug.errors);
    }
}
