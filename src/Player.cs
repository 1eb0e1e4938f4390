/*
 * Tracks player health, ends the run when health drops to zero or the player falls below minY, and
 * saves position, health and the game clock as JSON in the save directory. Start loads before it
 * registers Save with SaveManager, so the loaded state is in place before any save can run.
 */
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;


public class Player : MonoBehaviour, PeriodicSaver
{
    [SerializeField] private int health;
    private int maxHealth;
    public int saveCount {get; set;}
    public static string dataPath;

    private PlayerData data;

    [SerializeField] private int minY;
    [SerializeField] private HitEffect hitEffect;

    // Start is called before the first frame update
    void Start()
    {
        dataPath = Overlord.saveDirectory + "/PlayerData.savedata";
        // Captured from the inspector value before Load replaces health, so the heal cap never
        // comes from the save file.
        maxHealth = health;
        Load();
        SaveManager.Register(Save);
    }

    // Update is called once per frame
    void Update() 
    {
        ((PeriodicSaver)this).TrySave();
        // On death it saves everything and then loads scene 1; this check repeats every frame for
        // as long as health stays at zero or below.
        if (health <= 0) {
            SaveManager.SaveAll(true);
            SceneManager.LoadScene(1);
        }
        if (transform.position.y < minY) {
            // Falling below minY forces death on the next frame's check.
            health = -1;
        }
    }

    public void Damage(int damage)
    {
        health -= damage;
        hitEffect.Hit();
    }

    public void Heal(int amount) {
        health += amount;
        // For example, with a maximum of 10 and health at 9, Heal(3) leaves health at 10.
        if (health > maxHealth) {
            health = maxHealth;
        }
    }

    public int GetHealth()
    {
        return health;
    }
    

    public void Save() {
        // Reuses the object created or loaded in Load, so any fields not written here keep their
        // loaded values.
        data.position = transform.position;
        data.health = health;
        data.time = Overlord.GetRawTime();
        string json = JsonUtility.ToJson(data);
        File.WriteAllText(dataPath, json);
        Debug.Log("save time");
    }

    private void Load() {
        // OverwriteMode makes the game ignore an existing save file and start from new data.
        if (File.Exists(dataPath) && !Overlord.OverwriteMode) {
            string json = File.ReadAllText(dataPath);
            PlayerData pd = JsonUtility.FromJson<PlayerData>(json);
            // The CharacterController is turned off during the teleport so its own position
            // tracking cannot undo the move.
            GetComponent<CharacterController>().enabled = false;
            transform.position = pd.position;
            GetComponent<CharacterController>().enabled = true;
            health = pd.health;
            Overlord.SetRawTime(pd.time);
            data = pd;
        } else {
            data = new PlayerData();
        }
    }
}
