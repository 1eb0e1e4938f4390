using UnityEngine;

public class Weapon : MonoBehaviour
{
    public float damage = 1.0f;

    public float knockback;

    public float hitDelay = 0.5f;

    // turns stats into a vector for easier computation
    public Vector3 GetStats()
    {
        return new Vector3(damage, knockback, hitDelay);
    }
}
