/*
 * Component whose Start method is empty, so it does nothing at runtime.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScreenSpaceAdjuster : MonoBehaviour
{
	void Start()
	{
	}
}
