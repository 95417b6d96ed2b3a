using UnityEngine;

/// <summary>
/// Keyboard flying: the arrow keys stand for the left stick and W/A/S/D for the right, each held
/// key giving a full deflection of 100, and F and G toggle the flaps and the gear.
/// </summary>
[System.Serializable]
public class input_keys : MonoBehaviour
{
	public static float keyLeftX;
	public static float keyLeftY;
	public static float keyRightX;
	public static float keyRightY;

	public static bool flapDown = true;
	public static bool gearDown;

	void Update ()
	{
		keyLeftX = Axis(KeyCode.RightArrow, KeyCode.LeftArrow);
		keyLeftY = Axis(KeyCode.UpArrow, KeyCode.DownArrow);
		keyRightX = Axis(KeyCode.D, KeyCode.A);
		keyRightY = Axis(KeyCode.W, KeyCode.S);

		if (Input.GetKeyDown(KeyCode.F))
		{
			flapDown = !flapDown;
		}
		if (Input.GetKeyDown(KeyCode.G))
		{
			gearDown = !gearDown;
		}
	}

	// Opposite keys held together cancel.
	static float Axis (KeyCode plus, KeyCode minus)
	{
		float value = 0;
		if (Input.GetKey(plus))
		{
			value += 100;
		}
		if (Input.GetKey(minus))
		{
			value -= 100;
		}
		return value;
	}
}
