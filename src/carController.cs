/*
 * Controls the player car. It reads steering from the keyboard, a low-pass-filtered accelerometer
 * or an on-screen wheel, drives the rear wheel colliders, and ends the run on contact with
 * traffic. Start applies the stored sound, steering and fog preferences and picks controllerType.
 * While gameover is 0, FixedUpdate reads steering into isAceleration, clamps it, and runs carMove,
 * turning, tyreRotate, Brakes and speedPoints in that order; because tyreRotate recomputes
 * currentspeed, carMove works from the previous step's value. The pedal UI callbacks set speed,
 * isSpeedup and isBrake for carMove and Brakes to use.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class carController : MonoBehaviour {

	public AudioSource sound = null;
	public AudioSource collideSound = null;

	public WheelCollider wheelFL = null;
	public WheelCollider wheelFR = null;
	public WheelCollider wheelBL = null;
	public WheelCollider wheelBR = null;

	public Transform wheelFLTrans = null;
	public Transform wheelFRTrans = null;
	public Transform wheelBLTrans = null;
	public Transform wheelBRTrans = null;

	public Transform CarBodyTrans = null;
	public Transform meshTrans = null;

	public float maximumspeed = 10f;
	public float minimumspeed = 10f;

	public float brakeTorque = 5f;

	public float maxMotorTorque = 0f;
	public float minMotorTorque = 0f;

	public float currentspeed = 0.0f;
	public float speed = 0.0f;

	public bool brake = false;
	/// <summary>
	/// 1 while the accelerator is held (onSpeedDown) and 0 after release (onSpeedUp); carMove uses
	/// it to choose between minimum and maximum torque.
	/// </summary>
	public int isSpeedup = 0;
	public int isBrake = 0;
	public int trafficGen = -1;
	public float isAceleration = 0.0f;
	/// <summary>
	/// Body-pitch wobble state: -1 tilts the body forward through breakEffectAdd, 1 tilts it back
	/// through breakEffectSub, and 0 leaves it idle.
	/// </summary>
	public int breakeff = -1;
	/// <summary>
	/// nSeconds counts time in the current stretch at 100 or more; speedPoints adds it into
	/// tSeconds when the speed drops.
	/// </summary>
	public float nSeconds = 0.0f;
	public float tSeconds = 0.0f;

	public Text speedGUI = null;
	public RectTransform SteeringGUI = null;
	public RectTransform SteeringGUI1 = null;
	public RectTransform BrakesGUI = null;
	public RectTransform AcceleratorGUI = null;

	public float maxSteering = 0.2f;
	/// <summary>
	/// 0 is the keyboard axis, 1 the accelerometer and 2 the on-screen wheel; Start sets only 1 or
	/// 2, from the steering preference.
	/// </summary>
	public int controllerType = 0;
	public int gameover = 0;

	public RectTransform gameOverGUI = null;
	public RectTransform gamePlayGUI = null;

	public Transform steeringWheelCar = null;

	/// <summary>
	/// With 1/60 and 0.1 the constructor sets LowPassFilterFactor to 1/6, so each sample moves the
	/// filtered value a sixth of the way to the new reading.
	/// </summary>
	public float AccelerometerUpdateInterval = 1.0f / 60.0f;
	public float LowPassKernelWidthInSeconds = 0.1f;
	/// <summary>
	/// Alternates between -1 and 1 in changeCamera, and selects which on-screen wheel is read:
	/// SteeringGUI at 1, SteeringGUI1 at -1.
	/// </summary>
	public int toggleCamera = -1;

	public Transform view = null;
	public Transform lane0 = null;
	public Transform lane1 = null;
	public Transform lane2 = null;

	public Transform ui = null;

	private float LowPassFilterFactor = 0f;
	private Vector3 lowPassValue = new Vector3(0.0F,0.0F,0.0F);

	private AudioSource[] allAudioSources = null;

	/// <summary>
	/// Repeats the defaults and derives LowPassFilterFactor from the default interval and kernel
	/// width; minMotorTorque takes minimumspeed, 10.
	/// </summary>
	public carController () {
		maximumspeed = 10f;
		minimumspeed = 10f;
		brakeTorque = 5f;
		minMotorTorque = minimumspeed;
		breakeff = -1;
		maxSteering = 0.2f;
		AccelerometerUpdateInterval = 1.0f / 60.0f;
		LowPassKernelWidthInSeconds = 0.1f;
		toggleCamera = -1;
		LowPassFilterFactor = AccelerometerUpdateInterval / LowPassKernelWidthInSeconds;
		lowPassValue = new Vector3(0.0F,0.0F,0.0F);
	}

	public void Start () {
		if (PlayerPrefs.GetInt ("sound") == 0) {
			AudioListener.volume = 0;
		} else {
			AudioListener.volume = 2;
		}
		if (PlayerPrefs.GetInt ("steering") == 1) {
			controllerType = 2;
		} else {
			controllerType = 1;
		}

		if (PlayerPrefs.GetInt ("fog") == 0) {
			RenderSettings.fog = false;
		} else {
			RenderSettings.fog = true;
		}
		Vector3 mass = GetComponent<Rigidbody> ().centerOfMass;
		mass.y = 0;
		this.GetComponent<Rigidbody> ().centerOfMass = mass;
		// speedEffect runs every 0.1 s from the start, separately from the physics step.
		InvokeRepeating ("speedEffect", 0, 0.1f);
		
		isAceleration = Input.GetAxis("Horizontal");
		if (controllerType == 2) {
				SteeringGUI.gameObject.SetActive (true);
				BrakesGUI.gameObject.SetActive (true);
				AcceleratorGUI.gameObject.SetActive (true);
				steeringWheelCar.gameObject.SetActive (false);
		} else if (controllerType == 1) {
				BrakesGUI.gameObject.SetActive (true);
				AcceleratorGUI.gameObject.SetActive (true);
		}
	}

	/// <summary>
	/// Inside FixedUpdate, Time.deltaTime is the fixed step. For example, 2 s at 100 or more
	/// followed by a drop adds 2 to tSeconds and resets nSeconds to 0.
	/// </summary>
	public void speedPoints () {
		if (currentspeed >= 100) {
			nSeconds += Time.deltaTime;
		} else {
			tSeconds += nSeconds;
			nSeconds = 0;
		}
	}

	public float getSteeringWheel () {
		// Maps the wheel image's z rotation to steering. An angle above 60 is read as a turn of
		// 360 minus it and gives a positive value; 60 or less gives a negative value. For example
		// z 330 gives 30 / 60 * 0.4 = 0.2, and z 30 gives -0.2.
		float angle = SteeringGUI.transform.eulerAngles.z;
		if (angle > 60) {
			angle = (360 - angle) / 60;
		} else {
			angle = angle / 60 * (-1);
		}
		return angle * 0.40f;
	}

	/// <summary>
	/// Uses the same mapping as getSteeringWheel, but reads SteeringGUI1.
	/// </summary>
	public float getSteeringWheel1 () {
		float angle = SteeringGUI1.transform.eulerAngles.z;
		if (angle > 60) {
			angle = (360 - angle) / 60;
		} else {
			angle = angle / 60 * (-1);
		}
		return angle * 0.40f;
	}

	public void FixedUpdate () {
		// Reads the on-screen wheel before the gameover check; for controller types 0 and 1 the
		// value is replaced below.
		if (toggleCamera == 1) {
			isAceleration = getSteeringWheel();
		} else {
			isAceleration = getSteeringWheel1();
		}

		// Engine pitch rises with speed: 1 at rest and 2 at 100.
		sound.pitch = 1 + (currentspeed/100);
		if (gameover == 0) {
			speedGUI.text = currentspeed.ToString ();
			if (controllerType == 0) {
				isAceleration = Input.GetAxis ("Horizontal");
				
			}else if(controllerType == 1) {
				isAceleration = LowPassFilterAccelerometer().x;
			}else if(controllerType == 2) {
				if (toggleCamera == 1) {
					isAceleration = getSteeringWheel();
				} else {
					isAceleration = getSteeringWheel1();
				}
			}
			Quaternion wheelRotation = steeringWheelCar.localRotation;
			Vector3 wheelAngles = wheelRotation.eulerAngles;
			// The cockpit wheel turns 40 degrees per unit of steering, before the value is
			// clamped.
			wheelAngles.z = isAceleration * -40;
			wheelRotation.eulerAngles = wheelAngles;
			steeringWheelCar.localRotation = wheelRotation;
			// Limits steering to ±0.3 here; turning then limits it again to maxSteering, which is
			// 0.2 by default.
			if (isAceleration > 0.3f) {
				isAceleration = 0.3f;
			} else if (isAceleration < -0.3f) {
				isAceleration = -0.3f;
			}

			// Yaw is zeroed every step before turning may set a new one, so a turned heading never
			// carries over from the previous step.
			Vector3 carAngles = transform.eulerAngles;
			carAngles.y = 0;
			this.transform.eulerAngles = carAngles;

			if (breakeff == -1) {
				breakEffectAdd (0.6f);
			} else if (breakeff == 1) {
				breakEffectSub ();
			}


			carMove ();
			turning ();
			tyreRotate ();
			Brakes ();
			speedPoints ();
		}
		// This check sits outside the gameover block; the Points speed timer advances only above
		// 50 while the game-over GUI is hidden.
		if (currentspeed > 50 && !gameOverGUI.active) {
			GameObject.Find ("Points").transform.GetComponent<Points>().speed += Time.deltaTime;
		}
	}

	public void carMove () {
		// Skipped while braking; Brakes then sets the rear torques.
		if (isBrake == 0) {
			// With the accelerator released, below the target speed and not reversing, the minimum
			// torque is applied. Full torque is applied only while the accelerator is held.
			if (currentspeed < speed && currentspeed > -0.01f && isSpeedup == 0) {
				wheelBR.motorTorque = minMotorTorque;
				wheelBL.motorTorque = minMotorTorque;
				wheelBR.brakeTorque = 0;
				wheelBL.brakeTorque = 0;
			} else if (speed == maximumspeed && currentspeed < maximumspeed && isSpeedup == 1) {
				wheelBR.motorTorque = maxMotorTorque;
				wheelBL.motorTorque = maxMotorTorque;
				wheelBR.brakeTorque = 0;
				wheelBL.brakeTorque = 0;
			} 
			// This overrides both branches above. Faster than the target speed, the motor torque
			// drops to 0, so after the pedal is released the car coasts down toward minimumspeed.
			if ( currentspeed > speed) {
				wheelBR.motorTorque = 0;
				wheelBL.motorTorque = 0;
			}
		}
	}

	/// <summary>
	/// Moves the car sideways directly rather than steering the wheel colliders. It overwrites
	/// isAceleration, so tyreRotate later in the step sees the clamped, scaled value. With the
	/// defaults, 0.3 clamps to 0.2 and scales to 0.28, giving power 0.56; at currentspeed 5 of 10,
	/// speedP is 0.5, so x shifts 0.28 per step.
	/// </summary>
	public void turning () {
		float power = 2f;
		if (isAceleration > maxSteering) {
			isAceleration = maxSteering;
		} else if (isAceleration < -maxSteering) {
			isAceleration = -maxSteering;
		}
		isAceleration *= 1.4f;
		power *= isAceleration;
		
		Vector3 temp = this.transform.position;
		// Capping speedP at 0.5 stops sideways speed from growing once currentspeed passes half of
		// maximumspeed.
		float speedP = (currentspeed / maximumspeed);
		if (speedP > 0.5f) {
			speedP = 0.5f;
		}
		temp.x += power * speedP;
		this.rigidbody.MovePosition (temp);


		float rotationY = rigidbody.rotation.eulerAngles.y;

		// Converts yaw from 0..360 to -180..180, so a turn to the left compares as negative.
		if (rotationY > 180) {
			rotationY = (360 - rotationY) * -1 ;
		}
		// Past 13 degrees while still steering the same way, yaw is set to 30 * speedP, which is
		// at most 15 degrees.
		if (rotationY > 13 && isAceleration > 0) {

			float roY = 30 * speedP;
			Quaternion rotation = rigidbody.rotation;
			Vector3 angles = rotation.eulerAngles;
			angles.y = roY;
			rotation.eulerAngles = angles;
			rigidbody.rotation = rotation;
		} else if (rotationY < -13 && isAceleration < 0) {
			float roY = -30 * speedP;
			Quaternion rotation = rigidbody.rotation;
			Vector3 angles = rotation.eulerAngles;
			angles.y = roY;
			rotation.eulerAngles = angles;
			rigidbody.rotation = rotation;
		}
	}

	public void speedUp () {
		
	}

	/// <summary>
	/// Pedal released: the target falls back to minimumspeed and the pedal image returns flat.
	/// </summary>
	public void onSpeedUp () {
		isSpeedup = 0;
		speed = minimumspeed;
		Vector3 pedalAngles = AcceleratorGUI.transform.eulerAngles;
		pedalAngles.x = 0;
		this.AcceleratorGUI.transform.eulerAngles = pedalAngles;
	}

	/// <summary>
	/// Pedal pressed: the target becomes maximumspeed, which carMove's full-torque branch requires,
	/// and the pedal image tilts 25 degrees.
	/// </summary>
	public void onSpeedDown () {
		isSpeedup = 1;
		speed = maximumspeed;
		Vector3 pedalAngles = AcceleratorGUI.transform.eulerAngles;
		pedalAngles.x = 25f;
		this.AcceleratorGUI.transform.eulerAngles = pedalAngles;
	}

	public void Brakes () {
		// While the pedal is down, this holds brakeTorque on the rear wheels every step.
		if (isBrake == 1) {
				wheelBR.motorTorque = 0;
				wheelBL.motorTorque = 0;
				wheelBR.brakeTorque = brakeTorque;
				wheelBL.brakeTorque = brakeTorque;
		}
	}

	public void onBrakesDown () {
		Debug.Log ("s");
		isBrake = 1;
		breakeff = -1;
		// Cuts forward velocity by 15% once per press, in addition to the brake torque applied
		// each step.
		Vector3 slowedVelocity = rigidbody.velocity;
		slowedVelocity.z = rigidbody.velocity.z * 0.85f;
		this.rigidbody.velocity = slowedVelocity;
		Vector3 pedalAngles = BrakesGUI.transform.eulerAngles;
		pedalAngles.x = 25f;
		this.BrakesGUI.transform.eulerAngles = pedalAngles;
	}

	public void onBrakesUp () {
		isBrake = 0;
		// Clears the brake torque here, because carMove clears it only when one of its torque
		// branches runs.
		wheelBR.brakeTorque = 0;
		wheelBL.brakeTorque = 0;
		Vector3 pedalAngles = BrakesGUI.transform.eulerAngles;
		pedalAngles.x = 0;
		this.BrakesGUI.transform.eulerAngles = pedalAngles;
	}

	public void tyreRotate () {
		// After turning's scaling the value is at most 0.28, so the mesh and body yaw by at most
		// about 11 degrees.
		float newY = 40 * isAceleration;
		Quaternion meshRotation = meshTrans.transform.rotation;
		Vector3 meshAngles = meshRotation.eulerAngles;
		meshAngles.y = newY;
		meshRotation.eulerAngles = meshAngles;
		meshTrans.transform.rotation = meshRotation;

		Vector3 bodyAngles = CarBodyTrans.eulerAngles;
		bodyAngles.y = newY;
		this.CarBodyTrans.eulerAngles = bodyAngles;

		// rpm / 60 gives turns per second; times 360 and the step time gives this step's spin. At
		// 120 rpm and 0.02 s that is 14.4 degrees.
		wheelFLTrans.Rotate (wheelFL.rpm / 60 * 360 * Time.deltaTime, 0, 0);
		wheelFRTrans.Rotate (wheelFR.rpm / 60 * 360 * Time.deltaTime, 0, 0);
		wheelBLTrans.Rotate (wheelBL.rpm / 60 * 360 * Time.deltaTime, 0, 0);
		wheelBRTrans.Rotate (wheelBR.rpm / 60 * 360 * Time.deltaTime, 0, 0);
		
		Vector3 wheelFLAngles = wheelFLTrans.localEulerAngles;
		wheelFLAngles.y = 20 * isAceleration - wheelFLTrans.localEulerAngles.z;
		this.wheelFLTrans.localEulerAngles = wheelFLAngles;
		
		Vector3 wheelFRAngles = wheelFRTrans.localEulerAngles;
		wheelFRAngles.y = 20 * isAceleration - wheelFRTrans.localEulerAngles.z;
		this.wheelFRTrans.localEulerAngles = wheelFRAngles;

		// Estimates speed from the rear-left wheel and rounds it to a whole number so
		// speedEffect's multiple-of-25 test can match. Radius 0.4 at 200 rpm gives 6 * 0.4 * 200 *
		// 60 / 1000 = 28.8, rounded to 29.
		currentspeed = 6 * wheelBL.radius * wheelBL.rpm * 60 / 1000;
		currentspeed = Mathf.Round (currentspeed);
	}

	/// <summary>
	/// Tilts the body forward 0.1 degree per call until pitch reaches no (0.6 from FixedUpdate),
	/// then sets breakeff to 1 so breakEffectSub tilts it back.
	/// </summary>
	public void breakEffectAdd (float no) {
		if (CarBodyTrans.localEulerAngles.x < no) {
			Vector3 bodyAngles = CarBodyTrans.localEulerAngles;
			bodyAngles.x = CarBodyTrans.localEulerAngles.x + 0.1f;
			this.CarBodyTrans.localEulerAngles = bodyAngles;
		} else {
			breakeff = 1;
		}
	}

	public void breakEffectSub () {
		// Subtracting past 0 wraps the angle to just under 360, so a value above 359 is treated as
		// overshoot and snapped to 0.
		if (CarBodyTrans.localEulerAngles.x > 359) {
			Vector3 bodyAngles = CarBodyTrans.localEulerAngles;
			bodyAngles.x = 0;
			this.CarBodyTrans.localEulerAngles = bodyAngles;
			breakeff = 0;
		} else if (CarBodyTrans.localEulerAngles.x > 0 ) {
			Vector3 bodyAngles = CarBodyTrans.localEulerAngles;
			bodyAngles.x = CarBodyTrans.localEulerAngles.x  - 0.1f;
			this.CarBodyTrans.localEulerAngles = bodyAngles;
		} else {
			Vector3 bodyAngles = CarBodyTrans.localEulerAngles;
			bodyAngles.x = 0;
			this.CarBodyTrans.localEulerAngles = bodyAngles;
			breakeff = 0;
		}
	}

	/// <summary>
	/// Every 0.1 s this restarts the pitch wobble when the rounded speed is a nonzero multiple of
	/// 25 other than maximumspeed, such as 25, 50 or 75.
	/// </summary>
	public void speedEffect () {
		if (currentspeed % 25 == 0 && currentspeed!= 0  && currentspeed != maximumspeed ) {
				breakeff = -1;
		}
	}


	public void Awake () {
		// Collects the AudioSources that exist at Awake; sources created later are not in the list
		// that StopAllAudio walks.
		allAudioSources = FindObjectsOfType(typeof(AudioSource)) as AudioSource[];
	}

	public void StopAllAudio () {
		foreach(AudioSource audioSource in allAudioSources) {
			// Sources on an object named collide keep playing.
			if (audioSource.gameObject.name != "collide") {
				audioSource.Stop ();
			}
		}
	}

	public void OnCollisionEnter (Collision collision) {
		// Only the first traffic hit counts, because gameover 1 blocks this branch and
		// FixedUpdate's driving block.
		if (collision.transform.name == "trafficCar" && gameover == 0){
			// Pushes the traffic car 5 units along z and stops both bodies before this car is made
			// kinematic.
			Vector3 trafficPosition = collision.transform.position;
			trafficPosition.z = collision.transform.position.z + 5;
			collision.transform.position = trafficPosition;
			collision.transform.rigidbody.velocity = Vector3.zero;
			this.rigidbody.velocity = Vector3.zero;
			collideSound.Play ();
			StopAllAudio ();
			view.gameObject.SetActive (false);
			GetComponent<GameOver> ().setGameOverGUI ();
			gameover = 1;
			this.rigidbody.isKinematic = true;
			gamePlayGUI.gameObject.SetActiveRecursively (false);
			gameOverGUI.gameObject.SetActiveRecursively (true);
			// Disables the newTrafficGenerator component on this object.
			this.GetComponent<newTrafficGenerator> ().enabled = false;
		}
	}

	public void loadLevels (int i) {
		Application.LoadLevel(i);
	}

	public Vector3 LowPassFilterAccelerometer () {
		// Exponential smoothing. With factor 1/6, a jump from 0 to 0.6 reads 0.1 after one step
		// and about 0.18 after two.
		lowPassValue = Vector3.Lerp(lowPassValue, Input.acceleration, LowPassFilterFactor);
		return lowPassValue;
	}

	public void changeCamera () {
		// Flips toggleCamera and uses it as playback speed, so the animation clip plays forward
		// from its start at 1 or backward from its end at -1.
		toggleCamera = toggleCamera * -1;
		if (toggleCamera == -1) {
			transform.animation["jeep"].normalizedTime = 1;
		} else {
			transform.animation["jeep"].normalizedTime = 0;
		}
		this.animation["jeep"].speed = toggleCamera;
		animation.Play ("jeep");
	}
}
