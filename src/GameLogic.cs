/*
 * Runs the glider game as a singleton: it loads saved stats and upgrades, starts each glide,
 * watches the glider's distance until the course end, and on GameOver tallies coins, distance and
 * stars, saves them and raises achievement events. Update acts on gameState: while Playing it
 * checks for the finish and the pause key, in GameOver it shows a results screen. Saved values
 * live in PersistentData's table under keys starting with Configuration.gameNamePrefix. A glide
 * runs SetupNewGame, then StartGlide, then GameOver, which GlideCompleted also calls.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Update acts only on Playing and GameOver; Paused covers the finish sequence, and TitleScreen
/// controls platform regeneration and popups.
/// </summary>
public enum GameState
{
  TitleScreen,
  Playing,
  Paused,
  GameOver
}

public class GameLogic : MonoBehaviour
{
  /// <summary>
  /// Set in Awake, so instance is null until a GameLogic has awoken and refers to the last one to
  /// do so.
  /// </summary>
  private static GameLogic gameRef;
  private bool seenTutorial;
  private bool showedResults; //ensures results only display once per game
  private Rect hudRect;
  /// <summary>
  /// Found by name in Awake; StartGlide adds a new LaunchGame component to it for every glide.
  /// </summary>
  private GameObject launchGameObject;

  public GameState gameState = GameState.TitleScreen;

  /// <summary>
  /// Spendable balance: OnUpgradePurchase subtracts costs from it, while in this class totalStars
  /// only grows by each glide's starsThisGlide.
  /// </summary>
  public int starsCollected;
  public int starsThisGlide;
  public int totalStars;
  public int awCoinsCollected;
  public int awCoinsSent;
  /// <summary>
  /// Reset from GHGameConfig.baseNumBounces each game; StartGlide makes the water a trigger when it
  /// is zero.
  /// </summary>
  public int bounces;
  public float fuel;
  /// <summary>
  /// Snapshot of fuel taken in StartGlide after upgrades are applied.
  /// </summary>
  public float maxFuel;
  public GUIManager guiManager;
  public Vector3 playerStartPostition;
	
  public GliderController glider;
  public AchievementManager achievementManager;
  public UpgradeManager upgradeManager;
  public NixParticles nixParticles;
  public GameObject distanceMarker;
  public GameObject endScene;
  public GameObject airShip;
  public PersistentData data;
  public SoundManager soundManager;
  public GliderWater water;
  /// <summary>
  /// The glider's raw world x while Playing, not an offset from playerStartPostition.
  /// </summary>
  public float distanceTravelled;
  public float longestDistance;
  public float totalDistance;
  public int numGlides;
  public int gameWins;
  public int perfectLaunches;
  public int coinsEarnedForDistance;
  /// <summary>
  /// Kept within 0 to GHGameConfig.speedFactorMaxIndex by SpeedFactorChanged and reset to 0 in
  /// SetupNewGame.
  /// </summary>
  public int speedFactorIndex;	
  public float speedFactorIncrement;
  public float upgradedGliderSpeed;

  public static GameLogic instance
  {
    get { return gameRef; }
  }

  /// <summary>
  /// True while playing, or on the title screen until results have been shown; SetupNewGame clears
  /// showedResults again.
  /// </summary>
  public bool canDisplayPopup
  {
      get {
          return (gameState == GameState.Playing || (gameState == GameState.TitleScreen && !showedResults));
      }
  }
  void Awake()
  {
    gameRef = this;
    launchGameObject = GameObject.Find("LaunchGame");
    // DontRequireReceiver avoids an error when nothing on this object or its children handles
    // GeneratePlatforms.
    BroadcastMessage("GeneratePlatforms", SendMessageOptions.DontRequireReceiver);
    playerStartPostition = glider.transform.position;
    // Places the end scene 27 units short of the finish; with totalDistance 2000 it sits at x =
    // 1973.
    endScene.transform.position = new Vector3(GHGameConfig.totalDistance - 27, 0, 0);
  }

  void Start()
  {
    // InitUpgrades must come first, because loading in SetupNewGame builds keys from
    // availableUpgrades and restores purchases into them.
    InitUpgrades();
    SetupNewGame();
  }

  void Update()
  {		
    switch (gameState)
    {
      case GameState.Playing:
        distanceTravelled = glider.transform.position.x;
        // GlideCompleted sets Paused before its first yield, and that part runs inside
        // StartCoroutine, so it is started only once per finish.
        if (distanceTravelled >= GHGameConfig.totalDistance)
        {
          StartCoroutine(GlideCompleted());
        }
        if (Input.GetKeyUp(KeyCode.P)) 
        {
          // Zero timeScale freezes scaled time and physics, but gameState stays Playing, so this
          // branch still runs each frame.
          Time.timeScale = 0;
      	  guiManager.ShowGui("Pause");
        }
        break;
      case GameState.GameOver:
        // This branch repeats on every frame while the state is GameOver, rebroadcasting CleanUp
        // and reopening the results screen until another call changes gameState.
        BroadcastMessage("CleanUp", SendMessageOptions.DontRequireReceiver);
        showedResults = true;
        guiManager.CloseAll();
        // Without the AW connection the basic results are shown; with it, saved UserName and
        // Password keys choose ResultsUsername over Results.
        if(!Configuration.useAWConnection)
    	{
        	guiManager.ShowGui("BasicResults");
    	}
    	else if(PlayerPrefs.HasKey(Configuration.gameNamePrefix + "UserName") && PlayerPrefs.HasKey(Configuration.gameNamePrefix + "Password"))
    	{
        	guiManager.ShowGui("ResultsUsername");
    	}
    	else
    	{
        	guiManager.ShowGui("Results");
		}
        break;
    }
  }

  /// <summary>
  /// Deletes the saved stats, one key per upgrade name and per achievement dataName, and the
  /// GameData marker that SavePersistentData writes.
  /// </summary>
  public void DeletePersistentData()
  {
    List<string> values = new List<string>();
    values.Add(Configuration.gameNamePrefix + "stars");
    values.Add(Configuration.gameNamePrefix + "awCoins");
    values.Add(Configuration.gameNamePrefix + "distance");
    values.Add(Configuration.gameNamePrefix + "totalDistance");
    values.Add(Configuration.gameNamePrefix + "numGlides");
    values.Add(Configuration.gameNamePrefix + "awCoinsSent");
    values.Add(Configuration.gameNamePrefix + "totalStars");
    values.Add(Configuration.gameNamePrefix + "gameWins");

    foreach (GHUpgrade upgrade in upgradeManager.availableUpgrades)
    {
      values.Add(Configuration.gameNamePrefix + upgrade.upgradeName);
    }

    foreach (Achievement achievement in achievementManager.achievements)
    {
      values.Add(Configuration.gameNamePrefix + achievement.dataName);
    }

    values.Add(Configuration.gameNamePrefix + "GameData");

    data.Delete(values);
  }

  /// <summary>
  /// Builds the key list, has PersistentData load exactly those keys, then parses them into fields,
  /// purchases and unlocks.
  /// </summary>
  void LoadPersistentData()
  {
    List<string> values = new List<string>();
    values.Add(Configuration.gameNamePrefix + "stars");
    values.Add(Configuration.gameNamePrefix + "awCoins");
    values.Add(Configuration.gameNamePrefix + "distance");
    values.Add(Configuration.gameNamePrefix + "totalDistance");
    values.Add(Configuration.gameNamePrefix + "numGlides");
    values.Add(Configuration.gameNamePrefix + "awCoinsSent");
    values.Add(Configuration.gameNamePrefix + "totalStars");
    values.Add(Configuration.gameNamePrefix + "gameWins");
    values.Add(Configuration.gameNamePrefix + "perfectLaunches");

    foreach (GHUpgrade upgrade in upgradeManager.availableUpgrades)
    {
      values.Add(Configuration.gameNamePrefix + upgrade.upgradeName);
    }

    foreach (Achievement achievement in achievementManager.achievements)
    {
      values.Add(Configuration.gameNamePrefix + achievement.dataName);
    }

    data.Load(values);

    // A stored value that is not a valid number makes Parse throw, leaving the fields after it
    // unchanged.
    awCoinsCollected = int.Parse(data.data[Configuration.gameNamePrefix + "awCoins"].ToString());
    starsCollected = int.Parse(data.data[Configuration.gameNamePrefix + "stars"].ToString());
    longestDistance = float.Parse(data.data[Configuration.gameNamePrefix + "distance"].ToString());
    totalDistance = float.Parse(data.data[Configuration.gameNamePrefix + "totalDistance"].ToString());
    numGlides = int.Parse(data.data[Configuration.gameNamePrefix + "numGlides"].ToString());
    awCoinsSent = int.Parse(data.data[Configuration.gameNamePrefix + "awCoinsSent"].ToString());
    totalStars = int.Parse(data.data[Configuration.gameNamePrefix + "totalStars"].ToString());
    gameWins = int.Parse(data.data[Configuration.gameNamePrefix + "gameWins"].ToString());
    perfectLaunches = int.Parse(data.data[Configuration.gameNamePrefix + "perfectLaunches"].ToString());

    foreach (GHUpgrade upgrade in upgradeManager.availableUpgrades)
    {
      // SetActive is called when the upgrade's slot has no active upgrade or one with a lower
      // upgradeIndex than this purchase.
      if (data.data[Configuration.gameNamePrefix + upgrade.upgradeName].ToString() == "1")
      {
        upgrade.purchased = true;
        string upType = (upgrade as IUpgradable).GetUpgradeSlot();
        
        if (upgradeManager.activeUpgrades.ContainsKey(upType))
        {
          if (upgradeManager.activeUpgrades[upType].upgradeIndex < upgrade.upgradeIndex)
          {
            upgradeManager.SetActive(upgrade);
          }
        }
        else
        {
          upgradeManager.SetActive(upgrade);
        }
      }
    }

    foreach (Achievement achievement in achievementManager.achievements)
    {
      // Restoring sets unlocked directly instead of calling Unlock, so loaded achievements are not
      // queued or sent to analytics.
      if (data.data[Configuration.gameNamePrefix + achievement.dataName].ToString() == "1")
      {
        achievement.unlocked = true;
      }
    }

  }

  public void SetupNewGame()
  {
    guiManager.CloseAll();
    showedResults = false;

    // Only on the title screen; a restart from GameOver keeps the current platforms.
    if (gameState == GameState.TitleScreen)
    {
      // Regenerate platforms (shuffle)
      BroadcastMessage("GeneratePlatforms", SendMessageOptions.DontRequireReceiver);
    }

    seenTutorial = true;

    // Reloading overwrites the stat fields with stored values, which SavePersistentData keeps
    // current after each game and purchase.
    LoadPersistentData();
    if (seenTutorial)
    {
      // Per-glide values go back to GHGameConfig defaults here; StartGlide then calls
      // ApplyUpgrades after these resets.
      distanceTravelled = 0;
      speedFactorIndex = 0;
      starsThisGlide = 0;
      bounces = GHGameConfig.baseNumBounces;
      fuel = GHGameConfig.baseFuel;
      speedFactorIncrement = GHGameConfig.speedFactorIncrement;
      upgradedGliderSpeed = GHGameConfig.baseGliderSpeed;
      glider.maxSpeed = GHGameConfig.baseGliderSpeed;
      Camera.main.GetComponent<GliderCamera>().followTransform = true;

      MiniGameUtils.ChangeLayerWithChildren(airShip, LayerMask.NameToLayer("Default"));

      UpdateDistanceMarker();
      StartGlide();
    }
    else
    {
      LoadPersistentData();
      guiManager.ShowGui("Instructions");
      seenTutorial = true;
    }

  }

  public void StartGlide()
  {
    // Fireworks are switched off again in case the previous glide reached the finish.
    endScene.GetComponentInChildren<Fireworks>().DisplayFireworks(false);
    upgradeManager.ApplyUpgrades();
    // Taken after ApplyUpgrades, so any fuel change made there is part of maxFuel.
    maxFuel = fuel;
    if (bounces == 0)
    {
      // A trigger collider does not block, so with no bounces the glider passes into the water
      // instead of colliding with it.
      water.GetComponent<Collider>().isTrigger = true;
    }
    else
    {
      water.GetComponent<Collider>().isTrigger = false;
    }
    water.waterSplash.GetComponent<Collider>().enabled = true;

    // A new LaunchGame component is added each glide, on the object found in Awake.
    LaunchGame launch = launchGameObject.AddComponent<LaunchGame>();
    launch.StartLaunch();
    glider.OnStartGlide();
    guiManager.ShowGui("LaunchGame");
    guiManager.ShowGui("HUD");
    // Playing is set last, after the launch, glider and screens are started.
    gameState = GameState.Playing;
  }

  public void GameOver()
  {
    gameState = GameState.GameOver;
    glider.OnGameOver();

    // Coins are whole multiples of distancePerCoin: 123 m at 5 m per coin gives (int)24.6 = 24
    // coins.
    coinsEarnedForDistance = (int)(distanceTravelled / GHGameConfig.distancePerCoin);
    awCoinsCollected += coinsEarnedForDistance;
    totalDistance += distanceTravelled;
    totalStars += starsThisGlide;
    numGlides++;

    if (distanceTravelled > longestDistance)
    {
      longestDistance = distanceTravelled;
    }

    // Saved before the achievement event, so anything unlocked by it is stored only at the next
    // SavePersistentData.
    SavePersistentData();
    Hashtable achievementsArg = new Hashtable();
    achievementsArg.Add(AchievementEventType.GameOver, true);
    instance.achievementManager.AchievementEvent(achievementsArg);
    if (Configuration.isKongregate)
    {
      SubmitScores();
    }
  }

  public void OnUpgradePurchase(GHUpgrade upgrade)
  {
    // Deducts the cost, reports UpgradePurchased with value 1, then saves.
    starsCollected -= upgrade.upgradeCost;
    Hashtable achievementsArg = new Hashtable();
    achievementsArg.Add(AchievementEventType.UpgradePurchased, 1);
    achievementManager.AchievementEvent(achievementsArg);
    SavePersistentData();
  }

  void SubmitScores()
  {
    
  }

  public void SpeedFactorChanged(int change)
  {
    speedFactorIndex += change;
    // With defaults, upgradedGliderSpeed 5 and increment 0.5: index 3 gives maxSpeed 6.5, and any
    // larger index clamps to 5, giving 7.5.
    speedFactorIndex = Mathf.Clamp(speedFactorIndex, 0, GHGameConfig.speedFactorMaxIndex);
    glider.maxSpeed = upgradedGliderSpeed + (speedFactorIndex * speedFactorIncrement);
    Hashtable achievementsArg = new Hashtable();
    achievementsArg.Add(AchievementEventType.SpeedFactor, speedFactorIndex);
    achievementManager.AchievementEvent(achievementsArg);
  }
	
  public void SavePersistentData()
  {
    // data.data must already hold a table from LoadPersistentData, or these writes fail on null.
    data.data[Configuration.gameNamePrefix + "awCoins"] = awCoinsCollected.ToString();
    data.data[Configuration.gameNamePrefix + "stars"] = starsCollected.ToString();
    data.data[Configuration.gameNamePrefix + "distance"] = longestDistance.ToString();
    data.data[Configuration.gameNamePrefix + "totalDistance"] = totalDistance.ToString();
    data.data[Configuration.gameNamePrefix + "numGlides"] = numGlides.ToString();
    data.data[Configuration.gameNamePrefix + "awCoinsSent"] = awCoinsSent.ToString();
    data.data[Configuration.gameNamePrefix + "totalStars"] = totalStars.ToString();
    data.data[Configuration.gameNamePrefix + "gameWins"] = gameWins.ToString();
    data.data[Configuration.gameNamePrefix + "perfectLaunches"] = perfectLaunches.ToString();

    foreach (GHUpgrade upgrade in upgradeManager.availableUpgrades)
    {
      // Flags are written as "1" or "0", matching the "1" checks in LoadPersistentData.
      if (upgrade.purchased == true)
      {
        data.data[Configuration.gameNamePrefix + upgrade.upgradeName] = "1";
      }
      else
      {
        data.data[Configuration.gameNamePrefix + upgrade.upgradeName] = "0";
      }
    }

    foreach (Achievement achievement in achievementManager.achievements)
    {
      if (achievement.unlocked)
      {
        data.data[Configuration.gameNamePrefix + achievement.dataName] = "1";
      }
      else
      {
        data.data[Configuration.gameNamePrefix + achievement.dataName] = "0";
      }
    }

    data.Save();

    // A marker key written straight to PlayerPrefs; DeletePersistentData removes it and
    // LoadPersistentData never reads it.
    PlayerPrefs.SetString(Configuration.gameNamePrefix + "GameData", "gliderGame");
  }

  void UpdateDistanceMarker()
  {
    // Zero means no glide has been recorded, so the marker keeps its scene position.
    if (longestDistance == 0)
    {
      return;
    }
    else
    {
      // Placed at x = longestDistance, the same scale as distanceTravelled; e.g. 312.7 shows
      // "312m" because the cast truncates.
      distanceMarker.transform.position = new Vector3(longestDistance, -3.45f, 0);
      distanceMarker.GetComponentInChildren<TextMesh>().text = (int)longestDistance + "m";
    }
  }

  /// <summary>
  /// Adds twenty upgrades, five each of four kinds, to availableUpgrades; this order is the order
  /// they are loaded and saved.
  /// </summary>
  private void InitUpgrades()
  {
    FuelUpgrade fuelUpgrade1 = new FuelUpgrade(15f, "Fuel 1", 10, 0);
    FuelUpgrade fuelUpgrade2 = new FuelUpgrade(35f, "Fuel 2", 100, 1);
    FuelUpgrade fuelUpgrade3 = new FuelUpgrade(55f, "Fuel 3", 200, 2);
    FuelUpgrade fuelUpgrade4 = new FuelUpgrade(70f, "Fuel 4", 400, 3);
    FuelUpgrade fuelUpgrade5 = new FuelUpgrade(90f, "Fuel 5", 600, 4);

    upgradeManager.availableUpgrades.Add(fuelUpgrade1);
    upgradeManager.availableUpgrades.Add(fuelUpgrade2);
    upgradeManager.availableUpgrades.Add(fuelUpgrade3);
    upgradeManager.availableUpgrades.Add(fuelUpgrade4);
    upgradeManager.availableUpgrades.Add(fuelUpgrade5);

    WaterBounceUpgrade waterBounceUpgrade1 = new WaterBounceUpgrade(2, "Water Bounce 1", 10, 0);
    WaterBounceUpgrade waterBounceUpgrade2 = new WaterBounceUpgrade(5, "Water Bounce 2", 100, 1);
    WaterBounceUpgrade waterBounceUpgrade3 = new WaterBounceUpgrade(8, "Water Bounce 3", 200, 2);
    WaterBounceUpgrade waterBounceUpgrade4 = new WaterBounceUpgrade(11, "Water Bounce 4", 400, 3);
    WaterBounceUpgrade waterBounceUpgrade5 = new WaterBounceUpgrade(15, "Water Bounce 5", 600, 4);

    upgradeManager.availableUpgrades.Add(waterBounceUpgrade1);
    upgradeManager.availableUpgrades.Add(waterBounceUpgrade2);
    upgradeManager.availableUpgrades.Add(waterBounceUpgrade3);
    upgradeManager.availableUpgrades.Add(waterBounceUpgrade4);
    upgradeManager.availableUpgrades.Add(waterBounceUpgrade5);

    AirCurrentUpgrade airCurrentUpgrade1 = new AirCurrentUpgrade(1f, "Air Current 1", 10, 0);
    AirCurrentUpgrade airCurrentUpgrade2 = new AirCurrentUpgrade(1.5f, "Air Current 2", 100, 1);
    AirCurrentUpgrade airCurrentUpgrade3 = new AirCurrentUpgrade(2f, "Air Current 3", 200, 2);
    AirCurrentUpgrade airCurrentUpgrade4 = new AirCurrentUpgrade(2.5f, "Air Current 4", 400, 3);
    AirCurrentUpgrade airCurrentUpgrade5 = new AirCurrentUpgrade(2.75f, "Air Current 5", 600, 4);

    upgradeManager.availableUpgrades.Add(airCurrentUpgrade1);
    upgradeManager.availableUpgrades.Add(airCurrentUpgrade2);
    upgradeManager.availableUpgrades.Add(airCurrentUpgrade3);
    upgradeManager.availableUpgrades.Add(airCurrentUpgrade4);
    upgradeManager.availableUpgrades.Add(airCurrentUpgrade5);

    PowerUpgrade powerUpgrade1 = new PowerUpgrade(1.5f, "Glider Speed 1", 10, 0);
    PowerUpgrade powerUpgrade2 = new PowerUpgrade(2.5f, "Glider Speed 2", 100, 1);
    PowerUpgrade powerUpgrade3 = new PowerUpgrade(4f, "Glider Speed 3", 200, 2);
    PowerUpgrade powerUpgrade4 = new PowerUpgrade(6f, "Glider Speed 4", 400, 3);
    PowerUpgrade powerUpgrade5 = new PowerUpgrade(7f, "Glider Speed 5", 600, 4);

    upgradeManager.availableUpgrades.Add(powerUpgrade1);
    upgradeManager.availableUpgrades.Add(powerUpgrade2);
    upgradeManager.availableUpgrades.Add(powerUpgrade3);
    upgradeManager.availableUpgrades.Add(powerUpgrade4);
    upgradeManager.availableUpgrades.Add(powerUpgrade5);
  }

  private IEnumerator GlideCompleted()
  {
    // Paused stops Update from checking distance, so this sequence starts once.
    gameState = GameState.Paused;
    
    GliderCamera gliderCam = Camera.main.GetComponent<GliderCamera>();
    gliderCam.followTransform = false;

    glider.OnGlideComplete();
    endScene.GetComponentInChildren<Fireworks>().DisplayFireworks(true);

    // Counted before the 5 second wait, and GameOver saves it with the other stats.
    gameWins++;
    Hashtable gameWinArgs = new Hashtable();
    gameWinArgs.Add(AchievementEventType.GameWin, true);
    achievementManager.AchievementEvent(gameWinArgs);
    yield return new WaitForSeconds(5f);
    if (Analytics.Instance != null)
    {
      Analytics.gua.sendEventHit("Gameplay", "/aw_glider_game_Completed", null, -1);
    }
    GameOver();
  }

}
