/*
 * Moves the player piece under a finger or mouse drag, reacts to collisions with tagged objects
 * (crashes, portals, keypads, checkpoints, the finish) and runs timed animations in Update. Drag
 * input runs from OnMouseDown to OnMouseDrag to stopDrag, gated by the touched, allowMove,
 * collided and playerCrashed flags, which crashes and the 0.1 s resumeCrash delay toggle. Portal
 * and finish contacts freeze the Rigidbody and hand motion to Update, which steps the shared
 * move_time through the slide, shrink, teleport and grow phases in order. Crashes go through
 * resetPlayer, which has the game controller reset time and position and re-enables movement 0.1 s
 * later.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class playerController : MonoBehaviour
{

    //mysellf
    public GameObject gameControllerObject;
    /// <summary>
    /// When true, OnMouseDrag ignores input; crashes, portals, barriers, the finish and pausePlayer
    /// set it, and OnMouseDown and resumePlayer clear it.
    /// </summary>
    public bool collided;
    public GameObject shakeController;
    public Transform targetTransform;
    public bool movePlayer;
    public Vector3 velocity = Vector3.zero;
    /// <summary>
    /// Shared 0-to-1 progress for the finish glide, warp slide, shrink and grow animations; each
    /// phase resets it to 0 before handing over, so only one phase should be active at a time.
    /// </summary>
    public float move_time;
    public float horizontalEdge;
    public float verticalEdge;
    public GameObject particleManager;
    public GameObject splatterManager;
    public Animator errorImage;

    //instance specific
    public bool warping;
    /// <summary>
    /// Together with warping, these form the warp sequence: warping blocks re-entering a portal for
    /// the whole sequence, while Update sets moveWarp, warpingStart and warpingEnd one after
    /// another.
    /// </summary>
    public bool moveWarp;
    public bool warpingStart;
    public bool warpingEnd;
    /// <summary>
    /// Position of the destination portal, copied on contact; teleporting applies only its x and y.
    /// </summary>
    public Vector3 warpTarget;
    public int lineIndex;
    public GameObject soundController;

    //touch controlls
    public bool touched;
    private Vector3 screenPoint;
    /// <summary>
    /// World-space gap between the player and the grab point, so the player keeps its offset from
    /// the finger instead of jumping to it.
    /// </summary>
    private Vector3 offset;
    public Transform thumbIndicator;
    public ParticleSystem thumbParticle;
    public GameObject fingerGuide;
    public ParticleSystem fingerGuideParticle;
    public Animator fingerGuideAnim;

    public bool gameStarted;
    public bool playerCrashed;
    /// <summary>
    /// When true, input is read from the mouse instead of touch 0.
    /// </summary>
    public bool devMode;

    //for swipe limits
    public float posLimit = 1.0f;
    public Vector3 inputPosition;
    public Vector3 playerVelocity;
    /// <summary>
    /// Cleared by stopDrag or an over-long drag step and restored by resumeCrash after 0.1 s; while
    /// it is false, OnMouseDrag doesn't move the player and OnMouseDown won't start a drag.
    /// </summary>
    public bool allowMove = true;

    //speed
    public float maxSpeed = 5f;
    public float speed = 2f;
    public float length;

    void Start()
    {
        // The player's own particle system plays only while dragging.
        GetComponent<ParticleSystem>().Stop();

        // Only one touch is reported, so GetTouch(0) tracks the single active finger.
        Input.multiTouchEnabled = false;
    }



    void Update()
    {
        if (movePlayer == true)
        {
            // Dividing by 0.5 makes progress reach 1 after half a second; at 60 fps that is about
            // 0.033 per frame, so about 30 frames.
            move_time += Time.deltaTime / 0.5f;
            if (move_time <= 1)
            {
            // Lerping from the current position with a rising t closes a growing fraction of the
            // remaining gap each frame, which gives an ease-out glide toward the target; z is left
            // unchanged.
            Vector3 pos = transform.position; pos.x = Mathf.Lerp(transform.position.x, targetTransform.position.x, move_time); transform.position = pos;

                Vector3 pos2 = transform.position; pos2.y = Mathf.Lerp(transform.position.y, targetTransform.position.y, move_time); transform.position = pos2;
            }
            else
            {
                movePlayer = false;
                move_time = 0;
                // The glide onto the finish is done, so the effect plays at the final position.
                particleManager.GetComponent<particleController>().finishParticlePlay(GetComponent<Transform>().position);
            }
        }

        // The thumb indicator follows the player every frame, including during animations.
        thumbIndicator.position = transform.position;

        // Warp phase 1 slides into the entry portal the same way the finish glide works.
        if (moveWarp == true)
        {
            move_time += Time.deltaTime / 0.5f;
            if (move_time <= 1)
            {
                Vector3 pos = transform.position; pos.x = Mathf.Lerp(transform.position.x, targetTransform.position.x, move_time); transform.position = pos;

                Vector3 pos2 = transform.position; pos2.y = Mathf.Lerp(transform.position.y, targetTransform.position.y, move_time); transform.position = pos2;
            }
            else
            {
                moveWarp = false;
                move_time = 0;
                // Hands over to the shrink phase; move_time was reset so that phase starts from 0.
                warpingStart = true;
                particleManager.GetComponent<particleController>().portalParticlePlay(targetTransform.position);
            }
        }

        // Warp phase 2 shrinks toward zero scale for 0.5 s, then teleports x and y to warpTarget
        // while keeping z, and plays the exit-portal effect.
        if (warpingStart == true)
        {
            move_time += Time.deltaTime / 0.5f;
            if (move_time <= 1)
                transform.localScale = Vector3.Lerp(transform.localScale, Vector3.zero, move_time);
            else
            {
                warpingStart = false;
                warpingEnd = true;
                soundController.GetComponent<soundManager>().playSound(9);
                {
                    Vector3 pos = transform.position; pos.x = warpTarget.x; transform.position = pos;
                }
                {
                    Vector3 pos = transform.position; pos.y = warpTarget.y; transform.position = pos;
                }
                particleManager.GetComponent<particleController>().portalParticlePlay(warpTarget);
                move_time = 0;
            }
        }

        // Warp phase 3 grows from zero to full scale, then ends the warp, shows the touch guide
        // and lets physics move the player again.
        if (warpingEnd == true)
        {
            move_time += Time.deltaTime / 0.5f;
            if (move_time <= 1)
                transform.localScale = Vector3.Lerp(Vector3.zero, Vector3.one, move_time);
            else
            {
                warping = false;
                warpingEnd = false;
                move_time = 0;
                showTouchGuide();
                unFreezePosition();
            }
        }

        // For the 0.1 s between resetPlayer and resumeCrash, the position reset repeats every
        // frame.
        if (playerCrashed == true)
            gameControllerObject.GetComponent<gameController>().resetPosition();

        // A cancelled or lifted touch ends the drag here, independently of OnMouseUp.
        if (Input.touchCount > 0)
            if (Input.GetTouch(0).phase == TouchPhase.Canceled) {
                stopDrag();
        }

        if (Input.touchCount > 0)
            if (Input.GetTouch(0).phase == TouchPhase.Ended)
            {
                stopDrag();
            }
    }

    void OnMouseDown()
    {
        // A drag starts only on a fresh press, with movement allowed, at most one touch, the level
        // not completed and no crash in progress.
        if (touched == false && allowMove == true && Input.touchCount <= 1 && gameControllerObject.GetComponent<gameController>().levelCompleted == false && playerCrashed == false)
        {
            // Keeping the player's screen depth projects the pointer onto the same plane as the
            // player.
            screenPoint = Camera.main.WorldToScreenPoint(gameObject.transform.position);
            if (devMode == true)
                offset = gameObject.transform.position - Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenPoint.z));
            else
                offset = gameObject.transform.position - Camera.main.ScreenToWorldPoint(new Vector3(Input.GetTouch(0).position.x, Input.GetTouch(0).position.y, screenPoint.z));

        // Clears any block left by a crash, barrier or pause.
        collided = false;

        touched = true;
            // The first grab of a level starts the timer; reaching the finish sets gameStarted
            // back to false.
            if (gameStarted == false)
            {
                gameStarted = true;
                gameControllerObject.GetComponent<gameController>().startTimer();
            }
        StartCoroutine(hideTouchGuide());
        thumbParticle.Play();
        GetComponent<ParticleSystem>().Play();
        }
    }

    void OnMouseUp()
    {
        stopDrag();
    }

    public void stopDrag()
    {
        // Movement stays off until resumeCrash restores it 0.1 s later, so an immediate re-grab is
        // refused.
        allowMove = false;

        touched = false;

        GetComponent<ParticleSystem>().Stop();
        thumbParticle.Clear();
        thumbParticle.Stop();
        // No guide appears while sliding into a portal; the warp shows the guide itself when it
        // ends.
        if (gameStarted == true && moveWarp == false)
        {
            showTouchGuide();
        }
        StartCoroutine(resumeCrash());
    }

    public void showTouchGuide()
    {
        fingerGuide.SetActive(true);
        fingerGuideAnim.Play("showTouch");
    }

    /// <summary>
    /// Plays the hide animation and deactivates the guide 0.3 s later so the animation has time to
    /// finish.
    /// </summary>
    public IEnumerator hideTouchGuide()
    {
        fingerGuideAnim.Play("hideTouch");
        yield return new WaitForSeconds(0.3f);
        fingerGuide.SetActive(false);
    }


    void OnMouseDrag()
    {
        
        // Dragging proceeds only while a grab is active and no crash, barrier, portal or finish
        // has blocked it.
        if (collided == false && playerCrashed == false && touched == true && gameControllerObject.GetComponent<gameController>().levelCompleted == false)
        {
            // These locals shadow the public inputPosition and playerVelocity fields, which this
            // method leaves unchanged.
            Vector3 inputPosition = new Vector3();
            if (devMode == true)
                inputPosition = new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenPoint.z);
            else
                inputPosition = new Vector3(Input.GetTouch(0).position.x, Input.GetTouch(0).position.y, screenPoint.z);

            Vector3 curPosition = Camera.main.ScreenToWorldPoint(inputPosition) + offset;
            // Viewport coordinates come from the position before this frame's move.
            Vector3 viewPos = Camera.main.WorldToViewportPoint(transform.position);
            Vector3 playerVelocity = transform.position - curPosition;

            // A per-frame step longer than posLimit on either axis disables movement until release
            // and resumeCrash; for example, a player at x 0 with the pointer target at x 1.5 gives
            // -1.5 < -1.0, so the player stays put.
            if (playerVelocity.x < -posLimit || playerVelocity.x > posLimit)
                allowMove = false;

            if (playerVelocity.y < -posLimit || playerVelocity.y > posLimit)
                allowMove = false;

            if (allowMove == true)
            {
                transform.position = curPosition;
                // Leaving the 0-1 viewport square counts as a crash.
                if (viewPos.x < 0 || viewPos.x > 1f || viewPos.y < 0 || viewPos.y > 1f)
                    resetPlayer();
            }
        }
    }


    void OnTriggerEnter(Collider col)
    {
    }

    void OnCollisionEnter (Collision col)
    {
        // Each branch tests a different tag, so at most one runs per contact. Walls cause a crash
        // only once the level is under way.
        if (col.gameObject.tag == "wall" && gameStarted == true)
        {
            GetComponent<ParticleSystem>().Stop();
            particleManager.GetComponent<particleController>().crashParticlePlay(transform.position);
            splatterManager.GetComponent<splatterController>().spawnSplatter(col.contacts[0].point, "wall");
            resetPlayer();

            gameControllerObject.GetComponent<gameController>().increaseSplatter();
            soundController.GetComponent<soundManager>().playSound(0);
        }

        // Doors cause a crash even before the first grab.
        if (col.gameObject.tag == "door")
        {
            GetComponent<ParticleSystem>().Stop();
            particleManager.GetComponent<particleController>().crashDoorParticlePlay(transform.position);
            splatterManager.GetComponent<splatterController>().spawnSplatter(col.contacts[0].point, "door");
            resetPlayer();

            gameControllerObject.GetComponent<gameController>().increaseSplatter();
            soundController.GetComponent<soundManager>().playSound(0);
        }

        if (col.gameObject.tag == "projectile" && gameStarted == true)
        {
            GetComponent<ParticleSystem>().Stop();
            particleManager.GetComponent<particleController>().crashDoorParticlePlay(transform.position);
            splatterManager.GetComponent<splatterController>().spawnSplatter(col.contacts[0].point, "bullet");
            // The bullet is reset on every hit, but the player is reset only if not already
            // crashed; the splatter is counted either way.
            col.gameObject.GetComponent<bulletController>().resetBullet();

            if (playerCrashed == false)
             resetPlayer();


            gameControllerObject.GetComponent<gameController>().increaseSplatter();
            soundController.GetComponent<soundManager>().playSound(0);
        }

        // The warping flag stops a second portal contact from restarting the sequence, collided
        // blocks dragging, and Update takes over the motion.
        if (col.gameObject.tag == "portal" && warping == false)
        {
            freezePosition();
            warping = true;
            collided = true;
            GetComponent<ParticleSystem>().Stop();
            targetTransform = col.gameObject.transform;
            // The portal's targetPortal gives the exit position used after the shrink phase.
            warpTarget = col.gameObject.GetComponent<portalController>().targetPortal.position;
            moveWarp = true;

            soundController.GetComponent<soundManager>().playSound(8);
        }

        if (col.gameObject.tag == "keypad")
        {
            col.gameObject.GetComponent<keyPadManager>().triggerDoors();
            particleManager.GetComponent<particleController>().timerParticlePlay(col.gameObject.GetComponent<Transform>().position);

            soundController.GetComponent<soundManager>().playSound(7);
        }

        if (col.gameObject.tag == "timedKeypad")
        {
            col.gameObject.GetComponent<timedKeyPadManager>().triggerDoors();
            particleManager.GetComponent<particleController>().timerParticlePlay(col.gameObject.GetComponent<Transform>().position);

            soundController.GetComponent<soundManager>().playSound(7);
        }

        if (col.gameObject.tag == "moverKeyPad")
        {
            col.gameObject.GetComponent<moverKeyPad>().startAnimation();
            soundController.GetComponent<soundManager>().playSound(7);
        }

        if (col.gameObject.tag == "finish")
        {
            // Finishing requires the current level's finishReady flag; otherwise the finish acts
            // like a wall once the level has started.
            if (gameControllerObject.GetComponent<gameController>().levelContainer[gameControllerObject.GetComponent<gameController>().currentLevel].GetComponent<levelInfo>().finishReady == true)
            {
                // Stops input and physics, then glides onto the finish through movePlayer while
                // the game controller runs completeLevel.
                collided = true;
                touched = false;
                freezePosition();
                allowMove = false;
                move_time = 0;
                GetComponent<ParticleSystem>().Stop();
                targetTransform = col.gameObject.transform;
                movePlayer = true;
                gameStarted = false;
                StartCoroutine(gameControllerObject.GetComponent<gameController>().completeLevel());
            }
            else
            {
                if (gameStarted == true)
                {
                    GetComponent<ParticleSystem>().Stop();
                    particleManager.GetComponent<particleController>().crashParticlePlay(transform.position);
                    splatterManager.GetComponent<splatterController>().spawnSplatter(col.contacts[0].point, "wall");
                    resetPlayer();

                    gameControllerObject.GetComponent<gameController>().increaseSplatter();
                    soundController.GetComponent<soundManager>().playSound(0);
                }
            }
        }

        if (col.gameObject.tag == "checkpoint")
        {
            // The checkpoint becomes the respawn point that resetPosition uses.
            gameControllerObject.GetComponent<gameController>().startPosition = col.gameObject.GetComponent<Transform>().position;
            gameControllerObject.GetComponent<gameController>().changeCheckPoint(col.gameObject.GetComponent<checkpointController>().cp_nmb);
            soundController.GetComponent<soundManager>().playSound(1);
        }

		// A barrier only blocks dragging; the next OnMouseDown clears the block.
		if (col.gameObject.tag == "barrier")
			collided = true;

    }

    void OnCollisionExit(Collision col)
    {
        // Mover keypads animate only while the player is touching them.
        if (col.gameObject.tag == "moverKeyPad")
        {
            col.gameObject.GetComponent<moverKeyPad>().stopAnimation();
        }
    }

    public void freezePosition()
    {
        // Locks every position axis and rotation so physics can't move the player while Update
        // animates it.
        GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezePositionZ;
    }

    public void unFreezePosition()
    {
        // Frees position again but keeps rotation locked.
        GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotation;
    }


    public void hideCharacter()
    {
        gameObject.SetActive(false);
    }

    public void pausePlayer()
    {
        // Blocks drag input without resetting anything; resumePlayer undoes it.
        collided = true;
        touched = false;
        allowMove = false;
    }

    public void resumePlayer()
    {
        collided = false;
        // Coroutines can't start on an inactive GameObject, hence the check; allowMove returns
        // after 0.1 s.
        if (gameObject.activeSelf == true)
            StartCoroutine(resumeCrash());
    }

    public void resetPlayer()
    {
        // Stops physical motion before the controller moves the player back.
        GetComponent<Rigidbody>().velocity = Vector3.zero;
        
        // Held for 0.1 s until resumeCrash clears it; meanwhile Update keeps calling
        // resetPosition, and grabs and drags are refused.
        playerCrashed = true;

        soundController.GetComponent<soundManager>().playSound(14);
        GetComponent<ParticleSystem>().Stop();
        GetComponent<ParticleSystem>().Clear();
        thumbParticle.Clear();
        thumbParticle.Stop();

        showTouchGuide();
        collided = true;
        touched = false;
        gameControllerObject.GetComponent<gameController>().resetTime();
        gameControllerObject.GetComponent<gameController>().resetPosition();
        particleManager.GetComponent<particleController>().finishParticlePlay(GetComponent<Transform>().position);
        shakeController.GetComponent<RandomShake>().shakeCam();
        errorImage.Play("defaultError");
        // Cancels pending Invoke calls of that method name on this component.
        CancelInvoke("addDottedLine");
        StartCoroutine(resumeCrash());
    }

    /// <summary>
    /// Ends both a crash and a drag release: after 0.1 s the player can be grabbed and moved again.
    /// </summary>
    public IEnumerator resumeCrash()
    {
        yield return new WaitForSeconds(0.1f);
        playerCrashed = false;
        allowMove = true;
    }

}
