/*
 * When this object collides with anything tagged "finish", it stops and clears its own particle
 * system, plays the crash effect at the player's position, resets the player and plays sound index
 * 18.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class ghostController : MonoBehaviour
{
	public GameObject playerObject;
	public GameObject particleManager;
	public GameObject soundController;
	public void Start()
	{
	}

	public void Update()
	{
	}

	public virtual void OnCollisionEnter(Collision col)
	{
		// Collisions with any other tag are ignored, and the tag comparison is case-sensitive.
		if (col.gameObject.tag == "finish")
		{
			((ParticleSystem)GetComponent(typeof(ParticleSystem))).Stop();
			((ParticleSystem)GetComponent(typeof(ParticleSystem))).Clear();
			((particleController)particleManager.GetComponent(typeof(particleController))).crashParticlePlay(((Transform)playerObject.GetComponent(typeof(Transform))).position);
			((playerController)playerObject.GetComponent(typeof(playerController))).resetPlayer();
			((soundManager)soundController.GetComponent(typeof(soundManager))).playSound(18);
		}
	}

	public void Main()
	{
	}
}
