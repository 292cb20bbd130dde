/*
 * Plays sound effects by index through short-lived AudioSources and runs two looping sources whose
 * play state follows a count of active users. playSound and the start methods do nothing unless
 * uiManager.audioEnabled is "on"; the stop methods run regardless and clamp their counts at zero.
 */
using UnityEngine;
using UnityEngine.SceneManagement;


[System.Serializable]
public class soundManager : MonoBehaviour {

	public AudioClip[] audioLib;

	public AudioSource MusicAudioSource;

    public AudioClip newSfxClip;

    public bool bounceCooldown;

    public AudioSource clockLoop;
    public AudioSource boulderLoop;
    public GameObject shakeController;

    /// <summary>
    /// Counts of active clock and boulder users; each loop stops only when its count falls to 0.
    /// </summary>
    public int timersActive;
    public int bouldersActive;


    public void onAwake()
    {
    }

    public void playMusic()
    {
		MusicAudioSource.Play();
    }

    public void stopMusic()
    {
		MusicAudioSource.Stop();
    }

    //sound triggers
    public void playSound(int soundclip)
    {
		// Some indices pick a random variant: 0 plays one of clips 0-3 and 1 plays clip 5 or 6,
		// because integer Random.Range excludes its upper bound. Other indices play that clip
		// directly.
		if (uiManager.audioEnabled == "on") {
			if (soundclip == 0) {
				soundclip = Random.Range (0, 4);
				newSfxClip = audioLib [soundclip];
				PlayClipAt (newSfxClip, "dead");
			} else if (soundclip == 1) {
				soundclip = Random.Range (5, 7);
				newSfxClip = audioLib [soundclip];
				PlayClipAt (newSfxClip, "checkpoint");
			} else if (soundclip == 2) {
				soundclip = 10;
				newSfxClip = audioLib [soundclip];
				PlayClipAt (newSfxClip, "menu");
			} else if (soundclip == 3) {
				soundclip = Random.Range (16, 18);
				newSfxClip = audioLib [soundclip];
				PlayClipAt (newSfxClip, "score");
			} else if (soundclip == 23 || soundclip == 24) {
				newSfxClip = audioLib [soundclip];
				PlayClipAt (newSfxClip, "whoosh");
			} else {
				newSfxClip = audioLib [soundclip];
				PlayClipAt (newSfxClip, "audio");
			}
		}

    }


    public void startClock()
    {
        if (uiManager.audioEnabled == "on")
        {
            // Play restarts the loop if it is already playing.
            clockLoop.Play();
            timersActive++;
        }
    }

    public void stopClock()
    {
        // Decrements even when startClock was skipped with audio off, hence the clamp back to 0.
        timersActive -= 1;
        if (timersActive <= 0)
        {
            clockLoop.Stop();
            timersActive = 0;
        }
    }

    public void startBoulder()
    {
        if (uiManager.audioEnabled == "on")
        {
            boulderLoop.Play();
            bouldersActive++;
        }
    }

    /// <summary>
    /// With two boulders active, the first stop leaves 1 and the loop keeps running; the second
    /// stops it, plays clip 18 and shakes the camera.
    /// </summary>
    public void stopBoulder()
    {
        bouldersActive -= 1;
        if (bouldersActive <= 0)
        {
            boulderLoop.Stop();
            playSound(18);
            shakeController.GetComponent<RandomShake>().shakeCam();
            bouldersActive = 0;
        }
    }

    /// <summary>
    /// Same counting as stopBoulder, but without the closing sound and camera shake.
    /// </summary>
    public void resetBoulder()
    {
        bouldersActive -= 1;
        if (bouldersActive <= 0)
        {
            boulderLoop.Stop();
            bouldersActive = 0;
        }
    }

    public void removeCooldown()
    {
        bounceCooldown = false;
    }

	AudioSource PlayClipAt(AudioClip clip, string sname){
		// Each sound gets its own GameObject at the origin, destroyed once the clip's length has
		// passed, so overlapping sounds don't cut each other off.
		GameObject tempGO = new GameObject("TempAudio"); // create the temp object
		tempGO.transform.position = Vector3.zero;
		AudioSource aSource = (AudioSource)tempGO.AddComponent(typeof(AudioSource)); // add an audio source
		aSource.clip = clip;

		if(sname == "whoosh")
				aSource.volume = 0.35f;
			
		aSource.Play(); // start the sound
		Destroy(tempGO, clip.length); // destroy object after clip duration
		return aSource; // return the AudioSource reference
	}
}
