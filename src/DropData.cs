/*
 * A serializable record of dropped items stored as two parallel lists, where the item at one index
 * belongs with the position at the same index, plus a nextID counter. Add appends to both lists so
 * they stay aligned.
 */
using System.Collections.Generic;
using UnityEngine;
[System.Serializable]
public class DropData
{
    public List<string> items = new List<string>();
    public List<Vector3> positions = new List<Vector3>();
    public int nextID;

    public DropData()
    {
        items.Clear();
        positions.Clear();
        nextID = 0;
    }
    public void Add(string item, Vector3 position)
    {
        items.Add(item);
        positions.Add(position);
    }
}
