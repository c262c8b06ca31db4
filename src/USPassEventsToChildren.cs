/*
 * Forwards each mouse click on the owner, after the base handling, to every direct child with the
 * same key and position.
 */
using UnityEngine;

public class USPassEventsToChildren : UIScript
{
    public override void OnMouseClick( KeyCode key, Vector2 pos )
    {
        base.OnMouseClick( key, pos );

        if(owner.children != null)
        {
            foreach(UIWidget child in owner.children)
            {
                child.OnMouseClick( key, pos );
            }
        }
    }
}
