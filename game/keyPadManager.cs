/*
 * Flips a set of door objects between active and inactive each time the pad is triggered, swaps
 * the pad sprite between two states and plays a door particle at each door. levelInfo calls
 * resetDoors from resetCheckpoints and resetLevelDoors to restore the starting layout. When
 * lastDoor is set, the pad's state also sets or clears lc.finishReady.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class keyPadManager : MonoBehaviour
{
	public GameObject[] targetDoors;
	/// <summary>
	/// Index 0 is shown while inactive and index 1 while active, so at least two sprites are
	/// needed.
	/// </summary>
	public Sprite[] padSprites;
	public bool doorsActive;
	public GameObject particleManager;
	public bool lastDoor;
	public levelInfo lc;
	/// <summary>
	/// Both branches flip every door. doorsActive only chooses which sprite is shown and whether
	/// finishReady is set or cleared, so triggering twice returns the doors to where they were.
	/// </summary>
	public virtual void triggerDoors()
	{
		if (!doorsActive)
		{
			for (int x = 0; x < Extensions.get_length(targetDoors); x++)
			{
				if (targetDoors[x].activeSelf)
					targetDoors[x].SetActive(false);
				else
					targetDoors[x].SetActive(true);
				((particleController)particleManager.GetComponent(typeof(particleController))).doorParticlePlay(((Transform)targetDoors[x].GetComponent(typeof(Transform))).position, (Transform)targetDoors[x].GetComponent(typeof(Transform)));
			}
			((SpriteRenderer)GetComponent(typeof(SpriteRenderer))).sprite = padSprites[1];
			doorsActive = true;
			// Only the pad marked lastDoor affects whether the level can be finished.
			if (lastDoor)
				lc.finishReady = true;
		}
		else
		{
			for (int x = 0; x < Extensions.get_length(targetDoors); x++)
			{
				if (targetDoors[x].activeSelf)
					targetDoors[x].SetActive(false);
				else
					targetDoors[x].SetActive(true);
				((particleController)particleManager.GetComponent(typeof(particleController))).doorParticlePlay(((Transform)targetDoors[x].GetComponent(typeof(Transform))).position, (Transform)targetDoors[x].GetComponent(typeof(Transform)));
			}
			((SpriteRenderer)GetComponent(typeof(SpriteRenderer))).sprite = padSprites[0];
			doorsActive = false;
			if (lastDoor)
				lc.finishReady = false;
		}
	}

	public virtual void resetDoors()
	{
		doorsActive = false;
		((SpriteRenderer)GetComponent(typeof(SpriteRenderer))).sprite = padSprites[0];
		// Doors named door_hidden are turned off and all others turned on, however many times the
		// pad was toggled.
		for (int x = 0; x < Extensions.get_length(targetDoors); x++)
			if (targetDoors[x].name == "door_hidden")
				targetDoors[x].SetActive(false);
			else
				targetDoors[x].SetActive(true);
	}

	public void Main()
	{
	}
}
