/*
 * Barrel that explodes when its 3 s timer runs out or when an enemy enters its trigger. Exploding
 * grows the sphere trigger to radius 5, spawns an effect and schedules removal after 2 s. While
 * the radius is 5, every enemy inside takes damage on each physics step, and those left at zero
 * health drop treasure.
 */
using UnityEngine;

public class Barrel : MonoBehaviour
{
    public GameObject effectPoof;
    public GameObject effectPoof2;
    private SphereCollider myCollider;
    public float explodeTime;
    float delay;
    public float waitTime = .3f;


    // Start is called before the first frame update
    void Start()
    {
        myCollider = transform.GetComponent<SphereCollider>();
        // The timer always starts at 3 s, whatever the inspector holds.
        explodeTime = 3f;
    }

    void Update()
    {
        ExplodeTimer();
    }



    void OnTriggerEnter(Collider co)
    {



        if (co.tag == "Enemy")
        {
            co.GetComponent<EnemyDeath>().TakeDamage();
            if(co.GetComponent<EnemyDeath>().health <= 0)
            {
                co.GetComponent<EnemyDeath>().DropTreasure();
            }
            // An enemy touch sets the barrel off at once, ahead of its timer.
            Explode();
        }

           
    }

    void OnTriggerStay(Collider co)
    {
        // Radius 5 means exploded, so damage repeats on each physics step until the barrel is
        // destroyed.
        if (myCollider.radius == 5)
        {
            
            Debug.Log("LargeRadius");
            if (co.tag == "Enemy")
            {
                co.GetComponent<EnemyDeath>().TakeDamage();
                if (co.GetComponent<EnemyDeath>().health <= 0)
                {
                    co.GetComponent<EnemyDeath>().DropTreasure();
                }
            }
        }
        
    }

    void DestroyBarrel()
    {
        Destroy(gameObject, 2);
        
    }

    public void Explode()
    {
        // The radius of 5 marks a barrel that has gone off; it explodes once.
        if (myCollider.radius == 5) return;

        DestroyBarrel();
        Instantiate(effectPoof2, transform.position, Quaternion.identity);
        // The larger radius is the blast reach that OnTriggerStay damages within.
        myCollider.radius = 5;
        
    }

    void ExplodeTimer()
    {
        explodeTime -= Time.deltaTime;
        if (explodeTime <= 0)
        {
            Explode();
                           
        }

        
    }
}
