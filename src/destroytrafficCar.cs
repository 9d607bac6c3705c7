/*
 * Tracks one pooled traffic car against the Jeep along z each frame. trafficSound plays once the
 * car is behind the Jeep, and the horn sounds now and then while the car is 40 to 50 ahead. A
 * single 5-point carPass bonus is paid once the Jeep is more than 10 past it, and the car returns
 * to the pool once the Jeep is more than 20 past.
 */
using System;
[Serializable()][UnityEngine.RequireComponent(typeof(UnityEngine.AudioSource))]
public class destroytrafficCar : UnityEngine.MonoBehaviour
{
    public UnityEngine.Transform driverCar;
    public UnityEngine.Transform trafficCar;
    /// <summary>
    /// Set to 1 once this car's pass bonus is paid; destroy clears it, so a reused car can pay
    /// again.
    /// </summary>
    public int t;
    public UnityEngine.AudioSource trafficSound;
    public UnityEngine.AudioSource hornSound;
    public virtual void Start()
    {
        driverCar = UnityEngine.GameObject.Find("Jeep").transform;
        trafficCar = transform.Find("trafficCar");
    }

    public virtual void Update()
    {
        if (!((trafficCar.transform.position.z - driverCar.transform.position.z) >= 0) && !trafficSound.isPlaying)
            trafficSound.Play();
        if (!((trafficCar.transform.position.z - driverCar.transform.position.z) <= 40))
            if (!((trafficCar.transform.position.z - driverCar.transform.position.z) >= 50) && !hornSound.isPlaying && UnityEngine.Random.Range(0, 20) == 18)
                hornSound.Play();
        if (!(driverCar.transform.position.z <= (trafficCar.transform.position.z + 10)) && t == 0)
        {
            UnityEngine.GameObject.Find("Points").transform.GetComponent<Points>().carPass += 5;
            t = 1;
        }
        if (!(driverCar.transform.position.z <= (trafficCar.transform.position.z + 20)))
        {
            destroy();
        }
    }

    public virtual void destroy()
    {
        t = 0;
        gameObject.SetActiveRecursively(false);
        trafficCar.rigidbody.velocity = UnityEngine.Vector3.zero;
        transform.position = UnityEngine.Vector3.zero;
        // Parks the car under PoolingCar, with child 0 moved to the origin and turned to y = 180.
        transform.parent = UnityEngine.GameObject.Find("PoolingCar").transform;
        transform.GetChild(0).transform.position = UnityEngine.Vector3.zero;
        transform.GetChild(0).transform.rotation = UnityEngine.Quaternion.identity;
        UnityEngine.Quaternion tempAngle = transform.GetChild(0).transform.rotation;
        UnityEngine.Vector3 carAngles = tempAngle.eulerAngles;
        carAngles.y = 180;
        tempAngle.eulerAngles = carAngles;
        transform.GetChild(0).transform.rotation = tempAngle;
    }
}
