/*
 * Runs the between-wave crew screen that offers upgrades and applies the chosen one to the player.
 * Initialize reads the wave number from WaveManager and sets the message and panel sprite. It then
 * rebuilds the offer pool with CreateUpgradeList and fills three buttons with distinct picks from
 * ChooseUpgrade, recording each pick in currentUpgradeList by slot. A button handler passes its
 * slot's entry to DoEffect, which logs it, records it as purchased, edits player components and
 * scene objects, then closes the screen through WaveManager and refreshes the three shields. Awake
 * must run before Initialize, since it caches the buttons, the player and the default panel
 * sprite.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;


public class UpgradeManager : MonoBehaviour {
	public GameObject upgradeText;
	public GameObject upgradePanel;

	/// <summary>
	/// Fallback that ChooseUpgrade returns when it cannot find an upgrade not already on screen;
	/// its title matches no branch in DoEffect, so choosing it only records it and closes the
	/// screen.
	/// </summary>
	Upgrade error = new Upgrade ("ERROR", "Couldn't find an upgrade", false, 0, false);

	/// <summary>
	/// Kept out of every pool that CreateUpgradeList builds; it reaches the screen only through the
	/// forced slot-zero check in Initialize.
	/// </summary>
	Upgrade carpenter 		= new Upgrade("Deckhand", 		"Repair two damage", false, 0, false); // add lives

	/// <summary>
	/// The officer-flagged cannoneer, quartermaster and demolitionist tiers are added to the pool
	/// only on waves 4 and 9.
	/// </summary>
	Upgrade cannoneer 		= new Upgrade("Cannoneer", 		"Add a second cannon", 		false, 5, true); // add omni-cannon to c1

	Upgrade cannoneerii		= new Upgrade("Cannoneer II", 	"Add a third cannon", 		false, 5, true); // add omni-cannon to c2

	Upgrade quartermaster	= new Upgrade("Quartermaster", 	"Shoot twice as often", 	false, 5, true); // increase shoot speed

	Upgrade quartermasterii	= new Upgrade("Quartermaster II","Shoot three times as often", false, 5, true); // further increase shoot speed
	
	Upgrade demolitionist 	= new Upgrade("Demolitionist", 	"Explosive shot", 			false, 5, true); // cannon ball explodes for damage

	Upgrade demolitionistii	= new Upgrade("Demolitionist II",	"Larger explosion", 		false, 5, true); // larger cannon ball explosion

	Upgrade chemist 		= new Upgrade("Alchemist", 		"Increase knockback", 		false, 5, false); // knockback

	Upgrade chemistii		= new Upgrade("Alchemist II", 	"Further increase knockback", false, 5, false); // knockback

	Upgrade captain 		= new Upgrade("Captain", 		"Increase cannonball speed", false, 5, false); // shoot faster

	Upgrade captainii		= new Upgrade("Captain II", 	"Further increase cannonball speed", false, 5, false); // shoot faster
	
	Upgrade navigator 		= new Upgrade("Bucaneer", 		"Increase speed", 			false, 5, false); // speed

	Upgrade navigatorii		= new Upgrade("Buccaner II", 	"Further increase speed", 	false, 5, false); // speed

	Upgrade blacksmith 		= new Upgrade("Powder Monkey", 	"Cannonballs penetrate one enemy", 	false, 5, false); // penetration
	
	Upgrade blacksmithii	= new Upgrade("Powder Monkey II", 	"Cannonballs penetrate infinite enemies", 	false, 5, false); // penetration

	Upgrade shipwright 		= new Upgrade("Shipwright", 	"Start each round with a shield", 	false, 5, false); // start each wave with a shield

	Upgrade shipwrightii 	= new Upgrade("Shipwright II", 	"Shield health increased", 	false, 5, false); // shield has more health

	Upgrade twin 			= new Upgrade("Twins", 			"Mirror shot", 				false, 5, false);

	Upgrade ghost		 	= new Upgrade("Ghost", 			"Shoot through terrain and shields", 	false, 5, false);

	Upgrade magician 		= new Upgrade("Magician", 		"Shrink the ship", 			false, 5, false); // lower the ship size

	Upgrade taskmaster		= new Upgrade("Corsair", 		"Quicker loading speed, slower ship speed", 		false, 5, false); // faster cooldown time

	Upgrade deadeye			= new Upgrade("Deadeye", 		"Increase range", 			false, 5, false); // less gravity

	Upgrade swashbuckler	= new Upgrade("Swashbuckler", 	"Very fast speed, slow cannonball speed", 	false, 5, false);

	Upgrade scallywag		= new Upgrade("Scallywag", 		"Cannonballs lock onto enemies", 		false, 5, false);

	GameObject player;
	/// <summary>
	/// Cached by Initialize so that EnableGoldPanel can pick its wave 9 message.
	/// </summary>
	int waveNum;
	/// <summary>
	/// Sprite the panel had at Awake; Initialize restores it each time so the gold sprite from
	/// waves 4 and 9 does not carry over.
	/// </summary>
	Sprite defaultPanel;
	public Sprite goldPanel;

	/// <summary>
	/// Filled in Awake from children 3 to 7 of this object; index i is button slot i.
	/// </summary>
	private GameObject[] buttonList = new GameObject[5];

	/// <summary>
	/// Slot i of the screen maps to index i here, which the button handlers rely on; it is cleared
	/// at the top of each Initialize.
	/// </summary>
	List<Upgrade> currentUpgradeList = new List<Upgrade>(); // to avoid button duplicates
	/// <summary>
	/// Replaced by a filtered list at the end of each CreateUpgradeList; waves 1 to 3 append to
	/// what the previous build left rather than clearing it.
	/// </summary>
	List<Upgrade> availableUpgradeList = new List<Upgrade>(); // to keep track of what upgrades are in the pool
	/// <summary>
	/// Never cleared in this class, so it spans every wave and drives both tier unlocks and
	/// filtering.
	/// </summary>
	List<Upgrade> purchasedUpgradeList = new List<Upgrade>(); // to keep track of what upgrades the player has bought already

	string defaultText;

	/// <summary>
	/// A value type, so List Contains and Remove match upgrades by comparing all five fields rather
	/// than by reference. The fields above give each upgrade a distinct title. cost toggles the
	/// button's Cost child and officer toggles its Star child.
	/// </summary>
	struct Upgrade {
		public string title;
		public string description;
		public bool cost;
		public int likelyhood;
		public bool officer;

		public Upgrade (string title, string description, bool cost, int likelyhood, bool officer) {
			this.title = title;
			this.description = description;
			this.cost = cost;
			this.likelyhood = likelyhood;
			this.officer = officer;
		}
	} // end upgrade struct

	/// <summary>
	/// GameObject.Find only returns active objects, so UpgradePanel and Message must be active when
	/// this runs.
	/// </summary>
	void Awake() {
		player = GameObject.FindGameObjectWithTag("Player");
		
		defaultPanel = GameObject.Find ("UpgradePanel").GetComponent<Image>().sprite;
		defaultText = GameObject.Find("Message").GetComponent<Text>().text;

		// get all the upgrade buttons from the canvas
		for(int i = 0; i < 5; i++) {
			// Assumes the five buttons are children 3 to 7 in hierarchy order; reordering siblings
			// binds the wrong objects.
			buttonList[i] = transform.GetChild(i + 3).gameObject;
		} // end assigning upgrade buttons
	} // end awake

	public void Initialize() {
		// clear list of duplicates
		currentUpgradeList.Clear();

		// Read fresh on each call. The room count below is 10 minus the wave, so wave 3 shows 7
		// more.
		waveNum = GameObject.Find("Managers").GetComponent<WaveManager>().waveNum;

		// message
		GameObject.Find("Message").GetComponent<Text>().text = "Pick one o' these ruffians to bring aboard. " 
			+ "We've got room fer " + (10 - waveNum) + " more.";

		// Restoring the default sprite before the gold check lets waves 4 and 9 override it and
		// every other wave undo it.
		GameObject.Find("UpgradePanel").GetComponent<Image>().sprite = defaultPanel; 

		// EnableGoldPanel runs after the message above, so its officer text replaces the usual
		// one.
		if (waveNum == 4 || waveNum == 9) {
			EnableGoldPanel();
		}

		// The pool must be rebuilt before any ChooseUpgrade call below, because those calls draw
		// from it.
		CreateUpgradeList(waveNum);

		// Only slots 0 to 2 are filled, so currentUpgradeList ends with three entries in slot
		// order.
		for(int i = 0; i < 5; i++) {
			if (i == 0) {
				Upgrade newUpgrade;
				// if player health is low, show the carpenter upgrade
				if (player.GetComponent<PlayerDeath>().lives < player.GetComponent<PlayerDeath>().maxLives){
					// Lives below the cap force the carpenter into slot zero; otherwise slot zero
					// draws from the pool like the other slots.
					newUpgrade = carpenter;
					PopulateButton(i, newUpgrade);
					currentUpgradeList.Add(newUpgrade);
				}
				else { // else populate it as normal
					newUpgrade = ChooseUpgrade();
					PopulateButton(i, newUpgrade);
					// Adding each pick before the next draw is what keeps ChooseUpgrade from
					// repeating it in later slots.
					currentUpgradeList.Add(newUpgrade);
				}
			}
			if (i == 1) {
				Upgrade newUpgrade = ChooseUpgrade();
				PopulateButton(i, newUpgrade);
				currentUpgradeList.Add(newUpgrade);
			}
			if (i == 2) {
				Upgrade newUpgrade = ChooseUpgrade();
				PopulateButton(i, newUpgrade);
				currentUpgradeList.Add(newUpgrade);
			}
		} // end populating 3 buttons
	} // end initialize

	/// <summary>
	/// Called only on waves 4 and 9; on wave 9 the officer message is overwritten with the
	/// final-hand text.
	/// </summary>
	void EnableGoldPanel () {
		GameObject.Find("Message").GetComponent<Text>().text = 
			"Now these are some real salty dogs. Pick one to serve as an officer.";
		if (waveNum == 9) {
			GameObject.Find("Message").GetComponent<Text>().text = 
			"Blimey! This'll be the last hand we can fit on board.";
		}
		GameObject.Find("UpgradePanel").GetComponent<Image>().sprite = goldPanel;
	}

	/// <summary>
	/// Builds the offer pool for a wave. Waves below 4 get base crew, wave 4 gets the three officer
	/// bases, waves 5 to 8 get a wider crew set with unlocks, and wave 9 gets officers with their
	/// II tiers. Waves above 9 match no branch, so the previous pool is only filtered again.
	/// </summary>
	void CreateUpgradeList(int waveNum) {
		// if wave 1 to 3
		if (waveNum < 4) {
			availableUpgradeList.Add(chemist);
			availableUpgradeList.Add(navigator);
			availableUpgradeList.Add(shipwright);
			availableUpgradeList.Add(blacksmith);
			availableUpgradeList.Add(deadeye);
			
			availableUpgradeList.Add(captain);

			// A II tier joins only once its base is in purchasedUpgradeList; the final filter then
			// drops the bought base.
			if (purchasedUpgradeList.Contains(chemist)) {
				availableUpgradeList.Add(chemistii);
			}
			if (purchasedUpgradeList.Contains(shipwright)) {
				availableUpgradeList.Add(shipwrightii);
			}
			if (purchasedUpgradeList.Contains(navigator)) {
				availableUpgradeList.Add(navigatorii);
			}
			if (purchasedUpgradeList.Contains(blacksmith)) {
				availableUpgradeList.Add(blacksmithii);
			}
		}

		// Clearing here drops anything left from waves 1 to 3, so wave 4 offers officers only.
		if (waveNum == 4) {
			availableUpgradeList.Clear();
			availableUpgradeList.Add(demolitionist);
			availableUpgradeList.Add(quartermaster);
			availableUpgradeList.Add(cannoneer);
		}

		// if wave 5 to 8
		if (waveNum > 4 && waveNum < 9) {
			availableUpgradeList.Clear();
			availableUpgradeList.Add(magician);
			availableUpgradeList.Add(taskmaster);
			availableUpgradeList.Add(twin);
			

			availableUpgradeList.Add(chemist);
			availableUpgradeList.Add(navigator);
			availableUpgradeList.Add(shipwright);
			availableUpgradeList.Add(blacksmith);

			availableUpgradeList.Add(captain);
		
			if (purchasedUpgradeList.Contains(captain)) {
				availableUpgradeList.Add(captainii);
			}
			if (purchasedUpgradeList.Contains(chemist)) {
				availableUpgradeList.Add(chemistii);
			}
			if (purchasedUpgradeList.Contains(navigator)) {
				availableUpgradeList.Add(navigatorii);
			}
			if (purchasedUpgradeList.Contains(blacksmith)) {
				availableUpgradeList.Add(blacksmithii);
			}
			// Special roles need a prior purchase: ghost after chemistii, swashbuckler after
			// navigatorii, scallywag after deadeye.
			if (purchasedUpgradeList.Contains(chemistii)) {
				availableUpgradeList.Add(ghost);
			}
			if (purchasedUpgradeList.Contains(navigatorii)) {
				availableUpgradeList.Add(swashbuckler);
			}
			if (purchasedUpgradeList.Contains(deadeye)) {
				availableUpgradeList.Add(scallywag);
			}
		}

		// if wave 9
		if (waveNum == 9) {
			availableUpgradeList.Clear();
			availableUpgradeList.Add(demolitionist);
			availableUpgradeList.Add(quartermaster);
			availableUpgradeList.Add(cannoneer);

			// Example: with quartermaster bought on wave 4, the filtered wave 9 pool is
			// demolitionist, cannoneer and quartermasterii.
			if (purchasedUpgradeList.Contains(quartermaster)) {
				availableUpgradeList.Add(quartermasterii);
			}
			if (purchasedUpgradeList.Contains(cannoneer)) {
				availableUpgradeList.Add(cannoneerii);
			}
			if (purchasedUpgradeList.Contains(demolitionist)) {
				availableUpgradeList.Add(demolitionistii);
			}
		}

		print ("Wave " + waveNum + " available upgrades: ");

		// Drops duplicates from repeated appends and anything already purchased, keeping
		// first-seen order. For example, on wave 2 after buying chemist, chemist is dropped and
		// chemistii stays.
		List<Upgrade> newUpgradeList = new List<Upgrade>();
		foreach(Upgrade tempUpgrade in availableUpgradeList) {
			if (!newUpgradeList.Contains(tempUpgrade) && !(purchasedUpgradeList.Contains(tempUpgrade))) {
				newUpgradeList.Add(tempUpgrade);
				print(tempUpgrade.title);
			}
		}
		availableUpgradeList = newUpgradeList;
	}

	/// <summary>
	/// Draws a uniform random index into the pool and retries while that entry is already in
	/// currentUpgradeList, giving up after 100 draws with error. For example, a two-entry pool
	/// filling three slots leaves the third slot with error.
	/// </summary>
	Upgrade ChooseUpgrade() {
		int i = 100;
		bool choosing = true;
		while(choosing) {
			int r = Random.Range(0, availableUpgradeList.Count); // pick an upgrade
			if (currentUpgradeList.Contains(availableUpgradeList[r])) {
				choosing = true;
			}
			else { // if upgrade doesn't exist in current upgrade screen
				choosing = false;
				return availableUpgradeList[r]; // return this upgrade
			}
			i--;
			if (i <= 0) {
				return error;
			}
		} // end while
		return error;
	} // END CHOOSE UPGRADE

	/// <summary>
	/// Child 0 of the button takes the title and child 1 the description. Cost and Star children
	/// are matched by name and switched on or off explicitly, since the same buttons are reused
	/// every wave.
	/// </summary>
	void PopulateButton(int buttonNum, Upgrade upgrade) {
		buttonList[buttonNum].transform.GetChild(0).GetComponent<Text>().text = upgrade.title;
		buttonList[buttonNum].transform.GetChild(1).GetComponent<Text>().text = upgrade.description;

		// enable cost if the upgrade has a cost
		if (upgrade.cost) {
			foreach(Transform child in buttonList[buttonNum].transform) {
				if (child.name == "Cost") {
					child.gameObject.SetActive(true);
				}
			}
		} else { // disable the cost if free
			foreach(Transform child in buttonList[buttonNum].transform) {
				if (child.name == "Cost") {
					child.gameObject.SetActive(false);
				}
			}
		}
		// if its an officer role
		if (upgrade.officer) {
			foreach(Transform child in buttonList[buttonNum].transform) {
				if (child.name == "Star") {
					child.gameObject.SetActive(true);
				}
			}
		} else { // disable the star if not an officer
			foreach(Transform child in buttonList[buttonNum].transform) {
				if (child.name == "Star") {
					child.gameObject.SetActive(false);
				}
			}
		}
	} // END POPULATE BUTTON
	/// <summary>
	/// The slot index selects the matching currentUpgradeList entry that Initialize filled.
	/// </summary>
	public void ButtonOne() {
		DoEffect(currentUpgradeList[0]);
	}

	public void ButtonTwo() {
		DoEffect(currentUpgradeList[1]);
	}

	public void ButtonThree() {
		DoEffect(currentUpgradeList[2]);
	}

	public void ButtonFour() {
		DoEffect(currentUpgradeList[3]);
	}

	public void ButtonFive() {
		DoEffect(currentUpgradeList[4]);
	}

	void DoEffect(Upgrade up) {
		print ("Wave " + GameObject.Find("Managers").GetComponent<WaveManager>().waveNum 
		+ " chosen upgrade: " + up.title);

		// The upgradePanel moves down 95 units for the wave 1 pick and 54.5 for later ones, while
		// each title is appended as a new line to upgradeText.
		if( GameObject.Find("Managers").GetComponent<WaveManager>().waveNum == 1 ) {
			upgradePanel.GetComponent<RectTransform>().anchoredPosition -= Vector2.up * 95.0f;
		}
		else {
			upgradePanel.GetComponent<RectTransform>().anchoredPosition -= Vector2.up * 54.5f;
		}

		GameObject.Find("ButtonSound").GetComponent<AudioSource>().Play();

		Text texty = upgradeText.GetComponent<Text>();
		// Next, the purchase is recorded for later CreateUpgradeList filtering and tier unlocks,
		// and the first equal entry is removed from the current pool.
		texty.text += up.title + "\n";

		// add upgrade to purchasedUpgradeList
		purchasedUpgradeList.Add(up);

		// remove the upgrade from available upgrades
		availableUpgradeList.Remove(up);

			// APPLY EFFECT

		if (up.title == carpenter.title) {
			// Adds two lives, then raises the cap to match if they pass it. For example, 3 of 4
			// becomes 5 of 5, and 1 of 4 becomes 3 of 4.
			// Only the icon at the new cap index is enabled.
			player.GetComponent<PlayerDeath>().lives++;
			player.GetComponent<PlayerDeath>().lives++;
			player.GetComponent<PlayerDeath>().maxLives = Mathf.Max(player.GetComponent<PlayerDeath>().maxLives, player.GetComponent<PlayerDeath>().lives);
			GameObject.Find("Health Circle").transform.GetChild(player.GetComponent<PlayerDeath>().maxLives - 1).GetComponent<Image>().enabled = true;
		}
		// Effects are chosen by title string equality, so each title must stay unique; some
		// branches assign values while others add or multiply.
		if (up.title == captain.title) { // projectile speeds in fire2, movement in playerMovement
			player.GetComponent<FIRE2>().ballSpeed += 2.5f;
			player.GetComponent<FIRE2>().gravity *= 1.5f;
		}
		// Stacked with captain, this totals ballSpeed +5 and gravity ×2.25.
		if (up.title == captainii.title) {
			player.GetComponent<FIRE2>().ballSpeed += 2.5f;
			player.GetComponent<FIRE2>().gravity *= 1.5f;
		}
		// Cuts ballSpeed by 5 and halves gravity while adding 3 to maxSpeed.
		if (up.title == swashbuckler.title) {
			player.GetComponent<FIRE2>().ballSpeed -= 5.0f;
			player.GetComponent<FIRE2>().gravity *= 0.5f;
			player.GetComponent<PlayerMovement>().maxSpeed += 3.0f;
		}
		// Each cannon level deactivates the previous OmniCannon child and activates the next, C1
		// to C2 here. The quartermaster removal lasts only until a CreateUpgradeList call clears
		// and rebuilds the pool, as on wave 9.
		if (up.title == cannoneer.title) {
			foreach (Transform child in(player.transform.Find("OmniCannon"))) {
				if (child.name == "C1") {
					child.gameObject.SetActive(false);
				}
				if (child.name == "C2") {
					child.gameObject.SetActive(true);
				}
			}
			// remove quartermaster from available upgrades
			availableUpgradeList.Remove(quartermaster);
		}

		// Swaps C2 off and C3 on, so the third-cannon child takes the place of the second.
		if (up.title == cannoneerii.title) {
			foreach (Transform child in(player.transform.Find("OmniCannon"))) {
				if (child.name == "C2") {
					child.gameObject.SetActive(false);
				}
				if (child.name == "C3") {
					child.gameObject.SetActive(true);
				}
			}
		}
		// Knockback is assigned rather than added, so chemistii sets 0.3 whatever came before.
		if (up.title == chemist.title) {
			player.GetComponent<FIRE2>().knockback = 0.2f;
		}
		if (up.title == chemistii.title) {
			player.GetComponent<FIRE2>().knockback = 0.3f;
		}
		// Each quartermaster tier adds one reload slot and shows the matching cannonball
		// indicator.
		if (up.title == quartermaster.title) {
			player.GetComponent<FIRE2>().reloadSlots++;
			GameObject.Find("CannonballIndicator2").GetComponent<Image>().enabled = true;
		}
		if (up.title == quartermasterii.title) {
			player.GetComponent<FIRE2>().reloadSlots++;
			GameObject.Find("CannonballIndicator3").GetComponent<Image>().enabled = true;
		}

		// The navigator tiers add 1 and then 0.5 to maxSpeed, 1.5 in total.
		if (up.title == navigator.title) {
			player.GetComponent<PlayerMovement>().maxSpeed += 1.0f;
		}
		if (up.title == navigatorii.title) {
			player.GetComponent<PlayerMovement>().maxSpeed += 0.5f;
		}
		// Penetration is assigned: 2 for blacksmith, 10 for blacksmithii.
		if (up.title == blacksmith.title) {
			player.GetComponent<FIRE2>().penetration = 2;
		}
		if (up.title == blacksmithii.title) {
			player.GetComponent<FIRE2>().penetration = 10;
		}
		// Marks all three shields as bought with refresh health 1; shipwrightii below raises only
		// FrontShield to 2.
		if (up.title == shipwright.title) {
			GameObject.Find("FrontShield").GetComponent<ShieldController>().purchased = true;
			GameObject.Find("FrontShield").GetComponent<ShieldController>().refreshHealth = 1;
			GameObject.Find("RightShield").GetComponent<ShieldController>().purchased = true;
			GameObject.Find("RightShield").GetComponent<ShieldController>().refreshHealth = 1;
			GameObject.Find("LeftShield").GetComponent<ShieldController>().purchased = true;
			GameObject.Find("LeftShield").GetComponent<ShieldController>().refreshHealth = 1;
		}
		if (up.title == shipwrightii.title) {
			GameObject.Find("FrontShield").GetComponent<ShieldController>().refreshHealth = 2;
		}
		if (up.title == twin.title) {
			player.GetComponent<FIRE2>().twinShot = true;
		}
		if (up.title == scallywag.title) {
			player.GetComponent<FIRE2>().oracle = true;
		}
		if (up.title == ghost.title) {
			player.GetComponent<FIRE2>().ghost = true;
		}
		// bomb holds the explosion tier, 1 and then 2.
		if (up.title == demolitionist.title) {
			player.GetComponent<FIRE2>().bomb = 1;
		}
		if (up.title == demolitionistii.title) {
			player.GetComponent<FIRE2>().bomb = 2;
		}
		// Lowers cannonCool by 0.13 and maxSpeed by 0.75.
		if (up.title == taskmaster.title) {
			player.GetComponent<FIRE2>().cannonCool -= 0.13f;
			player.GetComponent<PlayerMovement>().maxSpeed -= 0.75f;
		}
		// Gravity changes multiply together, so deadeye with captain gives 1.5 × 0.3 = 0.45 of the
		// starting value.
		if (up.title == deadeye.title) {
			player.GetComponent<FIRE2>().gravity *= 0.3f;
		}
		// Scale is set to half outright rather than multiplied, and maxSpeed drops by 0.25.
		if (up.title == magician.title) {
			player.transform.localScale = Vector3.one * 0.5f;
			player.GetComponent<PlayerMovement>().maxSpeed -= 0.25f;
		}

		// Closing and RefreshShield run after every field above is set, so this pick's shield
		// values are already in place.
		GameObject.Find("Managers").GetComponent<WaveManager>().CloseUpgradeScreen();

		// refresh shields
		GameObject.Find("FrontShield").GetComponent<ShieldController>().RefreshShield();
		GameObject.Find("RightShield").GetComponent<ShieldController>().RefreshShield();
		GameObject.Find("LeftShield").GetComponent<ShieldController>().RefreshShield();
	} // END DOEFFECT
} // end upgrade manager
