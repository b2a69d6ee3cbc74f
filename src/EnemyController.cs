/*
 * Drives one enemy: each frame it mirrors the player's world state onto its physics and visuals,
 * steps toward the player and, in range, starts a shot or a charge. Update reads flags that
 * coroutines set and clear over time (canAttack, isStunned, movementSpeed). An attack is therefore
 * a chain: shootingAtTarget or chargeAtTarget starts ResetAttack, and a charge also runs
 * ResetSpeed. Start must run first, since it finds the Player-tagged object and caches worldSwap,
 * AIPath and Animator.
 */
using System.Collections;
using System.Collections.Generic;
using MoreMountains.Feedbacks;
using Pathfinding;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Serialization;

public class EnemyController : MonoBehaviour
{
    [SerializeField]
    private PlayerWorldSwap worldSwap;
    public GameObject target;

    // Initial Config
    [SerializeField]
    private bool movement = true;
    [SerializeField]
    private bool lookDirection = true;
    [SerializeField]
    private float MoveSpeed = 4f;
    [SerializeField]
    private float ChargeSpeed = 20f;
    [SerializeField]
    private float MaxDist = 8f;
    [SerializeField]
    private float MinDist = 1f;
    [SerializeField]
    private float attackRate = 1f;
    [SerializeField]
    private float chargeTime = .2f;
    [SerializeField]
    private float chargeAttackTime = .3f;
    [SerializeField]
    private EnemyType type;
    /// <summary>
    /// Speed for the direct forward step and for AIPath; it moves between MoveSpeed, zero and
    /// ChargeSpeed during a charge.
    /// </summary>
    private float movementSpeed;
    private SpriteRotator spriteRotator;

    [SerializeField]
    private Transform shootingPoint;
    [SerializeField]
    private GameObject projectilePrefab;
    [SerializeField]
    private float speed;
    [SerializeField]
    private float damage;
    [SerializeField]
    private MMF_Player beforeAttackFeedback;

    [SerializeField]
    private List<SpriteRenderer> visualPartsToFade;
    [SerializeField]
    private Color fadeColor;

    [SerializeField]
    private GameObject stunEffectPrefab;
    [SerializeField]
    private Transform stunEffectPosition;
    private bool isStunned = false;

    public enum EnemyType
    {
        SHOOTER,
        CHARGER
    }

    private bool targetOnRightSide = false;

    // New
    private static string ANIMATOR_MOVEMENT_BOOL = "Move";
    private static string ANIMATOR_CHARGE_TRIGGER = "Charge";
    private static string ANIMATOR_ATTACK_TRIGGER = "Attack";
    public bool canAttack = true;
    private AIPath path;
    private Animator animator;


    // Start is called before the first frame update
    void Start()
    {
        // Needs at least one object tagged Player in the scene; the first one found becomes the
        // target.
        target = GameObject.FindGameObjectsWithTag("Player")[0];
        // A spawned prefab cannot hold the scene's PlayerWorldSwap, so it is taken from the Player.
        worldSwap = target.GetComponent<PlayerWorldSwap>();
        if (gameObject.GetComponent<AIDestinationSetter>())
        {
            gameObject.GetComponent<AIDestinationSetter>().target = target.transform;
        }
        movementSpeed = MoveSpeed;
        spriteRotator = GetComponent<SpriteRotator>();
        path = GetComponent<AIPath>();
        animator = GetComponent<Animator>();
    }

    // Update is called once per frame
    void Update()
    {
        // Outside the ghost world the enemy stops pathing, tints its sprites, drops gravity and
        // velocity and makes its collider a trigger, so solid contacts and OnCollisionEnter no
        // longer occur.
        if (!worldSwap.inGhostWorld)
        {
            GetComponent<AIPath>().canMove = false;
            foreach(SpriteRenderer spriteRenderer in visualPartsToFade) {
                spriteRenderer.color = fadeColor;
            }
            Rigidbody rigidbody = GetComponent<Rigidbody>();
            rigidbody.useGravity = false;
            rigidbody.velocity = Vector3.zero;
            GetComponent<BoxCollider>().isTrigger = true;
        }
        else
        {
            // Pathing resumes only when not stunned.
            GetComponent<AIPath>().canMove = !isStunned;
            foreach (SpriteRenderer spriteRenderer in visualPartsToFade)
            {
                spriteRenderer.color = Color.white;
            }
            Rigidbody rigidbody = GetComponent<Rigidbody>();
            rigidbody.useGravity = true;
            GetComponent<BoxCollider>().isTrigger = false;
        }

        if (target)
        {
            if (lookDirection)
            {
                transform.LookAt(target.transform);
            }
            // True when the target's X is at or right of this enemy.
            targetOnRightSide = target.transform.position.x >= transform.position.x;
            if (spriteRotator) { spriteRotator.targetOnRight = targetOnRightSide; }
            if (Vector3.Distance(transform.position, target.transform.position) >= MinDist)
            {
                if (movement)
                {
                    // Steps along transform.forward, which faces the target only while
                    // lookDirection is on; this step comes on top of whatever AIPath does.
                    transform.position += transform.forward * movementSpeed * Time.deltaTime;
                }
                // Animate Movement
                if(animator != null)
                {
                    animator.SetBool(ANIMATOR_MOVEMENT_BOOL, true);
                }

                // Attacks start only in the ghost world, within MaxDist and while canAttack holds; each
                // start also launches ResetAttack, which clears canAttack for attackRate seconds.
                if (Vector3.Distance(transform.position, target.transform.position) <= MaxDist && canAttack && worldSwap.inGhostWorld)
                {
                    if (type == EnemyType.SHOOTER)
                    {
                        if(beforeAttackFeedback != null)
                        {
                            beforeAttackFeedback.PlayFeedbacks();
                        }
                        StartCoroutine(shootingAtTarget());
                        
                    }
                    else if (type == EnemyType.CHARGER)
                    {
                        if (beforeAttackFeedback != null)
                        {
                            beforeAttackFeedback.PlayFeedbacks();
                        }
                        // Charge play
                        if (animator != null)
                        {
                            animator.SetTrigger(ANIMATOR_CHARGE_TRIGGER);
                        }
                        StartCoroutine(chargeAtTarget());
                    }
                }
            }
        }
    }

    /// <summary>
    /// The stun effect is parented to this enemy and destroyed after time seconds, while resetStun
    /// clears the flag after the same delay. Overlapping stuns each start their own reset, so the
    /// first one to finish clears the flag.
    /// </summary>
    internal void stunForSeconds(float time) {
        isStunned = true;
        GameObject stunEffect = Instantiate(stunEffectPrefab, transform);
        stunEffect.transform.position = stunEffectPosition.position;
        Destroy(stunEffect, time);
        StartCoroutine(resetStun(time));
    }

    private IEnumerator resetStun(float time) {
        yield return new WaitForSeconds(time);
        isStunned = false;
    }

    IEnumerator shootingAtTarget()
    {
        // The cooldown starts before the wind-up, so Update cannot start a second shot during
        // chargeTime.
        StartCoroutine(ResetAttack());
        yield return new WaitForSeconds(chargeTime);
        if (projectilePrefab)
        {
            GameObject projectileInstance = Instantiate(projectilePrefab, null);

            projectileInstance.transform.position = shootingPoint.position;
            projectileInstance.GetComponent<Rigidbody>().velocity = shootingPoint.forward * speed;

            Projectile p = projectileInstance.GetComponent<Projectile>();
            p.damage = damage;
            // The projectile leaves shootingPoint along its forward at speed, with Player added to
            // its targetTags.
            p.targetTags.Add("Player");
        }
    }

    /// <summary>
    /// Wind-up sets both the direct step and AIPath to zero for chargeTime, then ResetSpeed bursts.
    /// With the defaults the enemy holds still for 0.2 s, runs at 20 for 0.3 s and returns to 4.
    /// The 1 s cooldown covers the whole 0.5 s.
    /// </summary>
    IEnumerator chargeAtTarget()
    {
        movementSpeed = 0;
        path.maxSpeed = 0;
        StartCoroutine(ResetAttack());
        yield return new WaitForSeconds(chargeTime);

        // Charge animation
        if (animator != null)
        {
            animator.SetTrigger(ANIMATOR_ATTACK_TRIGGER);
        }

        StartCoroutine(ResetSpeed());
    }

    IEnumerator ResetSpeed()
    {
        movementSpeed = ChargeSpeed;
        path.maxSpeed = ChargeSpeed;
        yield return new WaitForSeconds(chargeAttackTime);
        movementSpeed = MoveSpeed;
        path.maxSpeed = MoveSpeed;
    }

    IEnumerator ResetAttack()
    {
        canAttack = false;
        yield return new WaitForSeconds(attackRate);
        canAttack = true;
    }

    private void OnCollisionEnter(Collision collision)
    {
        // movementSpeed equals ChargeSpeed only inside ResetSpeed's burst, so touching the player
        // deals damage only mid-charge. The Player object needs a Health component.
        if(movementSpeed == ChargeSpeed && collision.gameObject.tag == "Player")
        {
            collision.gameObject.GetComponent<Health>().dealDamage(damage);
        }
    }

    public bool IsCharger()
    {
        return type == EnemyType.CHARGER;
    }

    public bool IsShooter()
    {
        return type == EnemyType.SHOOTER;
    }
}
