/*
 * A projectile driven forward at a constant speed. On its first collision or trigger contact it
 * destroys itself, bombs around the hit Block through TerroristManager and adds 5 to the score.
 * The deleted flag makes later contacts do nothing, because Destroy only takes effect at the end
 * of the frame.
 */
using UnityEngine;

public class Meteor : MonoBehaviour
{
    [SerializeField] private float speed;
    private bool deleted;
    // Start is called before the first frame update
    void Start()
    {
        deleted = false;
    }

    // Update is called once per frame
    void Update()
    {
        // Setting the velocity every frame stops gravity or impacts from slowing or turning the
        // meteor.
        GetComponent<Rigidbody>().velocity = transform.forward * speed;
    }

    private void OnCollisionEnter(Collision coll) 
    {
        Collide(coll.gameObject);
    }

    private void OnTriggerEnter(Collider coll) 
    {
        Collide(coll.gameObject);
    }

    private void Collide(GameObject hitObj) 
    {
        if (deleted) {
            return;
        }
        Destroy(this.gameObject);
        Block block = hitObj.GetComponentInParent<Block>();
        if (block != null) {
            // The blast size is 3 + difficulty / 3, capped at 6; difficulty 6 gives 5, and
            // difficulty 9 or more gives 6.
            TerroristManager.Bomb(block, Mathf.Min(3 + Overlord.difficulty / 3, 6)); 
        }

        // The score is added even when the meteor hits no Block.
        ScoreManager.AddScore(5);
        deleted = true;
    }
}
