using UnityEngine;

/// <summary>
/// The right on-screen stick. Each frame it publishes, in pixels, how far the touch that lies on
/// its GUITexture is from the texture's centre, and 0 when no touch lies on it.
/// </summary>
[System.Serializable]
public class DragControlRight : MonoBehaviour
{
	public static float controlRightX;
	public static float controlRightY;

	void Update ()
	{
		controlRightX = 0;
		controlRightY = 0;
		foreach (Touch touch in Input.touches)
		{
			if (guiTexture.HitTest(touch.position))
			{
				controlRightX = touch.position.x - guiTexture.pixelInset.center.x;
				controlRightY = touch.position.y - guiTexture.pixelInset.center.y;
			}
		}
	}
}
