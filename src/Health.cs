/*
 * Tracks hit points for a unit, updates its optional slider and kills the unit once health reaches
 * zero. dealDamage is the entry point and calls dealDeath only while dead is false. dealDeath
 * raises unitDestroyed, which the enemy manager and the UI handler subscribe to.
 */
using MoreMountains.Feedbacks;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class Health : MonoBehaviour
{
    public int health;
    public float currentHealth;


    public Slider healthBar;

    // Effects
    [SerializeField]
    private GameObject destroyEffect;

    [SerializeField]
    private MMF_Player deathFeedback;
    [SerializeField]
    private MMF_Player getHitFeedback;

    public bool dead;

    // Start is called before the first frame update
    void Start()
    {
        currentHealth = health;
    }

    public void dealDeath()
    {
        if (destroyEffect)
        {
            GameObject destroyEffectInstance = Instantiate(destroyEffect, null);
            destroyEffectInstance.transform.position = transform.position;
            // The effect's scale is doubled and then grown by the unit's own scale; for example, a
            // 1-unit effect on a 1.5-unit body becomes 3.5.
            destroyEffectInstance.transform.localScale = destroyEffectInstance.transform.localScale * 2 + transform.localScale;
            destroyEffectInstance.transform.rotation = new Quaternion(0, 0, 0, 0);
            Destroy(destroyEffectInstance, 1);
        }
        if (deathFeedback != null)
        {
            deathFeedback.PlayFeedbacks();
        }
        // Listeners run while the object still exists.
        unitDestroyed.Invoke(this.gameObject);
        Destroy(gameObject, .01f);
        dead = true;
    }

    /// <summary>
    /// Returns True if attacked entity dies 
    /// </summary>
    public bool dealDamage(float damage)
    {
        currentHealth -= damage;
        if (healthBar)
        {
            // The slider shows the remaining fraction, so 30 of 50 gives 0.6; on overkill the
            // value goes below zero.
            healthBar.value = currentHealth / health;
        }

        if (getHitFeedback != null)
        {
            getHitFeedback.PlayFeedbacks();
        }

        if (currentHealth <= 0 && !dead)
        {
            dealDeath();
            return true;
        }
        return false;
    }

    public UnityEvent<GameObject> unitDestroyed = new UnityEvent<GameObject>();
}
