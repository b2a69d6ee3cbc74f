/*
 * Holds one flag that ChallengeManager reads every frame. Components such as Torch set it.
 */
using UnityEngine;

public class ConditionHandler : MonoBehaviour
{
    public bool conditionAccomplished;
}
