/*
 * Every wait seconds, heals the player by 1 if the player is within distance of this torch, using
 * the Overlord.player set by PlayerIdentifier; the defaults give 1 health every 2 seconds within 3
 * units.
 */
using UnityEngine;

public class Torch : MonoBehaviour
{
    [SerializeField] private float wait = 2, distance = 3;
    private float delay;

    // Start is called before the first frame update
    void Start()
    {
        delay = 0;
    }

    // Update is called once per frame
    void Update()
    {
        delay += Time.deltaTime;
        if (delay > wait)
        {
            delay = 0;
            if (Vector3.Distance(transform.position, Overlord.player.transform.position) <= distance) 
            {
                Overlord.player.Heal(1);
            }
        }
    }
}
