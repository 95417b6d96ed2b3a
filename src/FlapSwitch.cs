using UnityEngine;

/// <summary>
/// The on-screen flap switch: flaps start down. A touch that begins on its GUITexture toggles it.
/// </summary>
[System.Serializable]
public class FlapSwitch : MonoBehaviour
{
	public static bool flapDown = true;

	void Update ()
	{
		foreach (Touch touch in Input.touches)
		{
			if (touch.phase == TouchPhase.Began && guiTexture.HitTest(touch.position))
			{
				flapDown = !flapDown;
			}
		}
	}
}
