/*
 * At Start, places this GameObject and its Player component into static fields on Enemy,
 * HealthText and Overlord, so those scripts can reach the player without searching for it.
 */
using UnityEngine;

public class PlayerIdentifier : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        Enemy.target = this.gameObject;
        HealthText.player = this.GetComponent<Player>();
        Overlord.player = this.GetComponent<Player>();
    }

    // Update is called once per frame
    void Update()
    {
    }
}
