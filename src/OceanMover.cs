/*
 * Moves this object onto the Player-tagged object's position every physics step.
 */
using UnityEngine;

public class OceanMover : MonoBehaviour
{
  private Transform player;
  private bool move = true;
  void Start()
  {
    player = GameObject.FindGameObjectWithTag("Player").transform;
  }

  void FixedUpdate()
  {
      transform.position = player.position;
  }
}
