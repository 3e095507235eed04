/*
 * Wraps three ad networks, Chartboost, AppLovin and AdMob, behind one singleton MonoBehaviour that
 * caches ads, picks which network to show from, and turns every network's callbacks into the one
 * static OnAdAction event. Start initializes AppLovin, and two seconds later the cache methods
 * request whatever each network lacks; from the fourth launch Start also schedules a fullscreen
 * ad. The Show methods try networks in an order drawn with UnityEngine.Random and stop at the
 * first one with an ad ready, while each network that had none is asked to reload. Banner
 * visibility follows the canShowBanner flag, which the AdMob load handler reads whenever a banner
 * finishes loading.
 */
using System;
using System.Collections.Generic;
using ChartboostSDK;
using GoogleMobileAds.Api;
using UnityEngine;

namespace RALSALIO
{
	public class AdController : Singleton<AdController> {

		/// <summary>
		/// ShowAdmobBanner sets this flag and HideAdmobBanner clears it. HandleBannerAdLoaded reads
		/// it when a banner load finishes, so a load that completes after the game asked to hide
		/// the banner leaves it hidden. It starts false, so the banner requested during caching
		/// stays hidden until ShowAdmobBanner is called.
		/// </summary>
		bool canShowBanner = false;
		[SerializeField]
		public bool InternalLoggingEnabled = true;
		[SerializeField]
		public bool ExternalLoggingEnabled = true;
		[SerializeField]
		public bool isAdsEnabled = true;

        private string AppLovin_SDK_KEY  = "YOUR_APPLOVIN_SDK_KEY";

		/// <summary>
		/// RequestAdmobInterstitial replaces this field. It stays null until the first request,
		/// which comes from CacheInterstitials or ShowAdmobFullscreenAd.
		/// </summary>
		private InterstitialAd admobInterstitialAd;
		/// <summary>
		/// RequestBanner creates this only while it is null; after that, ShowAdmobBanner and
		/// HideAdmobBanner just toggle it.
		/// </summary>
		private BannerView admobBannerView;
		private const string Admob_iOS_Banner_ID = "YOUR_ADMOB_IOS_BANNER_ID";
		private const string Admob_iOS_Interestitial_ID = "YOUR_ADMOB_IOS_INTERSTITIAL_ID";
		private const string Admob_Android_Banner_ID = "YOUR_ADMOB_ANDROID_BANNER_ID";
		private const string Admob_Android_Interestitial_ID = "YOUR_ADMOB_ANDROID_INTERSTITIAL_ID";

		private const AdPosition bannerPosition = AdPosition.Bottom;
        /// <summary>
        /// PlayerPrefs key for the launch counter that Start uses to hold off the startup
        /// fullscreen ad.
        /// </summary>
        private const string App_Launches = "PREFS_App_Launches";

		/// <summary>
		/// ShowBestRewardedVideo sets this, and it is attached as EXTRA_REWARDED_CUSTOM_DATA to
		/// rewarded COMPLETED events from Chartboost and AppLovin, letting a listener match a
		/// reward to its request. A later call overwrites it even while an earlier video is still
		/// playing.
		/// </summary>
		object customRewardedDataToDeliver = null;

		/// <summary>
		/// Static, so listeners subscribe without an instance. Failures reported by Chartboost and
		/// AdMob carry EXTRA_ERROR_STRING, and COMPLETED carries EXTRA_REWARD and
		/// EXTRA_REWARDED_CUSTOM_DATA. Every other event, AppLovin failures included, passes an
		/// empty dictionary. The reward is an int from Chartboost and the editor, but a double from
		/// AppLovin.
		/// </summary>
		public static event Action<AdType, AdStatus, Dictionary<AdExtraKey, object>> OnAdAction;
		/// <summary>
		/// Being protected, this constructor keeps code outside the class hierarchy from creating
		/// instances with new; SharedInstance returns the Singleton instance instead.
		/// </summary>
		protected AdController(){}

		void Start(){
			
			if (!isEditor()) {

				AppLovin.SetSdkKey(AppLovin_SDK_KEY);
				//  This function is called when initializing SDK.
				AppLovin.InitializeSdk();

				//  This function is called when instantiating UnityAdManager.  The value passed in is the expected GameObject name to which the UnityAdManager's behavior object is attached.
				AppLovin.SetUnityAdListener(gameObject.name);

				// Invoke takes method names as strings, so renaming CacheInterstitials,
				// CacheRewardedVideos or ShowBestFullscreenAd breaks these calls without a compile
				// error. The two-second delay runs caching after the SDK setup above.
				Invoke("CacheInterstitials",2);
                Invoke("CacheRewardedVideos",2);

                int launchTimes = PlayerPrefs.GetInt(App_Launches, 0);

                // The first three launches read 0, 1 and 2, each store one more, and show nothing.
                // The fourth launch reads 3 and schedules ShowBestFullscreenAd at four seconds,
                // after caching began at two. From then on the counter stays at 3.
                if (launchTimes > 2)
                {
                    Invoke("ShowBestFullscreenAd", 4.0f);
                }
                else {
                    launchTimes++;
                    PlayerPrefs.SetInt(App_Launches, launchTimes);
                }
            }
		}

		#region Chartboost Delegate Methods
		/// <summary>
		/// Chartboost events are static, so every handler added here must also be removed in
		/// OnDisable; otherwise a disabled or destroyed controller would still be called.
		/// </summary>
		void OnEnable()
		{
			//Interstitial
			Chartboost.didFailToLoadInterstitial += didFailToLoadInterstitial;
			Chartboost.didCacheInterstitial += didCacheInterstitial;
			Chartboost.didDisplayInterstitial += didDisplayInterstitial;
			Chartboost.didCloseInterstitial += Chartboost_didCloseInterstitial;

			//More Apps
			Chartboost.didFailToLoadMoreApps += didFailToLoadMoreApps;
			Chartboost.didCacheMoreApps += didCacheMoreApps;
			Chartboost.didCloseMoreApps += didCloseMoreApps;
			Chartboost.didDisplayMoreApps += Chartboost_didDisplayMoreApps;

			//Rewarded Videos
			Chartboost.didFailToLoadRewardedVideo += didFailToLoadRewardedVideo;
			Chartboost.didCacheRewardedVideo += didCacheRewardedVideo;
			Chartboost.didCompleteRewardedVideo += didCompleteRewardedVideo;
			Chartboost.didCloseRewardedVideo += Chartboost_didCloseRewardedVideo;
			Chartboost.didDisplayRewardedVideo += Chartboost_didDisplayRewardedVideo;
		}

        void OnDisable()
		{
			//Interstitial
			Chartboost.didFailToLoadInterstitial -= didFailToLoadInterstitial;
			Chartboost.didCacheInterstitial -= didCacheInterstitial;
			Chartboost.didDisplayInterstitial -= didDisplayInterstitial;
			Chartboost.didCloseInterstitial -= Chartboost_didCloseInterstitial;

			//More Apps
			Chartboost.didFailToLoadMoreApps -= didFailToLoadMoreApps;
			Chartboost.didCacheMoreApps -= didCacheMoreApps;
			Chartboost.didCloseMoreApps -= didCloseMoreApps;
			Chartboost.didDisplayMoreApps -= Chartboost_didDisplayMoreApps;

			//Rewarded Videos
			Chartboost.didFailToLoadRewardedVideo -= didFailToLoadRewardedVideo;
			Chartboost.didCacheRewardedVideo -= didCacheRewardedVideo;
			Chartboost.didCompleteRewardedVideo -= didCompleteRewardedVideo;
			Chartboost.didCloseRewardedVideo -= Chartboost_didCloseRewardedVideo;
			Chartboost.didDisplayRewardedVideo -= Chartboost_didDisplayRewardedVideo;
		}

		/// <summary>
		/// Destroys the AdMob objects this class created, then runs the Singleton base OnDestroy.
		/// </summary>
		void OnDestroy(){
			if (admobInterstitialAd != null)
				admobInterstitialAd.Destroy ();
			if (admobBannerView != null)
				admobBannerView.Destroy ();

			base.OnDestroy ();
		}

		#endregion

		public static AdController SharedInstance() {
			return AdController.Instance;
		}

		/// <summary>
		/// True only for RuntimePlatform.OSXEditor. On that platform Start skips SDK setup, the
		/// fullscreen and More Apps Show methods return true without showing anything, and
		/// ShowBestRewardedVideo raises a completed reward at once.
		/// </summary>
		static bool isEditor() {
			return Application.platform == RuntimePlatform.OSXEditor;
		}

		#region Chartboost Delegate Functions
		/// <summary>
		/// Each Chartboost callback below maps to one AdType and AdStatus pair. The dictionary is
		/// built only when OnAdAction has subscribers, and the log line is written either way.
		/// </summary>
		void didDisplayInterstitial(CBLocation location) {
			if (OnAdAction != null) {
				Dictionary<AdExtraKey, object> data = new Dictionary<AdExtraKey, object> ();
				OnAdAction (AdType.INTERSTITIAL, AdStatus.DISPLAYED, data);
			}
			AddLog("CB didDisplayInterstitial: " + location);
		}

		/// <summary>
		/// error.ToString() goes into EXTRA_ERROR_STRING, so listeners get text rather than a
		/// Chartboost type.
		/// </summary>
		void didFailToLoadInterstitial(CBLocation location, CBImpressionError error) {
			if (OnAdAction != null) {
				Dictionary<AdExtraKey, object> data = new Dictionary<AdExtraKey, object> ();
				data.Add (AdExtraKey.EXTRA_ERROR_STRING, error.ToString ());
				OnAdAction (AdType.INTERSTITIAL, AdStatus.LOADING_FAILED, data);
			}
			AddLog(string.Format("CB didFailToLoadInterstitial: {0} at location {1}", error, location));
		}

		void didCacheInterstitial(CBLocation location) {
			if (OnAdAction != null) {
				Dictionary<AdExtraKey, object> data = new Dictionary<AdExtraKey, object> ();
				OnAdAction (AdType.INTERSTITIAL, AdStatus.LOADED, data);
			}
			AddLog("CB didCacheInterstitial: " + location);
		}

		void Chartboost_didCloseInterstitial (CBLocation location)
		{
			if (OnAdAction != null) {
				Dictionary<AdExtraKey, object> data = new Dictionary<AdExtraKey, object> ();
				OnAdAction (AdType.INTERSTITIAL, AdStatus.CLOSED, data);
			}
			AddLog("CB didCloseInterstitial: " + location);
		}

		void didFailToLoadMoreApps(CBLocation location, CBImpressionError error) {
			if (OnAdAction != null) {
				Dictionary<AdExtraKey, object> data = new Dictionary<AdExtraKey, object> ();
				data.Add (AdExtraKey.EXTRA_ERROR_STRING, error.ToString ());
				OnAdAction (AdType.MORE_APPS, AdStatus.LOADING_FAILED, data);
			}
			AddLog(string.Format("CB didFailToLoadMoreApps: {0} at location: {1}", error, location));

		}

		/// <summary>
		/// Closing More Apps tries to show a full-screen ad straight away, unless ads were removed.
		/// </summary>
		void didCloseMoreApps(CBLocation location) {
			if (OnAdAction != null) {
				Dictionary<AdExtraKey, object> data = new Dictionary<AdExtraKey, object> ();
				OnAdAction (AdType.MORE_APPS, AdStatus.CLOSED, data);
			}
			AddLog(string.Format("CB didCloseMoreApps at location: {0}", location));
			ShowMoreAppsCloseAd ();
		}

		void didCacheMoreApps(CBLocation location) {
			if (OnAdAction != null) {
				Dictionary<AdExtraKey, object> data = new Dictionary<AdExtraKey, object> ();
				OnAdAction (AdType.MORE_APPS, AdStatus.LOADED, data);
			}
			AddLog(string.Format("CB didCacheMoreApps at location: {0}", location));
		}

		void Chartboost_didDisplayMoreApps (CBLocation location)
		{
			if (OnAdAction != null) {
				Dictionary<AdExtraKey, object> data = new Dictionary<AdExtraKey, object> ();
				OnAdAction (AdType.MORE_APPS, AdStatus.DISPLAYED, data);
			}
			AddLog(string.Format("CB didDisplayMoreApps at location: {0}", location));
		}

		void didFailToLoadRewardedVideo (CBLocation location, CBImpressionError error)
		{
			if (OnAdAction != null) {
				Dictionary<AdExtraKey, object> data = new Dictionary<AdExtraKey, object> ();
				data.Add (AdExtraKey.EXTRA_ERROR_STRING, error.ToString ());
				OnAdAction (AdType.REWARDED_VIDEO, AdStatus.LOADING_FAILED, data);
			}
			AddLog(string.Format("CB didFailToLoadRewardedVideo: {0} at location {1}", error, location));
		}

		void didCacheRewardedVideo (CBLocation location)
		{
			if (OnAdAction != null) {
				Dictionary<AdExtraKey, object> data = new Dictionary<AdExtraKey, object> ();
				OnAdAction (AdType.REWARDED_VIDEO, AdStatus.LOADED, data);
			}
			AddLog("CB didCacheRewardedVideo: " + location);
		}

		/// <summary>
		/// reward is the amount Chartboost reports, passed on as an int next to the custom data
		/// kept from the latest ShowBestRewardedVideo call.
		/// </summary>
		void didCompleteRewardedVideo (CBLocation location, int reward)
		{
			if (OnAdAction != null) {
				Dictionary<AdExtraKey, object> data = new Dictionary<AdExtraKey, object> ();
				data.Add (AdExtraKey.EXTRA_REWARD, reward);
				data.Add (AdExtraKey.EXTRA_REWARDED_CUSTOM_DATA, customRewardedDataToDeliver);
				OnAdAction (AdType.REWARDED_VIDEO, AdStatus.COMPLETED, data);
			}
			AddLog(string.Format("CB didCompleteRewardedVideo: reward {0} at location {1}", reward, location));
		}

		void Chartboost_didCloseRewardedVideo (CBLocation location)
		{
			if (OnAdAction != null) {
				Dictionary<AdExtraKey, object> data = new Dictionary<AdExtraKey, object> ();
				OnAdAction (AdType.REWARDED_VIDEO, AdStatus.CLOSED, data);
			}
			AddLog(string.Format("CB didCloseRewardedVideo:  location {0}",  location));
		}

		void Chartboost_didDisplayRewardedVideo (CBLocation location)
		{
			if (OnAdAction != null) {
				Dictionary<AdExtraKey, object> data = new Dictionary<AdExtraKey, object> ();
				OnAdAction (AdType.REWARDED_VIDEO, AdStatus.DISPLAYED,data );
			}
			AddLog(string.Format("CB didDisplayRewardedVideo:  location {0}",  location));
		}
		#endregion

		/// <summary>
		/// Receives AppLovin events as strings, by method name, on the GameObject named in the
		/// SetUnityAdListener call in Start. Two separate chains run: the first maps interstitial
		/// events and the second rewarded ones, so each string is tested against both.
		/// </summary>
		void onAppLovinEventReceived( string ev )
		{
			// Matching is by substring, except LOADINTERFAILED, which must equal the whole string;
			// within a chain the first matching branch wins. Video start and stop events are
			// reported as interstitial DISPLAYED and CLOSED.
			if (ev.Contains ("DISPLAYEDINTER") || ev.Contains ("VIDEOBEGAN")) {
				if (OnAdAction != null) {
					Dictionary<AdExtraKey, object> data = new Dictionary<AdExtraKey, object> ();
					OnAdAction (AdType.INTERSTITIAL, AdStatus.DISPLAYED, data);
				}
				AddLog("AL didDisplayInterstitial");
			} else if (ev.Contains ("HIDDENINTER") || ev.Contains ("VIDEOSTOPPED")) {
				// Preloads the next interstitial before telling listeners the current one closed,
				// so loading starts at once.
				AppLovin.PreloadInterstitial ();
				if (OnAdAction != null) {
					Dictionary<AdExtraKey, object> data = new Dictionary<AdExtraKey, object> ();
					OnAdAction (AdType.INTERSTITIAL, AdStatus.CLOSED, data);
				}
				AddLog("AL didClosedInterstitial");
			} else if (ev.Contains ("LOADEDINTER")) {
				if (OnAdAction != null) {
					Dictionary<AdExtraKey, object> data = new Dictionary<AdExtraKey, object> ();
					OnAdAction (AdType.INTERSTITIAL, AdStatus.LOADED, data);
				}
				AddLog("AL didLoadedInterstitial");
			} else if (string.Equals (ev, "LOADINTERFAILED")) {
				if (OnAdAction != null) {
					Dictionary<AdExtraKey, object> data = new Dictionary<AdExtraKey, object> ();
					OnAdAction (AdType.INTERSTITIAL, AdStatus.LOADING_FAILED, data);
				}
				AddLog("AL didFailedLoadingInterstitial");
			} 

			// The event's fields are split on '|': index 1 is the reward, parsed as a double, and
			// index 2 is the currency name. For example, REWARDAPPROVEDINFO|5|coins gives reward
			// 5.0 and currency coins.
			if (ev.Contains ("REWARDAPPROVEDINFO")) {
				var delimiter = '|';
				var eventData = ev.Split (delimiter);
				double reward = Double.Parse (eventData [1]);
				string currencyName = eventData [2];
				AddLog(string.Format("AL didCompleteRewardedVideo: reward {0} at Currency Name {1}", reward, currencyName));
				AddLog("AppLovin didCompleteRewardedVideo");
				if (OnAdAction != null) {
					Dictionary<AdExtraKey, object> data = new Dictionary<AdExtraKey, object> ();
					data.Add (AdExtraKey.EXTRA_REWARD, reward);
					data.Add (AdExtraKey.EXTRA_REWARDED_CUSTOM_DATA, customRewardedDataToDeliver);
					OnAdAction (AdType.REWARDED_VIDEO, AdStatus.COMPLETED, data);
				}
			}
			else
			if (ev.Contains ("LOADEDREWARDED")) {
				if (OnAdAction != null) {
					Dictionary<AdExtraKey, object> data = new Dictionary<AdExtraKey, object> ();
					OnAdAction (AdType.REWARDED_VIDEO, AdStatus.LOADED, data);
				}
				AddLog("AL didLoadedRewardedVideo");
			} else if (ev.Contains ("LOADREWARDEDFAILED")) {
				if (OnAdAction != null) {
					Dictionary<AdExtraKey, object> data = new Dictionary<AdExtraKey, object> ();
					OnAdAction (AdType.REWARDED_VIDEO, AdStatus.LOADING_FAILED, data);
				}
				AddLog("AL didFailedLoadingRewardedVideo");
			} else if (ev.Contains ("HIDDENREWARDED")) {
				// Starts loading the next rewarded video as soon as this one is hidden.
				AppLovin.LoadRewardedInterstitial ();
				if (OnAdAction != null) {
					Dictionary<AdExtraKey, object> data = new Dictionary<AdExtraKey, object> ();
					OnAdAction (AdType.REWARDED_VIDEO, AdStatus.CLOSED, data);
				}
				AddLog("AL didClosedRewardedVideo");
			}

		}
			
		void AddLog(String text){
			if (InternalLoggingEnabled)
				Debug.Log(text);
		}

		#region Chartboost Rest Of methods

		/// <summary>
		/// Requests an ad only from networks that have none ready: Chartboost More Apps and
		/// interstitial, the AppLovin interstitial, and an AdMob interstitial, creating a new one
		/// when none exists or the current one is not loaded. It requests the AdMob banner once,
		/// and that banner stays hidden unless ShowAdmobBanner has set canShowBanner.
		/// </summary>
		public void CacheInterstitials()
		{
            if (!isEditor()) {
                if (!Chartboost.hasMoreApps(CBLocation.Default)) {
                    Chartboost.cacheMoreApps(CBLocation.Default);
                }
                if (!Chartboost.hasInterstitial(CBLocation.Default)) {
                    Chartboost.cacheInterstitial(CBLocation.Default);
                }
                if (!AppLovin.HasPreloadedInterstitial ()) {
                    AppLovin.PreloadInterstitial ();
                }
                if (admobInterstitialAd == null || !admobInterstitialAd.IsLoaded ()) {
                    RequestAdmobInterstitial ();
                }
                if (admobBannerView == null) {
                    RequestBanner (bannerPosition);
                }
            }
		}
        /// <summary>
        /// Follows the same pattern for rewarded video, covering Chartboost and AppLovin; AdMob is
        /// not used for rewarded ads here.
        /// </summary>
        public void CacheRewardedVideos() {

            if (!isEditor()) {
                if (!Chartboost.hasRewardedVideo(CBLocation.Default)) {
                    Chartboost.cacheRewardedVideo(CBLocation.Default);
                }
                if (!AppLovin.IsIncentInterstitialReady()) {
                    AppLovin.LoadRewardedInterstitial();
                }
            }
		}

		/// <summary>
		/// Random.Range(0, 2) returns 0 or 1, so about half the calls try ShowBestFullscreenAd. The
		/// result says whether a show was attempted, not whether any network had an ad ready;
		/// removed ads and the editor give false.
		/// </summary>
		public bool ShowBestFullscreenAdWithProbability(){
			if (isEditor()  || InventoryController.isRemoveAdsUnLocked())
				return false;
			
			int probability = UnityEngine.Random.Range(0, 2);
			if(probability == 0)
			{
				ShowBestFullscreenAd ();
				return true;
			}
			return false;
		}

		public void ShowBestFullscreenAd()
		{
			if (isEditor()  || InventoryController.isRemoveAdsUnLocked())
				return;
			
			bool adExists = false;
			// Random.Range(0, 5) yields 0 to 4. Values 0 and 1 (about 40%) put AppLovin first, 2
			// (about 20%) puts Chartboost first, and 3 or 4 (about 40%) put AdMob first. The ||
			// chain stops at the first network that shows an ad, and each network passed over has
			// started its own reload.
			int strategy = UnityEngine.Random.Range(0, 5);

			if (strategy == 0 || strategy == 1) {
				adExists = 	ShowAppLovinFullScreenAd () ||
				           ShowAdmobFullscreenAd () ||
				           ShowChartboostFullscreenAd ();
			} else if (strategy == 2) {
				adExists = 	ShowChartboostFullscreenAd () ||
				           ShowAdmobFullscreenAd () ||
				           ShowAppLovinFullScreenAd ();
			} else {			
				adExists =	ShowAdmobFullscreenAd () ||
							ShowAppLovinFullScreenAd () ||
							ShowChartboostFullscreenAd ();
			} 
		}

		public bool ShowBestRewardedVideo (object extraCustomData)
		{
			// Stores extraCustomData before anything is shown, because the COMPLETED callbacks
			// arrive later and read it from the field.
			customRewardedDataToDeliver = extraCustomData;
			// In the editor this raises COMPLETED at once with an int reward of 1 and returns
			// true, so reward flows can run without a network.
			if (isEditor()) {
				if (OnAdAction != null) {
					Dictionary<AdExtraKey, object> data = new Dictionary<AdExtraKey, object> ();
					data.Add (AdExtraKey.EXTRA_REWARD, 1);
					data.Add (AdExtraKey.EXTRA_REWARDED_CUSTOM_DATA, extraCustomData);
					OnAdAction (AdType.REWARDED_VIDEO, AdStatus.COMPLETED, data);
				}
				return true;
			}
			
			// Chartboost or AppLovin goes first with an even split. False means neither had a
			// video ready, and both have then been asked to load one.
			int probability = UnityEngine.Random.Range(0,2);

			if (probability == 0) {
				return ShowChartboostRewardedVideoAd () || ShowAppLovinRewardedVideoAd ();
			} else {
				return ShowAppLovinRewardedVideoAd () || ShowChartboostRewardedVideoAd ();
			}
		}

		/// <summary>
		/// Tries AdMob, then Chartboost, then AppLovin, unless ads were removed. When none has an
		/// ad ready, the empty body means nothing else happens.
		/// </summary>
		public void ShowMoreAppsCloseAd(){
			if (InventoryController.isRemoveAdsUnLocked())
				return;
            if (!ShowAdmobFullscreenAd() &&
              !ShowChartboostFullscreenAd() && !ShowAppLovinFullScreenAd())
            {
            }
        }

        /// <summary>
        /// When no interstitial object exists yet, this call only creates and requests one and
        /// returns false; a later call can show it. An existing interstitial that is not loaded
        /// gets a fresh LoadAd on the same object.
        /// </summary>
        public bool ShowAdmobFullscreenAd()
        {
            if (isEditor())
                return true;

            if (admobInterstitialAd == null) {
                RequestAdmobInterstitial();
                return false;
            }
            if (admobInterstitialAd.IsLoaded())
            {
                admobInterstitialAd.Show();
                return true;
            }
            else {
                AdRequest request = new AdRequest.Builder()
                    .Build();

                admobInterstitialAd.LoadAd(request);
            }
            return false;
        }

		/// <summary>
		/// Returns true when Chartboost had an interstitial cached and was told to show it;
		/// otherwise it starts caching and returns false, so callers move on to the next network.
		/// </summary>
		public bool ShowChartboostFullscreenAd()
		{
			if (isEditor()){
				return true;
			}
			
			if (Chartboost.hasInterstitial(CBLocation.Default)){
				Chartboost.showInterstitial(CBLocation.Default);
				return true;
			}else{
				// Reload
				Chartboost.cacheInterstitial(CBLocation.Default);
				return false;
			}
		}

		public bool ShowChartboostMoreApps()
		{
			if (isEditor()){
				return true;
			}
			if (Chartboost.hasMoreApps(CBLocation.Default))
			{
				Chartboost.showMoreApps(CBLocation.Default);
				return true;
			}else{
				Chartboost.cacheMoreApps(CBLocation.Default);
				// Reload
				return false;
			}
		}

		public bool ShowAppLovinFullScreenAd()
		{

			if (isEditor()){
				return true;
			}
			
			if ( AppLovin.HasPreloadedInterstitial () )
			{
				AppLovin.ShowInterstitial ();
				return true;
			}else{
				AppLovin.PreloadInterstitial ();
				// Reload
				return false;
			}
		}

		public bool ShowAppLovinRewardedVideoAd()
		{
			if (AppLovin.IsIncentInterstitialReady ()) {
				AppLovin.ShowRewardedInterstitial ();
				return true;
			}else{
				AppLovin.LoadRewardedInterstitial ();
				// Reload
				return false;
			}
		}

		/// <summary>
		/// Checks readiness only; unlike the Show methods, it starts no loading.
		/// </summary>
		public bool isRewardedVideoAdAvailable()
		{
			if (isEditor()){
				return true;
			}
			return Chartboost.hasRewardedVideo (CBLocation.Default) || AppLovin.IsIncentInterstitialReady ();

		}

		public bool ShowChartboostRewardedVideoAd()
		{
			if (Chartboost.hasRewardedVideo (CBLocation.Default)) {
				Chartboost.showRewardedVideo (CBLocation.Default);
				return true;
			} else {
				Chartboost.cacheRewardedVideo (CBLocation.Default);
				return false;
			}
		}

        /// <summary>
        /// The banner is shown only when ads are not removed and Level.getClearedLevelsCount() is
        /// at least 5; with 4 cleared levels this returns before touching canShowBanner. The flag
        /// is set before requesting, so HandleBannerAdLoaded shows a banner that finishes loading
        /// later.
        /// </summary>
        public void ShowAdmobBanner()
        {
            if (isEditor() || InventoryController.isRemoveAdsUnLocked())
                return;

            if (Level.getClearedLevelsCount() < 5)
                return;

            canShowBanner = true;

            if (admobBannerView == null)
            {
                RequestBanner(bannerPosition);
            }
            else
            {
                admobBannerView.Show();
            }
        }

        public void HideAdmobBanner()
        {
            if (isEditor())
                return;
            
            // Cleared first, so a banner whose load finishes after this call is hidden by
            // HandleBannerAdLoaded.
            canShowBanner = false;
            if (admobBannerView != null)
            {
                admobBannerView.Hide();
            }
        }

        /// <summary>
        /// Picks the ad unit by platform; any other platform keeps the fallback string. Handlers
        /// are attached before LoadAd, so the load result reaches HandleBannerAdLoaded or
        /// HandleBannerAdFailedToLoad.
        /// </summary>
        private void RequestBanner(AdPosition position)
        {
            string adUnitId = "unexpected_platform";

            if (Application.platform == RuntimePlatform.Android)
            {
                adUnitId = Admob_Android_Banner_ID;
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                adUnitId = Admob_iOS_Banner_ID;
            }

            admobBannerView = new BannerView(adUnitId, AdSize.SmartBanner, position);
            admobBannerView.OnAdLoaded += HandleBannerAdLoaded;
            admobBannerView.OnAdFailedToLoad += HandleBannerAdFailedToLoad;
            // Create an empty ad request.
            AdRequest request = new AdRequest.Builder()
                .Build();

            admobBannerView.LoadAd(request);
        }


        /// <summary>
        /// Applies the current canShowBanner when AdMob finishes loading, since the request and the
        /// show or hide call can happen at different times.
        /// </summary>
        public void HandleBannerAdLoaded(object sender, EventArgs args)
        {
            if (admobBannerView != null) {
                if (canShowBanner)
                {
                    admobBannerView.Show();
                }
                else {
                    admobBannerView.Hide();
                }
                
            }
            
            if (OnAdAction != null) {
                Dictionary<AdExtraKey, object> data = new Dictionary<AdExtraKey, object>();
                OnAdAction(AdType.BANNER, AdStatus.LOADED, data);
            }
            AddLog(string.Format("AM didLoadedBanner"));
        }

        public void HandleBannerAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
        {
            if (OnAdAction != null) {
                Dictionary<AdExtraKey, object> data = new Dictionary<AdExtraKey, object>();
                data.Add(AdExtraKey.EXTRA_ERROR_STRING, args.Message);
                OnAdAction(AdType.BANNER, AdStatus.LOADING_FAILED, data);

            }
            AddLog(string.Format("AM didFailedLoadingBanner: {0} ", args.Message));
        }

        /// <summary>
        /// Builds a new InterstitialAd on each call and replaces the field. It wires load, failure,
        /// opening and closing to OnAdAction before requesting, so ShowAdmobFullscreenAd can check
        /// IsLoaded afterwards.
        /// </summary>
        private void RequestAdmobInterstitial()
        {
            string adUnitId = "unexpected_platform";

            if (Application.platform == RuntimePlatform.Android)
            {
                adUnitId = Admob_Android_Interestitial_ID;
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                adUnitId = Admob_iOS_Interestitial_ID;
            }

            admobInterstitialAd = new InterstitialAd(adUnitId);
            admobInterstitialAd.OnAdLoaded += HandleInterstitialAdLoaded;
            admobInterstitialAd.OnAdFailedToLoad += HandleInterstitialAdFailedToLoad;
            admobInterstitialAd.OnAdClosed += AdmobInterstitialAd_OnAdClosed;
            admobInterstitialAd.OnAdOpening += AdmobInterstitialAd_OnAdOpening;
            AdRequest request = new AdRequest.Builder()
                .Build();

            admobInterstitialAd.LoadAd(request);
        }

        private void HandleInterstitialAdLoaded(object sender, EventArgs args)
        {
            if (OnAdAction != null) {
                Dictionary<AdExtraKey, object> data = new Dictionary<AdExtraKey, object>();
                OnAdAction(AdType.INTERSTITIAL, AdStatus.LOADED, data);
            }
            AddLog(string.Format("AM didLoadedInterstitial"));
        }

        /// <summary>
        /// AdMob's opening event counts as DISPLAYED for listeners.
        /// </summary>
        private void AdmobInterstitialAd_OnAdOpening(object sender, EventArgs e)
        {
            if (OnAdAction != null) {
                Dictionary<AdExtraKey, object> data = new Dictionary<AdExtraKey, object>();
                OnAdAction(AdType.INTERSTITIAL, AdStatus.DISPLAYED, data);

            }
            AddLog(string.Format("AM didDisplayedInterstitial"));
        }

        private void AdmobInterstitialAd_OnAdClosed(object sender, EventArgs args)
        {
            if (OnAdAction != null) {
                Dictionary<AdExtraKey, object> data = new Dictionary<AdExtraKey, object>();
                OnAdAction(AdType.INTERSTITIAL, AdStatus.CLOSED, data);
            }
            AddLog(string.Format("AM didClosedInterstitial"));
        }

        private void HandleInterstitialAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
        {
            if (OnAdAction != null) {
                Dictionary<AdExtraKey, object> data = new Dictionary<AdExtraKey, object>();
                data.Add(AdExtraKey.EXTRA_ERROR_STRING, args.Message);
                OnAdAction(AdType.INTERSTITIAL, AdStatus.LOADING_FAILED, data);

            }
            AddLog(string.Format("AM didFailedLoadingInterstitial: {0} ", args.Message));
        }

        #endregion

    }
}
