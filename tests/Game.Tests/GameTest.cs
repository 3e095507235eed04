using System;
using System.IO;
using System.Linq;
using RALSALIO;
using RALSALIO.Example;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

namespace Game.Tests
{
	/// <summary>
	/// Starts every test from a clean engine and empty prefs, with the scenes registered as the
	/// start program registers them, and drives the game as that program does.
	/// </summary>
	public abstract class GameTest : IDisposable
	{
		protected readonly StringWriter output = new StringWriter ();
		readonly TextWriter console = Console.Out;

		protected GameTest ()
		{
			Engine.Reset ();
			PlayerPrefs.UseFile (null);
			Application.platform = RuntimePlatform.LinuxPlayer;
			Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			Screen.SetResolution (1280, 720, true);
			UnityEngine.Random.InitState (1);
			LocalNotification.pending.Clear ();
			Console.SetOut (output);
			Program.RegisterScenes ();
		}

		public void Dispose ()
		{
			Engine.Reset ();
			Console.SetOut (console);
		}

		protected static LevelController Levels => Singleton<LevelController>.Instance;
		protected static Player Player => UnityEngine.Object.FindObjectOfType<Player> ();
		protected static PlayerHealth Health => UnityEngine.Object.FindObjectOfType<PlayerHealth> ();

		protected static void Boot ()
		{
			SceneManager.LoadScene (0);
			Engine.Run (1f);
		}

		protected static void Tap (string name)
		{
			GameObject target = Program.Find (name);
			Assert.True (target != null, "no " + name + " on screen");
			target.GetComponent<Button> ().onClick.Invoke ();
			Engine.Run (1f);
		}

		protected static string Text (string name) => Program.Find (name)?.GetComponent<Text> ().text;
		protected static bool Shown (string name) => Program.Find (name) != null;

		/// <summary>Boots, opens the story level's page, loads it and taps okay on its objective.</summary>
		protected static void StartStory (int level)
		{
			Boot ();
			Tap ("Story");
			for (int i = 0; i < level; i++)
				Tap ("Next");
			Tap ("Play");
			Engine.Run (1f);
			Tap ("Okay");
		}

		/// <summary>Boots as a player who has rated the game, and starts free mode.</summary>
		protected static void StartFree ()
		{
			MyPrefs.SetIsMyGameAlreadyRated (true);
			Boot ();
			Tap ("Free");
			Tap ("Play");
			Engine.Run (1f);
			Tap ("Okay");
		}

		protected static void Stick (float x, float y, float seconds)
		{
			Joystick joystick = UnityEngine.Object.FindObjectOfType<Joystick> ();
			joystick.Hold (new Vector2 (x, y));
			Engine.Run (seconds);
			joystick.Release ();
			Engine.Run (0.1f);
		}

		protected static string Clip (GameObject go)
		{
			Animation animation = go.GetComponent<Animation> ();
			return animation.Cast<AnimationState> ().FirstOrDefault (s => animation.IsPlaying (s.name))?.name;
		}

		protected int Count (string line) => output.ToString ().Split ('\n').Count (l => l.Contains (line));
	}
}
