/*
 * When a collider tagged driverCar enters this trigger, straightens that collider's parent by
 * zeroing its y rotation. If this object is named leftIntersection or rightIntersection, it also
 * shifts that parent 1 unit in +x or -x.
 */
using System;
[Serializable()]
public class oncollide : UnityEngine.MonoBehaviour
{
    public virtual void Start()
    {
    }

    public virtual void Update()
    {
    }

    public virtual void OnTriggerEnter(UnityEngine.Collider other)
    {
        if (other.gameObject.tag == "driverCar")
        {
            // The parent of the hit collider is moved, not the collider itself, so the driver
            // collider must have a parent.
            UnityEngine.Quaternion tempAngle = other.transform.parent.transform.rotation;
            UnityEngine.Vector3 temp = tempAngle.eulerAngles;
            temp.y = 0;
            tempAngle.eulerAngles = temp;
            other.transform.parent.transform.rotation = tempAngle;

            if (gameObject.name == "leftIntersection")
            {
                temp = other.transform.parent.transform.position;
                temp.x = other.transform.parent.transform.position.x + 1;
                other.transform.parent.transform.position = temp;
                // Only the y angle is zeroed; x and z rotation stay as they were.
                temp = other.transform.parent.transform.eulerAngles; 
                temp.y = 0;
                other.transform.parent.transform.eulerAngles = temp;
            }
            else
                if (gameObject.name == "rightIntersection")
                {
                    temp = other.transform.parent.transform.position;
                    temp.x = other.transform.parent.transform.position.x - 1;
                    other.transform.parent.transform.position = temp;
                    temp = other.transform.parent.transform.eulerAngles;
                    temp.y = 0;
                    other.transform.parent.transform.eulerAngles = temp;

                }
        }
    }
}
