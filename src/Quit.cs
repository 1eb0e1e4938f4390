/*
 * A button handler that closes the application; Application.Quit has no effect inside the editor.
 */
using UnityEngine;

public class Quit : MonoBehaviour
{
    public void QuitGame() 
    {
        Application.Quit();
    }
}
