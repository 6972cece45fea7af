/*
 * Drops a treasure from 50 above the player toward its placed position and later sinks it. The
 * first leg follows a point 10 above the player. Within 2 of that point the treasure slows and
 * heads for its saved position, and 50 physics steps later it joins DropManager's pickups. A step
 * counter runs only while PlayerMovement is enabled: at 0 the treasure starts sinking, and 50
 * steps after that it leaves the list and is destroyed.
 */
using System.Collections.Generic;
using UnityEngine;

public class TreasureController : MonoBehaviour
{
    float flyingAwaySpeed;
    Transform player;
    Vector3 finalPos;
    Vector3 targetPos;
    bool indicator;
    bool arriving = true;
    int drop = 1000;
    bool flyingAway;
    bool firstDrop = true;
    float arriveSpeed = 1.9f;
    int n = 50;
    void Start()
    {
        finalPos = transform.position;
        player = GameObject.Find("Player").transform;
        transform.position = player.transform.position + Vector3.up * 50;
        targetPos = player.transform.position + Vector3.up * 10;

    }

    void FixedUpdate()
    {
       
        if (arriving)
        {
            // At a speed of 1.9 and a 0.02 s step it covers 3.8% of the gap per step, and after
            // slowing, about 1.3%.
            transform.position = Vector3.Lerp(transform.position, targetPos, arriveSpeed * Time.deltaTime);
            if (firstDrop) { targetPos = player.transform.position + Vector3.up * 10; }
            if(n > 0 && !firstDrop) { n--; }
            if (firstDrop && Vector3.Distance(transform.position, targetPos) < 2)
            {
                // Once the first leg ends it slows to a third of the speed and heads for its placed
                // position.
                arriveSpeed /= 3;
                targetPos = finalPos;
                firstDrop = false;
            }

            // indicator makes sure the treasure is added to the list only once.
            if(!firstDrop && !indicator && n ==0) {
                indicator = true;
                GameObject.Find("Managers").GetComponent<DropManager>().pickups.Add(gameObject);
            }
            if (Vector3.Distance(transform.position, finalPos) < 0.1f)
            {
                arriving = false;
            }
        }

        if (flyingAway)
        {

            flyingAwaySpeed = Mathf.Lerp(flyingAwaySpeed, 13, 1f * Time.deltaTime);
            transform.position += -Vector3.up * flyingAwaySpeed * Time.deltaTime;
        }


        if (player.GetComponent<PlayerMovement>().enabled){
            drop--;
        }
        // drop falls by one each step, so it hits 0 only once, and flyingAway stays set after
        // that.
        if(drop == 0)
        {
            flyingAway = true;
        }
        if (drop < -50)
        {

            print(gameObject.name + "DestroyTreasure");
            GameObject.Find("Managers").GetComponent<DropManager>().pickups.Remove(gameObject);
            Destroy(this.gameObject);

        }
    }
}
