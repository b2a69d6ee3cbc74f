/*
 * Defines an enemy wave asset. It holds a flat list of spawn steps, each giving an enemy type, a
 * count and a wave number, plus the delay between waves and a spawn effect.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "EnSp_", menuName = "ScriptableObjects/Enemies/Enemy Spawner", order = 3)]
public class SO_EnemySpawner : ScriptableObject
{
    public float secondsBetweenWaves;
    public GameObject spawnEffect;
    public List<SpawnStep> steps; 

    /// <summary>
    /// Returns a new list of the steps for one wave, in asset order. The list is empty when no step
    /// carries that wave number.
    /// </summary>
    public List<SpawnStep> getSpawnSteps(int waveCount)
    {
        var waveSteps = new List<SpawnStep>();
        
        foreach (var spawnStep in steps)
        {
            if (spawnStep.wave == waveCount)
            {
                waveSteps.Add(spawnStep);
            }
        }

        return waveSteps;
    }
}

[Serializable]
public class SpawnStep
{
    public SO_Enemy_Type enemyType;
    public int count;
    public int wave;
}
