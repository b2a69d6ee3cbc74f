/*
 * Holds an enemy's tuning values: damage, attack distance, health and one behavior type from the
 * enum.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "EB_", menuName = "ScriptableObjects/Enemies/Enemy Behavior", order = 2)]
public class SO_Enemy_Behavior : ScriptableObject
{
    public enum EnemyBehaviorType
    {
        RANGED_AGGRESSIV,
        RANGED_DEFENSIVE,
        CHARGE_AGGRESSIVE,
        SELF_DESTROY,
        HIVE,
        ZOMBIE
    }

    public float damage;
    public float attackDistance;
    public EnemyBehaviorType type;
    public float health;    
}
