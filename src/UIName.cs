/*
 * Holds a widget name path, one segment per depth, and resolves it by recursive search beneath the
 * UI root. A segment containing {#} is expanded into numbered names, so one path can match several
 * sibling widgets and all of their matching descendants.
 */
using System.Collections.Generic;


public class UIName
{
    private List<string> name;

	public UIName(string pName)
    {
        name = new List<string> { pName };
    }

    public UIName(List<string> pName)
    {
        name = pName;
    }

    /// <summary>
    /// Each name segment is looked up beneath the widget found at the previous depth, starting
    /// from the UI root.
    /// </summary>
    public List<UIWidget> FindWidget()
    {
        return FindWidget(UIManager.Instance.root, 0);
    }

    private List<UIWidget> FindWidget(UIWidget parentWidget, int depth)
    {
        if(parentWidget == null)
        {
            return null;
        }

        // A depth past the last segment, or a null segment below, yields null instead of a list.
        if(depth >= name.Count)
        {
            return null;
        }

        string currName = name[depth];
        if(currName == null)
        {
            return null;
        }

        List<UIWidget> allWidgets = new List<UIWidget>();
        if (currName.Contains("{#}"))
        {
            // Index 0 is tried by itself, so a missing 0 does not stop the scan, but the scan from
            // 1 up stops at the first gap. For example, with item0, item1 and item3, only item0
            // and item1 are found.
            int index = 0;
            UIWidget testWidget = parentWidget.FindWidget(currName.Replace("{#}", index.ToString()));
            if (testWidget != null)
                allWidgets.Add(testWidget);

            while (true)
            {
                index++;
                testWidget = parentWidget.FindWidget(currName.Replace("{#}", index.ToString()));
                if (testWidget == null)
                    break;
                allWidgets.Add(testWidget);
            }
        }
        else
        {
            UIWidget testWidget = parentWidget.FindWidget(currName);
            if (testWidget != null)
                allWidgets.Add(testWidget);

        }

        // Only the last segment's matches are returned, and matches at earlier depths serve only
        // as parents for the next search.
        if(depth == name.Count - 1)
        {
            return allWidgets;
        }

        List<UIWidget> widgets = new List<UIWidget>();
        // Parents are visited from last to first, so results from later matches come first in the
        // returned list.
        for (int i = allWidgets.Count-1; i >= 0; i--)
        {
            UIWidget widget = allWidgets[i];
            widgets.AddRange(FindWidget(widget, depth + 1));
        }

        return widgets;
    }

}
