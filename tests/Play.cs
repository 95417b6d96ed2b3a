using UnityEngine;
using Xunit;

// The controls keep their state in statics, as in the game: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Loads a scene of the start with fresh controls and the given saved settings.</summary>
static class Play
{
	public static Scene Load(string aircraft, int mode = 1, int physicsSpeed = 80, int roll = 50, int pitch = 50, int yaw = 50, bool keys = false)
	{
		FlapSwitch.flapDown = true;
		GearSwitch.gearDown = false;
		ButtonPause.paused = false;
		input_keys.flapDown = true;
		input_keys.gearDown = false;
		PlayerPrefs.SetInt("Roll", roll);
		PlayerPrefs.SetInt("Pitch", pitch);
		PlayerPrefs.SetInt("Yaw", yaw);
		PlayerPrefs.SetInt("PhysicsSpeed", physicsSpeed);
		PlayerPrefs.SetInt("ModeNumber", mode);
		return new Scene(aircraft, keys);
	}

	/// <summary>Runs the same input line for count frames.</summary>
	public static void Frames(this Scene scene, int count, string line)
	{
		for (int i = 0; i < count; i++)
		{
			scene.Frame(line);
		}
	}

	public static float Float(this Scene scene, string name)
	{
		return (float)scene.Field(name);
	}

	public static Transform Part(this Scene scene, string name)
	{
		object part = scene.Field(name);
		return part is GameObject o ? o.transform : ((Component)part).transform;
	}
}
