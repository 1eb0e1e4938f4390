/*
 * Each frame this picks a hotbar slot from the player's inventory using the mouse wheel and number
 * keys, shows the chosen item in the hand, and casts a 10-unit ray along this transform's forward
 * direction to mine, attack, place and interact. Left mouse either mines the hit Block into the
 * inventory or damages an Enemy, limited by a cooldown taken from the equipped item's Weapon
 * stats. Right mouse places the equipped item on the face of the hit block. The static block list
 * and the static instance let other scripts look up item prefabs by name and read the equipped
 * item, so this component's Start must run before those static calls.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class Miner : MonoBehaviour
{
    /// <summary>
    /// Shared by every caller of GetBlock; Start fills it from instanceBlocks, so lookups need a
    /// Miner that has started.
    /// </summary>
    private static List<GameObject> blocks;
    public List<GameObject> instanceBlocks;
    /// <summary>
    /// Holds an inventory item name, or the literal string "null" when the inventory is empty; the
    /// attack, place and hand-display code all test for that string.
    /// </summary>
    private string equippedItem;
    private double itemCounter;
    /// <summary>
    /// Kept as a float so wheel input can move it in fractions; it is truncated to get the slot
    /// index, and it starts at 1.
    /// </summary>
    private float equippedValue = 1f;
    [SerializeField] private GameObject equippedObjectViewer;
    private GameObject equippedObjectMeshes;
    [SerializeField] private float scrollSpeed = 2;
    [SerializeField] private LayerMask buildLayers;
    private PlayerInventory inventory;
    /// <summary>
    /// Grows every frame even while paused, so the cooldown keeps running during a pause.
    /// </summary>
    private float timeSinceLastAttack;
    /// <summary>
    /// Set from the z component of the weapon stats at each attack.
    /// </summary>
    private float cooldown;
    private static Miner instance;
    public LayerMask handLayer;

    public Rotator crosshairRotator;
    public TMP_Text interactableText;

    public void Start()
    {
        equippedItem = "";
        blocks = instanceBlocks;
        inventory = transform.root.gameObject.GetComponentInChildren<PlayerInventory>();
        instance = this;
    }

    private void awake() {
        blocks = instanceBlocks;
    }

    /// <summary>
    /// Linear search by GameObject name that returns the first match, or null when no prefab has
    /// that name.
    /// </summary>
    public static GameObject GetBlock(string name)
    {
        foreach (var b in blocks)
        {
            if (b.name == name)
            {
                return b;
            }
        }
        return null;
    }

    private void Update()
    {
        // Runs before the pause check so the crosshair stops spinning once the cooldown has
        // passed, even while paused.
        timeSinceLastAttack += Time.deltaTime;
        if(timeSinceLastAttack > cooldown) {
            crosshairRotator.rot = Vector3.zero;
        }
        if (Overlord.paused) {
            return;
        }
        
        if (inventory.GetItemCount() == 0) {
            equippedItem = "null";
        } else 
        {
            equippedValue += Input.GetAxisRaw("Mouse ScrollWheel") * scrollSpeed;
            // Wraps in both directions: with 3 items, going past 3 resets to 0 and going below 0
            // jumps to 2, so any fractional overshoot is discarded.
            if (equippedValue >= inventory.GetItemCount())
            {
                equippedValue = 0;
            }

            if (equippedValue < 0) 
            {
                equippedValue = inventory.GetItemCount() - 1;
            }

            // Keys 1 to 9 set slots 0 to 8 directly; they are applied after the wrap checks, so
            // they take effect this same frame.
            if (Input.GetKeyDown("1")) {
                equippedValue = 0;
            }

            if (Input.GetKeyDown("2")) {
                equippedValue = 1;
            }

            if (Input.GetKeyDown("3")) {
                equippedValue = 2;
            }

            if (Input.GetKeyDown("4")) {
                equippedValue = 3;
            }

            if (Input.GetKeyDown("5")) {
                equippedValue = 4;
            }

            if (Input.GetKeyDown("6")) {
                equippedValue = 5;
            }

            if (Input.GetKeyDown("7")) {
                equippedValue = 6;
            }

            if (Input.GetKeyDown("8")) {
                equippedValue = 7;
            }

            if (Input.GetKeyDown("9")) {
                equippedValue = 8;
            }

            // The float is truncated toward zero, so 1.8 selects slot 1.
            equippedItem = inventory.GetItem((int)equippedValue);
        }

        RaycastHit hit;
        // Updates the hover prompt from the same kind of ray that mining uses; the prompt shows
        // the Interactable message of the Block that was hit.
        if (Physics.Raycast(transform.position, transform.forward, out hit, 10, buildLayers, QueryTriggerInteraction.Ignore)) {
            Block target = hit.transform.gameObject.GetComponentInParent<Block>();
            if (target != null) {
                Interactable interact = target.transform.gameObject.GetComponentInChildren<Interactable>();
                if (interact != null) {
                    interactableText.text = interact.interactMessage;
                } else {
                    interactableText.text = "";
                }
            } else {
                interactableText.text = "";
            }
        } else {
            interactableText.text = "";
        }

        // Rebuilds the held mesh every frame, even when the selection has not changed.
        SwitchEquippedItem();

        if (Input.GetMouseButton(0)) 
        {
            // The weapon stats use x as the damage dealt to enemies and z as the cooldown in
            // seconds; an empty hand does 1 damage with no cooldown.
            Vector3 weapon;
            if (equippedItem == "null") {
                weapon = new Vector3(1, 0, 0);
            } else {
                weapon = GetBlock(equippedItem).GetComponent<Weapon>().GetStats();
            }
            if (timeSinceLastAttack > cooldown) {
                timeSinceLastAttack = 0;
                cooldown = weapon.z;
                crosshairRotator.transform.rotation = Quaternion.identity;
                // The crosshair's rot is set to 180 divided by the cooldown, so a cooldown of 0.5
                // gives 360 and a faster weapon gets a larger value.
                crosshairRotator.rot = new Vector3(0, 180 / weapon.z, 0);
                equippedObjectViewer.GetComponent<HeldObject>().Attack();
                if (Physics.Raycast(transform.position, transform.forward, out hit, 10, buildLayers, QueryTriggerInteraction.Ignore))
                {
                    Block block = hit.transform.gameObject.GetComponentInParent<Block>();
                    if (block != null) 
                    {
                        block.Mine();
                        // An empty alternate gives the block's own type, "none" gives nothing, and
                        // any other value gives the item with that name.
                        string alt = block.GetComponentInChildren<BlockDetails>().alternate;
                        if (alt.Length > 0) 
                        {
                            if (alt != "none")
                            {
                                inventory.AddItem(alt);
                            }
                        }
                        else
                        {
                            inventory.AddItem(block.typeName);
                        }
                    } else {
                        // Only the object that was hit is checked for an Enemy, not its parents,
                        // unlike the Block lookup above.
                        Enemy en = hit.transform.gameObject.GetComponent<Enemy>();
                        if(en != null) {
                            Debug.Log("take that!");
                            en.PlayerDamage(weapon.x);
                        }
                    }
                }
            }
        }

        // Placing fires once per click and ignores the attack cooldown.
        if(Input.GetMouseButtonDown(1) && equippedItem != "null") {
            if (Physics.Raycast(transform.position, transform.forward, out hit, 10, buildLayers, QueryTriggerInteraction.Ignore)) {
                Block block = hit.transform.gameObject.GetComponentInParent<Block>();
                if (block != null) {
                    // The surface normal selects the neighbouring cell on the face that was hit.
                    Vector3 adjacent = hit.normal;
                    Block target = block.GetAdjacent(adjacent);
                    if (target != null && target.IsCellClear()) {
                        // The item is taken from the inventory only after the target cell exists
                        // and is clear.
                        inventory.RemoveItem(equippedItem);
                        Quaternion angle = Quaternion.LookRotation(transform.position - target.transform.position);
                        // Snaps the yaw from the target toward the player to a multiple of 90: yaw
                        // 130 gives 175/90 = 1, so 90 degrees, and yaw 320 gives 365/90 = 4, so
                        // 360 degrees.
                        int realAngle = ((int)angle.eulerAngles.y + 45) / 90;
                        realAngle *= 90;
                        target.Place(equippedItem, realAngle);
                    }
                }
            }
        }

        if (Input.GetKeyDown("e")) {
            if (Physics.Raycast(transform.position, transform.forward, out hit, 10, buildLayers, QueryTriggerInteraction.Ignore))
            {
                // Searches the hit object and its children only, while the hover prompt searches
                // from the Block parent.
                Interactable foundInteractable = hit.transform.gameObject.GetComponentInChildren<Interactable>();
                if(foundInteractable != null) {
                    foundInteractable.Action.Invoke();
                }
            }
        }
    }

    /// <summary>
    /// For "null" this hides the viewer. Otherwise it destroys the previous copy, clones the item
    /// prefab's meshRoot at a quarter of its scale under the viewer, and moves every cloned
    /// transform to the "Hand" layer.
    /// </summary>
    private void SwitchEquippedItem()
    {
        if (equippedItem == "null") {
            equippedObjectViewer.gameObject.SetActive(false);
            return;
        }
        equippedObjectViewer.gameObject.SetActive(true);
        GameObject itemMeshes = GetBlock(equippedItem).GetComponentInChildren<MeshUnifier>().meshRoot;
        Destroy(equippedObjectMeshes);
        equippedObjectMeshes = Instantiate(itemMeshes, equippedObjectViewer.transform.position, equippedObjectViewer.transform.rotation);
        equippedObjectMeshes.transform.SetParent(equippedObjectViewer.transform);
        equippedObjectMeshes.transform.localScale /= 4;
        foreach (Transform t in equippedObjectMeshes.GetComponentsInChildren<Transform>()) {
            t.gameObject.layer = LayerMask.NameToLayer("Hand");
        }
    }

    /// <summary>
    /// Returns the truncated slot index, the same one passed to GetItem.
    /// </summary>
    public int GetEquippedIndex() {
        return ((int)equippedValue);
    }

    /// <summary>
    /// Reads the instance set in Start, so it needs a started Miner.
    /// </summary>
    public static string GetEquippedItemName() {
        return instance.equippedItem;
    }
}
