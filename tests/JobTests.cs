/*
 * Drives each aircraft script through Play.Load and Scene frames and checks the numbers the script
 * leaves on parts, fields and the rigidbody. Touch points are chosen against the fixed rectangles
 * Scene gives the controls: left stick 0..200 square centred at (100, 100), right stick 600..800
 * by 0..200 centred at (700, 100), flap switch 250..350, gear switch 450..550, pause button
 * 350..450 by 380..480. Near checks allow an absolute error of 1e-3.
 */
using UnityEngine;
using Xunit;

/// <summary>One test for each job of the flight game, through the start's scene and frames.</summary>
public class JobTests
{
	/// <summary>
	/// Assert.Equal with a tolerance passes when the absolute difference is at most this.
	/// </summary>
	const double tolerance = 1e-3;

	static void Near(double expected, double actual)
	{
		Assert.Equal(expected, actual, tolerance);
	}

	/// <summary>
	/// Compares axis by axis, so a failure shows the first axis that is off.
	/// </summary>
	static void Near(Vector3 expected, Vector3 actual)
	{
		Near(expected.x, actual.x);
		Near(expected.y, actual.y);
		Near(expected.z, actual.z);
	}

	[Theory]
	[InlineData("AircraftController", "rudder", "tailwheelGroup", "tailwheel", -1)]
	[InlineData("P38FlightController", "rudderL rudderR", "nosewheelGroup", "nosewheel", 1)]
	[InlineData("mosquito", "rudder", "tailwheelGroup", "tailwheel", -1)]
	public void Mode1LeftStickRollsAndPitchesRightStickYawsAndSetsThrottle(string aircraft, string rudders, string wheelGroup, string wheel, int wheelSign)
	{
		Scene scene = Play.Load(aircraft);
		// Left stick 50 right and 50 up, right stick 50 left and centred in height.
		string report = scene.Frame("velocity 0 0 10 touch 150 150 touch 650 100");

		// The stub wraps angles into 0..360, so a deflection of -10 degrees reads 350.
		Near(10, scene.Part("aileronR").localEulerAngles.x);
		Near(350, scene.Part("aileronL").localEulerAngles.x);
		Near(350, scene.Part("elevators").localEulerAngles.x);
		foreach (string rudder in rudders.Split(' '))
		{
			Near(0.125, scene.Part(rudder).localRotation.y);
		}
		// wheelSign flips the expected sign for the P38FlightController nosewheel against the
		// tailwheels.
		Near(-0.125 * wheelSign, scene.Part(wheelGroup).localRotation.y);
		Near(-7.5 * wheelSign, ((WheelCollider)scene.Field(wheel)).steerAngle);
		// The spaces on both sides pin the whole value, so 100 cannot match 1000.
		Assert.Contains(" throttleLag=100 ", report);
		// relativeTorque comes last in the report, so EndsWith checks the full vector.
		Assert.EndsWith(" relativeTorque=(500, -1000, -1100)", report);

		// At rest the wheel stands straight.
		scene.Frame("velocity 0 0 0 touch 150 150 touch 650 100");
		// Exact equality: at rest the steer angle must be exactly 0, not merely near it.
		Assert.Equal(0f, ((WheelCollider)scene.Field(wheel)).steerAngle);
	}

	[Theory]
	[InlineData("AircraftController", "tailwheel")]
	[InlineData("P38FlightController", "nosewheel")]
	[InlineData("mosquito", "tailwheel")]
	public void Mode2SwapsTheSticks(string aircraft, string wheel)
	{
		// The script reads mode 2 from the ModeNumber setting that Play.Load saves.
		Scene scene = Play.Load(aircraft, mode: 2);
		scene.Frame("touch 150 150 touch 650 100");
		// This first frame has zero velocity, so the wheel must stand exactly straight.
		Assert.Equal(0f, ((WheelCollider)scene.Field(wheel)).steerAngle);
		scene.Frame("velocity 0 0 10 touch 150 150 touch 650 100");

		Near(350, scene.Part("aileronR").localEulerAngles.x);
		Near(0, scene.Part("elevators").localEulerAngles.x);
		Near(150, scene.Float("throttleLag"));
		Near(new Vector3(0, 1000, 1100), scene.aircraft.rigidbody.relativeTorque);
	}

	[Theory]
	[InlineData("AircraftController")]
	[InlineData("P38FlightController")]
	[InlineData("mosquito")]
	public void KeyboardHidesTheSticksAndFliesWithKeys(string aircraft)
	{
		Scene scene = Play.Load(aircraft, keys: true);
		// The touch at 100 100 is the left stick's centre, but with keys set the sticks are hidden
		// and get no Update. RightArrow gives 100 where the touch test gave 50, so the aileron
		// reads 20 instead of 10.
		scene.Frame("key RightArrow key W key F key G touch 100 100");

		Near(20, scene.Part("aileronR").localEulerAngles.x);
		Near(200, scene.Float("throttleLag"));
		// F and G are first held in this frame, so each toggles once from Play.Load's defaults:
		// flaps from down to up, gear from up to down.
		Assert.False((bool)scene.Field("flapDown"));
		Assert.True((bool)scene.Field("gearDown"));
		Assert.False(((GUITexture)scene.Field("leftControl")).active);
		Assert.False(((GUITexture)scene.Field("rightControl")).active);
	}

	[Theory]
	[InlineData("AircraftController")]
	[InlineData("P38FlightController")]
	[InlineData("mosquito")]
	public void FlapSwitchTogglesTheFlapsAndTheirLift(string aircraft)
	{
		Scene scene = Play.Load(aircraft);
		scene.Frame("velocity 0 0 10");
		// Flaps start down, read as 330 after wrapping.
		Near(330, scene.Part("flapL").localEulerAngles.x);
		Near(4100, scene.aircraft.rigidbody.relativeForce.y);

		// 300 50 lies in the flap switch rectangle.
		scene.Frame("touch 300 50");
		Near(0, scene.Part("flapR").localEulerAngles.x);
		Near(2000, scene.aircraft.rigidbody.relativeForce.y);

		// The empty frame lifts the finger, so the next touch at the same point is Began again and
		// toggles; without it that touch would be Stationary.
		scene.Frame("");
		scene.Frame("touch 300 50");
		Near(330, scene.Part("flapR").localEulerAngles.x);
	}

	[Theory]
	[InlineData("AircraftController", "tailwheelGroup", 0.71f, "rightOuterDoor")]
	[InlineData("P38FlightController", "nosewheelGroup", 0.66f, "noseDoor")]
	[InlineData("mosquito", "tailwheelGroup", 0.675f, "wheelcoverL")]
	public void GearSwitchMovesTheGearWheelsAndDoorsToTheLimitAndBack(string aircraft, string group, float limit, string door)
	{
		Scene scene = Play.Load(aircraft);
		scene.Frames(5, "");
		// A door turns and a wheel cover slides.
		Transform moving = scene.Part(door);
		// The sum of rotation x, rotation z and position x changes whether the door turns or
		// slides, so one number serves every aircraft.
		float doorUp = moving.localRotation.x + moving.localRotation.z + moving.localPosition.x;

		// 500 50 lies in the gear switch rectangle.
		scene.Frame("touch 500 50");
		Near(0.0144, scene.Part("leftwheel").localPosition.y);
		scene.Frames(150, "");
		// The range allows the group up to 0.01 past its limit.
		Assert.InRange(scene.Part(group).localRotation.x, limit, limit + 0.01f);
		Assert.True(scene.Part("leftwheel").localPosition.y > 0.9);
		float doorDown = moving.localRotation.x + moving.localRotation.z + moving.localPosition.x;
		Assert.True(System.Math.Abs(doorDown - doorUp) > 0.01);

		scene.Frame("touch 500 50");
		scene.Frames(150, "");
		Assert.InRange(scene.Part(group).localRotation.x, -0.01f, 0.001f);
		Assert.InRange(scene.Part("leftwheel").localPosition.y, -0.015f, 0.001f);
		// Opening in steps of 0.1 or more, the P-38's nose door may pass its first place by a step.
		float doorBack = moving.localRotation.x + moving.localRotation.z + moving.localPosition.x;
		// Coming back, the door must end nearer its up pose than half the distance it opened.
		Assert.True(System.Math.Abs(doorBack - doorUp) < System.Math.Abs(doorDown - doorUp) / 2);
	}

	[Theory]
	[InlineData("AircraftController")]
	[InlineData("P38FlightController")]
	[InlineData("mosquito")]
	public void PauseStopsTimeMutesTheSoundAndHoldsPhysics(string aircraft)
	{
		// physicsSpeed 40 gives timeScale 0.5 once unpaused, as the last report checks.
		Scene scene = Play.Load(aircraft, physicsSpeed: 40);
		// 400 400 lies in the pause rectangle.
		string report = scene.Frame("touch 400 400");
		Assert.Contains(" paused=true ", report);
		// Paused, timeScale is 0, so no physics step runs and the cleared forces stay zero.
		Assert.Contains(" timeScale=0 force=(0, 0, 0) ", report);
		Assert.True(((AudioSource)scene.Field("audioIdle2")).mute);

		scene.Frame("");
		report = scene.Frame("touch 400 400");
		Assert.Contains(" paused=false ", report);
		Assert.False(((AudioSource)scene.Field("audio2")).mute);
		// The unpausing frame owes half a step and runs none; this frame completes the step, and
		// one FixedUpdate adds the weight.
		Assert.Contains(" timeScale=0.5 force=(0, -200000, 0) ", scene.Frame(""));
	}

	[Theory]
	[InlineData("AircraftController", 150.75)]
	[InlineData("P38FlightController", 151.75)]
	[InlineData("mosquito", 113.75)]
	public void EngineThrottleLagsItsTargetAndDrivesPropsSoundAndThrust(string aircraft, double propAngle)
	{
		Scene scene = Play.Load(aircraft);
		scene.Frame("");
		AudioSource engine = (AudioSource)scene.Field("audio1");
		AudioSource idle = (AudioSource)scene.Field("audioIdle1");
		Near(1.25, scene.Float("throttle"));
		Near(0.275, scene.Float("power"));
		Near(propAngle, scene.Part("prop").localEulerAngles.x);
		Near(1.433, engine.pitch);
		Near(0.6, engine.volume);
		Near(2.25, idle.pitch);
		Near(0, idle.volume);
		Assert.False(engine.isPlaying);

		// After 99 frames the first engine sound is playing but the second is not; it has started
		// after 209.
		scene.Frames(98, "");
		Assert.True(engine.isPlaying);
		Assert.False(((AudioSource)scene.Field("audio2")).isPlaying);
		Near(0, scene.aircraft.rigidbody.relativeForce.z);

		scene.Frames(110, "");
		Assert.True(((AudioSource)scene.Field("audio2")).isPlaying);
		// Thrust is checked against power times 20000, so it follows whatever power the script has
		// reached.
		Near(scene.Float("power") * 20000, scene.aircraft.rigidbody.relativeForce.z);
		Near(0.035, ((GameObject)scene.Field("prop2")).renderer.material.color.a);
		Near(0.35, ((GameObject)scene.Field("propblur2")).renderer.material.color.a);
	}

	[Theory]
	[InlineData("AircraftController")]
	[InlineData("P38FlightController")]
	[InlineData("mosquito")]
	public void FlightForcesWeightLiftDragGlideAndDiveRecovery(string aircraft)
	{
		Scene scene = Play.Load(aircraft);
		scene.Frame("velocity 0 0 100");
		// The weight reads (0, -200000, 0) for every aircraft.
		Near(new Vector3(0, -200000, 0), scene.aircraft.rigidbody.force);
		Near(41000, scene.aircraft.rigidbody.relativeForce.y);
		Near(1.41, scene.aircraft.rigidbody.drag);

		// Throttle held below 10, flying 30 degrees nose down: the glide force builds by 5 a step.
		scene.Frame("velocity 0 0 50 air angles 30 0 0 touch 700 1");
		// 700 1 is the right stick 99 pixels below its centre, holding the throttle low.
		scene.Frame("touch 700 1");
		Near(10, scene.Float("glideforce"));
		// Two frames at 5 a step give 10, and the forward force reads 500, 50 times the glide
		// force.
		Near(500, scene.aircraft.rigidbody.relativeForce.z);
		// At 350 the glide force is back at 0.
		scene.Frame("angles 350 0 0 touch 700 1");
		Near(0, scene.Float("glideforce"));

		// Sinking fast on low throttle, nose past 160: a pitch torque toward level, reversed inverted.
		scene.Frame("velocity 0 -50 0 angles 200 0 0 touch 700 1");
		// Angle 200 is past 160, so the torque is on; rolling to 180 reverses it, and at 90 it is
		// off.
		Near(new Vector3(30000, 0, 0), scene.aircraft.rigidbody.relativeTorque);
		scene.Frame("angles 200 0 180 touch 700 1");
		Near(new Vector3(-30000, 0, 0), scene.aircraft.rigidbody.relativeTorque);
		scene.Frame("angles 90 0 0 touch 700 1");
		Near(new Vector3(0, 0, 0), scene.aircraft.rigidbody.relativeTorque);
	}

	[Theory]
	[InlineData("AircraftController")]
	[InlineData("mosquito")]
	public void TailWheelLiftsOnAFastGroundRollWhileTheStickIsHeldBack(string aircraft)
	{
		Scene scene = Play.Load(aircraft);
		// 700 199 is the right stick 99 pixels above its centre.
		scene.Frames(80, "velocity 0 0 30 touch 700 199");
		float lowered = scene.Part("tailwheel").localPosition.y;
		Assert.True(lowered < -0.33f);

		// 100 1 is the left stick 99 pixels below its centre; in two frames the tail wheel rises
		// by 0.04 in all.
		scene.Frames(2, "touch 700 199 touch 100 1");
		Near(lowered + 0.04, scene.Part("tailwheel").localPosition.y);

		// Slow again, it settles back to -0.3.
		scene.Frames(25, "velocity 0 0 0");
		Assert.InRange(scene.Part("tailwheel").localPosition.y, -0.3f, -0.29f);
	}

	[Theory]
	[InlineData("AircraftController", "tailwheelGroup")]
	[InlineData("P38FlightController", "nosewheelGroup")]
	[InlineData("mosquito", "tailwheelGroup")]
	public void ContactGroundsTheAircraftAndOnlyThenTheWheelSteers(string aircraft, string wheelGroup)
	{
		Scene scene = Play.Load(aircraft);
		// 750 100 is the right stick 50 pixels right of centre; in the air the wheel group stays
		// straight.
		Assert.Contains(" flying=true ", scene.Frame("air touch 750 100"));
		Near(0, scene.Part(wheelGroup).localRotation.y);

		Assert.Contains(" flying=false ", scene.Frame("ground touch 750 100"));
		// A frame with neither word stays grounded, since only ground and air change grounded.
		Assert.Contains(" flying=false ", scene.Frame("touch 750 100"));
		// Abs because the sign differs between tail and nose wheels.
		Near(0.125, System.Math.Abs(scene.Part(wheelGroup).localRotation.y));
	}

	[Theory]
	[InlineData("AircraftController")]
	[InlineData("P38FlightController")]
	[InlineData("mosquito")]
	public void SettingsScaleTorquesAndTimeAndPickTheLayout(string aircraft)
	{
		// At timeScale 0.5 the first frame runs no physics step and the second runs one, as the
		// two reports show.
		Scene scene = Play.Load(aircraft, physicsSpeed: 40, roll: 100, pitch: 25, yaw: 0);
		Assert.Contains(" timeScale=0.5 force=(0, 0, 0) ", scene.Frame("velocity 0 0 10 touch 150 150 touch 650 100"));
		Assert.Contains(" timeScale=0.5 force=(0, -200000, 0) ", scene.Frame("touch 150 150 touch 650 100"));
		Near(new Vector3(250, 0, -2200), scene.aircraft.rigidbody.relativeTorque);

		// With mode 3 the same touches move no surface, set no throttle and give no torque.
		scene = Play.Load(aircraft, mode: 3);
		scene.Frame("velocity 0 0 10 touch 150 150 touch 650 100");
		Near(0, scene.Part("aileronR").localEulerAngles.x);
		Near(0, scene.Float("throttleLag"));
		Near(new Vector3(0, 0, 0), scene.aircraft.rigidbody.relativeTorque);
	}

	[Theory]
	[InlineData("AircraftController")]
	[InlineData("P38FlightController")]
	[InlineData("mosquito")]
	public void EscapeLoadsTheMenu(string aircraft)
	{
		Scene scene = Play.Load(aircraft);
		Assert.NotNull(scene.Frame(""));
		// Escape is first held in this frame; Frame returns null once level 0 is loaded.
		Assert.Null(scene.Frame("key Escape"));
		Assert.Equal(0, Application.loadedLevel);
	}
}
