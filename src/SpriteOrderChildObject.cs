/*
 * Marks a child for SpriteOrderObject. Its order is added to the parent's sorting order, and the
 * flag selects a particle renderer instead of a sprite renderer.
 */
using UnityEngine;

public class SpriteOrderChildObject : MonoBehaviour
{
    public int order;
    public bool particleSystem;
}
