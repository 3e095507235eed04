/*
 * Requests a fullscreen ad each time a timer passes showAdAt seconds, and keeps counting in any
 * scene where it is active. The timer is paused while AdController reports an ad displayed and
 * resumes when that ad is closed.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RALSALIO{
    /*background Ad which is shown all time irrespective of other ads are shown or not. Ad frequency time is set as editor property.*/
    public class PlayBackgroundAd : MonoBehaviour
    {
        #region Properties
        private float time;

        private bool isFreeze;

        [SerializeField] private float showAdAt = 40;
        #endregion

        #region MonoBehaviour

        void Update()
        {
            if(isFreeze)
            {
                return;
            }
            // The frame that fires resets the timer and adds no delta. With the default of 40, the
            // time must first go past 40, for example 39.9 + 0.5 = 40.4, and the ad is requested
            // on the next frame.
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
            AdController.OnAdAction += AdController_OnAdAction;
        }

        private void OnDisable()
        {
            AdController.OnAdAction -= AdController_OnAdAction;
        }

        private void AdController_OnAdAction(AdType type, AdStatus status, Dictionary<AdExtraKey, object> extras)
        {
            // Other statuses leave the freeze state unchanged.
            if (status == AdStatus.CLOSED)
            {
                isFreeze = false;
            }
            else if (status == AdStatus.DISPLAYED)
            {
                isFreeze = true;
            }
        }

        #endregion
    }
}
