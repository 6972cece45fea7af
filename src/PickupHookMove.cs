/*
 * Flies a hook from the PickupHookSpawn point toward a target and draws a line from that point to
 * the hook. Once close, it reels back, dragging and resizing the target's grandchild. A quarter
 * second after the grab, ProcessPickup applies the effect named by type, removes the target from
 * DropManager's list and destroys both target and hook. If the target disappears first, the hook
 * destroys itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PickupHookMove : MonoBehaviour
{
  public GameObject target;
  private float speed = 25f;
  private float reelSpeed = 15f;
  private float grabDist = 1f;
  private bool grabbed = false;
  public string type;
  private DropManager dropManager;
  void Start()
  {
    dropManager = GameObject.Find("Managers").GetComponent<DropManager>();
  }
  void Update()
  {
    if(target == null)
    {
      Destroy(gameObject);
      return;
    }

    Vector3 start = GameObject.Find("PickupHookSpawn").transform.position;
    Vector3 end = target.transform.position + Vector3.up * 0.5f;
    
    // Non-waypoint targets are aimed at their grandchild rather than their root.
    if(type != "waypoint") end = target.transform.GetChild(0).GetChild(0).position + Vector3.up * 0.5f;
    
    GetComponent<LineRenderer>().SetPosition(0, start);
    GetComponent<LineRenderer>().SetPosition(1, transform.position);

    if (grabbed)
    {
      transform.Translate((start - transform.position).normalized * reelSpeed * Time.deltaTime);

      Destroy(target.transform.GetChild(0).GetComponent<Animator>());
      target.transform.GetChild(0).GetChild(0).position = transform.position - Vector3.up * 0.5f;
      float scaly = 0;
      // The scale is the remaining distance over the grab distance, plus 0.2. At the grab this is
      // 1.2, times 2.54 = 3.048 for pickups; halfway back it is 0.7 * 2.54 = 1.778.
      if(type != "waypoint") scaly = ((Vector3.Distance(start, target.transform.GetChild(0).GetChild(0).position) / grabDist) + 0.2f) * 2.54f;
      else scaly = (Vector3.Distance(start, target.transform.GetChild(0).GetChild(0).position) / grabDist) + 0.2f;
      target.transform.GetChild(0).GetChild(0).localScale = Vector3.one * scaly;
    }
    else
    {
      transform.Translate((end - transform.position).normalized * speed * Time.deltaTime);
    }
    if (Vector3.Distance(end, transform.position) < 0.6f && !grabbed)
    {
      grabbed = true;
      // Recording the distance at grab time makes the scale ratio start at 1.
      grabDist = Vector3.Distance(start, target.transform.GetChild(0).GetChild(0).position);
      StartCoroutine("ProcessPickup");
    }
  }
  IEnumerator ProcessPickup()
  {
    yield return new WaitForSeconds(0.25f);
    if (type == "Treasure")
    {
      GameObject.Find("Managers").GetComponent<PointSystem>().AddPoints(20);
      //score points
    }
    if(type == "FlamePickup")
    {
      GameObject.FindGameObjectWithTag("Player").GetComponent<Flamethrower>().flameTime = 10;
    }
    if (type == "RamPickup")
    {
      GameObject.FindGameObjectWithTag("Player").GetComponent<Ram>().ramTime = 6;
    }
    if(type == "HealthPickup")
    {
      // Lives rise by one only below 6, so this pickup never lifts them past 6.
      if(GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerDeath>().lives < 6)
        GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerDeath>().lives++;
    }
    if (type == "BarrelPickup")
    {
      GameObject.FindGameObjectWithTag("Player").GetComponent<RumBarrel>().barrelTime = 6;
    }
    print("pick up pickup");
    dropManager.pickups.Remove(target);
    Destroy(target);
    Destroy(gameObject);
  }
}
