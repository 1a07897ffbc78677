/*
 * While enabled, credits 1000 coins through CoinManager when the Coins1000 purchase completes;
 * other product names are ignored.
 */
using UnityEngine;

public class CoinIAPEvents : MonoBehaviour 
{
	void OnEnable () 
	{
		InApps.OnPurchaseComplete += InApps_OnPurchaseComplete;
	}

	private void InApps_OnPurchaseComplete (string name)
    {
		switch (name)
		{
			case "Coins1000": CoinManager.Instance.CoinTransaction (1000); break;
		}
	}

	void OnDisable () 
	{
		InApps.OnPurchaseComplete -= InApps_OnPurchaseComplete;
	}
}
