/*
 * Pulses a marker material's tint alpha between 0 and 1. UpdateIntensity bounces the value in
 * steps of 0.1, and UpdateColor writes it into alpha.
 */
using UnityEngine;

class TaskAreaBlinking : BlinkingScript
{
    protected override void UpdateColor()
    {
        Color userMarkerColor = mUserMarkerMaterial.GetColor("_TintColor");
        // Keeps the current red, green and blue and only updates alpha.
        mUserMarkerMaterial.SetColor("_TintColor", new Color(userMarkerColor.r, userMarkerColor.g, userMarkerColor.b, mIntensity));
    }

    protected override void UpdateIntensity()
    {
        // At the ends the value is clamped and the step reversed, then the step is still added:
        // 1.0 becomes 0.9, and 0 becomes 0.1.
        if (mIntensity <= 0)
        {
            mIntensity = 0.0f;
            mDelta = 0.1f;
        }
        if (mIntensity >= 1.0f)
        {
            mIntensity = 1.0f;
            mDelta = -0.1f;
        }
        mIntensity += mDelta;
    }
}
