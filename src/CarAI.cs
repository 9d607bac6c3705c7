/*
 * Drives a computer-controlled car toward waypoints using wheel colliders. Start collects the
 * child transforms of pathGroup, minus pathGroup itself, into path11. Each physics step then sets
 * rear-wheel drive or brake torque by comparing currentSpeed with topSpeed, steers the front
 * wheels toward path11[currentPath], recomputes currentSpeed from the rear-right wheel, and moves
 * pathGroup 10 units further along z whenever the car comes within one unit of it. Once the
 * rigidbody of the object found as driverCar is kinematic, this car's rigidbody is made kinematic
 * too.
 */
using UnityEngine;

[System.Serializable]
public class CarAI : MonoBehaviour {
	public float velocity = 0.0f;
	public Transform pathGroup = null;
	public float maxSteer = 15.0f;
	public WheelCollider WheelFR = null;
	public WheelCollider WheelFL = null;
	public WheelCollider WheelRR = null;
	public WheelCollider WheelRL = null;
	public UnityScript.Lang.Array path = null;
	/// <summary>
	/// Index into path11 of the waypoint that GetSteer aims at.
	/// </summary>
	public int currentPath = 0;

	public float val = 0.0f;
	public float newSteer = 0.0f;
	public float distFromPath = 22.0f;
	public Vector3 centermass = new Vector3 ();
	public float maxTorque = 100.0f;
	public float topSpeed = 0.0f;
	public float currentSpeed = 0.0f;
	public float deaccelerationSpeed = 200.0f;
	public float sensorLength = 5;
	public float frontSensorStart = 2.52f;
	public float mydist = 0.0f;
	public UnityScript.Lang.Array path_objs = null;
	public Transform[] path11 = null;
	public float y = 0.0f;
	public float centerOfMass = 0.0f;
	public Transform driverCar = null;

	public CarAI () {
	}

	/// <summary>
	/// Runs once before the first physics step, so path11 is filled before GetSteer first indexes
	/// it.
	/// </summary>
	public void Start () {
		Vector3 mass = GetComponent<Rigidbody> ().centerOfMass;
		mass.y = centerOfMass;
		this.GetComponent<Rigidbody> ().centerOfMass = mass;
		driverCar = GameObject.Find ("Jeep").transform;

		// GetComponentsInChildren also returns pathGroup's own transform, which the loop below
		// drops so only the waypoints remain.
		path_objs = new UnityScript.Lang.Array (pathGroup.GetComponentsInChildren<Transform> ());
		path = new UnityScript.Lang.Array ();
		foreach (Transform path_obj in path_objs) {
			if(path_obj != pathGroup) {
				path.push (path_obj);
			}
		}
		path11 = path.ToBuiltin (typeof(Transform)) as Transform[];

	}

	/// <summary>
	/// OnEnable runs before Start on the first enable, so Start's centerOfMass value then replaces
	/// the -0.63 set here; topSpeed 100 and a z velocity of -15 apply on every enable.
	/// </summary>
	public void OnEnable () {
		Vector3 mass = GetComponent<Rigidbody> ().centerOfMass;
		mass.y = -0.63f;
		this.GetComponent<Rigidbody> ().centerOfMass = mass;
		topSpeed = 100;
		Vector3 startVelocity = GetComponent<Rigidbody> ().velocity;
		startVelocity.z = -15;
		this.GetComponent<Rigidbody> ().velocity = startVelocity;

	}

	public void FixedUpdate () {
		if( (driverCar.rigidbody.isKinematic == true) && ( GetComponent<Rigidbody>().isKinematic != true) ) {
			this.GetComponent<Rigidbody>().isKinematic = true;
		}
		// Move reads currentSpeed before it is recomputed below, so the torque decision uses the
		// previous step's speed.
		Move ();
		GetSteer ();

		// Circumference times rpm times 60, divided by 1000; for example radius 0.5 at 300 rpm
		// gives 3.1416 * 300 * 60 / 1000, about 56.5.
		currentSpeed = 2 * Mathf.PI * WheelRR.radius * WheelRR.rpm * 60 / 1000;

		// Moving pathGroup also moves its child waypoints, so the steering target keeps jumping
		// ahead of the car.
		if( (pathGroup.transform.position.z - this.transform.position.z) < 1 ) {
			Vector3 groupPosition = pathGroup.transform.position;
			groupPosition.z = pathGroup.transform.position.z + 10;
			this.pathGroup.transform.position = groupPosition;
		}
	}

	public void GetSteer () {
		// The waypoint is taken at the car's own height and converted to local space, so x is its
		// sideways offset.
		Vector3 relativeVector = this.transform.InverseTransformPoint (new Vector3( path11[currentPath].position.x, transform.position.y, path11[currentPath].position.z));
		// x divided by the vector's length falls in -1..1; a target at local (3, 0, 4) gives 15 *
		// 3 / 5 = 9 degrees.
		newSteer = maxSteer * (relativeVector.x / relativeVector.magnitude);
		val = (relativeVector.x / relativeVector.magnitude);
		WheelFL.steerAngle = newSteer;
		WheelFR.steerAngle = newSteer;
	}

	public void Move () {
		// Above topSpeed the motor is cut and deaccelerationSpeed is applied as brake torque;
		// otherwise full maxTorque is applied with no brake.
		if (currentSpeed > topSpeed) {
			WheelRR.motorTorque = 0;
			WheelRL.motorTorque = 0;
			WheelRR.brakeTorque = deaccelerationSpeed;
			WheelRL.brakeTorque = deaccelerationSpeed;
		} else {
			WheelRR.motorTorque = maxTorque;
			WheelRL.motorTorque = maxTorque;
			WheelRR.brakeTorque = 0;
			WheelRL.brakeTorque = 0;
		}
	}
}
