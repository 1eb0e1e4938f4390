/*
 * Menu-button handlers that start a game, either continuing the saved world or overwriting it with
 * the configured world type, by setting Overlord flags before loading the scene at sceneIndex. At
 * Start it hides the continue button when the saved player has zero or less health.
 */
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameStarter : MonoBehaviour
{
    [SerializeField] private int sceneIndex;
    [SerializeField] private GameObject continueButton;
    [SerializeField] private Overlord.WorldType type;

    public void LoadLoadingScene()
    {
        Overlord.OverwriteMode = false;
        SceneManager.LoadScene(sceneIndex);
    }

    public void LoadLoadingSceneAndReset()
    {
        // With OverwriteMode on, the Player, ScoreManager and Extracter loaders skip their
        // existing save files.
        Overlord.OverwriteMode = true;
        Overlord.type = type;
        SceneManager.LoadScene(sceneIndex);
    }

    public void LoadRegularScene(int buildIndex) {
        SceneManager.LoadScene(buildIndex);
    }

    private void Start() {
        if(continueButton != null) {
            string path = Application.persistentDataPath + "/PlayerData.savedata";
            // When no save file exists, the continue button keeps whatever visibility it already
            // has.
            if (!File.Exists(path)) {
                return;
            }
            string json = File.ReadAllText(path);
            PlayerData pd = JsonUtility.FromJson<PlayerData>(json);
            if (pd.health <= 0) {
                continueButton.SetActive(false);
            }
        }
    }
}
