/*
 * Leaves expanding ripple meshes behind the object. A ripple is spawned every waitTime seconds at
 * the current position, each physics step multiplies every ripple's scale by scaleSpeed, and each
 * ripple is destroyed after destroySpeed seconds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RippleEffect : MonoBehaviour {

	/// <summary>
	/// Destroyed ripples stay in the list; the truth test in FixedUpdate skips them.
	/// </summary>
	List<Transform> rippleList = new List<Transform>();
	public float waitTime;
	bool spawnRipple = true;
	public float scaleSpeed;
	public float destroySpeed;
	[Space(20)]
	public Mesh rippleMesh;
	public Material rippleMat;

	// Use this for initialization
	void Start ()
	{
	
	}

	void FixedUpdate () 
	{
		if (spawnRipple)
			StartCoroutine ("RippleTimer");
		foreach (Transform r in rippleList)
		{
			if (r)
				r.localScale *= scaleSpeed;
		}
	}

	void SpawnRipple()
	{
		GameObject ripple = new GameObject();
		ripple.name = "Ripple";
		ripple.transform.position = transform.position;
		ripple.AddComponent<MeshFilter>().mesh = rippleMesh;
		ripple.AddComponent<MeshRenderer>().material = rippleMat;
		// Lays the mesh flat with a random spin about the vertical axis.
		ripple.transform.rotation = Quaternion.Euler(-90, Random.Range(0, 360), 0);
		rippleList.Add(ripple.transform);

		Destroy(ripple, destroySpeed);
	}

	IEnumerator RippleTimer () 
	{
		// Cleared before the wait, so FixedUpdate starts no further timer until this one ends.
		spawnRipple = false;
		SpawnRipple ();
		yield return new WaitForSeconds (waitTime);
		spawnRipple = true;

	}
}
