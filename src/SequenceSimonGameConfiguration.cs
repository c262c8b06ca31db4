/*
 * Reads the Simon settings from a config tree, matching child tags case-insensitively.
 * SequenceSimonGame.SetConfiguration later bounds these values.
 */
using System.Collections.Generic;

public class SequenceSimonGameConfiguration : MicrogameConfiguration
{
    public int startingSequenceLength;
    public List<string> inputBtns;
    public string btnSkin;
    public float timePerIconFlash;
    public float timeBetweenIconFlash;
    public int numBtns;
    /// <summary>
    /// level and inactivityTolerance keep these defaults when their tags are absent. A level of
    /// zero or less leaves the flash timings from the configuration in effect.
    /// </summary>
    public int level = -1;
    public float inactivityTolerance = 5f;

    public SequenceSimonGameConfiguration() : base()
    { }

    public override void Serialize(TreeNode pConfigNode)
    {
        if (pConfigNode != null)
        {
            base.Serialize(pConfigNode);

            foreach (TreeNode node in pConfigNode.children)
            {
                if (node.tag.ToLower() == "number_of_btns")
                {
                    inputBtns = new List<string>();

                    // TryParse writes 0 on failure, so an unreadable count gives numBtns 0 and an
                    // empty inputBtns list. Names run Btn0 to Btn(n-1).
                    int.TryParse(node.value.ToString(), out numBtns);

                    for (int i = 0; i < numBtns; i++)
                    {
                        inputBtns.Add("Btn" + i.ToString());
                    }
                }
                
                if (node.tag.ToLower() == "starting_sequence_length")
                {
                    // A failed parse gives 0, which the game later raises to 3.
                    int.TryParse(node.value.ToString(), out startingSequenceLength);   
                }

                if(node.tag.ToLower() == "skin_txt_file")
                {
                    btnSkin = node.value.ToString();
                }

                if (node.tag.ToLower() == "level")
                {
                    int.TryParse(node.value.ToString(), out level);
                }

                if (node.tag.ToLower() == "time_per_icon_flash")
                {
                    float.TryParse(node.value.ToString(), out timePerIconFlash);
                }
                
                if (node.tag.ToLower() == "time_between_icon_flash")
                {
                    float.TryParse(node.value.ToString(), out timeBetweenIconFlash);
                }
                
                if (node.tag.ToLower() == "inactivity_tolerance")
                {
                    float.TryParse(node.value.ToString(), out inactivityTolerance);
                }
            }       
        }
    }    
}
