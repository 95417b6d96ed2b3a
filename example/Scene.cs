/*
 * Builds one aircraft's scene by hand and steps it one frame per input line. The constructor
 * creates the flap, gear and pause controls, then the plane with its script, and gives each
 * GameObject or Component field of the script a fresh object. Every object goes into objects in
 * creation order, and Send delivers Start, Update and FixedUpdate to each active one in that
 * order. Frame turns the words into the static Input state, sends Update, advances Time and runs
 * the owed physics steps, then reads fields back by reflection for the report.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Does the engine's part for one aircraft: loads its scene, runs one frame for each line of input
/// and reports what the scripts computed.
/// </summary>
public class Scene
{
	public static readonly string[] aircraftNames = { "AircraftController", "P38FlightController", "mosquito" };

	/// <summary>
	/// Seconds of real time per frame; game time gains this times timeScale, so at timeScale 0.5 a
	/// frame gains 0.01.
	/// </summary>
	const float frameTime = 0.02f;

	/// <summary>
	/// Read from the script for every report in this order; each name must be a public field of
	/// every listed aircraft, or Field throws.
	/// </summary>
	static readonly string[] reported = { "throttle", "throttleLag", "velAir", "pitch", "glideforce", "flying", "paused", "gearDown", "flapDown" };

	public MonoBehaviour aircraft;

	readonly List<GameObject> objects = new List<GameObject>();
	readonly List<FieldInfo> parts = new List<FieldInfo>();
	/// <summary>
	/// Touch points of the previous frame: a touch at exactly the same coordinates is Stationary,
	/// any other is Began, and only Began toggles the switches.
	/// </summary>
	HashSet<(float, float)> lastTouches = new HashSet<(float, float)>();
	/// <summary>
	/// Set by the ground word and cleared by air; while set, each physics step first sends
	/// OnCollisionStay.
	/// </summary>
	bool grounded;
	double gameTime;
	/// <summary>
	/// Fractional physics steps carried between frames: timeScale 0.5 adds 0.5 a frame, so frame 1
	/// runs no FixedUpdate, frame 2 reaches 1.0 and runs one, and so on.
	/// </summary>
	double stepsOwed;
	int frame;

	/// <summary>Loads the scene as the engine would, then ticks keyControl when keys is set.</summary>
	public Scene (string aircraftName, bool keys)
	{
		// Time and Input are static, so they are reset for each new scene; the switches' own
		// statics are left as they are.
		Time.time = 0;
		Time.timeScale = 1;
		Input.keys.Clear();
		Input.touches = new Touch[0];
		// The flight is not the menu, which is level 0.
		Application.loadedLevel = 1;

		// Created before the plane, so in each frame these controls read the touches in their
		// Update before the aircraft script's Update runs.
		Control(Part("FlapSwitch"), typeof(FlapSwitch), new Rect(250, 0, 100, 100));
		Control(Part("GearSwitch"), typeof(GearSwitch), new Rect(450, 0, 100, 100));
		Control(Part("ButtonPause"), typeof(ButtonPause), new Rect(350, 380, 100, 100));

		Type type = typeof(mosquito).Assembly.GetType(aircraftName);
		GameObject plane = new GameObject(aircraftName);
		plane.AddComponent<Rigidbody>();
		// Added before the script, so in each frame input_keys sets the key axes before the script
		// reads them.
		plane.AddComponent<input_keys>();
		aircraft = (MonoBehaviour)plane.AddComponent(type);
		foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
		{
			// The left stick's rectangle 0..200 has its centre at (100, 100), so a touch at 150
			// 150 reads +50, +50; the right stick's centre is (700, 100).
			if (field.Name == "leftControl")
			{
				field.SetValue(aircraft, Control(Part(field.Name), typeof(DragControlLeft), new Rect(0, 0, 200, 200)));
			}
			else if (field.Name == "rightControl")
			{
				field.SetValue(aircraft, Control(Part(field.Name), typeof(DragControlRight), new Rect(600, 0, 200, 200)));
			}
			else if (field.FieldType == typeof(GameObject))
			{
				// A Component-typed field instead gets that component added to a fresh object;
				// both kinds of object carry a Renderer from Part.
				field.SetValue(aircraft, Part(field.Name));
			}
			else if (typeof(Component).IsAssignableFrom(field.FieldType))
			{
				field.SetValue(aircraft, Part(field.Name).AddComponent(field.FieldType));
			}
			else
			{
				// Fields of any other type keep the script's own values and stay out of parts.
				continue;
			}
			parts.Add(field);
		}
		// Added last, so Send reaches the plane after every part and control.
		objects.Add(plane);

		// Start runs before keyControl is set to true; key flying takes effect from the first
		// Frame's Update.
		Send("Start");
		if (keys)
		{
			type.GetField("keyControl").SetValue(aircraft, true);
		}
	}

	/// <summary>A field of the aircraft script.</summary>
	public object Field (string name)
	{
		// GetField returns null for a name the script has no public field of, and GetValue then
		// throws NullReferenceException.
		return aircraft.GetType().GetField(name).GetValue(aircraft);
	}

	/// <summary>Runs one frame of input words; returns its report, or null once the menu is loaded.</summary>
	public string Frame (string line)
	{
		frame++;
		List<Touch> touches = new List<Touch>();
		HashSet<(float, float)> touched = new HashSet<(float, float)>();
		HashSet<KeyCode> keys = new HashSet<KeyCode>();
		// Splitting on null separators splits on any whitespace; an empty line gives no words, so
		// the frame runs with no touches and no keys.
		string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		for (int i = 0; i < words.Length; i++)
		{
			switch (words[i])
			{
			// Words with arguments consume them with ++i: a missing argument throws
			// IndexOutOfRangeException, a bad number FormatException and an unknown key
			// ArgumentException, which Program reports with exit code 2.
			case "touch":
				(float, float) point = (Number(words[++i]), Number(words[++i]));
				Touch touch = new Touch();
				touch.position = new Vector2(point.Item1, point.Item2);
				touch.phase = lastTouches.Contains(point) ? TouchPhase.Stationary : TouchPhase.Began;
				touched.Add(point);
				touches.Add(touch);
				break;
			case "key":
				keys.Add(Enum.Parse<KeyCode>(words[++i]));
				break;
			case "velocity":
				aircraft.rigidbody.velocity = new Vector3(Number(words[++i]), Number(words[++i]), Number(words[++i]));
				break;
			case "angles":
				aircraft.transform.eulerAngles = new Vector3(Number(words[++i]), Number(words[++i]), Number(words[++i]));
				break;
			case "ground":
				grounded = true;
				// Sent only to the plane's components, while the line is parsed, so before this
				// frame's Update.
				aircraft.gameObject.SendMessage("OnCollisionEnter");
				break;
			case "air":
				grounded = false;
				aircraft.gameObject.SendMessage("OnCollisionExit");
				break;
			default:
				throw new FormatException("unknown word " + words[i]);
			}
		}
		Input.touches = touches.ToArray();
		// Input.keys still holds last frame's set here, so keysDown gets only keys newly held: F
		// held for two frames toggles the flaps once.
		Input.keysDown = new HashSet<KeyCode>(keys.Except(Input.keys));
		Input.keys = keys;
		lastTouches = touched;

		Send("Update");
		// A script that loads level 0 in Update ends the run: no time passes and no report is
		// made.
		if (Application.loadedLevel == 0)
		{
			return null;
		}

		Rigidbody body = aircraft.rigidbody;
		// The stub body only adds forces up, so they are cleared each frame and the report shows
		// the sum of this frame's steps; a frame with no step reports zero.
		body.force = body.relativeForce = body.relativeTorque = new Vector3();
		// deltaTime stays 0.02 even at timeScale 0, while game time then stands still.
		gameTime += frameTime * Time.timeScale;
		Time.time = (float)gameTime;
		Time.deltaTime = frameTime;
		// One physics step for each whole frame time of game time gained.
		for (stepsOwed += Time.timeScale; stepsOwed >= 1; stepsOwed--)
		{
			if (grounded)
			{
				aircraft.gameObject.SendMessage("OnCollisionStay");
			}
			Send("FixedUpdate");
		}

		string report = "frame " + frame;
		foreach (string name in reported)
		{
			report += " " + name + "=" + Format(Field(name));
		}
		return report + " timeScale=" + Format(Time.timeScale) + " force=" + Format(body.force)
			+ " relativeForce=" + Format(body.relativeForce) + " relativeTorque=" + Format(body.relativeTorque);
	}

	/// <summary>One line for each part of the aircraft, in the order the script declares them.</summary>
	public IEnumerable<string> Parts ()
	{
		// Only GameObject, WheelCollider, AudioSource and GUITexture parts give a line; other
		// component fields are skipped.
		foreach (FieldInfo field in parts)
		{
			object part = field.GetValue(aircraft);
			if (part is GameObject o)
			{
				yield return field.Name + " euler=" + Format(o.transform.localEulerAngles) + " rotation=" + Format(o.transform.localRotation)
					+ " position=" + Format(o.transform.localPosition) + " alpha=" + Format(o.renderer.material.color.a) + " active=" + Format(o.active);
			}
			else if (part is WheelCollider wheel)
			{
				yield return field.Name + " steerAngle=" + Format(wheel.steerAngle) + " position=" + Format(wheel.transform.localPosition);
			}
			else if (part is AudioSource audio)
			{
				yield return field.Name + " pitch=" + Format(audio.pitch) + " volume=" + Format(audio.volume)
					+ " mute=" + Format(audio.mute) + " playing=" + Format(audio.isPlaying);
			}
			else if (part is GUITexture texture)
			{
				yield return field.Name + " active=" + Format(texture.active);
			}
		}
	}

	GameObject Part (string name)
	{
		GameObject part = new GameObject(name);
		// Every part gets a Renderer, so renderer.material is there for Parts and the tests to
		// read.
		part.AddComponent<Renderer>();
		objects.Add(part);
		return part;
	}

	static GUITexture Control (GameObject control, Type script, Rect pixelInset)
	{
		GUITexture texture = control.AddComponent<GUITexture>();
		texture.pixelInset = pixelInset;
		control.AddComponent(script);
		return texture;
	}

	void Send (string message)
	{
		foreach (GameObject o in objects)
		{
			// Inactive objects get no messages, so a hidden control stops reading touches.
			if (o.active)
			{
				o.SendMessage(message);
			}
		}
	}

	static float Number (string word)
	{
		// Invariant culture makes the point the decimal separator whatever the machine's locale.
		return float.Parse(word, CultureInfo.InvariantCulture);
	}

	static string Format (object value)
	{
		switch (value)
		{
		case bool b:
			return b ? "true" : "false";
		case float f:
			// At most three decimals with trailing zeros dropped: 1.4333 gives 1.433 and 100.0
			// gives 100; a small negative value that rounds to zero prints -0 and is shown as 0.
			string text = f.ToString("0.###", CultureInfo.InvariantCulture);
			return text == "-0" ? "0" : text;
		case Vector3 v:
			return "(" + Format(v.x) + ", " + Format(v.y) + ", " + Format(v.z) + ")";
		case Quaternion q:
			return "(" + Format(q.x) + ", " + Format(q.y) + ", " + Format(q.z) + ", " + Format(q.w) + ")";
		default:
			// Other values, such as ints, use ToString; a null value matches no case and throws
			// here.
			return value.ToString();
		}
	}
}
