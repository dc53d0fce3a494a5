/*
 * Runs a two-player level. It swaps which player's MouseController and control panel are active.
 * Once either player drops below y -6, it waits half a second, shows only the canvas's last child
 * and freezes time.
 */
using UnityEngine;
using System.Collections;

public class LevelController : MonoBehaviour {
	public GameObject player1;
	public GameObject player2;
	public GameObject player1Controls;
	public GameObject player2Controls;
	public bool gameOverFlag;
	public GameObject Canvas;
	// Use this for initialization
	void Start () {
		gameOverFlag=false;
		// Time scale persists across a scene load, so this undoes the freeze that GameOverDelay
		// sets.
		Time.timeScale=1;
	}
	public void ChangePlayer(){
		// If player1's controller is not both active and enabled, control goes to player1.
		if(player1.GetComponent<MouseController>().isActiveAndEnabled){
			player1.GetComponent<MouseController>().enabled=false;
			player2.GetComponent<MouseController>().enabled=true;
			player1Controls.SetActive(false);
			player2Controls.SetActive(true);
		}else{
			player1.GetComponent<MouseController>().enabled=true;
			player2.GetComponent<MouseController>().enabled=false;
			player1Controls.SetActive(true);
			player2Controls.SetActive(false);
		}
	}
	public void OpenScene(string levelName){
		Application.LoadLevel(levelName);
	}
	public void GameOver(GameObject currentPlayer){
		player1.GetComponent<MouseController>().enabled=false;
		player2.GetComponent<MouseController>().enabled=false;
		BoxCollider2D[] colliders = currentPlayer.GetComponents<BoxCollider2D>();
		foreach(BoxCollider2D collider in colliders){
			Destroy(collider);
		}
		currentPlayer.GetComponent<Rigidbody2D>().velocity= Vector2.zero;
		currentPlayer.GetComponent<Rigidbody2D>().AddForce(new Vector2(0,300));
	}
	public void FixedUpdate(){
		// gameOverFlag ensures the delay starts only once, even if both players fall.
		if(player1.transform.position.y<-6 && gameOverFlag==false){
			StartCoroutine(GameOverDelay());
			gameOverFlag=true;
		}
		if(player2.transform.position.y<-6 && gameOverFlag==false){
			StartCoroutine(GameOverDelay());
			gameOverFlag=true;
		}
	}
	void GameOverEvents(){
		// Hides every canvas child except the last one, then shows that last one.
		for(int i=0; i<Canvas.transform.childCount-1;i++){
			Canvas.transform.GetChild(i).gameObject.SetActive(false);
		}
		Canvas.transform.GetChild(Canvas.transform.childCount-1).gameObject.SetActive(true);
	}
	IEnumerator GameOverDelay()
	{
		// WaitForSeconds counts scaled time, so this wait finishes before timeScale is set to 0.
		yield return new WaitForSeconds(.5f);
		GameOverEvents();
		Time.timeScale=0;
		
	}
}
