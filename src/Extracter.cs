/*
 * A placed machine that drops a copy of a chosen item above itself at a fixed interval, set from
 * that item's BlockDetails value, and grows an indicator bar to show progress toward the next
 * drop. Its state is saved as JSON under a key built from its position; it is loaded in Start
 * before the display is built and then registered with SaveManager. When disabled, the machine
 * stops saving, and it deletes its file when it was deactivated (removed) rather than destroyed
 * with its scene, so a machine that was removed leaves no data behind.
 */
using System.IO;
using UnityEngine;

public class Extracter : MonoBehaviour
{
    private GameObject generating;
    public string itemGenerating;
    public float delay;
    public float spawnTime;
    [SerializeField] private GameObject indicator;
    private Vector3 indicatorPosition;
    private float indicatorY;
    private string keyCode;
    private string dataPath;
    private ExtracterData data;
    [SerializeField] private GameObject dispLoc;
    private GameObject dispMesh;

    void Start()
    {
        data = new ExtracterData();
        delay = 0;
        // "empty" marks an idle machine; Update skips it and UpdateDisp finds no prefab for it.
        itemGenerating = "empty";
        indicatorPosition = indicator.transform.position;
        indicatorY = indicator.transform.localScale.y;
        // The key is built from the truncated coordinates joined by underscores, so position
        // (1.7, 5.2, -3.9) gives EXTR_1_5_-3.
        keyCode = "EXTR_" + ((int)(transform.position.x)).ToString() + "_" + ((int)(transform.position.y)).ToString() + "_" + ((int)(transform.position.z)).ToString();
        Directory.CreateDirectory(Overlord.saveDirectory + "/Extracters");
        Load();
        UpdateDisp();
        SaveManager.Register(Save);
    }

    // Update is called once per frame
    void Update()
    {
        if (itemGenerating != "empty") {
            delay += Time.deltaTime;
            // Drops one item every spawnTime seconds and adds 1 to the score for each drop.
            if(delay > spawnTime) {
                delay = 0;
                Overlord.Drop(itemGenerating, transform.position + new Vector3(0, 1, 0));
                ScoreManager.AddScore(1);
            }
            // The bar's height is the full height times the fraction of time elapsed, so a delay
            // of 2 with a spawnTime of 8 gives a quarter height. The next line moves the bar along
            // its up axis so its bottom edge stays where the full-height bar's bottom was.
            indicator.transform.localScale = new Vector3(indicator.transform.localScale.x, indicatorY * (delay / spawnTime), indicator.transform.localScale.z);
            indicator.transform.position = indicatorPosition + indicator.transform.up * ((-indicatorY / 2f) + (indicator.transform.localScale.y / 2f));
        }
    }

    /// <summary>
    /// Takes the player's equipped item; spawnTime is the item's value times 10, so a value of 3
    /// gives a drop every 30 seconds, and delay is not reset.
    /// </summary>
    public void SetItem()
    {
        itemGenerating = Miner.GetEquippedItemName();
        generating = Miner.GetBlock(itemGenerating);
        spawnTime = generating.GetComponentInChildren<BlockDetails>().value * 10;
        UpdateDisp();
    }

    private void Load() {
        dataPath = Overlord.saveDirectory + "/Extracters/" + keyCode;
        // In overwrite mode the file is ignored and the defaults from Start stay in place.
        if (File.Exists(dataPath) && !Overlord.OverwriteMode) {
            string json = File.ReadAllText(dataPath);
            data = JsonUtility.FromJson<ExtracterData>(json);
            itemGenerating = data.itemGenerating;
            delay = data.delay;
            spawnTime = data.spawnTime;
        }
    }

    private void Save()
    {
        data.itemGenerating = itemGenerating;
        data.delay = delay;
        data.spawnTime = spawnTime;
        string json = JsonUtility.ToJson(data);
        File.WriteAllText(dataPath, json);
    }

    private void UpdateDisp()
    {
        GameObject itemGen = Miner.GetBlock(itemGenerating);
        // An "empty" or unknown name leaves any previous display mesh in place.
        if (itemGen == null)
        {
            return;
        }
        GameObject itemMeshes = itemGen.GetComponentInChildren<MeshUnifier>().meshRoot;
        Destroy(dispMesh);
        // The display is a fifth-scale clone with no rotation, parented to dispLoc.
        dispMesh = Instantiate(itemMeshes, dispLoc.transform.position, Quaternion.identity);
        dispMesh.transform.localScale /= 5;
        dispMesh.transform.SetParent(dispLoc.transform);
    }

    void OnDisable()
    {
        SaveManager.Withdraw(Save);
        // A removed machine is deactivated, while one destroyed with its scene is still active
        // here, so only a removed machine's file is deleted.
        if (File.Exists(dataPath) && !gameObject.activeInHierarchy) {
            File.Delete(dataPath);
        }
    }
}
