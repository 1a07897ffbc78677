/*
 * Shows the coin balance once at Start; later changes are not shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class CoinText : MonoBehaviour 
{
	[SerializeField]
	public Text text;

	void Start () 
	{
		text.text = CoinManager.Instance.CoinAmount.ToString();
	}
}
