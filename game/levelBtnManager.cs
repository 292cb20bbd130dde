/*
 * Drives one level-select button. loadLevel reads the level's unlock flag, star count and best
 * time from PlayerPrefs. It then shows either the locked look or the level number, time and earned
 * stars. The keys are built from stage_nmb and level_nmb, so both must be set before loadLevel is
 * called.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Boo.Lang.Runtime;
using UnityScript.Lang;

[Serializable]
public class levelBtnManager : MonoBehaviour
{
	public Text level_text;
	public Text level_time;
	public int level_nmb;
	public int stage_nmb;
	public int level_stars;
	public Image[] starsImages;
	public Sprite[] btnSprites;
	public bool locked;
	public Image bgImage;
	public GameObject lockImage;
	public GameObject levelInfo;
	/// <summary>
	/// Buttons count as locked until loadLevel reads an unlock flag of 1.
	/// </summary>
	public levelBtnManager() => locked = true;
	public virtual void Start()
	{
	}

	public virtual void loadLevel()
	{
		int levelUnlocked = PlayerPrefs.GetInt(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("ss_stage", stage_nmb), "_level"), level_nmb), "_level_unlocked"));
		// Any other value keeps the button locked, including the 0 that GetInt returns for a
		// missing key.
		if (levelUnlocked == 1)
			locked = false;
		else
			locked = true;
		if (locked)
		{
			levelInfo.SetActive(false);
			lockImage.SetActive(true);
			bgImage.sprite = btnSprites[3];
		}
		else
		{
			level_stars = PlayerPrefs.GetInt(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("splt_stage_", stage_nmb), "_"), level_nmb), "_stars"));
			level_time.text = FormatTime(PlayerPrefs.GetFloat(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("splt_stage_", stage_nmb), "_"), level_nmb), "_time")));
			if (RuntimeServices.EqualityOperator(level_stars, string.Empty))
				level_stars = 0;
			levelInfo.SetActive(true);
			lockImage.SetActive(false);
			bgImage.sprite = btnSprites[2];
			level_text.text = RuntimeServices.op_Addition(string.Empty, level_nmb);
			// Fills the first level_stars images with btnSprites[1] and the rest with
			// btnSprites[0]. For example, 2 stars and 3 images gives filled, filled, empty.
			for (int y = 0; y < Extensions.get_length(starsImages); y++)
				if (y < level_stars)
					starsImages[y].sprite = btnSprites[1];
				else
					starsImages[y].sprite = btnSprites[0];
		}
	}

	/// <summary>
	/// Formats seconds as minutes:seconds:hundredths. For example, 75.5 floors to 75, giving 1
	/// minute and 15 seconds, and 7550 mod 100 gives 50, so the result is "01:15:50".
	/// </summary>
	public virtual string FormatTime(float time)
	{
		int iTime = (int)Mathf.Floor(time);
		int intMinutes = iTime / 60;
		int intSeconds = iTime % 60;
		float fraction = time * 100;
		fraction %= 100;
		return string.Format("{0:00}:{1:00}:{2:00}", intMinutes, intSeconds, (int)fraction);
	}

	public void Main()
	{
	}
}
