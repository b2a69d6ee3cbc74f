/*
 * Spawns copies of a prefab under a parent at a fixed interval. Each copy is placed at the
 * position CommonUtils returns for the spawn area. Spawning stops once maxSpawns is reached,
 * unless maxSpawns is 0.
 */
using UnityEngine;

public class Spawner : MonoBehaviour
{
    [SerializeField] private Transform parent;
    [SerializeField] private GameObject spawnArea;
    [SerializeField] private GameObject prefabToSpawn;
    [SerializeField] private float secondsBetweenSpawns;
    [SerializeField] private int maxSpawns; // can be set to 0 for no limit

    private float timePassed;
    private int spawns;
    
    void Start()
    {
        spawns = 0;
        timePassed = 0;
    }

    void Update()
    {
        // With maxSpawns 0 the counter never rises and spawning never ends. With 3, spawning stops
        // after the third spawn, when spawns equals the limit, and the timer stops too.
        if (maxSpawns == 0 || maxSpawns > spawns)
        {
            timePassed += Time.deltaTime;
            if (timePassed > secondsBetweenSpawns)
            {
                // Resetting to 0 drops any time beyond the interval, so the gap between spawns is
                // slightly longer than secondsBetweenSpawns.
                timePassed = 0;
                var spawnedObject = Instantiate(prefabToSpawn, parent);
                spawnedObject.transform.position = CommonUtils.getRandomPositionFromGameObjectMesh(spawnArea);
                if (maxSpawns > 0)
                {
                    spawns++;
                }
            }
        }
    }
}
