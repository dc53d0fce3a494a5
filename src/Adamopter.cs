/*
 * Drives a player character that moves freely under arrow-key input and plays scripted typewriter
 * messages. Each frame, Update scans a small circle around child 1 for gems, keys and gates, then
 * turns held keys into direction flags that overwrite the Rigidbody2D velocity axes. SetMessageBox
 * reads the next entry of messageTexts, strips its control markers and types it out character by
 * character. It locks the character while doing so and may later unlock it, chain to itself, or
 * notify another object. A repeating timer records safePosition when no ground is near child 2.
 */
using UnityEngine;
using System.Collections;

public class Adamopter : MonoBehaviour {

	public LayerMask ground;
	public LayerMask rope;
	private Vector3 targetPosition;
	public bool lookRight;
	private bool moveLeft;
	private bool moveRight;
	private bool moveUp;
	private bool moveDown;
	public float speed = 5f;
	public float movementSpeed;
	public GameObject messageBox;
	public string[] messageTexts;
	public bool isLocked;
	private int messageIndex;
	public Vector3 safePosition;
	public bool hasKey;
	public GoogleAnalyticsV3 googleAnalytics;

	void Start ()
	{
		googleAnalytics = GameObject.Find ("GAv3").GetComponent<GoogleAnalyticsV3>();
		googleAnalytics.LogScreen (Application.loadedLevelName);

		hasKey = false;
		// Starts 2 seconds after Start and then runs once per second.
		InvokeRepeating ("CheckSafePosition", 2f, 1f);
		moveLeft = false;
		moveRight = false;
		targetPosition = transform.position;
	}

	public void SetDamageColor ()
	{
		GetComponent <SpriteRenderer> ().color = Color.red;
	}

	public void Message ()
	{
		StartCoroutine( SetMessageBox ());
	}

	public void Lock ()
	{
		isLocked = true;
	}

	public void OpenLock ()
	{
		isLocked = false;
	}

	/// <summary>
	/// The marker checks run in a fixed order, each on text with the earlier marker removed. For
	/// example, "Hi*_/Door" gives isLoop and openLock true, target "Door", and displayed text "Hi".
	/// The index advances before typing, but never past the last entry, so the final message
	/// repeats on later calls.
	/// </summary>
	IEnumerator SetMessageBox ()
	{
		isLocked = true;

		messageBox.SetActive (true);

		messageBox.transform.GetChild (0).GetComponent <UnityEngine.UI.Text>().text = string.Empty;

		string currentMessage = messageTexts [messageIndex];

		bool isLoop = false;
		for (int i = 0; i < currentMessage.Length; i++)
		{
			if (currentMessage.Substring (i, 1) == "*")
			{
				isLoop = true;
				break;
			}
		}

		currentMessage = currentMessage.Replace ("*", string.Empty);

		bool openLock = false;
		for (int i = 0; i < currentMessage.Length; i++)
		{
			if (currentMessage.Substring (i, 1) == "_")
			{
				openLock = true;
				break;
			}
		}

		currentMessage = currentMessage.Replace ("_", string.Empty);

		bool sendMessage = false;
		for (int i = 0; i < currentMessage.Length; i++)
		{
			if (currentMessage.Substring (i, 1) == "/")
			{
				sendMessage = true;
				break;
			}
		}

		string target = string.Empty;

		if (sendMessage)
			target = currentMessage.Split ('/')[1];

		currentMessage = currentMessage.Split ('/')[0];

		if (messageIndex < messageTexts.Length - 1)
			messageIndex++;

		for (int i = 0; i < currentMessage.Length; i++)
		{
			messageBox.transform.GetChild (0).GetComponent <UnityEngine.UI.Text>().text += currentMessage.Substring (i, 1);
			yield return new WaitForSeconds (0.05f);
		}

		// Leaves the full text visible for 1.5 seconds before it is closed or chained.
		yield return new WaitForSeconds (1.5f);

		if (openLock)
			OpenLock ();

		CloseMessageBox (isLoop, target);

		Debug.Log ("Finish");
	}

	void CloseMessageBox (bool isLoop, string target = "")
	{
		// A looping message immediately shows the next entry and keeps the box open.
		if (isLoop)
			StartCoroutine (SetMessageBox ());
		else
		{
			if (target != string.Empty)
				GameObject.Find (target).SendMessage ("Message");

			messageBox.SetActive (false);
		}
	}

	void CheckSafePosition ()
	{
		// Positions are only recorded while gravity is off, and only if no ground collider lies
		// within radius 2 of child 2.
		if (GetComponent <Rigidbody2D>().gravityScale == 0)
		{
			Collider2D col = Physics2D.OverlapCircle (transform.GetChild (2).transform.position, 2f, ground);

			if (col == null)
				safePosition = transform.position;
			else
				Debug.Log (col.gameObject.name);
		}
	}

	/// <summary>
	/// Each direction clears its opposite so that only one flag per axis is set.
	/// </summary>
	public void Move (string direction)
	{
		if (direction == "Right")
		{
			moveRight = true;
			moveLeft = false;
		}

		if (direction == "Left")
		{
			moveLeft = true;
			moveRight = false;
		}

		if (direction == "Up")
		{
			moveUp = true;
			moveDown = false;
		}

		if (direction == "Down")
		{
			moveUp = false;
			moveDown = true;
		}
	}

	public void Stop (string direction)
	{
		if (direction == "Right")
			moveRight = false;

		if (direction == "Left")
			moveLeft = false;

		if (direction == "Up")
			moveUp = false;

		if (direction == "Down")
			moveDown = false;		
	}

	void OnDrawGizmos ()
	{
		Gizmos.color = Color.blue;
		Gizmos.DrawWireSphere (transform.GetChild (1).transform.position, 0.25f);

		Gizmos.color = Color.yellow;
		Gizmos.DrawWireSphere (transform.GetChild (2).transform.position, 2f);
	}

	void Update ()
	{		
		Debug.Log ("Play");

		// Pickups are detected in a 0.35 radius around child 1. The gizmo draws only 0.25.
		Collider2D[] colls = Physics2D.OverlapCircleAll (transform.GetChild (1).transform.position, 0.35f);

		for (int i = 0; i < colls.Length; i++)
		{
			Debug.Log (colls [i].gameObject.name);

			if (colls [i] != null && colls [i].tag == "Gem")
			{
				GameObject.Find ("Canvas").GetComponent <LevelControllerAir>().EarnGem ();
				GameObject.Find ("GemIcon").GetComponent <Animator>().SetTrigger ("Anim");

				Transform diamondEffect = Instantiate (Resources.Load <Transform> ("DiamondEffect"));
				diamondEffect.transform.position = colls[i].transform.position;
						
				Destroy (colls [i].gameObject);

				if (GameObject.Find ("S&M") != null)
					GameObject.Find ("S&M").transform.GetChild (1).GetComponent <SoundManager>().PlaySound (1);
			}
			else if (colls [i] != null && colls [i].tag == "Key")
			{
				hasKey = true;
				Destroy (colls [i].gameObject);
				continue;
			}
			else if (colls [i] != null && colls [i].tag == "Gate" && hasKey)
			{
				hasKey = false;
				colls [i].gameObject.GetComponent <GateFadeOut>().destroyFlag = true;
			}
		}

		// Right wins over Left, and Up over Down, when both keys are held.
		if (Input.GetKey(KeyCode.RightArrow))
			Move ("Right");
		else if (Input.GetKey (KeyCode.LeftArrow))
			Move ("Left");

		if (Input.GetKey(KeyCode.UpArrow))
			Move ("Up");
		else if (Input.GetKey (KeyCode.DownArrow))
		Move ("Down");

		if (Input.GetKeyUp (KeyCode.RightArrow))
			Stop ("Right");
		if (Input.GetKeyUp (KeyCode.LeftArrow))
			Stop ("Left");
		if (Input.GetKeyUp (KeyCode.UpArrow))
			Stop ("Up");
		if (Input.GetKeyUp (KeyCode.DownArrow))
			Stop ("Down");

		if (Input.GetKeyDown (KeyCode.M) && !messageBox.activeSelf)
			StartCoroutine (SetMessageBox ());

		// When no flag is set on an axis, that axis keeps its current velocity.
		if (moveRight)
		{
			GetComponent <Rigidbody2D> ().velocity = new Vector2 (movementSpeed, GetComponent <Rigidbody2D>().velocity.y);
			if (!lookRight)
				Flip ();
		}
		else if(moveLeft)
		{
			GetComponent <Rigidbody2D> ().velocity = new Vector2 (-movementSpeed, GetComponent <Rigidbody2D> ().velocity.y);
			if (lookRight)
				Flip ();
		}

		if (moveUp)
			GetComponent <Rigidbody2D> ().velocity = new Vector2 (GetComponent <Rigidbody2D>().velocity.x, movementSpeed);
		else if (moveDown)
			GetComponent <Rigidbody2D> ().velocity = new Vector2 (GetComponent <Rigidbody2D>().velocity.x, -movementSpeed);
	}

	public void Flip ()
	{
		Debug.Log ("Flip");

		Vector3 localScale = transform.localScale;
		// Mirrors the sprite by negating x scale. For example, 1 becomes -1 and lookRight becomes
		// false.
		localScale.x *= -1;
		transform.localScale = localScale;
		lookRight = !lookRight;
	}
}
