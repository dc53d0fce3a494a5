using UnityEngine;

/// <summary>
/// Moves this object along an arc from sunrise to sunset over journeyTime seconds, rebuilding the
/// arc each frame so it follows the two transforms.
/// </summary>
public class SlerpExample : MonoBehaviour {

	// Transforms which will be slerped
	public Transform sunrise;
	public Transform sunset;
	
	private float startTime;

	// The amound of time it takes us to get to our sun location
	public float journeyTime = 1.0f;
	
	void Start() {
		// Record the current time, so we can know when we started this journey
		startTime = Time.time;
	}
	
	/// <summary>
	/// Progress is elapsed time over journeyTime, e.g. 0.5 s of a 1 s journey gives 0.5; Slerp
	/// clamps it, so the object then rests at sunset.
	/// </summary>
	void Update () {
		// Get the center point
		Vector3 center = (sunrise.position + sunset.position) * 0.5F;
		// Move it down a little
		center -= new Vector3(0, 1, 0);
		
		// What direction do we go from center to sunrise? 
		Vector3 riseRelCenter = sunrise.position - center;
		
		// What direction do we go from center to sunset? 
		Vector3 setRelCenter = sunset.position - center;
		
		// Start out at 0 into our journey, where we start at sunrise and move
		// toward sunset. When this hits 1, we have completed the journey and arrived
		// at sunset.
		
		float fracComplete = (Time.time - startTime) / journeyTime;
		
		// Set the position to a point on the arc between our sun locations
		transform.position = Vector3.Slerp(riseRelCenter, setRelCenter, fracComplete);
		
		// Then add back the offset we subtracted before the calculation.
		transform.position += center;
	}


}
