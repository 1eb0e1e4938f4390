/*
 * While this panel is active, the listed canvases stay hidden and the game is paused through
 * Overlord.Pause. Begin shows the canvases again, resumes the game and hides the panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadingPanel : MonoBehaviour
{
    [SerializeField] private GameObject[] rivalCanvases;
    // Start is called before the first frame update
    void Start()
    {
        foreach(GameObject g in rivalCanvases)
        {
            g.SetActive(false);
        }
        Overlord.Pause();
    }
    public void Begin()
    {
        foreach(GameObject g in rivalCanvases)
        {
            g.SetActive(true);
        }
        Overlord.Resume();
        gameObject.SetActive(false);
    }
}
