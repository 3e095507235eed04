// Stand-in for the device's local notifications plug-in (LocalNotification): keeps the pending
// notifications in a list and prints each change. Written for this project; not the plug-in.
using System;
using System.Collections.Generic;

public static class LocalNotification
{
	public class Pending
	{
		public int id;
		public long delaySeconds;
		public string message;
	}

	public static readonly List<Pending> pending = new List<Pending> ();

	public static void SendNotification (int id, long delaySeconds, string message)
	{
		pending.Add (new Pending { id = id, delaySeconds = delaySeconds, message = message });
		Console.WriteLine ($"Notification: scheduled {id} in {delaySeconds} s: {message}");
	}

	public static void CancelNotification (int id)
	{
		pending.RemoveAll (p => p.id == id);
		Console.WriteLine ($"Notification: cancelled {id}");
	}
}
