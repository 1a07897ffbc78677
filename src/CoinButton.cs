/*
 * Greys out a purchase button at Start when the CoinManager balance is below Cost; nothing here
 * re-enables it later.
 */
using UnityEngine;
using UnityEngine.UI;

public class CoinButton : MonoBehaviour 
{
	public int Cost;

	// Visuals for Activate & Deactivate
	public Button Button;
	public Image Image;
	public Color DisabledColor;

	void Start () 
	{
		Change ();
	}

	public void Change()
	{
		if (CoinManager.Instance.CoinAmount >= Cost)
			return;

		if (Button != null)
			Button.interactable = false;
		if (Image != null)
			Image.color = DisabledColor;
	}
}
