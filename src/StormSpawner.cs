/*
 * At night, every rate seconds, spawns the first prefab at a random point at height 50 over the
 * square from 0 to worldScale. It faces a random point at height -50 that may lie up to 2 units
 * beyond the square.
 */
using UnityEngine;

public class StormSpawner : MonoBehaviour
{
    [SerializeField] private GameObject[] thingies;
    [SerializeField] private float rate;
    private float delay = 0f;
    public float worldScale = 10;
    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        // The timer keeps running during the day, so the first spawn can happen on the first night
        // frame.
        delay = delay + Time.deltaTime;
        if(Overlord.IsNight() && delay > rate)
        {
            delay = 0;
            Vector3 startPos = new Vector3(Random.Range(0, worldScale), 50f, Random.Range(0, worldScale));
            Vector3 endPos = new Vector3(Random.Range(-2, worldScale+2), -50f, Random.Range(-2, worldScale+2));
            Instantiate(thingies[0], startPos, Quaternion.LookRotation((endPos - startPos).normalized));
        }
    }
}
