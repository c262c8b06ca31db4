/*
 * Declares the callback type passed a tweened UIWidget and its GSFOID.
 */
using UnityEngine;


public delegate void TweenItemCallback(UIWidget widget, GSFOID oid);
