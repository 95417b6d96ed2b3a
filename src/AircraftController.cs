/*
 * Flies a player aircraft. Update reads stick, flap and gear input from either on-screen drag
 * controls or keys, ties pause to time scale and audio mute, and animates control surfaces, flaps,
 * gear and doors. FixedUpdate turns the same stick values into torques and forces on the
 * rigidbody, eases the throttle toward its stick target, and drives propeller visuals and engine
 * audio from it. Start reads settings from PlayerPrefs, and modeNumber 1 or 2 chooses which stick
 * carries roll and pitch. The collision callbacks maintain the flying flag that gates tail-wheel
 * steering, gliding and tail-lift logic.
 */
using System;
using UnityEngine;

[Serializable]
public class AircraftController : MonoBehaviour
{
	public bool rollLeft;

	public bool rollRight;

	public bool pitchUp;

	public bool pitchDown;

	public bool yawLeft;

	public bool yawRight;

	public bool throttleUp;

	public bool throttleDown;

	/// <summary>
	/// Smoothed engine setting; FixedUpdate moves it part of the way toward throttleLag each step
	/// and derives power, prop spin, prop transparency and thrust from it.
	/// </summary>
	public float throttle;

	public float power;

	public float velAir;

	public GameObject mainCamera;

	public WheelCollider tailwheel;

	public WheelCollider leftwheel;

	public WheelCollider rightwheel;

	public GameObject tailwheelGroup;

	public GameObject leftwheelGroup;

	public GameObject rightwheelGroup;

	public GameObject leftOuterDoor;

	public GameObject leftInnerDoor;

	public GameObject rightOuterDoor;

	public GameObject rightInnerDoor;

	public GameObject prop;

	public GameObject propblur;

	public GameObject prop2;

	public GameObject propblur2;

	public GameObject nacelle1;

	public GameObject nacelle2;

	public GameObject aileronL;

	public GameObject aileronR;

	public GameObject elevators;

	public GameObject rudder;

	public GameObject flapL;

	public GameObject flapR;

	public bool paused;

	public bool rightsideUp;

	/// <summary>
	/// Extra forward push while gliding at low throttle; it builds up in nose-down flight, drains
	/// in level flight and never goes below zero.
	/// </summary>
	public float glideforce;

	public bool flying;

	/// <summary>
	/// Signed pitch in degrees with nose-up positive, recomputed every physics step from the x
	/// Euler angle.
	/// </summary>
	public float pitch;

	public float pitchUpStick;

	public float pitchDownStick;

	public float rollRightStick;

	public float rollLeftStick;

	public float yawRightStick;

	public float yawLeftStick;

	public bool gearDown = true;

	public bool flapDown = true;

	public float wheelRot;

	public AudioSource audioIdle1;

	public AudioSource audioIdle2;

	public AudioSource audio1;

	public AudioSource audio2;

	/// <summary>
	/// Starts at 1, so the first loop restart comes after 1.5 s of accumulated time rather than 2.5
	/// s.
	/// </summary>
	public float audioTime = 1f;

	public float controlRightX;

	public float controlRightY;

	public float controlLeftX;

	public float controlLeftY;

	public float rollSens;

	public float pitchSens;

	public float yawSens;

	/// <summary>
	/// Recorded in Start; thrust is withheld until two seconds after it.
	/// </summary>
	public float startTime;

	public GUIText guiLeft;

	/// <summary>
	/// Throttle target, 100 plus the throttle stick's Y value; engine audio follows this target
	/// directly while throttle lags behind it.
	/// </summary>
	public float throttleLag;

	public float throttleDiff;

	/// <summary>
	/// 1 puts roll and pitch on the left stick and yaw and throttle on the right; 2 swaps the
	/// sticks.
	/// </summary>
	public int modeNumber;

	public bool keyControl;

	public GUITexture leftControl;

	public GUITexture rightControl;

	public virtual void Start()
	{
		keyControl = false;
		audio1.volume = 0f;
		audioIdle1.volume = 0f;
		// A stored 50 gives a multiplier of 1; a missing key reads as 0 and removes that axis'
		// torque entirely.
		rollSens = PlayerPrefs.GetInt("Roll") / 50f;
		pitchSens = PlayerPrefs.GetInt("Pitch") / 50f;
		yawSens = PlayerPrefs.GetInt("Yaw") / 50f;
		Vector3 eulerAngles = transform.eulerAngles;
		// An x Euler angle of 350 is read back in FixedUpdate as pitch +10.
		eulerAngles.x = 350f;
		transform.eulerAngles = eulerAngles;
		throttle = 0f;
		throttleLag = 0f;
		gearDown = false;
		flapDown = true;
		startTime = Time.time;
		// A stored 80 runs physics at normal speed; Update reapplies this every unpaused frame, so
		// a changed saved value takes effect live.
		Time.timeScale = PlayerPrefs.GetInt("PhysicsSpeed") / 80f;
		modeNumber = PlayerPrefs.GetInt("ModeNumber");
	}

	public virtual void Update()
	{
		// Pausing freezes time and mutes all four engine sources; unpausing restores the saved
		// time scale.
		paused = ButtonPause.paused;
		if (!paused)
		{
			Time.timeScale = PlayerPrefs.GetInt("PhysicsSpeed") / 80f;
			audio1.mute = false;
			audio2.mute = false;
			audioIdle1.mute = false;
			audioIdle2.mute = false;
		}
		else
		{
			Time.timeScale = 0f;
			audio1.mute = true;
			audio2.mute = true;
			audioIdle1.mute = true;
			audioIdle2.mute = true;
		}
		if (!paused)
		{
			// While paused the previous input values are kept. With key control on, the
			// drag-control overlays are hidden and key state is used instead.
			if (!keyControl)
			{
				controlRightX = DragControlRight.controlRightX;
				controlRightY = DragControlRight.controlRightY;
				controlLeftX = DragControlLeft.controlLeftX;
				controlLeftY = DragControlLeft.controlLeftY;
				flapDown = FlapSwitch.flapDown;
				gearDown = GearSwitch.gearDown;
			}
			else
			{
				leftControl.active = false;
				rightControl.active = false;
				controlRightX = input_keys.keyRightX;
				controlRightY = input_keys.keyRightY;
				controlLeftX = input_keys.keyLeftX;
				controlLeftY = input_keys.keyLeftY;
				flapDown = input_keys.flapDown;
				gearDown = input_keys.gearDown;
				leftControl.guiTexture.active = false;
				rightControl.guiTexture.active = false;
			}
		}
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			Application.LoadLevel(0);
		}
		Vector3 angles;
		Quaternion rotation;
		// Ailerons get opposite signs so one rises as the other falls; the rudder, and the tail
		// wheel only on the ground, are turned by writing the rotation's y component directly.
		if (modeNumber == 1)
		{
			angles = aileronR.transform.localEulerAngles;
			angles.x = 0.2f * controlLeftX;
			aileronR.transform.localEulerAngles = angles;
			angles = aileronL.transform.localEulerAngles;
			angles.x = 0.2f * -controlLeftX;
			aileronL.transform.localEulerAngles = angles;
			angles = elevators.transform.localEulerAngles;
			angles.x = 0.2f * -controlLeftY;
			elevators.transform.localEulerAngles = angles;
			rotation = rudder.transform.localRotation;
			rotation.y = 0.0025f * -controlRightX;
			rudder.transform.localRotation = rotation;
			if (!flying)
			{
				rotation = tailwheelGroup.transform.localRotation;
				rotation.y = 0.0025f * -controlRightX;
				tailwheelGroup.transform.localRotation = rotation;
			}
		}
		if (modeNumber == 2)
		{
			angles = aileronR.transform.localEulerAngles;
			angles.x = 0.2f * controlRightX;
			aileronR.transform.localEulerAngles = angles;
			angles = aileronL.transform.localEulerAngles;
			angles.x = 0.2f * -controlRightX;
			aileronL.transform.localEulerAngles = angles;
			angles = elevators.transform.localEulerAngles;
			angles.x = 0.2f * -controlRightY;
			elevators.transform.localEulerAngles = angles;
			rotation = rudder.transform.localRotation;
			rotation.y = 0.0025f * -controlLeftX;
			rudder.transform.localRotation = rotation;
			if (!flying)
			{
				rotation = tailwheelGroup.transform.localRotation;
				rotation.y = 0.0025f * -controlLeftX;
				tailwheelGroup.transform.localRotation = rotation;
			}
		}
		// Flaps snap between fully lowered and fully raised with no transition.
		if (flapDown && !paused)
		{
			angles = flapL.transform.localEulerAngles;
			angles.x = -30f;
			flapL.transform.localEulerAngles = angles;
			angles = flapR.transform.localEulerAngles;
			angles.x = -30f;
			flapR.transform.localEulerAngles = angles;
		}
		if (!flapDown && !paused)
		{
			angles = flapL.transform.localEulerAngles;
			angles.x = 0f;
			flapL.transform.localEulerAngles = angles;
			angles = flapR.transform.localEulerAngles;
			angles.x = 0f;
			flapR.transform.localEulerAngles = angles;
		}
		// Gear moves by a fixed step per rendered frame, so its speed depends on frame rate. Each
		// step turns the three wheel groups by 0.01 in quaternion x and shifts the wheel colliders
		// to match, stopping once the tail group reaches 0.71.
		if (gearDown && !paused)
		{
			if (tailwheelGroup.transform.localRotation.x < 0.71f)
			{
				rotation = tailwheelGroup.transform.localRotation;
				rotation.x += 0.01f;
				tailwheelGroup.transform.localRotation = rotation;
				rotation = leftwheelGroup.transform.localRotation;
				rotation.x += 0.01f;
				leftwheelGroup.transform.localRotation = rotation;
				rotation = rightwheelGroup.transform.localRotation;
				rotation.x += 0.01f;
				rightwheelGroup.transform.localRotation = rotation;
				tailwheel.transform.Translate(Vector3.up * 0.01f);
				leftwheel.transform.Translate(Vector3.up * 0.0144f);
				rightwheel.transform.Translate(Vector3.up * 0.0144f);
			}
			// Doors close at 0.002 per frame until the right outer door's z reaches 0; the left
			// outer door turns the opposite way.
			if (rightOuterDoor.transform.localRotation.z > 0f)
			{
				rotation = rightOuterDoor.transform.localRotation;
				rotation.z -= 0.002f;
				rightOuterDoor.transform.localRotation = rotation;
				rotation = rightInnerDoor.transform.localRotation;
				rotation.z -= 0.002f;
				rightInnerDoor.transform.localRotation = rotation;
				rotation = leftOuterDoor.transform.localRotation;
				rotation.z += 0.002f;
				leftOuterDoor.transform.localRotation = rotation;
				rotation = leftInnerDoor.transform.localRotation;
				rotation.z -= 0.002f;
				leftInnerDoor.transform.localRotation = rotation;
			}
		}
		if (!gearDown && !paused)
		{
			if (tailwheelGroup.transform.localRotation.x > 0f)
			{
				rotation = tailwheelGroup.transform.localRotation;
				rotation.x -= 0.01f;
				tailwheelGroup.transform.localRotation = rotation;
				rotation = leftwheelGroup.transform.localRotation;
				rotation.x -= 0.01f;
				leftwheelGroup.transform.localRotation = rotation;
				rotation = rightwheelGroup.transform.localRotation;
				rotation.x -= 0.01f;
				rightwheelGroup.transform.localRotation = rotation;
				tailwheel.transform.Translate(Vector3.up * -0.01f);
				leftwheel.transform.Translate(Vector3.up * -0.0144f);
				rightwheel.transform.Translate(Vector3.up * -0.0144f);
			}
			// Doors open fifty times faster than they close, in steps of 0.1 until the right outer
			// door reaches 0.18, so they open within about two frames.
			if (rightOuterDoor.transform.localRotation.z < 0.18f)
			{
				rotation = rightOuterDoor.transform.localRotation;
				rotation.z += 0.1f;
				rightOuterDoor.transform.localRotation = rotation;
				rotation = rightInnerDoor.transform.localRotation;
				rotation.z += 0.1f;
				rightInnerDoor.transform.localRotation = rotation;
				rotation = leftOuterDoor.transform.localRotation;
				rotation.z -= 0.1f;
				leftOuterDoor.transform.localRotation = rotation;
				rotation = leftInnerDoor.transform.localRotation;
				rotation.z += 0.1f;
				leftInnerDoor.transform.localRotation = rotation;
			}
		}
	}

	public virtual void FixedUpdate()
	{
		velAir = rigidbody.velocity.magnitude;
		pitch = transform.eulerAngles.x;
		// Folds the 0–360 angle into signed nose-up pitch: 350 becomes 10, and 20 becomes -20.
		pitch = ((pitch > 180f) ? (360f - pitch) : (0f - pitch));
		if (modeNumber == 1)
		{
			// Every control torque scales with airspeed, so the sticks do nothing at rest. Pitch
			// input also adds a direct up or down force alongside its torque.
			rigidbody.AddRelativeTorque(Vector3.forward * velAir * 2.2f * rollSens * -controlLeftX);
			rigidbody.AddRelativeTorque(Vector3.left * velAir * 1f * pitchSens * -controlLeftY);
			rigidbody.AddRelativeForce(Vector3.up * velAir * 1f * pitchSens * -controlLeftY);
			rigidbody.AddRelativeTorque(Vector3.up * velAir * 2f * yawSens * controlRightX);
			// Tail-wheel steering is inverse to airspeed: doubling speed halves the angle, and
			// at rest the wheel stands straight.
			tailwheel.steerAngle = ((velAir > 0f) ? (1.5f / velAir * -controlRightX) : 0f);
			// A centred throttle stick still asks for a throttle of 100.
			throttleLag = 100f + controlRightY;
		}
		if (modeNumber == 2)
		{
			rigidbody.AddRelativeTorque(Vector3.forward * velAir * 2.2f * rollSens * -controlRightX);
			rigidbody.AddRelativeTorque(Vector3.left * velAir * 1f * pitchSens * -controlRightY);
			rigidbody.AddRelativeForce(Vector3.up * velAir * 1f * pitchSens * -controlRightY);
			rigidbody.AddRelativeTorque(Vector3.up * velAir * 2f * yawSens * controlLeftX);
			tailwheel.steerAngle = ((velAir > 0f) ? (1.5f / velAir * -controlLeftX) : 0f);
			throttleLag = 100f + controlLeftY;
		}
		// Throttle closes 1/80 of the remaining gap each physics step. Rising from 0 toward 100,
		// it is 1.25 after one step and about 63 after 80 steps.
		throttleDiff = throttleLag - throttle;
		throttle += throttleDiff / 80f;
		power = throttle * 0.22f;
		Vector3 angles = prop.transform.localEulerAngles;
		// Spin per physics step grows with throttle, and both nacelles turn with the blades.
		angles.x -= 3f + throttle * 3333f;
		prop.transform.localEulerAngles = angles;
		angles = prop2.transform.localEulerAngles;
		angles.x -= 3f + throttle * 3333f;
		prop2.transform.localEulerAngles = angles;
		angles = nacelle1.transform.localEulerAngles;
		angles.x -= 3f + throttle * 3333f;
		nacelle1.transform.localEulerAngles = angles;
		angles = nacelle2.transform.localEulerAngles;
		angles.x -= 3f + throttle * 3333f;
		nacelle2.transform.localEulerAngles = angles;
		// Solid blades fade out as throttle rises while the blur discs fade in. Blade alpha is
		// floored at 0.035, and blur alpha is capped at 0.35, which it reaches at throttle 59.5.
		prop.renderer.material.color = new Color(0f, 0f, 0f, (40f - throttle) * 0.1f);
		prop2.renderer.material.color = new Color(0f, 0f, 0f, (40f - throttle) * 0.1f);
		Color color = propblur.renderer.material.color;
		color.a = throttle / 170f;
		propblur.renderer.material.color = color;
		color = propblur2.renderer.material.color;
		color.a = throttle / 170f;
		propblur2.renderer.material.color = color;
		if (propblur.renderer.material.color.a > 0.35f)
		{
			color = propblur.renderer.material.color;
			color.a = 0.35f;
			propblur.renderer.material.color = color;
			color = propblur2.renderer.material.color;
			color.a = 0.35f;
			propblur2.renderer.material.color = color;
		}
		if (prop.renderer.material.color.a < 0.035f)
		{
			color = prop.renderer.material.color;
			color.a = 0.035f;
			prop.renderer.material.color = color;
			color = prop2.renderer.material.color;
			color.a = 0.035f;
			prop2.renderer.material.color = color;
		}
		// Every 2.5 s the loop restarts on whichever source of each pair is idle, overlapping the
		// copy still playing.
		audioTime += Time.deltaTime;
		if (audioTime >= 2.5f)
		{
			if (audio1.isPlaying)
			{
				audio2.Play();
			}
			else
			{
				audio1.Play();
			}
			if (audioIdle1.isPlaying)
			{
				audioIdle2.Play();
			}
			else
			{
				audioIdle1.Play();
			}
			audioTime = 0f;
		}
		// Sound tracks the target rather than the smoothed throttle, so it responds to the stick
		// at once. At a target of 100 the running loop plays at pitch about 1.43 and volume 0.6,
		// while the idle loop gets quieter as the target rises.
		audio1.pitch = 0.6f + throttleLag / 120f;
		audio1.volume = 0.1f + throttleLag / 200f;
		audioIdle1.pitch = 1f + throttleLag / 80f;
		audioIdle1.volume = 0.8f - throttleLag / 120f;
		// The second source of each pair copies the first, so overlapping restarts sound alike.
		audio2.pitch = audio1.pitch;
		audio2.volume = audio1.volume;
		audioIdle2.pitch = audioIdle1.pitch;
		audioIdle2.volume = audioIdle1.volume;
		// A roll angle strictly between 90 and 270 degrees counts as inverted.
		if (transform.eulerAngles.z > 90f && transform.eulerAngles.z < 270f)
		{
			rightsideUp = false;
		}
		else
		{
			rightsideUp = true;
		}
		// Recovery torque applies when falling faster than 40 with throttle under 10 and the x
		// angle within 110 degrees of 270; its sign flips when inverted.
		if (rigidbody.velocity.y < -40f && throttle < 10f && Mathf.Abs(transform.eulerAngles.x - 270f) < 110f)
		{
			if (rightsideUp)
			{
				rigidbody.AddRelativeTorque(new Vector3(30000f, 0f, 0f));
			}
			else
			{
				rigidbody.AddRelativeTorque(new Vector3(-30000f, 0f, 0f));
			}
		}
		Vector3 position;
		// In a fast, high-throttle ground roll, pulling the pitch stick below -1 raises the
		// tail-wheel collider by 0.02 per step up to -0.05. Otherwise it sinks by 0.5% of its
		// distance from 1.5, for example from -0.5 to -0.51, until it passes -1.
		if (!flying && velAir > 20f && throttle > 50f)
		{
			if (modeNumber == 2 && controlRightY < -1f || modeNumber == 1 && controlLeftY < -1f)
			{
				if (tailwheel.transform.localPosition.y < -0.05f)
				{
					position = tailwheel.transform.localPosition;
					position.y += 0.02f;
					tailwheel.transform.localPosition = position;
				}
			}
			else if (tailwheel.transform.localPosition.y > -1f)
			{
				position = tailwheel.transform.localPosition;
				position.y += (position.y - 1.5f) * 0.005f;
				tailwheel.transform.localPosition = position;
			}
		}
		else if (tailwheel.transform.localPosition.y < -0.3f)
		{
			// When airborne, slow or at low throttle, the tail wheel creeps up by 0.01 per step
			// until it is above -0.3.
			position = tailwheel.transform.localPosition;
			position.y += 0.01f;
			tailwheel.transform.localPosition = position;
		}
		if (flapDown)
		{
			// Lowered flaps add 210 of lift per unit of airspeed on top of the base 200, so the
			// airspeed needed to balance weight drops from 1000 to about 488.
			rigidbody.AddRelativeForce(new Vector3(0f, velAir * 210f, 0f));
		}
		if (throttle < 10f && flying)
		{
			// Nose-down pitch feeds the glide force and level flight drains it: at pitch -30 it
			// gains 5 per step, and at 0 it loses 10.
			glideforce += -pitch * 0.5f;
			glideforce += -10f;
			if (glideforce < 0f)
			{
				glideforce = 0f;
			}
			rigidbody.AddRelativeForce(Vector3.forward * Mathf.Abs(rigidbody.velocity.magnitude) * glideforce);
		}
		// Drag rises linearly with speed, reaching 1.41 at an airspeed of 100.
		rigidbody.drag = 0.01f + velAir * 0.014f;
		// Weight acts straight down in world space while lift acts along the plane's own up axis;
		// with flaps raised and the plane level, the two cancel at an airspeed of 1000.
		rigidbody.AddForce(Vector3.down * 200000f);
		rigidbody.AddRelativeForce(new Vector3(0f, velAir * 200f, 0f));
		// Thrust equals throttle times 4400. It is held off for the first two seconds and whenever
		// throttle is 2 or below.
		if (Time.time - startTime > 2f && throttle > 2f)
		{
			rigidbody.AddRelativeForce(Vector3.forward * power * 20000f);
		}
	}

	/// <summary>
	/// Any contact marks the plane as grounded; leaving a contact marks it as flying again.
	/// </summary>
	public virtual void OnCollisionEnter()
	{
		flying = false;
	}

	public virtual void OnCollisionStay()
	{
		flying = false;
	}

	public virtual void OnCollisionExit()
	{
		flying = true;
	}
}
