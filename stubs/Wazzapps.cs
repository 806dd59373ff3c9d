// Stand-in for the Wazzapps ad service (Wazzapps.WazzappsAds): an interstitial that is ready
// unless a test says not, and a "see also" promo button with a placeholder text and a blank
// texture. Nothing is fetched or shown: each call prints what it did.
using System;
using UnityEngine;

namespace Wazzapps {
	public class SeeAlsoButton {
		public string Text;
		public Texture2D Texture;
	}

	public class WazzappsAds : MonoBehaviour {
		public static bool isAdReady = true;
		public static SeeAlsoButton seeAlsoButton;
		public static event Action AdClosed;
		public static event Action ButtonLoaded;

		public static void ShowAd() {
			Console.WriteLine("[wazzapps] interstitial shown");
			AdClosed?.Invoke();
		}

		public static void LoadButton() {
			seeAlsoButton = new SeeAlsoButton { Text = "More games", Texture = new Texture2D(128, 128) };
			ButtonLoaded?.Invoke();
		}

		public static void RunButtonAction() { Console.WriteLine("[wazzapps] promo opened"); }

		internal static void Clear() {
			isAdReady = true;
			AdClosed = null;
			ButtonLoaded = null;
		}
	}
}
