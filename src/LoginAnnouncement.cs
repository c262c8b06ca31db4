/*
 * Holds one announcement's display data and an optional button callback that receives the stored
 * param object.
 */
using UnityEngine;

public class LoginAnnouncement
{
	public GSFOID			oid;
	public int				ordinal;
	public string			header;
	public Texture2D		picture;
	public string			copy;
	public GoButtonCallback goButton;
	public object			param;

	public LoginAnnouncement()
	{
	}

	public delegate void GoButtonCallback(object param);
}
