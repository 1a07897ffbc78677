// Stand-in for the ad SDK (namespace Fendator), which is not to be had here: no ads are shown, the
// banner manager only keeps whether it was asked to show or hide the banner.
using UnityEngine;

namespace Fendator
{
	public class DataGame
	{
		public int Banneroutgameon;
	}

	public class AdsManager : MonoBehaviour
	{
		public static AdsManager Instance;
		void Awake() { Instance = this; }
		public void ShowBanerAds() { FindObjectOfType<AdmoBannerManager>().bannerShown = true; }
	}

	public class AdmoBannerManager : MonoBehaviour
	{
		public bool bannerShown;
		public void HideAdmob() { bannerShown = false; }
	}
}
