/*
 * Reloads the current scene when objects named Player1 and Player2 are both inside this trigger.
 * The stay callback raises each player's flag on every physics step of overlap, the exit callback
 * clears it, and FixedUpdate checks both flags.
 */
using UnityEngine;

public class GateController : MonoBehaviour {
	public bool player1Flag;
	public bool player2Flag;

	// Use this for initialization
	void Start () {
		player1Flag=false;
		player2Flag=false;
	}
	private void OnTriggerStay2D(Collider2D other)
	{
		if(other.gameObject.name == "Player1")
		{
			player1Flag=true;
		}
		if(other.gameObject.name == "Player2")
		{
			player2Flag=true;
		}
	}
	private void OnTriggerExit2D(Collider2D other)
	{
		if(other.gameObject.name == "Player1")
		{
			player1Flag=false;
		}
		if(other.gameObject.name == "Player2")
		{
			player2Flag=false;
		}
	}
	void FixedUpdate(){
		if(player1Flag && player2Flag){
			Application.LoadLevel(Application.loadedLevel);
		}
	}
}
