using UnityEngine;

/// <summary>
/// The on-screen pause button. A touch that begins on its GUITexture toggles it.
/// </summary>
[System.Serializable]
public class ButtonPause : MonoBehaviour
{
	public static bool paused;

	void Update ()
	{
		foreach (Touch touch in Input.touches)
		{
			if (touch.phase == TouchPhase.Began && guiTexture.HitTest(touch.position))
			{
				paused = !paused;
			}
		}
	}
}
