/*
 * Moves an enemy toward the shared target while it can see it, using its own gravity, water
 * buoyancy and jetpack hops over obstacles. Touching the player deals strength damage and switches
 * to retreating. Leaving the player switches to halting, which still moves away from the target
 * until attackSpeed seconds pass and chasing resumes.
 */
using UnityEngine;

public class ChasingEnemy : Enemy
{
    public CharacterController body;
    public float speed;
    public bool inWater;
    private float Yvelocity;
    [SerializeField] private Transform feet;
    private bool jumping;
    [SerializeField] private int strength;

    [SerializeField] private float attackSpeed;
    [SerializeField] private GameObject jetPackFlames;

    [SerializeField] private Transform eyeballs;
    private float haltTimer;

    public enum State {chasing = 1, retreating = 2, halting = 3};
    private State currentState;
    void Start()
    {
        base.Start();
        body = GetComponent<CharacterController>();
        currentState = State.chasing;
    }

    // Update is called once per frame
    void Update()
    {   
        // With attackSpeed 1, chasing resumes about one second after the player leaves the
        // trigger.
        if(currentState == State.halting) haltTimer += Time.deltaTime;
        if(haltTimer > attackSpeed) {
            haltTimer = 0;
            currentState = State.chasing;
        }
        base.Update();
        //gravity and jump
        if(inWater && Yvelocity < 3){
            Yvelocity += Time.deltaTime * 10;
        }else if(!inWater && Yvelocity > -9.8f && !jumping){
            Yvelocity -= Time.deltaTime * 10;
        }
        body.Move(new Vector3(0, Yvelocity, 0) * Time.deltaTime);
        //movement
        if(CanSeeTarget(eyeballs)) Move();
        else {
            jumping = false;
            jetPackFlames.SetActive(false);
        }
    }
    private void Move(){
        Vector3 lookat = new Vector3(target.transform.position.x, transform.position.y, target.transform.position.z);
        transform.LookAt(lookat);

        Vector3 dir;
        if(currentState == State.chasing) dir = target.transform.position - transform.position;
        else dir = transform.position - target.transform.position;
        // dir is not normalized, so speed grows with distance: 4 units away with speed 2 gives 8
        // units per second.
        body.Move(new Vector3(dir.x, 0, dir.z) * speed * Time.deltaTime);
        if(ShouldJump(dir)) {
            jumping = true;
            Yvelocity = 5;
            jetPackFlames.SetActive(true);
            return;
        }
        jetPackFlames.SetActive(false);
        jumping = false;
    }
    
    private void OnTriggerEnter(Collider coll){
        Player player = coll.gameObject.GetComponent<Player>();
        if(player != null){
            player.Damage(strength);
            currentState = State.retreating;
        }
    }

    private void OnTriggerExit(Collider coll){
        Player player = coll.gameObject.GetComponent<Player>();
        if(player != null){
            haltTimer = 0;
            currentState = State.halting;
        }
    }

    /// <summary>
    /// True only when a one-unit ray from the feet along the horizontal direction hits something
    /// other than the player, nothing lies within 2 units above, and the body is grounded.
    /// </summary>
    private bool ShouldJump(Vector3 dir){
        RaycastHit hit;
        if(Physics.Raycast(feet.transform.position, new Vector3(dir.x, 0, dir.z), out hit , 1) 
        && !Physics.Raycast(transform.position, transform.up, 2) && body.isGrounded){
            if(hit.transform.gameObject.GetComponent<Player>()) return false;
            return true;
        }
        return false;
    }

}
