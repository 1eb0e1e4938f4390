using UnityEngine;
using TMPro;

public class LoadingText : MonoBehaviour
{
    TMP_Text text;
    // Start is called before the first frame update
    void Start()
    {
        text = GetComponent<TMP_Text>();
        Spawner.loadingText = text;
    }
}
