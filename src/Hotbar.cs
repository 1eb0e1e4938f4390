/*
 * Every frame this shows the equipped inventory item in the centre cell and up to two items on
 * each side of it. Positions come from the Miner's equipped index, and any slot whose index falls
 * outside the inventory is disabled. When the inventory is empty, all five images are hidden.
 */
using UnityEngine;
using UnityEngine.UI;
public class Hotbar : MonoBehaviour
{
    [SerializeField] private Image centerCell;
    [SerializeField] private Image plus1, plus2;
    [SerializeField] private Image minus1, minus2;
    [SerializeField] private GameObject player;
    private PlayerInventory inventory;
    private Miner miner;
    void Start()
    {
        // The Miner is found on a child of the player and the inventory on the player itself.
        // Update depends on both being found here.
        miner = player.GetComponentInChildren<Miner>();
        inventory = player.GetComponent<PlayerInventory>();
    }

    // Update is called once per frame
    void Update()
    {
        if(inventory.GetItemCount() > 0)
        {
            centerCell.enabled = true;
            int currentIndex = miner.GetEquippedIndex();
            string currentBlockName = inventory.GetItem(currentIndex);
            Sprite currentBlockPreview = inventory.GetBlockPreview(currentBlockName);
            centerCell.sprite = currentBlockPreview;
        }
        else
        {
            centerCell.enabled = false;
        }
        // Side slots are only worked out when at least one item exists. Otherwise the else branch
        // disables all five images.
        if(inventory.GetItemCount() > 0)
        {
            // For example, with equipped index 1 and three items: minus1 shows index 0, minus2
            // (index -1) is disabled, plus1 shows index 2, and plus2 (index 3, not below 3) is
            // disabled.
            int minusIndex1 = miner.GetEquippedIndex() - 1;
            if(minusIndex1 >= 0)
            {
                minus1.enabled = true;
                string minusInventoryBlockName1 = inventory.GetItem(minusIndex1);
                Sprite minusBlockPreview1 = inventory.GetBlockPreview(minusInventoryBlockName1);
                minus1.sprite = minusBlockPreview1;
            }
            else
            {
                minus1.enabled = false;
            }
            int minusIndex2 = miner.GetEquippedIndex() - 2;
            if(minusIndex2 >= 0)
            {
                minus2.enabled = true;
                string minusInventoryBlockName2 = inventory.GetItem(minusIndex2);
                Sprite minusBlockPreview2 = inventory.GetBlockPreview(minusInventoryBlockName2);
                minus2.sprite = minusBlockPreview2;
            }
            else
            {
                minus2.enabled = false;
            }
            int plusIndex1 = miner.GetEquippedIndex() + 1;
            if(plusIndex1 < inventory.GetItemCount())
            {
                plus1.enabled = true;
                string plusInventoryBlockName1 = inventory.GetItem(plusIndex1);
                Sprite plusBlockPreview1 = inventory.GetBlockPreview(plusInventoryBlockName1);
                plus1.sprite = plusBlockPreview1;
            }
            else
            {
                plus1.enabled = false;
            }
            int plusIndex2 = miner.GetEquippedIndex() + 2;
            if(plusIndex2 < inventory.GetItemCount())
            {
                plus2.enabled = true;
                string plusInventoryBlockName2 = inventory.GetItem(plusIndex2);
                Sprite plusBlockPreview2 = inventory.GetBlockPreview(plusInventoryBlockName2);
                plus2.sprite = plusBlockPreview2;
            }
            else
            {
                plus2.enabled = false;
            }
        }
        else
        {
            minus1.enabled = false;
            minus2.enabled = false;
            plus1.enabled = false;
            plus2.enabled = false;
            centerCell.enabled = false;
        }

    }
}
