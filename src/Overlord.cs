/*
 * Singleton that holds world state: the day/night cycle driven by the sun's rotation, the list of
 * dropped items and the game settings. Awake loads drops and settings as JSON from the persistent
 * data path. Save writes both back; it is registered with SaveManager and is also called after
 * every Drop. It counts as night while the sun's x angle is above 180. Each transition into night
 * shortens the day, lengthens the night and raises difficulty. Pause and Resume switch the time
 * scale and MouseLook together.
 */
using System.IO;
using UnityEngine;

public class Overlord : MonoBehaviour, PeriodicSaver
{
    [Header("Day/Night Cycle")]
    public float secondsPerDay;
    public float secondsPerNight;
    public float minSecondsPerDay;
    public Light sun;
    private bool isNight;
    public static Overlord instance;
    public static bool paused = false;
    public int saveCount {get; set;}

    [SerializeField] public GameObject dropPrefab;
    private string DropSavePath;
    public static bool OverwriteMode = false;
    public DropData dropData;

    private string infoSavePath;

    public static string saveDirectory;

    [Header("Other")]
    
    public static int difficulty = -1;
    public static Player player;
    public enum WorldType
    {
        Countryside = 1,
        Mountain = 2,
    }
    private bool wasNight;
    public static WorldType type;
    void Awake()
    {
        // A fresh game starts at difficulty -1 unless ReadInfo loads a saved value.
        difficulty = -1;
        saveDirectory = Application.persistentDataPath;
        Debug.Log("initialized directory");
        instance = this;
        DropSavePath = saveDirectory + "/drops.randomFileExtension";
        infoSavePath = saveDirectory + "/gameInfo.potato";
        // Both readers need the paths set just above. With OverwriteMode on, any existing files
        // are ignored and fresh data is used.
        ReadDrops();
        ReadInfo();
        saveCount = 0;
        SaveManager.Register(Save);
    }
    public static void Pause()
    {
        Time.timeScale = 0;
        MouseLook.active = false;
        paused = true;
    }
    public static void Resume()
    {
        Time.timeScale = 1;
        MouseLook.active = true;
        paused = false;
    }
    // Update is called once per frame
    void Update()
    {
        ((PeriodicSaver)this).TrySave();
        if(!paused)
        {
            // At night the sun turns at 360/secondsPerNight degrees per second, so 120 seconds
            // gives 3 degrees per second. Intensity falls by 1 per second toward 0 at night and
            // rises toward 2 during the day.
            if(sun.transform.rotation.eulerAngles.x > 180)
            {
                sun.transform.Rotate(360/secondsPerNight * Time.deltaTime, 0f, 0f);
                isNight = true;
                if(sun.intensity > 0)
                {
                    sun.intensity = sun.intensity - Time.deltaTime;
                }
            }
            else
            {
                sun.transform.Rotate(360/secondsPerDay * Time.deltaTime, 0f, 0f);
                isNight = false;
                if(sun.intensity < 2)
                {
                    sun.intensity = sun.intensity + Time.deltaTime;
                }
            }
        }
        // Fires only on the frame where night begins. wasNight is updated afterwards so the next
        // frame does not fire again.
        if(isNight && !wasNight)
        {
            OnNightStart();
        }
        wasNight = isNight;
    }
    public static bool IsNight()
    {
        return instance.isNight;
    }
    public static float GetRawTime()
    {
        return instance.sun.transform.rotation.eulerAngles.x;
    }
    public static void SetRawTime(float timeTo)
    {
        // Sets only the x angle and keeps the sun's current y and z.
        instance.sun.transform.rotation = Quaternion.Euler(timeTo, instance.sun.transform.eulerAngles.y, instance.sun.transform.eulerAngles.z);
    }

    /// <summary>
    /// DroppedItem.Update and DeleteDrop index the lists by ID. That lines up only while nextID
    /// equals the list count at the moment a drop is added.
    /// </summary>
    public static void Drop(string item, Vector3 position)
    {
        DroppedItem d = Instantiate(instance.dropPrefab, position, Quaternion.identity).GetComponent<DroppedItem>();
        d.item = item;
        d.ID = instance.dropData.nextID;
        instance.dropData.nextID++;
        instance.dropData.items.Add(item);
        instance.dropData.positions.Add(position);
        instance.Save();
    }
    public static void DeleteDrop(int ID)
    {
        // Entries are marked "deleted" rather than removed, so the IDs of later drops still match
        // list indices. ReadDrops skips marked entries.
        instance.dropData.items[ID] = "deleted";
    }
    public void Save()
    {
        string dropSaveStr = JsonUtility.ToJson(dropData);
        File.WriteAllText(DropSavePath, dropSaveStr);
        string infoSaveStr = JsonUtility.ToJson(new GameInformation(this));
        File.WriteAllText(infoSavePath, infoSaveStr);
    }

    private void ReadDrops()
    {
        if(File.Exists(DropSavePath) && !OverwriteMode)
        {
            string saveData = File.ReadAllText(DropSavePath);
            dropData = JsonUtility.FromJson<DropData>(saveData);
            for(int i = 0; i < dropData.items.Count; i++)
            {
                if(dropData.items[i] != "deleted")
                {
                    DroppedItem d = Instantiate(dropPrefab, dropData.positions[i], Quaternion.identity).GetComponent<DroppedItem>();
                    d.item = dropData.items[i];
                    d.ID = i;
                }
            }
        }
        else
        {
            dropData = new DropData();
        }
        
    }
    private void ReadInfo()
    {
        if(File.Exists(infoSavePath) && !OverwriteMode)
        {
            string saveData = File.ReadAllText(infoSavePath);
            GameInformation gi = JsonUtility.FromJson<GameInformation>(saveData);
            secondsPerDay = gi.secondsPerDay;
            secondsPerNight = gi.secondsPerNight;
            minSecondsPerDay = gi.minSecondsPerDay;
            difficulty = gi.difficulty;
            type = gi.type;
        }
    }
    private void OnNightStart()
    {
        // For example, with secondsPerDay 300 and minSecondsPerDay 200, each night gives 270, then
        // 240, then 210. At 210, 180 is below the minimum, so the lengths stop changing.
        // Difficulty still rises every night.
        if(secondsPerDay - 30 >= minSecondsPerDay)
        {
            secondsPerDay -= 30;
            secondsPerNight += 30;
        }
        difficulty++;
    }
}
/// <summary>
/// Snapshot of the saved settings for JSON. difficulty and type come from Overlord's static fields.
/// </summary>
[System.Serializable]
class GameInformation
{
    public float secondsPerDay;
    public float secondsPerNight;
    public float minSecondsPerDay;
    public int difficulty;
    public Overlord.WorldType type;
    public GameInformation(Overlord o)
    {
        secondsPerDay = o.secondsPerDay;
        secondsPerNight = o.secondsPerNight;
        minSecondsPerDay = o.minSecondsPerDay;
        difficulty = Overlord.difficulty;
        type = Overlord.type;
    }
}
