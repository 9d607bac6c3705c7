/*
 * A traffic car entering this trigger sets isCollided on the sibling closeDistanceEnding and
 * closeMove scripts, which blocks both pass bonuses until their next exit reset.
 */
using System;
[Serializable()]
public class frontcollision : UnityEngine.MonoBehaviour
{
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
            transform.parent.Find("closeDistanceEnding").GetComponent<sideCollision>().isCollided = 1;
            transform.parent.Find("closeMove").GetComponent<closeMove>().isCollided = 1;
        }
    }
}
