/*
 * Drops a barrel every 0.5 seconds for as long as barrelTime stays above zero, counting barrelTime
 * down each frame. A value of 2 gives about four barrels.
 */
using UnityEngine;

public class RumBarrel : MonoBehaviour {

	public GameObject barrelSpawn;
	public GameObject barrel;
	public float barrelTime;

	float dropRate;
	float lastDrop;
	// Use this for initialization
	void Start () 
	{
		dropRate = .5f;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (barrelTime > 0)
			DropBarrels();
		if (barrelTime >= 0)
			barrelTime -= Time.deltaTime;
	}

	void DropBarrels()
	{
		// The first drop happens once Time.time passes 0.5, because lastDrop starts at 0.
		if (Time.time > lastDrop + dropRate)
		{
			Instantiate(barrel, barrelSpawn.transform.position, Quaternion.identity);
			lastDrop = Time.time;

		}
	}
}
