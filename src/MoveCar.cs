/*
 * Moves a car forward along its facing according to a four-state machine that CarCore drives. Move
 * and SlowDown advance at curSpeed, and at a crossroads they also turn toward target. SlowDown
 * lowers the speed each physics step until the car stops. ReduceDistance creeps forward at half
 * speed for a set distance, then stops.
 */
using UnityEngine;

public class MoveCar : MonoBehaviour
{
    public float speed = 5f;
    public enum StateOfCar { Stop, Move, SlowDown, ReduceDistance }
    public StateOfCar curState;

    float curSpeed;

    [HideInInspector]
    public Transform myTransform;
    public Transform target;

    public bool AtCrossroads;

    private void Awake()
    {
        myTransform = GetComponent<Transform>();
    }
    void Start ()
    {
        curState = StateOfCar.Move;
        curSpeed = speed;
    }
	
	
	void Update ()
    {
        if (curState == StateOfCar.Move || curState == StateOfCar.SlowDown)
        {
            myTransform.position += myTransform.forward.normalized * curSpeed * Time.deltaTime;
            if (AtCrossroads)
            {
                // The turn rate scales with speed, so faster cars turn more sharply.
                myTransform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(target.position - transform.position), (speed / 2f) * Time.deltaTime);
            }
        }
        else if (curState == StateOfCar.ReduceDistance)
        {
            myTransform.position += myTransform.forward.normalized * (curSpeed / 2f) * Time.deltaTime;
            // Stops once the car has covered Distance from where KeepDistance began.
            if (Vector3.Distance(posRDistance, myTransform.position) >= Distance)
            {
                SetStateCar(StateOfCar.Stop);
            }
        }
	}


    Vector3 posRDistance;
    float Distance;

    private void FixedUpdate()
    {
        if (curState == StateOfCar.SlowDown)
        {
            // Slows by a fixed 0.3 per physics step; for example, with speed 3 the car stops after
            // 9 steps. The speed is restored at once, so the next move is at full speed.
            curSpeed -= 0.3f;
            if (curSpeed < 0.5f)
            {
                curState = StateOfCar.Stop;
                curSpeed = speed;
            }
        }
    }

    public void SetStateCar(StateOfCar sc)
    {
        if (sc == StateOfCar.Move)
        {
            // Entering Move resets speed lost during SlowDown; other states keep curSpeed.
            if (curSpeed != speed)
            {
                curSpeed = speed;
            }
        }
        curState = sc;
    }

    /// <summary>
    /// Records the start position, so Update measures the distance crept from there.
    /// </summary>
    public void KeepDistance(float d)
    {
        posRDistance = myTransform.position;
        Distance = d;
        curState = StateOfCar.ReduceDistance;
    }
}
