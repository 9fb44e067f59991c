/*
 * Handles braking for a menu-scene car. Each physics step, a 4-unit ray from RayPoint looks for a
 * car, or for a traffic light unless the car is an ambulance. MoveCar is then told to slow, hold
 * distance or move on. Crossroad triggers switch the ray off and redirect the car to the path end,
 * so Init must run before the car reaches one.
 */
using UnityEngine;

public class MenuCarCore : MonoBehaviour {

    public Transform RayPoint;

    [HideInInspector]
    public MoveCar mc_MoveCar;

    public bool AtCrossroads;

    public LayerMask layerMask;

    private float curDistance;

    private PointPath curPath;

    public bool Ambulance;

    private Vector3 fwd;

    private RaycastHit Hit;

    void Awake () {
        mc_MoveCar = GetComponent<MoveCar> ();    
    }

    void Start () {
        layerMask.value = ~0x104;
    }
    
    void Update () {
    
    }

    void FixedUpdate () {

        if (AtCrossroads)
            return;

        fwd = RayPoint.forward.normalized;

        if (Physics.Raycast (RayPoint.position, fwd, out Hit, 4, layerMask)) {

            if (IsObstacle (Hit.transform.tag)) {
                if (mc_MoveCar.curState == MoveCar.StateOfCar.Move) {
                    mc_MoveCar.SetStateCar (MoveCar.StateOfCar.SlowDown);
                } else {
                    // Once already slowing, a hit 2.5 units away yields KeepDistance(1.6); hits
                    // within 1 unit change nothing.
                    if (KeepDistance (Hit.point))
                        mc_MoveCar.KeepDistance (curDistance - 0.9f);
                }
            }

        } else {
            // An empty ray resumes movement, while a hit on a non-obstacle leaves the current
            // state unchanged.
            mc_MoveCar.SetStateCar (MoveCar.StateOfCar.Move);
        }
    }

    private bool IsObstacle (string tag) {
        if (tag == "Car") {
            return true;
        }
        if (!Ambulance && tag == "TrafficLight") {
            return true;
        }
        return false;
    }

    private bool KeepDistance (Vector3 p) {
        curDistance = Vector3.Distance (RayPoint.position, p);
        if (curDistance > 1.0f) {
            return true;
        }
        return false;
    }

    void OnTriggerEnter (Collider other) {
        if (other.tag == "Crossroads") {
            AtCrossroads = true;
            mc_MoveCar.AtCrossroads = true;
        } else if (other.tag == "EndPoint") {
            Destroy (this.gameObject);
        }
    }

    void OnTriggerExit (Collider other) {
        // Leaving any trigger while at a crossroads retargets the car to its path's end point.
        if (AtCrossroads) {
            mc_MoveCar.target = curPath.End;
        }
    }

    void OnCollisionExit (Collision collisionInfo) {
        mc_MoveCar.curState = MoveCar.StateOfCar.Stop;
        GameCore.myAddress.GamesOver ();
    }

    public void Init (PointPath pp) {
        curPath = pp;
        mc_MoveCar.target = curPath.Point;
    }
}
