using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class ResourceUser : MonoBehaviour
{
    [SerializeField] private List<string> accepted;
    [SerializeField] private MonoBehaviour[] toDo;
    [SerializeField] private GameObject[] indicators;
    [SerializeField] private GameObject[] show;
    private int maxItems;
    private List<string> stored;
    [SerializeField] private float useRate;
    private float delay;
    private string savePath;
    private string keyCode;

    // Start is called before the first frame update
    void Start()
    {
        savePath = Overlord.saveDirectory + "/ResourceUsers";
        keyCode = "RES_USE" + ((int)(transform.position.x)).ToString() + "_" + ((int)(transform.position.y)).ToString() + "_" + ((int)(transform.position.z)).ToString();
        Directory.CreateDirectory(savePath);
        savePath = savePath + "/" + keyCode;
        Load();
        // The capacity is set after Load and equals the number of indicator objects.
        maxItems = indicators.Length;
        Refresh();
        SaveManager.Register(Save);
    }

    // Update is called once per frame
    void Update()
    {
        // Time only builds up while items are stored, and it resets after each use; with useRate
        // 5, three items are used up in about 15 seconds.
        if (stored.Count > 0) {
            delay += Time.deltaTime;
            if (delay > useRate) {
                delay = 0;
                stored.RemoveAt(0);
                Refresh();
            }
        }
    }

    public void AddTo() {
        string equipped = Miner.GetEquippedItemName();
        // The item is refused when its type is not accepted or the machine is full; otherwise one
        // unit leaves the player's inventory.
        if (accepted.Contains(equipped) && stored.Count < maxItems) {
            stored.Add(equipped);
            PlayerInventory.StaticRemoveItem(equipped);
            Refresh();
        }
    }

    /// <summary>
    /// Called after every change to stored, so the indicators, visible objects and enabled
    /// behaviours always match the item count.
    /// </summary>
    private void Refresh() 
    {
        for (int i = 0; i < indicators.Length; i++) {
            if (i < stored.Count) {
                indicators[i].SetActive(true);
            } else {
                indicators[i].SetActive(false);
            }
        }

        foreach (GameObject s in show) {
            s.SetActive(stored.Count > 0);
        }

        foreach (MonoBehaviour d in toDo) {
            d.enabled = stored.Count > 0;
        }
    }

    void Save() 
    {
        // Serializes the live stored list together with the current delay.
        ResourceUserData data = new ResourceUserData() {stored = stored, delay = delay};
        string json = JsonUtility.ToJson(data);
        File.WriteAllText(savePath, json);
    }

    void Load() 
    {
        if (File.Exists(savePath)) {
            string json = File.ReadAllText(savePath);
            ResourceUserData data = JsonUtility.FromJson<ResourceUserData>(json);
            delay = data.delay;
            stored = data.stored;
            return;
        }
        // With no save file, the machine starts empty with zero delay.
        delay = 0f;
        stored = new List<string>();
    }

    void OnDisable()
    {
        SaveManager.Withdraw(Save);
        if (File.Exists(savePath) && !gameObject.activeInHierarchy) {
            File.Delete(savePath);
        }
    }
}

/// <summary>
/// The JSON layout that ResourceUser saves and loads.
/// </summary>
[System.Serializable]
internal class ResourceUserData
{
    public List<string> stored;
    public float delay;
}
