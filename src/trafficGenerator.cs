/*
 * Spawns traffic ten times a second from a pool. laneGenerator picks a random lane, and
 * generateTraffic places a car just past that lane's farthest car, then may add a second car in
 * another lane. Each car is taken as child 0 of poolCars and reparented under a lane, which
 * removes it from the pool and lets getAheadcarDistance see it. xxx counts partner cars that were
 * skipped, and Update logs it every frame.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable()]
public class trafficGenerator : UnityEngine.MonoBehaviour
{
    public Transform Lane0;
    public Transform Lane1;
    public Transform Lane2;
    public float[] lanePos = new float[]
    {
        -54.5f,
        -48.5f,
        -42.64f
    };
    public Transform[] Lanes;
    public Transform poolCars;

    public int xxx;
    public float max;
    public int @lock;
    public virtual void Start()
    {
        // Lanes is filled after this call but before the first laneGenerator, which runs 0.1 s
        // later.
        InvokeRepeating("laneGenerator", 0.1f, 0.1f);
        Lanes = new Transform[]
        {
            Lane0,
            Lane1,
            Lane2,
        };
    }

    public virtual void Update()
    {
        Debug.Log(xxx);
    }

    public virtual void laneGenerator()
    {
        var lanes = (UnityScript.Lang.Array)(new int[]
        {
            0,
            1,
            2
        });
        var shuffledLane = shuffle(lanes);
        generateTraffic(System.Convert.ToInt32(shuffledLane[0]), 0);
    }


    /// <summary>
    /// Gives the farthest car's z in the lane minus this object's z, or -1 if the lane is empty or
    /// nothing is ahead. For example, a farthest car at 250 with this object at 200 gives 50. Each
    /// lane child needs a trafficCar child.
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

    public virtual void generateTraffic(Int32 lane, Int32 d)
    {
        var distance = getAheadcarDistance(lane);
        // A spawn happens for a gap strictly between 30 and 100, or for an empty lane (-1), which
        // then counts as a gap of 20.
        if (distance == -1 || !((distance >= 100) || (distance <= 30)))
        {
            float roll;
            if (distance == -1)
                distance = 20;
            // Adds a whole number from 30 to 64 past the farthest car. A farthest car 50 ahead
            // with spacing 40 puts the new car 90 ahead, and an empty lane puts it 50 to 84 ahead.
            var spacing = UnityEngine.Random.Range(30, 65);
            poolCars.GetChild(0).transform.position = new Vector3(UnityEngine.Random.Range(lanePos[lane], (lanePos[lane] - 2)), -0.4f, distance + transform.position.z + spacing);
            poolCars.GetChild(0).gameObject.SetActiveRecursively(true);
            // Reparenting takes the car out of the pool, so the partner below takes the next
            // pooled car. A full spawn needs two pooled cars, since GetChild(0) on a transform
            // with no children throws.
            poolCars.GetChild(0).transform.parent = Lanes[lane].transform;
            var partnerLane = 0;
            roll = 0;
            var spawnZ = distance + transform.position.z + spacing;
            float Dist1;
            if (lane == 0)
            {
                // Even rolls pick the first other lane and odd rolls the second, each with 50 of
                // the 100 values.
                roll = UnityEngine.Random.Range(0, 100);
                partnerLane = 1;
                if ((roll % 2) == 0)
                    partnerLane = 1;
                else
                    partnerLane = 2;
                Dist1 = getAheadcarDistance(partnerLane);
                // The partner car is placed only when the partner lane's gap is outside 5 to 55,
                // e.g. a gap of 40 gives 10, so no car.
                if (!(UnityEngine.Mathf.Abs(Dist1 - 30) <= 25))
                {
                    // The partner gets a z from 30 behind spawnZ up to spawnZ. An empty partner
                    // lane reads -1, which is 31 away from 30, so it always gets a car.
                    poolCars.GetChild(0).transform.position = new Vector3(UnityEngine.Random.Range(lanePos[partnerLane], (lanePos[partnerLane] - 2)), -0.4f, UnityEngine.Random.Range(spawnZ - 30, spawnZ));
                    poolCars.GetChild(0).gameObject.SetActiveRecursively(true);
                    poolCars.GetChild(0).transform.parent = Lanes[partnerLane].transform;
                }
                else
                    xxx++;
            }
            else
                if (lane == 1)
                {
                    roll = UnityEngine.Random.Range(0, 100);
                    partnerLane = 0;
                    if ((roll % 2) == 0)
                        partnerLane = 0;
                    else
                        partnerLane = 2;
                    var Dist2 = getAheadcarDistance(partnerLane);
                    if (!(UnityEngine.Mathf.Abs(Dist2 - 30) <= 25))
                    {
                        poolCars.GetChild(0).transform.position = new Vector3(UnityEngine.Random.Range(lanePos[partnerLane], (lanePos[partnerLane] - 2)), -0.4f, UnityEngine.Random.Range(spawnZ - 30, spawnZ));
                        poolCars.GetChild(0).gameObject.SetActiveRecursively(true);
                        poolCars.GetChild(0).transform.parent = Lanes[partnerLane].transform;
                    }
                    else
                        xxx++;
                }
                else
                    if (lane == 2)
                    {
                        roll = UnityEngine.Random.Range(0, 100);
                        partnerLane = 0;
                        if ((roll % 2) == 0)
                            partnerLane = 0;
                        else
                            partnerLane = 1;
                        var Dist3 = getAheadcarDistance(partnerLane);
                        if (!(UnityEngine.Mathf.Abs(Dist3 - 30) <= 25))
                        {
                            poolCars.GetChild(0).transform.position = new Vector3(UnityEngine.Random.Range(lanePos[partnerLane], (lanePos[partnerLane] - 2)), -0.4f, UnityEngine.Random.Range(spawnZ - 30, spawnZ));
                            poolCars.GetChild(0).gameObject.SetActiveRecursively(true);
                            poolCars.GetChild(0).transform.parent = Lanes[partnerLane].transform;
                        }
                        else
                            xxx++;
                    }
        }
        // @lock is cleared after every call, whether or not a car spawned.
        @lock = 0;
    }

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
        return array;
    }
}
