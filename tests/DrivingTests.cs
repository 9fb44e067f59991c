/*
 * Tests driving in Level1: stopping at a red light, queueing, ambulances, path choice, turning and
 * scoring, the anger indicator and honking. Most tests begin with Play.Quiet, so only cars sent by
 * Play.Send move. They then advance time with waits or Engine.Frame and read positions and MoveCar
 * states. Light1 OnMouseDown toggles the light that cars on path 1 wait at.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static MoveCar.StateOfCar;

public class DrivingTests {
    [Fact]
    public void A_car_slows_to_a_stop_before_a_red_light_closes_up_and_drives_on_at_full_speed_on_green() {
        Play.Quiet();
        MoveCar car = Play.Send(1).mc_MoveCar;
        var states = new List<MoveCar.StateOfCar>();
        // Each state is recorded only when it changes, so the list gives the order of states
        // without repeats.
        for (int i = 0; i < 400; i++) {
            Engine.Frame();
            if (states.Count == 0 || states[^1] != car.curState)
                states.Add(car.curState);
        }
        Assert.Equal(new[] { Move, SlowDown, ReduceDistance, Stop }, states);
        // The car's front is 1.1 ahead of its centre, half of the 2.2 used for two cars below; it
        // must stop 0.8 to 1 unit short of x -9.
        float front = car.transform.position.x + 1.1f;
        Assert.InRange(-9f - front, 0.8f, 1f);
        Play.Do("Light1 OnMouseDown", "wait 1");
        Assert.Equal(Move, car.curState);
        // After 1 s of green the front has moved 5 units, to one decimal place.
        Assert.Equal(front + 5f, car.transform.position.x + 1.1f, 1);
    }

    [Fact]
    public void A_car_stops_behind_a_waiting_car_and_an_ambulance_runs_the_red() {
        Play.Quiet();
        CarCore first = Play.Send(1);
        Play.Do("wait 1");
        // Sent 1 s after the first on the same path, so it queues behind it; the ambulance on path
        // 3 must still reach the crossroads.
        CarCore second = Play.Send(1);
        CarCore ambulance = Play.Send(3, true);
        Play.Do("wait 8");
        Assert.Equal(Stop, second.mc_MoveCar.curState);
        // Distance between the centres less two car lengths of 2.2 leaves a gap of 0.8 to 1 unit.
        Assert.InRange(first.transform.position.x - second.transform.position.x - 2.2f, 0.8f, 1f);
        Assert.True(ambulance.AtCrossroads);
    }

    [Fact]
    public void Cars_come_down_distinct_paths_each_taking_the_next_point_path_and_one_in_thirty_is_an_ambulance() {
        Play.Level(3);
        GameCore core = GameCore.myAddress;
        List<MoveCar> cars = Play.Cars();
        // Distinct positions: no two spawned cars share one spot.
        Assert.Equal(cars.Count, cars.Select(c => c.transform.position).Distinct().Count());
        for (int i = 0; i < cars.Count; i++)
            Assert.Contains(core.ListPath, p => p.ListPoint[i % 3].Point == cars[i].target);
        PathCar path = core.ListPath[0];
        PathCar.Reset();
        // After Reset four calls return points 0, 1, 2, 0.
        Assert.Equal(new[] { 0, 1, 2, 0 }, Enumerable.Range(0, 4).Select(_ => path.ListPoint.IndexOf(path.GetPath())));
        PathCar.Reset();
        Assert.Same(path.ListPoint[0], path.GetPath());
        for (int i = 0; i < 120; i++)
            Play.Do("GameCore CreateCar");
        int ambulances = Play.Cars().Count(c => c.GetComponent<CarCore>().Ambulance);
        // With 4 ambulances among 125 cars, 4 * 30 / 125 = 0.96, inside the 0.5 to 2 allowed
        // around one in thirty.
        Assert.InRange(ambulances * 30f / Play.Cars().Count, 0.5f, 2f);
    }

    [Fact]
    public void A_car_turns_through_the_crossroads_to_its_point_then_its_end_scores_and_is_removed_at_the_end_point() {
        Play.Quiet();
        // One GetPath call after Reset makes the next car on path 0 get point 1.
        PathCar.Reset();
        GameCore.myAddress.ListPath[0].GetPath();
        CarCore car = Play.Send(0);
        PointPath left = GameCore.myAddress.ListPath[0].ListPoint[1];
        Assert.Same(left.Point, car.mc_MoveCar.target);
        string printed = Play.Do("wait 9");
        Assert.Same(left.End, car.mc_MoveCar.target);
        // forward.x below -0.9: the car has turned to head almost straight along -x.
        Assert.True(car.transform.forward.x < -0.9f);
        Assert.Equal(1, Play.Count(printed, "sound score"));
        Assert.Equal("1", Play.Find<Text>("Score").text);
        Play.Do("wait 6");
        // A destroyed component compares equal to null.
        Assert.True(car == null);
    }

    /// <summary>
    /// Single fails if no indicator or more than one is active.
    /// </summary>
    IndicatorAnger Indicator() => Engine.objects.Select(o => o.GetComponent<IndicatorAnger>()).Single(i => i != null && i.gameObject.activeInHierarchy);

    [Fact]
    public void A_waiting_car_shows_an_anger_indicator_that_reddens_hides_when_it_moves_and_shows_when_it_stops_again() {
        Play.Quiet();
        Play.Send(1);
        Play.Do("wait 8.5");
        IndicatorAnger indicator = Indicator();
        Assert.True(indicator.Indicator.gameObject.activeSelf && indicator.BeckIndicator.enabled);
        Color early = indicator.Indicator.color;
        Play.Do("wait 2");
        Assert.True(indicator.Indicator.color.r > early.r && indicator.Indicator.color.g < early.g);
        // Green hides the indicator within 0.02 s; turning red again shows it within 0.1 s.
        Play.Do("Light1 OnMouseDown", "wait 0.02");
        Assert.False(indicator.Indicator.gameObject.activeSelf || indicator.BeckIndicator.enabled);
        Play.Do("Light1 OnMouseDown", "wait 0.1");
        Assert.True(indicator.Indicator.gameObject.activeSelf && indicator.BeckIndicator.enabled);
    }

    [Fact]
    public void A_car_that_waits_too_long_honks_once_and_runs_the_red() {
        Play.Quiet();
        CarCore car = Play.Send(1);
        string printed = Play.Do("wait 12");
        // At 12 s the car still waits; by 17 s it has crossed, and over both spans the horn sounds
        // once.
        Assert.False(car.AtCrossroads);
        printed += Play.Do("wait 5");
        Assert.True(car.AtCrossroads);
        Assert.Equal(1, Play.Count(printed, "sound horn"));
    }
}
