/*
 * Drives a 2D character from the arrow keys, Space, or the public Move, Stop and Jump calls. Move
 * and Stop only set the moveLeft and moveRight flags. Update turns those flags into horizontal
 * velocity, facing and the animator's speed, and FixedUpdate sets drag from them. Trigger contacts
 * report game over and damage to LevelControllerLate on "Main Camera", tint the sprite, and
 * replace pickups with prefabs loaded from Resources.
 */
using UnityEngine;
public class MouseControllerLate : MonoBehaviour {

    public float speed = 5f;
    public LayerMask ground;
    private Vector3 targetPosition;
    public Color characterColor;
    public bool lookRight = true;
    public bool onWater;
    public bool canJump;
    private Animator animator;
    public bool moveLeft;
    public bool moveRight;
    public bool gameOverFlag;
    // Use this for initialization
    void Start () {
        gameOverFlag = false;
        onWater = false;
        moveLeft = false;
        moveRight = false;
        canJump = true;
        targetPosition = transform.position;
        animator = GetComponent<Animator>();
    }

    public void ChangeCharacter()
    {
        
    }

    /// <summary>
    /// Sets one flag and clears the other, so the latest call wins. Strings other than "Right" or
    /// "Left" change nothing.
    /// </summary>
    public void Move(string direction)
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
        
    }

    /// <summary>
    /// Clears only the named flag, so Stop("Right") leaves moveLeft as it was.
    /// </summary>
    public void Stop(string direction)
    {
        Debug.Log("Up: " + direction);
        if (direction == "Right")
        {
            moveRight = false;
        }
        if (direction == "Left")
        {
            moveLeft = false;
        }
    }

    public void Jump()
    {
        // The force depends on state: 350 on water, 550 when standing still, 500 while moving. The
        // sound plays only if an "S&M" object exists.
        if (canJump)
        {
            GetComponent<Animator>().SetBool("Jump", true);
            if (onWater)
            {
                GetComponent<Rigidbody2D>().AddForce(new Vector2(0, 350));
            }else if (!moveLeft && !moveRight && canJump)
            {
                GetComponent<Rigidbody2D>().AddForce(new Vector2(0, 550));
            }else
            {
                GetComponent<Rigidbody2D>().AddForce(new Vector2(0, 500));
            }
            if (GameObject.Find("S&M") != null)
            {
                GameObject.Find("S&M").transform.GetChild(2).GetComponent<OtherSounds>().PlaySound(1);
            }
        }
    }
    
    private void FixedUpdate()
    {
        // With no direction flag set, a drag of 2 slows the body quickly. While moving, 0.1 barely
        // damps the velocity that Update sets.
        if (!moveLeft && !moveRight && canJump)
        {
            GetComponent<Rigidbody2D>().drag = 2f;
        }
        else
        {
            GetComponent<Rigidbody2D>().drag = 0.1f;
        }

        // Each step closes deltaTime of the gap to white. At a 0.02 s step, that is 2% per step,
        // so about 36% of a tint remains after one second.
        GetComponent<SpriteRenderer>().color = Color.Lerp(GetComponent<SpriteRenderer>().color, new Color(1, 1, 1, 1), Time.deltaTime);

    }
    public void SetDamageColor()
    {
        GetComponent<SpriteRenderer>().color = characterColor;
    }
    private void OnTriggerEnter2D(Collider2D other)
    {
        // Setting gameOverFlag and disabling the End collider both keep GameOver from being called
        // again.
        if (other.gameObject.tag == "End" && !gameOverFlag)
        {
                SetDamageColor();
                other.gameObject.GetComponent<BoxCollider2D>().enabled = false;
                
                GameObject.Find("Main Camera").GetComponent<LevelControllerLate>().GameOver(gameObject);
                gameOverFlag = true;
        }
        // A peg counts only while this object's MouseController is enabled. The peg animation and
        // the tint fire only if the peg is idle, but every entry applies 25 damage.
        if(other.gameObject.tag == "Peg" && gameObject.GetComponent<MouseController>().enabled)
        {
            if (other.gameObject.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Idle"))
            {
                other.gameObject.GetComponent<Animator>().SetTrigger("Anim");
                SetDamageColor();
            }
            GameObject.Find("Main Camera").GetComponent<LevelControllerLate>().setDamage(25);
        }
        if (other.gameObject.tag == "Health")
        {
            if (GameObject.Find("S&M") != null)
            {
                GameObject.Find("S&M").transform.GetChild(1).GetComponent<SoundManager>().PlaySound(2);
            }
            // Spawns the "Health" prefab where the pickup was, then destroys the pickup. Coins
            // below do the same with "Gold" and sound 0.
            var newItem = Instantiate(Resources.Load<GameObject>("Health"));
            newItem.transform.position = other.gameObject.transform.position;
            Destroy(other.gameObject);
        }
        if (other.gameObject.tag == "Coin")
        {
            if (GameObject.Find("S&M") != null)
            {
                GameObject.Find("S&M").transform.GetChild(1).GetComponent<SoundManager>().PlaySound(0);
            }   
            var newItem = Instantiate(Resources.Load<GameObject>("Gold"));
            newItem.transform.position = other.gameObject.transform.position;
            Destroy(other.gameObject);
        }

    }
    private void OnTriggerStay2D(Collider2D other)
    {
        // Matches by name rather than tag and re-tints on every physics step while the two
        // overlap, so the fade cannot finish during contact.
        if (other.gameObject.name == "Poison" && !gameOverFlag)
        {
            gameObject.GetComponent<MouseControllerLate>().SetDamageColor();
        }
    }
    // Update is called once per frame
    void Update () {
        
        // Keys only set flags through Move, and releasing a key never calls Stop. Keyboard
        // movement therefore continues until the other key or Stop changes the flags.
        if (Input.GetKey(KeyCode.RightArrow))
        {
            Move("Right");
        }
        else if (Input.GetKey(KeyCode.LeftArrow))
        {
            Move("Left");
        }

        if (Input.GetKeyDown(KeyCode.UpArrow) || Input.GetKeyDown(KeyCode.Space))
        {
            Jump();
        }
        
        // Right wins if both flags are set. The horizontal velocity is set to ±3 each frame, and
        // the vertical velocity is kept.
        if (moveRight)
        {
            GetComponent<Rigidbody2D>().velocity = new Vector2(3, GetComponent<Rigidbody2D>().velocity.y);
            if (!lookRight)
            {                
                Flip();
            }
            GetComponent<Animator>().SetFloat("speed", 2);
        }else if (moveLeft)
        {
            GetComponent<Rigidbody2D>().velocity = new Vector2(-3, GetComponent<Rigidbody2D>().velocity.y);
            if (lookRight)
            {                
                Flip();
            }            
            GetComponent<Animator>().SetFloat("speed", 2);
        }
        else
        {
            animator.SetFloat("speed", 0);
        }

    }
    /// <summary>
    /// Negates the x scale to mirror the sprite and keeps lookRight in step with it.
    /// </summary>
    public void Flip()
    {
        
        Vector3 localScale = transform.localScale;
        localScale.x *= -1;
        transform.localScale = localScale;
        lookRight = !lookRight;
    }
}
