/*
 * Decides each frame how a spawned car reacts to what lies ahead and drives its MoveCar through
 * state changes. A 4-unit forward ray finds cars and traffic lights: the car slows down, then
 * creeps up to the obstacle, or resumes moving when the way is clear. While it is stopped, a
 * patience timer drives an anger indicator and a one-time horn. Crossroads triggers hand steering
 * over to MoveCar and switch its target from the path's Point to its End, scoring a point. Any
 * collision ends the game through GameCore.
 */
using UnityEngine;

public class CarCore : MonoBehaviour
{
    public Transform RayPoint;
    [HideInInspector]
    public MoveCar mc_MoveCar;
    public bool AtCrossroads;
    public LayerMask layerMask;

    float curDistance;

    PointPath curPath;
    float PatienceTime;
    IndicatorAnger indicatorAnger;
    public bool Ambulance;
    bool honked;
    bool bothered;

    private void Awake()
    {
        mc_MoveCar = GetComponent<MoveCar>();
    }
    void Start ()
    {
        // Ray hits every layer except layers 2 and 8.
        layerMask.value = (-1) - (1 << 2) - (1 << 8);
        if (!Ambulance)
        {
            // Starting patience below zero delays the anger indicator by 1.5–2 seconds of standing
            // still; ambulances start at zero, so theirs shows as soon as they stop.
            PatienceTime -= Random.Range(1.5f, 2f);
        }
    }
	
	
	void Update ()
    {
        if (mc_MoveCar.curState == MoveCar.StateOfCar.Stop)
        {
            PatienceTime += Time.deltaTime;
            // Once GOver is set, indicators stop being created and updated.
            if (PatienceTime >= 0 && !GameCore.GOver)
            {
                if (!indicatorAnger)
                {
                    indicatorAnger = GameCore.myAddress.GetIndicatorAnger();
                    indicatorAnger.SetPosition(transform.position);
                }
                indicatorAnger.UpdateIndicator(PatienceTime);
                if (PatienceTime > 6f)
                {
                    // After more than 6 seconds waiting, IsObstacle ignores every non-car hit, so
                    // the car drives through red lights.
                    bothered = true;
                }
                // Each frame past 3 seconds of waiting has a 1-in-30 chance to honk; honked limits
                // this to a single honk per car.
                if (PatienceTime > 3 && !honked && Random.Range(0, 30) == 0)
                {
                    SoundsController.myAddress.Bibip();
                    honked = true;
                }
            }
        }
	}

    Vector3 fwd;
    RaycastHit Hit;

    private void FixedUpdate()
    {
        // Turning through a crossroads skips obstacle checks entirely.
        if (AtCrossroads)
            return;
        fwd = RayPoint.forward.normalized;
        if (Physics.Raycast(RayPoint.position, fwd, out Hit, 4f, layerMask))
        {
            if (IsObstacle())
            {
                if (mc_MoveCar.curState == MoveCar.StateOfCar.Move)
                {
                    mc_MoveCar.SetStateCar(MoveCar.StateOfCar.SlowDown);
                }
                else
                {
                    // Any state other than Move falls through to here. If the hit is more than 1
                    // unit away, the car creeps forward until it is about 0.9 units short of it;
                    // for example, a hit at 3 units gives a creep of 2.1 units.
                    if (KeepDistance(Hit.point))
                    {
                        mc_MoveCar.KeepDistance(curDistance - 0.9f);
                    }
                }

                if (indicatorAnger)
                {
                    indicatorAnger.SetPosition(transform.position);
                }
                
               
            }
            else
            {
                mc_MoveCar.SetStateCar(MoveCar.StateOfCar.Move);
                if (indicatorAnger)
                {
                    indicatorAnger.Hide();
                }
            }
        }
        else
        {
            mc_MoveCar.SetStateCar(MoveCar.StateOfCar.Move);
            if (indicatorAnger)
            {
                indicatorAnger.Hide();
            }
                
        }
    }

    bool IsObstacle()
    {
        string tag = Hit.transform.tag;
        if (tag == "Car")
        {
            // Cars already turning at a crossroads are not treated as obstacles.
            if (!Hit.transform.GetComponent<CarCore>().AtCrossroads)
            {
                return true;
            }
        }
        else
        {
            // Non-car hits: impatient cars ignore everything, ambulances ignore traffic lights,
            // and only traffic lights stop the rest.
            if (bothered)
            {
                return false;
            }

            if (!Ambulance)
            {
                if (tag == "TrafficLight")
                {
                    return true;
                }
            }
        }
        return false;
    }

    bool KeepDistance(Vector3 p)
    {
        curDistance = Vector3.Distance(RayPoint.position, p);
        if (curDistance > 1)
        {
            return true;
        }
        return false;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Crossroads")
        {
            // The crossroads only counts when the car is within 15 units of its turn target.
            if (Vector3.Distance(mc_MoveCar.myTransform.position, mc_MoveCar.target.position) < 15)
            {
                AtCrossroads = true;
                mc_MoveCar.AtCrossroads = true;
            }
        }
        else if (other.tag == "EndPoint")
        {
            if (indicatorAnger)
                Destroy(indicatorAnger.gameObject);
            Destroy( gameObject);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        // Every trigger exit while at a crossroads retargets the car to the path End and adds a
        // point.
        if (AtCrossroads)
        {
            mc_MoveCar.target = curPath.End;
            GameCore.myAddress.ScoreUp();
        }
    }

    private void OnCollisionStay(Collision collisionInfo)
    {
        // Any contact stops the car and ends the game; GamesOver ignores repeat calls.
        SoundsController.myAddress.PlayOneShot(0);
        mc_MoveCar.curState = MoveCar.StateOfCar.Stop;
        GameCore.myAddress.GamesOver();
    }

    /// <summary>
    /// Must run right after Instantiate so that target is set before MoveCar's first Update.
    /// </summary>
    public void Init(PointPath pp)
    {
        curPath = pp;
        mc_MoveCar.target = curPath.Point;
    }
}
