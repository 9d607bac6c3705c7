/*
 * Plays the game scene and checks how traffic cars are spawned into the three lane parents, how an
 * AI car drives along its waypoints, and how a car is returned to the pool. Spawning is tested for
 * both the newTrafficGenerator spawner on the jeep and the older trafficGenerator, one enabled at
 * a time. Every car either sits under a lane parent or under poolCars, and InLanes counts the
 * first group. Play.Place puts the pool's first car into a chosen lane at a given z.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class TrafficTests
{
    static newTrafficGenerator Spawner => Play.Find<newTrafficGenerator>("Jeep");
    static Transform[] Lanes => new[] { Spawner.Lane0, Spawner.Lane1, Spawner.Lane2 };
    /// <summary>
    /// Counts only the direct children of the three lane parents, that is, the cars currently on
    /// the road.
    /// </summary>
    static int InLanes => Lanes.Sum(lane => lane.GetChildCount());

    [Fact]
    public void Spawner_places_pooled_cars_300_ahead_in_random_lanes_every_second()
    {
        Play.Fresh(2);
        Scenes.Run(1);
        // One second of play spawns one or two cars.
        Assert.InRange(InLanes, 1, 2);
        // Cars only move between the lanes and the pool: 16 in total, none created or destroyed.
        Assert.Equal(16, InLanes + Spawner.poolCars.GetChildCount());
        var first = Lanes.Select((lane, i) => (lane, i)).First(l => l.lane.GetChildCount() > 0 && l.lane.GetChild(0).position.z == 300);
        // A spawned car sits 0 to 2 below its lane's x position.
        Assert.InRange(first.lane.GetChild(0).position.x, Spawner.lanePos[first.i] - 2, Spawner.lanePos[first.i]);
        Assert.True(first.lane.GetChild(0).gameObject.activeInHierarchy);
        // Every lane's first car lies within 300 ± 28.91.
        Assert.All(Lanes.Where(lane => lane.GetChildCount() > 0), lane => Assert.InRange(lane.GetChild(0).position.z, 300 - 0.59f * 49, 300 + 0.59f * 49));
    }

    [Fact]
    public void Spawner_places_nothing_while_a_lane_has_a_car_within_range_of_the_spawn_point()
    {
        Play.Fresh(2);
        // A car at 295 is close enough to the spawn point at 300 to hold back spawning, so after a
        // second it is still the only car.
        Play.Place(2, 295);
        Scenes.Run(1);
        Assert.Equal(1, InLanes);
    }

    [Fact]
    public void Older_spawner_places_a_car_30_to_64_beyond_a_lane_whose_last_car_is_30_to_100_ahead()
    {
        Play.Fresh(2);
        // Disabled so that only the older spawner places cars.
        Spawner.enabled = false;
        for (int lane = 0; lane < 3; lane++)
            Play.Place(lane, 50);
        var older = Play.Find<trafficGenerator>("Jeep");
        older.enabled = true;
        // The console is captured because the older spawner writes to it.
        Play.Console(() => Scenes.Run(0.12f));
        Assert.Equal(4, InLanes);
        var placed = Lanes.Single(lane => lane.GetChildCount() == 2).GetChild(1);
        // The added car lies behind a last car at 50 by a gap in the tested range, so its z falls
        // between 78 and 115.
        Assert.InRange(placed.position.z, 48 + 30, 50 + 65);
        // After one placement, xxx is expected to read 1.
        Assert.Equal(1, older.xxx);
    }

    [Fact]
    public void Older_spawner_fills_an_empty_lane_50_to_84_ahead_with_a_partner_car()
    {
        Play.Fresh(2);
        Spawner.enabled = false;
        Play.Find<trafficGenerator>("Jeep").enabled = true;
        Play.Console(() => Scenes.Run(0.12f));
        // With all lanes empty, the spawner places one car and a partner car, giving 2.
        Assert.Equal(2, InLanes);
        Assert.InRange(Lanes.Where(lane => lane.GetChildCount() > 0).Max(lane => lane.GetChild(0).position.z), 50, 84);
    }

    [Fact]
    public void Older_spawner_places_nothing_for_a_gap_of_100_or_more()
    {
        Play.Fresh(2);
        Spawner.enabled = false;
        // 105 ahead is a gap of 100 or more, which must be left alone, so the count stays at 3.
        for (int lane = 0; lane < 3; lane++)
            Play.Place(lane, 105);
        Play.Find<trafficGenerator>("Jeep").enabled = true;
        Play.Console(() => Scenes.Run(0.12f));
        Assert.Equal(3, InLanes);
    }

    [Fact]
    public void Ai_car_follows_its_waypoints_drives_resets_on_enable_and_freezes_with_the_jeep()
    {
        Play.Fresh(2);
        var root = Play.Place(1, 100);
        Scenes.Run(0.02f);
        var ai = root.Find("trafficCar").GetComponent<CarAI>();
        // The car collects its path from the children of its path group, in order.
        Assert.Equal(new[] { "waypoint0", "waypoint1" }, ai.path11.Select(t => t.name));
        Assert.Equal(new[] { ai.maxTorque, 0 }, new[] { ai.WheelRR.motorTorque, ai.WheelRL.brakeTorque });
        // Moving the first waypoint 3 sideways and 4 ahead of the car must turn both front wheels
        // by the same negative angle, between −maxSteer and −1.
        ai.path11[0].position = ai.transform.position + new Vector3(3, 0, 4);
        Scenes.Run(0.02f);
        Assert.InRange(ai.WheelFL.steerAngle, -ai.maxSteer, -1);
        Assert.Equal(ai.WheelFL.steerAngle, ai.WheelFR.steerAngle);
        // Placing the path group on the car pushes it 10 further along z in one step.
        ai.pathGroup.position = ai.transform.position;
        var z = ai.pathGroup.position.z;
        Scenes.Run(0.02f);
        Assert.Equal(z + 10, ai.pathGroup.position.z, 3);
        // Re-enabling must restore the values changed here: top speed 100, centre of mass y −0.63,
        // and velocity z −15.
        root.gameObject.SetActiveRecursively(false);
        (ai.topSpeed, ai.rigidbody.centerOfMass, ai.rigidbody.velocity) = (5, Vector3.zero, Vector3.zero);
        root.gameObject.SetActiveRecursively(true);
        Assert.Equal(new[] { 100, -0.63f, -15 }, new[] { ai.topSpeed, ai.rigidbody.centerOfMass.y, ai.rigidbody.velocity.z });
        // Freezing the jeep must freeze the AI car in the next step.
        Play.Find<carController>("Jeep").rigidbody.isKinematic = true;
        Scenes.Run(0.02f);
        Assert.True(ai.rigidbody.isKinematic);
    }

    [Fact]
    public void Ai_car_brakes_above_its_top_speed()
    {
        Play.Fresh(2);
        var ai = Play.Place(0, 100).Find("trafficCar").GetComponent<CarAI>();
        // 600 rpm is above top speed, so both rear wheels lose motor torque and brake with
        // deaccelerationSpeed.
        ai.WheelRR.rpm = 600;
        Scenes.Run(0.04f);
        Assert.Equal(new[] { 0, ai.deaccelerationSpeed, 0, ai.deaccelerationSpeed },
            new[] { ai.WheelRR.motorTorque, ai.WheelRR.brakeTorque, ai.WheelRL.motorTorque, ai.WheelRL.brakeTorque });
    }

    [Fact]
    public void Traffic_car_horns_sounds_behind_pays_one_pass_bonus_and_returns_to_the_pool()
    {
        Play.Fresh(2);
        var jeep = Play.Find<carController>("Jeep").transform;
        var points = Play.Find<Points>("Points");
        var root = Play.Place(0, 45);
        var life = root.GetComponent<destroytrafficCar>();
        var body = root.Find("trafficCar");
        // Frozen so that the car stays at 45 and the test controls its distance to the jeep.
        body.rigidbody.isKinematic = true;
        // After six seconds with the jeep still behind, the car sounds its horn but not its
        // traffic sound.
        Scenes.Run(6);
        Assert.True(life.hornSound.isPlaying);
        Assert.False(life.trafficSound.isPlaying);
        // 5 past the car starts its traffic sound, but no pass bonus yet.
        jeep.position = new Vector3(jeep.position.x, 0, body.position.z + 5);
        Scenes.Run(0.02f);
        Assert.True(life.trafficSound.isPlaying);
        Assert.Equal(0, points.carPass);
        // 15 past pays the pass bonus once: 5 points.
        jeep.position = new Vector3(jeep.position.x, 0, body.position.z + 15);
        Scenes.Run(0.1f);
        Assert.Equal(5, points.carPass);
        body.rigidbody.velocity = new Vector3(0, 0, -15);
        // 25 past, with the car given a velocity, sends it back to the pool, switched off, with
        // position and velocity zeroed, a yaw of 180 and t reset to 0.
        jeep.position = new Vector3(jeep.position.x, 0, body.position.z + 25);
        Scenes.Run(0.02f);
        Assert.False(root.gameObject.activeSelf || body.gameObject.activeSelf);
        Assert.Same(Spawner.poolCars, root.parent);
        Assert.Equal(new[] { Vector3.zero, Vector3.zero, Vector3.zero, new Vector3(0, 180, 0) },
            new[] { root.position, body.position, body.rigidbody.velocity, body.eulerAngles });
        Assert.Equal(0, life.t);
    }
}
