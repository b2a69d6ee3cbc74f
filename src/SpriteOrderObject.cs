/*
 * Sets the sprite or particle sorting order from world z, so objects further along z draw behind
 * nearer ones, then offsets marked children from that order. Children are collected once on start,
 * including inactive ones. Only movable objects recalculate every frame.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SpriteOrderObject : MonoBehaviour
{
    /// <summary>
    /// For example, z 2.5 with no offset gives order -250 and z 1 gives -100, so the larger z draws
    /// underneath.
    /// </summary>
    public static int ORDER_FACTOR = -100;

    [SerializeField] private bool movableObject;
    [SerializeField] private bool particleSystemObject;
    [SerializeField] private Vector3 offset;
    public List<SpriteOrderChildObject> spriteOrderChildObjects; 

    void Start()
    {
        if (GetComponent<SpriteRenderer>())
        {
            GetComponent<SpriteRenderer>().sortingOrder = (int) ((transform.position.z + offset.z) * ORDER_FACTOR);
        }
        spriteOrderChildObjects = GetComponentsInChildren<SpriteOrderChildObject>(true).ToList();
        calculateOrder();
    }

    void Update()
    {
        if (movableObject)
        {
            calculateOrder();
        }
    }

    private void calculateOrder()
    {
        // The cast truncates toward zero, so close z values can share an order: 1.234 and 1.235
        // both give -123.
        var order = (int) ((transform.position.z + offset.z) * ORDER_FACTOR);

        if (particleSystemObject)
        {
            GetComponent<ParticleSystemRenderer>().sortingOrder = order;
        }
        else if (GetComponent<SpriteRenderer>())
        {
            GetComponent<SpriteRenderer>().sortingOrder = order;
        }
        
        foreach (var childObject in spriteOrderChildObjects)
        {
            // A particle parent makes every child use its ParticleSystemRenderer, whatever the
            // child's own flag says.
            if (particleSystemObject || childObject.particleSystem)
            {
                childObject.GetComponent<ParticleSystemRenderer>().sortingOrder = order + (childObject.order);
            }
            else
            {
                childObject.GetComponent<SpriteRenderer>().sortingOrder = order + (childObject.order);
            }
        }
    }
}
