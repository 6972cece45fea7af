/*
 * Opens a fixed store page with the platform's URL handler and logs a message; it is meant as a
 * button callback.
 */
using UnityEngine;

public class RateButton : MonoBehaviour {

	public void Rate()
	{
		Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.shipgame"); 
		print("Rate!");
	}


}
