/*
 * Shows a half-scale copy of the item's mesh and writes its live position into Overlord's drop
 * data every frame. When a Player touches it, the item goes to the inventory, the drop is marked
 * deleted and the object is destroyed.
 */
using UnityEngine;

public class DroppedItem : MonoBehaviour
{

    public string item;
    public int ID;
    void Start()
    {
        SetViewer();
    }
    // Update is called once per frame
    void Update()
    {
        // ID is used as an index into the positions list, so it must be set before the first
        // Update runs, as Overlord.Drop and ReadDrops do.
        Overlord.instance.dropData.positions[ID] = transform.position;
    }
    private void OnTriggerEnter(Collider c)
    {
        if(c.gameObject.GetComponent<Player>())
        {
            PlayerInventory.StaticAddItem(item);
            Overlord.DeleteDrop(ID);
            Destroy(gameObject);
        }
    }
    private void SetViewer()
    {
        GameObject b = Instantiate(Miner.GetBlock(item).GetComponentInChildren<MeshUnifier>().meshRoot, transform.position, transform.rotation);
        b.transform.SetParent(this.transform);
        b.transform.localScale = b.transform.localScale/2;
    }
}
