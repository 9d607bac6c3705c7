/*
 * Switches the on-screen driving controls for three modes: exterior and interior show brake and
 * accel, and none hides all four controls.
 */
using System;
[Serializable()]
public class steeringSetting : UnityEngine.MonoBehaviour
{
    public UnityEngine.RectTransform steer1;
    public UnityEngine.RectTransform steer2;
    public UnityEngine.Transform brake;
    public UnityEngine.Transform accel;
    public virtual void exterior()
    {
        // When analog steering is saved as 1, exterior shows steer2 and interior shows steer1;
        // otherwise both steering objects keep their current state.
        if (UnityEngine.PlayerPrefs.GetInt("steering") == 1)
        {
            steer1.gameObject.SetActive(false);
            steer2.gameObject.SetActive(true);
        }
        brake.gameObject.SetActive(true);
        accel.gameObject.SetActive(true);
    }

    public virtual void interior()
    {
        if (UnityEngine.PlayerPrefs.GetInt("steering") == 1)
        {
            steer1.gameObject.SetActive(true);
            steer2.gameObject.SetActive(false);
        }
        brake.gameObject.SetActive(true);
        accel.gameObject.SetActive(true);
    }

    /// <summary>
    /// none ignores the steering setting.
    /// </summary>
    public virtual void none()
    {
        steer1.gameObject.SetActive(false);
        steer2.gameObject.SetActive(false);
        brake.gameObject.SetActive(false);
        accel.gameObject.SetActive(false);
    }
}
