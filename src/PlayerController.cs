/*
 * Moves the player on the ground plane relative to the camera, runs a limited series of dodges and
 * keeps a lock-on target among Enemy-tagged objects. Input callbacks only write fields (movement,
 * heldMovement, aiming, target). FixedUpdate turns movement into rigidbody velocity and animator
 * flags each physics step. Dodges chain through DodgeForTime and RefreshDodge, which spend and
 * regain charges and redraw the condition bar. Start must run before the first physics step,
 * because it derives the camera-relative axes and the base speed.
 */
using System.Collections;
using System.Collections.Generic;
using MoreMountains.Feedbacks;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.Events;
using UnityEngine.UI;

public class PlayerController : MonoBehaviour
{
    [SerializeField]
    private float movementSpeed;

    [SerializeField]
    private PlayerWorldSwap playerWorldSwap;

    private Rigidbody rb;
    /// <summary>
    /// Camera-flattened axes computed once in Start; moving the camera later does not change them.
    /// </summary>
    private Vector3 forward, right;


    // Dodge
    [SerializeField]
    private float dodgeTime;
    [SerializeField]
    private float dodgeSpeed;
    [SerializeField]
    private float dodgeRefreshTime;
    [SerializeField]
    private float dodgeSeriesAmount;
    [SerializeField]
    private GameObject dodgeEffectPrefab;
    [SerializeField]
    private GameObject dodgeEffectTrailPrefab;

    [SerializeField]
    private MMF_Player dodgeFeedback;

    private Vector2 movement;
    private Vector2 heldMovement;
    private float speed;
    private bool dodging;

    private Vector3 heading;

    private bool aiming;

    [SerializeField]
    private bool toggleAimingEnabled = true;

    /// <summary>
    /// Charges left, kept as a float; it starts at dodgeSeriesAmount and drops when a dodge ends.
    /// </summary>
    private float dodgeAvailable;

    [SerializeField]
    private Slider conditionSlider;
    [SerializeField]
    private GameObject conditionObject;

    private GameObject target;

    private PlayerHit hitController;

    // Animation
    private static string ANIMATOR_BOOL_FRONT = "Front";
    private static string ANIMATOR_BOOL_BACK = "Back";
    private static string ANIMATOR_BOOL_SIDE = "Side";
    private static string ANIMATOR_BOOL_LEFT = "Left";
    private static string ANIMATOR_BOOL_RIGHT = "Right";
    private static string ANIMATOR_BOOL_RUNNING = "Running";
    [SerializeField]
    private Animator animator;

    // Start is called before the first frame update
    void Start()
    {
        dodgeAvailable = dodgeSeriesAmount;
        rb = GetComponent<Rigidbody>();
        hitController = GetComponent<PlayerHit>();
        forward = Camera.main.transform.forward;
        forward.y = 0;
        forward = Vector3.Normalize(forward);
        // Rotating the flattened camera forward by 90° about Y gives the matching right axis, so
        // stick X maps to screen right.
        right = Quaternion.Euler(new Vector3(0, 90, 0)) * forward;
        speed = movementSpeed;
        setConditionVisuals();
    }

    // FixedUpdate is called once per physics step
    void FixedUpdate()
    {
        if(animator != null)
        {
            animator.SetBool(ANIMATOR_BOOL_RUNNING, isMoving());
        }
        if (isMoving())
        {
            Vector3 rightMovement = right * speed * movement.x;
            Vector3 upMovement = forward * speed * movement.y;

            // frontAnimation
            if (animator != null)
            {
                animator.SetBool(ANIMATOR_BOOL_FRONT, (movement.y < -.2f));
            }
            // backAnimation
            if(animator != null)
            {
                animator.SetBool(ANIMATOR_BOOL_BACK, (movement.y > .2f));
            }
            // sidewaysAnimation
            if(animator != null)
            {
                animator.SetBool(ANIMATOR_BOOL_SIDE, (Mathf.Abs(movement.x) > .2f));
            }


            // Set Sprite Flip
            heading = Vector3.Normalize(rightMovement + upMovement);
            // A heading toward negative world X keeps scale 1; any other heading flips X to -1.
            transform.localScale = heading.x < 0 ? new Vector3(1, 1, 1) : new Vector3(-1, 1, 1);
            Debug.Log(heading);

            // Apply Movement
            rb.velocity = aiming ? new Vector3(0, 0, 0) : rightMovement + upMovement;

        }
        else
        {
            rb.velocity = Vector3.zero;
        }
    }

    public void OnMovement(InputAction.CallbackContext ctx)
    {
        // Input waits while dodging, so the dodge keeps the direction held when it began.
        heldMovement = ctx.ReadValue<Vector2>();
        if (!dodging)
        {
            movement = heldMovement;
        }
    }

    /// <summary>
    /// A dodge needs a charge left, no dodge running, a performed input and stick movement past the
    /// 0.1 dead zone.
    /// </summary>
    public void OnDodge(InputAction.CallbackContext ctx)
    {
        if(dodgeAvailable > 0)
        {
            if (!dodging)
            {
                // normal
                if (ctx.performed && isMoving())
                {
                    StartCoroutine(DodgeForTime(dodgeSpeed, dodgeTime));
                    if (dodgeFeedback) {
                        dodgeFeedback.PlayFeedbacks();
                    }

                    if (dodgeEffectPrefab) {
                        GameObject dodgeEffect = Instantiate(dodgeEffectPrefab, null);
                        dodgeEffect.transform.position = this.transform.position; 
                        // The effect faces along the player's forward, not the movement heading.
                        dodgeEffect.transform.LookAt(this.transform.position + this.transform.forward);
                        Destroy(dodgeEffect, .5f);
                    }
                }
            }
        }
    }

    private bool isMoving()
    {
        return Mathf.Abs(movement.x) > .1f || Mathf.Abs(movement.y) > .1f;
    }

    public void OnUse(InputAction.CallbackContext ctx)
    {
    }

    /// <summary>
    /// During the dodge, dodgeSpeed replaces the speed and OnMovement freezes movement. Afterwards
    /// the latest held input is applied, so a release made during the dodge is not lost.
    /// </summary>
    IEnumerator DodgeForTime(float speed, float time)
    {
        GameObject trail = null;
        if (dodgeEffectTrailPrefab) {
            trail = Instantiate(dodgeEffectTrailPrefab, this.transform);
        }
        this.speed = speed;
        dodging = true;
        yield return new WaitForSeconds(time);
        this.speed = movementSpeed;
        if(trail != null) {
            trail.transform.parent = null;
            Destroy(trail, .5f);
        }
        dodging = false;
        movement = heldMovement;
        StartCoroutine(RefreshDodge(dodgeRefreshTime));
    }

    /// <summary>
    /// The charge is spent only after the dodge ends and is returned after time seconds, capped at
    /// dodgeSeriesAmount. With 3 charges, two dodges in a row leave 1 until each one's own timer
    /// returns a charge.
    /// </summary>
    IEnumerator RefreshDodge(float time)
    {
        dodgeAvailable--;
        setConditionVisuals();
        yield return new WaitForSeconds(time);
        if(dodgeAvailable < dodgeSeriesAmount) {
            dodgeAvailable++;
        }
        setConditionVisuals();
    }

    private void setConditionVisuals()
    {
        if (conditionSlider)
        {
            // The bar scales on Y from the bottom: with 2 of 4 charges the ratio is 0.5, the
            // height 0.51 and the centre -0.25, so the base stays near -0.5.
            conditionSlider.value = dodgeAvailable / dodgeSeriesAmount;
            conditionObject.transform.localScale = new Vector3(1.01f, dodgeAvailable / dodgeSeriesAmount + .01f, 1.01f);
            conditionObject.transform.localPosition = new Vector3(0, -.5f + (dodgeAvailable / dodgeSeriesAmount / 2), 0);
        }
    }

    public void OnAim(InputAction.CallbackContext ctx)
    {
        if(ctx.performed)
        {
            aiming = true;
        }

        if (ctx.canceled)
        {
            aiming = false;
        }
    }

    /// <summary>
    /// Each callback re-picks the nearest Enemy-tagged object, or null when there are none.
    /// </summary>
    public void OnTargetToggle(InputAction.CallbackContext ctx)
    {
       target = getNextTarget();
    }

    public void OnTargetChange(InputAction.CallbackContext ctx)
    {
        if(target)
        {
            changeTargetToEnemyInDirection(ctx.ReadValue<Vector2>());
        }
    }

    private GameObject getNextTarget()
    {
        return CommonUtils.GetClosestGameObjectToTarget(getAllGameObjectsWithTag("Enemy"), this.gameObject);
    }

    private void changeTargetToEnemyInDirection(Vector2 aimVector)
    {
        if(target)
        {
            GameObject pastTarget = target;
            Vector3 currentDirection = (target.transform.position - this.gameObject.transform.position).normalized;
            foreach (GameObject enemy in getAllGameObjectsWithTag("Enemy"))
            {
                Vector3 comingDirection = (enemy.transform.position - this.gameObject.transform.position).normalized;
                // Picks the enemy whose direction from the player best matches the aim input, laid
                // on the ground like movement, measured by summed X and Z difference.
                if (isCloserDirection(right * aimVector.x + forward * aimVector.y, currentDirection, comingDirection))
                {
                    currentDirection = comingDirection;
                    target = enemy;
                }
            }
        }
    }

    /// <summary>
    /// Scores by the summed absolute X and Z gaps, and only a strictly smaller score wins. Aim
    /// (1,0,0) scores 2 against old (0,0,1) and 1 against new (0.7,0,0.7), so the new one wins.
    /// </summary>
    private bool isCloserDirection(Vector3 targetDirection, Vector3 old, Vector3 newer)
    {
        float oldCheck = Mathf.Abs(targetDirection.x - old.x) + Mathf.Abs(targetDirection.z - old.z);
        float newCheck = Mathf.Abs(targetDirection.x - newer.x) + Mathf.Abs(targetDirection.z - newer.z);
        return newCheck < oldCheck;
    }

    private List<GameObject> getAllGameObjectsWithTag(string tag)
    {
        return new List<GameObject>(GameObject.FindGameObjectsWithTag(tag));
    }
}
