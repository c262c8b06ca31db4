/*
 * Lets a scene object set its own cursor faces. While hovered, it passes both names to the UI
 * cursor, unless either name is empty or the free-play billboard UI is showing. On exit it asks
 * the cursor to reset its faces.
 */
using UnityEngine;

public class CursorScript : MonoBehaviour 
{
	public string overCursorTexture;
	public string clickCursorTexture;

	void OnMouseOver()
	{
        if (GameSettings.isFreePlayMode && BillboardAdvertizingUIManager.Instance.visible) { return; }
		
        USAWCursor cur = UIManager.Instance.cursor.GetScript<USAWCursor>();
		if(cur != null)
		{
			if (!string.IsNullOrEmpty(overCursorTexture) && !string.IsNullOrEmpty(clickCursorTexture))
			{
				cur.SetFaces(overCursorTexture, clickCursorTexture);
			}
		}
	}
		
	void OnMouseExit()
	{
		USAWCursor cur = UIManager.Instance.cursor.GetScript<USAWCursor>();
		if (cur != null)
		{
			cur.ResetFaces();
		}
	}
}
