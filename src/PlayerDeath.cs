/*
 * Runs the player's damage, death and retry flow. Start records the original materials of the mesh
 * and its direct children in a fixed order. loseLife lowers lives, shows a damage flash with a
 * brief slow-down and then restores those materials. Once lives reach zero, UpdateLife starts Die,
 * which disables control, breaks the mesh apart and scrolls in the retry menu. FixedUpdate drives
 * the fading white screen and the UI scroll that Die and OpenMenu set up.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;


public class PlayerDeath : MonoBehaviour {
	public int maxLives = 3;
	public int lives = 3;
	public GameObject player;
	public GameObject damageEffect;
	public GameObject damageEffectTwo;

	private bool dead = false;
	private string lastDamager;
	public GameObject explode;
	public GameObject smoke;
	public GameObject smokeTrail;
	public GameObject mesh;
	public GameObject holder;
	/// <summary>
	/// Holds the root renderer's material first, then each direct child's materials in order;
	/// RevertMats and RevertMatsInstant read it back in the same order.
	/// </summary>
	List<Material> matList = new List<Material>();
	public AudioClip explodeSound;

	public bool invincible;
	public Material damageMat;

	[Space(20)]
	public GameObject retryMenu;
	public GameObject UITreasure;
	/// <summary>
	/// Target y for the UI holder; stays 0 until OpenMenu sets it to 550.
	/// </summary>
	float scrollHeight;
	/// <summary>
	/// Set by the first detached part so the explosion sound plays only once.
	/// </summary>
	bool sound;
	/// <summary>
	/// White-screen opacity; Die sets it to 1 and FixedUpdate lowers it by 0.05 per step, so it
	/// fades out in 20 physics steps.
	/// </summary>
	float alpha;
	public Screenshotter SS;


	// Use this for initialization
	void Start () 

	{
		player = GameObject.Find("Player");
		matList.Add(mesh.GetComponent<Renderer>().material);
		foreach (Transform m in mesh.transform)
		{
			Material[] mats = m.GetComponent<Renderer>().materials;
			for (int i =0; i < mats.Length; i++)
			{
				matList.Add(mats[i]);
			}
		}

	}
	
	void FixedUpdate ()
	{ UpdateLife();

		if (alpha > 0)
			alpha -= 0.05f;


		GameObject.Find("WhiteScreen").GetComponent<Image>().color = new Color (1, 1 , 1, alpha);

		// Holding Z costs a life on every physics step.
		if (Input.GetKey(KeyCode.Z))
			loseLife(this.gameObject);

		// Eases the UI holder toward scrollHeight at 15 × deltaTime per step.
		GameObject.Find("UIHolder").GetComponent<RectTransform>().localPosition = Vector3.Lerp(GameObject.Find("UIHolder").GetComponent<RectTransform>().localPosition, new Vector3(0, scrollHeight, 0), 15*Time.deltaTime);
	}

	void OnTriggerEnter(Collider co)
	{
		if (co.GetComponent<Collider>().tag == "Terrain") 
		{
			// Terrain kills outright; the death itself runs on the next UpdateLife, where lives <=
			// 0.
			lives = 0;
			lastDamager = "Terrain";
			Screenshot();
		}

		if (co.GetComponent<Collider>().tag == "Enemy") 
		{
			// Enemies only do damage while no ram is active.
			if(GetComponent<Ram>().ramTime <= 0)
				loseLife(co.gameObject);
		}

	}
	public void loseLife(GameObject source)
	{
		// While invincible, the flash, hit-lag and sound still happen, but lives stay the same.
		if (!invincible)
			lives -= 1;

		if (lives == 0)
		{
			Screenshot();
		}
		// At zero lives the damage material is skipped, because Screenshot has just restored the
		// originals.
		if (lives > 0)
		{
				mesh.GetComponent<Renderer>().material = damageMat;
				foreach (Transform m in mesh.transform)
				{
					Material[] mats = m.GetComponent<Renderer>().materials;
					for (int i =0; i < mats.Length; i++)
					{
						mats[i] = damageMat;
					}
					m.GetComponent<Renderer>().materials = mats;
				}

		}
			StartCoroutine("Hitlag");
			StartCoroutine("RevertMats");

		// Pitch falls as lives drop: 2 lives give 0.98 and 1 life gives 0.96.
		GetComponent<AudioSource>().pitch = 1 + (lives - 3) *.02f;
		GetComponent<AudioSource>().Play();

		if (source != null)
			lastDamager = source.name;
	}

	IEnumerator Hitlag()
	{
		WaitForSeconds Delay = new WaitForSeconds(.001f);
		// Slows the game to 4% speed for the short wait, then returns to normal speed.
		Time.timeScale = 0.04f;
		yield return Delay;
		Time.timeScale = 1f;
	}

	IEnumerator RevertMats()
	{
		WaitForSeconds Delay = new WaitForSeconds(.05f);
		yield return Delay;
		int m = 0;
		if (mesh != null)
		{
			// The running index m has to follow the same order in which Start filled matList.
			mesh.GetComponent<Renderer>().material = matList[m];
			m++;
			foreach (Transform t in mesh.transform)
			{
				Material[] mats = t.GetComponent<Renderer>().materials;
				for (int i =0; i < mats.Length; i++)
				{
					mats[i] = matList[m];
					m++;
				}
				t.GetComponent<Renderer>().materials = mats;
			}
		}
	}

	void RevertMatsInstant()
	{
		int m = 0;
		mesh.GetComponent<Renderer>().material = matList[m];
		m++;
		foreach (Transform t in mesh.transform)
		{
			Material[] mats = t.GetComponent<Renderer>().materials;
			for (int i =0; i < mats.Length; i++)
			{
				mats[i] = matList[m];
				m++;
			}
			t.GetComponent<Renderer>().materials = mats;
		}
	}

	void UpdateLife()
	{
		// Values of 2 leave both effects as they were; 0 or below is handled by the death branch below.
		if (lives > 2)
		{
			damageEffect.SetActive (false);
			damageEffectTwo.SetActive (false);
		}

		if (lives == 1)
		{
			damageEffect.SetActive (true);
			damageEffectTwo.SetActive (false);
		}

		// Die sets dead before its first yield, so this branch starts it only once.
		if (lives <= 0 && !dead) 
		{
			Destroy(GameObject.FindGameObjectWithTag("WayPoint"));
			Screenshot();
			StartCoroutine ("Die");
		}
	}

	IEnumerator Die()
	{
		Scene scene = SceneManager.GetActiveScene();
		// In the tutorial the scene reloads after 1.3 seconds instead of leaving the player in the
		// retry menu.
		if (scene.name == "Tutorial")
		{
			StartCoroutine("reloadScene");
		}
		dead = true;
		RevertMatsInstant();

		GetComponent<PlayerMovement>().enabled = false;
		GetComponent<BoxCollider>().enabled = false;
		GetComponent<FIRE2>().enabled = false;



		Destroy(GameObject.FindGameObjectWithTag("WayPoint"));

		GameObject.Find("Music").SetActive(false);


		Camera.main.GetComponent<CameraShake>().shakeDuration = .1f;

		StartCoroutine("OpenMenu");

		GameObject.Find("WhiteScreen").GetComponent<AudioSource>().Play();
		alpha = 1;


		yield return new WaitForSeconds(0.4f);


		// A copy of the children, as each detach takes a part out of the list.
		foreach (Transform child in mesh.transform.Cast<Transform>().ToList()) 
		{
			int r = Random.Range (1, 2);
			if(r == 1 || sound == false){
				DetachPart (child);
			}
		}

		// Destroy takes effect at the end of the frame, so the loop over holder's children is not
		// disturbed.
		foreach (Transform child in holder.transform) 
		{
			Destroy(child.gameObject);
		}
	}

	void DetachPart(Transform child) 
	{
		// Each detached part is removed after 5 seconds, together with the smoke trail parented to
		// it below.
		Destroy(child.gameObject, 5);
		child.parent = null;
		if(sound == false)
		{
			child.gameObject.AddComponent<AudioSource> ().pitch = .8f;
			child.GetComponent<AudioSource> ().PlayOneShot (explodeSound);
			sound = true;
		}
		if (!child.GetComponent<Rigidbody>()) {child.gameObject.AddComponent<Rigidbody>();}
		child.gameObject.GetComponent<Rigidbody> ().isKinematic = false;
		child.gameObject.GetComponent<Rigidbody> ().useGravity = true;
		child.gameObject.GetComponent<Rigidbody> ().constraints = RigidbodyConstraints.None;


		// Pushes the part away from a point one unit below the mesh centre, with force 500 and
		// radius 50.
		child.gameObject.GetComponent<Rigidbody> ().AddExplosionForce (500, mesh.transform.position - Vector3.up, 50);
		// Random spin axis, with a torque magnitude between 50 and 150.
		child.gameObject.GetComponent<Rigidbody> ().AddTorque (new Vector3 (Random.Range (0, 360), Random.Range (0, 360), Random.Range (0, 360)).normalized * Random.Range (50, 150));



		GameObject SM = Instantiate (smokeTrail, child.transform.position, Quaternion.identity);
		SM.transform.parent = child;
	}

		

	public IEnumerator reloadScene()
	{
		yield return new WaitForSeconds(1.3f);
		Scene scene = SceneManager.GetActiveScene();
		SceneManager.LoadScene(scene.name);
	}
		
	public void ReloadScene()
	{
		// The load takes effect after the current frame, so ButtonSound can still be found and
		// played.
		SceneManager.LoadScene(SceneManager.GetActiveScene().name);
		GameObject.Find("ButtonSound").GetComponent<AudioSource>().Play();
	}


	IEnumerator OpenMenu()
	{
		WaitForSeconds Delay = new WaitForSeconds(0.5f);
		WaitForSeconds Delay2 = new WaitForSeconds(0.1f);
		WaitForSeconds Delay3 = new WaitForSeconds(1f);
		// Waits twice 0.5 s, then starts the scroll, shows the menus 0.1 s later and plays the
		// menu sound after another second.
		yield return Delay;
		yield return Delay;
		scrollHeight = 550;
		yield return Delay2;
		retryMenu.SetActive(true);
		UITreasure.SetActive(true);
		yield return Delay3;
		retryMenu.GetComponent<AudioSource>().Play();


	}
	void Screenshot()
	{
		// Removes any damage flash before the picture is taken; Screenshotter captures only once
		// per instance.
		RevertMatsInstant();
		SS.Screenshot();
	}
}
