/*
 * The player's position, health and game clock, which Player converts to and from JSON.
 */
using UnityEngine;

public class PlayerData
{
    public Vector3 position;
    public int health;
    public float time;
}
