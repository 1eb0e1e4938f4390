/*
 * Turns to face the target on each Shoot call, and fires a bullet along its facing once more than
 * reload seconds have passed since its last shot.
 */
using UnityEngine;

public class Turret : MonoBehaviour
{
    [SerializeField] private GameObject bullet;
    [SerializeField] private float reload;
    private float delay;
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        delay += Time.deltaTime;
    }
    public void Shoot(Transform target) {
        transform.LookAt(target);
        if(delay > reload){
            Instantiate(bullet, transform.position, transform.rotation);
            delay = 0;
        }
    }
}
