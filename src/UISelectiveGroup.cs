/*
 * Links the UISelectiveTweenButton children so that a click on any one of them calls
 * OnSelectiveClick on every other one with a different name.
 */
using System;

internal class UISelectiveGroup : UIWidget
{
	protected override void OnInitWithChildren()
	{
		foreach (UIWidget current in base.children)
		{
			if (current is UISelectiveTweenButton)
			{
				foreach (UIWidget other in base.children)
				{
					if (other is UISelectiveTweenButton && other.name != current.name)
					{
						// Relies on the USEventHandler<string> script that each button adds in its
						// own OnInitWithChildren.
						USEventHandler<string> script = current.GetScript<USEventHandler<string>>();
						script.ClickEvent += new EventHandler<ScriptEventArgs<string>>((other as UISelectiveTweenButton).OnSelectiveClick);
					}
				}
			}
		}
	}
}
