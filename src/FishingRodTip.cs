/*
 * Exposes the transform where a fishing line attaches, on a rod or a bobber.
 */
using UnityEngine;

public class FishingRodTip : MonoBehaviour 
{
	public Transform rodTipTransform;
}
