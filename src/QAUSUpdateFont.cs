///
/// \file	QAUSUpdateFont.cs
/// \date	01/31/2011
/// \brief	Defines a behavior that changes the font of a UITextArea parent to the font size
/// 		and the font type provided
///
using UnityEngine;

/// \class  QAUSUpdateFont
/// \date	01/31/2011
/// \brief	Sets the font size of the owning UITextArea
[AddComponentMenu("USXMLUI/Test/QA US Update Font")]
public class QAUSUpdateFont : UIScript
{
	/// \brief	new font size
	private int mSize;
		
	/// \brief	Reference to the owner of this script who should be a UITextArea
	UITextArea	mOwner;
	
	/// \brief	The name of the font to switch to
	private	string mName = string.Empty;
	
	/// \fn		OnInit()
	/// \brief	Caches a reference to the owning UITextArea.
	public override void	OnInit()
	{
		/// Caches Reference to the owning UITextArea
		if (owner is UITextArea)
		{
			// Without a UITextArea owner the script destroys itself and mOwner stays null.
			mOwner = (UITextArea)owner;
		}
		/// Owning object is the wrong type
		else
			DestroySelf();
	}

	/// \property	size
	/// \brief		Getter/Setter for the font size
	public int size
	{
		get {return mSize;}
		// Setting the size refreshes the font at once.
		set {mSize = value; UpdateFont();}	
	}

	/// \fn		UpdateFont()
	/// \brief	Sets the font of the UITextArea owner of this script and shows
	/// 		the font name mName and the size mSize in its text.
	private void	UpdateFont()
	{
		mOwner.text = "Font Size is " + mSize + "\nFont is " + mName;
		// The font key is built as "FONT <size> <name>", for example "FONT 12 Arial" for size 12
		// and name Arial.
		mOwner.font = UIManager.Instance.GetFont("FONT " + mSize + " " + mName);
	}


	/// \fn		OnSerializeFrom(TreeNode node)
	/// \brief	Reads the font name and size from the tree node and updates
	/// 		the font once both are set.
	public override void OnSerializeFrom(TreeNode node)
	{
		if (node.TagIs("Name"))
		{
			mName = node.AsString();
		}
		
		else if (node.TagIs("Size"))
		{
			mSize = node.AsInt();
		}
		
		// Name and Size arrive as separate nodes, so the font is applied only once both are set.
		if( (mSize != 0)&&(mName != string.Empty))
		{
			UpdateFont();
		}
	}
}
