/*
 * Maps field names to widgets so other frame scripts can read entered values as strings.
 */
using UnityEngine;
using System.Collections.Generic;

public class USFrameInput : UIScript
{
  Dictionary<string, UIWidget> mInput = new Dictionary<string, UIWidget>();

  public void AddField(string fieldName, UIWidget widget)
  {
    // A repeated name replaces the earlier widget.
    if (mInput.ContainsKey (fieldName))
    {
      mInput[fieldName] = widget;
    }
    else
    {
      // Adding fieldName
      mInput.Add (fieldName, widget);
    }
  }
  
  public string GetValue(string fieldName)
  {
    UIWidget widget = null;

    if (mInput.TryGetValue (fieldName, out widget) == false)
    {
		Debugger.LogError ("Cannot find value for " + fieldName);
    }

    // A missing name is logged and yields null, and a checkbox reads as "True" or "False".
    if (widget is UIInput)
    {
      return ((UIInput)widget).text;
    }
    else if (widget is UICheckbox)
    {
      return ((UICheckbox)widget).isChecked.ToString();
    }

    return null;
  }
}
