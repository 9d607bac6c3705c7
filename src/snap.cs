/*
 * Logs "yes" once when the component starts; Update does nothing.
 */
using System;
[Serializable()]
public class snap : UnityEngine.MonoBehaviour
{
    public virtual void Start()
    {
        UnityEngine.Debug.Log("yes");
    }

    public virtual void Update()
    {
    }
}
