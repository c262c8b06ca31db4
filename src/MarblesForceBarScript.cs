/*
 * Shows a vertical force meter only while player 1 is aiming, with the bar's height scaled to the
 * arrow's current force. Awake hides the bar, its background and its label, and saves the bar's
 * full pixel height. Each Update looks up the three objects and the game settings again and does
 * nothing if any is missing. In Player1PreShooting it shows all three and sets the bar's height to
 * forceScale / shootingForceMaxPercent of the saved height, and in every other status it hides
 * them again.
 */
using UnityEngine;

public class MarblesForceBarScript : MarblesScript
{
    public MarblesForceBarScript() { }
    float width;
    /// <summary>
    /// The bar's pixelInset height from the scene as Awake finds it. Later frames shrink the inset,
    /// so this saved value stands for 100% force.
    /// </summary>
    float height;
    
	// Use this for initialization
	public void Awake()
	{
		// Only the GUITexture and GUIText components are disabled, not the GameObjects, so
		// GameObject.Find can still return them in later frames.
		GameObject forceBarBgObject = MarblesSingleton<MarblesGameObjectManager>.Instance.GetForceBarBgObject();
		GameObject forceBarObject = MarblesSingleton<MarblesGameObjectManager>.Instance.GetForceBarObject();

		if (forceBarObject != null)
		{
			// Read before any resize happens, which is why this runs in Awake and not in Update.
			height = forceBarObject.GetComponent<GUITexture>().pixelInset.height;
			forceBarObject.GetComponent<GUITexture>().enabled = false;
		}
		
		if (forceBarBgObject != null)
		{
			forceBarBgObject.GetComponent<GUITexture>().enabled = false;
		}
		
		GameObject forceBarTextObject = MarblesSingleton<MarblesGameObjectManager>.Instance.GetForceBarTextObject();
		if (forceBarTextObject != null)
		{
			forceBarTextObject.GetComponent<GUIText>().enabled = false;
		}
	}
	
	// Use this for initialization
	public void Start()
	{
	}
	
	// Update is called once per frame
	public void Update()
	{
		// Without the settings there is no shootingForceMaxPercent to divide by, so the frame is
		// skipped.
		MarblesGameSettingScript gameSettingScript = MarblesSingleton<MarblesGameSettingManager>.Instance.GetGameSettingScript();
		if(gameSettingScript == null)
		{
			return;
		}
        GameObject forceBarObject = MarblesSingleton<MarblesGameObjectManager>.Instance.GetForceBarObject();
        GameObject forceBarBgObject = MarblesSingleton<MarblesGameObjectManager>.Instance.GetForceBarBgObject();
        GameObject forceBarTextObject = MarblesSingleton<MarblesGameObjectManager>.Instance.GetForceBarTextObject();
		
		// All three objects must exist before any of them is shown, so the meter never appears
		// half drawn.
		if (forceBarObject == null || forceBarTextObject == null || forceBarBgObject == null)
		{
			return;
		}
        
		// Player 2 has no branch here, so the meter stays hidden during its turn.
		if (MarblesSingleton<MarblesGameManager>.Instance.gameStatus == MarblesGameManager.GameStatus.Player1PreShooting)
        {
			forceBarObject.GetComponent<GUITexture>().enabled = true;
			forceBarBgObject.GetComponent<GUITexture>().enabled = true;
			forceBarTextObject.GetComponent<GUIText>().enabled = true;
            
			// get force scale
			GameObject player1GameObject = MarblesSingleton<MarblesPlayerManager>.Instance.GetPlayer1GameObject();
			if (player1GameObject != null)
			{
                MarblesArrowScript arrowScript = player1GameObject.GetComponent<MarblesArrowScript>();
				if(arrowScript != null)
				{
					// The cast makes this a float division. With forceScale 5 and a maximum of 10
					// the ratio is 0.5, so the bar is drawn at half the saved height.
					float forcePercent = (float)arrowScript.forceScale / gameSettingScript.shootingForceMaxPercent;
					// Keeps the inset's x, y and width and replaces only its height, so the bar
					// grows from its own origin.
					forceBarObject.GetComponent<GUITexture>().pixelInset = new Rect(forceBarObject.GetComponent<GUITexture>().pixelInset.xMin,
						forceBarObject.GetComponent<GUITexture>().pixelInset.yMin,
						forceBarObject.GetComponent<GUITexture>().pixelInset.width,
						forcePercent * height);
				}
			}
        }
		else
		{
			// Runs every frame in every other status, so the meter disappears on the frame the
			// shot is fired.
			forceBarObject.GetComponent<GUITexture>().enabled = false;
			forceBarBgObject.GetComponent<GUITexture>().enabled = false;
			forceBarTextObject.GetComponent<GUIText>().enabled = false;
		}
	}
}
