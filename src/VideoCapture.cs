using UnityEngine;
using System.IO;

public class VideoCapture : MonoBehaviour {
	
	public bool capturing = false;
	public string folderName = "capture";
	public string fileName = "Screenshot";
	public int frameRate = 30;
	
	private int ssCounter = 0;

	// Use this for initialization
	void Start () {
		// Fixing the capture frame rate makes game time advance by 1/frameRate per frame, so each
		// saved image is one evenly spaced frame however slow the writes are.
		Time.captureFramerate = frameRate;
		
		// Check to see if the folder exists
		if (!Directory.Exists(folderName)) Directory.CreateDirectory(folderName);
	}
	
	// Update is called once per frame
	void Update () {
		if (capturing) {
			ssCounter++;
			// The counter is padded to four digits, so frame 7 is written as Screenshot0007.png
			// and files sort in frame order.
			string filename = string.Format("{0}/Screenshot{1:D04}.png", folderName, ssCounter);
			Application.CaptureScreenshot(filename);
		}
	}

}
