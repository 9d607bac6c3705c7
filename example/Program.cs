// The start: plays Unity's and the player's part in one short session through scenes 0, 1 and 2, and
// prints what the player would see at each point.
using System;
using System.Linq;
using System.Net;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Main plays the player by calling the scripts' public methods directly and fills the time between
/// calls with Scenes.Run frames. After any call that asks for another scene, a Run has to come
/// before the next GameObject.Find, because that Run builds the new scene and clears the old one's
/// objects. Every printed value is read from Text labels, so it shows whatever the scripts last
/// wrote there.
/// </summary>
public static class Program
{
    public static void Main()
    {
        // The connection check asks a closed port on this machine instead of the web.
        WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:9");
        // PlayerPrefs is kept in memory, and clearing it starts the run without saved options or
        // high scores.
        PlayerPrefs.DeleteAll();
        Scenes.Load(0);
        // The host calls Awake, OnEnable and Start only from the first Step after a load, so the
        // menu's labels are filled only after this frame.
        Scenes.Run(0.02f);
        var menu = GameObject.Find("Menu").GetComponent<GUIEvents>();
        Show("main menu, top three:", menu.first, menu.second, menu.third);
        // The panel is inactive, and GameObject.Find skips inactive objects, so it is taken from
        // the field that Scenes keeps.
        var options = Scenes.optionsPanel;
        options.show();
        // This frame lets any script that show made active get its Start before the labels are
        // read.
        Scenes.Run(0.02f);
        Show("options:", options.steeringText, options.soundText, options.fogText);
        options.steering();
        Show("options after a click on steering:", options.steeringText);
        options.hide();
        menu.openHighscore();
        Console.WriteLine("high-score panel open: " + menu.highscorePanel.gameObject.activeInHierarchy);
        menu.closeHighscore();
        Console.WriteLine("high-score panel open: " + menu.highscorePanel.gameObject.activeInHierarchy);
        menu.changeLevel(1);
        // Whatever scene a script asked for is built by this Run before its first frame.
        Scenes.Run(0.02f);

        var select = GameObject.Find("LevelSelect").GetComponent<changeLevel>();
        Show("level select, fog:", select.fogText);
        select.fog();
        Show("fog after a click:", select.fogText);
        select.level(1);
        select.loadLevel(1);
        Scenes.Run(0.02f);

        var jeep = GameObject.Find("Jeep").GetComponent<carController>();
        var spawner = jeep.GetComponent<newTrafficGenerator>();
        var points = GameObject.Find("Points").GetComponent<Points>();
        var display = GameObject.Find("Score").GetComponent<score>();
        var sensors = jeep.transform.Find("sensors");
        // Delivers a trigger message straight to one named sensor under the jeep, with the traffic
        // car's collider as its argument, in place of a physics contact.
        void Send(string sensor, string message, Collider car) => sensors.Find(sensor).gameObject.SendMessage(message, car);
        Console.WriteLine("game: road " + GameObject.Find("GENERATOR").transform.GetChild(0).name + " under GENERATOR; accelerator pressed");
        jeep.onSpeedDown();
        // Nothing turns torque into motion, so the jeep is given 50 units a second forward, and
        // Scenes.Run keeps each wheel at 50 × 20 = 1000 rpm.
        jeep.rigidbody.velocity = new Vector3(0, 0, 50);
        // Each pass is one second, or 50 frames of 0.02 s, and the sensor events come after
        // seconds 5 and 7.
        for (int second = 1; second <= 9; second++)
        {
            Scenes.Run(1);
            if (second == 5)
            {
                Console.WriteLine("a traffic car brushes past: near miss");
                var car = NearestCar(spawner);
                Send("closeMove", "OnTriggerEnter", car);
                Send("closeMove", "OnTriggerExit", car);
                Scenes.Run(0.02f);
            }
            if (second == 7)
            {
                Console.WriteLine("a traffic car is overtaken close by");
                var car = NearestCar(spawner);
                Send("closeDistanceStarting", "OnTriggerEnter", car);
                Send("closeDistanceEnding", "OnTriggerEnter", car);
                Send("closeDistanceEnding", "OnTriggerExit", car);
                Scenes.Run(0.02f);
            }
            Console.WriteLine($"{second} s: speed {jeep.speedGUI.text}, score {display.text.text} {(display.scoreDiffer.gameObject.activeSelf ? display.scoreDiffer.text : "")}, " +
                $"cars in lanes {spawner.Lane0.GetChildCount()}/{spawner.Lane1.GetChildCount()}/{spawner.Lane2.GetChildCount()}, in pool {spawner.poolCars.GetChildCount()}, pass points {points.carPass}");
        }
        jeep.onBrakesDown();
        Scenes.Run(0.5f);
        jeep.onBrakesUp();
        Console.WriteLine("after braking: speed " + jeep.speedGUI.text);
        Console.WriteLine("crash into a traffic car");
        // SendMessage hands this Collision to each script on the jeep that has OnCollisionEnter.
        jeep.gameObject.SendMessage("OnCollisionEnter", new Collision(NearestCar(spawner).transform));
        var over = jeep.GetComponent<GameOver>();
        Show("game over:", over.overtakeGui, over.moveGui, over.carPassedGui, over.speedGui, over.totalGui);
        jeep.loadLevels(0);
        Scenes.Run(0.02f);
        // The earlier menu object was cleared with its scene, so the new one has to be found
        // again.
        menu = GameObject.Find("Menu").GetComponent<GUIEvents>();
        Show("main menu, top three:", menu.first, menu.second, menu.third);
    }

    /// <summary>The traffic car nearest ahead of the jeep.</summary>
    static Collider NearestCar(newTrafficGenerator spawner) =>
        new[] { spawner.Lane0, spawner.Lane1, spawner.Lane2 }.SelectMany(lane => lane.GetComponentsInChildren<Collider>())
            .Where(car => car.tag == "trafficCar" && car.transform.position.z > spawner.transform.position.z)
            .OrderBy(car => car.transform.position.z).First();

    static void Show(string what, params Text[] labels) =>
        Console.WriteLine(what + " " + string.Join(" | ", labels.Select(label => label.text)));
}
