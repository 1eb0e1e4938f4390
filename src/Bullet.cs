/*
 * Pushes a projectile along its facing at a fixed speed, and on its first trigger contact with a
 * player or a block it deals one damage to the player and destroys itself.
 */
using UnityEngine;

public class Bullet : MonoBehaviour
{
    [SerializeField] private float speed;
    private Rigidbody rb;
    private bool deleted;

    void Start()
    {
        rb = GetComponent<Rigidbody>();
        deleted = false;
    }

    // Update is called once per frame
    void Update()
    {
        rb.velocity = transform.forward * speed;
    }
    private void OnTriggerEnter(Collider coll){
        // Destroy takes effect only at frame end, so this flag stops a second trigger in the same
        // frame from hitting again.
        if(deleted) return;
        Player player = coll.GetComponentInChildren<Player>();
        if(player != null){
            player.Damage(1);
            Destroy(gameObject);
            deleted = true;
        }
        if(coll.gameObject.GetComponent<BlockDetails>()){
            Destroy(gameObject);
            deleted = true;
        }
    }
}
