// Google Mobile Ads (AdMob) plug-in: a stand-in for the ad service. It prints what a player would see;
// an interstitial loads, and closes after showing, on a later frame. A destroyed ad does nothing more.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api {
	public class AdRequest { public class Builder { public AdRequest Build() { return new AdRequest(); } } }
	public class AdSize { public static readonly AdSize SmartBanner = new AdSize(); }
	public enum AdPosition { Bottom }

	public class BannerView {
		bool destroyed;

		public BannerView(string id, AdSize size, AdPosition position) { }
		public void LoadAd(AdRequest request) { say("loaded"); }
		public void Show() { say("shown"); }
		public void Hide() { say("hidden"); }
		public void Destroy() { say("destroyed"); destroyed = true; }

		void say(string what) {
			if (!destroyed) Engine.Log("[ad] banner " + what);
		}
	}

	public class InterstitialAd {
		public event EventHandler<EventArgs> AdLoaded;
		public event EventHandler<EventArgs> AdClosed;
		bool loaded, destroyed;

		public InterstitialAd(string id) { }

		public void LoadAd(AdRequest request) {
			Engine.Later(() => {
				if (destroyed) return;
				loaded = true;
				AdLoaded?.Invoke(this, EventArgs.Empty);
			});
		}

		public bool IsLoaded() { return loaded; }

		public void Show() {
			loaded = false;
			Engine.Log("[ad] admob interstitial shown");
			Engine.Later(() => AdClosed?.Invoke(this, EventArgs.Empty));
		}

		public void Destroy() {
			if (destroyed) return;
			loaded = false;
			destroyed = true;
			Engine.Log("[ad] admob interstitial destroyed");
		}
	}
}
