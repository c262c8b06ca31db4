/*
 * Fills one zone from two sources: the protocol fields (dimensions, buildings, ptag, capacity) and
 * a tree-node description read by SerializeFrom. The tree sets ordinal, lock state, name and a
 * name-keyed map of Area objects. The protocol methods never write or read these, so they keep
 * their defaults unless a tree is applied.
 */
using UnityEngine;
using System.Collections.Generic;
using System;


public class GSFZone : GSFRuleContainer
{
	public GSFDimensions dimensions;
	public List<GSFBuilding> buildings;
	public string ptag;
	public int capacity;
	/// <summary>
	/// These stay -1, locked and "LOCKED ZONE" until a Property tree sets them.
	/// </summary>
	public int ordinal = -1;
	public bool isLocked = true;
	public string name = "LOCKED ZONE";
	public Dictionary<string, Area> mAreas = new Dictionary<string,Area>();

	public GSFZone ()
	{	
	}

    //-----------------------------------------------------------------------------
    public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
    {
		base.SerializeMembers(protocol, output );
		output.Write(dimensions);
		output.Write(buildings);
		output.Write(ptag);
		output.Write(capacity);
    }

    //-----------------------------------------------------------------------------
    public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
    {
		base.DeserializeMembers(protocol, input );
		dimensions = (GSFDimensions)input.ReadObject(typeof(GSFDimensions));
		buildings = input.ReadObjectList<GSFBuilding>();
		ptag = input.ReadString();
		capacity = input.ReadInt();
    }
	
	public class Area
     {
		 public string name;
         public string description;
         public Vector3 centerPosition;
		 public string locationType;
		 /// <summary>
		 /// Color.clear means no color has been read yet. A Color tag always produces alpha 1, so
		 /// afterwards the color never equals clear.
		 /// </summary>
		 public Color color = Color.clear;
		
		public Area(string nm, string descr, Vector3 centerPos)
		{
			name = nm;
			description = descr;
			centerPosition = centerPos;
		}
		
		/// <summary>
		/// Registers the area with ZoneAreasColorConvertor once both a name and a color have been
		/// seen, whichever tag comes second: Name checks the color, and Color checks the name.
		/// </summary>
		public Area(TreeNode node)
		{
			foreach (TreeNode child in node.children)
			{
				 if (child.TagIs("Decription")) {
					description = child.AsString();
				 } else if (child.TagIs("Center")) {
					centerPosition = child.AsVector3();			
				 } else if (child.TagIs("Name")) {
					name = child.AsString();
					if (color != Color.clear) {
						ZoneAreasColorConvertor.Instance.AddArea(this);
					}
				 } else if (child.TagIs("Type")) {
					locationType = child.AsString();
				 } else if (child.TagIs("Color")) {
				 	Vector3 tmpcolor = child.AsVector3();
					// Tag values are 0–255 channels, so (255, 128, 0) becomes (1, about 0.502, 0)
					// with alpha 1.
					color = new Color(tmpcolor.x/255f, tmpcolor.y/255f, tmpcolor.z/255f);
					if(!String.IsNullOrEmpty(name)) {
						ZoneAreasColorConvertor.Instance.AddArea(this);
				 	}
				 }
			}
		}
	}
	
    /// <summary>
    /// The root's tag picks the branch: a Property node sets the zone fields and an Areas node
    /// builds areas. A node with any other tag changes nothing, and a null root only logs a
    /// warning.
    /// </summary>
    public override void SerializeFrom(TreeNode root)
    {   
	  if (root == null) {
	  	 Debug.LogWarning("Serializing zone root is null");
	  	 return ;
      }	    
      if (root.TagIs("Property")) {	  
         foreach (TreeNode child in root.children) {
		 	if (child.TagIs("Ordinal")) {
   	            this.ordinal = child.AsInt();
			} else if (child.TagIs("IsLocked")) {
   	            this.isLocked = child.AsBool();
			} else if (child.TagIs("Name")) {
   	            this.name= child.AsString();
			}
		 }
      }
		
	  if (root.TagIs("Areas") && root.children != null) {
		
	     foreach (TreeNode child in root.children) {
			Area area = new Area ( child );
		    // Areas are keyed by name, so a later area with the same name replaces an earlier one.
		    // Each area node needs a Name child, because a null key makes the indexer throw.
		    mAreas[area.name] = area;
	     }
	  }
    }
}
