using UnityEngine;


public class SmoothFollow : MonoBehaviour
{
	public float bounceLeft;
	public float bounceRight;
	public float bounceDown;
	public float bounceUp;
	public float interpVelocity;
	public GameObject target;
	public Vector3 offset;
	private Vector3 targetPos;
	// Use this for initialization
	void Start()
	{
		this.targetPos = this.transform.position;
	}
	// Update is called once per frame
	private void FixedUpdate()
	{
		if (!this.target)
			return;
		Vector3 from = this.transform.position;
		// Copying the target's z makes the distance ignore depth and leaves the camera's own z
		// unchanged; the offset's depth is not added either.
		from.z = this.target.transform.position.z;
		Vector3 direction = this.target.transform.position - from;
		// Speed grows with distance, so each step covers 5 * deltaTime of the gap, e.g. 10% at
		// 0.02 s.
		this.interpVelocity = direction.magnitude * 5f;
		this.targetPos = this.transform.position + direction.normalized * this.interpVelocity * Time.deltaTime;
		// Bounds clamp before offset is added, so the final position can lie outside them by
		// offset.
		float x = Mathf.Clamp(this.targetPos.x, this.bounceLeft, this.bounceRight);
		float y = Mathf.Clamp(this.targetPos.y, this.bounceDown, this.bounceUp);
		Vector3 clampedPos = new Vector3(x, y, this.targetPos.z);
		this.targetPos = clampedPos;
		this.transform.position = Vector3.Lerp(this.transform.position, this.targetPos + new Vector3(this.offset.x, this.offset.y), 0.25f);
	}
}
