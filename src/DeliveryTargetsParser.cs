/*
 * Collects delivery target descriptions from a tree of nodes into a list of TaskObjectInfo. Each
 * child tagged "target" has its set, assetbundle, targetname and gsfoid fields read, and any
 * missing field is logged. The values are then wrapped in a TaskObjectInfo and appended in node
 * order. Targets exposes the same list object and can also replace it.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class DeliveryTargetsParser
{
    private List<TaskObjectInfo> mInfos = new List<TaskObjectInfo>();

    public DeliveryTargetsParser(TreeNode node)
    {          
            mInfos.Clear();
            // Only children tagged "target" (in any letter case) are read; other children are
            // skipped without a log.
            foreach (TreeNode item in node.children)
            {
                if (item.tag.ToLower() == "target")
                {
                    string set = null;
                    string assetBundle = null;
                    string targetName = null;
					string questOwner = null;
					GSFOID repoOid = null;
                    foreach (TreeNode innerItem in item.children)
                    {
                        switch (innerItem.tag.ToLower())
                        {
                            case "set":
                                set = innerItem.value.ToString();
                                break;
                            case "assetbundle":
                                assetBundle = innerItem.value.ToString();
								// The check is case-insensitive, so "_DELIVERY" also counts. The
								// owner is the text before the first underscore: "farm_delivery"
								// gives "farm", and "big_farm_delivery" gives "big".
								if (assetBundle.ToLower().EndsWith("_delivery")) {
										questOwner = assetBundle.Substring(0, assetBundle.IndexOf("_"));
								}
                                break;
                            case "targetname":
                                targetName = innerItem.value.ToString();
                                break;
                        	case "gsfoid":
								repoOid = TaskItemsParser.ParseGSFOID(innerItem);
                                break;
                            default:
                                // An unknown field is only logged, and the remaining fields are
                                // still read.
                                Debugger.LogError("Field " + innerItem.tag + " unknown");
                                break;
                        }
                    }

                    // Missing fields are only logged, and the target is still built with null in
                    // their place.
                    if (set == null)
                        Debugger.LogError("Set field not found on target");

                    if (assetBundle == null)
                        Debugger.LogError("assetBundle field not found on target");

                    if (targetName == null)
                        Debugger.LogError("TargetName field not found on target");
					
					if (repoOid == null)
							Debugger.LogError("gsfoid field not found on target");

					// An empty (not null) target name returns from the constructor. That target
					// and every later one are dropped, and earlier ones stay in the list.
					if (targetName == string.Empty)
						return;
					
					// The set always becomes a one-element list, which holds null when the set
					// field was absent.
					TaskObjectInfo info = new TaskObjectInfo(assetBundle, 0,0, true, targetName, questOwner, repoOid, new List<string> {set}, null, true, MicrogameType.None, null);

                    mInfos.Add(info);
                }
            }
    }

    /// <summary>
    /// The getter hands out the live list, so callers that change it change this parser's results.
    /// </summary>
    public List<TaskObjectInfo> Targets
    {
        get
        {
            return mInfos;
        }
        set
        {
            mInfos = value;
        }
    }
}
