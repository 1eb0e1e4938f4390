/*
 * Holds the run's score in a static field so any script can add to it. At Start it reads the score
 * from a plain-text integer file and registers Save with SaveManager.
 */
using System.IO;
using UnityEngine;

public class ScoreManager : MonoBehaviour
{
    private static int score;
    private static string savePath;
    // Start is called before the first frame update
    void Start()
    {
        savePath = Overlord.saveDirectory + "/score_data";
        // The score falls back to 0 in overwrite mode, when the file is missing, or when its text
        // does not parse; for example, "abc" fails TryParse.
        if (!Overlord.OverwriteMode && File.Exists(savePath) && int.TryParse(File.ReadAllText(savePath), out int sc)) 
        {
            score = sc;
        } else 
        {
            score = 0;
        }

        SaveManager.Register(Save);
    }   

    // Update is called once per frame
    void Update()
    {
    }

    public static void AddScore(int number) 
    {
        score += number;
    }

    public static int GetScore()
    {
        return score;
    }

    private static void Save()
    {
        string scorestring = score.ToString();
        File.WriteAllText(savePath, scorestring);
    }
}
