using UnityEngine;
using UnityEngine.UI;

public class InventoryCursor : MonoBehaviour
{
    public Image image;
    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        int clickedItemIndex = PlayerInventory.clickedItemIndex;
        if(clickedItemIndex == -1){
            image.enabled = false;
        }else{
            image.sprite = PlayerInventory.instance.GetBlockPreview(PlayerInventory.instance.GetItem(clickedItemIndex));
            image.enabled = true;
        }
        transform.position = Input.mousePosition+ new Vector3(25,25,25);
    }
}
