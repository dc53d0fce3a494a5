/*
 * Runs a ground level controlled by MouseController with the same flow as LevelControllerAir. It
 * tracks lives and gems for the bar and icons, applies a delayed game over when "Player1" falls
 * below "FinishPoint", and respawns at the MouseController safePosition. Unlike that controller,
 * it does not change gravity or music volume and goes back through LoadingScreen when present.
 * Before deciding between respawn, reload and the game-over panel, it resets every PlatformFall
 * under "FallingObjects". Box calls EarnGem, and Finisher calls setDamage.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class LevelControllerLate : MonoBehaviour {

    public GameObject player1, gameOverPanel;

    public bool gameOverFlag;

    public float timeIndex;

    private Image gemCountImage;

    public GameObject Canvas;

    public int health;
    public float gem, targetGem;

    [Header("Panels")]
    public GameObject pausePanel;

    public GameObject winPanel;

    void Awake()
    {
        health = 3;
        
        gemCountImage = GameObject.Find("GemBGFill").GetComponent<Image>();

        player1 = GameObject.Find("Player1");
        // Matches the target to the inspector gem value so the bar starts still.
        targetGem = gem;
    }

    public void EarnGem()
    {
        // The float count is truncated; each multiple of 20 adds a life, spawns "HearthWithAnim"
        // and restarts the count at 0.
        targetGem++;

        if ((int)targetGem > 0)
        {
            if ((int)targetGem % 20 == 0)
            {
                health++;
                Instantiate(Resources.Load<Transform>("HearthWithAnim"));
                targetGem = 0;
            }
        }
    }

    void SetUI()
    {
        gem = Mathf.MoveTowards(gem, targetGem, Time.deltaTime * 5);
        // 15 gems fill the bar; fillAmount is clamped at 1 for counts 15 to 19.
        gemCountImage.fillAmount = gem / 15f;

        GameObject healthIcon = GameObject.Find("HealthIcon");

        for (int i = 1; i < healthIcon.transform.childCount; i++)
        {
            if (health >= i)
            {
                healthIcon.transform.GetChild(i).gameObject.SetActive(true);
            }
            else
            {
                healthIcon.transform.GetChild(i).gameObject.SetActive(false);
            }
        }

    }

    public void PauseResume()
    {
        // Pausing leaves the music volume unchanged.
        if (Time.timeScale == 0)
        {
            Time.timeScale = 1;
            pausePanel.SetActive(false);
        }
        else
        {
            pausePanel.SetActive(true);

            Time.timeScale = 0;
        }
    }

    public void Back()
    {
        // The Object-to-bool conversion is true when the object exists, so the loading screen is
        // used whenever "LoadingCanvas" is present.
        if (GameObject.Find("LoadingCanvas") == true)
        {
            GameObject.Find("LoadingCanvas").GetComponent<LoadingScreen>().LoadScene("Main Menu");
        }
        else
        {
            Application.LoadLevel("Main Menu");
        }
    }

    public void PlayAgain()
    {
        Application.LoadLevel(Application.loadedLevel);
    }

    // Use this for initialization
    void Start()
    {
        gameOverFlag = false;
        Time.timeScale = 1;
    }

    public void ChangePlayer()
    {

    }

    public void OpenScene(string levelName)
    {
        Application.LoadLevel(levelName);
    }

    public void setDamage(int damage)
    {
        // The damage value is not read; any call triggers GameOver.
        GameOver(player1);
    }

    public void GameOver(GameObject currentPlayer)
    {
        if (GameObject.Find("S&M") != null)
        {
            GameObject.Find("S&M").transform.GetChild(2).GetComponent<OtherSounds>().PlaySound(1);
        }

        // Player input stays off until GameOverEvents re-enables MouseController on respawn.
        player1.GetComponent<MouseController>().enabled = false;



        BoxCollider2D[] bcol = currentPlayer.GetComponents<BoxCollider2D>();

        if(currentPlayer.GetComponent<SpriteRenderer>() != null)
        {
            currentPlayer.GetComponent<SpriteRenderer>().sortingOrder = 500;
        }

        foreach (BoxCollider2D col in bcol)
        {
            col.enabled = false;
        }

        CircleCollider2D[] cols = currentPlayer.GetComponents<CircleCollider2D>();

        foreach (CircleCollider2D col in cols)
        {
            col.enabled = false;
        }

        // Gravity is left as is, so after the 300 upward push the player falls with colliders off
        // until it passes FinishPoint.
        currentPlayer.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
        currentPlayer.GetComponent<Rigidbody2D>().AddForce(new Vector2(0f, 300f));
    }

    public void FixedUpdate()
    {
        SetUI();

        GameObject finishPoint = GameObject.Find("FinishPoint");

        // Checked every physics step; the flag limits this to one delayed game over per fall.
        if (player1.transform.position.y < finishPoint.transform.position.y && gameOverFlag == false)
        {
            StartCoroutine(GameOverDelay());

            gameOverFlag = true;
        }
    }

    void GameOverEvents()
    {
        // Falling platforms are reset on every fall, before the life check, so they are back in
        // place for a respawn.
        if(GameObject.Find("FallingObjects") == true)
        {
            Transform fallingObjects = GameObject.Find("FallingObjects").transform;
            for(int i = 0; i < fallingObjects.childCount; i++)
            {
                if(fallingObjects.GetChild(i).GetComponent<PlatformFall>() == true)
                {
                    fallingObjects.GetChild(i).GetComponent<PlatformFall>().ResetPlatform();
                }
            }
        }

        if (health > 1)
        {
            health--;

            // A zero safePosition means none was recorded, so the scene reloads and Awake restores
            // health to 3.
            if (player1.GetComponent<MouseController>().safePosition != Vector3.zero)
            {
                Time.timeScale = 1;
                player1.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
                gameOverFlag = false;

                BoxCollider2D[] bcol = player1.GetComponents<BoxCollider2D>();

                if (player1.GetComponent<SpriteRenderer>() != null)
                {
                    player1.GetComponent<SpriteRenderer>().sortingOrder = 500;
                }

                foreach (BoxCollider2D col in bcol)
                {
                    col.enabled = true;
                }

                CircleCollider2D[] cols = player1.GetComponents<CircleCollider2D>();

                foreach (CircleCollider2D col in cols)
                {
                    col.enabled = true;
                }

                player1.transform.position = player1.GetComponent<MouseController>().safePosition;

                player1.GetComponent<MouseController>().enabled = true;
            }

            else if (player1.GetComponent<MouseController>().safePosition == Vector3.zero)
            {
                Application.LoadLevel(Application.loadedLevel);
            }
        }
        else
        {
            // Every Canvas child except the last is hidden; time stays frozen behind the game-over
            // panel.
            for (int i = 0; i < Canvas.transform.childCount - 1; i++)
            {
                Canvas.transform.GetChild(i).gameObject.SetActive(false);
            }

            gameOverPanel.SetActive(true);
        }


    }

    IEnumerator GameOverDelay()
    {
        yield return new WaitForSeconds(0.5f);

        // Freezing time stops FixedUpdate; only the respawn branch sets timeScale back to 1.
        Time.timeScale = 0;
        GameOverEvents();
    }

}
