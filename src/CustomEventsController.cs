using UnityEngine;

namespace RALSALIO
{
	/// <summary>
	/// The game's analytics events; each is written to the log.
	/// </summary>
	public static class CustomEventsController
	{
		public static void LogModePlayedEvent (string mode)
		{
			Debug.Log ("Event: mode_played " + mode);
		}

		public static void LogRewardVideoForExtraTimeEvent (string answer)
		{
			Debug.Log ("Event: reward_video_for_extra_time " + answer);
		}

		public static void LogButtonClickedEvent (string button)
		{
			Debug.Log ("Event: button_clicked " + button);
		}
	}
}
