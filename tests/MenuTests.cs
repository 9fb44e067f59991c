/*
 * Tests of the menu scene: its cars and the four lights that take turns, the sounds controller
 * kept across a level load, the level list with its best score and Escape, loading Level1, and the
 * more-games link. Lights reads Light0 to Light3 as one string of R for stop and G for go, so a
 * single comparison checks the whole cycle.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests {
    static string Lights() => string.Concat(Enumerable.Range(0, 4).Select(i => Play.Find<TrafficLight>("Light" + i).stop ? "R" : "G"));

    [Fact]
    public void The_menu_keeps_one_sounds_controller_and_its_cars_stop_at_red_and_cross_on_green_as_the_lights_take_turns() {
        Play.Start();
        SoundsController sounds = SoundsController.myAddress;
        // GRRR at start; after 19.5 s Light1 is green and Light0 red, and 1 s on Light2 takes
        // over.
        Assert.Equal("GRRR", Lights());
        MoveCar first = Play.Cars().Single();
        Play.Do("wait 19.5");
        Assert.Equal("RGRR", Lights());
        // The car waiting at red is the one beyond z 3.
        MoveCar waiting = Play.Cars().Single(c => c.transform.position.z > 3);
        Assert.Equal(MoveCar.StateOfCar.Stop, waiting.curState);
        Play.Do("wait 1");
        Assert.Equal("RRGR", Lights());
        Assert.Equal(MoveCar.StateOfCar.Move, waiting.curState);
        // The first car has left by then and been destroyed.
        Assert.True(first == null);
        Play.Do("MenuCore StartGame 1", "wait 0.1");
        // The same controller survives the level load, and no second one exists.
        Assert.Same(sounds, SoundsController.myAddress);
        Assert.Single(Engine.objects, o => o.GetComponent<SoundsController>() != null);
    }

    [Fact]
    public void The_level_list_shows_the_best_score_and_escape_goes_back_then_quits() {
        PlayerPrefs.SetInt("BestScore_Level1", 7);
        Play.Start();
        Assert.Contains("sound click", Play.Do("MenuCore ShowLevelSelection", "wait 0.02"));
        Assert.Equal("Best Score: 7", Play.Find<Text>("BestScore").text);
        // The first Escape goes back from the level list to the main menu; the second quits and
        // prints "quit".
        Play.Do("key Escape");
        Assert.True(GameObject.Find("MainMenu") != null && GameObject.Find("LevelList") == null);
        Assert.False(Engine.quit);
        Assert.Contains("quit", Play.Do("key Escape"));
        Assert.True(Engine.quit);
    }

    [Fact]
    public void Starting_a_level_shows_the_loading_car_then_loads_level1() {
        Play.Start();
        Assert.Contains("sound start", Play.Do("MenuCore StartGame 1", "wait 0.04"));
        // Midway through loading, LoadingCar has moved right of x 0.
        Assert.True(Play.Find<RectTransform>("LoadingCar").position.x > 0);
        // Another 0.04 s completes the load of Level1.
        Play.Do("wait 0.04");
        Assert.Equal("Level1", Application.loadedLevelName);
        Assert.NotNull(GameObject.Find("GameCore"));
    }

    [Fact]
    public void More_games_opens_the_store_search() {
        Play.Start();
        string printed = Play.Do("MenuCore MoreGame");
        Assert.Contains("sound click", printed);
        Assert.Contains("open market://search?q=pub:Sample+Studio", printed);
    }
}
