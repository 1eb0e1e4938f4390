/*
 * A component that holds only an integer, bonusStrength, set in the inspector.
 */
using UnityEngine;

public class Durable : MonoBehaviour
{
    public int bonusStrength;
}
