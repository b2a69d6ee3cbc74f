/*
 * Lights while at least one Ghost-tagged object is inside its trigger and writes that state to the
 * ConditionHandler on the same object, which ChallengeManager checks. Each ghost object counts
 * only once, and feedbacks play only when the torch turns on or off.
 */
using System.Collections.Generic;
using MoreMountains.Feedbacks;
using UnityEngine;

public class Torch : MonoBehaviour
{
    public bool wasLit;
    public bool lit;
    [SerializeField] private GameObject flame;
    [SerializeField] private MMF_Player litFeedback;
    [SerializeField] private MMF_Player unlitFeedback;

    private List<GameObject> ghostsInRange = new List<GameObject>();

    private void OnTriggerEnter(Collider other)
    {
        if(other.gameObject.tag == "Ghost")
        {
            if (!ghostsInRange.Contains(other.gameObject))
            {
                ghostsInRange.Add(other.gameObject);
            }
            // Counting distinct ghosts keeps the torch lit when one of two ghosts leaves.
            lit = ghostsInRange.Count > 0;
            
            if (!wasLit && lit)
            {
                litFeedback.PlayFeedbacks();
            }

            wasLit = lit;
            GetComponent<ConditionHandler>().conditionAccomplished = lit;
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if(other.gameObject.tag == "Ghost")
        {
            if (ghostsInRange.Contains(other.gameObject))
            {
                ghostsInRange.Remove(other.gameObject);
            }
            lit = ghostsInRange.Count > 0;
            
            if (wasLit && !lit)
            {
                unlitFeedback.PlayFeedbacks();
            }
            
            wasLit = lit;
            // Needs a ConditionHandler component on the same object.
            GetComponent<ConditionHandler>().conditionAccomplished = lit;
        }
    }
}
