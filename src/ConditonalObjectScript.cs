/*
 * Base component whose SerializeFrom receives a script node and does nothing by default.
 */
using UnityEngine;

public class ConditonalObjectScript : MonoBehaviour
{
    public virtual void SerializeFrom(TreeNode root)
    {
    }
}
