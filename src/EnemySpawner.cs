/*
 * Restores saved enemies at start, and during the night spawns a random enemy every spawnRate
 * seconds at a random point over the terrain. enemyNumber is reset here and read by Enemy to name
 * its save files.
 */
using System.IO;
using UnityEngine;

public class EnemySpawner : MonoBehaviour
{
    public GameObject[] enemies;
    public float spawnRate = 5f;
    private float spawnDelay;
    public static int enemyNumber;

    void Start()
    {
        enemyNumber = 0;
        LoadEnemies();
    }

    void Update()
    {
        if(Overlord.IsNight())
        {
            spawnDelay += Time.deltaTime;
            if(spawnDelay > spawnRate){
                spawnDelay = 0;
                Spawn();
            }
        }
    }
    private void Spawn(){
        float x = Random.Range(0, Spawner.instance.chunksX * 5);
        float z = Random.Range(0, Spawner.instance.chunksZ * 5);
        // Difficulty limits which prefabs can appear: difficulty 0 allows only enemies[0],
        // difficulty 2 the first three.
        int j = Random.Range(0, Mathf.Min(Overlord.difficulty + 1, enemies.Length));
        float y = (int)ChunkBlocks.GetPerlinValue(x,z) - Spawner.instance.chunksY * 5 + 2;
        Vector3 target = new Vector3(x, y,z);
        // Skips this spawn when an enemy-sized box at the point overlaps any collider.
        if(Physics.CheckBox(target, new Vector3(0.4f, 0.9f, 0.4f))) return;
        GameObject g = Instantiate(enemies[j], target, Quaternion.identity);
        g.name = enemies[j].gameObject.name;

    }
    private void LoadEnemies(){
        // In overwrite mode each saved file is deleted instead of loaded; otherwise enemies with
        // health above zero are recreated with their saved type, position and health.
        foreach(string path in Directory.EnumerateFiles(Overlord.saveDirectory + "/enemies")){
            EnemyData ed;
            if(Overlord.OverwriteMode == true){
                File.Delete(path);
                continue;    
            }
            string jsonString = File.ReadAllText(path);
            ed = JsonUtility.FromJson<EnemyData>(jsonString);

            if(ed.health <= 0) continue;
            GameObject g = Instantiate(GetEnemy(ed.type), ed.position, Quaternion.identity);
            g.GetComponent<Enemy>().InitializeHealth(ed.health);
            g.name = ed.type;
        }
    }
    private GameObject GetEnemy(string name){
        
        foreach(GameObject g in enemies){
            if(g.name == name) return g;
        }
        return null;
    }
}
