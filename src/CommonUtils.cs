/*
 * Static helpers for choosing game objects: the nearest one to a transform or object, filtering by
 * layer, turning collider hits into a list, and picking a random point over a mesh's footprint.
 * Each method reads only its arguments. GetClosestGameObjectToTarget also prunes nulls from the
 * list it is given. The enemy spawner feeds a spawn field into the random-point helper, and the
 * player's targeting uses the nearest-object helper.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class CommonUtils : MonoBehaviour
{
    /// <summary>
    /// Compares squared distances, so no square root is taken. Null entries and currentItem are
    /// skipped, and null is returned when nothing is left. On ties the earlier element stays,
    /// because the test is strict.
    /// </summary>
    public static GameObject GetClosestObject(List<GameObject> objects, Transform fromThis, GameObject currentItem)
    {
        GameObject result = null;
        float shortestSqrDist = float.PositiveInfinity;

        Vector3 position = fromThis.position;
        foreach (GameObject go in objects)
        {
            if (go != null)
            {
                Vector3 diff = go.transform.position - position;
                float sqrDist = diff.sqrMagnitude;
                if ((sqrDist < shortestSqrDist) && (go != currentItem))
                {
                    shortestSqrDist = sqrDist;
                    result = go;
                }
            }
        }

        return result;
    }

    public static GameObject GetClosestGameObjectToTarget(List<GameObject> gameobjectList, GameObject targetGameObject)
    {
        // Removes null or destroyed entries from the caller's own list, so the list passed in is
        // changed.
        gameobjectList.RemoveAll(target => target == null);

        if (gameobjectList.Count != 0)
        {
            GameObject closest = gameobjectList[0];

            for (int i = 1; i < gameobjectList.Count; i++)
            {
                // The current pick stays on a tie; only a strictly nearer element replaces it.
                closest = Vector3.Distance(closest.transform.position, targetGameObject.transform.position) > Vector3.Distance(gameobjectList[i].transform.position, targetGameObject.transform.position) ? gameobjectList[i] : closest;
            }
            return closest;
        }
        return null;
    }

    public static bool ContainsGameObjectInLayer(List<GameObject> gameObjectList, int layer) {
        foreach (GameObject go in gameObjectList)
        {
            if(go.layer == layer) {
                return true;
            }
        }

        return false;
    }

    public static List<GameObject> GetAllGameObjectsInLayer(List<GameObject> gameObjectList, int layer) {
        List<GameObject> returnedGameObjects = new List<GameObject>();

        foreach (GameObject go in gameObjectList)
        {
            if(go.layer == layer) {
                returnedGameObjects.Add(go);
            }
        }

        return returnedGameObjects;
    }

    public static List<GameObject> ColliderArrayToGameObjectList(Collider[] colliders)
    {
        List<GameObject> result = new List<GameObject>();
        foreach (Collider col in colliders)
        {
            result.Add(col.gameObject);
        }
        return result;
    }

    public static Vector3 getRandomPositionFromGameObjectMesh(GameObject go)
    {
        MeshRenderer meshRenderer = go.GetComponent<MeshRenderer>();
        float minX = meshRenderer.bounds.min.x;
        float minZ = meshRenderer.bounds.min.z;
        float maxX = meshRenderer.bounds.max.x;
        float maxZ = meshRenderer.bounds.max.z;

        // The point lies inside the renderer's world bounds in X and Z only, and y is fixed at 1
        // whatever the mesh's own height.
        float x = Random.Range(minX, maxX);
        float y = 1;
        float z = Random.Range(minZ, maxZ);
        return new Vector3(x, y, z);
    }
}
