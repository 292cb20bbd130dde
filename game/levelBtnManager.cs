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
	public levelBtnManager() => locked = true;
	public virtual void Start()
	{
	}

	public virtual void loadLevel()
	{
		bool z = true;
		int x = PlayerPrefs.GetInt(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("ss_stage", (object)stage_nmb), "_level"), (object)level_nmb), "_level_unlocked"));
		if (x == 1)
			locked = false;
		else
			locked = true;
		if (locked == z)
		{
			levelInfo.SetActive(false);
			lockImage.SetActive(true);
			bgImage.sprite = btnSprites[3];
		}
		else
		{
			level_stars = PlayerPrefs.GetInt(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("splt_stage_", (object)stage_nmb), "_"), (object)level_nmb), "_stars"));
			level_time.text = FormatTime(PlayerPrefs.GetFloat(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("splt_stage_", (object)stage_nmb), "_"), (object)level_nmb), "_time")));
			if (RuntimeServices.EqualityOperator(level_stars, string.Empty))
				level_stars = 0;
			levelInfo.SetActive(true);
			lockImage.SetActive(false);
			bgImage.sprite = btnSprites[2];
			level_text.text = RuntimeServices.op_Addition(string.Empty, (object)level_nmb);
			for (int y = 0; y < Extensions.get_length(starsImages); y++)
				if (y < level_stars)
					starsImages[y].sprite = btnSprites[1];
				else
					starsImages[y].sprite = btnSprites[0];
		}
	}

	public virtual string FormatTime(float time)
	{
		int x = (int)Mathf.Floor(time);
		int y = x / 60;
		int z = x % 60;
		float @as = time * 100;
		@as %= 100;
		return string.Format("{0:00}:{1:00}:{2:00}", (object)y, (object)z, (object)(int)@as);
	}

	public void Main()
	{
	}
}
