/*
 * Runs a level-based timed game. loadLevel shows one object from levelContainer, copies that
 * level's three star time limits, and resets the player, timer and star display. Update then
 * measures elapsed time without paused time, drains the time indicator and plays a star animation
 * and sound as each limit passes. On completion the time becomes zero to three stars, best stars
 * and time go to PlayerPrefs, the next level is unlocked and checkStats rebuilds totals, stage
 * unlocks, stage time sums and a saved stats string. Platform calls go to iosController by
 * SendMessage, sounds by index through soundManager.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Boo.Lang;

[System.Serializable]
public class gameController : MonoBehaviour {

	/// <summary>
	/// Only x and y of this transform are ever set from startPosition, so its z stays as placed.
	/// </summary>
	public Transform player;
	public GameObject playerObject;
	/// <summary>
	/// Read from the active level's levelInfo.playerStartPosition by loadLevel, loadNextLevel and
	/// resetLevel.
	/// </summary>
	public Vector3 startPosition;
	/// <summary>
	/// Counted up once per second by increaseTimer from 0, which startTimer sets; levelFailed shows
	/// it as whole seconds.
	/// </summary>
	public int timeLeft = 60;
	/// <summary>
	/// Seconds removed from elapsed time; Update recomputes it on each paused frame, and every load
	/// or reset sets it back to 0.
	/// </summary>
	public float pauseTime;
	public bool gamePaused;
	public Text timeText;
	/// <summary>
	/// Three ascending limits in seconds copied from the level's levelInfo.timers; finishing at or
	/// under index 0 earns three stars, index 1 two, index 2 one. Update divides by their
	/// differences, so they need to be strictly increasing for the indicator to stay within 0 to 1.
	/// </summary>
	public int[] starTimers;
	public Animator[] starAnimations;
	public int globalLevel;
	/// <summary>
	/// One object per level, indexed by currentLevel; after a load only the chosen one is active.
	/// </summary>
	public GameObject[] levelContainer;
	/// <summary>
	/// Mirrors the splt_stage_unlocked key; unlockSkippedLevel raises it and resetScores sets it
	/// back to 1.
	/// </summary>
	public int levelUnlocks;
	/// <summary>
	/// One button per level in the same order as levelContainer and levelCompletionTime; its
	/// levelBtnManager carries stage_nmb, level_nmb, locked and level_stars.
	/// </summary>
	public GameObject[] levelUnlocksBtn;


	public Text levelText;
	public int currentStageLevel = 1; // level # of the current stage
	public int currentStage = 1;
	/// <summary>
	/// Zero-based index into levelContainer and levelUnlocksBtn, whereas currentStage and
	/// currentStageLevel are the numbers read from that level's levelInfo.
	/// </summary>
	public int currentLevel = 1;


	public Text lvl_title;
	public Text lvl_time;
	public Animator[] lvl_stars;
	/// <summary>
	/// Index 1 is shown for an earned star and index 0 for a missed one on the result panel.
	/// </summary>
	public Sprite[] lvl_stars_sprite;
	public Image[] lvl_stars_images;

	public Text recordTime;
	public Animator recordTimeAnim;
	public GameObject new_highScore_obj;



	/// <summary>
	/// Sum of best stars over all level buttons; checkStats rebuilds it from zero.
	/// </summary>
	public int totalStars;
	public Text totalStarsText;

	public Camera bckClrObj;
	public Color newBckClr;
	public Color oldBckClr;
	/// <summary>
	/// Palette number n is stored at index n-1; changeColors reads indices 0 to 10 here and at the
	/// same index in the three blob arrays.
	/// </summary>
	public Color[] bckClrArray;

	public SpriteRenderer blob1ClrObj;
	public Color newBlob1Clr;
	public Color oldBlob1Clr;
	public Color[] blob1Array;

	public SpriteRenderer blob2ClrObj;
	public Color newBlob2Clr;
	public Color oldBlob2Clr;
	public Color[] blob2Array;

	public SpriteRenderer blob3ClrObj;
	public Color newBlob3Clr;
	public Color oldBlob3Clr;
	public Color[] blob3Array;

	/// <summary>
	/// Blend progress from 0 to 1; Update advances it by 2 per second, so one blend lasts half a
	/// second.
	/// </summary>
	public float tColor;
	/// <summary>
	/// True while a blend runs; changeColors defers new requests until it clears.
	/// </summary>
	public bool changeColorVar;
	/// <summary>
	/// Last palette number requested; asking again for the same number starts no blend.
	/// </summary>
	public int currentClr;


	public bool timerRunning;
	public float miliseconds;





	public GameObject uiControllerObject;






	public int currentTimer;

	public Image timeIndicator;
	public Image timeIndicator_bg;
	/// <summary>
	/// Time.time when startTimer ran; elapsed time is measured from here.
	/// </summary>
	public float startTime;
	/// <summary>
	/// Elapsed seconds without pauses; completeLevel rates and stores this value.
	/// </summary>
	public float timeTaken;

	// progress and stats

	public float[] levelCompletionTime;
	public bool levelCompleted;

	/// <summary>
	/// Per stage, the sum of best level times, rebuilt by checkStats.
	/// </summary>
	public float[] stageTimer;
	public Text[] stageTimerText;
	/// <summary>
	/// Leaderboard rank per stage read from PlayerPrefs; 0 means none stored.
	/// </summary>
	public int[] stageRank;

	public Text[] stageStars;
	/// <summary>
	/// Star totals needed per stage; checkStats reads indices 1 to 10.
	/// </summary>
	public int[] stageStarsUnlock;
	public GameObject[] stageLock;
	public GameObject[] stageContainer;

	/// <summary>
	/// Set when the stage's last level has a best time; checkStats sets it only to true,
	/// resetScores clears it.
	/// </summary>
	public bool[] stageCompleted;
	/// <summary>
	/// True when any level of the stage has no best time yet, which keeps submitScore from sending
	/// that stage.
	/// </summary>
	public bool[] stageSkipped;
	public bool allStagesUnlocked;

	public Text pauseTitle;
	public GameObject particleManager;
	public GameObject splatterManager;
	public GameObject iosController;
	public GameObject soundController;

	public int adCount;
	public GameObject adManager;

	/// <summary>
	/// Lifetime count persisted under ss_splatter_count and reloaded in Start.
	/// </summary>
	public int splatterCount = 0;
	/// <summary>
	/// Count for the current level only, set to 0 by each load.
	/// </summary>
	public int skipCount;

	public bool pause;
	/// <summary>
	/// 0 to 3: how many star limits have already played their sound in this run.
	/// </summary>
	public int reduceStars_nmb;

	public int targetStars;
	/// <summary>
	/// Index of the first locked stage found by checkNextStageUnlock; 0 there also means nothing is
	/// unlocked.
	/// </summary>
	public int nextStage;
	public int stagesUnlocked;

	/// <summary>
	/// Index i stands for stage i+1 and holds 1 when unlocked; checkStats loads indices 1 to 10
	/// from ss_stage_unlocked_(i+1).
	/// </summary>
	public int[] stageUnlocked;
	public int currenStagesUnlocked;
	/// <summary>
	/// Index i holds the ss_stage_(i+1)_lvls progress value for that stage.
	/// </summary>
	public int[] stageLevelsCompleted;
	public int stageLevelsUnlocked;
	/// <summary>
	/// Counts of levels with at least one, at least two and exactly three stars, used for the
	/// all-level achievements.
	/// </summary>
	public int stagestars_1;
	public int stagestars_2;
	public int stagestars_3;
	 

	void Start()
	{
		Application.targetFrameRate = 60;
		// The key holds a zero-based stage (loadLevel stores currentStage-1), so adding 1 gives
		// the stage number used as palette number.
		currentStage = PlayerPrefs.GetInt ("selected_stage");
		StartCoroutine (changeColors(currentStage+1));
		// Restoring the lifetime count lets splatter achievement thresholds carry over between
		// sessions.
		splatterCount = PlayerPrefs.GetInt ("ss_splatter_count");
		// Rebuilds unlocks, star totals and stage times from saved data before play.
		checkStats();
	}



	public virtual void pauseGame()
	{
	}


	void Update() 
	{
	
		if (changeColorVar == true)
		{
			// Dividing by 0.5 makes the blend last half a second; at 60 frames per second each
			// frame adds about 0.033. SmoothStep eases the start and end.
			tColor += Time.deltaTime / (1 * .5f);
			if (tColor <= 1)
			{
				bckClrObj.backgroundColor = Color.Lerp(oldBckClr, newBckClr, Mathf.SmoothStep(0, 1, tColor));
				blob1ClrObj.color = Color.Lerp(oldBlob1Clr, newBlob1Clr, Mathf.SmoothStep(0, 1, tColor));
				blob2ClrObj.color = Color.Lerp(oldBlob2Clr, newBlob2Clr, Mathf.SmoothStep(0, 1, tColor));
				blob3ClrObj.color = Color.Lerp(oldBlob3Clr, newBlob3Clr, Mathf.SmoothStep(0, 1, tColor));
			}
			else
			{
				// Past 1 the blend ends and tColor is rearmed for the next request.
				tColor = 0;
				changeColorVar = false;
			}
		}


		if (timerRunning == true)
		{
			// Example: started at 10s with 3s paused, at 25s this gives 25 - 10 - 3 = 12 seconds.
			timeTaken = Time.time - startTime-pauseTime;
			timeText.text = FormatTime(timeTaken);

			// Checks run from the highest limit down so only the latest passed limit acts. With
			// limits 10, 20, 30 and 25s elapsed, the middle branch plays the second star animation
			// and fills 1 - (25-20)/(30-20) = 0.5.
			if (timeTaken >= starTimers[2])
			{
				starAnimations[2].Play("star_animation");
				// Called every frame past the limit; the counter in reduceStar keeps the sound to
				// one play.
				reduceStar(3);
				timeIndicator.fillAmount = 0;
 
			} else if (timeTaken >= starTimers[1])
			{
				starAnimations[1].Play("star_animation");
				reduceStar(2);
				timeIndicator.fillAmount = 1 - ((timeTaken - starTimers[1])/(starTimers[2]-starTimers[1]));

			} else 
			if (timeTaken >= starTimers[0])
			{
				starAnimations[0].Play("star_animation");
				reduceStar(1);
				timeIndicator.fillAmount = 1 - ((timeTaken - starTimers[0])/(starTimers[1]-starTimers[0]));
			} else {
				timeIndicator.fillAmount = 1 - (timeTaken / starTimers[0]);
			}
			 
			// The background fill grows as the front fill drains, so together they stay at 1.
			timeIndicator_bg.fillAmount = 1-timeIndicator.fillAmount;
		}

		if (gamePaused == true)
		{
			// Holds timeTaken still while timerRunning is false. Example: started at 10s, 5s
			// taken, paused at 18s gives 18 - 10 - 5 = 3, so on resume 18 - 10 - 3 is still 5.
			pauseTime = Time.time - startTime - timeTaken;
		}
	}



 
	/// <summary>
	/// Produces minutes, seconds and hundredths. Example: 75.456 gives 75 whole seconds, 1 minute,
	/// 15 seconds, and 7545.6 % 100 = 45.6, cut to 45, so "01:15:45".
	/// </summary>
	public string FormatTime (float time)
	{

		int iTime = (int)Mathf.Floor(time);
		int intMinutes = iTime / 60;
		int intSeconds = iTime % 60;
		float fraction = time * 100;
		fraction = (fraction % 100);
		return string.Format ("{0:00}:{1:00}:{2:00}", intMinutes, intSeconds, (int)fraction);
	}


	/// <summary>
	/// Starts a half-second blend from the current colours to palette clr, with palette n at array
	/// index n-1 for 1 to 11. A number outside that range keeps the previous targets but still
	/// starts a blend toward them. While a blend runs it waits half a second and retries through
	/// changeColorDelay, again every half second until the blend is over.
	/// </summary>
	public virtual IEnumerator changeColors(int clr) 
	{
		if (changeColorVar == false) {
			if (currentClr != clr) {
				currentClr = clr;
				// The current colours become the blend start, so a new blend continues from
				// wherever the last one stopped.
				oldBlob1Clr = blob1ClrObj.color;
				oldBlob2Clr = blob2ClrObj.color;
				oldBlob3Clr = blob3ClrObj.color;
				oldBckClr = bckClrObj.backgroundColor;
				if (clr == 1) {
					newBlob1Clr = blob1Array [0];
					newBlob2Clr = blob2Array [0];
					newBlob3Clr = blob3Array [0];
					newBckClr = bckClrArray [0];
				}
				if (clr == 2) {
					newBlob1Clr = blob1Array [1];
					newBlob2Clr = blob2Array [1];
					newBlob3Clr = blob3Array [1];
					newBckClr = bckClrArray [1];
				} else if (clr == 3) {
					newBlob1Clr = blob1Array [2];
					newBlob2Clr = blob2Array [2];
					newBlob3Clr = blob3Array [2];
					newBckClr = bckClrArray [2];
				} else if (clr == 4) {
					newBlob1Clr = blob1Array [3];
					newBlob2Clr = blob2Array [3];
					newBlob3Clr = blob3Array [3];
					newBckClr = bckClrArray [3];
				} else if (clr == 5) {
					newBlob1Clr = blob1Array [4];
					newBlob2Clr = blob2Array [4];
					newBlob3Clr = blob3Array [4];
					newBckClr = bckClrArray [4];
				} else if (clr == 6) {
					newBlob1Clr = blob1Array [5];
					newBlob2Clr = blob2Array [5];
					newBlob3Clr = blob3Array [5];
					newBckClr = bckClrArray [5];
				} else if (clr == 7) {
					newBlob1Clr = blob1Array [6];
					newBlob2Clr = blob2Array [6];
					newBlob3Clr = blob3Array [6];
					newBckClr = bckClrArray [6];
				} else if (clr == 8) {
					newBlob1Clr = blob1Array [7];
					newBlob2Clr = blob2Array [7];
					newBlob3Clr = blob3Array [7];
					newBckClr = bckClrArray [7];
				} else if (clr == 9) {
					newBlob1Clr = blob1Array [8];
					newBlob2Clr = blob2Array [8];
					newBlob3Clr = blob3Array [8];
					newBckClr = bckClrArray [8];
				} else if (clr == 10) {
					newBlob1Clr = blob1Array [9];
					newBlob2Clr = blob2Array [9];
					newBlob3Clr = blob3Array [9];
					newBckClr = bckClrArray [9];
				} else if (clr == 11) {
					newBlob1Clr = blob1Array [10];
					newBlob2Clr = blob2Array [10];
					newBlob3Clr = blob3Array [10];
					newBckClr = bckClrArray [10];
				}

				 
				// Update sees this flag and runs the blend from the next frame.
				changeColorVar = true;
			}
		}
		else
		{
			yield return new WaitForSeconds (.5f);
			changeColorDelay(clr);
		}
	}


	public virtual void changeColorDelay(int clr)
	{
		// Starts a fresh coroutine for the retry instead of looping inside the waiting one.
		StartCoroutine(changeColors(clr));
	}








	public virtual void resetPosition()
	{
		// Resets the level's doors before moving the player to its start.
		levelContainer[currentLevel].GetComponent<levelInfo>().resetLevelDoors();
		// x and y are set in two steps; z stays unchanged.
		Vector3 pos = player.position;
		pos.x = startPosition.x;
		player.position = pos;
		pos = player.position;
		pos.y = startPosition.y;
		player.position = pos;
	}


	/// <summary>
	/// Reschedules itself every second through Invoke until completeLevel cancels it. The counts
	/// are compared by exact equality, so each limit plays its sound once as the count passes it.
	/// </summary>
	public virtual void increaseTimer()
	{
		timeLeft++;

		if (timeLeft == starTimers[0]) {
			starAnimations [0].Play ("star_animation");
			soundController.GetComponent<soundManager> ().playSound (16);
		} else if (timeLeft == starTimers [1]) {
			starAnimations [1].Play ("star_animation");
			soundController.GetComponent<soundManager> ().playSound (16);
		} else if (timeLeft == starTimers [2]) {
			starAnimations [2].Play ("star_animation");
			soundController.GetComponent<soundManager> ().playSound (16);
		}
		print("test");

		Invoke("increaseTimer", 1);
	}


	/// <summary>
	/// Plays the limit sound once per limit and in order: the counter advances 0 to 1 on star 1,
	/// then to 2 on star 2, then to 3 on star 3. Equals compares boxed values, so an int argument
	/// matches but another numeric type would not; a call with 2 while the counter is 0 does
	/// nothing.
	/// </summary>
	public virtual void reduceStar(object star_nmb)
	{
		if (reduceStars_nmb == 0)
		{
			if (Equals(star_nmb, 1))
			{
				soundController.GetComponent<soundManager>().playSound(16);
				reduceStars_nmb += 1;
			}
		}
		if (reduceStars_nmb == 1)
		{
			if (Equals(star_nmb, 2))
			{
				soundController.GetComponent<soundManager>().playSound(16);
				reduceStars_nmb += 1;
			}
		}
		if (reduceStars_nmb == 2)
		{
			if (Equals(star_nmb, 3))
			{
				soundController.GetComponent<soundManager>().playSound(16);
				reduceStars_nmb += 1;
			}
		}


	}


	public virtual string convertTimeString(int time_score)
	{
		// time_score / 3600 is integer division before Floor. Example: 75 gives 0 hours, 1 minute,
		// 15 seconds and "01:15:00"; hours are not printed, and 0 or less returns "00:00".
		float hours = Mathf.Floor(time_score / 3600);
		float minutes = Mathf.Floor((time_score - (hours * 3600)) / 60);
		float seconds = time_score - (hours * 3600) - (minutes * 60);
		int fraction = 0;
		string timer_string = string.Format("{0:00}:{1:00}:{2:00}", minutes, seconds, fraction);
		return (time_score > 0 ? timer_string : "00:00");
	}




	/// <summary>
	/// Ends the run without rating it: hides the player, clears splatters, stops the level's timers
	/// and objects and halts the timer.
	/// </summary>
	public virtual void killGame()
	{
		playerObject.GetComponent<playerController>().hideCharacter();
		splatterManager.GetComponent<splatterController>().resetSplatters();
		levelContainer[currentLevel].GetComponent<levelInfo>().killTimers();
		levelContainer[currentLevel].GetComponent<levelInfo>().killObjects();

		 
		timerRunning = false;
	}


	public virtual IEnumerator completeLevel()
	{
		// Runs on every call, while the guard below lets the rating and storing run once per level
		// until a load or reset clears levelCompleted.
		CancelInvoke("increaseTimer");

		if (levelCompleted == false)
		{
			levelCompleted = true;
			levelContainer[currentLevel].GetComponent<levelInfo>().killTimers();
			levelContainer[currentLevel].GetComponent<levelInfo>().killObjects();


	
			timerRunning = false;


			uiControllerObject.GetComponent<uiManager>().completeLevel();
			lvl_title.text = "LEVEL " + currentStage + "-" + currentStageLevel + " COMPLETED!";
			lvl_time.text = "TIME: " + timeText.text;
			int completedStars = 0;
			// Example with limits 10, 20, 30: 9s gives three stars, 15s two, 25s one and 31s none.
			if (timeTaken <= starTimers[0])
			{
				lvl_stars_images[0].sprite = lvl_stars_sprite[1];
				lvl_stars_images[1].sprite = lvl_stars_sprite[1];
				lvl_stars_images[2].sprite = lvl_stars_sprite[1];
				completedStars = 3;
			} else if (timeTaken <= starTimers[1])
			{
				lvl_stars_images[0].sprite = lvl_stars_sprite[1];
				lvl_stars_images[1].sprite = lvl_stars_sprite[1];
				lvl_stars_images[2].sprite = lvl_stars_sprite[0];
				completedStars = 2;
			} else if (timeTaken <= starTimers[2])
			{
				completedStars = 1;
				lvl_stars_images[0].sprite = lvl_stars_sprite[1];
				lvl_stars_images[1].sprite = lvl_stars_sprite[0];
				lvl_stars_images[2].sprite = lvl_stars_sprite[0];
			} else
			{
				lvl_stars_images[0].sprite = lvl_stars_sprite[0];
				lvl_stars_images[1].sprite = lvl_stars_sprite[0];
				lvl_stars_images[2].sprite = lvl_stars_sprite[0];
				completedStars = 0;
			}
			// Sends the earned star count to iosController as ga_FinishLevel.
			iosController.SendMessage("ga_FinishLevel",completedStars);


			// RECORDS
			// NUMBER OF STARS
			int level_stars = PlayerPrefs.GetInt("splt_stage_"+currentStage+"_"+currentStageLevel+"_stars");
			// Keeps the higher count; a missing key reads as 0, so the first finish is always
			// stored.
			if (level_stars <= completedStars)
			{
				PlayerPrefs.SetInt("splt_stage_"+currentStage+"_"+currentStageLevel+"_stars", completedStars);
			}

			// COMPLETION TIME
			float level_time = PlayerPrefs.GetFloat("splt_stage_"+currentStage+"_"+currentStageLevel+"_time");
			// A stored 0 means no record yet, so the first finish or any faster one becomes the
			// new record.
			if (level_time <= 0 || level_time > timeTaken)
			{
				PlayerPrefs.SetFloat("splt_stage_"+currentStage+"_"+currentStageLevel+"_time", timeTaken);
				recordTime.text = "NEW PERSONAL RECORD!";
				recordTimeAnim.Play("flash");
				new_highScore_obj.SetActive(true);
			} else {
				recordTime.text = "PERSONAL RECORD: " + FormatTime (level_time);
				recordTimeAnim.Play("idle");
				new_highScore_obj.SetActive(false);
			}

			// unlockNextLevel ends with checkStats, which recomputes stageTimer, stageCompleted
			// and stageSkipped from the time just saved; submitScore reads those, so the order
			// matters.
			unlockNextLevel();
			submitScore(currentStage);


			// Reveals the three stars 0.2s apart after a 0.4s lead, each with sound 13 if earned
			// and 22 if not.
			soundController.GetComponent<soundManager>().playSound(15);
			yield return new WaitForSeconds(.4f);
			lvl_stars[0].Play("star_animation");
			if (completedStars >= 1) {
				soundController.GetComponent<soundManager> ().playSound (13);
			} else {
				soundController.GetComponent<soundManager> ().playSound (22);
			}
			yield return new WaitForSeconds(.2f);
			lvl_stars[1].Play("star_animation");
			if (completedStars >= 2) {
				soundController.GetComponent<soundManager> ().playSound (13);
			} else {
				soundController.GetComponent<soundManager> ().playSound (22);
			}
			yield return new WaitForSeconds(.2f);
			lvl_stars[2].Play("star_animation");
			if (completedStars >= 3) {
				soundController.GetComponent<soundManager> ().playSound (13);
			} else {
				soundController.GetComponent<soundManager> ().playSound (22);
			}


			yield return new WaitForSeconds(.5f);
			iosController.SendMessage ("completeTime", timeTaken);
			iosController.SendMessage ("stopRecord",completedStars);
			iosController.SendMessage ("loadScores");
			// The ad request depends on the static adsEnabled flag of uiManager.
			if (uiManager.adsEnabled == true) {
				adManager.SendMessage ("showGameOverAd");
			}


			checkRatePopup();




		}
	}


	public virtual void unlockSkippedLevel()
	{
		// Raises the stored progress of this stage to the next level number when it has not passed
		// it yet.
		if (stageLevelsCompleted[currentStage-1] <= currentStageLevel)
		{
			PlayerPrefs.SetInt("ss_stage_"+(currentStage)+"_lvls", currentStageLevel+1);
		}
		// Example: currentLevel 4 and levelUnlocks 5 raise it to 6, if fewer than 7 buttons would
		// otherwise be exceeded, i.e. when 5 is below the button count.
		if (currentLevel <= levelUnlocks && levelUnlocks <= currentLevel + 1 && levelUnlocks < levelUnlocksBtn.Length)
		{
			levelUnlocks = currentLevel + 2;
			PlayerPrefs.SetInt("splt_stage_unlocked", levelUnlocks);
		}
	}


	/// <summary>
	/// Hides the result stars one after another, 0.1s apart.
	/// </summary>
	public virtual IEnumerator hideStars()
	{
		lvl_stars[0].Play("hideStar");
		yield return new WaitForSeconds(.1f);
		lvl_stars[1].Play("hideStar");
		yield return new WaitForSeconds(.1f);
		lvl_stars[2].Play("hideStar");
	}
	

	/// <summary>
	/// Hides all three result stars at once with a different animation.
	/// </summary>
	public virtual void hideStarsBig()
	{
		lvl_stars[0].Play("star_hide");
		lvl_stars[1].Play("star_hide");
		lvl_stars[2].Play("star_hide");
	}


	/// <summary>
	/// nmb is an index into levelContainer. The level's identity, palette, UI and star limits are
	/// set at once; the player is placed and resetLevel started after 0.6s.
	/// </summary>
	public virtual IEnumerator loadLevel(int nmb)
	{


		playerObject.GetComponent<playerController>().hideCharacter();
		levelCompleted = false;


		splatterManager.GetComponent<splatterController>().resetSplatters();



		currentLevel = nmb;
		// Stage and level numbers come from the container's levelInfo rather than from nmb.
		currentStageLevel = levelContainer[nmb].GetComponent<levelInfo>().levelNumber;
		currentStage = levelContainer[nmb].GetComponent<levelInfo>().levelStage;
		iosController.SendMessage("setStage",currentStage);
		iosController.SendMessage("setLevel",currentStageLevel);







		iosController.SendMessage ("startRecord");


		gamePaused = false;
		pauseTime = 0;
		timeText.text = "00:00:00";
		timeIndicator.fillAmount = 1;
		starAnimations[0].Play("star_default");
		starAnimations[1].Play("star_default");
		starAnimations[2].Play("star_default");
		reduceStars_nmb = 0;
		skipCount = 0;

		pauseTitle.text = "LEVEL " + currentStage + "-" + currentStageLevel;
		// Stored zero-based; Start adds 1 when reading it back.
		PlayerPrefs.SetInt ("selected_stage", currentStage-1);
		StartCoroutine (changeColors(currentStage));

		
		int i;
		// All containers are switched off first so only the chosen level stays active.
		for (i = 0; i < levelContainer.Length; i++)
		{
			levelContainer[i].SetActive(false);
		}
		levelContainer[nmb].SetActive(true);

		levelContainer[currentLevel].GetComponent<levelInfo>().resetCount = 0;
		levelContainer[currentLevel].GetComponent<levelInfo>().resetCheckpoints();
		// The run is rated against these limits in Update and completeLevel.
		starTimers[0] = levelContainer[nmb].GetComponent<levelInfo>().timers[0];
		starTimers[1] = levelContainer[nmb].GetComponent<levelInfo>().timers[1];
		starTimers[2] = levelContainer[nmb].GetComponent<levelInfo>().timers[2];

		timeIndicator.fillAmount = 1;

		levelText.text = currentStage + "-" + currentStageLevel;



		yield return new WaitForSeconds(.6f);


		// Read after the wait, then resetLevel reads it again itself.
		startPosition = levelContainer[currentLevel].GetComponent<levelInfo>().playerStartPosition.position;
		StartCoroutine(resetLevel());
	}


	/// <summary>
	/// Advances to the next container, or returns to level select when at the end or when the next
	/// level starts a stage that stageUnlocked still marks as locked.
	/// </summary>
	public virtual IEnumerator loadNextLevel()
	{
		splatterManager.GetComponent<splatterController>().resetSplatters();
		levelCompleted = false;


		if (currentLevel < levelContainer.Length-1)
		{
			// Only a level flagged lastLevel can lead into a new stage, so the stage lock is
			// checked only there.
			if (levelContainer[currentLevel].GetComponent<levelInfo>().lastLevel == true && stageUnlocked[levelContainer[currentLevel+1].GetComponent<levelInfo>().levelStage-1] == 0)
			{
				uiControllerObject.GetComponent<uiManager>().backToLevelSelect();
			} else {



				playerObject.GetComponent<playerController>().hideCharacter();

				// State and UI are reset first; containers swap after a 0.5s wait, then the show
				// animation and resetLevel follow 0.6s later.
				currentLevel = currentLevel+1;
				currentStage = levelContainer[currentLevel].GetComponent<levelInfo>().levelStage;
				PlayerPrefs.SetInt ("selected_stage", currentStage-1);
				currentStageLevel = levelContainer[currentLevel].GetComponent<levelInfo>().levelNumber;
				iosController.SendMessage("setStage",currentStage);
				iosController.SendMessage("setLevel",currentStageLevel);




				iosController.SendMessage ("startRecord");
				iosController.SendMessage("ga_StartLevel");




				pauseTitle.text = "LEVEL " + currentStage + "-" + currentStageLevel;
				StartCoroutine (changeColors(currentStage));


				gamePaused = false;
				pauseTime = 0;
				timeText.text = "00:00:00";
				timeIndicator.fillAmount = 1;
				skipCount = 0;
				starAnimations[0].Play("star_default");
				starAnimations[1].Play("star_default");
				starAnimations[2].Play("star_default");
				reduceStars_nmb = 0;

				yield return new WaitForSeconds(.5f);
				int i;
				for (i = 0; i < levelContainer.Length; i++)
				{
					levelContainer[i].SetActive(false);
				}
				levelContainer[currentLevel].SetActive(true);

				levelContainer[currentLevel].GetComponent<levelInfo>().resetCount = 0;
				levelContainer[currentLevel].GetComponent<levelInfo>().resetCheckpoints();
				starTimers[0] = levelContainer[currentLevel].GetComponent<levelInfo>().timers[0];
				starTimers[1] = levelContainer[currentLevel].GetComponent<levelInfo>().timers[1];
				starTimers[2] = levelContainer[currentLevel].GetComponent<levelInfo>().timers[2];
				timeIndicator.fillAmount = 1;

				levelText.text = currentStage + "-" + currentStageLevel;


				uiControllerObject.GetComponent<uiManager>().gameLevelAnimator.Play("showLevel");
				StartCoroutine(uiControllerObject.GetComponent<uiManager>().showGameUI_GO());


				yield return new WaitForSeconds(.6f);


				startPosition = levelContainer[currentLevel].GetComponent<levelInfo>().playerStartPosition.position;
				StartCoroutine(resetLevel());
			}
		} else {
			uiControllerObject.GetComponent<uiManager>().backToLevelSelect();
		}


	}

	/// <summary>
	/// Unlocks and saves the button after currentLevel, raises the stage progress value, then runs
	/// checkStats even when there is no next button.
	/// </summary>
	public virtual void unlockNextLevel()
	{
		int nextLevel = currentLevel + 1;
		if (nextLevel < levelUnlocksBtn.Length)
		{
			levelUnlocksBtn[nextLevel].GetComponent<levelBtnManager>().locked = false;
			levelUnlocksBtn[nextLevel].GetComponent<levelBtnManager>().loadLevel();
			// Key combines the button's stage and level numbers and marks that level unlocked.
			PlayerPrefs.SetInt("ss_stage"+levelUnlocksBtn[nextLevel].GetComponent<levelBtnManager>().stage_nmb+"_level"+levelUnlocksBtn[nextLevel].GetComponent<levelBtnManager>().level_nmb+"_level_unlocked", 1);
			if (stageLevelsCompleted[currentStage-1] <= currentStageLevel)
			{
				PlayerPrefs.SetInt("ss_stage_"+(currentStage)+"_lvls", currentStageLevel+1);
			}
			
		}
		checkStats();
	}


	/// <summary>
	/// Finds the first stage index whose stageUnlocked is 0 and unlocks it when totalStars reaches
	/// its requirement. Index 0 is never unlocked here, and 0 also covers the case of no locked
	/// stage.
	/// </summary>
	public virtual void checkNextStageUnlock()
	{
		nextStage = 0;

		int i;
		for (i = 0; i < stageUnlocked.Length; i++)
		{
			if (stageUnlocked[i] == 0)
			{
				nextStage = i;
				break;
			}
		}

		if (nextStage != 0)
		{
			targetStars = stageStarsUnlock[nextStage];
			if (totalStars >= targetStars)
			{
				if (nextStage < stageUnlocked.Length-1)
				{
					// Gives the stage after the unlocked one a progress value of 1 when it exists.
					stageLevelsCompleted[nextStage+1] = 1;
				}
				// Index nextStage is stage nextStage+1, so the saved key uses that number.
				PlayerPrefs.SetInt("ss_stage_unlocked_"+(nextStage+1), 1);
				uiControllerObject.GetComponent<uiManager>().unlockStage(nextStage + 1);
				PlayerPrefs.SetInt("ss_stage"+(nextStage+1)+"_level1_level_unlocked", 1);

				iosController.SendMessage("SubmitAchievement","spiral_achievement_unlockstage"+(nextStage+1));
				// checkStats reloads stageUnlocked including this key and calls back here; the
				// search then starts past this stage, so the recursion ends once no locked stage
				// has enough stars.
				checkStats();
			}
		}
	}



	/// <summary>
	/// Rebuilds all progress from PlayerPrefs: the bought-all flag, stage lock UI, star totals,
	/// per-stage best-time sums and completion flags, a saved stats string and achievement
	/// submissions. stageStars, stageLevelsCompleted, stageUnlocked, stageTimer, stageSkipped,
	/// stageLock and stageContainer need at least 11 entries.
	/// </summary>
	public virtual void checkStats()
	{
		totalStars = 0;
		// Level 1 of stage 1 is unlocked on every run.
		PlayerPrefs.SetInt("ss_stage1_level1_level_unlocked", 1);


		if (PlayerPrefs.GetInt("ss_everything_unlocked_iap") > 0)
		{
			allStagesUnlocked = true;
		} else {
			allStagesUnlocked = false;
		}

		stageStars[1].text = "" + stageStarsUnlock[1];
		stageStars[2].text = "" + stageStarsUnlock[2];
		stageStars[3].text = "" + stageStarsUnlock[3];
		stageStars[4].text = "" + stageStarsUnlock[4];
		stageStars[5].text = "" + stageStarsUnlock[5];
		stageStars[6].text = "" + stageStarsUnlock[6];
		stageStars[7].text = "" + stageStarsUnlock[7];
		stageStars[8].text = "" + stageStarsUnlock[8];
		stageStars[9].text = "" + stageStarsUnlock[9];
		stageStars[10].text = "" + stageStarsUnlock[10];


		stageLevelsCompleted[1] = PlayerPrefs.GetInt("ss_stage_2_lvls");
		stageLevelsCompleted[2] = PlayerPrefs.GetInt("ss_stage_3_lvls");
		stageLevelsCompleted[3] = PlayerPrefs.GetInt("ss_stage_4_lvls");
		stageLevelsCompleted[4] = PlayerPrefs.GetInt("ss_stage_5_lvls");
		stageLevelsCompleted[5] = PlayerPrefs.GetInt("ss_stage_6_lvls");
		stageLevelsCompleted[6] = PlayerPrefs.GetInt("ss_stage_7_lvls");
		stageLevelsCompleted[7] = PlayerPrefs.GetInt("ss_stage_8_lvls");
		stageLevelsCompleted[8] = PlayerPrefs.GetInt("ss_stage_9_lvls");
		stageLevelsCompleted[9] = PlayerPrefs.GetInt("ss_stage_10_lvls");
		stageLevelsCompleted[10] = PlayerPrefs.GetInt("ss_stage_11_lvls");


		stageUnlocked[1] = PlayerPrefs.GetInt("ss_stage_unlocked_2");
		stageUnlocked[2] = PlayerPrefs.GetInt("ss_stage_unlocked_3");
		stageUnlocked[3] = PlayerPrefs.GetInt("ss_stage_unlocked_4");
		stageUnlocked[4] = PlayerPrefs.GetInt("ss_stage_unlocked_5");
		stageUnlocked[5] = PlayerPrefs.GetInt("ss_stage_unlocked_6");
		stageUnlocked[6] = PlayerPrefs.GetInt("ss_stage_unlocked_7");
		stageUnlocked[7] = PlayerPrefs.GetInt("ss_stage_unlocked_8");
		stageUnlocked[8] = PlayerPrefs.GetInt("ss_stage_unlocked_9");
		stageUnlocked[9] = PlayerPrefs.GetInt("ss_stage_unlocked_10");
		stageUnlocked[10] = PlayerPrefs.GetInt("ss_stage_unlocked_11");


		

		int i;
		// With the bought-all flag every stage is marked unlocked and each stage after the first
		// gets at least level 1 unlocked.
		if (allStagesUnlocked == true)
		{
			for (i = 0; i < stageUnlocked.Length; i++)
			{
				stageUnlocked[i] = 1;
				PlayerPrefs.SetInt("ss_stage_unlocked_"+i, 1);
				if (i > 0)
				{
					if (stageLevelsCompleted[i] <= 0)
					{
						stageLevelsCompleted[i] = 1;
						PlayerPrefs.SetInt("ss_stage_"+(i + 1)+"_lvls", 1);
						PlayerPrefs.SetInt("ss_stage"+(i + 1)+"_level1_level_unlocked", 1);
					}
				}
			}
		}


		stagestars_1 = 0;
		stagestars_2 = 0;
		stagestars_3 = 0;
		int stage_nmb = 0;
		int level_nmb = 0;
		for (i = 0; i < levelUnlocksBtn.Length; i++)
		{
			stage_nmb = levelUnlocksBtn[i].GetComponent<levelBtnManager>().stage_nmb;
			level_nmb = levelUnlocksBtn[i].GetComponent<levelBtnManager>().level_nmb;
			levelUnlocksBtn[i].GetComponent<levelBtnManager>().loadLevel();

			// totalStars sums stored stars; the stage counters below use the button's own
			// level_stars as refreshed by loadLevel.
			totalStars = totalStars+PlayerPrefs.GetInt("splt_stage_"+stage_nmb+"_"+level_nmb+"_stars");
			levelCompletionTime[i] = PlayerPrefs.GetFloat("splt_stage_"+stage_nmb+"_"+level_nmb+"_time");

			if(levelUnlocksBtn[i].GetComponent<levelBtnManager>().level_stars >= 1) {
				stagestars_1 = stagestars_1+1;
			}
			if(levelUnlocksBtn[i].GetComponent<levelBtnManager>().level_stars >= 2) {
				stagestars_2 = stagestars_2+1;
			}
			if(levelUnlocksBtn[i].GetComponent<levelBtnManager>().level_stars == 3) {
				stagestars_3 = stagestars_3+1;
			}
			// Pads to two digits: 7 shows "07", 12 shows "12".
			if (totalStars < 10)
			{
				totalStarsText.text = "0"+totalStars;
			} else {
				totalStarsText.text = "" + totalStars;
			}
		}


		// Starts with "true:" for stage 1, then gets one "true:" or "false:" per stage from 2 to
		// 11, the last without a colon.
		string level_stats = "true:";

		// 2
		stagesUnlocked = 0;
		// A stage opens when totalStars reaches its requirement or it was unlocked before; the
		// unlock is saved so it persists if stars later drop.
		if ((totalStars >= stageStarsUnlock[1]) || stageUnlocked[1] == 1)
		{
			PlayerPrefs.SetInt("spiral_achievement_unlockstage2_completed", 1);
			PlayerPrefs.SetInt("ss_stage_unlocked_2", 1);
			stageLock[1].SetActive(false);
			stageContainer[1].SetActive(true);
			stagesUnlocked += 1;

			stageLevelsUnlocked = 0;


			level_stats = level_stats + "true:";
		} else {
			stageLock[1].SetActive(true);
			stageContainer[1].SetActive(false);

			level_stats = level_stats + "false:";
		}

		// 3
		if ((totalStars >= stageStarsUnlock[2]) || stageUnlocked[2] == 1)
		{
			PlayerPrefs.SetInt("spiral_achievement_unlockstage3_completed", 1);
			PlayerPrefs.SetInt("ss_stage_unlocked_3", 1);
			stageLock[2].SetActive(false);
			stageContainer[2].SetActive(true);
			stagesUnlocked += 1;

			stageLevelsUnlocked = 0;

			level_stats = level_stats + "true:";
		} else {
			stageLock[2].SetActive(true);
			stageContainer[2].SetActive(false);
			level_stats = level_stats + "false:";
		}

		// 4
		if ((totalStars >= stageStarsUnlock[3]) || stageUnlocked[3] == 1)
		{

			PlayerPrefs.SetInt("spiral_achievement_unlockstage4_completed", 1);
			PlayerPrefs.SetInt("ss_stage_unlocked_4", 1);
			stageLock[3].SetActive(false);
			stageContainer[3].SetActive(true);
			stagesUnlocked += 1;

			stageLevelsUnlocked = 0;

			level_stats = level_stats + "true:";
		} else {
			stageLock[3].SetActive(true);
			stageContainer[3].SetActive(false);

			level_stats = level_stats + "false:";
		}

		// 5
		if ((totalStars >= stageStarsUnlock[4]) || stageUnlocked[4] == 1)
		{
			PlayerPrefs.SetInt("spiral_achievement_unlockstage5_completed", 1);
			PlayerPrefs.SetInt("ss_stage_unlocked_5", 1);
			stageLock[4].SetActive(false);
			stageContainer[4].SetActive(true);
			stagesUnlocked += 1;

			stageLevelsUnlocked = 0;

			level_stats = level_stats + "true:";
		} else {
			stageLock[4].SetActive(true);
			stageContainer[4].SetActive(false);

			level_stats = level_stats + "false:";
		}

		// 6
		if ((totalStars >= stageStarsUnlock[5]) || stageUnlocked[5] == 1)
		{

			PlayerPrefs.SetInt("spiral_achievement_unlockstage6_completed", 1);
			PlayerPrefs.SetInt("ss_stage_unlocked_6", 1);
			stageLock[5].SetActive(false);
			stageContainer[5].SetActive(true);
			stagesUnlocked += 1;

			level_stats = level_stats + "true:";
		} else {
			stageLock[5].SetActive(true);
			stageContainer[5].SetActive(false);

			level_stats = level_stats + "false:";
		}


		// 7
		if ((totalStars >= stageStarsUnlock[6]) || stageUnlocked[6] == 1)
		{
			PlayerPrefs.SetInt("spiral_achievement_unlockstage7_completed", 1);
			PlayerPrefs.SetInt("ss_stage_unlocked_7", 1);
			stageLock[6].SetActive(false);
			stageContainer[6].SetActive(true);
			stagesUnlocked += 1;

			stageLevelsUnlocked = 0;

			level_stats = level_stats + "true:";
		} else {
			stageLock[6].SetActive(true);
			stageContainer[6].SetActive(false);
			level_stats = level_stats + "false:";
		}


		// 8
		if ((totalStars >= stageStarsUnlock[7]) || stageUnlocked[7] == 1)
		{

			PlayerPrefs.SetInt("spiral_achievement_unlockstage8_completed", 1);
			PlayerPrefs.SetInt("ss_stage_unlocked_8", 1);
			stageLock[7].SetActive(false);
			stageContainer[7].SetActive(true);
			stagesUnlocked += 1;

			stageLevelsUnlocked = 0;

			level_stats = level_stats + "true:";
		} else {
			stageLock[7].SetActive(true);
			stageContainer[7].SetActive(false);
			level_stats = level_stats + "false:";
		}




		// 9
		if ((totalStars >= stageStarsUnlock[8]) || stageUnlocked[8] == 1)
		{

			PlayerPrefs.SetInt("spiral_achievement_unlockstage9_completed", 1);
			PlayerPrefs.SetInt("ss_stage_unlocked_9", 1);
			stageLock[8].SetActive(false);
			stageContainer[8].SetActive(true);
			stagesUnlocked += 1;

			stageLevelsUnlocked = 0;

			level_stats = level_stats + "true:";
		} else {
			stageLock[8].SetActive(true);
			stageContainer[8].SetActive(false);
			level_stats = level_stats + "false:";
		}


		// 10
		if ((totalStars >= stageStarsUnlock[9]) || stageUnlocked[9] == 1)
		{

			PlayerPrefs.SetInt("spiral_achievement_unlockstage10_completed", 1);
			PlayerPrefs.SetInt("ss_stage_unlocked_10", 1);
			stageLock[9].SetActive(false);
			stageContainer[9].SetActive(true);
			stagesUnlocked += 1;

			stageLevelsUnlocked = 0;

			level_stats = level_stats + "true:";
		} else {
			stageLock[9].SetActive(true);
			stageContainer[9].SetActive(false);
			level_stats = level_stats + "false:";
		}

		// 11
		if ((totalStars >= stageStarsUnlock[10]) || stageUnlocked[10] == 1)
		{

			PlayerPrefs.SetInt("spiral_achievement_unlockstage11_completed", 1);
			PlayerPrefs.SetInt("ss_stage_unlocked_11", 1);
			stageLock[10].SetActive(false);
			stageContainer[10].SetActive(true);
			stagesUnlocked += 1;

			stageLevelsUnlocked = 0;

			level_stats = level_stats + "true";
		} else {
			stageLock[10].SetActive(true);
			stageContainer[10].SetActive(false);
			level_stats = level_stats + "false";
		}
		

		iosController.SendMessage("checkAchievements");

		// Runs after the lock UI so a further stage may unlock; that path calls checkStats again.
		checkNextStageUnlock();




		stageTimer[0] = 0;
		stageTimer[1] = 0;
		stageTimer[2] = 0;
		stageTimer[3] = 0;
		stageTimer[4] = 0;
		stageTimer[5] = 0;
		stageTimer[6] = 0;
		stageTimer[7] = 0;
		stageTimer[8] = 0;
		stageTimer[9] = 0;
		stageTimer[10] = 0;



		stageSkipped[0] = false;
		stageSkipped[1] = false;
		stageSkipped[2] = false;
		stageSkipped[3] = false;
		stageSkipped[4] = false;
		stageSkipped[5] = false;
		stageSkipped[6] = false;
		stageSkipped[7] = false;
		stageSkipped[8] = false;
		stageSkipped[9] = false;
		stageSkipped[10] = false;



		// Level buttons 0 to 5 form stage 1 and each later stage takes ten, so stage 11 ends at
		// 105. A stage sums the best times of its levels and is marked skipped if any is 0.
		for (i = 0; i < levelCompletionTime.Length; i++)
		{
			if (i < 6)
			{
				stageTimer[0] = stageTimer[0]+levelCompletionTime[i];
				if (levelCompletionTime[i] <= 0)
				{
					// stage not complete
					stageSkipped[0] = true;
				}
			} else if (i < 16)
			{
				stageTimer[1] = stageTimer[1]+levelCompletionTime[i];
				if (levelCompletionTime[i] <= 0)
				{
					// stage not complete
					stageSkipped[1] = true;
				}
			} else if (i < 26)
			{
				stageTimer[2] = stageTimer[2]+levelCompletionTime[i];
				if (levelCompletionTime[i] <= 0)
				{
					// stage not complete
					stageSkipped[2] = true;
				}
			} else if (i < 36)
			{
				stageTimer[3] = stageTimer[3]+levelCompletionTime[i];
				if (levelCompletionTime[i] <= 0)
				{
					// stage not complete
					stageSkipped[3] = true;
				}
			} else if (i < 46)
			{
				stageTimer[4] = stageTimer[4]+levelCompletionTime[i];
				if (levelCompletionTime[i] <= 0)
				{
					// stage not complete
					stageSkipped[4] = true;
				}
			} else if (i < 56)
			{
				stageTimer[5] = stageTimer[5]+levelCompletionTime[i];
				if (levelCompletionTime[i] <= 0)
				{
					// stage not complete
					stageSkipped[5] = true;
				}
			} else if (i < 66)
			{
				stageTimer[6] = stageTimer[6]+levelCompletionTime[i];
				if (levelCompletionTime[i] <= 0)
				{
					// stage not complete
					stageSkipped[6] = true;
				}
			} else if (i < 76)
			{
				stageTimer[7] = stageTimer[7]+levelCompletionTime[i];
				if (levelCompletionTime[i] <= 0)
				{
					// stage not complete
					stageSkipped[7] = true;
				}
			} else if (i < 86)
			{
				stageTimer[8] = stageTimer[8]+levelCompletionTime[i];
				if (levelCompletionTime[i] <= 0)
				{
					// stage not complete
					stageSkipped[8] = true;
				}
			} else if (i < 96)
			{
				stageTimer[9] = stageTimer[9]+levelCompletionTime[i];
				if (levelCompletionTime[i] <= 0)
				{
					// stage not complete
					stageSkipped[9] = true;
				}
			} else if (i < 106)
			{
				stageTimer[10] = stageTimer[10]+levelCompletionTime[i];
				if (levelCompletionTime[i] <= 0)
				{
					// stage not complete
					stageSkipped[10] = true;
				}
			}
		}


		// Indices 5, 15, ... 105 are the last level of each stage; a best time there marks the
		// stage completed and loads its stored rank.
		if (levelCompletionTime[5] > 0)
		{
			stageCompleted[0] = true;
			if (PlayerPrefs.GetInt("spiral_leaderboard_stage1_rank") > 0)
			{
				stageRank[0] = PlayerPrefs.GetInt("spiral_leaderboard_stage1_rank");
			}
		}

		if (levelCompletionTime[15] > 0)
		{
			stageCompleted[1] = true;
			if (PlayerPrefs.GetInt("spiral_leaderboard_stage2_rank") > 0)
			{
				stageRank[1] = PlayerPrefs.GetInt("spiral_leaderboard_stage2_rank");
			}
		}
		if (levelCompletionTime[25] > 0)
		{
			stageCompleted[2] = true;
			if (PlayerPrefs.GetInt("spiral_leaderboard_stage3_rank") > 0)
			{
				stageRank[2] = PlayerPrefs.GetInt("spiral_leaderboard_stage3_rank");
			}
		}
		if (levelCompletionTime[35] > 0)
		{
			stageCompleted[3] = true;
			if (PlayerPrefs.GetInt("spiral_leaderboard_stage4_rank") > 0)
			{
				stageRank[3] = PlayerPrefs.GetInt("spiral_leaderboard_stage4_rank");
			}
		}
		if (levelCompletionTime[45] > 0)
		{
			stageCompleted[4] = true;
			if (PlayerPrefs.GetInt("spiral_leaderboard_stage5_rank") > 0)
			{
				stageRank[4] = PlayerPrefs.GetInt("spiral_leaderboard_stage5_rank");
			}
		}
		if (levelCompletionTime[55] > 0)
		{
			stageCompleted[5] = true;
			if (PlayerPrefs.GetInt("spiral_leaderboard_stage6_rank") > 0)
			{
				stageRank[5] = PlayerPrefs.GetInt("spiral_leaderboard_stage6_rank");
			}
		}
		if (levelCompletionTime[65] > 0)
		{
			stageCompleted[6] = true;
			if (PlayerPrefs.GetInt("spiral_leaderboard_stage7_rank") > 0)
			{
				stageRank[6] = PlayerPrefs.GetInt("spiral_leaderboard_stage7_rank");
			}
		}
		if (levelCompletionTime[75] > 0)
		{
			stageCompleted[7] = true;
			if (PlayerPrefs.GetInt("spiral_leaderboard_stage8_rank") > 0)
			{
				stageRank[7] = PlayerPrefs.GetInt("spiral_leaderboard_stage8_rank");
			}
		}
		if (levelCompletionTime[85] > 0)
		{
			stageCompleted[8] = true;
			if (PlayerPrefs.GetInt("spiral_leaderboard_stage9_rank") > 0)
			{
				stageRank[8] = PlayerPrefs.GetInt("spiral_leaderboard_stage9_rank");
			}
		}
		if (levelCompletionTime[95] > 0)
		{
			stageCompleted[9] = true;
			if (PlayerPrefs.GetInt("spiral_leaderboard_stage10_rank") > 0)
			{
				stageRank[9] = PlayerPrefs.GetInt("spiral_leaderboard_stage10_rank");
			}
		}
		if (levelCompletionTime[105] > 0)
		{
			stageCompleted[10] = true;
			if (PlayerPrefs.GetInt("spiral_leaderboard_stage11_rank") > 0)
			{
				stageRank[10] = PlayerPrefs.GetInt("spiral_leaderboard_stage11_rank");
			}

			// Finishing the last level of stage 11 sends the complete-all achievement.
			iosController.SendMessage("SubmitAchievement","spiral_achievement_completeall");
		}


		string stats = "-";
		for (i = 0; i < levelUnlocksBtn.Length; i++)
		{
			levelBtnManager levelComponentUB = levelUnlocksBtn[i].GetComponent<levelBtnManager>();
			int lvlUnlocked = 0;
			if (levelComponentUB.locked == true)
			{
				lvlUnlocked = 0;
			} else {
				lvlUnlocked = 1;
			}
			// Each level appends stage|level|unlocked|stars|time followed by a colon, e.g.
			// "1|1|1|3|12.5:", after a leading dash.
			stats = stats + levelComponentUB.stage_nmb+"|"+levelComponentUB.level_nmb+"|"+lvlUnlocked+"|"+levelComponentUB.level_stars+"|"+levelCompletionTime[i]+":";
		}
		PlayerPrefs.SetString ("ss_saved_game_stats", level_stats + "" + stats);


		// Each counter equal to the button count means every level has reached that star level.
		if (stagestars_1 >= levelUnlocksBtn.Length)
		{
			iosController.SendMessage("SubmitAchievement","spiral_achievement_allwith1star");
		}
		if (stagestars_2 >= levelUnlocksBtn.Length)
		{
			iosController.SendMessage("SubmitAchievement","spiral_achievement_allwith2star");
		}
		if (stagestars_3 >= levelUnlocksBtn.Length)
		{
			iosController.SendMessage("SubmitAchievement","spiral_achievement_allwith3star");
		}
	}


	public virtual void changeCheckPoint(int nmb)
	{
		// Forwards to the active level's levelInfo.
		levelContainer[currentLevel].GetComponent<levelInfo>().changeCheckPoint(nmb);
	}


	/// <summary>
	/// Once totalStars is 40 or more each call adds one to a stored counter and asks for a rating
	/// when it was already 10 or more, so from the eleventh call on every call asks.
	/// </summary>
	public virtual void checkRatePopup()
	{
		// 40 stars
		if (totalStars >= 40)
		{
			int check_nmb = PlayerPrefs.GetInt("sp_rate_check");
			if (check_nmb >= 10)
			{
				iosController.SendMessage("rateGame");
			}
			check_nmb = check_nmb + 1;

			PlayerPrefs.SetInt("sp_rate_check", check_nmb);
		}
	}



	/// <summary>
	/// Puts the active level back in its start state: clears splatters, plays the finish particles
	/// at the start, resets checkpoint sprites, timer and stars, and puts the player back to the
	/// waiting state with the touch guide. After 0.1s the player is enabled and moved to the start.
	/// </summary>
	public virtual IEnumerator resetLevel()
	{
		splatterManager.GetComponent<splatterController>().resetSplatters();
		startPosition = levelContainer[currentLevel].GetComponent<levelInfo>().playerStartPosition.position;
		particleManager.GetComponent<particleController>().finishParticlePlay (startPosition);
		levelContainer[currentLevel].GetComponent<levelInfo>().resetCheckPointSprites();
		timerRunning = false;
		levelCompleted = false;
		playerObject.GetComponent<playerController>().gameStarted = false;
		playerObject.GetComponent<playerController>().showTouchGuide();

		gamePaused = false;
		pauseTime = 0;
		timeText.text = "00:00:00";
		timeIndicator.fillAmount = 1;
		starAnimations[0].Play("star_default");
		starAnimations[1].Play("star_default");
		starAnimations[2].Play("star_default");
		reduceStars_nmb = 0;


		iosController.SendMessage("ga_StartLevel");

		yield return new WaitForSeconds(.1f);

		playerObject.SetActive(true);

		Vector3 pos = player.position;
		pos.x = startPosition.x;
		player.position = pos;
		pos = player.position;
		pos.y = startPosition.y;
		player.position = pos;

		// Also resets the doors and sets the position again.
		resetPosition();
	}


	public virtual void resetTime()
	{
		// Once a checkpoint is passed the running time is kept; otherwise the display and player
		// go back to the waiting state. startTime is left to startTimer.
		if(!levelContainer[currentLevel].GetComponent<levelInfo>().checkPointPassed)
		{
			timerRunning = false;
			 
			pauseTime = 0;
			 
			timeText.text = "00:00:00";
			 
			timeIndicator.fillAmount = 1;
			starAnimations[0].Play("star_default");
			starAnimations[1].Play("star_default");
			starAnimations[2].Play("star_default");
			 
			reduceStars_nmb = 0;
			playerObject.GetComponent<playerController>().gameStarted = false;
			playerObject.GetComponent<playerController>().showTouchGuide();
		}
	}


	/// <summary>
	/// Starts a run from zero with startTime at the current Time.time; Update measures from it
	/// while timerRunning is set.
	/// </summary>
	public virtual void startTimer()
	{

		timeLeft = 0;
		pauseTime = 0;
		startTime = Time.time;
		timeTaken = 0;
		timerRunning = true;
		timeIndicator.fillAmount = 1;
	}



	/// <summary>
	/// Clears saved stars, times, unlocks and progress for every level button and all 11 stages,
	/// clears achievement and purchase flags, then lets checkStats rebuild everything from the
	/// cleared data.
	/// </summary>
	public virtual void resetScores()
	{
		PlayerPrefs.SetInt("splt_stage_unlocked", 1);
		PlayerPrefs.SetInt("splt_stages_unlocked", 0);
		levelUnlocks = 1;


		int i;
		for (i = 0; i < levelUnlocksBtn.Length; i++)
		{
			PlayerPrefs.SetInt("splt_stage_"+levelUnlocksBtn[i].GetComponent<levelBtnManager>().stage_nmb+"_"+levelUnlocksBtn[i].GetComponent<levelBtnManager>().level_nmb+"_stars", 0);
			PlayerPrefs.SetFloat("splt_stage_"+levelUnlocksBtn[i].GetComponent<levelBtnManager>().stage_nmb+"_"+levelUnlocksBtn[i].GetComponent<levelBtnManager>().level_nmb+"_time", 0);
			PlayerPrefs.SetInt("ss_stage"+levelUnlocksBtn[i].GetComponent<levelBtnManager>().stage_nmb+"_level"+levelUnlocksBtn[i].GetComponent<levelBtnManager>().level_nmb+"_level_unlocked", 0);
			PlayerPrefs.SetInt("ss_stage_"+levelUnlocksBtn[i].GetComponent<levelBtnManager>().stage_nmb+"_lvls", 0);
			levelUnlocksBtn[i].GetComponent<levelBtnManager>().loadLevel();
		}



		// Needs stageUnlocked and stageCompleted to have at least 11 entries.
		for (i = 0; i < 11; i++)
		{
			PlayerPrefs.SetInt("ss_stage_unlocked_"+(i+1), 0);
			stageUnlocked[i] = 0;
			stageCompleted[i] = false;
			PlayerPrefs.SetInt("ss_stage_"+(i + 1)+"_lvls", 0);
		}

		// Stage 1 stays open after the reset.
		stageUnlocked[0] = 1;


		PlayerPrefs.SetInt("ss_ach_complete", 0);
		PlayerPrefs.SetInt("ss_ach_complete1", 0);
		PlayerPrefs.SetInt("ss_ach_complete2", 0);
		PlayerPrefs.SetInt("ss_ach_complete3", 0);
		PlayerPrefs.SetInt("ss_splatter_complete50", 0);
		PlayerPrefs.SetInt("ss_splatter_complete100", 0);
		PlayerPrefs.SetInt("ss_splatter_complete250", 0);
		PlayerPrefs.SetInt("ss_splatter_complete500", 0);

		totalStarsText.text = "0";


		PlayerPrefs.SetInt("splt_stages_unlocked", 0);
		currenStagesUnlocked = 0;
		stagesUnlocked = 0;
		stageTimerText[0].text = "STAGE COMPLETION TIME: --:--:--";
		PlayerPrefs.SetString ("ss_iap_ads_removed", "nope");
		allStagesUnlocked = false;
		PlayerPrefs.SetInt("ss_everything_unlocked_iap", 0);
		checkStats();
	}



	/// <summary>
	/// Shows the result panel with no stars and the whole-second count from increaseTimer, then
	/// plays the star animations 0.4s, 0.6s and 0.8s in.
	/// </summary>
	public virtual IEnumerator levelFailed()
	{
		uiControllerObject.GetComponent<uiManager>().completeLevel();
		lvl_title.text = "LEVEL FAILED";
		lvl_time.text = "TIME: " + convertTimeString(timeLeft);
		lvl_stars_images[0].sprite = lvl_stars_sprite[0];
		lvl_stars_images[1].sprite = lvl_stars_sprite[0];
		lvl_stars_images[2].sprite = lvl_stars_sprite[0];

		yield return new WaitForSeconds(.4f);
		lvl_stars[0].Play("star_animation");
		yield return new WaitForSeconds(.2f);
		lvl_stars[1].Play("star_animation");
		yield return new WaitForSeconds(.2f);
		lvl_stars[2].Play("star_animation");
	}



	/// <summary>
	/// stage_nmb is one-based. A stage sends its sum of best times only when completed and no level
	/// in it lacks a best time; otherwise nothing is sent.
	/// </summary>
	public virtual void submitScore(int stage_nmb)
	{
		if (stage_nmb == 1 && stageCompleted[0] && stageSkipped[0] == false)
		{
			iosController.SendMessage("SubmitScore",stageTimer[0]);
		} else if (stage_nmb == 2 && stageCompleted[1] && stageSkipped[1] == false)
		{
			iosController.SendMessage("SubmitScore",stageTimer[1]);
		} else if (stage_nmb == 3 && stageCompleted[2] && stageSkipped[2] == false)
		{
			iosController.SendMessage("SubmitScore",stageTimer[2]);
		} else if (stage_nmb == 4 && stageCompleted[3] && stageSkipped[3] == false)
		{
			iosController.SendMessage("SubmitScore",stageTimer[3]);
		} else if (stage_nmb == 5 && stageCompleted[4] && stageSkipped[4] == false)
		{
			iosController.SendMessage("SubmitScore",stageTimer[4]);
		} else if (stage_nmb == 6 && stageCompleted[5] && stageSkipped[5] == false)
		{
			iosController.SendMessage("SubmitScore",stageTimer[5]);
		} else if (stage_nmb == 7 && stageCompleted[6] && stageSkipped[6] == false)
		{
			iosController.SendMessage("SubmitScore",stageTimer[6]);
		} else if (stage_nmb == 8 && stageCompleted[7] && stageSkipped[7] == false)
		{
			iosController.SendMessage("SubmitScore",stageTimer[7]);
		} else if (stage_nmb == 9 && stageCompleted[8] && stageSkipped[8] == false)
		{
			iosController.SendMessage("SubmitScore",stageTimer[8]);
		} else if (stage_nmb == 10 && stageCompleted[9] && stageSkipped[9] == false)
		{
			iosController.SendMessage("SubmitScore",stageTimer[9]);
		} else if (stage_nmb == 11 && stageCompleted[10] && stageSkipped[10] == false)
		{
			iosController.SendMessage("SubmitScore",stageTimer[10]);
		}
	}



	/// <summary>
	/// Offers a skip only if a next level exists and is still locked.
	/// </summary>
	public virtual void skipLevel()
	{
		int nextLevel = currentLevel + 1;
		if(nextLevel < levelUnlocksBtn.Length && levelUnlocksBtn[nextLevel].GetComponent<levelBtnManager>().locked == true)
		{
			uiControllerObject.GetComponent<uiManager>().showSkipVideo.SetActive(true);
			uiControllerObject.GetComponent<uiManager>().showSkipAnim.Play("showSkip");
		}
	}



	public virtual void increaseSplatter()
	{
		skipCount++;
		// Offers a skip at the 7th, 14th and 25th splatter in the same level.
		if (skipCount == 7 || skipCount == 14 || skipCount == 25)
		{
			skipLevel();
		}


		// Each achievement is sent once: its flag is saved at the threshold and resetScores clears
		// it.
		splatterCount++;
		if (splatterCount >= 50 && PlayerPrefs.GetInt("ss_splatter_complete50") == 0)
		{
			iosController.SendMessage("SubmitAchievement","spiral_achievement_splatter50");
			PlayerPrefs.SetInt("ss_splatter_complete50", 1);
		}
		if (splatterCount >= 100 && PlayerPrefs.GetInt("ss_splatter_complete100") == 0)
		{
			iosController.SendMessage("SubmitAchievement","spiral_achievement_splatter100");
			PlayerPrefs.SetInt("ss_splatter_complete100", 1);
		}
		if (splatterCount >= 250 && PlayerPrefs.GetInt("ss_splatter_complete250") == 0)
		{
			iosController.SendMessage("SubmitAchievement","spiral_achievement_splatter250");
			PlayerPrefs.SetInt("ss_splatter_complete250", 1);
		}
		if (splatterCount >= 500 && PlayerPrefs.GetInt("ss_splatter_complete500") == 0)
		{
			iosController.SendMessage("SubmitAchievement","spiral_achievement_splatter500");
			PlayerPrefs.SetInt("ss_splatter_complete500", 1);
		}
		PlayerPrefs.SetInt ("ss_splatter_count", splatterCount);
	}


	/// <summary>
	/// stageLevel is zero-based. Shows the stage's best-time sum if completed and its rank if
	/// stored, which for rank 3 reads "WORLD RANK: 3TH".
	/// </summary>
	public virtual void loadStageCompletion(int stageLevel)
	{
		if (!stageCompleted[stageLevel])
		{
			stageTimerText[0].text = "STAGE COMPLETION TIME: --:--:--";
		} else {
			stageTimerText[0].text = "STAGE COMPLETION TIME: "+FormatTime(stageTimer[stageLevel]);
		}

		if (stageRank[stageLevel] > 0)
		{
			stageTimerText[1].text = "WORLD RANK: " + stageRank[stageLevel]+"TH";
		} else {
			stageTimerText[1].text = "NOT RANKED YET";
		}
	}
}
