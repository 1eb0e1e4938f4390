using UnityEngine;

public class SaveCaptain : MonoBehaviour
{
    public static int count = 0;
    private static double pace = 1;
    private static double delay = 0;
    // Start is called before the first frame update
    void Start()
    {
        count = 0;
    }

    // Update is called once per frame
    void Update()
    {
        delay += Time.deltaTime;
        if(delay > pace)
        {
            delay = 0;
            count += 1;
        }
    }
}
