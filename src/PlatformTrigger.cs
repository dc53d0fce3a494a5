/*
 * Runs a 2D pressure-plate trigger: while a collider tagged "Player" or "Block" stays inside, it
 * sets the Animator's "Push" bool and moves targetObject toward a target rotation or position. In
 * plain mode the motion only advances during stay callbacks. In one-shot mode the first stay
 * starts it and FixedUpdate carries it on. In toggle mode FixedUpdate pulls toward the end state
 * while pressed and back to the start state when released. The trigger callbacks and FixedUpdate
 * share onTrigger and oneShotActive. With multiTrigger set, a press disables the paired trigger's
 * component until something exits.
 */
using UnityEngine;


public class PlatformTrigger : MonoBehaviour {

	public GameObject targetObject;

	public bool multiTrigger;
	public GameObject otherTrigger;

	public bool isOneShot;
	/// <summary>
	/// Set on the first press of a one-shot trigger; after Start nothing here clears it, so it
	/// stops further EventListener calls from stays.
	/// </summary>
	public bool oneShotActive;

	public enum eventTypes{
		Rotation,
		Move,
		Open}
	public eventTypes currentEvent;

	public bool isToggle;
	public bool onTrigger;
	public bool soundFlag;


	[Header("Rotation")]
	public GameObject thisRotationObject;
	public GameObject targetRotationObject;
	public float rotationSpeed;

	[Header("Move")]
	public Vector3 firstPos;
	[Header("Move")]
	public Vector3 firstPos2;
	public Vector3 lastPos;
	public float duration;
	/// <summary>
	/// Progress from 0 to 1 along firstPos→lastPos; with duration 2 and a 0.02 s step it reaches 1
	/// after about 100 steps, and Vector3.Lerp clamps any overshoot.
	/// </summary>
	public float lerp;

	// Use this for initialization
	void Start () {
		soundFlag = false;
		oneShotActive = false;
		onTrigger = false;
		// Records the start position that a toggle returns to on release.
		firstPos = targetObject.transform.localPosition;
		firstPos2 = firstPos;
	}
	void OnTriggerStay2D(Collider2D other)
	{
		Debug.Log("STAY");
		// Trigger messages can still reach a disabled component, so this check is what makes a
		// paired trigger's disabling take effect.
		if (GetComponent<PlatformTrigger>().isActiveAndEnabled == true)
		{
			if(other.gameObject.tag == "Player" || other.gameObject.tag == "Block")
			{
				if(multiTrigger)
					otherTrigger.GetComponent<PlatformTrigger>().enabled = false;
				onTrigger = true;
				GetComponent<Animator>().SetBool("Push", true);
				if(targetObject != null && isToggle == false)
				{
					// Non-one-shot triggers never set oneShotActive, so they step once per stay
					// callback.
					if(!oneShotActive)
						EventListener();
					if(isOneShot && !oneShotActive)
					{
						// Plays sound 3 through the SoundManager on child 1 of "S&M", when that
						// object exists; it happens once because oneShotActive is set right after.
						if(GameObject.Find("S&M") != null)
							GameObject.Find("S&M").transform.GetChild(1).GetComponent<SoundManager>().PlaySound(3);
						oneShotActive = true;
					}

				}

			}
		}
	}
	void OnTriggerExit2D(Collider2D other)
	{
		// Runs on every exit, whatever the tag and before the enabled check, stopping child 2's
		// audio only while that named clip is playing.
		if(GameObject.Find("S&M") != null && GameObject.Find("S&M").transform.GetChild(2).GetComponent<AudioSource>().isPlaying && GameObject.Find("S&M").transform.GetChild(2).GetComponent<AudioSource>().clip.name == "0347513")
			GameObject.Find("S&M").transform.GetChild(2).GetComponent<AudioSource>().Stop();
		if(GetComponent<PlatformTrigger>().isActiveAndEnabled == true)
		{
			// Re-enables the paired trigger when any collider leaves, not only tagged ones.
			if(multiTrigger)
				otherTrigger.GetComponent<PlatformTrigger>().enabled = true;
			if(other.gameObject.tag == "Player" || other.gameObject.tag == "Block")
			{
				onTrigger = false;
				GetComponent<Animator>().SetBool("Push", false);
			}
		}
	}
	void EventListener()
	{
		if(currentEvent == eventTypes.Rotation)
		{
			// Each call covers deltaTime*rotationSpeed of the remaining angle, so with speed 5 and
			// a 0.02 s step it eases by 10% per call.
			targetObject.transform.rotation = Quaternion.Slerp(targetObject.transform.rotation, targetRotationObject.transform.rotation, Time.deltaTime * rotationSpeed);

		}
		else if (currentEvent == eventTypes.Move)
		{

			if(targetObject.GetComponent<Rigidbody2D>() != null)
			{
				Debug.Log("hi");
				// With a Rigidbody2D, velocity is 1/500 of the remaining local offset, so 10 units
				// away gives 0.02 units/s, slowing as it nears lastPos.
				Vector2 buffer = new Vector2(lastPos.x, lastPos.y) - new Vector2(targetObject.transform.localPosition.x, targetObject.transform.localPosition.y);
				targetObject.GetComponent<Rigidbody2D>().velocity = new Vector2(buffer.x / 500, buffer.y / 500);
			}
			else
				targetObject.transform.localPosition = Vector3.Lerp(firstPos, lastPos, lerp);

			if(lerp < 1)
				lerp += Time.deltaTime / duration;
		}
		else if (currentEvent == eventTypes.Open)
		{
		}
	}
	void FixedUpdate()
	{

		// Repeats EventListener's step every physics frame once a one-shot has fired.
		if(isOneShot && oneShotActive)//ONESHOT
		{

			if(currentEvent == eventTypes.Rotation)
			{
				targetObject.transform.rotation = Quaternion.Slerp(targetObject.transform.rotation, targetRotationObject.transform.rotation, Time.deltaTime * rotationSpeed);
			}
			else if (currentEvent == eventTypes.Move)
			{
				if(targetObject.GetComponent<Rigidbody2D>() != null)
				{
					Debug.Log("hi");
					Vector2 buffer = new Vector2(lastPos.x, lastPos.y) - new Vector2(targetObject.transform.localPosition.x, targetObject.transform.localPosition.y);
					targetObject.GetComponent<Rigidbody2D>().velocity = new Vector2(buffer.x / 500, buffer.y / 500);
				}
				else
					targetObject.transform.localPosition = Vector3.Lerp(firstPos, lastPos, lerp);

				if(lerp < 1)
					lerp += Time.deltaTime / duration;
			}
			else if (currentEvent == eventTypes.Open)
			{
			}
		}

		if(isToggle && onTrigger)//TOGGLE (PRESS DOWN AND TURNS ON, RELEASE AND RESET)
		{
			if(currentEvent == eventTypes.Rotation)											
			{
				targetObject.transform.rotation = Quaternion.Slerp(targetObject.transform.rotation, targetRotationObject.transform.rotation, Time.deltaTime * rotationSpeed);
			}
			else if (currentEvent == eventTypes.Move)
			{
				if(targetObject.GetComponent<Rigidbody2D>() != null)
				{
					// Velocity is half the remaining offset toward lastPos: 4 units away gives 2
					// units/s; without a rigidbody it closes deltaTime of the remaining gap per
					// step.
					Vector2 buffer = new Vector2(targetObject.transform.localPosition.x, targetObject.transform.localPosition.y) - new Vector2(lastPos.x, lastPos.y);
					targetObject.GetComponent<Rigidbody2D>().velocity =  -buffer * 0.5f;
				}
				else
					targetObject.transform.localPosition = Vector3.Lerp(targetObject.transform.localPosition, lastPos, Time.deltaTime);
			}
			else if (currentEvent == eventTypes.Open)
			{
			}
		}
		else if(isToggle && onTrigger == false)
		{
			// On release, it eases back to thisRotationObject's rotation or to firstPos in the
			// same way.
			if(currentEvent == eventTypes.Rotation)
			{
				targetObject.transform.rotation = Quaternion.Slerp(targetObject.transform.rotation, thisRotationObject.transform.rotation, Time.deltaTime * rotationSpeed);
			}
			else if (currentEvent == eventTypes.Move)
			{
				if(targetObject.GetComponent<Rigidbody2D>() != null)
				{
					Vector2 buffer = new Vector2(targetObject.transform.localPosition.x, targetObject.transform.localPosition.y) - new Vector2(firstPos.x, firstPos.y);
					targetObject.GetComponent<Rigidbody2D>().velocity = -buffer * 0.5f;
				}
				else
					targetObject.transform.localPosition = Vector3.Lerp(targetObject.transform.localPosition, firstPos, Time.deltaTime);
			}
			else if (currentEvent == eventTypes.Open)
			{
			}
		}
	}
}
