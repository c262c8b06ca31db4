/*
 * Declares a widget type that adds nothing to UIWidget.
 */
using UnityEngine;

public class UIVideo : UIWidget
{
}
