/*
 * Animates a heart effect in stages driven by movementIndex. It grows from zero scale at the
 * "GemBGFill" position toward scaleIndex, moves toward "HealthIcon" at 10 units per second, then
 * shrinks and destroys itself.
 */
using UnityEngine;

public class HearthAnimation : MonoBehaviour {

    public int movementIndex;
    public float scaleIndex;
    public Transform targetObject;

	// Use this for initialization
	void Start () {
        transform.localScale = Vector3.zero;
        transform.position = GameObject.Find("GemBGFill").transform.position;
        targetObject = GameObject.Find("HealthIcon").transform;
	}
	
	// Update is called once per frame
	void Update () {
        if (movementIndex == 0)
        {
            transform.localScale = Vector3.Lerp(transform.localScale, new Vector3(scaleIndex, scaleIndex, scaleIndex), Time.deltaTime * 3);

            // Lerp never quite reaches the target, so the stage advances within 0.5; with
            // scaleIndex 1 that happens at about 0.71 per axis, since √3 × 0.29 ≈ 0.5.
            if (Vector3.Distance(transform.localScale, new Vector3(scaleIndex, scaleIndex, scaleIndex)) < 0.5f)
            {
                movementIndex = 1;
            }
        }
        else if (movementIndex == 1)
        {
            // localPosition is stepped toward the icon's world position, while arrival is measured
            // between world positions.
            transform.localPosition = Vector3.MoveTowards(transform.localPosition, targetObject.position, Time.deltaTime * 10);

            if (Vector3.Distance(transform.position, targetObject.position) < 0.5f)
            {
                movementIndex = 2;
            }
        }

        // A plain if rather than else-if, so shrinking can begin in the same frame stage 1 ends.
        if (movementIndex == 2)
        {
            transform.localScale = Vector3.Lerp(transform.localScale, Vector3.zero, Time.deltaTime * 3);

            if (Vector3.Distance(transform.localScale, Vector3.zero) < 0.5f)
            {
                movementIndex = 3;
                Destroy(gameObject);
            }
        }
    }

}
