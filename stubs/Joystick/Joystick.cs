// Stand-in for the on-screen joystick plug-in: while held it sends the player the plug-in's
// messages each frame. Written for this project from the game's handlers; not the plug-in.
using UnityEngine;

public class Joystick : MonoBehaviour
{
	Vector2 value;
	bool held, moving;

	public void Hold (Vector2 v)
	{
		value = v;
		held = true;
	}

	public void Release ()
	{
		held = moving = false;
		GameObject player = GameObject.FindGameObjectWithTag ("Player");
		if (player)
			player.SendMessage ("On_JoystickMoveEnd");
	}

	void Update ()
	{
		GameObject player = GameObject.FindGameObjectWithTag ("Player");
		if (!held || !player)
			return;
		if (!moving) {
			moving = true;
			player.SendMessage ("On_JoystickMoveStart");
		}
		player.SendMessage ("On_JoystickMove", value);
		player.SendMessage ("On_JoystickMoveSpeed", value);
	}
}
