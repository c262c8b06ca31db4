/*
 * Runs the turn-based marble game as a state machine that the main behaviour drives once per frame
 * through OnUpdate. OnUpdate first forces GameOver when no normal marbles are left, and then calls
 * exactly one handler, chosen by gameStatus. Each handler watches for its trigger and moves the
 * status on: a mouse click for the start and for player 1, the AI script's shooting flag for
 * player 2, and everything coming to rest for the end of a shot. A status change made in one frame
 * is handled from the next frame on. The handlers also move the camera and, at the start of each
 * player 1 turn, ask MarbleManager for a spark marble.
 */
using UnityEngine;

public class MarblesGameManager : MarblesSingleton<MarblesGameManager>
{
    /// <summary>
    /// The order of play is Initial, then Player1Turn, Player1PreShooting and Player1Shooting, then
    /// Player2Turn and Player2Shooting, and back to Player1Turn, with GameOver reachable from any
    /// state through OnUpdate.
    /// </summary>
    public enum GameStatus
    {
        Initial,
        Player1Turn,
        Player1PreShooting,
        Player1Shooting,
        Player2Turn,
        Player2PreShooting,
        Player2Shooting,
        GameOver
    }
    
    /// <summary>
    /// Read from the scene's game settings on every access. It throws if the settings object is not
    /// found, because GetGameSettingScript returns null in that case.
    /// </summary>
    public static float shootForce { get { return MarblesSingleton<MarblesGameSettingManager>.Instance.GetGameSettingScript().maxShootingForce; } }
    /// <summary>
    /// The minimum time in seconds between a shot being fired and the turn passing, even if
    /// everything is already at rest.
    /// </summary>
    private float lastingTimeForShooting = 0.3f;
    /// <summary>
    /// Set to Time.time when a shot is fired and compared against lastingTimeForShooting in the
    /// shooting handlers.
    /// </summary>
    private float lastingTimeForShootingPrevious = 0;
    private GameStatus mGameStatus = GameStatus.Initial;
    
    public GameStatus gameStatus { get { return mGameStatus; } set { mGameStatus = value; } }
    
    /// <summary>
    /// Resets marbles and scores. MarblesMainMonoBehavior calls it once at start-up, after the
    /// player manager and camera are set up.
    /// </summary>
    public void OnStart()
    {
        MarblesSingleton<MarbleManager>.Instance.Reset();
        MarblesSingleton<MarblesScoreManager>.Instance.Reset();
    }
    
    // game status functions
    public void OnGameStatusInitial()
    {
        // Arrow component is added to player 1 on a start click if it has none; the state switches to
        // Player1Turn first.
        if (MarblesSingleton<MarblesInputManager>.Instance.GetMouseButtonDown(MarblesInputManager.MouseButtonLeft)
            && MarblesSingleton<MarblesGameManager>.Instance.gameStatus == GameStatus.Initial)
        {
            // The start click switches to the overhead camera before play begins.
            MarblesSingleton<MarblesCameraManager>.Instance.ApplyBirdViewMode();
            
            // Goes through the change method, not a plain assignment, so the first turn also
            // spawns a spark marble.
            OnGameStatusChangePlayer1Turn();
            GameObject player1GameObject = MarblesSingleton<MarblesPlayerManager>.Instance.GetPlayer1GameObject();
            if (player1GameObject != null && player1GameObject.GetComponent<MarblesArrowScript>() == null)
            {
                player1GameObject.AddComponent<MarblesArrowScript>();
            }
            return;
        }
    }
    
    public void OnPreGameStatusPlayersTurn()
    {
    }
    
    /// <summary>
    /// Runs at the start of every round, after player 2's shot has settled, so each player 1 turn
    /// adds a spark marble before the status changes.
    /// </summary>
    public void OnGameStatusChangePlayer1Turn()
    {
        MarblesSingleton<MarbleManager>.Instance.GenerateSparkMarble();
        MarblesSingleton<MarblesGameManager>.Instance.gameStatus = GameStatus.Player1Turn;
    }
    
    public void OnGameStatusChangePlayer2Turn()
    {
        MarblesSingleton<MarblesGameManager>.Instance.gameStatus = GameStatus.Player2Turn;
    }
    
    /// <summary>
    /// Starts the settle timer and makes the camera follow player 1's marble as it leaves.
    /// </summary>
    public void OnGameStatusChangePlayer1Shooting()
    {
        MarblesSingleton<MarblesGameManager>.Instance.gameStatus = GameStatus.Player1Shooting;
        MarblesSingleton<MarblesCameraManager>.Instance.ApplySmoothFollowCamera(MarblesSingleton<MarblesPlayerManager>.Instance.GetPlayer1GameObject().transform);
        
        lastingTimeForShootingPrevious = Time.time;
    }
    
    public void OnGameStatusChangePlayer2Shooting()
    {
        MarblesSingleton<MarblesGameManager>.Instance.gameStatus = GameStatus.Player2Shooting;
        MarblesSingleton<MarblesCameraManager>.Instance.ApplySmoothFollowCamera(MarblesSingleton<MarblesPlayerManager>.Instance.GetPlayer2GameObject().transform);
        
        lastingTimeForShootingPrevious = Time.time;
    }
    
    /// <summary>
    /// A click here only moves to aiming. Because OnUpdate handles one status per frame and
    /// GetMouseButtonDown is true only on the frame of the press, the same click cannot also fire
    /// the shot.
    /// </summary>
    public void OnGameStatusPlayer1Turn()
    {
        // do some pre game status tasks
        OnPreGameStatusPlayersTurn();
    
        if (MarblesSingleton<MarblesInputManager>.Instance.GetMouseButtonDown(MarblesInputManager.MouseButtonLeft))
        {
            GameObject player1GameObject = MarblesSingleton<MarblesPlayerManager>.Instance.GetPlayer1GameObject();
            if (player1GameObject != null)
            {
                MarblesSingleton<MarblesCameraManager>.Instance.ApplySmoothFollowCamera(player1GameObject.transform);
            }
        
            // The status changes on a click even when the player 1 object is missing; only the
            // camera change depends on the object.
            MarblesSingleton<MarblesGameManager>.Instance.gameStatus = GameStatus.Player1PreShooting;
        }
    }
    
    /// <summary>
    /// Player 2 is AI driven. When its MarblesAIScript raises the shooting flag, the turn moves
    /// straight to Player2Shooting without passing through Player2PreShooting.
    /// </summary>
    public void OnGameStatusPlayer2Turn()
    {
        GameObject player2GameObject = MarblesSingleton<MarblesPlayerManager>.Instance.GetPlayer2GameObject();
        MarblesAIScript aiScript = player2GameObject.GetComponent<MarblesAIScript>();
        // The check uses Unity's object-to-bool conversion, so a missing or destroyed component
        // counts as false.
        if (aiScript && aiScript.shooting)
        {
            // The flag is cleared before the status changes, so a single shot request is acted on
            // only once.
            aiScript.shooting = false;
            OnGameStatusChangePlayer2Shooting();
        }
    }
    
    public void OnPreGameStatusPlayersShooting()
    {
    }
    
    /// <summary>
    /// The turn passes only after every player marble and every marble has stopped and at least
    /// lastingTimeForShooting has passed since the shot. Until then the camera follows whatever is
    /// moving.
    /// </summary>
    public void OnGameStatusPlayer1Shooting()
    {
        // do some pre game status tasks
        OnPreGameStatusPlayersShooting();
        
        if (!MarblesSingleton<MarblesPlayerManager>.Instance.IsAnyPlayerMoving() && !MarblesSingleton<MarbleManager>.Instance.IsAnyMarbleMoving())
        {
            // wait at least 0.3 seconds
            if (Time.time - lastingTimeForShootingPrevious >= lastingTimeForShooting)
            {
                // Switches the active player and then sets Player2Turn before restoring the
                // overhead view.
                MarblesSingleton<MarblesPlayerManager>.Instance.SwitchPlayer();
                OnGameStatusChangePlayer2Turn(); // goes to player2's turn
                MarblesSingleton<MarblesCameraManager>.Instance.ApplyBirdViewMode();
            }
        }
        else if(MarblesSingleton<MarbleManager>.Instance.IsAnyMarbleMoving())
        {
            // While marbles roll, the camera follows a moving normal marble rather than the
            // shooter. If none of the moving marbles is a normal one, the camera stays where it
            // is.
            GameObject normalMarble = MarblesSingleton<MarbleManager>.Instance.GetMovingNormalMarble();
            if (normalMarble != null)
            {
                MarblesSingleton<MarblesCameraManager>.Instance.ApplySmoothFollowCamera(normalMarble.transform);
            }
        }
        else if(MarblesSingleton<MarblesPlayerManager>.Instance.IsPlayer1Moving())
        {
            // Reached only when no marble is moving but a player is, so the camera goes back to
            // following player 1's marble.
            MarblesSingleton<MarblesCameraManager>.Instance.ApplySmoothFollowCamera(MarblesSingleton<MarblesPlayerManager>.Instance.GetPlayer1GameObject().transform);
        }
    }
    
    /// <summary>
    /// Mirrors OnGameStatusPlayer1Shooting, except that once everything has settled it goes back to
    /// Player1Turn, which starts a new round and spawns a spark marble.
    /// </summary>
    public void OnGameStatusPlayer2Shooting()
    {
        // do some pre game status tasks
        OnPreGameStatusPlayersShooting();
        
        if (!MarblesSingleton<MarblesPlayerManager>.Instance.IsAnyPlayerMoving() && !MarblesSingleton<MarbleManager>.Instance.IsAnyMarbleMoving())
        {
            // wait at least 0.3 seconds
            if (Time.time - lastingTimeForShootingPrevious >= lastingTimeForShooting)
            {
                MarblesSingleton<MarblesPlayerManager>.Instance.SwitchPlayer();
                OnGameStatusChangePlayer1Turn(); // goes to next Round
                MarblesSingleton<MarblesCameraManager>.Instance.ApplyBirdViewMode();
            }
        }
        else if(MarblesSingleton<MarbleManager>.Instance.IsAnyMarbleMoving())
        {
            GameObject normalMarble = MarblesSingleton<MarbleManager>.Instance.GetMovingNormalMarble();
            if (normalMarble != null)
            {
                MarblesSingleton<MarblesCameraManager>.Instance.ApplySmoothFollowCamera(normalMarble.transform);
            }
        }
        else if(MarblesSingleton<MarblesPlayerManager>.Instance.IsPlayer2Moving())
        {
            MarblesSingleton<MarblesCameraManager>.Instance.ApplySmoothFollowCamera(MarblesSingleton<MarblesPlayerManager>.Instance.GetPlayer2GameObject().transform);
        }
    }
    
    /// <summary>
    /// Fires player 1's marble on a left click. It needs the player object, its MarblesArrowScript
    /// and that script's arrow object, and does nothing if any of them is missing.
    /// </summary>
    public void OnGameStatusPlayer1PreShooting()
    {
        if (MarblesSingleton<MarblesInputManager>.Instance.GetMouseButtonDown(MarblesInputManager.MouseButtonLeft))
        {
            GameObject player1GameObject = MarblesSingleton<MarblesPlayerManager>.Instance.GetPlayer1GameObject();
            if (player1GameObject != null)
            {
                MarblesArrowScript arrowScript = player1GameObject.GetComponent<MarblesArrowScript>();
                if (arrowScript != null)
                {
					GameObject arrowObject = arrowScript.GetArrowObject();
					if (player1GameObject != null && arrowObject != null)
					{
                        MarblesGameSettingScript gameSettingScript = MarblesSingleton<MarblesGameSettingManager>.Instance.GetGameSettingScript();
						
						// With forceScale 5, shootingForceMaxPercent 10 and maxShootingForce 4000,
						// forcePercent is 0.5 and the force is 2000. This uses the same ratio as
						// the force bar's height.
						float forcePercent = (float)arrowScript.forceScale / gameSettingScript.shootingForceMaxPercent;
						float finalShootingForce = gameSettingScript.maxShootingForce * forcePercent;

						// The force is applied along the arrow's forward direction, and only in
						// this one frame.
						player1GameObject.GetComponent<Rigidbody>().AddForce(arrowObject.transform.forward * finalShootingForce);
						// Called after AddForce, so the settle timer starts on the frame the shot
						// is fired.
						OnGameStatusChangePlayer1Shooting();
						
                        MarblesPlayerScript playerScript = player1GameObject.GetComponent<MarblesPlayerScript>();
                        if(playerScript != null)
                        {
                            // Hands the shot's force to the player script under finalInverseForce.
                            playerScript.finalInverseForce = finalShootingForce;
                        }
					}
                }
            }
        }
    }
    
    /// <summary>
    /// Does no work each frame; player 2 leaves Player2Turn for Player2Shooting directly.
    /// </summary>
    public void OnGameStatusPlayer2PreShooting()
    {
    }
    
    /// <summary>
    /// A click resets marbles and scores and returns to Initial, where the next click starts a new
    /// game.
    /// </summary>
    public void OnGameStatusGameOver()
    {
        if (MarblesSingleton<MarblesInputManager>.Instance.GetMouseButtonDown(MarblesInputManager.MouseButtonLeft))
        {
            MarblesSingleton<MarbleManager>.Instance.Reset();
            MarblesSingleton<MarblesScoreManager>.Instance.Reset();
            
            MarblesSingleton<MarblesGameManager>.Instance.gameStatus = GameStatus.Initial;
        }
    }
    
    /// <summary>
    /// The marble count is checked before the dispatch. When it is zero the status becomes GameOver
    /// on every frame, whatever the current state, and the camera is pointed back at the
    /// walk-around target.
    /// </summary>
    public void OnUpdate()
    {
        if(MarblesSingleton<MarbleManager>.Instance.GetNormalMarbleCount() == 0)
        {
            MarblesSingleton<MarblesGameManager>.Instance.gameStatus = GameStatus.GameOver;
            
            MarblesSingleton<MarblesCameraManager>.Instance.ApplySmoothFollowCamera(GameObject.Find("_WalkAroundCameraTarget").transform);
        }
    
        // skip individual call
        if (MarblesSingleton<MarblesGameManager>.Instance.gameStatus == GameStatus.Initial)
        {
            // Each branch returns, so exactly one handler runs per frame.
            MarblesSingleton<MarblesGameManager>.Instance.OnGameStatusInitial();
            return;
        }
        else if (MarblesSingleton<MarblesGameManager>.Instance.gameStatus == GameStatus.Player1Turn)
        {
            MarblesSingleton<MarblesGameManager>.Instance.OnGameStatusPlayer1Turn();
            return;
        }
        else if (MarblesSingleton<MarblesGameManager>.Instance.gameStatus == GameStatus.Player2Turn)
        {
            MarblesSingleton<MarblesGameManager>.Instance.OnGameStatusPlayer2Turn();
            return;
        }
        else if (MarblesSingleton<MarblesGameManager>.Instance.gameStatus == GameStatus.Player1Shooting)
        {
            MarblesSingleton<MarblesGameManager>.Instance.OnGameStatusPlayer1Shooting();
            return;
        }
        else if (MarblesSingleton<MarblesGameManager>.Instance.gameStatus == GameStatus.Player2Shooting)
        {
            MarblesSingleton<MarblesGameManager>.Instance.OnGameStatusPlayer2Shooting();
            return;
        }
        else if (MarblesSingleton<MarblesGameManager>.Instance.gameStatus == GameStatus.Player1PreShooting)
        {
            MarblesSingleton<MarblesGameManager>.Instance.OnGameStatusPlayer1PreShooting();
            return;
        }
        else if (MarblesSingleton<MarblesGameManager>.Instance.gameStatus == GameStatus.Player2PreShooting)
        {
            MarblesSingleton<MarblesGameManager>.Instance.OnGameStatusPlayer2PreShooting();
            return;
        }
        else if (MarblesSingleton<MarblesGameManager>.Instance.gameStatus == GameStatus.GameOver)
        {
            MarblesSingleton<MarblesGameManager>.Instance.OnGameStatusGameOver();
            return;
        }
    }
}
