using UnityEngine;

/// <summary>
/// The on-screen gear switch: the gear starts up. A touch that begins on its GUITexture toggles it.
/// </summary>
[System.Serializable]
public class GearSwitch : MonoBehaviour
{
	public static bool gearDown;

	void Update ()
	{
		foreach (Touch touch in Input.touches)
		{
			if (touch.phase == TouchPhase.Began && guiTexture.HitTest(touch.position))
			{
				gearDown = !gearDown;
			}
		}
	}
}
