/*
 * Requests a fullscreen ad every showAdAt seconds of play. It counts only between a game start or
 * resume and the next pause or end, and not while an ad is displayed. The GameController events
 * set isGameRunning and the freeze flag, and the ad events freeze or unfreeze based on
 * isGameRunning. The component turns itself off for the first story levels.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RALSALIO{
    public class PlayGameBackgroundAd : MonoBehaviour
    {
        #region Properties

        private float time;

        /// <summary>
        /// Starts frozen, so no time counts until OnGameStart or OnGameResume fires.
        /// </summary>
        private bool isFreeze = true;

        /// <summary>
        /// True between OnGameStart or OnGameResume and OnGamePause or OnGameEnd.
        /// </summary>
        private bool isGameRunning;

        [SerializeField] private float showAdAt = 50f;
        #endregion

        #region MonoBehaviour
        private void Start()
        {
            // Story levels numbered 1 or lower deactivate the object. This runs OnDisable, which
            // removes every subscription made in OnEnable.
            if(Singleton<LevelController>.Instance.CurrentMode == ModeType.StoryMode && Singleton<LevelController>.Instance.CurrentLevel.levelNo <= 1)
            {
                gameObject.SetActive(false);
            }
        }

        void Update()
        {
            if (isFreeze)
            {
                return;
            }
            // The timer must go past showAdAt, then it resets to 0 before the request.
            if (time > showAdAt)
            {
                time = 0;
                AdController.SharedInstance().ShowBestFullscreenAdWithProbability();
            }
            else
            {
                time += Time.deltaTime;
            }
        }
        #endregion

        #region private

        private void OnEnable()
        {
            // Start and resume share one handler, and so do end and pause.
            GameController.OnGameStart += GameController_OnGameStartResume;
            GameController.OnGameResume += GameController_OnGameStartResume;
            GameController.OnGameEnd += GameController_OnGameEndPause;
            GameController.OnGamePause += GameController_OnGameEndPause;
            AdController.OnAdAction += AdController_OnAdAction;
        }

        private void OnDisable()
        {
            GameController.OnGameStart -= GameController_OnGameStartResume;
            GameController.OnGameResume -= GameController_OnGameStartResume;
            GameController.OnGameEnd -= GameController_OnGameEndPause;
            GameController.OnGamePause -= GameController_OnGameEndPause;
            AdController.OnAdAction -= AdController_OnAdAction;
        }

        private void GameController_OnGameEndPause(GameController gc)
        {
            // time is not reset, so after a pause the countdown continues from where it stopped.
            isFreeze = true;
            isGameRunning = false;
        }

        private void GameController_OnGameStartResume(GameController gc)
        {
            isFreeze = false;
            isGameRunning = true;
        }

        private void AdController_OnAdAction(AdType type, AdStatus status, Dictionary<AdExtraKey, object> extras)
        {
            if (status == AdStatus.CLOSED)
            {
                // Closing an ad unfreezes the timer only while the game runs, not when it is
                // paused or has ended.
                isFreeze = !isGameRunning;
            }
            else if (status == AdStatus.DISPLAYED)
            {
                isFreeze = true;
            }
        }
        #endregion
    }
}
