using UnityEngine;

[RequireComponent(typeof(Enemy))]
public class TurretEnemy : MonoBehaviour
{
    private Turret[] turrets;
    // Start is called before the first frame update
    void Start()
    {
        turrets = GetComponentsInChildren<Turret>();
    }

    // Update is called once per frame
    void Update()
    {
        Enemy e = GetComponent<Enemy>();
        if(e.CanSeeTarget(transform)){
            foreach(Turret t in turrets){
                t.Shoot(Enemy.target.transform);
            }
        }
    }
}
