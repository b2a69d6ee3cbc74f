using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shot by EnemyController. Deals damage to the first object it touches whose tag is in
/// targetTags, then is destroyed; other contacts leave it flying.
/// </summary>
public class Projectile : MonoBehaviour
{
    public float damage;
    public List<string> targetTags = new List<string>();

    private void OnTriggerEnter(Collider other)
    {
        if (targetTags.Contains(other.gameObject.tag))
        {
            var health = other.gameObject.GetComponent<Health>();
            if (health)
            {
                health.dealDamage(damage);
            }
            Destroy(gameObject);
        }
    }
}
