/*
 * Recycles road segments. When the object tagged driverCar leaves this trigger, the first pooled
 * road under poolingRoad is moved under GENERATOR and placed 500 units ahead, and this segment's
 * parent is returned to the pool.
 */
using UnityEngine;

[System.Serializable]
public class destoryObjects : MonoBehaviour {

	public Transform Parent = null;

	public destoryObjects () {
	}

	public void Start () {
		Parent = GameObject.Find("GENERATOR").transform;
	}

	public void OnTriggerExit (Collider other) {
		if (other.gameObject.tag == "driverCar") {
			Vector3 temp = this.transform.position;
			temp.z += 500;
			Transform newRoad = GameObject.Find("poolingRoad").transform.GetChild(0);
			newRoad.parent = Parent;
			newRoad.rigidbody.MovePosition(temp);
			transform.parent.parent = GameObject.Find("poolingRoad").transform;
		}
	}
}
