/*
 * Shares a message quoting the current points with the screen.jpg file from persistent data
 * attached, then plays the button sound.
 */
using UnityEngine;

public class NativeShareScript : NativeShare
{
  public void Button()
  {
    int score = GameObject.Find("Managers").GetComponent<PointSystem>().points;
    SetText("Ahoy! I looted " + score + " gold with my crew! Think you can beat me?\nDownload Gunboat Glory! https://play.google.com/store/apps/details?id=com.PelbeNo.GunboatGlory");
    SetTitle("Ahoy! I looted " + score + " gold with my crew! Think you can beat me?\nDownload Gunboat Glory! https://play.google.com/store/apps/details?id=com.PelbeNo.GunboatGlory");
    string fileName = Application.persistentDataPath + "/" + "screen.jpg";
    AddFile(fileName, null);
    Share();
    GameObject.Find("ButtonSound").GetComponent<AudioSource>().Play();
  }
}
