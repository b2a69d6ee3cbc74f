/*
 * Keeps one level's best time in PlayerPrefs under the level name. A lower time is better, and 0
 * means no time has been recorded yet.
 */
using System;
using UnityEngine;

[CreateAssetMenu(fileName = "HS_", menuName = "ScriptableObjects/Highscore", order = 1)]
public class SO_Highscore : ScriptableObject
{
    public string levelName;

    // Returns wether a new highscore was set
    public bool SetHighscore(float score)
    {
        // GetFloat returns 0 for a key that was never saved, which is why 0 can stand for "no
        // run".
        var highscore = PlayerPrefs.GetFloat(levelName);

        // 0 means no run so far
        if (highscore == 0 || score < highscore)
        {
            PlayerPrefs.SetFloat(levelName, score);
            return true;
        }

        return false;
    }

    public string GetHighscoreAsTime()
    {
        var highscore = PlayerPrefs.GetFloat(levelName);

        if (highscore == 0)
        {
            return "-";
        }
        // "mm" is only the minutes part of the TimeSpan, so 3700 s shows as "01:40".
        return TimeSpan.FromSeconds(highscore).ToString("mm\\:ss");
    }
}
