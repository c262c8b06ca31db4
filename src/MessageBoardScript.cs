/*
 * Shows a score popup ("+ 2 point", "-1 point") on the shared 3D message board for two seconds
 * after this component is added. Every frame it moves the board to this object's position, turns
 * it to the main camera's rotation and sets the text from points. Once the time is up it removes
 * itself, and OnDestroy clears the board's text.
 */
using UnityEngine;

public class MessageBoardScript : MarblesScript
{
    /// <summary>
    /// Set by whoever adds the component. Negative values show their own minus sign.
    /// </summary>
    public int points;
	private float preTime;
	/// <summary>
	/// How long, in seconds, the popup stays after Awake records the start time.
	/// </summary>
	private float lifeTime = 2f;
	
	// Use this for initialization
	public void Awake()
	{
		preTime = Time.time;
	}
	
	// Use this for initialization
	public void Start()
	{
	}
	
	// Update is called once per frame
	public void Update()
	{
		// Faces the main camera
		GameObject mainCameraObj = MarblesSingleton<MarblesGameObjectManager>.Instance.GetMainCameraObject();
		GameObject messageBoardObj = MarblesSingleton<MarblesGameObjectManager>.Instance.GetMessageBoard3DObject();
		// The position, text and expiry updates all sit inside this check, so without the camera
		// or the board the component is never removed.
		if (mainCameraObj != null && messageBoardObj != null)
		{
			// Change the position
			messageBoardObj.transform.position = gameObject.transform.position;
			
			// Change the rotation
			messageBoardObj.transform.rotation = mainCameraObj.transform.rotation;
			
			// Update the text
			TextMesh textMesh = messageBoardObj.GetComponent<TextMesh>();
			if (textMesh != null)
			{
				// A negative number already includes its sign, so -1 becomes "-1 point", while 2
				// becomes "+ 2 point".
				if (points < 0)
				{
				    textMesh.text = string.Format("{0} point", points);
				}
				else
				{
				    textMesh.text = string.Format("+ {0} point", points);
				}
			}

			if (Time.time - preTime >= lifeTime)
			{
				// Removes only this component, not its GameObject. Its OnDestroy then clears the
				// board's text.
				Object.DestroyImmediate(gameObject.GetComponent<MessageBoardScript>());
			}
		}
	}
	
	/// <summary>
	/// Blanks the shared board's text, so a finished popup leaves nothing behind.
	/// </summary>
	public void OnDestroy()
	{
		GameObject messageBoardObj = MarblesSingleton<MarblesGameObjectManager>.Instance.GetMessageBoard3DObject();

		if (messageBoardObj != null)
		{
			TextMesh textMesh = messageBoardObj.GetComponent<TextMesh>();
			if (textMesh != null)
			{
				textMesh.text = string.Empty;
			}
		}
	}
}
