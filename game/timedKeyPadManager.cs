/*
 * Drives a keypad that toggles a group of doors and runs a visible countdown. The first
 * triggerDoors call flips every door's active state and starts a one-second tickTimer chain
 * through Invoke. A second press, or the count reaching zero, runs resetTimer, which stops the
 * clock and restores the doors by name. When lastDoor is set, lc.finishReady follows this pad's
 * state.
 */
using UnityEngine; 
using System.Collections;
using UnityEngine.UI;
using System;

[Serializable]
public class timedKeyPadManager : MonoBehaviour
{
	public GameObject[] targetDoors;
	public Sprite[] padSprites;
	/// <summary>
	/// True from the pad press until the doors are restored.
	/// </summary>
	public bool doorsActive;
	
	public GameObject particleManager;
	
	public int doorTimer = 10;
	public TextMesh timerText;
	public Animator timerTextAnim;
	
	public int currentTimer = 0;
	
	public GameObject soundController;
	public bool lastDoor;
	
	public levelInfo lc;
	
	/// <summary>
	/// Both branches flip every door; only the first starts the countdown, and the second cancels
	/// it.
	/// </summary>
	public void triggerDoors () {
		if(doorsActive == false){
			int i = 0;
			while (i<targetDoors.Length) {
				
				if(targetDoors[i].activeSelf == true)
					targetDoors[i].SetActive(false);
				else
					targetDoors[i].SetActive(true);
				
				particleManager.GetComponent<particleController>().doorParticlePlay(targetDoors[i].transform.position, targetDoors[i].transform);
				i++;
			}
		
				
			startTimer();	
			doorsActive = true;
			
			if(lastDoor == true){
				lc.finishReady = true;
			}
		}
		else {
			int i = 0;
			while (i<targetDoors.Length) {
				
				if(targetDoors[i].activeSelf == true)
					targetDoors[i].SetActive(false);
				else
					targetDoors[i].SetActive(true);
				
				particleManager.GetComponent<particleController>().doorParticlePlay(targetDoors[i].transform.position, targetDoors[i].transform);
				i++;
			}
			
			// StartCoroutine runs resetTimer up to its first yield before the next line, so it
			// still sees doorsActive as true.
			StartCoroutine(resetTimer());
			
			doorsActive = false;
			
			if(lastDoor == true){
				lc.finishReady = false;
			}
		}
	}
	
	public void startTimer () {
		currentTimer = doorTimer;
		timerText.text = "" + currentTimer;
		GetComponent<SpriteRenderer>().sprite = padSprites[1];
		
		timerTextAnim.Play("showText");
		
		// Scheduled by method name, so renaming tickTimer would break the timer.
		Invoke("tickTimer", 1.0f);
		
		soundController.GetComponent<soundManager>().startClock();
	}
	
	public IEnumerator resetTimer () {
		
		// Does nothing if the countdown is not running.
		if(doorsActive == true){
			particleManager.GetComponent<particleController>().timerParticlePlay(this.transform.position);
			
			timerText.text = "";
			
			soundController.GetComponent<soundManager>().stopClock();
			
			timerTextAnim.Play("hideText");
			
			CancelInvoke("tickTimer");
			resetTimedDoors();
		
			yield return new WaitForSeconds(0.5f); //wait
			// If the pad was pressed again during the 0.5 s wait, doorsActive is true again and
			// the active sprite stays.
			if(doorsActive == false){
				GetComponent<SpriteRenderer>().sprite = padSprites[0];
				
				if(lastDoor == true){
					lc.finishReady = false;
				}
			}
		
		}
	}
	
	public void disableTimers () {
		CancelInvoke("tickTimer");
		soundController.GetComponent<soundManager>().stopClock();
		
		timerText.text = "";
		
	}
	
	public void tickTimer() {
	 	// With doorTimer 10, the display counts 10 down to 1, and the reset happens about 10
	 	// seconds after the press.
	 	currentTimer--;
		
		if(currentTimer <= 0){
			CancelInvoke("tickTimer");
			StartCoroutine(resetTimer());
			
			soundController.GetComponent<soundManager>().playSound(7);
		} else {
		
		timerText.text = "" + currentTimer;
	 	
		Invoke("tickTimer", 1.0f);
	 	
		}
	}
	
	
	public void resetTimedDoors() {
		doorsActive = false;
		timerText.text = "";
		
		int i = 0;
		while (i<targetDoors.Length) {
			// Doors named "door_hidden" are restored to inactive; all other doors are restored to
			// active.
			if(targetDoors[i].name == "door_hidden"){
				targetDoors[i].SetActive(false);
			} else {
				targetDoors[i].SetActive(true);
			}
			particleManager.GetComponent<particleController>().doorParticlePlay(targetDoors[i].transform.position, targetDoors[i].transform);
			i++;
		}
	}
	
	/// <summary>
	/// Resets at once with no wait, also stopping the clock and restoring the idle sprite.
	/// </summary>
	public void resetDoors() {
		doorsActive = false;
		disableTimers();
		GetComponent<SpriteRenderer>().sprite = padSprites[0];
		
		int i = 0;
		while (i<targetDoors.Length) {
			if(targetDoors[i].name == "door_hidden"){
				targetDoors[i].SetActive(false);
			} else {
				targetDoors[i].SetActive(true);
			}
			particleManager.GetComponent<particleController>().doorParticlePlay(targetDoors[i].transform.position, targetDoors[i].transform);
			i++;
		}
	}

}
