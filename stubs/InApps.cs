// Stand-in for the store, which is not to be had here: it answers unpaid, as nothing in the program
// completes a purchase; only a test may raise the event.
using System;

public static class InApps
{
	public static event Action<string> OnPurchaseComplete;

	internal static void CompletePurchase(string product)
	{
		if (OnPurchaseComplete != null)
			OnPurchaseComplete(product);
	}
}
