using System;
using UnityEngine;

/// <summary>
/// The on-screen Shoot and Pass buttons.
/// </summary>
public class LegacyController : MonoBehaviour
{
	public static event Action<string> On_ButtonPress;

	// Called by each button with its name.
	public void ButtonPress(string buttonName)
	{
		if (On_ButtonPress != null)
		{
			On_ButtonPress(buttonName);
		}
	}
}
