/*
 * When any collider enters, stops its movement if it carries PlayerMovement. After delay seconds
 * it removes the intro instructions layout and broadcasts END_INTRO_GAME with this trigger's
 * collider.
 */
using UnityEngine;
using System.Collections;

public class EndGameTrigger : MonoBehaviour {
	public static string END_INTRO_GAME = "EndIntroGame";
	public float delay;
	
	void OnTriggerEnter (Collider other) 
	{
		if(other.gameObject.GetComponent<PlayerMovement>() != null)
			other.gameObject.GetComponent<PlayerMovement>().SetPlayerCanMove(false);
		
		// The coroutine starts for every entering collider, not only players.
		StartCoroutine(WaitForEnd());
	}
	
	private IEnumerator WaitForEnd()
	{
		yield return new WaitForSeconds(delay);
		UIWidget widget = UIManager.Instance.root.FindWidget("root uiwidget Intro_Instructions_Layout");
		if(widget !=  null)
		{
			widget.DestroyAllWidgets();
			widget.DestroySelf();
		}
		
		NotificationService<Collider>.Notify(END_INTRO_GAME, GetComponent<Collider>());
	}
}
