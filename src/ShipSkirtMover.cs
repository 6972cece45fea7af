/*
 * Keeps a skirt object level under its ship. Each step it rolls its parent against the ship's z
 * rotation and leaves the hierarchy. It then follows the parent's position and eases toward its
 * rotation, and destroys itself once the parent is gone.
 */
using UnityEngine;

public class ShipSkirtMover : MonoBehaviour {

	Transform tParent;
	float worldRot;
	// Use this for initialization
	void Start () 
	{
		tParent = transform.parent;
	}
	
	void FixedUpdate () 
	{
		if (tParent == null)
			Destroy(gameObject);
		else
		{
			worldRot = tParent.root.eulerAngles.z;
			// Cancels the root's roll so the parent's rotation stays upright.
			tParent.localRotation = Quaternion.Euler(-90 - worldRot, 0, 0);

			// After the first step the object has no parent, but tParent stays cached and is still
			// followed.
			transform.parent = null;
			transform.position = tParent.position;
			transform.rotation = Quaternion.Lerp(transform.rotation, tParent.rotation, 13*Time.deltaTime);
			if (tParent == null)
				Destroy(gameObject);
		}

	}
}
