/*
 * A serializable record of dropped items stored as two parallel lists, where the item at one index
 * belongs with the position at the same index, plus a nextID counter. Add appends to both lists so
 * they stay aligned.
 */
using UnityEngine;
[System.Serializable]
public class DropData
{
    public System.Collections.Generic.List<string> items = new System.Collections.Generic.List<string>();
    public System.Collections.Generic.List<Vector3> positions = new System.Collections.Generic.List<Vector3>();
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
