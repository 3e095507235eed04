/*
 * Drives the game from the console and prints what it shows. Main picks the PlayerPrefs file,
 * registers three scene builders and loads scene 0, then runs the engine for a second. After that
 * it reads commands until input ends or a line says "quit". Each command is echoed with "> " and
 * handed to Execute. Execute finds its target by name or path suffix and acts on it. It then runs
 * one more second, except after wait, show and unknown words, which return early.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace RALSALIO.Example
{
	/// <summary>
	/// The start: does Unity's part. It names the prefs file, registers the scenes, loads scene 0
	/// and turns each typed command into a tap, a toggle, a slide or a joystick move.
	/// </summary>
	public static class Program
	{
		/// <summary>
		/// Invariant culture makes "0.5" parse and print with a dot whatever the machine's locale
		/// is.
		/// </summary>
		static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;

		public static void Main ()
		{
			// If the environment variable is unset, the file is "playerprefs.json".
			PlayerPrefs.UseFile (Environment.GetEnvironmentVariable ("PLAYERPREFS_FILE") ?? "playerprefs.json");
			RegisterScenes ();
			SceneManager.LoadScene (0);
			// Gives the boot scene one second to run before the first command is read. Execute
			// takes the same step after each action.
			Engine.Run (1f);
			string line;
			// The echo puts each command in the transcript ahead of the output it causes.
			while ((line = Console.ReadLine ()) != null && line.Trim () != "quit") {
				Console.WriteLine ("> " + line);
				// RemoveEmptyEntries collapses repeated spaces: "tap   Play" gives ["tap",
				// "Play"]. A blank line gives an empty array, which Execute ignores.
				Execute (line.Trim ().Split (' ', StringSplitOptions.RemoveEmptyEntries));
			}
		}

		/// <summary>Scene 0 boots the services, 1 is the main menu, 2 the game.</summary>
		public static void RegisterScenes ()
		{
			SceneManager.Register (0, () => {
				Spawn ("Prefabs/Services");
				SceneManager.LoadSceneAsync (1);
			});
			SceneManager.Register (1, () => {
				Spawn ("Prefabs/MainMenuScreen");
				new GameObject ("PlayBackgroundAd").AddComponent<PlayBackgroundAd> ();
			});
			SceneManager.Register (2, () => {
				Spawn ("Prefabs/Game");
				Spawn ("Prefabs/City");
			});
		}

		/// <summary>A scene's objects keep their prefab's name.</summary>
		static void Spawn (string path)
		{
			// Instantiate names the clone "Game(Clone)". Renaming it to the last part of the path
			// ("Prefabs/Game" gives "Game") lets Find match it by the plain name.
			UnityEngine.Object.Instantiate (Resources.Load<GameObject> (path)).name = Path.GetFileName (path);
		}

		/// <summary>The last-made active object of that name, or whose path ends with it.</summary>
		public static GameObject Find (string name)
		{
			// The "/" prefix makes the suffix match whole names only. For an object at
			// "Canvas/Panel/Play", "Panel/Play" matches but "anel/Play" does not.
			return UnityEngine.Object.FindObjectsOfType<Transform> ().LastOrDefault (t => t.name == name || PathOf (t).EndsWith ("/" + name))?.gameObject;
		}

		/// <summary>
		/// Builds the path recursively from the root down, for example "Canvas/Panel/Play".
		/// </summary>
		static string PathOf (Transform t) => t.parent == null ? t.name : PathOf (t.parent) + "/" + t.name;

		static void Execute (string[] words)
		{
			if (words.Length == 0)
				return;
			// Find runs for every command, including those that never use the result.
			string arg = words.Length > 1 ? words [1] : "";
			GameObject target = Find (arg);
			switch (words [0]) {
			case "tap":
				// The pattern fails both when nothing is found and when the object has no Button,
				// so both cases print the same message.
				if (target?.GetComponent<Button> () is Button button)
					button.onClick.Invoke ();
				else
					Console.WriteLine ("No button " + arg);
				break;
			case "toggle":
				// The state word is required. Only "on" turns the toggle on; any other word turns
				// it off.
				if (target?.GetComponent<Toggle> () is Toggle toggle && words.Length > 2)
					toggle.isOn = words [2] == "on";
				else
					Console.WriteLine ("No toggle " + arg);
				break;
			case "slide":
				if (target?.GetComponent<Slider> () is Slider slider && words.Length > 2)
					slider.value = float.Parse (words [2], Invariant);
				else
					Console.WriteLine ("No slider " + arg);
				break;
			case "stick":
			case "release":
				// Both commands act on whichever Joystick is found. For "stick", X comes from the
				// second word and Y from the third.
				Joystick joystick = UnityEngine.Object.FindObjectOfType<Joystick> ();
				if (joystick == null)
					Console.WriteLine ("No joystick");
				else if (words [0] == "release")
					joystick.Release ();
				else
					joystick.Hold (new Vector2 (float.Parse (arg, Invariant), float.Parse (words [2], Invariant)));
				break;
			case "wait":
				// Runs the engine for the given seconds and returns, skipping the extra second
				// that other commands get.
				Engine.Run (float.Parse (arg, Invariant));
				return;
			case "show":
				Show ();
				return;
			default:
				Console.WriteLine ("Commands: tap NAME, toggle NAME on|off, slide NAME VALUE, stick X Y, release, wait SECONDS, show, quit");
				return;
			}
			// Runs even when the command only printed a "No ..." message.
			Engine.Run (1f);
		}

		static void Show ()
		{
			foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform> ()) {
				GameObject go = t.gameObject;
				if (go.GetComponent<Text> () is Text text)
					Console.WriteLine (go.name + ": " + text.text);
				if (go.GetComponent<Button> () != null)
					Console.WriteLine ("[" + go.name + "]");
				if (go.GetComponent<Toggle> () is Toggle toggle)
					Console.WriteLine (go.name + ": " + (toggle.isOn ? "on" : "off"));
				if (go.GetComponent<Slider> () is Slider slider)
					Console.WriteLine (go.name + ": " + slider.value.ToString ("0.00", Invariant));
				// Only images filled below 1 are printed, which keeps fully drawn images out of
				// the list.
				if (go.GetComponent<Image> () is Image image && image.fillAmount < 1f)
					Console.WriteLine (go.name + ": fill " + image.fillAmount.ToString ("0.00", Invariant));
				if (go.CompareTag ("Player")) {
					Vector3 p = t.position;
					Animation animation = go.GetComponent<Animation> ();
					// Animation enumerates its AnimationStates. The first one playing is named, or
					// "-" if none is.
					string clip = animation.Cast<AnimationState> ().FirstOrDefault (s => animation.IsPlaying (s.name))?.name ?? "-";
					Console.WriteLine (string.Format (Invariant, "Player: {0:0.00} {1:0.00} {2:0.00} {3}", p.x, p.y, p.z, clip));
				}
			}
		}
	}
}
