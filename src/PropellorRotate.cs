/*
 * Spins the object about its local z axis at rotateSpeed degrees per second.
 */
using UnityEngine;

public class PropellorRotate : MonoBehaviour
{

	public float rotateSpeed;
	void FixedUpdate () {
		transform.Rotate(Vector3.forward * Time.deltaTime * rotateSpeed);	
	}
}
