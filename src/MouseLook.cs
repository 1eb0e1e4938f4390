/*
 * The first-person look: while active it locks the cursor, turns the player's body about its up
 * axis with "Mouse X" and tilts this camera with "Mouse Y", from straight up to straight down.
 * Overlord.Pause and Resume switch it through the static active flag; while off it frees the
 * cursor for the inventory panel.
 */
using UnityEngine;

public class MouseLook : MonoBehaviour
{
    public static bool active = true;
    [SerializeField] private Transform playerBody;
    public float sensitivity = 1f;
    private float xRotation = 0f;

    // Update is called once per frame
    void Update()
    {
        if(!active)
        {
            Cursor.lockState = CursorLockMode.None;
            return;
        }
        Cursor.lockState = CursorLockMode.Locked;
        float mouseX = Input.GetAxis("Mouse X") * sensitivity;
        float mouseY = Input.GetAxis("Mouse Y") * sensitivity;

        xRotation = Mathf.Clamp(xRotation - mouseY, -90f, 90f);
        transform.localRotation = Quaternion.Euler(xRotation, 0f, 0f);
        playerBody.Rotate(new Vector3(0f, mouseX, 0f));
    }
}
