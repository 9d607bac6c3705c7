/*
 * Counts a 100-point overtake when a traffic car passes both the closeDistanceStarting and
 * closeDistanceEnding triggers without a front hit.
 */
using System;
[Serializable()]
public class sideCollision : UnityEngine.MonoBehaviour
{
    public int isCollided;
    public int closeDistanceStarting;
    public int closeDistanceEnding;
    public virtual void Start()
    {
    }

    public virtual void Update()
    {
    }

    public virtual void OnTriggerEnter(UnityEngine.Collider collision)
    {
        if (collision.gameObject.tag == "trafficCar")
        {
            if (this.gameObject.name == "closeDistanceStarting")
                this.gameObject.transform.parent.Find("closeDistanceEnding").GetComponent<sideCollision>().closeDistanceStarting = 1;
            if (this.gameObject.name == "closeDistanceEnding")
                closeDistanceEnding = 1;
        }
    }

    public virtual void OnTriggerExit(UnityEngine.Collider collision)
    {
        if (collision.tag == "trafficCar")
        {
            if (isCollided == 0 && closeDistanceStarting == 1 && closeDistanceEnding == 1)
                UnityEngine.GameObject.Find("Points").GetComponent<Points>().overtake += 100;
            // Every traffic exit clears all three flags, including the front-hit flag.
            closeDistanceStarting = 0;
            closeDistanceEnding = 0;
            isCollided = 0;
        }
    }
}
