using UnityEngine;
using UnityEngine.UI;

public class RenderAnimatedMesh : MonoBehaviour {
	
	
	private RenderTexture rt;
	public GameObject PrefabToRender;
	
	/// <summary>
	/// Shows a prefab's camera output on this UI Image through a 1024×1024 render texture.
	/// </summary>
	void Start()
	{
		// Create a render texture
		rt = new RenderTexture(1024, 1024, 16, RenderTextureFormat.ARGB32);
		rt.Create();
		
		// Create a new material with a shader that supports transparency for the render texture
		Material mat = new Material(Shader.Find("UI/Default"));
		mat.mainTexture = rt;
		gameObject.GetComponent<Image>().material = mat;
		
		// Spawns the animated prefab that we want to display, and set its render texture
		GameObject obj = Instantiate(PrefabToRender, new Vector3(500f, 500f, 500f), Quaternion.identity) as GameObject;
		obj.GetComponentInChildren<Camera>().targetTexture = rt;
	}
}
