/*
 * Spawns waves of enemies and reports when a wave is emptied. SetSpawnInstructions must come
 * first, because it stores the spawn fields and the spawner asset that createNewWave reads. Each
 * enemy shows a spawn effect at once and appears after secondsBetweenWaves. It is then listed in
 * enemiesInWave and removed again through its Health's unitDestroyed event, with waveCleared
 * raised when the list empties.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UIElements;
using Vector3 = UnityEngine.Vector3;
using UnityEngine.Events;
public class EnemyManager : MonoBehaviour
{
    [SerializeField]
    private Transform enemyParent;
    public List<GameObject> enemiesInWave = new List<GameObject>();

    private List<GameObject> spawnFields = new List<GameObject>();
    private SO_EnemySpawner spawnInstructions;

    private int currentWave = 1;

    // Endless horde
    [SerializeField]
    private EnemyUiHandler enemyUiHandler;

    public UnityEvent<bool> waveCleared;

    public void SetSpawnInstructions(SO_EnemySpawner sO_EnemySpawner, List<GameObject> spawnFields, int activeWave)
    {
        this.spawnFields = spawnFields;
        spawnInstructions = sO_EnemySpawner;
        createNewWave(activeWave);
    }

    /// <summary>
    /// Returns true only when the asset has no steps for this wave. Enemies appear after a delay,
    /// so enemiesInWave is still short right after this returns.
    /// </summary>
    public bool createNewWave(int waveCount)
    {
        Debug.Log("Wave Count: " + waveCount);
        currentWave = waveCount;
        List<SpawnStep> spawnSteps = spawnInstructions.getSpawnSteps(waveCount);

        foreach (SpawnStep spawnStep in spawnSteps)
        {
            for (int i = 0; i < spawnStep.count; i++)
            {
                createEnemy(spawnStep.enemyType);
            }
        }
        return spawnSteps.Count == 0;
    }

    private void createEnemy(SO_Enemy_Type type)
    {
        Vector3 randomPosition = CommonUtils.getRandomPositionFromGameObjectMesh(getRandomSpawnField());
        Debug.Log("SPAWN POS -> " + randomPosition);

        if (spawnInstructions.spawnEffect) {
            GameObject spawnEffect = Instantiate(spawnInstructions.spawnEffect);
            // The effect lives exactly as long as the spawn delay, so it vanishes when the enemy
            // appears.
            Destroy(spawnEffect, spawnInstructions.secondsBetweenWaves);
            spawnEffect.transform.position = randomPosition;
        }
        StartCoroutine(spawnEnemyAfterSeconds(type.prefab, randomPosition));
    }

    private IEnumerator spawnEnemyAfterSeconds(GameObject enemy, Vector3 spawnPosition)
    {
        yield return new WaitForSeconds(spawnInstructions.secondsBetweenWaves);
        GameObject enemyInstance = Instantiate(enemy, enemyParent);

        if(enemyUiHandler != null)
        {
            enemyUiHandler.createEnemyUiElement(enemyInstance.transform);
        }

        enemyInstance.GetComponent<Health>().unitDestroyed.AddListener(OnUnitDestroy);

        enemyInstance.transform.position = spawnPosition;
        enemiesInWave.Add(enemyInstance);
    }

    private GameObject getRandomSpawnField()
    {
        // Integer Random.Range excludes the upper bound, so every field can be chosen; at least
        // one spawn field is needed.
        return spawnFields[Random.Range(0, spawnFields.Count)];
    }

    public void OnUnitDestroy(GameObject unitGameObject)
    {
        enemiesInWave.Remove(unitGameObject);
        Debug.Log("Enemy defeated, lasting Enemies: " + enemiesInWave.Count);
        // The wave's list, not the parent's children, counts: a dying enemy stays a child until its
        // delayed destroy, so two deaths within that delay would both still count two.
        if (enemiesInWave.Count == 0)
        {
            waveCleared.Invoke(true);
        }
    }
}
