using UnityEngine;
using TMPro;

public class FPStracker : MonoBehaviour
{
    TMP_Text text;
    float totalFPS;
    float timer;
    int cnt;
    // Start is called before the first frame update
    void Start()
    {
        text = GetComponent<TMP_Text>();
    }

    // Update is called once per frame
    void Update()
    {
        timer = timer + Time.deltaTime;
        if(timer > 1)
        {
            totalFPS = totalFPS + 1/Time.deltaTime;
            cnt ++;
            text.text = "FPS: " + (int)(1/Time.deltaTime) + "\n Average FPS: " + (int)(totalFPS/cnt);
            timer = 0;
        }
    }
}
