/*
 * Captures an end-of-game picture once per instance. SSC fills the screenshot UI with the wave and
 * score text and renders the screenshot camera. It saves a post-processed 1080×1920 JPG, then
 * renders again without post-processing into tex, which FixedUpdate shows in a RawImage.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System.IO;


public class Screenshotter : MonoBehaviour {

	Texture2D screenshotTexture;
	public GameObject screenUI;
	public GameObject screenCam;
	public GameObject screenCap;

	bool taken;

	Texture2D tex;

	public void Screenshot()
	{
		if(!taken)
		{
			// Set before the coroutine starts, so any later calls do nothing.
			taken = true;
			StartCoroutine("SSC");
		}
	}

	IEnumerator SSC()
	{
		screenUI.SetActive(true);
		screenCam.SetActive(true);
		GameObject.Find("ScreenshotWaveNum").GetComponent<Text>().text = GameObject.Find("WaveNum").GetComponent<Text>().text;
		GameObject.Find("ScreenshotPointDisplay").GetComponent<Text>().text = GameObject.Find("PointDisplay").GetComponent<Text>().text;

		yield return new WaitForEndOfFrame();

		// ReadPixels reads from the active render texture, so the camera's target has to be active
		// first; it needs to be at least 1080×1920.
		RenderTexture.active = screenCam.GetComponent<Camera>().targetTexture;
		screenCam.GetComponent<Camera>().Render();

		Texture2D texSave = new Texture2D(1080, 1920, TextureFormat.RGB24, false);
		texSave.ReadPixels(new Rect(0.0f, 0.0f, 1080f, 1920f), 0, 0);
		texSave.Apply();
	 	var bytes = texSave.EncodeToJPG();
		// Each capture overwrites screen.jpg in the persistent data folder.
		string path = Application.persistentDataPath + "/screen.jpg";
		File.WriteAllBytes(path, bytes);
 
		Debug.Log("Screenshot (" + path + ") saved!");

		screenCam.GetComponent<UnityEngine.PostProcessing.PostProcessingBehaviour>().enabled = false;

		yield return new WaitForEndOfFrame();


		RenderTexture.active = screenCam.GetComponent<Camera>().targetTexture;
		screenCam.GetComponent<Camera>().Render();
		tex = new Texture2D(1080, 1920, TextureFormat.RGB24, false);
		tex.ReadPixels(new Rect(0.0f, 0.0f, 1080f, 1920f), 0, 0);
		tex.Apply();

		// Clears the active target so later rendering goes back to the screen.
		RenderTexture.active.DiscardContents();
		RenderTexture.active = null;

		screenCam.SetActive(false);

		yield return new WaitForSeconds(0.0f);
	}



	void FixedUpdate()
	{
		screenCap.GetComponent<RawImage>().texture = tex;
	}
		
}
