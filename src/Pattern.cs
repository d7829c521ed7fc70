/*
 * Moves a hazard every frame along one of four paths chosen by pattern, using a random axis and a
 * centre fixed in Start; speed scales each path.
 */
using UnityEngine;

public class Pattern : MonoBehaviour
{
    public enum Pat
    {
        CIRCLE, LINE, SIN, SPIRAL
    }
    public Pat pattern;
    public float speed;

    float timerSin;

    Vector3 depart;
    Vector3 position;
    Vector3 axis;
    Vector3 axisSin;

    // Start is called before the first frame update
    void Start()
    {
        // The orbit centre lies within ±50 of the start position on each axis.
        position = new Vector3(transform.position.x + Random.Range(-50f, 50f), transform.position.y + Random.Range(-50f, 50f), transform.position.z + Random.Range(-50f, 50f));
        
        axis = new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), Random.Range(-1f, 1f));
        // Perpendicular to axis, since their dot product is -x*y + y*x = 0.
        axisSin = new Vector3(-axis.y, axis.x, 0);
        depart = transform.position;
    }

    // Update is called once per frame
    void Update()
    {
        switch (pattern)
        {
            case Pat.CIRCLE:
                PatternCircle();
                break;
            case Pat.SIN:
                PatternSin();
                break;
            case Pat.LINE:
                PatternLine();
                break;
            // SPIRAL is the default, so any value not matched above also spirals.
            default:
                PatternSpiral();
                break;
        }
    }

    void PatternCircle()
    {
        // Turns speed degrees per second around the fixed centre.
        transform.RotateAround(position, axis, Time.deltaTime * speed);
    }
    void PatternSin()
    {
        // Sin(timerSin * 2) repeats every π seconds.
        timerSin += Time.deltaTime;
        // The step along the axis and the wobble are both scaled by time and speed.
        transform.Translate((axis.normalized + axisSin.normalized * Mathf.Sin(timerSin * 2)) * Time.deltaTime * speed);
    }
    void PatternLine()
    {
        transform.Translate(axis.normalized * Time.deltaTime * speed);
    }
    void PatternSpiral()
    {
        transform.RotateAround(depart, new Vector3(0, 1, 0), Time.deltaTime * speed);
        // Adds a fixed 10 units per second along local x, independent of speed.
        transform.Translate(new Vector3(Time.deltaTime * 10, 0, 0));
    }
}
