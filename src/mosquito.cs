/*
 * Flies an aircraft in Unity by turning stick, flap and gear inputs into rigidbody forces and part
 * animations. Start loads sensitivities, control mode and time scale from PlayerPrefs and must run
 * before the other methods. While not paused, Update copies control values from the on-screen drag
 * controls and switches, or from input_keys when keyControl is set, then moves the control
 * surfaces, flaps and landing gear. FixedUpdate uses the same values for torque, lift, thrust,
 * propeller visuals and engine audio. modeNumber picks which stick handles roll and pitch and
 * which handles yaw and throttle. The collision callbacks set flying, which gates glide force and
 * tailwheel steering.
 */
using UnityEngine;

[System.Serializable]
public class mosquito : MonoBehaviour {
	public bool rollLeft;
	public bool rollRight;
	public bool pitchUp;
	public bool pitchDown;
	public bool yawLeft;
	public bool yawRight;
	public bool throttleUp;
	public bool throttleDown;

	public float throttle;
	public float power;
	public float velAir;

	public GameObject mainCamera;
	public WheelCollider tailwheel;
	public WheelCollider leftwheel;
	public WheelCollider rightwheel;
	
	// Additional objects
	public GameObject tailwheelGroup;
	public GameObject leftwheelGroup;
	public GameObject rightwheelGroup;
	public GameObject wheelcoverL;
	public GameObject wheelcoverR;
	public GameObject leftOuterDoor;
	public GameObject leftInnerDoor;
	public GameObject rightOuterDoor;
	public GameObject rightInnerDoor;
	public GameObject prop;
	public GameObject propblur;
	public GameObject prop2;
	public GameObject propblur2;
	public GameObject aileronL;
	public GameObject aileronR;
	public GameObject elevators;
	public GameObject rudder;
	public GameObject flapL;
	public GameObject flapR;

	public bool paused;
	public bool rightsideUp;

	public float glideforce;
	public bool flying;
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

	// Sfx
	public AudioSource audioIdle1;
	public AudioSource audioIdle2;
	public AudioSource audio1;
	public AudioSource audio2;
	public float audioTime = 1.0f;

	// Controls
	public float controlRightX;
	public float controlRightY;
	public float controlLeftX;
	public float controlLeftY;

	public float rollSens;
	public float pitchSens;
	public float yawSens;

	// Physics and actions
	public float startTime;
	public GUIText guiLeft;
	public float throttleLag;
	public float throttleDiff;
	
	public int modeNumber;
	public bool keyControl;
	public GUITexture leftControl;
	public GUITexture rightControl;

	// Use this for initialization
	void  Start (){
		keyControl = false;
		
		audio1.volume = 0.0f;
		audioIdle1.volume = 0.0f;

		// Shortcut to get the keysettings
		rollSens = PlayerPrefs.GetInt("Roll")/50.0f;
		pitchSens = PlayerPrefs.GetInt("Pitch")/50.0f;
		yawSens = PlayerPrefs.GetInt("Yaw")/50.0f;

		// Rotate plane
		Vector3 tempvec = transform.eulerAngles;
		// Tilts the plane to -10 degrees about its local X axis at spawn.
		tempvec.x = 350;
		transform.eulerAngles = tempvec;

		throttle = 0.0f;
		throttleLag = 0.0f;
		// Replaces the field initializer's true. Update then overwrites it from the switch or key
		// source on each unpaused frame.
		gearDown = false;
		flapDown = true;
		// FixedUpdate gives no engine thrust until two seconds after this time.
		startTime = Time.time;

		// A stored 80 gives normal speed (1.0) and 160 gives double speed.
		Time.timeScale = PlayerPrefs.GetInt("PhysicsSpeed")/80.0f;
		modeNumber = PlayerPrefs.GetInt("ModeNumber");
	}

	// Update is called once per frame
	void Update (){
		paused = ButtonPause.paused;

		if((paused == false)) {
			Time.timeScale = PlayerPrefs.GetInt("PhysicsSpeed")/80.0f;
			audio1.mute = false;
			audio2.mute = false;
			audioIdle1.mute = false;
			audioIdle2.mute = false;
		} else {
			// A zero time scale stops physics steps. Update still runs, so Escape and unpausing
			// keep working.
			Time.timeScale = 0.0f;
			audio1.mute = true;
			audio2.mute = true;
			audioIdle1.mute = true;
			audioIdle2.mute = true;
		}
		if((paused == false) && (keyControl == false)) {
			controlRightX = DragControlRight.controlRightX;
			controlRightY = DragControlRight.controlRightY;
			controlLeftX = DragControlLeft.controlLeftX;
			controlLeftY = DragControlLeft.controlLeftY;

			flapDown = FlapSwitch.flapDown;
			gearDown = GearSwitch.gearDown;
		} else if((paused == false) && keyControl) {
			// The on-screen sticks are hidden on every frame while keyboard control is active.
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
		
		// ESC Exit
		if(Input.GetKeyDown(KeyCode.Escape))
			Application.LoadLevel(0);
		
		// Mode 1 puts roll and pitch on the left stick and yaw on the right stick's X axis. Mode
		// 2, below, swaps the sticks. Any other mode number leaves the surfaces unmoved.
		if(modeNumber == 1) {
			// Toggle controls
			SetLocalEulerX(aileronR.transform, 0.2f*controlLeftX);
			SetLocalEulerX(aileronL.transform, 0.2f*-controlLeftX);
			
			SetLocalEulerX(elevators.transform, 0.2f*-controlLeftY);
			// The rudder value is written straight into a quaternion component, hence the small
			// 0.0025 scale.
			SetLocalRotationY(rudder.transform, 0.0025f*-controlRightX);

			// The tailwheel turns with the rudder only while touching the ground.
			if(flying == false) {
				SetLocalRotationY(tailwheelGroup.transform, 0.0025f*-controlRightX);
			}
		}

		if(modeNumber == 2) {
			// Toggle controls
			SetLocalEulerX(aileronR.transform, 0.2f*controlRightX);
			SetLocalEulerX(aileronL.transform, 0.2f*-controlRightX);
			
			SetLocalEulerX(elevators.transform, 0.2f*-controlRightY);
			SetLocalRotationY(rudder.transform, 0.0025f*-controlLeftX);
			
			if(flying == false) {
				SetLocalRotationY(tailwheelGroup.transform, 0.0025f*-controlLeftX);
			}
		}

		if((flapDown == true) && (paused == false)) {
			SetLocalEulerX(flapL.transform, -30);
			SetLocalEulerX(flapR.transform, -30);
		}
		if((flapDown == false) && (paused == false)) {
			SetLocalEulerX(flapL.transform, 0);
			SetLocalEulerX(flapR.transform, 0);
		}
		if((gearDown == true) && (paused == false)) {
			// Gear extension is stepped per frame, so its speed depends on frame rate. The
			// threshold is a quaternion component, not degrees. From 0, the +0.01 step stops after
			// about 68 frames.
			if(tailwheelGroup.transform.localRotation.x < 0.675f) {
				SetLocalRotationX(tailwheelGroup.transform, tailwheelGroup.transform.localRotation.x + 0.01f);
				
				SetLocalRotationX(leftwheelGroup.transform, leftwheelGroup.transform.localRotation.x + 0.01f);
				SetLocalRotationX(rightwheelGroup.transform, rightwheelGroup.transform.localRotation.x + 0.01f);
				
				SetLocalPositionX(wheelcoverL.transform, wheelcoverL.transform.localPosition.x - 0.00022f);
				SetLocalPositionY(wheelcoverL.transform, wheelcoverL.transform.localPosition.y + 0.00016f);
				SetLocalPositionX(wheelcoverR.transform, wheelcoverR.transform.localPosition.x - 0.00022f);
				SetLocalPositionY(wheelcoverR.transform, wheelcoverR.transform.localPosition.y + 0.00016f);
				
				// The wheel colliders are moved by the same number of steps, so the physics wheels
				// follow the animated gear.
				tailwheel.transform.Translate(Vector3.up*0.010f);
				leftwheel.transform.Translate(Vector3.up*0.0144f);
				rightwheel.transform.Translate(Vector3.up*0.0144f);
			}
			// The doors open at 0.003 per frame, taking about 224 frames to reach 0.67 from 0, so
			// they lag well behind the wheels.
			if(rightInnerDoor.transform.localRotation.x < 0.67f) {
				SetLocalRotationX(rightOuterDoor.transform, rightOuterDoor.transform.localRotation.x - 0.003f);
				SetLocalRotationX(rightInnerDoor.transform, rightInnerDoor.transform.localRotation.x + 0.003f);
				
				SetLocalRotationX(leftOuterDoor.transform, leftOuterDoor.transform.localRotation.x + 0.003f);
				SetLocalRotationX(leftInnerDoor.transform, leftInnerDoor.transform.localRotation.x - 0.003f);
			}
		}
		if((gearDown == false) && (paused == false)) {
			// Retraction reverses each extension step, stopping once the tailwheel's quaternion x
			// is no longer positive.
			if(tailwheelGroup.transform.localRotation.x > 0) {
				SetLocalRotationX(tailwheelGroup.transform, tailwheelGroup.transform.localRotation.x - 0.01f);
				
				SetLocalRotationX(leftwheelGroup.transform, leftwheelGroup.transform.localRotation.x - 0.01f);
				SetLocalRotationX(rightwheelGroup.transform, rightwheelGroup.transform.localRotation.x - 0.01f);
				
				SetLocalPositionX(wheelcoverL.transform, wheelcoverL.transform.localPosition.x + 0.00022f);
				SetLocalPositionY(wheelcoverL.transform, wheelcoverL.transform.localPosition.y - 0.00016f);
				SetLocalPositionX(wheelcoverR.transform, wheelcoverR.transform.localPosition.x + 0.00022f);
				SetLocalPositionY(wheelcoverR.transform, wheelcoverR.transform.localPosition.y - 0.00016f);
				
				tailwheel.transform.Translate(Vector3.up*-0.010f);
				leftwheel.transform.Translate(Vector3.up*-0.0144f);
				rightwheel.transform.Translate(Vector3.up*-0.0144f);
			}
			// The doors close at 0.1 per frame, so they shut in about 7 frames from 0.67.
			if(rightInnerDoor.transform.localRotation.x > 0) {
				SetLocalRotationX(rightOuterDoor.transform, rightOuterDoor.transform.localRotation.x + 0.1f);
				SetLocalRotationX(rightInnerDoor.transform, rightInnerDoor.transform.localRotation.x - 0.1f);
				
				SetLocalRotationX(leftOuterDoor.transform, leftOuterDoor.transform.localRotation.x - 0.1f);
				SetLocalRotationX(leftInnerDoor.transform, leftInnerDoor.transform.localRotation.x + 0.1f);
			}
		}
	}

	// Fixed update is called in sync with physics
	void FixedUpdate (){
		// Every control torque below is multiplied by this speed, so the controls have no effect
		// when the plane is at rest.
		velAir = rigidbody.velocity.magnitude;

		// Converts euler X to a signed pitch. 350 becomes 10 and 20 becomes -20, so positive means
		// rotated the same way as the 350 set in Start.
		pitch = transform.eulerAngles.x;
		if(pitch > 180) {
			pitch = 360 - pitch;
		} else {
			pitch = 0 - pitch;
		}

		if(modeNumber == 1) {
			rigidbody.AddRelativeTorque(Vector3.forward * velAir * 2.2f * rollSens * -controlLeftX);
			rigidbody.AddRelativeTorque(Vector3.left * velAir * 1.0f * pitchSens * -controlLeftY);
			rigidbody.AddRelativeForce(Vector3.up * velAir * 1.0f * pitchSens * -controlLeftY);
			
			rigidbody.AddRelativeTorque(Vector3.up * velAir * 2.0f * yawSens * controlRightX);
			
			// Tailwheel steering weakens as speed rises. At velAir 3 and stick 10 the angle is -5.
			// The check avoids dividing by zero when stopped.
			tailwheel.steerAngle = velAir > 0 ? 1.5f/velAir*-controlRightX : 0;
			// This is the target throttle; a centred stick gives 100. The real throttle chases it
			// below.
			throttleLag = 100 + controlRightY;
		}
		
		if(modeNumber == 2) {
			rigidbody.AddRelativeTorque(Vector3.forward * velAir * 2.2f * rollSens * -controlRightX);
			rigidbody.AddRelativeTorque(Vector3.left * velAir * 1.0f * pitchSens * -controlRightY);
			rigidbody.AddRelativeForce(Vector3.up * velAir * 1.0f * pitchSens * -controlRightY);
			
			rigidbody.AddRelativeTorque(Vector3.up * velAir * 2.0f * yawSens * controlLeftX);
			
			tailwheel.steerAngle = velAir > 0 ? 1.5f/velAir*-controlLeftX : 0;
			throttleLag = 100 + controlLeftY;
		}
		
		// Lag of the throttle
		throttleDiff = throttleLag - throttle;
		// Each step closes one eightieth of the gap. From 0 toward 100 the first step adds 1.25,
		// and later steps shrink as the gap narrows.
		throttle += throttleDiff/80;

		// Calculate power of the engine
		power = throttle*0.22f;
		
		// Prop incremets rotation
		SetLocalEulerX(prop.transform, prop.transform.localEulerAngles.x - (40 + (throttle*3333)));
		SetLocalEulerX(prop2.transform, prop2.transform.localEulerAngles.x - (40 + (throttle*3333)));
		// The solid blade fades as throttle rises. Alpha is 4 at throttle 0 and reaches 0 at
		// throttle 40. The clamp below keeps it at least 0.035.
		prop.renderer.material.color = new Color(0, 0, 0, (40-throttle)*0.1f);
		prop2.renderer.material.color = new Color(0, 0, 0, (40-throttle)*0.1f);
		
		// The blur disc grows more opaque with throttle and is capped at 0.35, which it reaches at
		// throttle 59.5.
		SetColorAlpha(propblur.renderer.material, throttle/170);
		SetColorAlpha(propblur2.renderer.material, throttle/170);
		if(propblur.renderer.material.color.a > 0.35f) {
			SetColorAlpha(propblur.renderer.material, 0.35f);
			SetColorAlpha(propblur2.renderer.material, 0.35f);
		}
		if(prop.renderer.material.color.a < 0.035f) {
			SetColorAlpha(prop.renderer.material, 0.035f);
			SetColorAlpha(prop2.renderer.material, 0.035f);
		}
		
		// Audio
		audioTime = audioTime + Time.deltaTime;
		if(audioTime >= 2.5f) {
			if(audio1.isPlaying == true) {
				audio2.Play();
			} else {
				audio1.Play();
			}
			if(audioIdle1.isPlaying == true) {
				audioIdle2.Play();
			} else {
				audioIdle1.Play();
			}
			
			audioTime = 0;
		}
		// Sound follows the throttle target, not the lagged throttle, so it reacts at once. At a
		// target of 100, engine pitch is about 1.43 and volume 0.6.
		audio1.pitch = 0.6f + throttleLag/120;
		audio1.volume = 0.1f + throttleLag/200;
		
		audioIdle1.pitch = 1.0f + throttleLag/80;
		// Idle volume falls to about zero at a target of 96.
		audioIdle1.volume = 0.8f - throttleLag/120;
		
		audio2.pitch = audio1.pitch;
		audio2.volume = audio1.volume;
		audioIdle2.pitch = audioIdle1.pitch;
		audioIdle2.volume = audioIdle1.volume;
		
		// Counts as inverted when the roll angle is between 90 and 270 degrees.
		if((transform.eulerAngles.z > 90) && (transform.eulerAngles.z < 270)) {
			rightsideUp = false;
		} else {
			rightsideUp = true;
		}
		
		// Flying
		if((rigidbody.velocity.y < -40) && (throttle < 10)) {
			if(Mathf.Abs(transform.eulerAngles.x - 270) < 110) {
				if(rightsideUp == true) {
					rigidbody.AddRelativeTorque(new Vector3(30000, 0, 0));
				} else {
					rigidbody.AddRelativeTorque(new Vector3(-30000, 0, 0));
				}
			}
		}
		
		// Tailwheel
		if((flying == false) && (velAir > 20) && (throttle > 50)) {
			// On the takeoff roll, pulling the pitch stick past -1 raises the tailwheel toward
			// -0.05.
			if(((modeNumber == 2) && (controlRightY < -1)) || ((modeNumber == 1) && (controlLeftY < -1))) {
				if(tailwheel.transform.localPosition.y < -0.05f) {
					SetLocalPositionY(tailwheel.transform, tailwheel.transform.localPosition.y + 0.02f);
				}
			} else {
				if(tailwheel.transform.localPosition.y > -1) {
					// Otherwise the tailwheel drops. The offset (y - 1.5) is negative here, so y =
					// -0.5 moves to -0.51, and it stops near -1.
					SetLocalPositionY(tailwheel.transform, tailwheel.transform.localPosition.y + (tailwheel.transform.localPosition.y - 1.5f)*0.005f);
				}
			}
		} else {
			// Outside the takeoff roll, the tailwheel rises by 0.01 per step until it reaches
			// -0.3.
			if(tailwheel.transform.localPosition.y < -0.3f) {
				SetLocalPositionY(tailwheel.transform, tailwheel.transform.localPosition.y + 0.01f);
			}
		}
		
		// Lift
		if(flapDown == true) {
			// Flaps add 210 times speed of upward force on top of the 200 times speed wing force
			// below.
			rigidbody.AddRelativeForce(new Vector3(0, velAir*210f, 0));
		}
		
		// Glide
		if((throttle < 10) && (flying == true)) {
			// Glide force builds while the nose is down. At pitch -30 each step adds 15 and
			// subtracts 10, a gain of 5. At less than 20 degrees nose-down it shrinks toward its
			// floor of 0. It is not reset when gliding ends.
			glideforce = glideforce + (0 - pitch)*0.5f;
			glideforce = glideforce - 10;
			if(glideforce < 0) {
				glideforce = 0;
			}
			rigidbody.AddRelativeForce(Vector3.forward * Mathf.Abs(rigidbody.velocity.magnitude)*glideforce);
		}
		
		// Drag
		rigidbody.drag = 0.01f + velAir*0.014f;
		
		// Gravity
		rigidbody.AddForce(Vector3.down*200000);
		
		// Wings
		rigidbody.AddRelativeForce(new Vector3(0, velAir*200, 0));
		
		// Cant move if in prelaunch, discourage trying to move very slowly
		if(((Time.time - startTime) > 2) && (throttle > 2)) {
			// Power
			rigidbody.AddRelativeForce(Vector3.forward*power*20000);
		}
	}

	// Collision detection, "not flying" if on ground
	public void OnCollisionEnter (){
		// Any contact marks the plane as grounded.
		flying = false;
	}

	public void OnCollisionStay (){
		flying = false;
	}

	public void OnCollisionExit (){
		// Ending any one contact sets flying even if another contact remains. The next
		// OnCollisionStay clears it again.
		flying = true;
	}

	// Helpers to change a single component of a transform or colour
	static void SetLocalEulerX (Transform target, float value){
		Vector3 angles = target.localEulerAngles;
		angles.x = value;
		target.localEulerAngles = angles;
	}

	/// <summary>
	/// Writes a raw quaternion component, not an angle. This is why the gear code compares
	/// localRotation.x against values like 0.675.
	/// </summary>
	static void SetLocalRotationX (Transform target, float value){
		Quaternion rotation = target.localRotation;
		rotation.x = value;
		target.localRotation = rotation;
	}

	static void SetLocalRotationY (Transform target, float value){
		Quaternion rotation = target.localRotation;
		rotation.y = value;
		target.localRotation = rotation;
	}

	static void SetLocalPositionX (Transform target, float value){
		Vector3 position = target.localPosition;
		position.x = value;
		target.localPosition = position;
	}

	static void SetLocalPositionY (Transform target, float value){
		Vector3 position = target.localPosition;
		position.y = value;
		target.localPosition = position;
	}

	/// <summary>
	/// Alpha is written without a clamp. The prop code clamps it afterwards where needed.
	/// </summary>
	static void SetColorAlpha (Material material, float value){
		Color color = material.color;
		color.a = value;
		material.color = color;
	}
}
