using UnityEngine;

/// <summary>
/// A platform under "FallingObjects" that falls once a Player lands on it; ResetPlatform puts it
/// back where it started, ready to fall again.
/// </summary>
public class PlatformFall : MonoBehaviour {
    public float fallSpeed = 5f;
    private bool fallFlag;
    private Vector3 startPosition;

    // Use this for initialization
    void Start () {
        fallFlag = false;
        startPosition = transform.position;
    }

    void FixedUpdate()
    {
        if (fallFlag == true)
        {
            transform.position = transform.position - new Vector3(0, fallSpeed * Time.deltaTime, 0);
        }
    }

    private void OnCollisionEnter2D(Collision2D other)
    {
        if (other.gameObject.tag == "Player")
        {
            fallFlag = true;
        }
    }

    public void ResetPlatform()
    {
        fallFlag = false;
        transform.position = startPosition;
    }
}
