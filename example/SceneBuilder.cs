// The engine's part: the scene that the Inspector would hold, built in code (../shared/HOST.md).
// Plain values and blank art; no game logic. Tests build the same scene and add level elements.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Objects by path, plus the parts the host and tests use directly; the indexer reads the
/// dictionary, so an unknown path throws KeyNotFoundException.
/// </summary>
public class Scene
{
    /// <summary>
    /// Filled by SceneBuilder.Obj under Engine.PathOf; if two objects share a path, only the later
    /// one stays here.
    /// </summary>
    public Dictionary<string, GameObject> objects = new Dictionary<string, GameObject>();
    public GameObject camera, player, adObject, soundObject, particleObject;
    public gameController game;
    public uiManager ui;
    public GameObject[] levels;
    /// <summary>The buttons, as their OnClick names them: an object and the method a player presses.</summary>
    public HashSet<(string obj, string method)> buttons = new HashSet<(string, string)>();
    public GameObject this[string name] => objects[name];
}

/// <summary>
/// Build makes the whole scene in one pass: camera, manager objects, each manager's parts and
/// references, levels with their buttons, UI, services and the button list.
/// </summary>
public static class SceneBuilder
{
    /// <summary>
    /// Arrays sized by this hold one slot per stage, at index stage - 1.
    /// </summary>
    public const int Stages = 11;
    /// <summary>
    /// The scene being built; Obj registers into it, so Build sets it before the first Obj call.
    /// </summary>
    static Scene scene;

    /// <summary>
    /// The parent is set before PathOf is taken and before SetActive, so registration sees the
    /// final hierarchy; x and y are local to the parent.
    /// </summary>
    static GameObject Obj(string name, GameObject parent = null, bool active = true, float x = 0, float y = 0)
    {
        var o = new GameObject(name);
        if (parent != null) o.transform.parent = parent.transform;
        o.transform.localPosition = new Vector3(x, y, 0);
        o.SetActive(active);
        scene.objects[Engine.PathOf(o)] = o;
        return o;
    }

    /// <summary>
    /// Each helper makes a new object per call, so every text, image or animator has its own
    /// object.
    /// </summary>
    static T Part<T>(string name, GameObject parent = null, bool active = true) where T : Component => Obj(name, parent, active).AddComponent<T>();
    static Text Txt(string name, GameObject parent = null) => Part<Text>(name, parent);
    static Image Img(string name, GameObject parent = null) => Part<Image>(name, parent);
    static Animator Anim(string name, GameObject parent = null) => Part<Animator>(name, parent);
    static ParticleSystem Particles(string name, GameObject parent = null) => Part<ParticleSystem>(name, parent);
    /// <summary>
    /// Calls make for 0..n-1 in order; ToArray forces it, so each call's objects are made exactly
    /// once.
    /// </summary>
    static T[] Many<T>(int n, Func<int, T> make) => Enumerable.Range(0, n).Select(make).ToArray();
    static Sprite[] Sprites(string name, int n) => Many(n, i => new Sprite(name + " " + i));
    /// <summary>
    /// One color per stage: red fixed at shade, green up and blue down by a tenth per stage, e.g.
    /// index 3 gives (shade, 0.3, 0.7).
    /// </summary>
    static Color[] Colors(float shade) => Many(Stages, i => new Color(shade, i / 10f, 1 - i / 10f));

    /// <summary>Level index (0..105) of stage s (1..11) level l: stage 1 has 6 levels, the others 10.</summary>
    public static int LevelIndex(int stage, int level) => stage == 1 ? level - 1 : 6 + (stage - 2) * 10 + level - 1;
    /// <summary>
    /// Must agree with LevelIndex; the build loop uses it for each stage's level count and for
    /// lastLevel.
    /// </summary>
    public static int LevelsIn(int stage) => stage == 1 ? 6 : 10;

    public static Scene Build()
    {
        Engine.NewScene();
        scene = new Scene();

        // camera and shake
        var cam = scene.camera = Obj("camera");
        // Camera.main finds the camera by this tag, and Host.ToScreen depends on it.
        cam.tag = "MainCamera";
        // At z = -10 the camera sits in front of the z = 0 plane where Obj places everything.
        cam.transform.position = new Vector3(0, 0, -10);
        var camera = cam.AddComponent<Camera>();
        cam.AddComponent<Animator>();
        // The phone transform belongs to a separate object with no Camera, placed at the same
        // position as the camera.
        var phone = Obj("cameraPhone");
        phone.transform.position = new Vector3(0, 0, -10);
        var shake = cam.AddComponent<RandomShake>();
        shake.cameraTablet = cam.transform;
        shake.cameraPhone = phone.transform;

        var gcObj = Obj("gameController");
        var uiObj = Obj("uiController");
        var iosObj = Obj("iosController");
        var adObj = scene.adObject = Obj("adManager");
        var soundObj = scene.soundObject = Obj("soundController");
        var particleObj = scene.particleObject = Obj("particleManager");
        var splatterObj = Obj("splatterManager");
        var stageObj = Obj("stageSelect");
        // The player starts inactive at (-6, 0), the same spot as every level's start marker.
        var playerObj = scene.player = Obj("player", null, false, -6, 0);

        // sound
        var sound = soundObj.AddComponent<soundManager>();
        sound.audioLib = Many(25, i => new AudioClip("clip " + i));
        // Each source is its own child of soundController, with a clip of the same name.
        AudioSource Source(string name) { var s = Part<AudioSource>(name, soundObj); s.clip = new AudioClip(name); return s; }
        sound.MusicAudioSource = Source("music");
        sound.clockLoop = Source("clock");
        sound.boulderLoop = Source("boulder");
        sound.shakeController = cam;

        // particles and splatters
        var particles = particleObj.AddComponent<particleController>();
        particles.crashParticle = Particles("crashParticle", particleObj).gameObject;
        particles.targetParticle = Particles("targetParticle", particleObj).gameObject;
        // Each pool holds three particle objects, children of particleManager, named with 0, 1 and
        // 2.
        GameObject[] Pool(string name) => Many(3, i => Particles(name + " " + i, particleObj).gameObject);
        particles.doorParticles = Pool("doorParticle");
        particles.crashDoorParticles = Pool("crashDoorParticle");
        particles.portalParticles = Pool("portalParticle");
        particles.bulletParticles = Pool("bulletParticle");
        particles.timerParticles = Pool("timerParticle");
        particles.shakeController = cam;
        var splatter = splatterObj.AddComponent<splatterController>();
        // Five splatter objects start inactive, each with a SpriteRenderer, matched by five
        // sprites.
        splatter.splatters = Many(5, i => { var s = Obj("splatter " + i, splatterObj, false); s.AddComponent<SpriteRenderer>(); return s; });
        splatter.splatterSprites = Sprites("splatter", 5);

        // player
        playerObj.tag = "Player";
        var player = playerObj.AddComponent<playerController>();
        playerObj.AddComponent<Rigidbody>();
        playerObj.AddComponent<Collider>();
        playerObj.AddComponent<ParticleSystem>();
        // One errorImage animator is shared by the player and the nearWall trigger.
        var errorImage = Anim("errorImage");
        player.gameControllerObject = gcObj;
        player.shakeController = cam;
        player.particleManager = particleObj;
        player.splatterManager = splatterObj;
        player.soundController = soundObj;
        player.errorImage = errorImage;
        player.thumbIndicator = Obj("thumbIndicator").transform;
        player.thumbParticle = player.thumbIndicator.gameObject.AddComponent<ParticleSystem>();
        player.fingerGuide = Obj("fingerGuide");
        player.fingerGuideParticle = player.fingerGuide.AddComponent<ParticleSystem>();
        player.fingerGuideAnim = player.fingerGuide.AddComponent<Animator>();
        // nearWall is a child trigger scaled 1.6 × 1.6 around the player.
        var near = Obj("nearWall", playerObj);
        near.transform.localScale = new Vector3(1.6f, 1.6f, 1);
        near.AddComponent<Collider>().isTrigger = true;
        var close = near.AddComponent<checkClose>();
        close.errorImage = errorImage;
        close.soundController = soundObj;

        // game controller
        var gc = scene.game = gcObj.AddComponent<gameController>();
        gc.player = playerObj.transform;
        gc.playerObject = playerObj;
        gc.timeText = Txt("timeText");
        gc.starTimers = new int[3];
        gc.starAnimations = Many(3, i => Anim("starAnimation " + i));
        gc.levelText = Txt("levelText");
        gc.lvl_title = Txt("lvl_title");
        gc.lvl_time = Txt("lvl_time");
        gc.lvl_stars = Many(3, i => Anim("lvl_star " + i));
        // Index 0 is the unlit star, index 1 the lit one.
        gc.lvl_stars_sprite = new[] { new Sprite("star_off"), new Sprite("star_on") };
        gc.lvl_stars_images = Many(3, i => Img("lvl_stars_image " + i));
        gc.recordTime = Txt("recordTime");
        gc.recordTimeAnim = Anim("recordTimeAnim");
        gc.new_highScore_obj = Obj("new_highScore_obj", null, false);
        gc.totalStarsText = Txt("totalStarsText");
        // bckClrObj takes the Camera component, not the camera object.
        gc.bckClrObj = camera;
        gc.bckClrArray = Colors(0.1f);
        gc.blob1ClrObj = Part<SpriteRenderer>("blob1");
        gc.blob2ClrObj = Part<SpriteRenderer>("blob2");
        gc.blob3ClrObj = Part<SpriteRenderer>("blob3");
        gc.blob1Array = Colors(0.3f);
        gc.blob2Array = Colors(0.5f);
        gc.blob3Array = Colors(0.7f);
        gc.uiControllerObject = uiObj;
        gc.timeIndicator = Img("timeIndicator");
        gc.timeIndicator_bg = Img("timeIndicator_bg");
        // Per-stage arrays all have 11 slots, index stage - 1.
        gc.stageTimer = new float[Stages];
        gc.stageTimerText = new[] { Txt("stageCompletionText"), Txt("stageRankText") };
        gc.stageRank = new int[Stages];
        gc.stageStars = Many(Stages, i => Txt("stageStars " + (i + 1)));
        // Stars needed per stage: 0, 10, 35, 60 and so on, up to 10 + 25 × 9 = 235 for stage 11.
        gc.stageStarsUnlock = Many(Stages, i => i == 0 ? 0 : 10 + 25 * (i - 1));
        gc.stageLock = Many(Stages, i => Obj("stageLock " + (i + 1)));
        // Only the first stage's container starts active.
        gc.stageContainer = Many(Stages, i => Obj("stageContainer " + (i + 1), null, i == 0));
        gc.stageCompleted = new bool[Stages];
        gc.stageSkipped = new bool[Stages];
        gc.pauseTitle = Txt("pauseTitle");
        gc.particleManager = particleObj;
        gc.splatterManager = splatterObj;
        gc.iosController = iosObj;
        gc.soundController = soundObj;
        gc.adManager = adObj;
        gc.stageUnlocked = new int[Stages];
        // Only stage 1 starts unlocked; the other slots stay 0.
        gc.stageUnlocked[0] = 1;
        gc.stageLevelsCompleted = new int[Stages];

        // levels and their buttons
        var levels = new List<GameObject>();
        var buttons = new List<GameObject>();
        // Shared by every button: star off, star on, open, locked; each button starts with the
        // locked background.
        var btnSprites = new[] { new Sprite("btn_star_off"), new Sprite("btn_star_on"), new Sprite("btn_open"), new Sprite("btn_locked") };
        for (int s = 1; s <= Stages; s++)
            for (int l = 1; l <= LevelsIn(s); l++)
            {
                // Levels start inactive and are named by stage and level, e.g. "level 3-4".
                var level = Obj("level " + s + "-" + l, null, false);
                var info = level.AddComponent<levelInfo>();
                info.levelStage = s;
                info.levelNumber = l;
                // Every level gets the same three timers.
                info.timers = new[] { 10, 20, 30 };
                // True for level 6 of stage 1 and level 10 of the others.
                info.lastLevel = l == LevelsIn(s);
                info.playerStartPosition = Obj("start", level, true, -6, 0).transform;
                // Each level has its own start at (-6, 0) and a finish collider tagged "finish" at
                // (6, 0), both local to the level.
                var finish = Obj("finish", level, true, 6, 0);
                finish.tag = "finish";
                finish.AddComponent<Collider>();
                // Level element arrays are empty, not null, so loops over them run zero times.
                info.checkPoints = new SpriteRenderer[0];
                info.checkPointSprites = new[] { new Sprite("checkpoint_off"), new Sprite("checkpoint_on") };
                // The five fields share one zero-length array; assigning one of them later gives
                // that field its own array.
                info.keyPads = info.timedKeyPads = info.gunArray = info.gun4Array = info.movingKeypads = new GameObject[0];
                info.objectAnimations = new Animation[0];
                levels.Add(level);

                // Buttons are made in step with levels, so levelUnlocksBtn[i] belongs to
                // levelContainer[i] and LevelIndex finds both.
                var btnObj = Obj("levelBtn " + s + "-" + l);
                var btn = btnObj.AddComponent<levelBtnManager>();
                btn.stage_nmb = s;
                btn.level_nmb = l;
                btn.level_text = Txt("level_text", btnObj);
                // The time and three stars sit under levelInfo, which starts hidden.
                btn.levelInfo = Obj("levelInfo", btnObj, false);
                btn.level_time = Txt("level_time", btn.levelInfo);
                btn.starsImages = Many(3, i => Img("star " + i, btn.levelInfo));
                btn.btnSprites = btnSprites;
                btn.bgImage = Img("bgImage", btnObj);
                btn.bgImage.sprite = btnSprites[3];
                btn.lockImage = Obj("lockImage", btnObj);
                buttons.Add(btnObj);
            }
        scene.levels = gc.levelContainer = levels.ToArray();
        gc.levelUnlocksBtn = buttons.ToArray();
        // One completion time per level, 106 slots.
        gc.levelCompletionTime = new float[levels.Count];

        // stage pages
        var stages = stageObj.AddComponent<stageSelect>();
        stages.maxStages = Stages;
        stages.gameControllerObject = gcObj;
        stages.pageIcons = Many(Stages, i => Img("pageIcon " + (i + 1)));
        stages.unlockBtn = Anim("unlockBtn");

        // ui
        var ui = scene.ui = uiObj.AddComponent<uiManager>();
        ui.uiAnimator = Anim("uiAnimator");
        ui.gameOverAnimator = Anim("gameOverAnimator");
        ui.gameOverObject = Obj("gameOverObject", null, false);
        ui.pauseAnimator = Anim("pauseAnimator");
        ui.pauseObject = Obj("pauseObject", null, false);
        ui.gameLevelAnimator = Anim("gameLevelAnimator");
        ui.gameControllerObject = gcObj;
        ui.cameraObject = camera;
        ui.vignetteObject = Obj("vignetteObject").transform;
        ui.stageSelectObject = stageObj;
        ui.removeAdsBtns = Many(3, i => Obj("removeAdsBtn " + i));
        ui.iosController = iosObj;
        ui.soundController = soundObj;
        ui.stageUnlockPopup = Obj("stageUnlockPopup", null, false);
        ui.stageUnlockPopupAnim = Anim("stageUnlockPopupAnim");
        ui.unlockStageText = Txt("unlockStageText");
        ui.showSkipVideo = Obj("showSkipVideo", null, false);
        ui.showSkipAnim = Anim("showSkipAnim");
        ui.adManager = adObj;
        // The UI and the stage pages share one unlockBtn animator.
        ui.unlockBtn = stages.unlockBtn;
        ui.playerObject = playerObj;
        ui.pauseSettings = Obj("pauseSettings", null, false);
        ui.settingsContainer = Obj("settingsContainer", null, false);
        ui.audioBtn = Obj("audioBtn");
        ui.particleBtn = Obj("particleBtn");
        ui.fingerGuideObject = Obj("fingerGuideObject");
        ui.allUnlockPopup = Obj("allUnlockPopup", null, false);
        ui.allUnlockPopupAnim = Anim("allUnlockPopupAnim");
        ui.tipsTitle = new[] { "TIP", "DID YOU KNOW?" };
        ui.tipsText = new[] { "Walls splatter you: go around them.", "Keypads open doors." };
        ui.tTitle = Txt("tTitle");
        ui.tText = Txt("tText");
        ui.resetText = Txt("resetText");
        ui.resetAnim = Anim("resetAnim");
        ui.resetPopup = Obj("resetPopup", null, false);
        ui.ads_unlock_text = Txt("ads_unlock_text");

        // services
        var ios = iosObj.AddComponent<iosHelper>();
        // Price texts exist for stages 2 to 11 only; stage 1 has none.
        ios.stagePrices = Many(10, i => Txt("stagePrice " + (i + 2)));
        ios.wrBtn = Obj("wrBtn", null, false);
        ios.uiController = uiObj;
        ios.soundController = soundObj;
        ios.gpBtns = Many(5, i => Obj("gpBtn " + i));
        ios.gpSettingsText = Txt("gpSettingsText");
        ios.gc = gcObj;
        ios.saveRestore = Part<Button>("saveRestore");
        ios.savePopup = Obj("savePopup", null, false);
        ios.savePopupAnim = Anim("savePopupAnim");
        ios.saveMessage = Txt("saveMessage");
        var ads = adObj.AddComponent<adsController>();
        ads.uiController = uiObj;
        ads.iosController = iosObj;
        Obj("AppsFlyerTrackerCallbacks").AddComponent<AppsFlyerTrackerCallbacks>();
        var play = Obj("playServices");
        play.AddComponent<JSUseExample>();
        play.AddComponent<PlayServiceConnectionReceiver>();

        // the buttons on the screens; what runs after a paid purchase or a rewarded video is none
        void Buttons(string obj, params string[] methods) { foreach (var m in methods) scene.buttons.Add((obj, m)); }
        Buttons("uiController", "toLevelSelect", "toIntro", "playLevel", "backToLevelSelect", "toNextLevel", "restartLevel", "retryBtn",
            "showPauseScreen", "resumeFromPause", "resetFromPause", "closePauseScreen", "resetLevel", "hideSkipVideo", "toggleSettings",
            "toggleAudio", "toggleParticles", "showResetPopup", "hideResetPopup", "resetScores", "hideUnlockStage", "hideUnlockAll",
            "openDaltaVoSite");
        Buttons("stageSelect", "gotoPage");
        Buttons("iosController", "buyItem", "restorePurchases", "GooglePlayLogin", "showLeaderBoard", "showStageLeaderBoard",
            "showAchievements", "challengeFriends", "saveLoadGame", "hideSavePopup", "rateGameApp", "shareGame", "shareEveryPlay",
            "viewRecord", "showEveryPlay");
        Buttons("adManager", "RewardedVideoButtonClicked", "showStaticAd", "showZapTest");

        // Takes the screen lines printed while building and discards them, so Host.Begin returns
        // only what the first frame shows.
        ScreenPrint.Take();
        return scene;
    }
}
