/*
 * Tests of Level1's lights, crash and game over, best score, pause and restart, read from printed
 * lines, PlayerPrefs, Text components and Time.timeScale. Light and Pause pack several fields into
 * one tuple so a single Assert.Equal compares and reports the whole state. Crash sends two cars
 * onto one spot so that they collide within 0.3 s. Tests set BestScore_Level1 and Ads first, since
 * PlayerPrefs keeps values between tests.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LevelTests {
    // stop, lamps, stop zone, sprite colour
    static (bool, bool, bool, bool, Color) Light(TrafficLight light) => (light.stop, light.LightGreen.activeSelf, light.LightRed.activeSelf, light.objStopTraffic.activeSelf, light.GetComponent<SpriteRenderer>().color);

    [Fact]
    public void Tapping_a_light_toggles_its_colour_lamps_and_stop_zone_and_the_button_image_turns() {
        Play.Level();
        TrafficLight light = Play.Find<TrafficLight>("Light1");
        // The level's light starts red, so the first tap gives green: stop off, green lamp on,
        // stop zone hidden, sprite green.
        Assert.Contains("sound click", Play.Do("Light1 OnMouseDown"));
        Assert.Equal((false, true, false, false, Color.green), Light(light));
        // SwitchLight turns it back to red and shows the stop zone again.
        Play.Do("Light1 SwitchLight");
        Assert.Equal((true, false, true, true, Color.red), Light(light));
        Image image = light.GetComponent<Image>();
        // UpdateButton changes the image on each call: green, then red.
        Play.Do("Light1 UpdateButton");
        Assert.Equal(Color.green, image.color);
        Play.Do("Light1 UpdateButton");
        Assert.Equal(Color.red, image.color);
    }

    // two cars sent onto one spot touch at once
    static string Crash() {
        Play.Send(1);
        Play.Send(1);
        return Play.Do("wait 0.3");
    }

    [Fact]
    public void A_crash_plays_one_crash_sound_stops_the_cars_removes_the_banner_shows_one_interstitial_and_the_game_over_window_once() {
        // Best score 0 and ads on, so there is a banner to destroy and the best score text reads
        // 0.
        PlayerPrefs.SetInt("BestScore_Level1", 0);
        PlayerPrefs.SetInt("Ads", 0);
        Play.Level();
        // 0.2 s lets the banner show, so its id can be read.
        Play.Do("wait 0.2");
        int banner = Play.Find<GoogleAdMobManager>("GoogleAdMobManager").banner1.id;
        // Cars from before the crash are left out; the two crash cars must be stopped.
        var before = Play.Cars();
        string printed = Crash();
        Assert.Equal(1, Play.Count(printed, "sound crash"));
        Assert.Contains($"banner {banner} destroyed", printed);
        Assert.Equal(1, Play.Count(printed, "interstitial shown"));
        Assert.All(Play.Cars().Except(before), car => Assert.Equal(MoveCar.StateOfCar.Stop, car.curState));
        Assert.True(GameCore.GOver);
        Assert.Equal(("Score: 0", "Best Score: 0"), (Play.Find<Text>("FinScore").text, Play.Find<Text>("BestScore").text));
        // GameObject.Find returns null for inactive objects, so null means GameHUD is hidden.
        Assert.True(Play.Find<Menu>("HUD").mbBlur.enabled && GameObject.Find("GameHUD") == null);
        var afterCrash = Play.Cars();
        // Over 3 more seconds no interstitial shows again, no car spawns, and GameCore keeps no
        // pending invoked routine.
        Assert.Equal(0, Play.Count(Play.Do("wait 3"), "interstitial shown"));
        Assert.Empty(Play.Cars().Except(afterCrash));
        Assert.DoesNotContain(Engine.routines, r => r.owner == GameCore.myAddress && r.invoke);
    }

    [Fact]
    public void The_best_score_is_kept_only_when_beaten_and_the_crash_sound_plays_once_each_level() {
        PlayerPrefs.SetInt("BestScore_Level1", 5);
        Play.Quiet();
        Play.Do("GameCore ScoreUp", "GameCore ScoreUp", "GameCore ScoreUp");
        // Score 3 against a best of 5: the crash keeps 5.
        Assert.Equal(1, Play.Count(Crash(), "sound crash"));
        Assert.Equal(("Score: 3", "Best Score: 5"), (Play.Find<Text>("FinScore").text, Play.Find<Text>("BestScore").text));
        // Escape leaves game over for a new level whose score starts at 0, as 9 ScoreUps below
        // give "Score: 9"; its GameCore coroutines are stopped again so that no spawned car joins
        // the crash.
        Play.Do("key Escape", "wait 0.02");
        GameCore.myAddress.StopAllCoroutines();
        for (int i = 0; i < 9; i++)
            Play.Do("GameCore ScoreUp");
        // The new level plays its own crash sound, once.
        Assert.Equal(1, Play.Count(Crash(), "sound crash"));
        Assert.Equal(("Score: 9", "Best Score: 9"), (Play.Find<Text>("FinScore").text, Play.Find<Text>("BestScore").text));
        // A beaten best is written back to PlayerPrefs.
        Assert.Equal(9, PlayerPrefs.GetInt("BestScore_Level1", 0));
    }

    // pause menu shown, HUD shown, blur, time
    static (bool, bool, bool, float) Pause() => (GameObject.Find("PauseMenu") != null, GameObject.Find("GameHUD") != null, Play.Find<Menu>("HUD").mbBlur.enabled, Time.timeScale);

    [Fact]
    public void Escape_and_the_pause_buttons_pause_and_resume() {
        Play.Level();
        Transform car = Play.Cars()[0].transform;
        // With timeScale 0 a whole second of waiting leaves the car where it was.
        Play.Do("key Escape");
        Vector3 at = car.position;
        Play.Do("wait 1");
        Assert.Equal((true, false, true, 0f), Pause());
        Assert.Equal(at, car.position);
        // Escape again resumes, and 0.1 s at timeScale 1 moves the car.
        Play.Do("key Escape", "wait 0.1");
        Assert.Equal((false, true, false, 1f), Pause());
        Assert.NotEqual(at, car.position);
        // The pause buttons must give the same states as Escape.
        Play.Do("HUD ShowPauseMenu");
        Assert.Equal((true, false, true, 0f), Pause());
        Play.Do("HUD ReturnGame");
        Assert.Equal((false, true, false, 1f), Pause());
    }

    [Fact]
    public void Restart_reloads_the_level_and_menu_from_pause_removes_the_banner_and_loads_the_running_menu() {
        Play.Level();
        GameCore before = GameCore.myAddress;
        // 0.04 s lets the reload finish; the old GameCore then compares equal to null.
        Assert.Contains("sound click", Play.Do("HUD RestartGame", "wait 0.04"));
        Assert.True(before == null && GameCore.myAddress != null);
        int banner = Play.Find<GoogleAdMobManager>("GoogleAdMobManager").banner1.id;
        // GoToMenu from pause destroys the banner, and the menu runs at timeScale 1 though pause
        // had set it to 0.
        string printed = Play.Do("HUD ShowPauseMenu", "HUD GoToMenu", "wait 0.02");
        Assert.Contains($"banner {banner} destroyed", printed);
        Assert.Contains("sound click", printed);
        Assert.Equal(("Menu", 1f), (Application.loadedLevelName, Time.timeScale));
    }
}
