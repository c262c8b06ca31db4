using UnityEngine;

// this script is used on a frame to set data from a input field or button to the _RegistrationManager_. 
// this frame uses the property and serveral other types to figure out which registration data to set upon OnKey or OnMouse input
public class USSetRegistrationData : UIScript
{
	System.Type type;
	string property;
	
	public override void OnInit()
	{
		// Owner type is cached once; the exact type is compared later, so subclasses other than
		// UIPasswordInput don't match.
		type = owner.GetType();
	}
	
	public override void OnKey( KeyCode key, bool isDown )
	{
		if ((type == typeof(UIInput)) || (type == typeof(UIPasswordInput)))  {
			// Data is pushed on key release, so the stored value follows each keystroke.
			if (!isDown) {
				RegistrationManager.Instance.SetData(property, (owner as UIInput).text);
			}
		}
	}

	public override void OnMouseClick(KeyCode key, Vector2 pos)
	{
		if (type == typeof(UICheckbox)) {
			// Sends the checkbox's checked state, after the click's toggle; SetData treats "free" as
			// true only for "true".
			RegistrationManager.Instance.SetData( property, (owner as UICheckbox).isChecked ? "true" : "false" );
		}
	}

	public override void OnSerializeFrom(TreeNode node)
	{
		// Without a "Property" node, property stays null and SetData ignores every update.
		if (node.TagIs("Property")) {
			property = node.AsString();
		}
	}
}
