/*
 * An enemy that holds a height above whatever lies below it and flies straight at the target while
 * it can see it, capped at speed units per second.
 */
using UnityEngine;

public class HoveringEnemy : Enemy
{
    private CharacterController body;
    [SerializeField] private float floatDist;
    [SerializeField] private float speed = 5f;

    // Start is called before the first frame update
    void Start()
    {
        base.Start();
        body = GetComponent<CharacterController>();
    }

    // Update is called once per frame
    void Update()
    {
        base.Update();

        // The vertical speed works out to floatDist minus the measured height: at height 3 with
        // floatDist 2 it sinks 1 unit per second. GetHeight returns -1 when nothing is below,
        // which skips the move.
        float hov = (transform.position.y - GetHeight()) + floatDist;

        if(GetHeight() > 0){
            body.Move((hov - transform.position.y) * transform.up * Time.deltaTime);
        }
        
        if(CanSeeTarget(transform)){
            Vector3 dir = target.transform.position - transform.position;
            if(dir.magnitude > speed){
                dir = dir.normalized * speed;
            }
            body.Move(dir * Time.deltaTime);
        }
    }
    private float GetHeight(){
        RaycastHit hit;
        if(Physics.Raycast(transform.position, transform.up * -1, out hit, Mathf.Infinity, Physics.DefaultRaycastLayers, QueryTriggerInteraction.Collide)){
            return hit.distance;
        }
        return -1;
    }
}
