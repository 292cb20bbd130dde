/*
 * Drives the game's menus. Each handler plays Animator states and sound effects, calls into the
 * gameController, stageSelect, soundManager and playerController components, and then records in
 * currentMenu which screen is showing. The Escape key goes through goBack, which maps currentMenu
 * to the handler that closes that screen, so each handler has to leave currentMenu matching what
 * it shows. uiStatus remembers whether settings were opened from home or from pause, so closing
 * settings knows where to return. Coroutines wait for hide animations to finish before
 * deactivating screens and popups. Audio, ad-removal and stage-unlock choices are written to
 * PlayerPrefs.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

[System.Serializable]
public class uiManager : MonoBehaviour {

	/// <summary>
	/// Starts true on each launch. Start turns it off through removeSPAds when the saved flag is
	/// found. It gates every showResetAd message sent from this class.
	/// </summary>
	public static bool adsEnabled = true;

	public Animator uiAnimator;
	public Animator gameOverAnimator;
	public GameObject gameOverObject;
	/// <summary>
	/// Key for goBack. This class sets "home", "settings", "level_select", "pause_screen",
	/// "game_over", "reset", "unlock", "unlock_all" and "game". goBack does nothing for any other
	/// value.
	/// </summary>
	public string currentMenu = "home";
	/// <summary>
	/// This class only ever compares it to "home". Any other value, such as the "pause" set by
	/// showPauseScreen, makes closing settings return to "pause_screen".
	/// </summary>
	public string uiStatus = "home";
	public Animator pauseAnimator;
	public GameObject pauseObject;
	public Animator gameLevelAnimator;

	public GameObject gameControllerObject;
	public Camera cameraObject;
	public Transform vignetteObject;
	public GameObject stageSelectObject;

	/// <summary>
	/// Start uses entries 0 and 1, picked by screen aspect, and removeSPAds hides entries 0 to 2.
	/// The array therefore needs at least three elements.
	/// </summary>
	public GameObject[] removeAdsBtns;

	public GameObject iosController;
	public GameObject soundController;
	public GameObject stageUnlockPopup;
	public Animator stageUnlockPopupAnim;
	public Text unlockStageText;

	/// <summary>
	/// Counts resets of the current level. It goes back to 0 whenever a level is started, completed
	/// or skipped. resetFromPause and resetLevel increment it and call skipLevel when it reaches 5,
	/// 10, 15 or 25.
	/// </summary>
	public int retryCount = 0;
	public int adRetryCount = 0;

	public GameObject showSkipVideo;
	public Animator showSkipAnim;

	public GameObject adManager;

	public Animator unlockBtn;

	public GameObject playerObject;

	public GameObject pauseSettings;
	public GameObject settingsContainer;
	/// <summary>
	/// Decides which branch toggleSettings takes. hideSettings clears it so a later toggle opens
	/// the panel again.
	/// </summary>
	public bool settingsOpen = false;

	public GameObject audioBtn;
	/// <summary>
	/// Holds "on" or "off" and mirrors the ss_settings_audio PlayerPrefs key. toggleAudio treats
	/// any value other than "off" as on.
	/// </summary>
	public static string audioEnabled = "on";

	public GameObject particleBtn;
	/// <summary>
	/// Kept in memory only. toggleParticles flips it without writing to PlayerPrefs.
	/// </summary>
	public static bool particlesEnabled = true;
	public GameObject fingerGuideObject;
	public GameObject allUnlockPopup;
	public Animator allUnlockPopupAnim;

	/// <summary>
	/// tipsTitle and tipsText are parallel arrays. loadTip draws one index from tipsTitle's length
	/// and reads both arrays with it, so tipsText needs at least as many entries.
	/// </summary>
	public string[] tipsTitle;
	public string[] tipsText;

	public Text tTitle;
	public Text tText;

	public Text resetText;
	public Animator resetAnim;
	public GameObject resetPopup;

	public Text ads_unlock_text;

	// Use this for initialization
	void Start () {
		// Wider screens get a smaller orthographic size, which is half the view height. At 16:9
		// (aspect about 1.78) the size is 5, so the view is about 17.8 units wide. At 3:2 (1.5) it
		// is 5.5, about 16.5 wide. At 4:3 (about 1.33) it is 7, about 18.7 wide. The two widest
		// cases show remove-ads button 0 and the narrow case shows button 1.
		if (cameraObject.aspect >= 1.7f) {
			cameraObject.orthographicSize = 5;
			removeAdsBtns[0].SetActive(true);
			removeAdsBtns[1].SetActive(false);
		} else if (cameraObject.aspect >= 1.5f) {
			cameraObject.orthographicSize = 5.5f;
			removeAdsBtns[0].SetActive(true);
			removeAdsBtns[1].SetActive(false);
		} else {
			cameraObject.orthographicSize = 7;
			removeAdsBtns[1].SetActive(true);
			removeAdsBtns[0].SetActive(false);
		}

		// Compares against the exact string that removeSPAds saves, so a purchase made in an
		// earlier session is applied again here.
		if (PlayerPrefs.GetString("ss_iap_ads_removed") == "surething") {
			removeSPAds();
		}

		currentMenu = "home";
		uiStatus = "home";

		// Runs last so music starts or stays stopped according to the saved audio setting.
		checkSettings();
	}

	void Update(){
		// Unity reports the Android back button as Escape, so both go through the same menu
		// mapping.
		if(Input.GetKeyDown(KeyCode.Escape)) {
			goBack();
		}
	}

	public virtual void goBack(){
		// On the home screen back quits the app. Every other known screen closes to its parent. In
		// a level, back opens the pause screen rather than leaving.
		if (currentMenu == "home") {
			Application.Quit();
		} else if (currentMenu == "settings") {
			hideSettings();
		} else if (currentMenu == "level_select") {
			toIntro();
		} else if (currentMenu == "pause_screen") {
			resumeFromPause();
		} else if (currentMenu == "game_over") {
			backToLevelSelect();
		} else if (currentMenu == "reset") {
			hideResetPopup();
		} else if (currentMenu == "unlock") {
			hideUnlockStage();
		} else if (currentMenu == "unlock_all") {
			hideUnlockAll();
		} else if (currentMenu == "game") {
			showPauseScreen();
		}
	}

	public virtual void toLevelSelect(){
		// Page swiping is turned on again here. playLevel turns it off while a level is running.
		stageSelect.allowSwipe = true;
		uiAnimator.Play("levelSelect");
		// Closes a settings panel that may be open on the home screen before the level select
		// slides in.
		hideSettings();
		((soundManager)soundController.GetComponent(typeof(soundManager))).playSound(2);
		((soundManager)soundController.GetComponent(typeof(soundManager))).playSound(24);
		((stageSelect)stageSelectObject.GetComponent(typeof(stageSelect))).unlockBtnActive = false;

		// The unlock button flag is cleared just above, before the stageSelect coroutine starts.
		StartCoroutine(((stageSelect)stageSelectObject.GetComponent(typeof(stageSelect))).checkStartUnlockBtn());
		((gameController)gameControllerObject.GetComponent(typeof(gameController))).checkRatePopup();

		currentMenu = "level_select";
	}

	public virtual void playLevel(int nmb){
		// Does nothing if the level button at index nmb is locked. nmb must be a valid index into
		// levelUnlocksBtn.
		if (!((levelBtnManager)((gameController)gameControllerObject.GetComponent(typeof(gameController))).levelUnlocksBtn[nmb].GetComponent(typeof(levelBtnManager))).locked) {
			stageSelect.allowSwipe = false;
			uiAnimator.Play("playLevel");
			StartCoroutine(((gameController)gameControllerObject.GetComponent(typeof(gameController))).loadLevel(nmb));
			gameLevelAnimator.Play("showLevel");

			((soundManager)soundController.GetComponent(typeof(soundManager))).playSound(2);
			((soundManager)soundController.GetComponent(typeof(soundManager))).playSound(23);

			// Each newly started level begins with no resets counted toward the skip thresholds.
			retryCount = 0;
			currentMenu = "game";
		}
	}

	public virtual void toIntro(){
		uiAnimator.Play("goIntro");
		((stageSelect)stageSelectObject.GetComponent(typeof(stageSelect))).unlockBtnActive = false;
		// Hides the game-over panel in case it was left active.
		gameOverObject.SetActive(false);
		((soundManager)soundController.GetComponent(typeof(soundManager))).playSound(2);
		((soundManager)soundController.GetComponent(typeof(soundManager))).playSound(24);

		currentMenu = "home";
		uiStatus = "home";
	}

	public virtual void backToLevelSelect(){
		// Leaves the game-over screen. It re-enables swiping and page moves, clears splatters,
		// hides the big stars and removes the camera blur before showing the level page again.
		stageSelect.allowSwipe = true;
		stageSelect.movePage = true;
		((splatterController)((gameController)gameControllerObject.GetComponent(typeof(gameController))).splatterManager.GetComponent(typeof(splatterController))).resetSplatters();
		gameOverAnimator.Play("hideGameOver");
		gameLevelAnimator.Play("hideLevel");
		((gameController)gameControllerObject.GetComponent(typeof(gameController))).hideStarsBig();
		((Animator)cameraObject.GetComponent(typeof(Animator))).Play("deblurCamera");
		uiAnimator.Play("hideLevelUI");

		((stageSelect)stageSelectObject.GetComponent(typeof(stageSelect))).changeLevelPage();

		// The game-over object is deactivated one second later, after its hide animation has
		// played.
		StartCoroutine(hideGameOverScreen());

		((soundManager)soundController.GetComponent(typeof(soundManager))).playSound(2);
		((soundManager)soundController.GetComponent(typeof(soundManager))).playSound(23);

		currentMenu = "level_select";
		((gameController)gameControllerObject.GetComponent(typeof(gameController))).checkRatePopup();
	}

	public virtual void completeLevel(){
		// The object is activated before its Animator is asked to play the show state.
		gameOverObject.SetActive(true);
		gameOverAnimator.Play("showGameOver");

		currentMenu = "game_over";
		// The "_GO" variant of the game UI states is used around the game-over screen.
		// restartLevel brings it back with showGameUI_GO.
		uiAnimator.Play("hideGameUI_GO");
		((Animator)cameraObject.GetComponent(typeof(Animator))).Play("blurCamera");

		retryCount = 0;
	}

	/// <summary>
	/// Skips from the pause screen. unlockNextLevel is called before the loadNextLevel coroutine is
	/// started.
	/// </summary>
	public virtual void skipToNextLevel(){
		pauseAnimator.Play("hidePauseScreen");
		gameLevelAnimator.Play("hideLevel");
		((Animator)cameraObject.GetComponent(typeof(Animator))).Play("deblurCamera");

		((gameController)gameControllerObject.GetComponent(typeof(gameController))).unlockNextLevel();

		StartCoroutine(((gameController)gameControllerObject.GetComponent(typeof(gameController))).loadNextLevel());

		StartCoroutine(hidePauseScreen());

		((soundManager)soundController.GetComponent(typeof(soundManager))).playSound(2);
		((soundManager)soundController.GetComponent(typeof(soundManager))).playSound(23);

		currentMenu = "game";
		retryCount = 0;
	}

	/// <summary>
	/// Continues from the game-over screen. The next level load, the deactivation of the game-over
	/// screen and the star hiding all run as coroutines started in the same frame.
	/// </summary>
	public virtual void toNextLevel(){
		gameOverAnimator.Play("hideGameOver");
		gameLevelAnimator.Play("hideLevel");
		((Animator)cameraObject.GetComponent(typeof(Animator))).Play("deblurCamera");
		StartCoroutine(((gameController)gameControllerObject.GetComponent(typeof(gameController))).loadNextLevel());
		StartCoroutine(hideGameOverScreen());
		StartCoroutine(((gameController)gameControllerObject.GetComponent(typeof(gameController))).hideStars());

		((soundManager)soundController.GetComponent(typeof(soundManager))).playSound(2);
		((soundManager)soundController.GetComponent(typeof(soundManager))).playSound(23);

		currentMenu = "game";
		retryCount = 0;
	}

	/// <summary>
	/// Replays the same level from game over. It sets resetCount to 1 on the current level's
	/// levelInfo before the gameController reset coroutine starts. It does not count toward
	/// retryCount or show an ad.
	/// </summary>
	public virtual void restartLevel(){
		gameOverAnimator.Play("hideGameOver");
		StartCoroutine(((gameController)gameControllerObject.GetComponent(typeof(gameController))).hideStars());
		((Animator)cameraObject.GetComponent(typeof(Animator))).Play("deblurCamera");

		//tracking
		iosController.SendMessage ("startRecord");

		((levelInfo)((gameController)gameControllerObject.GetComponent(typeof(gameController))).levelContainer[((gameController)gameControllerObject.GetComponent(typeof(gameController))).currentLevel].GetComponent(typeof(levelInfo))).resetCount = 1;
		StartCoroutine(((gameController)gameControllerObject.GetComponent(typeof(gameController))).resetLevel());
		StartCoroutine(hideGameOverScreen());

		currentMenu = "game";
		// The game UI comes back 0.25 seconds later, and that coroutine also clears gamePaused.
		StartCoroutine(showGameUI_GO());

		((soundManager)soundController.GetComponent(typeof(soundManager))).playSound(2);
	}

	/// <summary>
	/// Plain retry: it resets the level and shakes the camera without counting the retry or showing
	/// an ad.
	/// </summary>
	public virtual void retryBtn(){
		StartCoroutine(((gameController)gameControllerObject.GetComponent(typeof(gameController))).resetLevel());
		((RandomShake)cameraObject.GetComponent(typeof(RandomShake))).shakeCam();
		StartCoroutine(hideGameOverScreen());

		((soundManager)soundController.GetComponent(typeof(soundManager))).playSound(2);

		currentMenu = "game";
	}

	/// <summary>
	/// The 0.25 second delay lets a hide animation that is still running finish before the game UI
	/// is shown and play resumes.
	/// </summary>
	public virtual IEnumerator showGameUI(){
		yield return new WaitForSeconds(0.25F);
		uiAnimator.Play("showGameUI");

		((gameController)gameControllerObject.GetComponent(typeof(gameController))).gamePaused = false;
	}

	public virtual IEnumerator showGameUI_GO(){
		yield return new WaitForSeconds(0.25F);
		uiAnimator.Play("showGameUI_GO");

		((gameController)gameControllerObject.GetComponent(typeof(gameController))).gamePaused = false;
	}

	/// <summary>
	/// Quits the level from pause to level select. killGame is called before the level animation is
	/// hidden. The recording is cancelled and a failed level is reported.
	/// </summary>
	public virtual void closePauseScreen(){
		stageSelect.allowSwipe = true;
		stageSelect.movePage = true;
		((gameController)gameControllerObject.GetComponent(typeof(gameController))).killGame();
		pauseAnimator.Play("hidePauseScreen");
		gameLevelAnimator.Play("hideLevel");
		((Animator)cameraObject.GetComponent(typeof(Animator))).Play("deblurCamera");
		uiAnimator.Play("hideLevelUI");

		((stageSelect)stageSelectObject.GetComponent(typeof(stageSelect))).changeLevelPage();

		StartCoroutine(hidePauseScreen());

		//tracking
		iosController.SendMessage ("cancelRecord");
		iosController.SendMessage ("ga_FailLevel");

		((soundManager)soundController.GetComponent(typeof(soundManager))).playSound(2);
		((soundManager)soundController.GetComponent(typeof(soundManager))).playSound(24);

		currentMenu = "level_select";
	}

	public virtual void resumeFromPause(){
		pauseAnimator.Play("hidePauseScreen");
		((Animator)cameraObject.GetComponent(typeof(Animator))).Play("deblurCamera");

		((soundManager)soundController.GetComponent(typeof(soundManager))).playSound(2);
		((soundManager)soundController.GetComponent(typeof(soundManager))).playSound(24);

		// gamePaused is only set when showPauseScreen stopped a running timer, so a timer that was
		// already stopped before pausing stays stopped. This check has to come before
		// hidePauseScreen and showGameUI start, because both clear gamePaused.
		if (((gameController)gameControllerObject.GetComponent(typeof(gameController))).gamePaused){
			((gameController)gameControllerObject.GetComponent(typeof(gameController))).timerRunning = true;
		}

		hideSettings();

		currentMenu = "game";

		StartCoroutine(hidePauseScreen());
		StartCoroutine(showGameUI());
	}

	/// <summary>
	/// Restarts the level from pause. Unlike resumeFromPause, it does not touch the timer flag and
	/// leaves that to the gameController reset.
	/// </summary>
	public virtual void resetFromPause(){
		pauseAnimator.Play("hidePauseScreen");
		((Animator)cameraObject.GetComponent(typeof(Animator))).Play("deblurCamera");

		iosController.SendMessage ("ga_FailLevel");
		StartCoroutine(((gameController)gameControllerObject.GetComponent(typeof(gameController))).resetLevel());
		((RandomShake)cameraObject.GetComponent(typeof(RandomShake))).shakeCam();

		hideSettings();

		StartCoroutine(hidePauseScreen());
		StartCoroutine(showGameUI());

		((soundManager)soundController.GetComponent(typeof(soundManager))).playSound(2);
		((soundManager)soundController.GetComponent(typeof(soundManager))).playSound(24);

		if (adsEnabled) {
			adManager.SendMessage ("showResetAd");
		}

		currentMenu = "game";

		// Example: the fifth reset makes retryCount 5 and calls skipLevel. The sixth makes it 6
		// and does nothing more until the count reaches 10.
		retryCount = retryCount + 1;
		if (retryCount == 5 || retryCount == 10 || retryCount == 15 || retryCount == 25){
			((gameController)gameControllerObject.GetComponent(typeof(gameController))).skipLevel();
		}
	}

	public virtual void resetLevel(){
		StartCoroutine(((gameController)gameControllerObject.GetComponent(typeof(gameController))).resetLevel());

		// Layer -1 with normalized time 0 restarts the pop animation from its first frame even if
		// it is already playing. This lets quick repeated resets each show a full pop.
		uiAnimator.Play("popGameUI", -1, 0f);
		((RandomShake)cameraObject.GetComponent(typeof(RandomShake))).shakeCam();

		//tracking
		iosController.SendMessage ("ga_FailLevel");

		StartCoroutine(hideGameOverScreen());

		((soundManager)soundController.GetComponent(typeof(soundManager))).playSound(2);

		if (adsEnabled) {
			adManager.SendMessage ("showResetAd");
		}

		currentMenu = "game";

		retryCount = retryCount + 1;

		// Same thresholds as resetFromPause, sharing one counter. Resets from either path add up
		// toward the skip.
		if (retryCount == 5 || retryCount == 10 || retryCount == 15 || retryCount == 25){
			((gameController)gameControllerObject.GetComponent(typeof(gameController))).skipLevel();
		}
	}

	public virtual void showSkipVideoBtn(){
		showSkipAnim.Play("showSkip");
	}

	public virtual void hideSkipVideo(){
		((soundManager)soundController.GetComponent(typeof(soundManager))).playSound(2);
		showSkipAnim.Play("hideSkip");
	}

	/// <summary>
	/// Pauses the level. The timer is stopped and gamePaused is set only if the timer was running.
	/// uiStatus becomes "pause" so settings opened from here return to the pause screen.
	/// </summary>
	public virtual void showPauseScreen(){
		uiAnimator.Play("hideGameUI");

		if (((gameController)gameControllerObject.GetComponent(typeof(gameController))).timerRunning) {
			((gameController)gameControllerObject.GetComponent(typeof(gameController))).timerRunning = false;
			((gameController)gameControllerObject.GetComponent(typeof(gameController))).gamePaused = true;
		}

		currentMenu = "pause_screen";
		uiStatus = "pause";
		((Animator)cameraObject.GetComponent(typeof(Animator))).Play("blurCamera");
		// Activated before the pause Animator plays, and deactivated again by hidePauseScreen.
		pauseObject.SetActive(true);

		// A new random tip is chosen each time the pause screen opens.
		loadTip();

		pauseAnimator.Play("showPauseScreen");

		((soundManager)soundController.GetComponent(typeof(soundManager))).playSound(2);
		((soundManager)soundController.GetComponent(typeof(soundManager))).playSound(23);

		// The skip-video button is hidden each time the pause screen opens.
		showSkipVideo.SetActive(false);

		((playerController)playerObject.GetComponent(typeof(playerController))).pausePlayer();

		StartCoroutine(showPauseAd());
	}

	/// <summary>
	/// adsEnabled is checked again after the half-second wait, so removing ads during the wait
	/// stops the ad.
	/// </summary>
	public virtual IEnumerator showPauseAd(){
		if (adsEnabled) {
			yield return new WaitForSeconds (0.5F);
			if (adsEnabled) {
				adManager.SendMessage ("showResetAd");
			}
		}
	}    

	/// <summary>
	/// The player resumes right away. The pause object is deactivated and gamePaused cleared one
	/// second later, after the hide animation.
	/// </summary>
	public virtual IEnumerator hidePauseScreen(){
		((playerController)playerObject.GetComponent(typeof(playerController))).resumePlayer();
		yield return new WaitForSeconds(1);
		pauseObject.SetActive(false);
		((gameController)gameControllerObject.GetComponent(typeof(gameController))).gamePaused = false;
	}

	/// <summary>
	/// Waits one second so the hide animation can play before the object is deactivated.
	/// </summary>
	public virtual IEnumerator hideGameOverScreen(){
		yield return new WaitForSeconds(1);
		gameOverObject.SetActive(false);
	}

	public virtual void toggleSettings(){
		if (settingsOpen == false) {
			settingsOpen = true;
			settingsContainer.SetActive(true);

			// From the pause screen the pause settings panel is shown instead of the main settings
			// container. Any other menu gets the main container.
			if(currentMenu == "pause_screen"){
				pauseSettings.SetActive(true);
				settingsContainer.SetActive(false);	
			} else {
				settingsContainer.SetActive(true);	
				pauseSettings.SetActive(false);
			}

			currentMenu = "settings";
		} else {
			settingsOpen = false;
			settingsContainer.SetActive(false);
			pauseSettings.SetActive(false);

			// Closing returns to home or to pause based on uiStatus, not on the menu that was open
			// before.
			if(uiStatus == "home"){
				currentMenu = "home";
			} else {
				currentMenu = "pause_screen";
			}
		}

		((soundManager)soundController.GetComponent(typeof(soundManager))).playSound(2);
	}

	public virtual void checkSettings(){
		// PlayerPrefs.GetString returns its empty default for a key never saved. On first launch
		// audio is therefore stored as "on" and music starts.
		if(PlayerPrefs.GetString("ss_settings_audio") == string.Empty){
			PlayerPrefs.SetString("ss_settings_audio", "on");
			audioEnabled = "on";
			audioBtn.SetActive(true);
			((soundManager)soundController.GetComponent(typeof(soundManager))).playMusic();
		} else {
			audioEnabled = PlayerPrefs.GetString("ss_settings_audio");
			// Only the exact value "off" stops music. Any other saved value plays it.
			if(audioEnabled == "off"){
				audioBtn.SetActive(false);
				((soundManager)soundController.GetComponent(typeof(soundManager))).stopMusic();
			} else {
				audioBtn.SetActive(true);
				((soundManager)soundController.GetComponent(typeof(soundManager))).playMusic();
			}
		}
	}

	public virtual void toggleAudio(){
		if(audioEnabled == "off"){
			audioEnabled = "on";
			audioBtn.SetActive(true);
			((soundManager)soundController.GetComponent(typeof(soundManager))).playMusic();
		} else {
			audioEnabled = "off";
			audioBtn.SetActive(false);
			((soundManager)soundController.GetComponent(typeof(soundManager))).stopMusic();
		}
		// Saved after each toggle so checkSettings restores it on the next launch.
		PlayerPrefs.SetString("ss_settings_audio", audioEnabled);

		((soundManager)soundController.GetComponent(typeof(soundManager))).playSound(2);
	}

	public virtual void toggleParticles(){
		if(particlesEnabled == false){
			particlesEnabled = true;
			particleBtn.SetActive(true);
			// The finger guide object is shown or hidden together with the particle setting.
			fingerGuideObject.SetActive(true);
		} else {
			particlesEnabled = false;
			particleBtn.SetActive(false);
			fingerGuideObject.SetActive(false);
		}

		((soundManager)soundController.GetComponent(typeof(soundManager))).playSound(2);
	}

	/// <summary>
	/// Closes both settings panels and returns currentMenu to home or pause based on uiStatus.
	/// </summary>
	public virtual void hideSettings(){
		if (uiStatus == "home") {
			currentMenu = "home";
		} else {
			currentMenu = "pause_screen";
		}

		settingsOpen = false;
		settingsContainer.SetActive(false);
		pauseSettings.SetActive(false);
	}

	public virtual void loadTip(){
		// The integer Random.Range excludes its upper bound, giving 0 to Length-1. With an empty
		// tipsTitle it returns 0 and the array read throws.
		int randomTip = UnityEngine.Random.Range(0, tipsTitle.Length);

		tTitle.text = tipsTitle[randomTip];
		tText.text = tipsText[randomTip];
	}

	public virtual void unlockPopup(){
	}

	public virtual void showResetPopup(){
		hideSettings();
		resetPopup.SetActive(true);
		// The text is set here because resetScores replaces it with a confirmation.
		resetText.text = "DO YOU REALLY WANT TO RESET YOUR PROGRESS?";

		resetAnim.Play("showPopup");

		((soundManager)soundController.GetComponent(typeof(soundManager))).playSound(2);
		((soundManager)soundController.GetComponent(typeof(soundManager))).playSound(23);

		currentMenu = "reset";
	}

	public virtual void hideResetPopup(){
		resetAnim.Play("hidePopup");
		// The popup is deactivated after the half-second hide animation.
		StartCoroutine(disablePopup(0.5F));

		((soundManager)soundController.GetComponent(typeof(soundManager))).playSound(2);
		((soundManager)soundController.GetComponent(typeof(soundManager))).playSound(24);

		currentMenu = "home";
	}

	/// <summary>
	/// Shows the confirmation in the same popup and keeps it active for 1.5 seconds before
	/// disabling it. After the scores are reset it sends checkProducts to iosController.
	/// </summary>
	public virtual void resetScores(){
		resetText.text = "PROGRESS RESET.";
		((gameController)gameControllerObject.GetComponent(typeof(gameController))).resetScores();
		resetAnim.Play("showReset");

		iosController.SendMessage ("checkProducts");

		StartCoroutine(disablePopup(1.5F));

		((soundManager)soundController.GetComponent(typeof(soundManager))).playSound(2);
	}

	/// <summary>
	/// Shared delayed close for the reset popup, with the delay chosen by the caller.
	/// </summary>
	public virtual IEnumerator disablePopup(float timer){
		yield return new WaitForSeconds(timer);
		resetPopup.SetActive(false);
	}

	/// <summary>
	/// nmb is a zero-based stage index, and every saved key and message uses nmb+1. Example: nmb 2
	/// writes ss_stage_unlocked_3, ss_stage_3_lvls and ss_stage3_level1_level_unlocked, submits
	/// spiral_achievement_unlockstage3, and shows "YOU HAVE UNLOCKED STAGE 3!". It also sets
	/// stageLevelsCompleted[2] to 1.
	/// </summary>
	public virtual void buyStage(int nmb){
		stageUnlockPopup.SetActive(true);
		stageUnlockPopupAnim.Play("showPopup");

		PlayerPrefs.SetInt("ss_stage_unlocked_" + (nmb+1), 1);

		((gameController)gameControllerObject.GetComponent(typeof(gameController))).stageLevelsCompleted[nmb] = 1;

		PlayerPrefs.SetInt("ss_stage_" + (nmb+1) + "_lvls", 1);
		PlayerPrefs.SetInt("ss_stage" + (nmb+1) + "_level1_level_unlocked", 1);

		iosController.SendMessage ("SubmitAchievement", "spiral_achievement_unlockstage" + (nmb+1));
		((gameController)gameControllerObject.GetComponent(typeof(gameController))).checkStats();

		//tracking
		iosController.SendMessage ("trackUnlockBuy", (nmb+1));

		unlockBtn.Play("hideBtn");
		((stageSelect)stageSelectObject.GetComponent(typeof(stageSelect))).unlockBtnActive = false;

		stageUnlockPopup.SetActive(true);
		stageUnlockPopupAnim.Play("showPopup");

		unlockStageText.text = "YOU HAVE UNLOCKED STAGE " + (nmb+1) + "!";

		((soundManager)soundController.GetComponent(typeof(soundManager))).playSound(2);
		((soundManager)soundController.GetComponent(typeof(soundManager))).playSound(23);
	}

	/// <summary>
	/// Unlike buyStage, nmb is used as given in the text and in tracking. Setting currentMenu to
	/// "unlock" lets Escape close the popup.
	/// </summary>
	public virtual void unlockStage(int nmb){
		currentMenu = "unlock";

		stageUnlockPopup.SetActive(true);
		stageUnlockPopupAnim.Play("showPopup");

		unlockStageText.text = "YOU HAVE UNLOCKED STAGE " + nmb + "!";

		((soundManager)soundController.GetComponent(typeof(soundManager))).playSound(2);
		((soundManager)soundController.GetComponent(typeof(soundManager))).playSound(23);

		//tracking
		iosController.SendMessage ("trackUnlock", nmb);

		print("unlock stage??");
	}

	public virtual void hideUnlockStage(){
		// Closing the unlock popup returns the back key to the game-over screen.
		currentMenu = "game_over";
		stageUnlockPopupAnim.Play("hidePopup");
		StartCoroutine(disableUnlockPopup(0.5F));
	}

	public virtual IEnumerator disableUnlockPopup(float timer){
		yield return new WaitForSeconds(timer);
		stageUnlockPopup.SetActive(false);
	}

	/// <summary>
	/// Unlocks every stage at once. It sets allStagesUnlocked, saves ss_everything_unlocked_iap and
	/// removes ads as well. It then sends unlock tracking and achievements for stages 2 through 11.
	/// </summary>
	public virtual void unlockAll(){
		currentMenu = "unlock_all";

		allUnlockPopup.SetActive(true);
		allUnlockPopupAnim.Play("showPopup");

		((soundManager)soundController.GetComponent(typeof(soundManager))).playSound(2);
		((soundManager)soundController.GetComponent(typeof(soundManager))).playSound(23);

		unlockBtn.Play("hideBtn");
		((stageSelect)stageSelectObject.GetComponent(typeof(stageSelect))).unlockBtnActive = false;

		((gameController)gameControllerObject.GetComponent(typeof(gameController))).allStagesUnlocked = true;
		PlayerPrefs.SetInt("ss_everything_unlocked_iap", 1);
		((gameController)gameControllerObject.GetComponent(typeof(gameController))).checkStats();

		//remove ads
		removeSPAds();

		iosController.SendMessage ("trackUnlockBuy", 2);
		iosController.SendMessage ("trackUnlockBuy", 3);
		iosController.SendMessage ("trackUnlockBuy", 4);
		iosController.SendMessage ("trackUnlockBuy", 5);
		iosController.SendMessage ("trackUnlockBuy", 6);
		iosController.SendMessage ("trackUnlockBuy", 7);
		iosController.SendMessage ("trackUnlockBuy", 8);
		iosController.SendMessage ("trackUnlockBuy", 9);
		iosController.SendMessage ("trackUnlockBuy", 10);
		iosController.SendMessage ("trackUnlockBuy", 11);

		iosController.SendMessage ("SubmitAchievement", "spiral_achievement_unlockstage2");
		iosController.SendMessage ("SubmitAchievement", "spiral_achievement_unlockstage3");
		iosController.SendMessage ("SubmitAchievement", "spiral_achievement_unlockstage4");
		iosController.SendMessage ("SubmitAchievement", "spiral_achievement_unlockstage5");
		iosController.SendMessage ("SubmitAchievement", "spiral_achievement_unlockstage6");
		iosController.SendMessage ("SubmitAchievement", "spiral_achievement_unlockstage7");
		iosController.SendMessage ("SubmitAchievement", "spiral_achievement_unlockstage8");

		iosController.SendMessage ("SubmitAchievement", "spiral_achievement_unlockstage9");
		iosController.SendMessage ("SubmitAchievement", "spiral_achievement_unlockstage10");
		iosController.SendMessage ("SubmitAchievement", "spiral_achievement_unlockstage11");
	}

	public virtual void hideUnlockAll(){
		// Closing the unlock-all popup returns the back key to level select.
		currentMenu = "level_select";
		allUnlockPopupAnim.Play("hidePopup");
		StartCoroutine(disableAllUnlockPopup(0.5F));
	}

	public virtual IEnumerator disableAllUnlockPopup(float timer){
		yield return new WaitForSeconds(timer);
		allUnlockPopup.SetActive(false);
	}

	public virtual void removeSPAds(){
		// Saves the flag that Start checks, so ads stay off in later sessions. Entries 0 to 2 of
		// removeAdsBtns are hidden and the related text is dimmed to half-transparent white.
		adsEnabled = false;
		removeAdsBtns[0].SetActive(false);
		removeAdsBtns[1].SetActive(false);
		removeAdsBtns[2].SetActive(false);

		ads_unlock_text.color = new Color(1,1,1,0.5F);

		PlayerPrefs.SetString("ss_iap_ads_removed", "surething");
	}

	public virtual void openDaltaVoSite(){
		// Opens a fixed store page URL with the platform's default handler.
		Application.OpenURL("https://store.example/developer/sample-studio/id000000000");
	}
}
