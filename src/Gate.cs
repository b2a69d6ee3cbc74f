/*
 * Passes a Player-tagged object entering the trigger on to ChallengeManager, but only while the
 * manager has the gate open.
 */
using UnityEngine;

public class Gate : MonoBehaviour
{
    [SerializeField] private ChallengeManager challengeManager;
    private void OnTriggerEnter(Collider other)
    {
        if(other.gameObject.tag == "Player" && challengeManager.gateActive)
        {
            challengeManager.CrossedGate();
        }
    }
}
