/*
 * Every frame, rewrites this object's TMP text with the static score from ScoreManager, putting
 * the number on a second line when newLine is set.
 */
using TMPro;
using UnityEngine;

public class ScoreDisplay : MonoBehaviour
{
    private TMP_Text text;
    public bool newLine;

    // Start is called before the first frame update
    void Start()
    {
        text = GetComponent<TMP_Text>();
    }

    // Update is called once per frame
    void Update()
    {
        if (newLine) {
            text.text = "Score: \n" + ScoreManager.GetScore().ToString();
        } else {
            text.text = "Score: " + ScoreManager.GetScore().ToString();
        }
    }
}
