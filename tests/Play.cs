using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Plays the game as the start does: its scenes, its typed commands, and what they print.
static class Play {
    public static void Start(int seed = 1) {
        Random.InitState(seed);
        Engine.quit = false;
        Program.Start();
    }

    // Level1, started from the menu
    public static void Level(int seed = 1) {
        Start(seed);
        Do("MenuCore StartGame 1", "wait 0.1");
    }

    // Level1 with no cars but the test's own
    public static void Quiet() {
        Level();
        GameCore.myAddress.StopAllCoroutines();
        foreach (MoveCar car in Cars())
            Object.Destroy(car.gameObject);
        Engine.Frame();
    }

    // a car sent down a path as GameCore sends it
    public static CarCore Send(int path, bool ambulance = false) {
        GameCore core = GameCore.myAddress;
        Transform start = core.ListPath[path].StartPoint;
        var car = Object.Instantiate(ambulance ? core.ListSpecialCar[0] : core.ListCar[0], start.position, start.rotation);
        car.GetComponent<CarCore>().Init(core.ListPath[path].GetPath());
        return car.GetComponent<CarCore>();
    }

    // typed commands; returns what the game printed
    public static string Do(params string[] commands) => Printed(() => {
        foreach (string command in commands)
            Program.Command(command);
    });

    public static string Printed(System.Action action) {
        var printed = new StringWriter();
        TextWriter console = System.Console.Out;
        System.Console.SetOut(printed);
        try {
            action();
        } finally {
            System.Console.SetOut(console);
        }
        return printed.ToString();
    }

    public static int Count(string printed, string line) => printed.Split('\n').Count(l => l.StartsWith(line));

    public static List<MoveCar> Cars() => Engine.objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<MoveCar>()).Where(c => c != null).ToList();

    public static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();
}
