/*
 * Links an enemy's name and prefab to its behavior asset.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "ET_", menuName = "ScriptableObjects/Enemies/Enemy Type", order = 1)]
public class SO_Enemy_Type : ScriptableObject
{
    public string enemyName;
    public GameObject prefab;
    public SO_Enemy_Behavior enemy_Behavior;
}
