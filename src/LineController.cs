/*
 * Each frame, stretches this object's LineRenderer from its own position to targetObject's
 * position.
 */
using UnityEngine;

public class LineController : MonoBehaviour {

    public GameObject targetObject;
    
    // Update is called once per frame
    void Update () {
        GetComponent<LineRenderer>().SetPosition(0, transform.position);
        GetComponent<LineRenderer>().SetPosition(1, targetObject.transform.position);
    }
}
