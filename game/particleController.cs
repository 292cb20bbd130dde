/*
 * Plays particle effects at requested positions. Crash and finish each use a single object that is
 * cleared and replayed. The other effects come from pooled arrays used in turn, each with its own
 * index that advances after every play and wraps to 0 at the array's end, so rapid calls reuse the
 * oldest instance. bulletParticlePlay also asks the shake controller for a small shake.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class particleController : MonoBehaviour
{
	public GameObject crashParticle;
	public GameObject[] doorParticles;
	public GameObject[] crashDoorParticles;
	public GameObject[] portalParticles;
	public GameObject[] bulletParticles;
	public GameObject[] timerParticles;
	/// <summary>
	/// Next slot to use in crashDoorParticles.
	/// </summary>
	public int expl_particleIndex;
	/// <summary>
	/// Next slot to use in doorParticles.
	/// </summary>
	public int block_particleIndex;
	public GameObject targetParticle;
	public GameObject shakeController;
	/// <summary>
	/// Next slots in portalParticles, bulletParticles and timerParticles, in that order for these
	/// three fields.
	/// </summary>
	public int pp_index;
	public int bp_index;
	public int tm_index;
	public virtual void crashParticlePlay(Vector3 newPosition)
	{
		crashParticle.SetActive(true);
		((ParticleSystem)crashParticle.GetComponent(typeof(ParticleSystem))).Clear();
		((Transform)crashParticle.GetComponent(typeof(Transform))).position = newPosition;
		((ParticleSystem)crashParticle.GetComponent(typeof(ParticleSystem))).Play();
	}

	public virtual void finishParticlePlay(Vector3 newPosition)
	{
		targetParticle.SetActive(true);
		((Transform)targetParticle.GetComponent(typeof(Transform))).position = newPosition;
		((ParticleSystem)targetParticle.GetComponent(typeof(ParticleSystem))).Clear();
		((ParticleSystem)targetParticle.GetComponent(typeof(ParticleSystem))).Play();
	}

	/// <summary>
	/// Unlike the other pools, this one neither activates nor clears the pooled object before
	/// playing it.
	/// </summary>
	public virtual void timerParticlePlay(Vector3 newPosition)
	{
		((Transform)timerParticles[tm_index].GetComponent(typeof(Transform))).position = newPosition;
		((ParticleSystem)timerParticles[tm_index].GetComponent(typeof(ParticleSystem))).Play();
		tm_index++;
		// For example, with 3 timer particles, successive calls use slots 0, 1, 2, 0 and so on.
		if (tm_index >= timerParticles.Length)
			tm_index = 0;
	}

	public virtual void crashDoorParticlePlay(Vector3 newPosition)
	{
		crashDoorParticles[expl_particleIndex].SetActive(true);
		((Transform)crashDoorParticles[expl_particleIndex].GetComponent(typeof(Transform))).position = newPosition;
		((ParticleSystem)crashDoorParticles[expl_particleIndex].GetComponent(typeof(ParticleSystem))).Clear();
		((ParticleSystem)crashDoorParticles[expl_particleIndex].GetComponent(typeof(ParticleSystem))).Play();
		expl_particleIndex++;
		if (expl_particleIndex >= crashDoorParticles.Length)
			expl_particleIndex = 0;
	}

	public virtual void portalParticlePlay(Vector3 newPosition)
	{
		portalParticles[pp_index].SetActive(true);
		((Transform)portalParticles[pp_index].GetComponent(typeof(Transform))).position = newPosition;
		((ParticleSystem)portalParticles[pp_index].GetComponent(typeof(ParticleSystem))).Play();
		pp_index++;
		if (pp_index >= portalParticles.Length)
			pp_index = 0;
	}

	public virtual void bulletParticlePlay(Vector3 newPosition)
	{
		bulletParticles[bp_index].SetActive(true);
		((Transform)bulletParticles[bp_index].GetComponent(typeof(Transform))).position = newPosition;
		((ParticleSystem)bulletParticles[bp_index].GetComponent(typeof(ParticleSystem))).Play();
		bp_index++;
		if (bp_index >= bulletParticles.Length)
			bp_index = 0;
		((RandomShake)shakeController.GetComponent(typeof(RandomShake))).shakeSmall();
	}

	/// <summary>
	/// Copies the door's rotation as well as its position, so the effect lines up with that door.
	/// </summary>
	public virtual void doorParticlePlay(Vector3 newPosition, Transform newRotation)
	{
		doorParticles[block_particleIndex].SetActive(true);
		((Transform)doorParticles[block_particleIndex].GetComponent(typeof(Transform))).position = newPosition;
		((Transform)doorParticles[block_particleIndex].GetComponent(typeof(Transform))).rotation = newRotation.rotation;
		((ParticleSystem)doorParticles[block_particleIndex].GetComponent(typeof(ParticleSystem))).Play();
		block_particleIndex++;
		if (block_particleIndex >= doorParticles.Length)
			block_particleIndex = 0;
	}

	public void Main()
	{
	}
}
