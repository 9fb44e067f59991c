// The start: plays the Unity player's part and no more. It builds the scenes Menu and Level1 in code,
// runs the frames and turns typed commands, one a line, into the player's taps, keys and button presses.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

public static class Program {
    /// <summary>
    /// Scenes get their index in the order they are added here, so Menu is 0, the scene Start
    /// loads, and Level1 is 1.
    /// </summary>
    static Program() {
        Engine.Scenes.Add(("Menu", Menu));
        Engine.Scenes.Add(("Level1", Level1));
    }

    public static void Main() {
        Start();
        string line;
        // The loop ends at the end of input, where ReadLine gives null, or once the game sets
        // Engine.quit; a quit during a wait also stops its frames early.
        while (!Engine.quit && (line = Console.ReadLine()) != null) {
            try {
                Command(line);
            } catch (Exception e) {
                // A bad command throws: a missing word, an unparsable number or an unknown key
                // name. Only the message is printed and the next line is read, so one typo does
                // not end the run.
                Console.WriteLine(e.Message);
            }
        }
    }

    // as the phone starts the game: the first scene, and its first frame before any tap
    public static void Start() {
        // Resetting the time scale here means a repeated Start, after a pause left it at 0, still
        // gets frames of 0.02 s.
        Time.timeScale = 1f;
        // Menu is built with waking held back and then its root objects wake. The Frame after it
        // runs each live behaviour's Start and first Update before the first command is read.
        Engine.Load(0);
        Engine.Frame();
    }

    // wait S | key KEY | look | NAME METHOD [N]
    public static void Command(string line) {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
            return;
        // The invariant culture reads the dot in any locale; wait 0.5 runs 0.5 / 0.02 = 25 frames.
        if (words[0] == "wait")
            Engine.Wait(float.Parse(words[1], CultureInfo.InvariantCulture));
        else if (words[0] == "key")
            Engine.Press(Enum.Parse<KeyCode>(words[1]));
        else if (words[0] == "look")
            Engine.Look();
        else if (GameObject.Find(words[0]) is GameObject target)
            target.SendMessage(words[1], words.Length > 2 ? int.Parse(words[2]) : null);
        else
            Console.WriteLine("no active object " + words[0]);
    }

    static void Menu() {
        var menu = Make("MenuCore", null, Vector3.zero, typeof(MenuCore)).GetComponent<MenuCore>();
        Crossroads(menu.ListPath, menu.ListTLight);
        Transform prefabs = Prefabs();
        menu.ListCar.Add(Car(prefabs, "Car", true, false));
        // The sound object sits under the inactive prefab holder, so it neither wakes nor updates
        // while there.
        var sounds = Make("SoundsController", prefabs, Vector3.zero, typeof(AudioSource), typeof(SoundsController)).GetComponent<SoundsController>();
        sounds.audioSource = sounds.GetComponent<AudioSource>();
        foreach (string clip in new[] { "crash1", "crash2", "click", "start", "score" })
            sounds.ListAudio.Add(new AudioClip(clip));
        sounds.SignalListAudio.Add(new AudioClip("horn1"));
        sounds.SignalListAudio.Add(new AudioClip("horn2"));
        // Index 2 of the list above is click; crash1 and crash2 are 0 and 1.
        sounds.ButtonClick = sounds.ListAudio[2];
        menu.ObjectSoundsController = sounds.gameObject;
        Transform canvas = Make("Canvas", null, Vector3.zero, typeof(RectTransform)).transform;
        // Only MainMenu starts active; the children of LevelList and Loading stay out of Find and
        // look until their panel is shown.
        menu.ObjectUIMMenu = Panel("MainMenu", canvas, true);
        Label("Buttons", menu.ObjectUIMMenu.transform, "Play | More Games | Remove Ads");
        menu.ObjectUILSelection = Panel("LevelList", canvas, false);
        var button = Make("Level1Button", menu.ObjectUILSelection.transform, Vector3.zero, typeof(RectTransform), typeof(LSelectionButton)).GetComponent<LSelectionButton>();
        button.TextBestScore = Leble("BestScore", button.transform);
        button.PlayerPrefsKey = "BestScore_Level1";
        menu.ObjectUILoadLevel = Panel("Loading", canvas, false);
        menu.LoadingCar = (RectTransform)Picture("LoadingCar", menu.ObjectUILoadLevel.transform).transform;
        Make("GoogleBillingManager", null, Vector3.zero, typeof(GoogleBillingManager));
    }

    static void Level1() {
        var core = Make("GameCore", null, Vector3.zero, typeof(GameCore)).GetComponent<GameCore>();
        var lights = new List<TrafficLight>();
        Blur blur = Crossroads(core.ListPath, lights);
        foreach (TrafficLight light in lights) {
            // Ways 1 and 3 start red and 0 and 2 green, so both directions of one road move while
            // the cross road waits.
            light.stop = light.name == "Light1" || light.name == "Light3";
            var image = light.gameObject.AddComponent<Image>();
            image.color = light.stop ? Color.red : Color.green;
            light.gameObject.AddComponent<TrafficLightUIButton>().image = image;
        }
        Transform prefabs = Prefabs();
        // Game cars get CarCore; the plain car goes to ListCar, and the ambulance, with Ambulance
        // set, goes to ListSpecialCar.
        core.ListCar.Add(Car(prefabs, "Car", false, false));
        core.ListSpecialCar.Add(Car(prefabs, "Ambulance", false, true));
        var indicator = Make("IndicatorAnger", prefabs, Vector3.zero, typeof(RectTransform), typeof(Animator), typeof(IndicatorAnger)).GetComponent<IndicatorAnger>();
        indicator.rectTransform = (RectTransform)indicator.transform;
        indicator.animator = indicator.GetComponent<Animator>();
        indicator.BeckIndicator = Picture("Back", indicator.transform);
        indicator.AngerIndicator = Picture("Anger", indicator.transform);
        indicator.Indicator = Picture("Indicator", indicator.transform);
        core.obIndicatorAnger = indicator.gameObject;
        var hud = Make("HUD", null, Vector3.zero, typeof(RectTransform), typeof(Menu)).GetComponent<Menu>();
        hud.mbBlur = blur;
        hud.obCanvas = Panel("GameOver", hud.transform, false);
        hud.TextFinScore = Leble("FinScore", hud.obCanvas.transform);
        hud.TextBestScore = Leble("BestScore", hud.obCanvas.transform);
        hud.GameHUD = Panel("GameHUD", hud.transform, true);
        hud.TextScore = Label("Score", hud.GameHUD.transform, "0");
        hud.ParentIAnger = Make("Indicators", hud.GameHUD.transform, Vector3.zero, typeof(RectTransform)).transform;
        hud.ObjectPauseMenu = Panel("PauseMenu", hud.transform, false);
        Label("Paused", hud.ObjectPauseMenu.transform, "Pause");
        Make("GoogleAdMobManager", null, Vector3.zero, typeof(GoogleAdMobManager));
    }

    // The crossroads both scenes share, at the origin: for each of the four ways in (0 comes from the south heading north,
    // then each a quarter turn on), a path with a start and points for straight on, left and right, an end point on the way out,
    // and a light whose stop zone lies across the lane in, more than a car's length before the crossroads. Returns the camera's blur.
    static Blur Crossroads(List<PathCar> paths, List<TrafficLight> lights) {
        // The 6 by 6 box puts the crossroads' edges 3 from the centre on every side; like every
        // Box it is a trigger, here on layer 2.
        Box("Crossroads", null, Vector3.zero, Quaternion.identity, new Vector3(6, 1, 6), "Crossroads", 2);
        for (int way = 0; way < 4; way++) {
            // For way 1 the heading is 90°, which turns the start (1.5, 0, -40) into (-40, 0,
            // -1.5), facing +x. That way comes in from the west, in the lane south of the centre
            // line.
            Quaternion heading = Quaternion.Euler(0, 90 * way, 0);
            Transform start = Make("StartPoint" + way, null, heading * new Vector3(1.5f, 0, -40)).transform;
            start.rotation = heading;
            var path = new PathCar { StartPoint = start };
            // ListPoint holds them in this order: straight on, left, right. Left is negative x
            // because a car facing +z has +x on its right.
            var turns = new[] { (new Vector3(1.5f, 0, 8), new Vector3(1.5f, 0, 40)), (new Vector3(-8, 0, 1.5f), new Vector3(-40, 0, 1.5f)), (new Vector3(8, 0, -1.5f), new Vector3(40, 0, -1.5f)) };
            foreach (var (point, end) in turns)
                path.ListPoint.Add(new PointPath { Point = Make("Point" + way, null, heading * point).transform, End = Make("End" + way, null, heading * end).transform });
            paths.Add(path);
            Box("EndPoint" + way, null, heading * new Vector3(1.5f, 0, 35), heading, new Vector3(3, 1, 1), "EndPoint", 2);
            var light = Make("Light" + way, null, heading * new Vector3(4, 0, -7), typeof(SpriteRenderer), typeof(TrafficLight)).GetComponent<TrafficLight>();
            light.LightGreen = Make("LightGreen", light.transform, light.transform.position, typeof(SpriteRenderer));
            light.LightGreen.GetComponent<SpriteRenderer>().color = Color.green;
            light.LightRed = Make("LightRed", light.transform, light.transform.position, typeof(SpriteRenderer));
            light.LightRed.GetComponent<SpriteRenderer>().color = Color.red;
            // As the light's child, the zone still lands on the given world point, because Make
            // sets the position after the parent. It spans 8 to 9 back, 5 clear of the edge at 3,
            // which is more than twice a 2.2-long car.
            light.objStopTraffic = Box("StopZone" + way, light.transform, heading * new Vector3(1.5f, 0, -8.5f), heading, new Vector3(3, 1, 1), "TrafficLight", 0);
            lights.Add(light);
        }
        var camera = Make("Main Camera", null, new Vector3(0, 50, 0), typeof(Camera), typeof(Blur));
        camera.tag = "MainCamera";
        var blur = camera.GetComponent<Blur>();
        blur.enabled = false;
        return blur;
    }

    // prefabs lie under an inactive holder
    static Transform Prefabs() {
        // Each call makes a separate holder. Being inactive keeps its children out of Frame, Find
        // and look, while Instantiate's copies, made with no parent, come out active.
        var holder = Make("Prefabs", null, Vector3.zero);
        holder.SetActive(false);
        return holder.transform;
    }

    static GameObject Car(Transform prefabs, string name, bool menu, bool ambulance) {
        var car = Make(name, prefabs, Vector3.zero, typeof(BoxCollider), typeof(MoveCar));
        car.tag = "Car";
        // The car is 1.6 wide and 2.2 long, so its front face is at z 1.1 and RayPoint at 1.2 sits
        // just ahead of it.
        car.GetComponent<BoxCollider>().size = new Vector3(1.6f, 1, 2.2f);
        Transform rayPoint = Make("RayPoint", car.transform, new Vector3(0, 0, 1.2f)).transform;
        if (menu)
            (car.AddComponent<MenuCarCore>().RayPoint, car.GetComponent<MenuCarCore>().Ambulance) = (rayPoint, ambulance);
        else
            (car.AddComponent<CarCore>().RayPoint, car.GetComponent<CarCore>().Ambulance) = (rayPoint, ambulance);
        return car;
    }

    static GameObject Make(string name, Transform parent, Vector3 position, params Type[] types) {
        var o = new GameObject(name, types);
        o.transform.SetParent(parent);
        o.transform.position = position;
        return o;
    }

    static GameObject Box(string name, Transform parent, Vector3 position, Quaternion rotation, Vector3 size, string tag, int layer) {
        var box = Make(name, parent, position, typeof(BoxCollider));
        box.transform.rotation = rotation;
        box.tag = tag;
        box.layer = layer;
        box.GetComponent<BoxCollider>().size = size;
        box.GetComponent<BoxCollider>().isTrigger = true;
        return box;
    }

    /// <summary>
    /// SetActive wakes nothing during a scene build, so an inactive panel's scripts first wake when
    /// the panel is shown.
    /// </summary>
    static GameObject Panel(string name, Transform parent, bool active) {
        var panel = Make(name, parent, Vector3.zero, typeof(RectTransform));
        panel.SetActive(active);
        return panel;
    }

    static Image Picture(string name, Transform parent) => Make(name, parent, Vector3.zero, typeof(RectTransform), typeof(Image)).GetComponent<Image>();

    static Text Label(string name, Transform parent, string text) {
        var label = Make(name, parent, Vector3.zero, typeof(RectTransform), typeof(Text)).GetComponent<Text>();
        label.text = text;
        return label;
    }

    // a text and its shadow
    static MenuLeble Leble(string name, Transform parent) => new MenuLeble { TextLeble = Label(name, parent, ""), TextLeble1 = Label(name + "Shadow", parent, "") };
}
