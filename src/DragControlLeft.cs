using UnityEngine;

/// <summary>
/// The left on-screen stick. Each frame it publishes, in pixels, how far the touch that lies on
/// its GUITexture is from the texture's centre, and 0 when no touch lies on it.
/// </summary>
[System.Serializable]
public class DragControlLeft : MonoBehaviour
{
	public static float controlLeftX;
	public static float controlLeftY;

	void Update ()
	{
		controlLeftX = 0;
		controlLeftY = 0;
		foreach (Touch touch in Input.touches)
		{
			if (guiTexture.HitTest(touch.position))
			{
				controlLeftX = touch.position.x - guiTexture.pixelInset.center.x;
				controlLeftY = touch.position.y - guiTexture.pixelInset.center.y;
			}
		}
	}
}
