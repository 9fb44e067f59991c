/*
 * Tests components that no start scene holds, built on new GameObjects beside the menu and moved
 * on by Play's waits. The Car test steers a prototype car through a trigger and checks the point
 * OnDrawGizmos places; the TestAnger test checks that a rect follows its object's screen point.
 */
using UnityEngine;
using Xunit;

// components that no scene of the start holds, on an object of the test's own beside the menu
public class ComponentTests {
    [Fact]
    public void The_prototype_car_drives_forward_turns_toward_its_trigger_point_after_a_trigger_and_places_its_curve_point() {
        Play.Start();
        var car = new GameObject("Prototype", typeof(BoxCollider), typeof(Car)).GetComponent<Car>();
        // A new object faces +z, so after 0.2 s the car is at (20, 0, 21): it covers 5 units a
        // second.
        car.transform.position = new Vector3(20, 0, 20);
        car.curState = Car.StateOfCar.Move;
        car.triger = new GameObject("Triger").transform;
        car.triger.position = new Vector3(30, 0, 26);
        car.point1 = new GameObject("Point1").transform;
        car.ugol = 2;
        car.SEGMENT_COUNT = 10;
        Play.Do("wait 0.2");
        Assert.Equal(0f, Vector3.Distance(new Vector3(20, 0, 21), car.transform.position), 3);
        // The trigger at z 22 lies 1 unit ahead; reaching it must print a 5 and turn the car
        // toward triger at x 30, making forward.x positive.
        var trigger = new GameObject("Trigger", typeof(BoxCollider)).GetComponent<BoxCollider>();
        trigger.isTrigger = true;
        trigger.transform.position = new Vector3(20, 0, 22);
        Assert.Contains("5", Play.Do("wait 0.5"));
        Assert.True(car.transform.forward.x > 0.1f);
        // OnDrawGizmos moves point1 to 2 units, the value given to ugol, from the midpoint of car
        // and triger, at equal distance from both.
        car.gameObject.SendMessage("OnDrawGizmos");
        Vector3 point = car.point1.position, middle = (car.transform.position + car.triger.position) / 2;
        Assert.Equal(2f, Vector3.Distance(point, middle), 3);
        Assert.Equal(Vector3.Distance(point, car.transform.position), Vector3.Distance(point, car.triger.position), 2);
    }

    [Fact]
    public void Test_anger_keeps_its_rect_on_the_screen_point_of_its_object() {
        Play.Start();
        var anger = new GameObject("Anger", typeof(TestAnger)).GetComponent<TestAnger>();
        anger.transform.position = new Vector3(3, 0, 4);
        anger.rectTransform = (RectTransform)new GameObject("Rect", typeof(RectTransform)).transform;
        Play.Do("wait 0.02");
        // WorldToScreenPoint gives (3 - x, 4 - z, height - 0) from the camera; the expected (3, 4,
        // 50) means the menu camera sits over x 0, z 0 at height 50.
        Assert.Equal(0f, Vector3.Distance(new Vector3(3, 4, 50), anger.rectTransform.position), 3);
    }
}
