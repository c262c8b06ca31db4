using System;
using System.Collections.Generic;

public class MatchGameConfiguration : MicrogameConfiguration
{
    public enum MovingDirection
    {
        Left,
        Right
    };

    public List<string> iconSet;
    public List<string> targetIcons;
    public string skinPath;
    public float correctTime = .5f;
    public float incorrectTime = 1f;

    public MovingDirection direction = MovingDirection.Right;
    public float speed = 1;

    
    public override void Serialize(TreeNode pConfigNode)
    {
        if (pConfigNode != null)
        {
            base.Serialize(pConfigNode);

            foreach (TreeNode child in pConfigNode.children)
            {
                // Tags are matched without case; values that fail to parse set the field to 0
                // because TryParse writes 0 on failure.
                if (child.tag.ToLower() == "correcttime")
                {
                    float.TryParse(child.value.ToString(), out correctTime);
                }
                if (child.tag.ToLower() == "incorrecttime")
                {
                    float.TryParse(child.value.ToString(), out incorrectTime);
                }

                if (child.tag.ToLower() == "target_icon")
                {
                    targetIcons = StringToList(child.value.ToString());
                }

                if (child.tag.ToLower() == "icon_set")
                {
                    iconSet = StringToList(child.value.ToString());
                }

                if (child.tag.ToLower() == "moving_direction")
                {
                    // Enum.Parse ignores case here but throws on an unknown direction name.
                    direction = (MovingDirection)Enum.Parse(typeof(MovingDirection), child.value.ToString(), true)  ;
                }

                if (child.tag.ToLower() == "moving_speed")
                {
                    float.TryParse(child.value.ToString(), out speed);
                }

                if (child.tag.ToLower() == "skin_txt_file")
                {
                    skinPath = child.value.ToString();
                }
            }
        }        
    }

    public List<string> StringToList(string line)
    {        
        List<string> list = new List<string>();
        // puts a string from an xml file in the proper format into a list
        // it removes all the extra quotations and commas

        // xml string format must be in the form of: "string 1","string 2"
        // spaces and the length of the string don't matter, but the quotes and comma in the proper place is required

        // returns a List of strings ( in this format: string 1 ; string 2 )
        // these strings no longer have the quotations or the comma that belonged in the xml

        // if there are no commas, return the string (without its quotes, if quoted) as a single
        if (0 > line.IndexOf(',') )
        {
            int start = line.IndexOf('"');
            int end = start < 0 ? -1 : line.IndexOf('"', start + 1);
            list.Add(end < 0 ? line : line.Substring(start + 1, end - start - 1));
            return list;
        }


        string[] splitString = line.Split(',');
        foreach (string substring in splitString)
        {
            // Each piece keeps only the text between its first two quotes; a piece without a
            // closing quote makes Substring throw.
            string temp = substring.Substring(substring.IndexOf('"')+1);

            temp = temp.Substring(0, temp.IndexOf('"'));
            list.Add(temp);            
        }
        return list;
    }

}
