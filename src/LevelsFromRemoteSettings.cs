/*
 * Exposes the last started instance through the static Instance property and holds nothing else.
 */
using UnityEngine;

public class LevelsFromRemoteSettings : MonoBehaviour
{
	public static LevelsFromRemoteSettings Instance { get; private set; }

	private void Start()
	{
		Instance = this;
	}
}
