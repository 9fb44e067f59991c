/*
 * Sketches a car turning toward the transform in triger. When the car enters any trigger it starts
 * easing its heading toward triger, while moving forward at speed in the Move state. In the
 * editor, OnDrawGizmos places point1 off the car-to-triger line and draws the resulting cubic
 * Bezier curve in red as a preview of that turn.
 */
using UnityEngine;


public class Car : MonoBehaviour
{
    public float speed = 5f;
    public enum StateOfCar{Stop, Move}
    public StateOfCar curState;
    public Transform triger;
    public Transform point1;
    public Transform point2;
    public Vector3 pt;
    public float ugol;
    bool turning;
    public int SEGMENT_COUNT;


    void Start ()
    {
		
	}
	

	void Update ()
    {
        if (curState == StateOfCar.Move)
        {
            transform.position += transform.forward * speed * Time.deltaTime;
        }
        if (turning)
        {
            // Slerp with factor 1.5 * deltaTime closes about 1.5 times the frame time of the
            // remaining angle each frame, so the turn eases out and slows as the heading nears
            // triger.
            transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(triger.position - transform.position), 1.5f * Time.deltaTime);
        }
	}

    private void OnTriggerEnter(Collider other)
    {
        print(5);
        turning = true;
    }

    private void OnDrawGizmos()
    {
        float x = (transform.position.x + triger.position.x) / 2;
        float z = (transform.position.z + triger.position.z) / 2;
        pt = new Vector3(x, 0, z);
        Vector3 v = Vector3.Normalize(pt - triger.position);
        // Rotates v by 1.57 radians, about a quarter turn, in the XZ plane, so v becomes
        // perpendicular to the car-to-triger line; point1 then sits ugol units to that side of the
        // midpoint pt.
        v = rotate(v, 1.57f);
        Debug.DrawRay(pt, v);

        point1.position = pt + v * ugol;


        float t;
        Vector3 lineEnd = transform.position;

        for (int i = 0; i <= SEGMENT_COUNT; i++)
        {
            t = i / (float)SEGMENT_COUNT;
            // point1 is passed as both inner control points, so the curve bends toward a single
            // point. t runs from 0 to 1 in SEGMENT_COUNT steps; for example, 10 gives t = 0, 0.1,
            // …, 1.
            Vector3 drawVel = CalculateBezierPoint(t, transform.position, point1.position, point1.position, triger.position);
            Gizmos.color = Color.red;
            Gizmos.DrawLine(lineEnd, drawVel);
            lineEnd = drawVel;
        }
    }

    Vector3 rotate(Vector3 point, float angle)
    {
        Vector3 result = Vector3.zero;
        result.x = point.x * Mathf.Cos(angle) - point.z * Mathf.Sin(angle);
        result.z = point.x * Mathf.Sin(angle) + point.z * Mathf.Cos(angle);
        return result;
    }

    Vector3 CalculateBezierPoint(float t , Vector3 p0 , Vector3 p1 , Vector3 p2 , Vector3 p3)
    {
        float u = 1 - t;
        float tt = t * t;
        float uu = u * u;
        float uuu = uu * u;
        float ttt = tt * t;

        // Standard cubic Bernstein weights: at t = 0 the result is p0, at t = 1 it is p3, and at t
        // = 0.5 the weights are 1/8, 3/8, 3/8 and 1/8.
        Vector3 p = uuu * p0;
        p += 3 * uu * t*p1;
        p += 3 * u * tt * p2;
        p += ttt * p3;

        return p;
    }

}
