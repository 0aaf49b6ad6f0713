/*
 * Plays SoundController's shared menu click sound each time PlayClickSound is called.
 */
using UnityEngine;

public class MapButtonSounds : MonoBehaviour
{

	public void PlayClickSound()
	{
		SoundController.Instance.PlaySound(SoundController.Instance.menuClick);
	}

}
