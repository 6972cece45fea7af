/*
 * While a collider tagged Player stays in this trigger, the PlayerMovement on the object found by
 * the Player tag gets a slipBoost of 3, and leaving the trigger resets it to 0.
 */
using UnityEngine;

public class SlipStream : MonoBehaviour
{

    float maxSpeed;
    GameObject player;
    void OnTriggerStay(Collider co)
    {
       
        if (co.GetComponent<Collider>().tag == "Player")
        {
         
            GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerMovement>().slipBoost = 3f;

    }


}
    void OnTriggerExit(Collider co)
    {
        if (co.GetComponent<Collider>().tag == "Player")
        {
            GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerMovement>().slipBoost = 0f;
        }

    }
}
