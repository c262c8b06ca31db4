/*
 * Data holder for one grid entry: its icon, tooltip, sort position, click callback and status
 * flags.
 */
using UnityEngine;

public class TweenGridItem
{
	public GSFOID oid;

	public Texture2D texture;

	public string tooltip;

	public int sortOrdinal;

	public TweenItemCallback onClick;

	public bool isNew;

	public bool inProgress;

	public string UIface = "Button Icon CircleGreen";
}
