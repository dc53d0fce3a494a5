/*
 * Runs a flying level from "Canvas". It tracks lives and gems, refreshes the gem bar and life
 * icons every physics step, and watches for "Player1" dropping below "FinishPoint". setDamage
 * leads to GameOver, which disables Adamopter control, turns off the player's colliders and throws
 * it upward. Any drop below the finish point then waits 0.5 s, freezes time, and either respawns
 * at the Adamopter safePosition for a life, reloads the level, or shows gameOverPanel. Music on
 * child 3 of "S&M" fades in during play and is silenced on pause or game over.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class LevelControllerAir : MonoBehaviour {

    public GameObject player1, gameOverPanel;

    public bool gameOverFlag;

    public float timeIndex;

    /// <summary>
    /// Fill image of "GemBGFill", looked up in Awake, so that object must exist at load.
    /// </summary>
    private Image gemCountImage;

    public GameObject Canvas;

    public int health;
    /// <summary>
    /// gem is the displayed value that eases toward targetGem, the actual count.
    /// </summary>
    public float gem, targetGem;

    [Header("Panels")]
    public GameObject pausePanel;

    public GameObject winPanel;

    void Awake()
    {
        health = 3;
        
        gemCountImage = GameObject.Find("GemBGFill").GetComponent<Image>();

        player1 = GameObject.Find("Player1");
        // Starting the target at the inspector gem value keeps the bar from animating at load.
        targetGem = gem;
    }

    public void EarnGem()
    {
        // The float count is truncated for the test; every 20th gem adds a life, spawns the heart
        // effect and restarts the count at 0, e.g. gem 19 plus one gives health + 1 and an
        // emptying bar.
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
        // The bar is full at 15 while a life comes at 20; Image clamps fillAmount to 1, so it
        // stays full for 15 to 19.
        gemCountImage.fillAmount = gem / 15f;

        GameObject healthIcon = GameObject.Find("HealthIcon");

        // Child 0 is skipped; child i shows while health is at least i, e.g. health 2 shows
        // children 1 and 2.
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
        // Pause state is read from Time.timeScale, so after GameOverDelay freezes time the next
        // call resumes.
        if (Time.timeScale == 0)
        {
            Time.timeScale = 1;
            pausePanel.SetActive(false);
        }
        else
        {
            // FixedUpdate does not run while timeScale is 0, so the music stays silent until play
            // resumes.
            if (GameObject.Find("S&M") != null)
            {
                GameObject.Find("S&M").transform.GetChild(3).GetComponent<AudioSource>().volume = 0;
            }
            pausePanel.SetActive(true);

            Time.timeScale = 0;
        }
    }

    public void Back()
    {
        Application.LoadLevel("Main Menu");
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

    /// <summary>
    /// The damage value is not read; any call sends the player into GameOver.
    /// </summary>
    public void setDamage(int damage)
    {
        GameOver(player1);

        if (GameObject.Find("S&M") != null)
        {
            GameObject.Find("S&M").transform.GetChild(3).GetComponent<AudioSource>().volume = 0;
        }
    }

    public void GameOver(GameObject currentPlayer)
    {
        if (GameObject.Find("S&M") != null)
        {
            GameObject.Find("S&M").transform.GetChild(3).GetComponent<AudioSource>().volume = 0;
            GameObject.Find("S&M").transform.GetChild(2).GetComponent<OtherSounds>().PlaySound(1);
        }
        


        // With Adamopter disabled, the isActiveAndEnabled check in FixedUpdate keeps the music at
        // 0.
        player1.GetComponent<Adamopter>().enabled = false;



        BoxCollider2D[] bcol = currentPlayer.GetComponents<BoxCollider2D>();

        if (currentPlayer.GetComponent<SpriteRenderer>() != null)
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

        // With colliders off and gravity 2, the 300 upward force lifts the player briefly before
        // it falls below FinishPoint, which starts the delayed game over.
        currentPlayer.GetComponent<Rigidbody2D>().gravityScale = 2;

        currentPlayer.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
        currentPlayer.GetComponent<Rigidbody2D>().AddForce(new Vector2(0f, 300f));

        Debug.Log("GameOver");
    }

    public void FixedUpdate()
    {
        Debug.Log(gameOverFlag);

        if (GameObject.Find("S&M") != null)
        {

            if (!gameOverFlag)
            {
                
                // Music eases toward full volume by Time.deltaTime per step while no game over is
                // pending.
                GameObject.Find("S&M").transform.GetChild(3).GetComponent<AudioSource>().volume = Mathf.Lerp(GameObject.Find("S&M").transform.GetChild(3).GetComponent<AudioSource>().volume, 1, Time.deltaTime);
            }
            else
            {
                GameObject.Find("S&M").transform.GetChild(3).GetComponent<AudioSource>().volume = 0;
            }
        }

        

        if (!GameObject.Find("Player1").GetComponent<Adamopter>().isActiveAndEnabled && GameObject.Find("S&M") != null)
        {
            GameObject.Find("S&M").transform.GetChild(3).GetComponent<AudioSource>().volume = 0;
        }

        SetUI();

        GameObject finishPoint = GameObject.Find("FinishPoint");

        // gameOverFlag makes a fall register once; GameOverEvents clears it on respawn.
        if (player1.transform.position.y < finishPoint.transform.position.y && gameOverFlag == false)
        {
            StartCoroutine(GameOverDelay());

            gameOverFlag = true;
        }
    }

    void GameOverEvents()
    {
        // More than one life allows a respawn; on the last life the game-over panel is shown.
        if (health > 1)
        {
            health--;

            // A zero safePosition means none was recorded, so the level reloads; Awake then
            // restores health to 3.
            if (player1.GetComponent<Adamopter>().safePosition != Vector3.zero)
            {
                // GameOverDelay froze time, so respawning must restart it.
                Time.timeScale = 1;
                // Gravity returns to 0, undoing the value set in GameOver.
                player1.GetComponent<Rigidbody2D>().gravityScale = 0;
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

                player1.transform.position = player1.GetComponent<Adamopter>().safePosition;

                player1.GetComponent<Adamopter>().enabled = true;
            }

            else if (player1.GetComponent<Adamopter>().safePosition == Vector3.zero)
            {
                Application.LoadLevel(Application.loadedLevel);
            }
        }
        else
        {
            // Every Canvas child except the last is hidden before the panel shows; timeScale stays
            // 0.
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

        // WaitForSeconds uses scaled time, so a pause stretches the 0.5 s; only the respawn branch
        // sets timeScale back to 1.
        Time.timeScale = 0;
        GameOverEvents();
    }

}
