/*
 * Reruns the inherited Start on each re-enable, but not the first.
 */
using UnityEngine;

public class IntroRandomizeAnimations : RandomizeAnimations {

	private bool first = true;

	public IntroRandomizeAnimations ()
	{

	}

	private void OnEnable()
	{
		// Unity runs Start itself after the first OnEnable, avoiding a double call.
		if (first)
		{
			first = false;
			return;
		}
		Start();
	}
}
