/*
 * Points a pool of arrow objects from the player toward tracked enemies and pickups. NewEnemy and
 * NewPickup each add a target and create one indicator at the player, and the Remove methods drop
 * a target together with one indicator. Update pairs targets with indicators by their position in
 * the lists on every frame, puts each arrow on the player and turns it toward its target.
 */
using System.Collections.Generic;
using UnityEngine;

using UnityEngine.UI;

public class IndicatorManager : MonoBehaviour
{
    public List<GameObject> enemies = new List<GameObject>();
    public List<GameObject> pickups = new List<GameObject>();
    public List<GameObject> indicatorsGold = new List<GameObject>();
    public List<GameObject> indicators = new List<GameObject>();
    private GameObject player;
    public GameObject indicator;
    public Color goldColor;
    private Vector3 playerPos;
    public bool lookout;

    void Start() {
        
        player = GameObject.FindGameObjectWithTag("Player");
    }
    private void Update() {
        
        int i = 0;
        
        // Indicator i belongs to the enemy at the same position in the list, so the two lists must
        // stay the same length or indexing goes out of range.
        foreach(GameObject enemy in enemies) {

            Debug.DrawLine(enemy.transform.position, player.transform.position);
            indicators[i].transform.position = player.transform.position;

            indicators[i].transform.LookAt(enemy.transform.position);



            i++;
        }
        i = 0;
        foreach(GameObject pickup in pickups){
            indicatorsGold[i].transform.position = player.transform.position;
            // The target's height is replaced with the player's, so gold arrows turn only around
            // the vertical axis.
            indicatorsGold[i].transform.LookAt(new Vector3(pickup.transform.position.x, player.transform.position.y, pickup.transform.position.z));

            i++;
        }

    }

    public void NewEnemy(GameObject enemy) {
        
            enemies.Add(enemy);
            GameObject newIndicator = Instantiate(indicator, player.transform.position, Quaternion.identity);
            indicators.Add(newIndicator);
        // When lookout is false, the arrow is still created and still moved, but its colour is
        // fully transparent.
        if(!lookout) { 
            newIndicator.GetComponent<MeshRenderer>().material.color = Color.clear;
        }
    }
    public void RemoveEnemy(GameObject enemy) {
         
        enemies.Remove(enemy);
        // Removes the oldest indicator, not one tied to this enemy, which keeps the counts of
        // indicators and enemies equal.
        Destroy(indicators[0]);
        indicators.Remove(indicators[0]);
        
    }

    public void NewPickup(GameObject newPickup) {
        pickups.Add(newPickup);

        GameObject newIndicator = Instantiate(indicator, player.transform.position, Quaternion.identity);
        newIndicator.GetComponent<MeshRenderer>().material.color = goldColor;
        // Gold arrows are recoloured and shown 2.8 times the prefab's size, so they stand out from
        // enemy arrows.
        newIndicator.transform.localScale = Vector3.one * 2.8f;
        indicatorsGold.Add(newIndicator);
    }
    public void RemovePickup(GameObject removePickup) {
        print("destroy ind");
        pickups.Remove(removePickup);
        Destroy(indicatorsGold[0]);
        indicatorsGold.Remove(indicatorsGold[0]);
    }
}
