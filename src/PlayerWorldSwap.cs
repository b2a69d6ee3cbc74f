/*
 * Switches the player between the human and ghost worlds. Each swap flips inGhostWorld and plays
 * the matching feedback. It then activates the new side's form and world objects, deactivates the
 * other side's, and sets the skybox. A cooldown coroutine blocks further swaps for resetTime
 * seconds. PlayerHit reads inGhostWorld to decide whether hits are allowed.
 */
using System.Collections;
using MoreMountains.Feedbacks;
using UnityEngine;

public class PlayerWorldSwap : MonoBehaviour
{
    public bool inGhostWorld;
    /// <summary>
    /// Starts true so the first swap is never blocked.
    /// </summary>
    private bool canSwap = true;
    [SerializeField] private float resetTime;

    [SerializeField] private GameObject ghostForm;
    [SerializeField] private GameObject humanForm;
    [SerializeField] private MMF_Player swapToGhostWorldFeedback;
    [SerializeField] private MMF_Player swapToHumanWorldFeedback;

    [SerializeField] private GameObject ghostWorld;
    [SerializeField] private GameObject humanWorld;

    [SerializeField] private Material skyBoxHumanWorld;
    [SerializeField] private Material skyBoxGhostWorld;
    
    public void SwapWorlds()
    {
        if (canSwap)
        {
            // The swap itself happens at once; the coroutine only blocks later calls until
            // resetTime has passed.
            StartCoroutine(RefreshSwap(resetTime));
            inGhostWorld = !inGhostWorld;
            if (inGhostWorld)
            {
                swapToGhostWorldFeedback.PlayFeedbacks();
            }
            else
            {
                swapToHumanWorldFeedback.PlayFeedbacks();
            }

            ghostForm.SetActive(inGhostWorld);
            humanForm.SetActive(!inGhostWorld);

            ghostWorld.SetActive(inGhostWorld);
            humanWorld.SetActive(!inGhostWorld);

            RenderSettings.skybox = (inGhostWorld ? skyBoxGhostWorld : skyBoxHumanWorld);
        }
    }

    private IEnumerator RefreshSwap(float time)
    {
        canSwap = false;
        yield return new WaitForSeconds(time);
        canSwap = true;
    }
}
