/*
 * Start and Update are both empty, so the component does nothing.
 */
using System;
[Serializable()]
public class steeringRotation : UnityEngine.MonoBehaviour
{
    public virtual void Start()
    {
    }

    public virtual void Update()
    {
    }
}
