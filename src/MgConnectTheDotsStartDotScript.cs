using UnityEngine;

public class MgConnectTheDotsStartDotScript : MonoBehaviour {
	
	public Vector3 scaleSizeDelta = new Vector3(0.05f, 0.05f, 0.05f);		//the delta value for the scale
	public float scaleIntervalInSeconds = 0.5f; 							//the time waiting time before doing next scale 
	
	private bool scaled;													//a mark to identify whether we have scaled or not
    private float timeCount;
    private Vector3 scaleSaved = new Vector3();

	void Awake()
	{
		if(gameObject != null)
		{
			gameObject.GetComponent<Renderer>().enabled = true;	
			scaleSaved = gameObject.transform.localScale;
            // Each pulse changes the scale by one fifteenth of the original; a scale of 1.5
            // alternates between 1.4 and 1.6. This replaces any delta set in the inspector.
            scaleSizeDelta = scaleSaved / 15;
		}
	}

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
        if(timeCount > scaleIntervalInSeconds)
        {
            Vector3 newScale;
            // Always computed from the saved scale, so the size swings between two fixed values
            // and never drifts.
            if (scaled == true){
                newScale = scaleSaved - scaleSizeDelta;
            }
            else
                newScale = scaleSaved + scaleSizeDelta;

            scaled = !scaled;
            // Reset to zero rather than reduced by the interval, so each pulse lasts slightly
            // longer than scaleIntervalInSeconds.
            timeCount = 0;
            gameObject.transform.localScale = newScale;             //scale the game object
        }
        else
        {
            timeCount += Time.deltaTime;	
        }
			 
	}
}
