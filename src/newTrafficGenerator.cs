/*
 * Spawns traffic once a second from a pool. gen picks a uniformly random lane, and generator
 * places a car 300 units ahead in it, then may add a second car in one of the other two lanes.
 * Each car is taken as child 0 of poolCars and reparented under its lane transform, which removes
 * it from the pool and lets getAheadcarDistance find it. A spawn happens only when every lane's
 * farthest car leaves a gap to spawnZ wider than range.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable()]
public class newTrafficGenerator : MonoBehaviour
{
    public Transform Lane0;
    public Transform Lane1;
    public Transform Lane2;
    /// <summary>
    /// Base x for lanes 0, 1 and 2, indexed the same way as Lanes.
    /// </summary>
    public float[] lanePos = new float[]
    {
        -54.5f,
        -48.5f,
        -42.64f
    };
    public Transform[] Lanes;
    public Transform poolCars;
    /// <summary>
    /// The 60 here is overwritten from the first FixedUpdate on with a whole number from 30 to 49.
    /// </summary>
    public int range = 60;
    public virtual void Start()
    {
        Lanes = new Transform[]
        {
            Lane0,
            Lane1,
            Lane2
        };
        // Lanes must be filled before gen runs; the first call comes 1 s after Start.
        InvokeRepeating("gen", 1, 1);
    }

    public virtual void FixedUpdate()
    {
        range = UnityEngine.Random.Range(30, 50);
    }

    public virtual void gen()
    {
        var lanes = (UnityScript.Lang.Array)(new int[]
        {
            0,
            1,
            2
        });
        var shuffledLane = shuffle(lanes);
        generator(System.Convert.ToInt32(shuffledLane[0]));
    }

    public virtual void generator(int lane)
    {
        // spawnZ is 300 units ahead of this object.
        var z = transform.position.z;
        var spawnZ = z + 300;
        // These read lanes 0, 1 and 2 whatever lane was picked, so all three are checked on every
        // call. Each gap reduces to 300 minus that lane's farthest-car distance: a car 270 ahead
        // gives 30, which blocks a spawn when range is 30 or more, and an empty lane gives 301.
        var currentLaneDistance = getAheadcarDistance(0) + z;
        var otherLaneDistanceL = getAheadcarDistance(1) + z;
        var otherLaneDistanceR = getAheadcarDistance(2) + z;
        var currentLaneGap = spawnZ - currentLaneDistance;
        var otherLaneLGap = spawnZ - otherLaneDistanceL;
        var otherLaneRGap = spawnZ - otherLaneDistanceR;
        if (!((currentLaneGap <= range) || (otherLaneLGap <= range) || (otherLaneRGap <= range)))
        {
            // poolCars needs at least one child here, and one more for a partner car, since
            // GetChild(0) on a transform with no children throws.
            poolCars.GetChild(0).transform.position = new Vector3(UnityEngine.Random.Range(lanePos[lane], (lanePos[lane] - 2)), -0.4f, spawnZ);
            poolCars.GetChild(0).gameObject.SetActiveRecursively(true);
            // Reparenting is what takes the car out of the pool, so the next GetChild(0) returns a
            // different car.
            poolCars.GetChild(0).transform.parent = Lanes[lane].transform;

            float check;
            int partnerLane;
            float otherDistance;
            if (lane == 0)
            {
                // Even rolls (50 of the 100 values) pick the first other lane, and odd rolls pick
                // the second.
                check = UnityEngine.Random.Range(0, 100);
                partnerLane = 1;
                if ((check % 2) == 0)
                    partnerLane = 1;
                else
                    partnerLane = 2;
                otherDistance = getAheadcarDistance(partnerLane);
                currentLaneDistance = otherDistance + z;
                currentLaneGap = spawnZ - currentLaneDistance;
                if (!(currentLaneGap <= range))
                {
                    // The partner sits up to 59% of range from spawnZ, on either side with equal
                    // odds. For example, range 40 and a roll of 25 give 10, so z is spawnZ + 10 or
                    // spawnZ - 10.
                    check = UnityEngine.Random.Range(0, 60) / 100.0f * range;
                    if ((UnityEngine.Random.Range(40, 60) % 2) == 0)
                        check = check * -1;
                    poolCars.GetChild(0).transform.position = new Vector3(UnityEngine.Random.Range(lanePos[partnerLane], (lanePos[partnerLane] - 2)), -0.4f, spawnZ + check);
                    poolCars.GetChild(0).gameObject.SetActiveRecursively(true);
                    poolCars.GetChild(0).transform.parent = Lanes[partnerLane].transform;
                }
            }
            else
                if (lane == 1)
                {
                    check = UnityEngine.Random.Range(0, 100);
                    partnerLane = 0;
                    if ((check % 2) == 0)
                        partnerLane = 0;
                    else
                        partnerLane = 2;
                    var otherDistanceL = getAheadcarDistance(partnerLane);
                    currentLaneDistance = otherDistanceL + z;
                    currentLaneGap = spawnZ - currentLaneDistance;
                    if (!(currentLaneGap <= range))
                    {
                        check = UnityEngine.Random.Range(0, 60) / 100.0f * range;
                        if (UnityEngine.Random.Range(40, 60) % 2 == 0)
                            check = check * -1;
                        poolCars.GetChild(0).transform.position = new Vector3(UnityEngine.Random.Range(lanePos[partnerLane], (lanePos[partnerLane] - 2)), -0.4f, spawnZ + check);
                        poolCars.GetChild(0).gameObject.SetActiveRecursively(true);
                        poolCars.GetChild(0).transform.parent = Lanes[partnerLane].transform;
                    }
                }
                else
                    if (lane == 2)
                    {
                        check = UnityEngine.Random.Range(0, 100);
                        partnerLane = 0;
                        if ((check % 2) == 0)
                            partnerLane = 0;
                        else
                            partnerLane = 1;
                        var otherDistanceR = getAheadcarDistance(partnerLane);
                        currentLaneDistance = otherDistanceR + z;
                        currentLaneGap = spawnZ - currentLaneDistance;
                        if (!(currentLaneGap <= range))
                        {
                            check = UnityEngine.Random.Range(0, 60) / 100.0f * range;
                            if ((UnityEngine.Random.Range(40, 60) % 2) == 0)
                                check = check * -1;
                            poolCars.GetChild(0).transform.position = new Vector3(UnityEngine.Random.Range(lanePos[partnerLane], (lanePos[partnerLane] - 2)), -0.4f, spawnZ + check);
                            poolCars.GetChild(0).gameObject.SetActiveRecursively(true);
                            poolCars.GetChild(0).transform.parent = Lanes[partnerLane].transform;
                        }
                    }
        }
    }

    /// <summary>
    /// Returns how far the farthest car in the lane is ahead of this object, or -1 when the lane is
    /// empty or no car is ahead. For example, cars at z 120 and 180 with this object at 100 give
    /// 80. Every lane child must have a trafficCar child.
    /// </summary>
    public virtual float getAheadcarDistance(Int32 lane)
    {
        var childCount = Lanes[lane].GetChildCount();
        float max = -1000;
        {
            var i = 0;
            while (i < childCount)
            {
                if (!(Lanes[lane].GetChild(i).transform.Find("trafficCar").transform.position.z <= max))
                    max = Lanes[lane].GetChild(i).transform.Find("trafficCar").transform.position.z;
                ++i;
            }
        }
        var dist = max - transform.position.z;
        return dist <= 0 ? -1 : dist;
    }

    /// <summary>
    /// Fisher-Yates shuffle in place. Random.Range(0, i+1) gives an index from 0 to i.
    /// </summary>
    public virtual UnityScript.Lang.Array shuffle(UnityScript.Lang.Array array)
    {
        {
            var i = array.length - 1;
            while (i > 0)
            {
                var j = UnityEngine.Random.Range(0, i + 1);
                var temp = array[i];
                array[i] = array[j];
                array[j] = temp;
                --i;
            }
        }
        // Returns the same array object, now permuted, so gen reads index 0 as a random lane.
        return array;
    }
}
