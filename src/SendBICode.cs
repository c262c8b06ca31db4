/*
 * Sends biCode through BIManager.Instance.SendGoogleAnalytics on a mouse click or trigger entry,
 * skipping empty codes.
 */
using UnityEngine;

public class SendBICode : MonoBehaviour {
	
	public string biCode;
	
	void OnMouseDown()
	{
		if(!string.IsNullOrEmpty(biCode))
		{
			BIManager.Instance.SendGoogleAnalytics(biCode);
		}
	}
	
	void OnTriggerEnter(Collider other)
	{
		if(!string.IsNullOrEmpty(biCode))
		{
			BIManager.Instance.SendGoogleAnalytics(biCode);
		}
	}
}
