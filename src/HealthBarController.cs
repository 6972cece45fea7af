/*
 * On every physics step, shows as many heart images as the player has lives and as many slot
 * images as the player's maximum lives. Children 0–5 are the slots and children 6–11 are the
 * filled hearts. Each row turns on its first N images and hides the rest, so at most six of each
 * can show.
 */
using UnityEngine;
using UnityEngine.UI;

public class HealthBarController : MonoBehaviour
{
    private void FixedUpdate() {
        int currentLives = GameObject.Find("Player").GetComponent<PlayerDeath>().lives;
        for (int i = 0; i < 6; i++) {

            if(i < currentLives) {
                // With 3 lives, children 6, 7 and 8 are turned on and 9 to 11 are turned off.
                transform.GetChild(i + 6).GetComponent<Image>().enabled = true;
            }
            else {
                transform.GetChild(i + 6).GetComponent<Image>().enabled = false;
            }
        }
        int maxLives = GameObject.Find("Player").GetComponent<PlayerDeath>().maxLives;
        for (int i = 0; i < 6; i++) {

            if(i < maxLives) {
                transform.GetChild(i).GetComponent<Image>().enabled = true;
            }
            else {
                transform.GetChild(i).GetComponent<Image>().enabled = false;
            }
        }
    }
}
