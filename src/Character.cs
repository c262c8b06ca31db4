using UnityEngine;

/************************
 * Character
 * Class to wrap the characters in the scene,
 * identifies the character type and holds
 * its quest and reward markers
 *************************/
public class Character
{
    //Character Types that can be added to scene
    public enum Types
    {
        /// <summary>
        /// A Friend uses the below, above and base markers of MarkerStruct.
        /// </summary>
        Friend,//This will show the Friend Marker, with three markers (Quest Above, Quest Below, Quest Base)
        /// <summary>
        /// An NPC uses the reward and quest markers of MarkerStruct.
        /// </summary>
        NPC//This will show the NPC Marker, with two markers (Reward and Quest)
    }
    public Types charcterType;
    public bool hasQuest;
    public bool hasReward;
    public GameObject gameObject;
    public Vector3 position = new Vector3();

    /// <summary>
    /// A struct, so markerComponents is copied when read into a local; edits must go through the
    /// field.
    /// </summary>
    public struct MarkerStruct
    {
        public GameObject belowMarker;
        public GameObject aboveMarker;
        public GameObject baseMarker;
        public GameObject rewardMarker;
        public GameObject questMarker;
    }
    public MarkerStruct markerComponents;

    //Basic Constructor for the Character class
    public Character(Types type)
    {
        charcterType = type;
    }

    //Constructor with Markers Status
    public Character(Types type, bool quest, bool reward)
    {
        charcterType = type;
        hasQuest = quest;
        hasReward = reward;
    }
}
