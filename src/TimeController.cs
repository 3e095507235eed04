/*
 * Counts down the playable time on screen, starting from the level time in story mode or 1500
 * otherwise, plus any saved extra time. The timer stays frozen until GameController raises start
 * or resume, and freezes again on pause or end. Below 10 seconds it offers a rewarded video once,
 * and below zero it raises OnTimerOver once. AddExtraTime re-arms both.
 */
using UnityEngine;
using UnityEngine.UI;
  
namespace RALSALIO
{/// <summary>
    /// Timer to control which interactivity according to time. 
 	/// </summary>
    [RequireComponent (typeof(AudioSource))]

    public class TimeController : MonoBehaviour
    {
        #region Delegates
        public static event System.Action<TimeController> OnTimerOver;
        #endregion
		#region  Members
		private AudioSource audioSource;
        public float currentTime { get; private set; }
		public float totalTime {get; private set;}
        /// <summary>
        /// Starts frozen so no time passes before OnGameStart arrives.
        /// </summary>
        private bool isFreeze = true;
        private bool canShowCourtesyTimeLowDialog = true;
        #endregion

        #region Inspector Members
        public Text timerText;
        #endregion 

        #region UnityCallBacks
        void Awake ()
        {
            audioSource = GetComponent<AudioSource>();
        }
		void Start ()
		{
			if (LevelController.Instance.CurrentMode == ModeType.StoryMode) {
				float t = LevelController.Instance.CurrentLevel.time;
				this.totalTime = t;
				this.currentTime = t;
            } else
            {
                float t = 1500;
                this.totalTime = t;
                this.currentTime = t;
            }
            // Extra time goes into currentTime only. With a level time of 60 and 20 saved extra,
            // the timer starts at 80 while totalTime stays 60.
            this.currentTime += MyPrefs.GetExtraTime();
            Update_UI ();
		}

        private void OnEnable()
        {
			GameController.OnGameEnd += HandleOnGameEnd;
			GameController.OnGamePause += HandleOnGamePause;
			GameController.OnGameStart += HandleOnGameUnFreeze;
			GameController.OnGameResume += HandleOnGameUnFreeze;
			SoundController.OnSoundValueChange += SoundController_Instance_OnSoundValueChange;
        }

		private void OnDisable()
		{
			GameController.OnGameEnd -= HandleOnGameEnd;
			GameController.OnGamePause -= HandleOnGamePause;
			GameController.OnGameStart -= HandleOnGameUnFreeze;
			GameController.OnGameResume -= HandleOnGameUnFreeze;
			SoundController.OnSoundValueChange -= SoundController_Instance_OnSoundValueChange;
		}

        #endregion
        #region  ListenerEvents
        private void HandleOnGamePause (GameController controller)
        {
            this.isFreeze = true;
        }
        private void HandleOnGameEnd (GameController controller)
        {
            this.isFreeze = true;
            audioSource.Stop();
        }

        private void HandleOnGameUnFreeze (GameController controller)
        {
            this.isFreeze = false;
        }
        #endregion

        private void Update_UI ()
		{
			float timeLeft = this.currentTime;
            if (timeLeft < 0)
                timeLeft = 0;
			// The cast truncates, so 9.8 seconds left shows as "Time: 9".
			timerText.text = "Time: " + (int)timeLeft;
		}

		private void Update ()
		{
            if (isFreeze)
                return;

            if (this.canShowCourtesyTimeLowDialog && this.currentTime < 10 && AdController.SharedInstance().isRewardedVideoAdAvailable())
            {
                this.canShowCourtesyTimeLowDialog = false;
                audioSource.Play();
                // Needs a GameController on the same GameObject.
                GetComponent<GameController>().ShowTimeRewardedVideoAd();
            }

			if (this.currentTime < 0) {

				// trigger event only when it's not null and it should only trigger only once
				if (OnTimerOver != null && !isCallbackSent)
				{
					isCallbackSent = true;
					OnTimerOver(this);
				}
			} else {
				// reduce the current time
				this.currentTime -= Time.deltaTime * 0.75f;
				this.Update_UI ();
			}
		}

		private bool isCallbackSent = false;

		public void AddExtraTime ()
		{ 
            this.isCallbackSent = false;
			// From -0.1 this gives 19.9, so the countdown resumes on the next unfrozen frame.
			this.currentTime += 20; // add 20 sec time with current time ...
            this.canShowCourtesyTimeLowDialog = true;
            audioSource.Pause();

        }

        private void SoundController_Instance_OnSoundValueChange (bool isEnabled)
		{
			audioSource.mute = !isEnabled;
		}
	}
}
