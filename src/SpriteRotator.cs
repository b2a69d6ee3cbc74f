/*
 * Sets a fixed 15-degree tilt about x every frame and mirrors the object horizontally whenever
 * targetOnRight changes. If no renderers are assigned in the inspector, it fills the renderer list
 * from its children.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SpriteRotator : MonoBehaviour
{
    internal bool targetOnRight;
    private bool lastTargetSideRight;

    [SerializeField] private List<SpriteRenderer> spriteRendererInChilds;
    
    void Start()
    {
        if (spriteRendererInChilds == null || spriteRendererInChilds.Count == 0)
        {
            spriteRendererInChilds = GetComponentsInChildren<SpriteRenderer>(true).ToList();
        }
    }

    void Update()
    {
        Vector3 newRotation = new Vector3(15f, 0f, 0f);
        transform.rotation = Quaternion.Euler(newRotation);

        if (lastTargetSideRight != targetOnRight)
        {
            // Negating x flips the object on each change, so two changes restore it. The y and z
            // scales are set to 1 each time.
            transform.localScale = new Vector3(transform.localScale.x * -1, 1, 1);
        }

        lastTargetSideRight = targetOnRight;
    }
}
