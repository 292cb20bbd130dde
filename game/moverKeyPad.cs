/*
 * Moves an object in one of three ways: a "move" animation, a continuous spin (rotator) or a clip
 * that pauses and resumes (stopper). After a move it runs a countdown and then undoes the move.
 * startAnimation begins the motion; stopAnimation halts it, sets the shared levelInfo.timerActive
 * and calls startTimer. tickTimer re-invokes itself each second until the count runs out, then
 * starts reverseAnimation, which plays the clip back or resumes it and clears timerActive after
 * moveTime seconds. resetObject and disableTimers, called from levelInfo, cancel the countdown,
 * and the parent's timerActive and moverReversed flags decide which calls take effect.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Boo.Lang.Runtime;
using UnityScript.Lang;

[Serializable]
public class moverKeyPad : MonoBehaviour
{
	public Sprite[] padSprites;
	public bool timerActive;
	public GameObject particleManager;
	/// <summary>
	/// Countdown length in whole seconds; tickTimer lowers it by one each second.
	/// </summary>
	public int doorTimer;
	public TextMesh timerText;
	public Animator timerTextAnim;
	public int currentTimer;
	public Animation moveAnimation;
	/// <summary>
	/// Clip position captured when motion stops. reverseAnimation uses it both as the start time
	/// and as the number of seconds to wait.
	/// </summary>
	public float moveTime;
	public float reverseSpeed;
	public GameObject parentTimer;
	public bool stopper;
	public bool rotator;
	public Transform rotationObject;
	public bool reverseRotation;
	public bool rotateObject;
	public float rotationTimer;
	public float rotValue;
	public float rotSpeed;
	public float reverseRotateSpeed;
	public GameObject soundController;
	public bool gameActive;
	public moverKeyPad()
	{
		doorTimer = 10;
		reverseSpeed = 1;
		rotSpeed = 0.05f;
		reverseRotateSpeed = 2;
	}

	/// <summary>
	/// rotValue grows by rotSpeed per frame, not per second. For example, 0.05 at 60 frames per
	/// second is 3 degrees per second.
	/// </summary>
	public virtual void Update()
	{
		if (rotateObject)
		{
			rotationObject.rotation = Quaternion.Euler(new Vector3(0, 180, rotValue));
			rotValue += rotSpeed;
		}
		if (reverseRotation)
		{
			// rotationTimer reaches 1 after reverseRotateSpeed seconds (2 by default). Until then
			// each frame lerps toward the rest pose, and at that point the else branch snaps
			// exactly to it and releases timerActive.
			rotationTimer += Time.deltaTime / reverseRotateSpeed;
			if (!(rotationTimer > 1))
				rotationObject.rotation = Quaternion.Lerp(rotationObject.rotation, Quaternion.Euler(new Vector3(0, 180, 0)), rotationTimer);
			else
			{
				rotationObject.rotation = Quaternion.Euler(new Vector3(0, 180, 0));
				rotationTimer = 0;
				rotValue = 0;
				((levelInfo)parentTimer.GetComponent(typeof(levelInfo))).timerActive = false;
				reverseRotation = false;
				((soundManager)soundController.GetComponent(typeof(soundManager))).stopBoulder();
			}
		}
	}

	public virtual void startAnimation()
	{
		// Ignored while timerActive is held by a countdown or a rotator's reversal.
		if (!((levelInfo)parentTimer.GetComponent(typeof(levelInfo))).timerActive)
		{
			if (rotator)
			{
				reverseRotation = false;
				rotationTimer = 0;
				rotValue = 0;
				rotateObject = true;
			}
			else if (stopper)
			{
				// A stopper records its clip position and halts the clip. A time of 0 becomes the
				// full clip length, so the later wait in reverseAnimation is never zero.
				moveTime = moveAnimation["move"].time;
				if (!(moveTime > 0))
					moveTime = moveAnimation["move"].length;
				moveAnimation.Stop();
			}
			else
			{
				moveAnimation["move"].speed = 1;
				moveAnimation["move"].time = 0;
				moveAnimation.Play("move");
			}
			((soundManager)soundController.GetComponent(typeof(soundManager))).startBoulder();
			((particleController)particleManager.GetComponent(typeof(particleController))).timerParticlePlay(((Transform)GetComponent(typeof(Transform))).position);
			((levelInfo)parentTimer.GetComponent(typeof(levelInfo))).moverReversed = false;
		}
	}

	public virtual void stopAnimation()
	{
		// Once a reverse has run, stopping is blocked until startAnimation clears moverReversed.
		if (!((levelInfo)parentTimer.GetComponent(typeof(levelInfo))).timerActive && !((levelInfo)parentTimer.GetComponent(typeof(levelInfo))).moverReversed)
		{
			if (rotator)
				rotateObject = false;
			else if (!stopper)
			{
				// For example, a clip stopped at 2.5 seconds with reverseSpeed 1 plays backward
				// from 2.5 and reaches 0 just as the 2.5-second wait ends.
				moveTime = moveAnimation["move"].time;
				((particleController)particleManager.GetComponent(typeof(particleController))).timerParticlePlay(((Transform)GetComponent(typeof(Transform))).position);
				if (!(moveTime > 0))
					moveTime = moveAnimation["move"].length;
				moveAnimation.Stop();
			}
			((levelInfo)parentTimer.GetComponent(typeof(levelInfo))).timerActive = true;
			startTimer();
		}
	}

	public virtual IEnumerator reverseAnimation()
	{
		if (rotator)
			reverseRotation = true;
		else if (stopper)
		{
			moveAnimation["move"].speed = 1;
			moveAnimation["move"].time = moveTime;
			moveAnimation.Play("move");
		}
		else
		{
			moveAnimation["move"].speed = -reverseSpeed;
			moveAnimation["move"].time = moveTime;
			moveAnimation.Play("move");
		}
		((soundManager)soundController.GetComponent(typeof(soundManager))).startBoulder();
		((soundManager)soundController.GetComponent(typeof(soundManager))).stopClock();
		timerText.text = string.Empty;
		timerTextAnim.Play("hideText");
		// Stops any pending tick so the countdown cannot fire again during the reverse.
		CancelInvoke("tickTimer");
		((levelInfo)parentTimer.GetComponent(typeof(levelInfo))).moverReversed = true;
		yield return new WaitForSeconds(moveTime);
		// resetObject and disableTimers clear gameActive, so a reset during the wait skips these
		// closing effects and leaves timerActive as the reset set it.
		if (gameActive)
		{
			((SpriteRenderer)GetComponent(typeof(SpriteRenderer))).sprite = padSprites[0];
			((particleController)particleManager.GetComponent(typeof(particleController))).timerParticlePlay(((Transform)GetComponent(typeof(Transform))).position);
			((soundManager)soundController.GetComponent(typeof(soundManager))).playSound(7);
			((soundManager)soundController.GetComponent(typeof(soundManager))).stopBoulder();
			((levelInfo)parentTimer.GetComponent(typeof(levelInfo))).timerActive = false;
		}
	}

	public virtual void startTimer()
	{
		gameActive = true;
		currentTimer = doorTimer;
		timerText.text = RuntimeServices.op_Addition(string.Empty, currentTimer);
		((SpriteRenderer)GetComponent(typeof(SpriteRenderer))).sprite = padSprites[1];
		timerTextAnim.Play("showText");
		// The tick is scheduled by method name, so this call and every CancelInvoke depend on the
		// string "tickTimer".
		Invoke("tickTimer", 1);
		((soundManager)soundController.GetComponent(typeof(soundManager))).startClock();
		((soundManager)soundController.GetComponent(typeof(soundManager))).stopBoulder();
	}

	public virtual void resetObject()
	{
		CancelInvoke("tickTimer");
		gameActive = false;
		((soundManager)soundController.GetComponent(typeof(soundManager))).stopClock();
		timerTextAnim.Play("hideText");
		timerText.text = string.Empty;
		((soundManager)soundController.GetComponent(typeof(soundManager))).resetBoulder();
		if (rotator)
		{
			reverseRotation = false;
			rotationObject.rotation = Quaternion.Euler(new Vector3(0, 180, 0));
			rotationTimer = 0;
			rotValue = 0;
		}
		else
		{
			// Speed 0 at time 0 holds the clip on its first frame.
			moveAnimation["move"].speed = 0;
			moveAnimation["move"].time = 0;
			moveAnimation.Play("move");
		}
		((levelInfo)parentTimer.GetComponent(typeof(levelInfo))).timerActive = false;
		((SpriteRenderer)GetComponent(typeof(SpriteRenderer))).sprite = padSprites[0];
	}

	public virtual void tickTimer()
	{
		// With doorTimer 10, the text shows 10 and then 9 down to 1, one second apart. The tick
		// that reaches 0 starts the reverse without ever showing 0.
		currentTimer--;
		if (currentTimer <= 0)
		{
			CancelInvoke("tickTimer");
			StartCoroutine_Auto(reverseAnimation());
		}
		else
		{
			timerText.text = RuntimeServices.op_Addition(string.Empty, currentTimer);
			Invoke("tickTimer", 1);
		}
	}

	public virtual IEnumerator disableTimers()
	{
		yield return new WaitForSeconds(0.2f);
		CancelInvoke("tickTimer");
		gameActive = false;
		((soundManager)soundController.GetComponent(typeof(soundManager))).stopClock();
		// A rotator has no move clip to stop here.
		if (!rotator)
			moveAnimation.Stop();
		timerText.text = string.Empty;
	}

	public void Main()
	{
	}
}
