/*
 * Holds one level's layout and resets its interactive pieces: checkpoint sprites, key pads, timed
 * and moving key pads, guns, the ghost and the animated objects. resetCheckpoints and
 * resetLevelDoors both walk every array and reset each piece, then call resetGhost and
 * resetObjectAnimations. Those two share resetCount, so the ghost and animations start moving only
 * from the second reset after killObjects. Key pads read and write finishReady. Moving key pads
 * check and set timerActive, so none can start or stop while a countdown or reversal holds it.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class levelInfo : MonoBehaviour
{
	public int levelStage;
	public int levelNumber;
	public Transform playerStartPosition;
	public int[] timers;
	public SpriteRenderer[] checkPoints;
	public Sprite[] checkPointSprites;
	public GameObject[] keyPads;
	public GameObject[] timedKeyPads;
	public GameObject[] gunArray;
	public GameObject[] gun4Array;
	public GameObject[] movingKeypads;
	public Animation[] objectAnimations;
	/// <summary>
	/// Zeroed by killObjects and raised by resetGhost. resetObjectAnimations drops it back to 1
	/// once it reaches 2.
	/// </summary>
	public int resetCount;
	public GameObject ghostObj;
	public Animation ghostObject;
	public ParticleSystem ghostParticle;
	public bool timerActive;
	public bool moverReversed;
	public bool lastLevel;
	public bool checkPointPassed;
	public bool finishReady;
	public levelInfo()
	{
		levelStage = 1;
		levelNumber = 1;
	}

	/// <summary>
	/// Unlike resetLevelDoors, this restarts timed key pads through resetDoors rather than the
	/// resetTimer coroutine, and it leaves finishReady unchanged.
	/// </summary>
	public virtual void resetCheckpoints()
	{
		int x = 0;
		for (; x < Extensions.get_length(checkPoints); x++)
			checkPoints[x].sprite = checkPointSprites[0];
		x = 0;
		for (; x < Extensions.get_length(keyPads); x++)
			((keyPadManager)keyPads[x].GetComponent(typeof(keyPadManager))).resetDoors();
		x = 0;
		for (; x < Extensions.get_length(timedKeyPads); x++)
			((timedKeyPadManager)timedKeyPads[x].GetComponent(typeof(timedKeyPadManager))).resetDoors();
		x = 0;
		for (; x < Extensions.get_length(movingKeypads); x++)
			((moverKeyPad)movingKeypads[x].GetComponent(typeof(moverKeyPad))).resetObject();
		x = 0;
		for (; x < Extensions.get_length(gunArray); x++)
			((fireGun)gunArray[x].GetComponent(typeof(fireGun))).resetBullets();
		x = 0;
		for (; x < Extensions.get_length(gun4Array); x++)
			((fireGun4)gun4Array[x].GetComponent(typeof(fireGun4))).resetBullets();
		// resetGhost must run first, because it raises resetCount, which resetObjectAnimations
		// then reads and lowers.
		resetGhost();
		resetObjectAnimations();
	}

	public virtual void resetCheckPointSprites()
	{
		// A level with no key pads of either kind can be finished at once; otherwise a lastDoor
		// pad has to set finishReady.
		if (Extensions.get_length(keyPads) <= 0 && Extensions.get_length(timedKeyPads) <= 0)
			finishReady = true;
		else
			finishReady = false;
		checkPointPassed = false;
		for (int x = 0; x < Extensions.get_length(checkPoints); x++)
			checkPoints[x].sprite = checkPointSprites[0];
	}

	/// <summary>
	/// The moving pads' disableTimers is a coroutine, so it only runs through StartCoroutine; it
	/// waits 0.2 seconds before cancelling.
	/// </summary>
	public virtual void killTimers()
	{
		int x;
		if (timedKeyPads.Length >= 1)
		{
			x = 0;
			for (; x < Extensions.get_length(timedKeyPads); x++)
				((timedKeyPadManager)timedKeyPads[x].GetComponent(typeof(timedKeyPadManager))).disableTimers();
		}
		if (movingKeypads.Length >= 1)
		{
			x = 0;
			for (; x < Extensions.get_length(movingKeypads); x++)
				StartCoroutine_Auto(((moverKeyPad)movingKeypads[x].GetComponent(typeof(moverKeyPad))).disableTimers());
		}
	}

	public virtual void killObjects()
	{
		int x = 0;
		for (; x < Extensions.get_length(gunArray); x++)
			((fireGun)gunArray[x].GetComponent(typeof(fireGun))).killBullets();
		x = 0;
		for (; x < Extensions.get_length(gun4Array); x++)
			((fireGun4)gun4Array[x].GetComponent(typeof(fireGun4))).killBullets();
		if (ghostObject != null)
		{
			ghostParticle.Clear();
			ghostParticle.Stop();
			ghostObject.Stop();
		}
		// With resetCount at 0, the next reset leaves the ghost hidden and the animations frozen.
		resetCount = 0;
	}

	/// <summary>
	/// Trace after killObjects: the first reset makes resetCount 1 and parks the ghost on "hidden"
	/// at speed 0. The second makes it 2 and plays "Go" from time 0 at speed 1.
	/// resetObjectAnimations then sets the count back to 1, so every later reset reaches 2 again
	/// and replays "Go".
	/// </summary>
	public virtual void resetGhost()
	{
		resetCount++;
		if (resetCount >= 2)
		{
			if (ghostObject != null)
			{
				ghostObject.Stop();
				ghostParticle.Clear();
				ghostParticle.Stop();
				ghostObject["Go"].speed = 1;
				ghostObject["Go"].time = 0;
				ghostObject.Play("Go");
				ghostParticle.Play();
			}
		}
		else if (ghostObject != null)
		{
			ghostObject["hidden"].speed = 0;
			ghostObject["hidden"].time = 0;
			ghostObject.Play("hidden");
		}
	}

	public virtual void resetObjectAnimations()
	{
		// Speed 1 from time 0 restarts each "move" clip. The else branch plays at speed 0, which
		// holds each clip on its first frame.
		if (resetCount >= 2)
		{
			for (int x = 0; x < Extensions.get_length(objectAnimations); x++)
			{
				objectAnimations[x]["move"].speed = 1;
				objectAnimations[x]["move"].time = 0;
				objectAnimations[x].Play("move");
			}
			resetCount = 1;
		}
		else
		{
			for (int y = 0; y < Extensions.get_length(objectAnimations); y++)
			{
				objectAnimations[y]["move"].speed = 0;
				objectAnimations[y]["move"].time = 0;
				objectAnimations[y].Play("move");
			}
		}
	}

	public virtual void resetLevelDoors()
	{
		// Same rule as resetCheckPointSprites: with no key pads of either kind, the level can be
		// finished straight away.
		if (Extensions.get_length(keyPads) <= 0 && Extensions.get_length(timedKeyPads) <= 0)
			finishReady = true;
		else
			finishReady = false;
		int x = 0;
		for (; x < Extensions.get_length(keyPads); x++)
			((keyPadManager)keyPads[x].GetComponent(typeof(keyPadManager))).resetDoors();
		x = 0;
		for (; x < Extensions.get_length(timedKeyPads); x++)
			StartCoroutine_Auto(((timedKeyPadManager)timedKeyPads[x].GetComponent(typeof(timedKeyPadManager))).resetTimer());
		x = 0;
		for (; x < Extensions.get_length(movingKeypads); x++)
			((moverKeyPad)movingKeypads[x].GetComponent(typeof(moverKeyPad))).resetObject();
		x = 0;
		for (; x < Extensions.get_length(gunArray); x++)
			((fireGun)gunArray[x].GetComponent(typeof(fireGun))).resetBullets();
		x = 0;
		for (; x < Extensions.get_length(gun4Array); x++)
			((fireGun4)gun4Array[x].GetComponent(typeof(fireGun4))).resetBullets();
		resetGhost();
		resetObjectAnimations();
	}

	public virtual void resetGuns()
	{
		int x = 0;
		for (; x < Extensions.get_length(gunArray); x++)
			((fireGun)gunArray[x].GetComponent(typeof(fireGun))).resetBullets();
		x = 0;
		for (; x < Extensions.get_length(gun4Array); x++)
			((fireGun4)gun4Array[x].GetComponent(typeof(fireGun4))).resetBullets();
	}

	/// <summary>
	/// Lights only the checkpoint at index cp_nmb. An index outside the array leaves all of them
	/// unlit but still sets checkPointPassed.
	/// </summary>
	public virtual void changeCheckPoint(int cp_nmb)
	{
		for (int x = 0; x < Extensions.get_length(checkPoints); x++)
			if (x == cp_nmb)
				checkPoints[x].sprite = checkPointSprites[1];
			else
				checkPoints[x].sprite = checkPointSprites[0];
		checkPointPassed = true;
	}

	public void Main()
	{
	}
}
