/*
 * Adds score at sps points per second. Above 1, it adds the truncated sps once a second, so 2.7
 * gives 2 each second; at 1 or below, it adds one point every 1/sps seconds, so 0.25 gives a point
 * every 4 seconds.
 */
using UnityEngine;

public class ScorePump : MonoBehaviour
{
    [SerializeField] private double sps;
    private float delay;
    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        delay += Time.deltaTime;
        if (sps > 1)
        {
            if (delay > 1f)
            {
                delay = 0;
                ScoreManager.AddScore((int) sps);   
            }
        } else 
        {
            if (delay > (1/sps))
            {
                delay = 0;
                ScoreManager.AddScore(1);
            }
        }
    }
}
