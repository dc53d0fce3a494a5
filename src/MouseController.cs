/*
 * Drives the player character. Each frame it caps vertical speed, collects gems and keys and opens
 * gates within a circle around child 1, sets the push animation near a box, checks ground and rope
 * overlaps, and applies keyboard or Move/Stop/Jump input to the Rigidbody2D. On a rope the
 * character is parented to the rope, gravity is off, and left/right moves it along its local up
 * axis. A typewriter message box shows entries of messageTexts in turn and sets isLocked, which
 * suspends ground, rope and movement handling until cleared. A repeating check stores the last
 * grounded position in safePosition.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;

public class MouseController : MonoBehaviour
{

    #region PublicVars
    public LayerMask ground;
    public LayerMask rope;
    public float speed = 5f;
    #endregion

    #region PrivateVars
    private Vector3 targetPosition;
    /// <summary>
    /// Facing direction; Flip toggles it, and movement calls Flip only when the input direction
    /// disagrees with it.
    /// </summary>
    private bool lookRight = true;
    private bool onWater = false;
    private bool onRope = false;
    /// <summary>
    /// While true, rope detection is skipped so a jump off a rope is not caught by the same rope at
    /// once; ropeDelay clears it after 0.5 seconds.
    /// </summary>
    private bool ropeFlag = false;
    private Transform targetRope;
    /// <summary>
    /// Set true on ground or rope and false in the air or after a jump; Jump does nothing while it
    /// is false.
    /// </summary>
    private bool canJump = false;
    public Animator animator;
    private bool moveLeft = false;
    private bool moveRight = false;
    /// <summary>
    /// Gravity scale read in Start and restored whenever the character is off a rope, since hanging
    /// sets it to 0.
    /// </summary>
    private float firstGravity;
    /// <summary>
    /// Horizontal speed that ramps towards 4 while a direction is held and resets to 1 when neither
    /// is.
    /// </summary>
    public float movementSpeed;

    public GameObject messageBox;
    /// <summary>
    /// Each entry may carry markers that are stripped before display: '*' chains straight into the
    /// next message, '_' unlocks the character after showing, and text after '/' names an object
    /// that is sent "Message".
    /// </summary>
    public string[] messageTexts;
    public bool isLocked;
    /// <summary>
    /// Advances by one per message shown and stops at the last entry, which is then repeated on
    /// every later call.
    /// </summary>
    private int messageIndex;

    /// <summary>
    /// Last position where the character stood still on ground away from any Finisher or object
    /// named "H".
    /// </summary>
    public Vector3 safePosition;

    public bool hasKey = false;
    public bool hasKey2 = false;

    public GoogleAnalyticsV3 googleAnalytics;

    #endregion

    #region MonoBehaviour

    void Start()
    {
        // Expects an object named "GAv3" with a GoogleAnalyticsV3 component; the current scene
        // name is logged as a screen view.
        googleAnalytics = GameObject.Find("GAv3").GetComponent<GoogleAnalyticsV3>();
        googleAnalytics.LogScreen(Application.loadedLevelName);
        hasKey2 = false;
        hasKey = false;
        // CheckSafePosition first runs after 2 seconds and then every second; it is invoked by
        // name, so this string must match the method name.
        InvokeRepeating("CheckSafePosition", 2f, 1f);
        firstGravity = GetComponent<Rigidbody2D>().gravityScale;
        onWater = false;
        onRope = false;
        moveLeft = false;
        moveRight = false;
        canJump = true;
        targetPosition = transform.position;
        // The children are used by index: 0 holds the Animator, 1 is the pickup and rope probe
        // point, 2 is the ground probe point.
        animator = transform.GetChild(0).gameObject.GetComponent<Animator>();
    }

    public void ChangeCharacter()
    {

    }

    public void SetDamageColor()
    {
        GetComponent<SpriteRenderer>().color = Color.red;
    }

    /// <summary>
    /// Receiver for SendMessage("Message") from CloseMessageBox, so one object's message can start
    /// another's.
    /// </summary>
    public void Message()
    {
        StartCoroutine(SetMessageBox());
    }

    public void Lock()
    {
        isLocked = true;
    }
    public void OpenLock()
    {
        isLocked = false;
    }

    /// <summary>
    /// Example: entry "Hi_/Door*" sets isLoop and removes '*', sets openLock and removes '_', takes
    /// target "Door", and shows "Hi". Markers count anywhere in the string; only the text before
    /// the first '/' is shown.
    /// </summary>
    IEnumerator SetMessageBox()
    {
        // The lock is lifted here only when the entry has '_'; otherwise it stays on until
        // OpenLock is called.
        isLocked = true;
        messageBox.SetActive(true);
        messageBox.transform.GetChild(0).GetComponent<Text>().text = string.Empty;
        string currentMessage = messageTexts[messageIndex];
        bool isLoop = false;
        for (int i = 0; i < currentMessage.Length; i++)
        {
            if (currentMessage.Substring(i, 1) == "*")
            {
                isLoop = true;
                break;
            }
        }
        currentMessage = currentMessage.Replace("*", string.Empty);
        bool openLock = false;
        for (int i = 0; i < currentMessage.Length; i++)
        {
            if (currentMessage.Substring(i, 1) == "_")
            {
                openLock = true;
                break;
            }
        }
        currentMessage = currentMessage.Replace("_", string.Empty);
        bool sendMessage = false;
        for (int i = 0; i < currentMessage.Length; i++)
        {
            if (currentMessage.Substring(i, 1) == "/")
            {
                sendMessage = true;
                break;
            }
        }
        string target = string.Empty;
        if (sendMessage)
        {
            target = currentMessage.Split('/')[1];
        }
        currentMessage = currentMessage.Split('/')[0];
        // The index moves on before typing starts, so a chained '*' message continues with the
        // next entry.
        if (messageIndex < messageTexts.Length - 1)
        {
            messageIndex++;
        }
        // One character every 0.05 seconds, then a 1.5 second hold; a 20-character message stays
        // up for about 2.5 seconds.
        for (int i = 0; i < currentMessage.Length; i++)
        {
            messageBox.transform.GetChild(0).GetComponent<Text>().text += currentMessage.Substring(i, 1);
            yield return new WaitForSeconds(0.05f);
        }
        yield return new WaitForSeconds(1.5f);
        if (openLock)
        {
            OpenLock();
        }
        CloseMessageBox(isLoop, target);

        Debug.Log("Finish");
    }

    /// <summary>
    /// A looping message starts the next one without hiding the box; otherwise the target, if any,
    /// is messaged and the box is hidden.
    /// </summary>
    void CloseMessageBox(bool isLoop, string target = "")
    {
        if (isLoop)
        {
            StartCoroutine(SetMessageBox());
        }
        else
        {
            if (target != string.Empty)
            {
                // Find returns null for an unknown or inactive name, and the call on it then
                // throws before the box is hidden.
                GameObject.Find(target).SendMessage("Message");
            }
            messageBox.SetActive(false);
        }
    }

    /// <summary>
    /// Records a position only when ground lies within 0.2 of child 2, nothing within radius 1 has
    /// a Finisher or is named "H", and vertical velocity is exactly zero.
    /// </summary>
    void CheckSafePosition()
    {
        Collider2D groundCollider = Physics2D.OverlapCircle(transform.GetChild(2).transform.position, 0.2f, ground);
        bool finisherFlag = false;
        Collider2D[] colls = Physics2D.OverlapCircleAll(transform.GetChild(2).transform.position, 1f);
        for (int i = 0; i < colls.Length; i++)
        {
            if (colls[i].gameObject.GetComponent<Finisher>() != null || colls[i].gameObject.name == "H")
            {
                finisherFlag = true;
                break;
            }
        }
        if (groundCollider != null && !finisherFlag)
        {
            if (GetComponent<Rigidbody2D>().velocity.y == 0)
            {
                safePosition = transform.position;
            }
        }
    }

    void OnCollisionStay2D(Collision2D other)
    {
        if (other.gameObject.tag == "Block")
        {
            if (!moveLeft)
            {
                if (moveRight)
                {
                }
            }
        }
    }

    /// <summary>
    /// Touching a trigger tagged "End" hands this object to LevelController.GameOver on the main
    /// camera.
    /// </summary>
    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.tag == "End")
        {
            GameObject.Find("Main Camera").GetComponent<LevelController>().GameOver(this.gameObject);
        }
    }

    /// <summary>
    /// Sets one direction and clears the other, so the latest call wins; other strings are ignored.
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
    /// Clears only the named direction, so releasing Left while moving right keeps the right
    /// movement.
    /// </summary>
    public void Stop(string direction)
    {
        if (direction == "Right")
        {
            moveRight = false;
        }
        if (direction == "Left")
        {
            moveLeft = false;
        }
    }

    /// <summary>
    /// Jump force is 300 in water and 800 otherwise, applied as a single AddForce.
    /// </summary>
    public void Jump()
    {
        if (canJump)
        {
            animator.SetBool("onAir", true);
            canJump = false;
            if (onWater)
            {
                GetComponent<Rigidbody2D>().AddForce(new Vector2(0f, 300f));
            }
            else
            {
                GetComponent<Rigidbody2D>().AddForce(new Vector2(0f, 800f));
                if (GameObject.Find("S&M") != null)
                {
                    // Plays only when an object named "S&M" exists; its child 2 holds the
                    // OtherSounds used for jump, key and gate sounds.
                    GameObject.Find("S&M").transform.GetChild(2).GetComponent<OtherSounds>().PlaySound(0);
                }
                // Leaving a rope by jumping blocks rope detection briefly so the next frames
                // unparent the character and restore gravity.
                if (onRope)
                {
                    ropeFlag = true;
                    StartCoroutine(ropeDelay());
                }
            }
        }
    }

    IEnumerator ropeDelay()
    {
        yield return new WaitForSeconds(0.5f);
        ropeFlag = false;
    }

    /// <summary>
    /// Editor outlines of the probe circles around children 1 and 2 and the point 0.2 above child
    /// 1.
    /// </summary>
    void OnDrawGizmos()
    {
        Gizmos.color = Color.blue;
        Gizmos.DrawWireSphere(transform.GetChild(1).transform.position, 0.25f);
        Gizmos.color = Color.yellow;
        Gizmos.DrawWireSphere(transform.GetChild(2).transform.position, 0.33f);
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(transform.GetChild(1).transform.position + new Vector3(0f, 0.2f, 0f), 0.4f);
    }

    void Update()
    {
        // Clamps vertical velocity to the range -30.5 to 20.5; a fall at -40 becomes -30.5.
        GetComponent<Rigidbody2D>().velocity = new Vector2(GetComponent<Rigidbody2D>().velocity.x, Mathf.Clamp(GetComponent<Rigidbody2D>().velocity.y, -30.5f, 20.5f));

        Debug.Log("Play");
        // Pickup circle of radius 0.35 around child 1, checked on all layers.
        Collider2D[] colls = Physics2D.OverlapCircleAll(transform.GetChild(1).transform.position, 0.35f);

        for (int i = 0; i < colls.Length; i++)
        {
            Debug.Log(colls[i].gameObject.name);
            if (colls[i] != null && colls[i].tag == "Gem")
            {
                // A gem credits LevelControllerLate on Canvas, animates GemIcon, spawns the
                // DiamondEffect prefab from Resources at the gem and destroys it.
                GameObject.Find("Canvas").GetComponent<LevelControllerLate>().EarnGem();
                GameObject.Find("GemIcon").GetComponent<Animator>().SetTrigger("Anim");
                Transform diamondTemp = Instantiate(Resources.Load<Transform>("DiamondEffect"));
                diamondTemp.transform.position = colls[i].transform.position;
                if (GameObject.Find("S&M") != null)
                {
                    GameObject.Find("S&M").transform.GetChild(1).GetComponent<SoundManager>().PlaySound(1);
                }
                Destroy(colls[i].gameObject);
            }
            else if (colls[i] != null && colls[i].tag == "Key")
            {
                if (GameObject.Find("S&M") != null)
                {
                    GameObject.Find("S&M").transform.GetChild(2).GetComponent<OtherSounds>().PlaySound(2);
                }
                // A key named "Key2" sets hasKey2; any other key sets hasKey. Both are flags, so a
                // second key of the same kind adds nothing.
                if (colls[i].gameObject.name == "Key2")
                {
                    hasKey2 = true;
                }
                else
                {
                    hasKey = true;
                }
                Destroy(colls[i].gameObject);
            }
            else if (colls[i] != null && colls[i].tag == "Gate")
            {
                // "Gate2" needs hasKey2 and every other gate needs hasKey; opening consumes the
                // key and sets destroyFlag on the gate's GateFadeOut, so a gate still overlapping
                // on later frames finds no key.
                if (colls[i].gameObject.name == "Gate2")
                {
                    if (hasKey2)
                    {
                        if (GameObject.Find("S&M") != null)
                        {
                            GameObject.Find("S&M").transform.GetChild(2).GetComponent<OtherSounds>().PlaySound(3);
                        }
                        hasKey2 = false;
                        colls[i].gameObject.GetComponent<GateFadeOut>().destroyFlag = true;
                    }
                }
                else
                {
                    if (hasKey)
                    {
                        hasKey = false;
                        colls[i].gameObject.GetComponent<GateFadeOut>().destroyFlag = true;
                        if (GameObject.Find("S&M") != null)
                        {
                            GameObject.Find("S&M").transform.GetChild(2).GetComponent<OtherSounds>().PlaySound(4);
                        }
                    }
                }
            }
        }

        // Pushing shows only when a ground-layer object named "Box" is within 0.6 and both the
        // character and the box move horizontally faster than 0.15.
        Collider2D pushCollider = Physics2D.OverlapCircle(transform.GetChild(1).transform.position + new Vector3(0f, 0.2f, 0f), 0.6f, ground);

        if (pushCollider != null && pushCollider.transform.gameObject.name == "Box")
        {
            Debug.Log("Muz");
            if (Mathf.Abs(GetComponent<Rigidbody2D>().velocity.x) > 0.15f)
            {
                if (Mathf.Abs(pushCollider.transform.gameObject.GetComponent<Rigidbody2D>().velocity.x) > 0.15f)
                {
                    animator.SetBool("push", true);
                }
                else
                {
                    animator.SetBool("push", false);
                }
            }
            else
            {
                animator.SetBool("push", false);
            }
        }
        else
        {
            animator.SetBool("push", false);
        }

        // Key releases are read even while locked, so a key let go during a message does not leave
        // movement stuck on.
        if (Input.GetKeyUp(KeyCode.RightArrow))
        {
            Stop("Right");
        }
        if (Input.GetKeyUp(KeyCode.LeftArrow))
        {
            Stop("Left");
        }

        if (!isLocked)
        {

            Collider2D ropeCollider = null;
            if (!ropeFlag)
            {
                ropeCollider = Physics2D.OverlapCircle(transform.GetChild(1).transform.position, 0.25f, rope);
            }
            Collider2D groundCollider = Physics2D.OverlapCircle(transform.GetChild(2).transform.position, 0.33f, ground);


            // On the landing frame, when canJump was still false, horizontal velocity is zeroed.
            if (groundCollider != null)
            {
                if (!canJump)
                {
                    GetComponent<Rigidbody2D>().velocity = new Vector2(0f, GetComponent<Rigidbody2D>().velocity.y);
                }
                canJump = true;
                animator.SetBool("onAir", false);
            }
            else
            {
                animator.SetBool("onAir", true);
                canJump = false;
            }



            // A rope counts only if its object has a DistanceJoint2D. On first contact the
            // character is snapped to a fixed local position, the rope takes the character's
            // horizontal velocity and the character's velocity is zeroed.
            if (ropeCollider != null)
            {
                if (ropeCollider.gameObject.GetComponent<DistanceJoint2D>() != null)
                {

                    transform.SetParent(ropeCollider.gameObject.transform);
                    if (!onRope)
                    {
                        transform.localPosition = new Vector3(11.71f, -0.15f, 0f);
                        transform.parent.GetComponent<Rigidbody2D>().velocity = new Vector2(transform.GetComponent<Rigidbody2D>().velocity.x, 0f);
                        GetComponent<Rigidbody2D>().velocity = new Vector2(0f, 0f);
                    }
                    canJump = true;
                    onRope = true;
                }
                else
                {
                    onRope = false;
                }
            }
            else
            {
                onRope = false;
            }


            if (onRope)
            {
                // While hanging, the body sleeps with zero gravity; once off the rope it is
                // unparented and firstGravity restored.
                GetComponent<Rigidbody2D>().Sleep();
                GetComponent<Rigidbody2D>().gravityScale = 0f;
            }
            else
            {
                if (transform.parent != null)
                {
                    transform.SetParent(null);
                }
                GetComponent<Rigidbody2D>().gravityScale = firstGravity;
            }


            if (Input.GetKeyDown(KeyCode.S))
            {
            }

            // Right wins when both arrows are held; Move is called every frame the key is down.
            if (Input.GetKey(KeyCode.RightArrow))
            {
                Move("Right");
            }
            else if (Input.GetKey(KeyCode.LeftArrow))
            {
                Move("Left");
            }
            else
            {
            }
            if (Input.GetKeyDown(KeyCode.Space))
            {
                Jump();
            }
            if (Input.GetKeyDown(KeyCode.M))
            {
                StartCoroutine(SetMessageBox());
            }

            // On a rope, right moves 2 units per second along local up and left moves the same
            // distance down. Off a rope the speed ramps from 1 to 4 at 15 per second, reaching 4
            // after 0.2 seconds.
            if (moveRight)
            {
                if (onRope)
                {
                    transform.Translate(Vector3.up * Time.deltaTime * 2f);
                }
                else
                {
                    movementSpeed = Mathf.MoveTowards(movementSpeed, 4f, Time.deltaTime * 15f);
                    GetComponent<Rigidbody2D>().velocity = new Vector2(movementSpeed, GetComponent<Rigidbody2D>().velocity.y);
                }
                if (!lookRight)
                {
                    Flip();
                }
                animator.SetFloat("speed", 1f);
            }
            else if (moveLeft)
            {
                if (onRope)
                {
                    transform.Translate(Vector3.up * -Time.deltaTime * 2f);
                }
                else
                {
                    movementSpeed = Mathf.MoveTowards(movementSpeed, 4f, Time.deltaTime * 15f);
                    GetComponent<Rigidbody2D>().velocity = new Vector2(-movementSpeed, GetComponent<Rigidbody2D>().velocity.y);
                }
                if (lookRight)
                {
                    Flip();
                }
                animator.SetFloat("speed", 1.5f);
            }
            else
            {
                // The reset to 1 makes every new press start the ramp from 1.
                movementSpeed = 1f;
                animator.SetFloat("speed", 0f);
            }

            if (onRope)
            {
                // Each frame the local position is eased back towards the anchor used on attach,
                // pulling movement along the rope back towards that point.
                transform.localPosition = Vector3.Lerp(transform.localPosition, new Vector3(11.71f, -0.15f, 0f), Time.deltaTime * 2f);
            }
        }
    }

    /// <summary>
    /// Mirrors the character by negating its x scale and negates the x scale of the message box's
    /// parent as well.
    /// </summary>
    public void Flip()
    {
        Vector3 theScale = transform.localScale;
        theScale.x *= -1;
        transform.localScale = theScale;

        lookRight = !lookRight;

        Vector3 messageBoxScale = messageBox.transform.parent.localScale;
        messageBoxScale.x *= -1;
        messageBox.transform.parent.localScale = messageBoxScale;
    }

    #endregion

}
