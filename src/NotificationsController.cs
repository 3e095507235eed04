/*
 * Schedules a series of five local notifications each time the component starts, after first
 * cancelling the ones recorded as already scheduled. Whether each id (1 to 5) is pending is
 * tracked with a PlayerPrefs flag, which is set when the notification is sent and cleared when it
 * is cancelled.
 */
using UnityEngine;

namespace RALSALIO
{
    /*auto nortification*/
    public class NotificationsController : MonoBehaviour
    {
        #region Constants

        /// <summary>
        /// Seconds in one day (86400). The notN times are in days and are multiplied by this value.
        /// </summary>
        private const  int      day  = 24* 60 * 60;
        private const  string   PREFS_NOTIFICATION  = "NOTIFICATIONS_PREFS";

        #endregion

        #region Properties

        public int  not1Time  = 1;
        public int  not2Time  = 5;
        public int  not3Time  = 8;
        public int  not4Time  = 15;
        public int  not5Time  = 20;
        public string msg1 = "Let's rampage and destroy the city! Your dinosaur is waiting for you";
        public string msg2 = "Let's go on a vicious dinosaur attack.";
        public string msg3 = "Control your dino and rampage the whole city. What are you waiting for?";

        #endregion

        private void Awake()
        {
        }

        void Start()
        {
            ScheduleNotifications();
        }

        #region private methods

        private void ScheduleNotifications()
        {
            // Cancelling first means that repeated starts replace the earlier schedule instead of
            // adding to it.
            RemoveLocalNotifications();
            AddNotification(not1Time * day, msg1, 1);
            AddNotification(not2Time * day, msg2, 2);
            AddNotification(not3Time * day, msg3, 3);
            // Ids 4 and 5 reuse msg1 and msg3.
            AddNotification(not4Time * day, msg1, 4);
            AddNotification(not5Time * day, msg3, 5);
        }

        private void RemoveLocalNotifications()
        {
            // Loops over the same ids 1 to 5 that ScheduleNotifications assigns. An id whose flag
            // is not set is left alone.
            for (int id = 1; id <= 5; id++)
            {
                if (IsNotificationScheduled(id))
                {
                    LocalNotification.CancelNotification(id);
                    NotificationScheduled(id, false);
                }
            }
        }

        private void NotificationScheduled(int id, bool val)
        {
            PlayerPrefs.SetInt(PREFS_NOTIFICATION + id, val ? 1 : 0);
        }

        private bool IsNotificationScheduled(int id)
        {
            return PlayerPrefs.GetInt(PREFS_NOTIFICATION + id, 0) == 1 ? true : false;
        }

        /// <summary>
        /// time is a delay in seconds. For example, not2Time = 5 gives 432000.
        /// </summary>
        private void AddNotification(int time, string message, int id)
        {
            LocalNotification.SendNotification(id, time, message);
            NotificationScheduled(id, true);
        }

        #endregion
    }
}
