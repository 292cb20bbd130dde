/*
 * Runs a horizontal stage-select pager that slides this object's local position in 770-unit steps,
 * one step per stage. DetectSwipe turns a touch swipe or mouse drag into a stage change and sets
 * the slide's start and end points. Update then eases the transform between them, and on arrival
 * it refreshes colours and completion in gameController, saves the stage under "selected_stage"
 * and updates the page icons. The static allowSwipe flag gates both input and the slide. Start
 * restores the saved stage through changePage.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System;

[Serializable]
public class stageSelect : MonoBehaviour
{
	/// <summary>
	/// Drags shorter than this, in screen pixels, count as taps and are ignored.
	/// </summary>
	public float minSwipeLength = 5f;
	
	private Vector2 firstPressPos;
	private Vector2 secondPressPos;
	private Vector2 currentSwipe;
	private Vector2 firstClickPos;
	private Vector2 secondClickPos;
	
	/// <summary>
	/// True while a slide is running; swipes are ignored until it ends.
	/// </summary>
	public bool changeStage;
	/// <summary>
	/// Zero-based stage index; the page sits at x = -770 * currentStage.
	/// </summary>
	public int currentStage;
	public Vector3 oldPosition;
	public Vector3 targetPosition;
	
	public float smoothTime = 1.0f;
	/// <summary>
	/// Normalized slide progress, from 0 at the start to past 1 at the end, then reset.
	/// </summary>
	public float stageTimer;
	
	public Vector3 velocity = Vector3.zero;
	
	/// <summary>
	/// A left swipe is accepted only while currentStage+1 &lt;= maxStages-1, so with the default 2
	/// only stages 0 and 1 can be reached by swiping.
	/// </summary>
	public int maxStages = 2;
	
	public GameObject gameControllerObject;
	
	public Image[] pageIcons;
	
	/// <summary>
	/// Static, so every instance shares the same allowSwipe value.
	/// </summary>
	[NonSerializedAttribute()]
	public static bool allowSwipe;
	[NonSerializedAttribute()]
	public static bool movePage;
	
	public Animator unlockBtn;
	/// <summary>
	/// Records whether "showBtn" was the last animation played, so each animation is played only
	/// when the state changes.
	/// </summary>
	public bool unlockBtnActive;
	
	public void  Start (){
		changePage();
	}
	
	public void  Update (){
		if(allowSwipe == true)
			DetectSwipe();
		
		if(changeStage == true){
			// If allowSwipe turns false mid-slide, the slide stops where it is and none of the
			// arrival steps run.
			if(allowSwipe == true){
				// With smoothTime 1.0 at 60 fps, each frame adds about 0.0167, so the slide takes
				// about 60 frames; SmoothStep eases its start and end.
				stageTimer += Time.deltaTime / smoothTime;
				
				if(stageTimer <= 1) 
				{
	 				this.transform.localPosition = Vector3.Lerp(oldPosition, targetPosition, Mathf.SmoothStep(0.0f, 1.0f, stageTimer));
				}
				else {
					changeStage = false;
	 				// The last step overshoots 1, so the position is snapped exactly to the
	 				// target.
	 				this.transform.localPosition = targetPosition;
					stageTimer = 0;
					
					// changeColors takes the one-based stage number, for example 2 for stage index
					// 1.
					StartCoroutine(gameControllerObject.GetComponent<gameController>().changeColors(currentStage+1));
					gameControllerObject.GetComponent<gameController>().loadStageCompletion(currentStage);
					
					// Saved so that changePage can restore this stage on the next Start.
					PlayerPrefs.SetInt("selected_stage",currentStage);
					
					changePageIcon();
				}
			}
			else
				changeStage = false;
		}
		
	}
	
	
	/// <summary>
	/// Touch input takes priority; the mouse is read only when there are no touches. Each gesture
	/// compares the press position with the release position.
	/// </summary>
	public void DetectSwipe () {
		if (Input.touches.Length > 0)
		{
			// Only the first touch is considered.
			Touch t = Input.GetTouch(0);
			
			if(t.phase == TouchPhase.Began)
			{
				firstPressPos = new Vector2(t.position.x, t.position.y);
			}
			if(t.phase == TouchPhase.Ended)
			{
				secondPressPos = new Vector2(t.position.x, t.position.y);
				currentSwipe = new Vector2(secondPressPos.x - firstPressPos.x, secondPressPos.y - firstPressPos.y);
				
				// With minSwipeLength 5, a drag of (3, 4) has length 5 and is still handled.
				if(currentSwipe.magnitude < minSwipeLength){
					return;
				}
				
				currentSwipe.Normalize();
				
				//Swipe Left
				if(currentSwipe.x < 0 && currentSwipe.y > -0.5f && currentSwipe.y < 0.5f){
					if(currentStage+1 <= maxStages-1 && changeStage == false)
					{
						currentStage++;
						// The new target is offset from the previous target rather than from the
						// current position.
						targetPosition.x = targetPosition.x-770;
						oldPosition = this.transform.localPosition;
						
						changeStage = true;
						gameControllerObject.GetComponent<gameController>().soundController.GetComponent<soundManager>().playSound(23);
						
						checkUnlockBtn();
					}
				}
				
				//Swipe Right
				if(currentSwipe.x > 0 && currentSwipe.y > -0.5f && currentSwipe.y < 0.5f){
					if(currentStage >= 1  && changeStage == false)
					{
						currentStage--;
						targetPosition.x = targetPosition.x+770;
						oldPosition = this.transform.localPosition;
						
						changeStage = true;
						gameControllerObject.GetComponent<gameController>().soundController.GetComponent<soundManager>().playSound(24);
						
						checkUnlockBtn();
					}
				}
			}
		}
		else
		{
			// The mouse branch repeats the touch logic, using button-down and button-up positions.
			if (Input.GetMouseButtonDown(0)){
				firstClickPos = new Vector2(Input.mousePosition.x,Input.mousePosition.y);
			}
			
			if (Input.GetMouseButtonUp(0)){
				secondClickPos = new Vector2(Input.mousePosition.x,Input.mousePosition.y);
				currentSwipe = new Vector2(secondClickPos.x - firstClickPos.x, secondClickPos.y - firstClickPos.y);
				
				if(currentSwipe.magnitude < minSwipeLength){
					return;
				}
								
				currentSwipe.Normalize();
				
				//Swipe Left
				if(currentSwipe.x < 0 && currentSwipe.y > -0.5f && currentSwipe.y < 0.5f){
					if(currentStage+1 <= maxStages-1 && changeStage == false)
					{
						currentStage++;
						targetPosition.x = targetPosition.x-770;
						oldPosition = this.transform.localPosition;
						
						changeStage = true;
						gameControllerObject.GetComponent<gameController>().soundController.GetComponent<soundManager>().playSound(23);
						
						checkUnlockBtn();
					}
				}
				
				//Swipe Right
				if(currentSwipe.x > 0 && currentSwipe.y > -0.5f && currentSwipe.y < 0.5f){
					if(currentStage >= 1  && changeStage == false)
					{
						currentStage--;
						targetPosition.x = targetPosition.x+770;
						oldPosition = this.transform.localPosition;
						
						changeStage = true;
						gameControllerObject.GetComponent<gameController>().soundController.GetComponent<soundManager>().playSound(24);
						
						checkUnlockBtn();
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Waits 0.1 s before checking; it runs only when started with StartCoroutine.
	/// </summary>
	public IEnumerator checkStartUnlockBtn() {
		yield return new WaitForSeconds(0.1f);
		checkUnlockBtn();
	}
	
	public void checkUnlockBtn() {
		
		int stageNmb = 0;
		
		// Clamps the index to 0..10 before reading stageUnlocked; for example, currentStage 12
		// reads index 10.
		if(currentStage <= 0){
			stageNmb = 0;
		} else if(currentStage >= 10){
			stageNmb = 10;
		} else {
			stageNmb = currentStage;
		}
		
		
		// A value of 1 means unlocked, so the button is hidden; any other value shows it.
		if(gameControllerObject.GetComponent<gameController>().stageUnlocked[stageNmb] == 1) {
			if(unlockBtnActive == true){
				unlockBtn.Play("hideBtn");
				unlockBtnActive = false;
			}		
		} else {
			if(unlockBtnActive == false){
				unlockBtn.Play("showBtn");
				unlockBtnActive = true;			
			}
		}
	}
	
	/// <summary>
	/// Sets an absolute target that Update then animates; nmb 2 gives x = -1540. nmb is used as
	/// given.
	/// </summary>
	public void gotoPage(int nmb){
		
		targetPosition.x = -770 * nmb;
		oldPosition = this.transform.localPosition;
		currentStage = nmb;
		changeStage = true;
		
		checkUnlockBtn();
		
	}
	
	/// <summary>
	/// Jumps to the saved stage with no animation, placing the page at x = -stage * 770.
	/// </summary>
	public void changeLevelPage(){
		currentStage = PlayerPrefs.GetInt("selected_stage");
	
		this.transform.localPosition = new Vector3(-currentStage*770, this.transform.localPosition.y, this.transform.localPosition.z);
	 	
		targetPosition = this.transform.localPosition;
		
		gameControllerObject.GetComponent<gameController>().loadStageCompletion(currentStage);
		changePageIcon();
		
		checkUnlockBtn();
	}
	
	/// <summary>
	/// Offsets from the current x, so a starting x of 0 with stage 2 ends at -1540. Setting
	/// targetPosition equal to the position means no slide follows.
	/// </summary>
	public void changePage(){
		
		// PlayerPrefs.GetInt returns 0 when the key is absent, so a first run shows stage 0.
		currentStage = PlayerPrefs.GetInt("selected_stage");
		
		this.transform.localPosition = new Vector3(this.transform.localPosition.x-currentStage*770, this.transform.localPosition.y, this.transform.localPosition.z);
	 	
		targetPosition = this.transform.localPosition;
		
		gameControllerObject.GetComponent<gameController>().loadStageCompletion(currentStage);
		changePageIcon();
		
		checkUnlockBtn();
	}
	
	public void changePageIcon() {
		// Passes the one-based stage number to "setUIstage".
		gameControllerObject.GetComponent<gameController>().iosController.SendMessage("setUIstage",currentStage+1);
		// The icon at the current index is white; all others are translucent black.
		for (var i = 0; i < pageIcons.Length; ++i) {
			if (i == currentStage) {
				pageIcons[i].color = Color.white;
			} else {
				pageIcons[i].color = new Color(0,0,0,0.25f);
			}
		}
	}
		
}
