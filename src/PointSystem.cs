/*
 * Keeps the score and the sunk-ship count and shows them in the UI. Update compares the live
 * counters with the saved bests each frame, writes new bests to PlayerPrefs and eases the shown
 * score toward the real one. A tick sound plays whenever the shown rounded score goes up.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class PointSystem : MonoBehaviour {

	public int highScore;
	public Text highScoreText;
	public bool timedPoints;
	public Text sunkText;


	public Text scoreText;
	public int points;
	private float pointTimer;
	public float displayPoints;
	private float lastDisplayPoints;

	public int sunks;
	private int shipsSunk;


	// Use this for initialization
	void Start () 
	{

		scoreText = GameObject.Find ("PointDisplay").GetComponent<Text> ();
		sunkText = GameObject.Find ("SunkDisplay").GetComponent<Text> ();
		points = 0;
		sunks = 0;
		// With points just set to 0, this leaves points at 0.
		PointModifier (points);
		UpdatePoints ();
		shipsSunk = PlayerPrefs.GetInt ("Ships Sunk", shipsSunk);
		// Saved bests are loaded after the zero reset, so only the live counters start empty.
		highScore = PlayerPrefs.GetInt ("highscore", highScore);
	}
	
	// Update is called once per frame
	void Update ()
	{ 
		ShipsSunk(sunks);
		HighScore(points);
		// The shown score closes 10% of the gap each frame, so big gains count up over several
		// frames.
		displayPoints = Mathf.Lerp(displayPoints, points, .1f);
		UpdatePoints ();

		if (timedPoints) 
		{
			pointTimer += Time.deltaTime;	
			// In timed mode a point is added every 4 seconds.
			if (pointTimer > 4) 
			{
				pointTimer = 0;
				points += 1;
			}
		} 
		else 
		{
			pointTimer = 0;
		}
	}

	public int PointModifier(int newPoints)
	{
		// Replaces the score instead of adding to it: 3 points at 10.4 s gives round(10.4) = 10,
		// so 30.
		return points = newPoints * Mathf.RoundToInt(Time.time);
	}
	public void AddPoints(int newPoints)
	{
		points += newPoints; 
	}

	void UpdatePoints()
	{
		scoreText.text =  string.Empty + Mathf.RoundToInt( displayPoints);
		// Shows shipsSunk, the saved best that ShipsSunk raises to match sunks.
		sunkText.text = string.Empty + shipsSunk;

		if (Mathf.RoundToInt(displayPoints) > lastDisplayPoints)
		{
			// Stopping first makes each new point restart the tick instead of being skipped.
			this.GetComponent<AudioSource>().Stop();
			this.GetComponent<AudioSource>().Play();
		}
		lastDisplayPoints = Mathf.RoundToInt( displayPoints);


	}
	public int HighScore(int newPoints)
	{	
		if (newPoints > highScore)
		{
			highScore = points;
			PlayerPrefs.SetInt ("highscore", highScore);
			return highScore = PlayerPrefs.GetInt ("highscore", highScore);
		}
		return highScore;


	}
	public void AddSunks(int newPoints)
	{
		sunks += newPoints; 
	}
	public int ShipsSunk(int newPoints)
	{
		if (newPoints > shipsSunk)
		{
			shipsSunk = newPoints;
			PlayerPrefs.SetInt ("Ships Sunk", shipsSunk);
			return shipsSunk = PlayerPrefs.GetInt ("Ships Sunk", shipsSunk);
		}
		return shipsSunk;
	}
}
