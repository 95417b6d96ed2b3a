/*
 * Each test loads a scene through Play.Load, drives it with scripted frames of touches and keys,
 * then checks the static state of the control classes, the throttle and the aircraft's relative
 * force. The last test sends console input and output through strings, runs Program.Main on a
 * readme-style command line and on refused input, and checks the exit codes and the printed lines.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>The rules of the controls and of the start that the jobs rest on.</summary>
public class RuleTests
{
	[Fact]
	public void TouchOffTheControlsChangesNothingAndAReleasedStickCentres()
	{
		Scene scene = Play.Load("AircraftController");
		scene.Frame("touch 50 150 touch 750 20");
		Assert.Equal(-50f, DragControlLeft.controlLeftX);
		Assert.Equal(-80f, DragControlRight.controlRightY);

		// None of these touches lands on a stick or switch, so both sticks return to zero while
		// flap down, gear up and pause off stay as they are.
		scene.Frame("touch 400 300 touch 200 200 touch 600 380");
		Assert.Equal(0f, DragControlLeft.controlLeftX);
		Assert.Equal(0f, DragControlRight.controlRightY);
		Assert.True(FlapSwitch.flapDown);
		Assert.False(GearSwitch.gearDown);
		Assert.False(ButtonPause.paused);
	}

	[Fact]
	public void ATouchHeldOnASwitchOrAKeyHeldTogglesOnce()
	{
		Scene scene = Play.Load("mosquito", keys: true);
		// The same touches and keys are held for two frames, so a second flip would undo the
		// first; the asserts show one flip each.
		scene.Frames(2, "touch 300 50 touch 500 50 touch 400 400 key F key G");
		Assert.False(FlapSwitch.flapDown);
		Assert.True(GearSwitch.gearDown);
		Assert.True(ButtonPause.paused);
		Assert.False(input_keys.flapDown);
		Assert.True(input_keys.gearDown);
	}

	[Fact]
	public void OppositeKeysCancel()
	{
		Scene scene = Play.Load("P38FlightController", keys: true);
		// Pressing both keys of each opposite pair gives zero on every axis.
		scene.Frame("key LeftArrow key RightArrow key UpArrow key DownArrow key A key D key W key S");
		Assert.Equal(0f, input_keys.keyLeftX);
		Assert.Equal(0f, input_keys.keyLeftY);
		Assert.Equal(0f, input_keys.keyRightX);
		Assert.Equal(0f, input_keys.keyRightY);

		// With one key of a pair held, its axis goes to the full -100.
		scene.Frame("key LeftArrow key DownArrow key A key S");
		Assert.Equal(-100f, input_keys.keyLeftX);
		Assert.Equal(-100f, input_keys.keyRightY);
	}

	[Theory]
	[InlineData("AircraftController")]
	[InlineData("P38FlightController")]
	[InlineData("mosquito")]
	public void NoThrustAtThrottleTwoOrLessEvenAfterTwoSeconds(string aircraft)
	{
		Scene scene = Play.Load(aircraft);
		// A touch at the top edge holds the throttle in 0.5..2 for 120 frames, and no forward
		// force may build up.
		scene.Frames(120, "touch 700 1");
		Assert.InRange(scene.Float("throttle"), 0.5f, 2f);
		Assert.Equal(0f, scene.aircraft.rigidbody.relativeForce.z);
	}

	[Fact]
	public void TheStartRunsTheReadmeExampleAndRefusesWhatItDoesNotKnow()
	{
		TextWriter console = Console.Out;
		StringWriter output = new StringWriter();
		// The finally block restores the console, so a failed assert does not leave later output
		// captured.
		Console.SetOut(output);
		try
		{
			Console.SetIn(new StringReader("touch 150 150 touch 650 180 velocity 0 0 40\n"));
			Assert.Equal(0, Program.Main(new[] { "mosquito", "Roll=50", "Pitch=50", "Yaw=50", "PhysicsSpeed=80", "ModeNumber=1" }));
			Console.SetIn(new StringReader("wind 1\n"));
			// A run returns 0, an input line it cannot read returns 2 and an unknown aircraft
			// returns 1.
			Assert.Equal(2, Program.Main(new[] { "mosquito" }));
			Assert.Equal(1, Program.Main(new[] { "Spitfire" }));
		}
		finally
		{
			Console.SetOut(console);
		}
		string[] lines = output.ToString().Split(Environment.NewLine);
		Assert.StartsWith("frame 1 throttle=2.25 throttleLag=180 velAir=40 pitch=10 ", lines[0]);
		Assert.Equal("aileronR euler=(10, 0, 0) rotation=(0, 0, 0, 1) position=(0, 0, 0) alpha=1 active=true", Array.Find(lines, line => line.StartsWith("aileronR ")));
		// The second-to-last entry is used because output that ends in a newline leaves an empty
		// last entry after Split.
		Assert.Equal("AIRCRAFT is one of: AircraftController, P38FlightController, mosquito", lines[lines.Length - 2]);
	}
}
