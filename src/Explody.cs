/*
 * On first touching the player, deals 10 damage to it and 20 to the Enemy on the same object; the
 * flag stops later touches from repeating this.
 */
using UnityEngine;

public class Explody : MonoBehaviour
{
    private bool deleted;
    void Start()
    {
        deleted = false;
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    private void OnTriggerEnter(Collider coll){
        Player player = coll.gameObject.GetComponent<Player>();
        if(player != null && !deleted){
            player.Damage(10);
            GetComponent<Enemy>().Damage(20);
            deleted = true;
        }
    }
}
