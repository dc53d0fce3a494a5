/*
 * Moves an object's local position between FirstPos and LastPos every frame while Active, in one
 * of three modes. Once eases toward LastPos and stays there. PingPong travels at constant Speed,
 * turning when within 0.5 units horizontally of the current end. Loop eases toward LastPos and
 * snaps back to FirstPos near it. Start forces LastPos onto the starting local y, Reset jumps back
 * to FirstPos, and Restart only turns movement back on.
 */
using UnityEngine;

public class CloudAnim : MonoBehaviour 
{
    public enum MoveAnimationType
    {
        PingPong, Loop, Once, None
    }

    public bool Active;
    public bool Loop;

    public MoveAnimationType AnimType = MoveAnimationType.None;
    
    public Vector3 FirstPos, LastPos;

    public float Speed;

    /// <summary>
    /// Current PingPong direction: 1 means heading to LastPos, any other value means heading to
    /// FirstPos.
    /// </summary>
    private int LoopPoint = 1;

    public bool IsNegative = false;

    void Start()
    {
        Active = true;
        
        FirstPos = new Vector3(FirstPos.x, FirstPos.y, FirstPos.z);
        // LastPos keeps its x and z but takes the object's starting local height.
        LastPos = new Vector3(LastPos.x, transform.localPosition.y, LastPos.z);

    }

    /// <summary>
    /// Only moves the object; Active and the PingPong direction keep their values.
    /// </summary>
    public void Reset()
    {
        transform.localPosition = FirstPos;
    }
    
    public void Restart()
    {
        if (!Active)
        {
            Active = true;
        }
    }

    void Update()
    {
        if (Active)
        {
            if (AnimType == MoveAnimationType.Once)
            {
                // Lerp by Time.deltaTime * Speed covers a fraction of the remaining gap each
                // frame, e.g. Speed 2 at 60 fps moves about 3.3% of it, so motion slows near
                // LastPos.
                transform.localPosition = Vector3.Lerp(transform.localPosition, LastPos, Time.deltaTime * Speed);
            }
            else if (AnimType == MoveAnimationType.PingPong)
            {
                if (LoopPoint == 1)
                {
                    transform.localPosition = Vector3.MoveTowards(transform.localPosition, LastPos, Time.deltaTime * Speed);

                    Vector3 distPoint = (IsNegative == false) ? new Vector3(transform.localPosition.x, transform.localPosition.y, 0) : new Vector3(transform.localPosition.x, transform.localPosition.y, 0);

                    // Both points use the current y and a z of 0, so only the x gap counts; the
                    // direction flips once that gap is under 0.5.
                    if (Vector3.Distance(distPoint,
                        (IsNegative == false) ? new Vector3(LastPos.x, transform.localPosition.y, 0) : new Vector3(LastPos.x, transform.localPosition.y, 0)) < 0.5f)
                    {
                        LoopPoint = 2;
                    }
                }
                else
                {
                    transform.localPosition = Vector3.MoveTowards(transform.localPosition, FirstPos, Time.deltaTime * Speed);

                    Vector3 distPoint = (IsNegative == false) ? new Vector3(transform.localPosition.x, transform.localPosition.y, 0) : new Vector3(transform.localPosition.x, transform.localPosition.y, 0);

                    if (Vector3.Distance(distPoint,
                        (IsNegative == false) ? new Vector3(FirstPos.x, transform.localPosition.y, 0) : new Vector3(FirstPos.x, transform.localPosition.y, 0)) < 0.5f)
                    {
                        LoopPoint = 1;
                    }
                }
            }
            else if (AnimType == MoveAnimationType.Loop)
            {
                // Lerp approaches LastPos asymptotically, so the 0.5 threshold below is what ends
                // each pass, and the snap to FirstPos starts the next one.
                transform.localPosition = Vector3.Lerp(transform.localPosition, LastPos, Time.deltaTime * Speed);

                Vector3 distPoint = new Vector3(transform.localPosition.x, transform.localPosition.y, 0);

                if (Vector3.Distance(distPoint, new Vector3(LastPos.x, LastPos.y, 0)) < 0.5f)
                {
                    transform.localPosition = FirstPos;
                }
            }
        }
    }
}
