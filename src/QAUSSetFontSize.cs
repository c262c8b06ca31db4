///
/// \file	QAUSSetFontSize.cs
/// \date	01/31/2011
/// \brief	Defines the behavior of a clickable asset used to update the font size of UITextArea font.
///
using UnityEngine;

/// \class  QAUSSetFontSize
/// \date	01/31/2011
/// \brief	Updates the font size (font) in the UITextArea owner of this script to the value of
/// 		the int parameter.
[AddComponentMenu("USXMLUI/Buttons/QA US Set Font Size")]
public class QAUSSetFontSize : GameEvents
{
	/// \fn		public override void FireEvent(object param)
	/// \brief	Allows the event to be received by a user and sets the font to the new size.
	public	override void FireEvent (object param)
	{		
		// Only acts when owned by a UITextArea that also carries a QAUSUpdateFont script;
		// otherwise the event is ignored.
		if (owner is UITextArea)
		{
			UITextArea owningTextArea = (UITextArea)owner;
			QAUSUpdateFont	scripts = owningTextArea.GetScript<QAUSUpdateFont>();
            // param must be a boxed int; any other type throws on the unboxing cast.
            if (scripts != null)
                scripts.size = (int) param;
		}	
	}
}
