/*
 * Base behaviour for enemies, whose Start and Update subclasses call from their own. It tracks
 * health, flashes red on damage and fades back, loses one health every two seconds of daylight,
 * and saves its state as JSON to its own file. At zero health it drops items if it is night,
 * unregisters from SaveManager, writes a final save and destroys itself.
 */
using System.IO;
using UnityEngine;
using TMPro;

public class Enemy : MonoBehaviour, PeriodicSaver
{
    public static GameObject target;
    [SerializeField] protected float health = 10;
    [SerializeField] private Renderer renderer;
    private Color initColor;
    private string dataPath;
    public bool DayDeath = true;
    public int saveCount {get; set;}
    [SerializeField] private string[] drops;
    
    private float burnClock;
    protected void Start(){
        if(renderer == null) renderer = GetComponentInChildren<Renderer>();
        initColor = renderer.material.color;
        dataPath = Overlord.saveDirectory + "/enemies";
        Directory.CreateDirectory(dataPath);
        // The shared counter gives each enemy in a session its own file, such as
        // enemy_0.enemyData.
        dataPath += "/enemy_" + EnemySpawner.enemyNumber.ToString() + ".enemyData";
        EnemySpawner.enemyNumber++;

        SaveManager.Register(Save);
    }
    protected void Update() {
        ((PeriodicSaver)this).TrySave();
        if(health <= 0) Die();

        // The tint moves back toward the starting colour at 3 units per second in RGBA space and
        // snaps to it once within 0.1.
        if(((Vector4)(initColor - renderer.material.color)).magnitude < 0.1){
            renderer.material.color = initColor;
        }else{
            renderer.material.color += (Color)(((Vector4)(initColor - renderer.material.color)).normalized * 3* Time.deltaTime);
        }

        if(!Overlord.IsNight()){
            burnClock += Time.deltaTime;
            if(DayDeath && burnClock > 2){
                Damage(1);
                burnClock = 0;
            }
        }
    }
    public void Damage(float damage){
        health -= damage;
        renderer.material.color = Color.red;
    }
    public void PlayerDamage(float damage){
        ScoreManager.AddScore((int)damage);
        Damage(damage);
    }
    public void Die(){
        if(Overlord.IsNight()) Dropstuff();
        SaveManager.Withdraw(Save);
        Save();
        Destroy(gameObject);
    }
    /// <summary>
    /// Drops in array order, each one unit higher than the last, with a 50% chance to stop after
    /// each, so the first drop happens whenever any exist.
    /// </summary>
    private void Dropstuff(){
        for(int i = 0; i < drops.Length; i++){
            Overlord.Drop(drops[i], transform.position + new Vector3(Random.Range(-0.1f, 0.1f), i, Random.Range(-0.1f, 0.1f)));
            if(Random.Range(0f, 1f) < 0.5f) break;
        }
    }
    
    public void Save(){
        EnemyData data = new EnemyData();
        data.health = health;
        Debug.Log(transform.position);
        data.position = transform.position;
        data.type = gameObject.name; 
        string jsonString = JsonUtility.ToJson(data);
        File.WriteAllText(dataPath, jsonString);
    }

    public void InitializeHealth(float start){
        health = start;
    }
    public bool CanSeeTarget(Transform eyeballs){
        RaycastHit hit;
        if(target != null && Physics.Raycast(eyeballs.position, target.transform.position - eyeballs.position, out hit)){
            if(hit.transform.gameObject == target) return true;
        }
        return false;
    }
}
