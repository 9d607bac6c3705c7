/*
 * Awards 50 closeMove points when a traffic car leaves this trigger after entering it, provided
 * frontcollision did not flag a hit in between.
 */
using System;
[Serializable()]
public class closeMove : UnityEngine.MonoBehaviour
{
    public int isCollided;
    public int c;
    public virtual void Start()
    {
    }

    public virtual void Update()
    {
    }

    public virtual void OnTriggerEnter(UnityEngine.Collider collision)
    {
        if (collision.gameObject.tag == "trafficCar")
            c = 1;
    }

    public virtual void OnTriggerExit(UnityEngine.Collider collision)
    {
        if (collision.gameObject.tag == "trafficCar")
        {
            if (isCollided == 0 && c == 1)
                UnityEngine.GameObject.Find("Points").GetComponent<Points>().closeMove += 50;
            // Every traffic exit clears both flags, so the next car is judged afresh.
            c = 0;
            isCollided = 0;
        }
    }
}
