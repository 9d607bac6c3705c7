/*
 * Plays the game scene, index 2, and checks its scripts only through visible effects: which road
 * set a level switches on, how the jeep applies saved settings and reads tilt, on-screen wheels
 * and keys, how torque, brakes and the speed readout respond, and how crashes, near misses,
 * overtakes and road pieces change scores and objects. Each test starts with Play.Fresh, which
 * clears PlayerPrefs, runs the given callback, loads the scene and advances it by 0.02, so any
 * pref meant to be read at start must be written inside that callback. Time moves only through
 * Scenes.Run, and collisions and triggers are fired directly with SendMessage.
 */
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

public class GameTests
{
    /// <summary>
    /// Looked up again on every access, because each test reloads the scene and a cached reference
    /// would point into the previous one.
    /// </summary>
    static carController Jeep => Play.Find<carController>("Jeep");
    static Points Points => Play.Find<Points>("Points");

    [Fact]
    public void Level_start_names_and_activates_the_chosen_road_set()
    {
        // Level 0 should pick set C, level 1 set S and level 2 set D.
        foreach (var (level, chosen) in new[] { (0, "C"), (1, "S"), (2, "D") })
        {
            // The log is captured so the test can check that level start prints "yes".
            var log = Play.Console(() => Play.Fresh(2, () => PlayerPrefs.SetInt("level", level)));
            var roads = Play.Find<levelInit>("levelInit");
            foreach (var (set, generator, pool) in new[] { ("C", roads.gC, roads.pC), ("S", roads.gS, roads.pS), ("D", roads.gD, roads.pD) })
            {
                // A set counts as on only when both its generator and its pool are active, so the
                // two unchosen sets must each have at least one of them off.
                Assert.Equal(set == chosen, generator.gameObject.activeSelf && pool.gameObject.activeSelf);
                // The chosen set is renamed so that other scripts can find it by the fixed names
                // GENERATOR and poolingRoad, while the unchosen sets are expected to be named
                // generatorC, poolS and so on.
                Assert.Equal(set == chosen ? "GENERATOR" : "generator" + set, generator.name);
                Assert.Equal(set == chosen ? "poolingRoad" : "pool" + set, pool.name);
            }
            // The road trigger must be wired to the renamed, chosen generator, not just to one of
            // the three.
            Assert.Same(GameObject.Find("GENERATOR").transform, GameObject.Find("trigger").GetComponent<destoryObjects>().Parent);
            Assert.Contains("yes", log);
            // All three best-score keys must exist after start, whichever level was chosen.
            Assert.True(PlayerPrefs.HasKey("bestScore0") && PlayerPrefs.HasKey("bestScore1") && PlayerPrefs.HasKey("bestScore2"));
        }
    }

    [Fact]
    public void Level_start_activates_nothing_for_an_unknown_level()
    {
        // 3 matches none of the three sets.
        Play.Fresh(2, () => PlayerPrefs.SetInt("level", 3));
        var roads = Play.Find<levelInit>("levelInit");
        Assert.All(new[] { roads.gC, roads.pC, roads.gS, roads.pS, roads.gD, roads.pD }, set => Assert.False(set.gameObject.activeSelf));
        // With no set chosen, nothing is renamed to GENERATOR.
        Assert.Null(GameObject.Find("GENERATOR"));
    }

    [Fact]
    public void Jeep_applies_settings_steers_by_tilt_drives_brakes_and_counts_speed()
    {
        // Sound 0 and fog 1 are written before the scene loads, so the jeep must apply them while
        // it starts; steering is left unset, which gives tilt control.
        Play.Fresh(2, () =>
        {
            PlayerPrefs.SetInt("sound", 0);
            PlayerPrefs.SetInt("fog", 1);
        });
        var car = Jeep;
        Assert.Equal(0, AudioListener.volume);
        Assert.True(RenderSettings.fog);
        Assert.True(car.BrakesGUI.gameObject.activeSelf && car.AcceleratorGUI.gameObject.activeSelf);
        // The on-screen wheel stays hidden under tilt steering, while the brake and accelerator
        // buttons show.
        Assert.False(car.SteeringGUI.gameObject.activeSelf);
        Assert.True(car.CarBodyTrans.localEulerAngles.x > 0);
        // A sideways tilt of 0.6 steers the jeep for the whole second that follows.
        Input.acceleration = new Vector3(0.6f, 0, 0);
        car.onSpeedDown();
        // 50 forward is what the readout below converts: 50 × 3.6 = 180.
        car.rigidbody.velocity = new Vector3(0, 0, 50);
        var x = car.transform.position.x;
        Scenes.Run(1);
        Assert.Equal("180", car.speedGUI.text);
        Assert.Equal(2.8f, car.sound.pitch, 3);
        // Steering to the side must carry the jeep more than 10 sideways within one second.
        Assert.True(car.transform.position.x > x + 10);
        Assert.InRange(car.steeringWheelCar.localEulerAngles.z, 336, 359);
        Assert.Equal(11.2f, car.CarBodyTrans.eulerAngles.y, 3);
        Assert.NotEqual(0, car.wheelBLTrans.localEulerAngles.x);
        Assert.Equal(car.maxMotorTorque, car.wheelBR.motorTorque);
        // After about one second of driving, the speed counter in Points should have grown to
        // about 1.
        Assert.InRange(Points.speed, 0.9f, 1.1f);
        // Pressing the brake is expected to cut speed at once to 85%: 50 × 0.85 = 42.5.
        car.onBrakesDown();
        Assert.Equal(42.5f, car.rigidbody.velocity.z, 3);
        Scenes.Run(0.04f);
        // Two steps later the rear-left wheel must have no motor torque and the full brake torque.
        Assert.Equal(new[] { 0, car.brakeTorque }, new[] { car.wheelBL.motorTorque, car.wheelBL.brakeTorque });
        // 42.5 × 3.6 = 153, so the readout has caught up with the cut speed.
        Assert.Equal("153", car.speedGUI.text);
        car.onBrakesUp();
        Assert.Equal(0, car.wheelBR.brakeTorque);
    }

    [Fact]
    public void Steering_comes_from_the_on_screen_wheel_of_the_view_or_the_keyboard_and_is_clamped()
    {
        // Steering 1 selects the on-screen wheel, which hides the wheel inside the cabin.
        Play.Fresh(2, () => PlayerPrefs.SetInt("steering", 1));
        var car = Jeep;
        Assert.True(car.SteeringGUI.gameObject.activeSelf);
        Assert.False(car.steeringWheelCar.gameObject.activeSelf);
        // The two on-screen wheels are set to different angles so the result shows which one the
        // current view reads.
        car.SteeringGUI1.eulerAngles = new Vector3(0, 0, 330);
        car.SteeringGUI.eulerAngles = new Vector3(0, 0, 60);
        Scenes.Run(0.02f);
        // In the starting view the cabin wheel is expected at 352 and the body turned to 11.2.
        Assert.Equal(352, car.steeringWheelCar.localEulerAngles.z, 3);
        Assert.Equal(11.2f, car.CarBodyTrans.eulerAngles.y, 3);
        // After switching views the other on-screen wheel is read, and the wheel and body turn the
        // other way.
        car.changeCamera();
        Scenes.Run(0.02f);
        Assert.Equal(16, car.steeringWheelCar.localEulerAngles.z, 3);
        Assert.Equal(360 - 11.2f, car.CarBodyTrans.eulerAngles.y, 3);
        // Control type 0 hands steering to the keyboard axis, which is cleared afterwards so later
        // tests do not inherit it.
        car.controllerType = 0;
        Input.axes["Horizontal"] = 0.1f;
        Scenes.Run(0.02f);
        Input.axes.Clear();
        Assert.Equal(356, car.steeringWheelCar.localEulerAngles.z, 3);
    }

    [Fact]
    public void Steering_wheel_maps_0_to_60_onto_0_to_minus_04_and_counts_above_60_back_from_360()
    {
        Play.Fresh(2);
        var car = Jeep;
        // The expected pairs follow steer = −angle / 150 up to 60, and for larger angles the angle
        // is first taken from 360: 330 counts as −30, which gives +0.2, and 300 counts as −60,
        // which gives +0.4.
        foreach (var (angle, steer) in new[] { (0f, 0f), (30f, -0.2f), (60f, -0.4f), (330f, 0.2f), (300f, 0.4f) })
        {
            car.SteeringGUI.eulerAngles = new Vector3(0, 0, angle);
            Assert.Equal(steer, car.getSteeringWheel(), 4);
        }
    }

    [Fact]
    public void Rear_torque_is_minimum_below_target_full_while_accelerating_none_above_and_brakes_while_braking()
    {
        Play.Fresh(2);
        var car = Jeep;
        (car.currentspeed, car.speed) = (30, car.minimumspeed);
        car.carMove();
        // Without the accelerator pressed, the rear wheels get only the minimum torque and no
        // brake.
        Assert.Equal(new[] { car.minMotorTorque, 0 }, new[] { car.wheelBR.motorTorque, car.wheelBR.brakeTorque });
        car.onSpeedDown();
        car.carMove();
        Assert.Equal(car.maxMotorTorque, car.wheelBL.motorTorque);
        // 10 over the maximum must drop motor torque to 0 even while the accelerator is held.
        car.currentspeed = car.maximumspeed + 10;
        car.carMove();
        Assert.Equal(0, car.wheelBL.motorTorque);
        car.isBrake = 1;
        // Set beforehand so that the test can see Brakes() zero the motor torque as well as apply
        // the brake torque.
        car.wheelBR.motorTorque = 50;
        car.Brakes();
        Assert.Equal(new[] { 0, car.brakeTorque }, new[] { car.wheelBR.motorTorque, car.wheelBR.brakeTorque });
    }

    [Fact]
    public void Camera_view_plays_the_jeep_clip_both_ways_and_shows_the_matching_controls()
    {
        Play.Fresh(2, () => PlayerPrefs.SetInt("steering", 1));
        var car = Jeep;
        var controls = Play.Find<steeringSetting>("controls");
        car.changeCamera();
        // One switch sets toggleCamera to 1 and plays the jeep clip forward from its start.
        Assert.Equal(1, car.toggleCamera);
        Assert.True(car.animation.IsPlaying("jeep"));
        Assert.Equal(new[] { 0f, 1f }, new[] { car.animation["jeep"].normalizedTime, car.animation["jeep"].speed });
        controls.interior();
        // Interior shows the first wheel control and hides the second, with brake and accelerator
        // showing either way.
        Assert.Equal(new[] { true, false, true, true }, new[] { controls.steer1, controls.steer2, controls.brake, controls.accel }.Select(c => c.gameObject.activeSelf));
        car.changeCamera();
        // The second switch plays the same clip backward from its end, speed −1, instead of using
        // a second clip.
        Assert.Equal(new[] { 1f, -1f }, new[] { car.animation["jeep"].normalizedTime, car.animation["jeep"].speed });
        controls.exterior();
        Assert.Equal(new[] { false, true, true, true }, new[] { controls.steer1, controls.steer2, controls.brake, controls.accel }.Select(c => c.gameObject.activeSelf));
        controls.none();
        Assert.All(new[] { controls.steer1, controls.steer2, controls.brake, controls.accel }, c => Assert.False(c.gameObject.activeSelf));
    }

    [Fact]
    public void Crash_ends_the_run_with_the_totals_and_the_top_three()
    {
        // Stored scores of 700, 500 and 100 leave room for the run's total to land second.
        Play.Fresh(2, () =>
        {
            PlayerPrefs.SetFloat("score0", 700);
            PlayerPrefs.SetFloat("score1", 500);
            PlayerPrefs.SetFloat("score2", 100);
        });
        var car = Jeep;
        // Puts a traffic car in the middle lane at z 20, then one step lets its scripts start
        // before the crash.
        var traffic = Play.Place(1, 20).Find("trafficCar");
        Scenes.Run(0.02f);
        (Points.overtake, Points.closeMove, Points.carPass, Points.speed) = (250, 150, 50, 40.7f);
        car.sound.Play();
        car.rigidbody.velocity = new Vector3(0, 0, 50);
        var z = traffic.position.z;
        car.gameObject.SendMessage("OnCollisionEnter", new Collision(traffic));
        // On impact the traffic car is pushed 5 further ahead, and both vehicles stop dead.
        Assert.Equal(z + 5, traffic.position.z, 3);
        Assert.Equal(0, traffic.rigidbody.velocity.magnitude + car.rigidbody.velocity.magnitude);
        Assert.True(car.collideSound.isPlaying);
        Assert.False(car.sound.isPlaying);
        var over = car.GetComponent<GameOver>();
        Assert.Equal("630 $", over.totalGui.text);
        Assert.EndsWith("2 x 100", over.overtakeGui.text);
        Assert.EndsWith("3 x 50", over.moveGui.text);
        Assert.EndsWith("10 x 20", over.carPassedGui.text);
        Assert.EndsWith("40 x 2", over.speedGui.text);
        // The run's total is also saved under "points".
        Assert.Equal(630, PlayerPrefs.GetFloat("points"));
        // 630 falls between 700 and 500, so it becomes second, 500 moves to third and 100 drops
        // out.
        Assert.Equal(new[] { 700f, 630, 500 }, new[] { PlayerPrefs.GetFloat("score0"), PlayerPrefs.GetFloat("score1"), PlayerPrefs.GetFloat("score2") });
        Assert.True(car.rigidbody.isKinematic && over.totalGui.gameObject.activeInHierarchy);
        Assert.False(car.gamePlayGUI.gameObject.activeSelf || car.speedGUI.gameObject.activeSelf || car.view.gameObject.activeSelf);
        // Stopping the traffic generator means no new cars are spawned after the crash.
        Assert.False(car.GetComponent<newTrafficGenerator>().enabled);
        Scenes.Run(0.02f);
        // One step later the traffic car has also been frozen, following the jeep.
        Assert.True(traffic.rigidbody.isKinematic);
        car.loadLevels(0);
        Scenes.Run(0.02f);
        // Going back to the menu must show the new second place with two decimals.
        Assert.Equal("2. 630.00", Play.Find<GUIEvents>("Menu").second.text);
    }

    [Fact]
    public void A_total_takes_its_place_in_the_top_three_and_a_tie_displaces_nobody()
    {
        Play.Fresh(2);
        var over = Jeep.GetComponent<GameOver>();
        float[] Top() => new[] { PlayerPrefs.GetFloat("score0"), PlayerPrefs.GetFloat("score1"), PlayerPrefs.GetFloat("score2") };
        // Each score is compared with the stored top three from the top down: 100 and then 300
        // fill slots with the rest still 0, and 200 and then 150 push lower scores down.
        over.updateScore(100);
        over.updateScore(300);
        Assert.Equal(new[] { 300f, 100, 0 }, Top());
        over.updateScore(200);
        Assert.Equal(new[] { 300f, 200, 100 }, Top());
        over.updateScore(150);
        Assert.Equal(new[] { 300f, 200, 150 }, Top());
        // A second 150 only equals third place, and 50 is below it, so neither changes the list.
        over.updateScore(150);
        over.updateScore(50);
        Assert.Equal(new[] { 300f, 200, 150 }, Top());
        // 200 equals second place and so lands in third, above 150, which drops out: an equal
        // score goes below the one it ties with.
        over.updateScore(200);
        Assert.Equal(new[] { 300f, 200, 200 }, Top());
    }

    [Fact]
    public void Leaving_a_road_piece_moves_the_spare_500_ahead_and_pools_the_piece()
    {
        Play.Fresh(2);
        var generator = GameObject.Find("GENERATOR").transform;
        var pool = GameObject.Find("poolingRoad").transform;
        // The first road piece under the generator is the one the jeep leaves, and the pool's
        // first child is the spare that replaces it.
        var (piece, spare) = (generator.GetChild(0), pool.GetChild(0));
        // The exit must come from the jeep's own collider for the trigger to react.
        piece.Find("trigger").gameObject.SendMessage("OnTriggerExit", GameObject.Find("jeepCollider").GetComponent<Collider>());
        Assert.Same(generator, spare.parent);
        // The spare is placed 500 beyond the piece just left, which keeps the road continuous
        // ahead.
        Assert.Equal(piece.position.z + 500, spare.position.z);
        Assert.Same(pool, piece.parent);
    }

    [Fact]
    public void Near_miss_and_overtake_score_unless_a_front_hit_cancels_that_pass()
    {
        Play.Fresh(2);
        var sensors = Jeep.transform.Find("sensors");
        // Any collider that belongs to a pooled traffic car works as the other party for the
        // sensors.
        var traffic = Jeep.GetComponent<newTrafficGenerator>().poolCars.GetChild(0).Find("trafficCar").GetComponent<Collider>();
        void Send(string sensor, string message) => sensors.Find(sensor).gameObject.SendMessage(message, traffic);
        // A full pass through the near-miss sensor scores 50.
        Send("closeMove", "OnTriggerEnter");
        Send("closeMove", "OnTriggerExit");
        Assert.Equal(50, Points.closeMove);
        // Touching the starting sensor and then the ending sensor counts as one overtake, worth
        // 100.
        Send("closeDistanceStarting", "OnTriggerEnter");
        Send("closeDistanceStarting", "OnTriggerExit");
        Send("closeDistanceEnding", "OnTriggerEnter");
        Send("closeDistanceEnding", "OnTriggerExit");
        Assert.Equal(100, Points.overtake);
        Send("closeDistanceStarting", "OnTriggerEnter");
        Send("closeDistanceEnding", "OnTriggerEnter");
        Send("closeMove", "OnTriggerEnter");
        // A front hit during this pass must cancel both its near miss and its overtake.
        Send("front", "OnTriggerEnter");
        Send("closeMove", "OnTriggerExit");
        Send("closeDistanceEnding", "OnTriggerExit");
        Assert.Equal(new[] { 50, 100 }, new[] { Points.closeMove, Points.overtake });
        // The cancel applies only to that pass: the next clean near miss scores again, bringing
        // the total to 100.
        Send("closeMove", "OnTriggerEnter");
        Send("closeMove", "OnTriggerExit");
        Assert.Equal(100, Points.closeMove);
    }

    [Fact]
    public void No_overtake_when_only_the_ending_sensor_was_touched()
    {
        Play.Fresh(2);
        var ending = Jeep.transform.Find("sensors").Find("closeDistanceEnding").gameObject;
        var traffic = Jeep.GetComponent<newTrafficGenerator>().poolCars.GetChild(0).Find("trafficCar").GetComponent<Collider>();
        // Touching only the ending sensor, without the starting one first, must not count as an
        // overtake.
        ending.SendMessage("OnTriggerEnter", traffic);
        ending.SendMessage("OnTriggerExit", traffic);
        Assert.Equal(0, Points.overtake);
    }

    [Fact]
    public void Score_shows_the_total_and_flashes_the_gain_for_a_second()
    {
        Play.Fresh(2);
        var display = Play.Find<score>("Score");
        (Points.overtake, Points.closeMove) = (100, 50);
        // One step after points change, the display shows the total, 100 + 50, and a "+150" gain.
        Scenes.Run(0.02f);
        Assert.Equal("150", display.text.text);
        Assert.True(display.scoreDiffer.gameObject.activeSelf);
        Assert.Equal("+150", display.scoreDiffer.text);
        // More than a second later the gain label is hidden, while its text is left as the bare
        // amount.
        Scenes.Run(1.02f);
        Assert.False(display.scoreDiffer.gameObject.activeSelf);
        Assert.Equal("150", display.scoreDiffer.text);
    }

    [Fact]
    public void Intersections_straighten_the_jeep_and_push_it_sideways()
    {
        Play.Fresh(2);
        var jeep = Jeep.transform;
        // The trigger reacts to the jeep's collider, not to the jeep's root object.
        var driver = GameObject.Find("jeepCollider").GetComponent<Collider>();
        var x = jeep.position.x;
        jeep.eulerAngles = new Vector3(0, 20, 0);
        // The left intersection moves the jeep 1 along x and resets its yaw from 20 to 0.
        GameObject.Find("leftIntersection").SendMessage("OnTriggerEnter", driver);
        Assert.Equal(x + 1, jeep.position.x, 3);
        Assert.Equal(0, jeep.eulerAngles.y);
        jeep.eulerAngles = new Vector3(0, 340, 0);
        // The right intersection moves it 1 back along x, to where it began, and resets a yaw of
        // 340 to 0.
        GameObject.Find("rightIntersection").SendMessage("OnTriggerEnter", driver);
        Assert.Equal(x, jeep.position.x, 3);
        Assert.Equal(0, jeep.eulerAngles.y);
    }

    [Fact]
    public void Connection_check_logs_true_when_the_request_succeeds_and_false_when_it_fails()
    {
        // A local listener on a free port acts as the HTTP proxy, so the connection check reaches
        // it instead of the network.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        var answer = Task.Run(() =>
        {
            using (var client = listener.AcceptTcpClient())
            {
                var reader = new StreamReader(client.GetStream());
                // Reads the request headers up to the blank line that ends them, before replying
                // with a short 200 response.
                while (reader.ReadLine() != "") { }
                var writer = new StreamWriter(client.GetStream());
                writer.Write("HTTP/1.1 200 OK\r\nContent-Length: 2\r\nConnection: close\r\n\r\nok");
                writer.Flush();
            }
        });
        var was = WebRequest.DefaultWebProxy;
        try
        {
            WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + port);
            // Loading the scene runs the check, which is expected to print true once the proxy has
            // answered.
            Assert.Contains("true", Play.Console(() => Play.Fresh(2)));
            answer.Wait();
            // This listener accepts nothing, so a request through it gets no answer; the check
            // must still return false within 10 seconds.
            var silent = new TcpListener(IPAddress.Loopback, 0);
            silent.Start();
            WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + ((IPEndPoint)silent.LocalEndpoint).Port);
            var check = Task.Run(() => Play.Find<internet>("internet").CheckForInternetConnection());
            Assert.True(check.Wait(10000));
            Assert.False(check.Result);
            silent.Stop();
            listener.Stop();
            // With both listeners stopped, the connection is refused and the scene start prints
            // false.
            Assert.Contains("false", Play.Console(() => Play.Fresh(2)));
        }
        finally
        {
            // Restores the previous proxy even when an assertion fails, so later tests still reach
            // the default port.
            WebRequest.DefaultWebProxy = was;
            listener.Stop();
        }
    }

    [Fact]
    public void Path_gizmo_draws_through_the_waypoints_first_line_in_ray_colour_then_black()
    {
        Play.Fresh(2);
        var group = Jeep.GetComponent<newTrafficGenerator>().poolCars.GetChild(0).Find("pathGroup");
        // A third waypoint is added so that the drawing shows how the second and later segments
        // differ from the first.
        new GameObject("waypoint2").transform.parent = group;
        var points = new[] { group.GetChild(0).position, group.GetChild(1).position, group.GetChild(2).position };
        group.gameObject.SendMessage("OnDrawGizmos");
        // Only the first line uses the blue ray colour, and a wire cube of 0.3 marks every
        // waypoint after the first; no cube is drawn at the first waypoint.
        Assert.Equal(new[]
        {
            ("line", points[0], points[1], Color.blue),
            ("wire cube", points[1], new Vector3(0.3f, 0.3f, 0.3f), Color.black),
            ("line", points[1], points[2], Color.black),
            ("wire cube", points[2], new Vector3(0.3f, 0.3f, 0.3f), Color.black),
        }, Gizmos.drawn);
    }
}
