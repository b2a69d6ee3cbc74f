/*
 * Handles the player's two attacks from input callbacks. A hit is charged: pressing starts a timer
 * that Update advances, and releasing damages and pushes every collider within range of hitCenter
 * whose tag is listed, scaling the push by the charge, then locks attacks for refreshTime. Hits
 * work only while PlayerWorldSwap reports the ghost world. The stun is armed by touching a
 * StunItem. It damages the same targets, stuns enemies and is then used up.
 */
using System.Collections;
using System.Collections.Generic;
using MoreMountains.Feedbacks;
using UnityEngine;
using UnityEngine.InputSystem;

public class PlayerHit : MonoBehaviour
{
    public Transform hitCenter;
    public float range;
    public float damage;
    public GameObject hitEffect;
    public GameObject stunEffectPrefab;
    
    public bool canAttack;

    [SerializeField] private PlayerWorldSwap playerWorldSwap;
    [SerializeField] private float throwbackForce;
    [SerializeField] private ForceMode mode;
    public float maxReleaseTime;
    [SerializeField] private MMF_Player hitFeedback;
    [SerializeField] private MMF_Player stunFeedback;
    [SerializeField] private MMF_Player collectFeedback;
    [SerializeField] private List<string> tagsToHit;
    [SerializeField] private float refreshTime;

    private float releaseTime;
    private bool holdingHit;
    
    public bool canStun;
    [SerializeField] private GameObject stunIcon;

    void Start()
    {
        playerWorldSwap = GetComponent<PlayerWorldSwap>();
    }

    public void OnHit(InputAction.CallbackContext ctx)
    {
        // Both conditions apply to every input phase, so a press or release made outside the ghost
        // world or during the cooldown is ignored.
        if (canAttack && playerWorldSwap.inGhostWorld)
        {
            if (ctx.started)
            {
                releaseTime = 0;
                holdingHit = true;
            }

            // holdingHit makes a release count only after a press that passed the checks above.
            if (ctx.canceled && holdingHit)
            {
                holdingHit = false;
                if (hitEffect)
                {
                    var effect = Instantiate(hitEffect);
                    effect.transform.position = hitCenter.position;
                    effect.transform.up = hitCenter.forward;
                    Destroy(effect, .5f);
                }

                if (hitFeedback)
                {
                    hitFeedback.PlayFeedbacks();
                }

                // OverlapSphere returns every collider touching the sphere, so an object with
                // several colliders is hit once per collider.
                Collider[] hitColliders = Physics.OverlapSphere(hitCenter.position, range);
                foreach (var hitCollider in hitColliders)
                {
                    if(tagsToHit.Contains(hitCollider.gameObject.tag))
                    {
                        var health = hitCollider.gameObject.GetComponent<Health>();
                        if (health)
                        {
                            health.dealDamage(damage);
                        }

                        if (throwbackForce > 0)
                        {
                            var throwback = hitCollider.gameObject.transform.position - hitCenter.position;
                            throwback = throwback.normalized;
                            // The push points from the hit center to the target and scales with
                            // the hold time. For example, force 10 after a 0.5 s hold gives 5,
                            // while a quick tap pushes almost nothing. Any target with a listed
                            // tag needs a Rigidbody here.
                            hitCollider.gameObject.GetComponent<Rigidbody>().AddForce(throwback * throwbackForce * releaseTime, mode);
                        }
                    }
                }

                // The coroutine clears canAttack at once, so no new hit starts until refreshTime
                // has passed.
                StartCoroutine(RefreshCanAttack(refreshTime));
            }
        }
    }

    // Stun the next enemies
    public void OnStun(InputAction.CallbackContext ctx)
    {
        if (canStun)
        {
            var effect = Instantiate(stunEffectPrefab, null);
            effect.transform.position = transform.position;
            Destroy(effect, 1f);
            
            if (stunFeedback)
            {
                stunFeedback.PlayFeedbacks();
            }

            Collider[] hitColliders = Physics.OverlapSphere(hitCenter.position, range);
            foreach (var hitCollider in hitColliders)
            {
                if(tagsToHit.Contains(hitCollider.gameObject.tag))
                {
                    if (hitCollider.gameObject.GetComponent<EnemyController>())
                    {
                        // The stun length is fixed at five seconds, whatever else is configured.
                        hitCollider.gameObject.GetComponent<EnemyController>().stunForSeconds(5f);
                    }
                    
                    var health = hitCollider.gameObject.GetComponent<Health>();
                    if (health)
                    {
                        health.dealDamage(damage);
                    }
                }
            }
            
            // The stun is used up here and is armed again only by touching another StunItem.
            canStun = false;
            stunIcon.SetActive(canStun);
        }
    }

    /// <summary>
    /// Blocks attacks for the given number of seconds, then allows them again.
    /// </summary>
    private IEnumerator RefreshCanAttack(float time)
    {
        canAttack = false;
        yield return new WaitForSeconds(time);
        canAttack = true;
    }

    /// <summary>
    /// Touching a StunItem removes it after 0.1 s, arms the stun, shows the icon and plays the
    /// collect feedback.
    /// </summary>
    private void OnCollisionEnter(Collision other)
    {
        if (other.gameObject.tag == "StunItem")
        {
            Destroy(other.gameObject, 0.1f);
            canStun = true;
            stunIcon.SetActive(canStun);
            if (collectFeedback)
            {
                collectFeedback.PlayFeedbacks();
            }
        }
    }

    void Update()
    {
        // The check runs before adding, so releaseTime can pass maxReleaseTime by at most one
        // frame. With a 1 s maximum at 60 fps it stops near 1.017.
        if (holdingHit && releaseTime <= maxReleaseTime)
        {
            releaseTime += Time.deltaTime;
        }
    }
}
