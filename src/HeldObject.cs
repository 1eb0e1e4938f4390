using UnityEngine;

public class HeldObject : MonoBehaviour
{
    private Animator animator;
    
    void Start()
    {
        animator = GetComponent<Animator>();
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void Attack(){
        animator.SetTrigger("attack");
    }

}
