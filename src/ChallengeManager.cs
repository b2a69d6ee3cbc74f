/*
 * Runs one timed challenge. A timer counts up while the run is active. Each frame the flags of all
 * listed conditions decide whether the exit gate is open: it opens with a feedback when every
 * condition holds and closes again when any one fails. A gate crossing, reported through
 * CrossedGate, stops the timer, passes the time to the highscore asset and shows the result box.
 */
using System;
using System.Collections.Generic;
using MoreMountains.Feedbacks;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ChallengeManager : MonoBehaviour
{
   public bool gameRunning;
   public float timePassed;
   public bool gateActive;
   
   [SerializeField] private GameObject resultBox;
   [SerializeField] private GameObject newHighscore;
   [SerializeField] private Button returnToMenuButton;
   [SerializeField] private TMP_Text resultHeaderText;
   [SerializeField] private TMP_Text resultTimeText;
   [SerializeField] private GameObject gate;
   [SerializeField] private MMF_Player gateActivatedFeedback;
   [SerializeField] private MMF_Player gateDeactivatedFeedback;

   [SerializeField] private SO_Highscore highscoreObject;
   
   [SerializeField] private List<ConditionHandler> conditions;
   private List<bool> conditionValues;

   public void Start()
   {
      timePassed = 0;
      gameRunning = true;
      resultBox.SetActive(false);
      newHighscore.SetActive(false);
   }
   
   private void Update()
   {
      if (gameRunning)
      {
         timePassed += Time.deltaTime;
      }

      // The list is rebuilt every frame so it mirrors the current flags. With an empty condition
      // list nothing is false, so the gate opens on the first frame.
      conditionValues = new List<bool>();
      
      foreach (var condition in conditions)
      {
         conditionValues.Add(condition.conditionAccomplished);
      }
      
      // Testing gateActive in both branches makes the feedbacks play only when the state changes,
      // not on every frame.
      if (gateActive && conditionValues.Contains(false))
      {
         gateDeactivatedFeedback.PlayFeedbacks();
         gateActive = false;
         gate.SetActive(false);
      } else if (!gateActive && !conditionValues.Contains(false))
      {
         gateActive = true;
         gateActivatedFeedback.PlayFeedbacks();
         gate.SetActive(true);
      }
   }

   public void CrossedGate()
   {
      resultBox.SetActive(true);
      gameRunning = false;
      
      // SetHighscore stores the time if it beats the saved best and returns whether it did, which
      // shows or hides the badge.
      newHighscore.SetActive(highscoreObject.SetHighscore(timePassed));

      resultHeaderText.text = "WON";
      // Shows minutes and seconds, e.g. 83.4 s becomes "01:23". The colon must be escaped to
      // appear in a TimeSpan custom format.
      resultTimeText.text = TimeSpan.FromSeconds(timePassed).ToString("mm\\:ss");
      returnToMenuButton.Select();
   }

   public void BackToMenu()
   {
      SceneManager.LoadScene(0);
   }
}
