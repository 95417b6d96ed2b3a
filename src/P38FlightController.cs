/*
 * Flies a twin-propeller aircraft with a Rigidbody. Update copies stick, flap and gear state from
 * either the static touch-control classes or the keyboard class, applies pause and time scale, and
 * poses control surfaces, flaps, gear legs and doors each frame. FixedUpdate turns the same stick
 * values into torques and lift scaled by airspeed, eases the throttle toward a stick-set target,
 * and derives propeller spin and transparency, engine audio, drag, gravity and glide forces from
 * it. Collision callbacks keep the flying flag, which gates nosewheel posing and glide force.
 * modeNumber from PlayerPrefs picks which stick drives which axes; any value other than 1 or 2
 * leaves surfaces, torques and the throttle target unapplied.
 */
using UnityEngine;

[System.Serializable]

public class P38FlightController : MonoBehaviour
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
	/// Smoothed throttle that FixedUpdate moves toward throttleLag; it drives thrust, propeller
	/// visuals and the glide check.
	/// </summary>
	public float throttle;
	public float power;
	public float velAir;
	
	public GameObject mainCamera;
	
	public WheelCollider nosewheel;
	public WheelCollider leftwheel;
	public WheelCollider rightwheel;
	
	public GameObject nosewheelGroup;
	public GameObject leftwheelGroup;
	public GameObject rightwheelGroup;
	
	public GameObject leftOuterDoor;
	public GameObject leftInnerDoor;
	public GameObject rightOuterDoor;
	public GameObject rightInnerDoor;
	public GameObject noseDoor;
	
	public GameObject prop;
	public GameObject propblur;
	
	public GameObject prop2;
	public GameObject propblur2;
	
	public GameObject aileronL;
	public GameObject aileronR;
	public GameObject elevators;
	public GameObject rudderL;
	public GameObject rudderR;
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
	
	public AudioSource audioIdle1;
	public AudioSource audioIdle2;
	public AudioSource audio1;
	public AudioSource audio2;

	public float audioTime = 1;
	
	public float controlRightX;
	public float controlRightY;
	
	public float controlLeftX;
	public float controlLeftY;
	
	public float rollSens;
	public float pitchSens;
	public float yawSens;
	
	public float startTime;
	
	public GUIText guiLeft;
	
	/// <summary>
	/// Target throttle, 100 plus the throttle stick axis; throttle trails it.
	/// </summary>
	public float throttleLag;
	public float throttleDiff;

	public int modeNumber;
	
	public bool keyControl;
	
	public GUITexture leftControl;
	public GUITexture rightControl;
	
	/// <summary>
	/// Read-modify-write is needed because localEulerAngles returns a struct copy; assigning to its
	/// x directly would not compile.
	/// </summary>
	static void SetLocalEulerX(GameObject target, float value)
	{
		Vector3 angles = target.transform.localEulerAngles;
		angles.x = value;
		target.transform.localEulerAngles = angles;
	}
	
	/// <summary>
	/// Writes a raw quaternion component rather than an angle, so callers' limits such as 0.66 are
	/// component values, not degrees.
	/// </summary>
	static void SetLocalRotationX(GameObject target, float value)
	{
		Quaternion rotation = target.transform.localRotation;
		rotation.x = value;
		target.transform.localRotation = rotation;
	}
	
	static void SetLocalRotationY(GameObject target, float value)
	{
		Quaternion rotation = target.transform.localRotation;
		rotation.y = value;
		target.transform.localRotation = rotation;
	}
	
	static void SetLocalRotationZ(GameObject target, float value)
	{
		Quaternion rotation = target.transform.localRotation;
		rotation.z = value;
		target.transform.localRotation = rotation;
	}
	
	/// <summary>
	/// Changes only the alpha of the renderer's material color; renderer.material gives this object
	/// its own material instance.
	/// </summary>
	static void SetAlpha(GameObject target, float value)
	{
		Color color = target.renderer.material.color;
		color.a = value;
		target.renderer.material.color = color;
	}
	
	void Start ()
	{
		keyControl = false;
		
		audio1.volume = 0;
		audioIdle1.volume = 0;

		// A stored value of 50 gives a sensitivity of 1; an unset key reads 0, which removes that
		// axis's torque.
		rollSens = PlayerPrefs.GetInt("Roll")/50f;
		pitchSens = PlayerPrefs.GetInt("Pitch")/50f;
		yawSens = PlayerPrefs.GetInt("Yaw")/50f;

		var startAngles = transform.eulerAngles;
		// Starts with x at 355, which FixedUpdate's pitch conversion reads as 5.
		startAngles.x = 355;
		transform.eulerAngles = startAngles;

		throttle = 0;
		throttleLag = 0;
		
		gearDown = false;
		flapDown = true;
		
		startTime = Time.time;

		// A PhysicsSpeed of 80 gives normal speed 1.0; 40 gives half speed.
		Time.timeScale = PlayerPrefs.GetInt("PhysicsSpeed")/80f;

		modeNumber = PlayerPrefs.GetInt("ModeNumber");
	}

	void Update ()
	{	
		// Paused time scale is 0, which stops FixedUpdate, while Update keeps running; the
		// unpaused branch reapplies the stored speed each frame so it returns after a pause.
		paused = ButtonPause.paused;

		if(!paused){ //do this void when game isn't paused

		Time.timeScale = PlayerPrefs.GetInt("PhysicsSpeed")/80f;
		
		audio1.mute = false;
		audio2.mute = false;
		audioIdle1.mute = false;
		audioIdle2.mute = false;
		}
		else{
		
		Time.timeScale = 0;
		
		audio1.mute = true;
		audio2.mute = true;
		audioIdle1.mute = true;
		audioIdle2.mute = true;
		}
	
	if(!paused){ if(!keyControl){ //if using touchscreen controls
		
		// Touch sticks and switches publish static values that are copied here each frame;
		// FixedUpdate reads these copies.
		controlRightX = DragControlRight.controlRightX;
		controlRightY = DragControlRight.controlRightY;
		
		controlLeftX = DragControlLeft.controlLeftX;
		controlLeftY = DragControlLeft.controlLeftY;
		
		flapDown = FlapSwitch.flapDown;
		gearDown = GearSwitch.gearDown;
		}
		
		else{ //if using keyboard controls
		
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
		
		// Escape loads scene index 0 whether or not the game is paused.
		if(Input.GetKeyDown(KeyCode.Escape)) {
			Application.LoadLevel(0);
		}
	
	// control surfaces
	
	if(modeNumber == 1){
		// ailerons
		
		SetLocalEulerX(aileronR, 0.2f * controlLeftX);    
		
		// Ailerons deflect in opposite directions: a stick X of 10 gives +2 and -2 degrees.
		SetLocalEulerX(aileronL, 0.2f * - controlLeftX); 
		
		// elevators

		SetLocalEulerX(elevators, 0.2f * - controlLeftY);
		
		// rudders

		SetLocalRotationY(rudderL, 0.0025f * - controlRightX);
		
		SetLocalRotationY(rudderR, 0.0025f * - controlRightX);
		
		// The nosewheel group turns only while in contact, in the opposite sense to the rudders.
		if(!flying){
		SetLocalRotationY(nosewheelGroup, 0.0025f * controlRightX);
		}
	}
	
	// Mode 2 swaps sticks: the right stick drives roll and pitch, the left drives yaw; FixedUpdate
	// makes the same swap for forces and throttle.
	if(modeNumber == 2){
		// ailerons
		
		SetLocalEulerX(aileronR, 0.2f * controlRightX);
		
		SetLocalEulerX(aileronL, 0.2f * - controlRightX); 
		
		// elevators

		SetLocalEulerX(elevators, 0.2f * - controlRightY);
		
		// rudders

		SetLocalRotationY(rudderL, 0.0025f * - controlLeftX);
		
		SetLocalRotationY(rudderR, 0.0025f * - controlLeftX);
		
		if(!flying){
		SetLocalRotationY(nosewheelGroup, 0.0025f * controlLeftX);
		}
	}
	
		// Watch for flap action

        if(flapDown && !paused){
		
		
			// Flaps snap to -30 degrees or 0 each frame rather than animating.
			SetLocalEulerX(flapL, -30f);
			
			SetLocalEulerX(flapR, -30f);
		}

		if (!flapDown && !paused){
		
		
			SetLocalEulerX(flapL, 0);
			
			SetLocalEulerX(flapR, 0);
		}
		
		// geardoors and wheels
		
		if(gearDown && !paused){
			// Legs rotate a step per frame until the nose group's x component reaches 0.66, and
			// the wheel colliders move with them; steps are not scaled by time, so speed follows
			// frame rate.
			if(nosewheelGroup.transform.localRotation.x < 0.66f){	

			SetLocalRotationX(nosewheelGroup, nosewheelGroup.transform.localRotation.x + 0.007f);
			
			
			SetLocalRotationX(leftwheelGroup, leftwheelGroup.transform.localRotation.x + 0.01f);
			
			SetLocalRotationX(rightwheelGroup, rightwheelGroup.transform.localRotation.x + 0.01f);
			
			nosewheel.transform.Translate(Vector3.up * 0.01f);
			leftwheel.transform.Translate(Vector3.up * 0.0144f);
			rightwheel.transform.Translate(Vector3.up * 0.0144f);
			}
			
			// Doors close in steps while the right outer door's z component is positive; the other
			// doors step along with it.
			if(rightOuterDoor.transform.localRotation.z > 0){ //doing z instead of x becaus of model rotation offset

			SetLocalRotationZ(rightOuterDoor, rightOuterDoor.transform.localRotation.z - 0.003f);
			
			SetLocalRotationZ(rightInnerDoor, rightInnerDoor.transform.localRotation.z + 0.003f);
			
			
			SetLocalRotationZ(leftOuterDoor, leftOuterDoor.transform.localRotation.z + 0.003f);
			
			SetLocalRotationZ(leftInnerDoor, leftInnerDoor.transform.localRotation.z - 0.003f);
			
			SetLocalRotationZ(noseDoor, noseDoor.transform.localRotation.z - 0.0096f);
			
			if(noseDoor.transform.localRotation.z > 120 || noseDoor.transform.localRotation.z < 0){
			SetLocalRotationZ(noseDoor, 0);
			}
			}
		}
		
		if(!gearDown && !paused){
			// Retraction reverses the same steps until the nose group's x component falls to 0.
			if(nosewheelGroup.transform.localRotation.x > 0){

			SetLocalRotationX(nosewheelGroup, nosewheelGroup.transform.localRotation.x - 0.007f);
			
			
			SetLocalRotationX(leftwheelGroup, leftwheelGroup.transform.localRotation.x - 0.01f);
			
			SetLocalRotationX(rightwheelGroup, rightwheelGroup.transform.localRotation.x - 0.01f);
			
			nosewheel.transform.Translate(Vector3.up * -0.01f);
			leftwheel.transform.Translate(Vector3.up * -0.0144f);
			rightwheel.transform.Translate(Vector3.up * -0.0144f);
			}
			
			// Doors open in steps of 0.1, the nose door 0.32, until the right outer door's z
			// reaches 0.3, so opening takes about three frames against about a hundred to close.
			if(rightOuterDoor.transform.localRotation.z < 0.3f){ //doing z instead of x becaus of model rotation offset

			SetLocalRotationZ(rightOuterDoor, rightOuterDoor.transform.localRotation.z + 0.1f);
			
			SetLocalRotationZ(rightInnerDoor, rightInnerDoor.transform.localRotation.z - 0.1f);
			
			
			SetLocalRotationZ(leftOuterDoor, leftOuterDoor.transform.localRotation.z - 0.1f);
			
			SetLocalRotationZ(leftInnerDoor, leftInnerDoor.transform.localRotation.z + 0.1f);
			
			SetLocalRotationZ(noseDoor, noseDoor.transform.localRotation.z + 0.32f);
			}
		}
		
		
	}
	
	void FixedUpdate ()
	{
		// Airspeed scales every control torque and lift force, so controls have no authority at
		// rest.
		velAir = rigidbody.velocity.magnitude;

		pitch = transform.eulerAngles.x;
		
		// Converts Unity's 0 to 360 x angle into a signed pitch of opposite sign: 355 gives 5, 10
		// gives -10.
		if(pitch <= 180){
		
			pitch = 0 - pitch;
		}
		
		else{
		
			pitch = 360 - pitch;
		}
		
		

		
			if(modeNumber == 1){
			// Roll about local z, pitch about local x with a matching lift force, yaw about local
			// y; at velAir 50, rollSens 1 and stick 10 the roll torque magnitude is 1100.
			rigidbody.AddRelativeTorque(Vector3.forward * velAir * 2.2f * rollSens * -controlLeftX);
		
			rigidbody.AddRelativeTorque(Vector3.left * velAir * 1 * pitchSens * -controlLeftY);
		
			rigidbody.AddRelativeForce(Vector3.up * velAir * 3 * pitchSens * -controlLeftY);
		
			rigidbody.AddRelativeTorque(Vector3.up * velAir * 2 * yawSens * controlRightX);

			// Steering shrinks as speed grows; at rest the wheel stands straight.
			nosewheel.steerAngle = velAir > 0 ? 1.5f/velAir * controlRightX : 0;

			// A stick Y of 0 sets a target of 100.
			throttleLag = 100 + controlRightY;
			}
			
			if(modeNumber == 2){
			rigidbody.AddRelativeTorque(Vector3.forward * velAir * 2.2f * rollSens * -controlRightX);
		
			rigidbody.AddRelativeTorque(Vector3.left * velAir * 1 * pitchSens * -controlRightY);
		
			rigidbody.AddRelativeForce(Vector3.up * velAir * 3 * pitchSens * -controlRightY);
		
			rigidbody.AddRelativeTorque(Vector3.up * velAir * 2 * yawSens * controlLeftX);

			// At velAir 3 and stick 10 the steer angle is 1.5/3*10 = 5 degrees.
			nosewheel.steerAngle = velAir > 0 ? 1.5f/velAir * controlLeftX : 0;

			throttleLag = 100 + controlLeftY;
			}
	
		throttleDiff = throttleLag - throttle;

		// Each fixed step closes 1/80 of the gap: from 0 toward 100 the first step gives 1.25.
		throttle += throttleDiff/80;
		
		power = throttle * 0.22f;

		
		// Blade angle drops by 2 plus 3333 times throttle each fixed step.
		SetLocalEulerX(prop, prop.transform.localEulerAngles.x - (2 + throttle * 3333));
		
		
		SetLocalEulerX(prop2, prop2.transform.localEulerAngles.x - (2 + throttle * 3333));
		
		// Solid blades fade as throttle rises: alpha is 1 at throttle 30 and 0 at 40, then floored
		// at 0.035 below.
		prop.renderer.material.color = new Color(0, 0, 0, ((40-throttle)*0.1f));
		
		prop2.renderer.material.color = new Color(0, 0, 0, ((40-throttle)*0.1f));
		
		
		// Blur alpha is throttle/170, capped at 0.35 from throttle 59.5.
		SetAlpha(propblur, throttle / 170);
		
		SetAlpha(propblur2, throttle / 170);

		if(propblur.renderer.material.color.a > 0.35f){
		
			
			SetAlpha(propblur, 0.35f);
		
			
			SetAlpha(propblur2, 0.35f);
		}
		
		if(prop.renderer.material.color.a < 0.035f){
		
			
			SetAlpha(prop, 0.035f);
		
			
			SetAlpha(prop2, 0.035f);
		}
		
		audioTime += Time.deltaTime;

		if(audioTime >= 2.5f){ //check every 2.5 seconds to see if audio has stopped playing and start it again

			// If the first clip is still playing, the second copy starts, so two copies overlap.
			if(audio1.isPlaying == true){
			audio2.Play();
			}
			else{
			audio1.Play();
			}
			
			if(audioIdle1.isPlaying == true){
			audioIdle2.Play();
			}
			else{
			audioIdle1.Play();
			}
			
		audioTime = 0;
		}

		// Audio follows the target, not the smoothed throttle: target 60 gives engine pitch 1.1
		// and volume 0.4, idle pitch 1.75 and idle volume 0.3.
		audio1.pitch = 0.6f + throttleLag/120;
		audio1.volume = 0.1f + throttleLag/200;
		
		audioIdle1.pitch = 1 + throttleLag/80;
		audioIdle1.volume = 0.8f - throttleLag/120;

		audio2.pitch = audio1.pitch;
		audio2.volume = audio1.volume;
		
		audioIdle2.pitch = audioIdle1.pitch;
		audioIdle2.volume = audioIdle1.volume;

		// Right side up while roll is within 90 degrees of level.
		if(transform.eulerAngles.z <= 90 || transform.eulerAngles.z >= 270){
		
			rightsideUp = true;
		}

		else{
		
			rightsideUp = false;
		}
		
		// Falling faster than 40 with throttle under 10 and x within 110 of 270 applies a large
		// pitch torque whose sign flips when inverted.
		if(rigidbody.velocity.y < -40 && throttle < 10 && Mathf.Abs(transform.eulerAngles.x - 270) < 110){
			
			if(rightsideUp){
			
			rigidbody.AddRelativeTorque(new Vector3(30000, 0, 0));
			}
			else{
			
			rigidbody.AddRelativeTorque(new Vector3(-30000, 0, 0));
			}
		}
		
		// Flaps add 210 lift per unit of airspeed on top of the base 200 below.
		if(flapDown)
		rigidbody.AddRelativeForce(new Vector3(0, velAir*210, 0));
		
		if(throttle < 10 && flying){
		
			// Glide force accumulates across steps: pitch -30 adds 15 - 10 = 5 each step, pitch
			// -20 adds nothing net, and the total never drops below 0.
			glideforce += (0 - pitch) * 0.5f;
			
			glideforce += -10;
			
			if(glideforce < 0){
				glideforce = 0;
			}
			
			rigidbody.AddRelativeForce(Vector3.forward * Mathf.Abs(rigidbody.velocity.magnitude) * glideforce);
		}
		// Drag rises with speed: at velAir 50 it is 0.71.
		rigidbody.drag = 0.01f + (velAir * 0.014f);

		// A constant world-space downward force, separate from any Rigidbody gravity.
		rigidbody.AddForce(Vector3.down*200000);

		rigidbody.AddRelativeForce(new Vector3(0, velAir*200, 0));
		
		if(Time.time - startTime > 2){ //wait for throttle to catch up before default throttle
		if(throttle > 2){ //a bit of extra power to get the plane off the ground
		rigidbody.AddRelativeForce(Vector3.forward * power * 20000);
		}
		}
	}
	
	/// <summary>
	/// Any contact clears flying and Stay re-clears it each step while touching; only a contact
	/// ending sets it, so flying starts false until the first collision ends.
	/// </summary>
	void OnCollisionEnter() {
		flying = false;
	}
	void OnCollisionStay() {
		flying = false;
	}
	
	void OnCollisionExit() {
		flying = true;
	}
}
