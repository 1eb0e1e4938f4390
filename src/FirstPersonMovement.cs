/*
 * Moves the player by raw input axes relative to its facing, plus a vertical velocity that space
 * sets to jumpForce when grounded, gravity lowers, and water lifts.
 */
using UnityEngine;

public class FirstPersonMovement : MonoBehaviour
{
    public float speed;
    public float jumpForce;
    private CharacterController controller;
    public float Vvelocity;
    public float gravity;
    public bool inWater;
    void Start()
    {
        controller = GetComponent<CharacterController>();
    }

    // Update is called once per frame
    void Update()
    {
        float deltaX = Input.GetAxisRaw("Horizontal") * speed * Time.deltaTime;
        float deltaZ = Input.GetAxisRaw("Vertical") * speed * Time.deltaTime;
        controller.Move(transform.TransformDirection(deltaX, Vvelocity * Time.deltaTime, deltaZ));

        
        if(Input.GetKey("space") && controller.isGrounded){
            Vvelocity = jumpForce;
        }
        // With a negative gravity such as -20, the speed falls by 20 per second until it reaches
        // -20.
        if(Vvelocity > gravity) Vvelocity += gravity * Time.deltaTime;

        if(inWater && Vvelocity < 1){
           Vvelocity += 30 * Time.deltaTime;
        }
    }
}
