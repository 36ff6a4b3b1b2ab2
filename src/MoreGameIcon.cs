/*
 * Cycles a bottom promotion icon on a 5-second check: the shared index advances once 45 seconds
 * have passed since the stored timestamp, or on a tap, and wraps around the loaded sprite list.
 * The timestamp is kept in PlayerPrefs and reset on start, on each advance and on a tap. A red
 * marker shows for entries whose per-link tap count is zero. OnShowAD runs after each refresh
 * until the scene state changes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MoreGameIcon : MonoBehaviour
{
	/// <summary>
	/// Static, so all icons share the position and it is kept across scenes.
	/// </summary>
	static int index = 0;

	public Image adImage;
	public Image maskImage;
	public Image redImage;

	public static Action OnShowAD;
	
	public void Start()
	{
		ManagerSceneState.Instance.OnChangeStateEnd += () =>
		{
			OnShowAD = null;
		};
		
		// Resetting the timestamp makes the first change come 45 s after this icon starts.
		PlayerPrefs.SetInt("MoreGameBottomADDay"  , DateTime.Now.DayOfYear);
		PlayerPrefs.SetInt("MoreGameBottomADHour" , DateTime.Now.Hour     );
		PlayerPrefs.SetInt("MoreGameBottomADMin"  , DateTime.Now.Minute   );
		PlayerPrefs.SetInt("MoreGameBottomADSec"  , DateTime.Now.Second   );

		InvokeRepeating("ShowAD", 0, 5);
	}
	
	void ShowAD()
	{
		// The images stay hidden until the icon list has loaded, and the sprite is not changed
		// while it is hidden.
		adImage.enabled = Scene01Main.isLoadMoreGameOnBottomIconSuccess;
		maskImage.enabled = Scene01Main.isLoadMoreGameOnBottomIconSuccess;
		redImage.enabled = Scene01Main.isLoadMoreGameOnBottomIconSuccess;
		
		if (Scene01Main.isLoadMoreGameOnBottomIconSuccess)
		{
			// Elapsed seconds are built from day of year, hour, minute and second. For example,
			// 10:00:30 against a stored 9:59:50 on the same day gives 3600 - 60*59 + (0 - 50)... =
			// 40. Crossing a year boundary makes the day term negative, which also moves on.
			int timePassed = (DateTime.Now.DayOfYear - PlayerPrefs.GetInt("MoreGameBottomADDay")) * 3600 * 24 +
			                 (DateTime.Now.Hour      - PlayerPrefs.GetInt("MoreGameBottomADHour"))        * 3600 +
			                 (DateTime.Now.Minute    - PlayerPrefs.GetInt("MoreGameBottomADMin"))         * 60 +
			                 (DateTime.Now.Second    - PlayerPrefs.GetInt("MoreGameBottomADSec"));

			// A negative value, such as after the clock is set back, also counts as elapsed, so
			// the icon cannot get stuck.
			if (timePassed >= 45 || timePassed < 0)
			{
				PlayerPrefs.SetInt("MoreGameBottomADDay"  , DateTime.Now.DayOfYear);
				PlayerPrefs.SetInt("MoreGameBottomADHour" , DateTime.Now.Hour     );
				PlayerPrefs.SetInt("MoreGameBottomADMin"  , DateTime.Now.Minute   );
				PlayerPrefs.SetInt("MoreGameBottomADSec"  , DateTime.Now.Second   );
				
				index++;
			}
			
			// The wrap check runs on every tick, so the index stays valid even if the list has
			// become shorter.
			if (index >= Scene01Main.moreGameOnBottomIconSprite.Count)
				index = 0;

			adImage.sprite = Scene01Main.moreGameOnBottomIconSprite[index];
			// The link string doubles as a PlayerPrefs key that counts taps; zero means the link
			// was never tapped, so the red marker shows.
			redImage.gameObject.SetActive(PlayerPrefs.GetInt(Scene01Main.moreGameOnBottomDownloadPath[index]) == 0);
		}

		if (OnShowAD != null)
			OnShowAD();
	}
	
	public void ButtonAD()
	{
		ManagerAudio.Instance.PlaySound(SoundName.ButtonClick);
		
		PlayerPrefs.SetInt("MoreGameBottomADDay"  , DateTime.Now.DayOfYear);
		PlayerPrefs.SetInt("MoreGameBottomADHour" , DateTime.Now.Hour     );
		PlayerPrefs.SetInt("MoreGameBottomADMin"  , DateTime.Now.Minute   );
		PlayerPrefs.SetInt("MoreGameBottomADSec"  , DateTime.Now.Second   );
		
		// Opens the current entry before advancing; ShowAD then refreshes the icon at once instead
		// of waiting for the next 5 s tick.
		Application.OpenURL(Scene01Main.moreGameOnBottomDownloadPath[index]);
		PlayerPrefs.SetInt(Scene01Main.moreGameOnBottomDownloadPath[index], PlayerPrefs.GetInt(Scene01Main.moreGameOnBottomDownloadPath[index]) + 1);
		
		index++;
		ShowAD();
	}
}
