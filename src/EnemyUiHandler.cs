/*
 * Keeps one health-bar slider per spawned unit floating above that unit on screen.
 * createEnemyUiElement registers the unit, spawns the bar under the canvas and hands it to the
 * unit's Health. LateUpdate moves every bar after the frame's movement, and the unit's
 * unitDestroyed event removes both the bar and the entry.
 */
using System.Collections.Generic;
using System.Data.Common;
using UnityEngine;
using UnityEngine.UI;

public class EnemyUiHandler : MonoBehaviour
{
    [HideInInspector]
    public List<GameObject> units = new List<GameObject>();
    private Dictionary<GameObject, GameObject> healthBarDic = new Dictionary<GameObject, GameObject>();
    [SerializeField]
    private GameObject healthBarPrefab;
    [SerializeField]
    private float uiOffset;
    [SerializeField]
    private float cameraDistanceFactor;
    [SerializeField]
    private Transform canvas;

    public void createEnemyUiElement(Transform unit)
    {
        units.Add(unit.gameObject);
        Health healthScript = unit.gameObject.GetComponent<Health>();
        healthScript.unitDestroyed.AddListener(OnUnitDestroy);

        // Create healthbar
        GameObject newHealthBar = Instantiate(healthBarPrefab, canvas);
        healthScript.healthBar = newHealthBar.GetComponent<Slider>();
    }

    private void LateUpdate()
    {
        foreach(GameObject unit in units)
        {
            setUiPositionForGameObject(unit.gameObject, unit.GetComponent<Health>().healthBar.gameObject);
        }
    }

    public void OnUnitDestroy(GameObject unitGameObject)
    {
        Debug.Log("Unit destroyed");
        if (units.Contains(unitGameObject))
        {
            Destroy(unitGameObject.GetComponent<Health>().healthBar.gameObject);
            units.Remove(unitGameObject);
        }
    }

    private void setUiPositionForGameObject(GameObject target, GameObject ui)
    {
        Vector3 screenPos = Camera.main.WorldToScreenPoint(target.transform.position);
        // The lift is a share of the screen height. With height 1080, uiOffset 5 and
        // cameraDistanceFactor 20, the factor is 0.8 and the bar sits 1080 × 5 × 0.8 × 0.01 = 43.2
        // pixels above the unit.
        Vector3 position = new Vector3(screenPos.x, screenPos.y + 
            (Screen.currentResolution.height * uiOffset * getCameraDistanceFactor() * 0.01f), screenPos.z);
        ui.transform.position = position;
    }

    private float getCameraDistanceFactor()
    {
        return 1 - 0.01f * cameraDistanceFactor;
    }
}
