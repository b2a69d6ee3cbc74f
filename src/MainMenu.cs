/*
 * Drives the main menu. On start it focuses the first button and adds one row per highscore asset
 * under highscoreParent. Its public methods load scenes by build index, with index 0 being the
 * menu itself, or quit the application.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MainMenu : MonoBehaviour
{
    [SerializeField] private Transform highscoreParent;
    [SerializeField] private GameObject highscorePrefab;
    [SerializeField] private List<SO_Highscore> highscores;
    [SerializeField] private Button firstButton;
    
    void Start()
    {
        firstButton.Select();
        foreach (var highscore in highscores)
        {
            var highscoreInstance = Instantiate(highscorePrefab, highscoreParent);
            // Each prefab instance needs children named exactly "Levelname" and "Time" that carry
            // TMP_Text, because Find looks them up by name.
            highscoreInstance.transform.Find("Levelname").gameObject.GetComponent<TMP_Text>().text = highscore.levelName;
            highscoreInstance.transform.Find("Time").gameObject.GetComponent<TMP_Text>().text = highscore.GetHighscoreAsTime();
        }
    }

    public void Quit()
    {
        Application.Quit();
    }

    public void LoadLevel(int i)
    {
        SceneManager.LoadScene(i);
    }

    public void LoadMainMenuScene()
    {
        SceneManager.LoadScene(0);
    }
}
