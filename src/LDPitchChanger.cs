/*
 * Raises an AudioSource's pitch a little each time a script fires, sharing the step across all
 * instances through static fields, and restores the pitch on end.
 */
using JetBrains.Annotations;
using UnityEngine;

[UsedImplicitly]
public class LDPitchChanger : LDScript
{
    /// <summary>
    /// Shared across all instances; if the last instance was destroyed, Unity's == null check
    /// reports it as null and the pitch step resets.
    /// </summary>
    private static LDPitchChanger lastInstance;

    private float rememberedPitch;

    public float pitchIncrease = 1.03f;
    public float maxPitch = 1.6f;
    public float randomPart = 0.02f;
    public static float currentPitch = 1f;

    public void Start()
    {
        rememberedPitch = GetComponent<AudioSource>().pitch;
    }

    public override void StartScript()
    {
        if (currentPitch > 1f && lastInstance == null)
        {
            currentPitch = 1f;
        }

        // Example: rememberedPitch 1 and currentPitch 1 give a pitch between 1 and 1.02;
        // currentPitch then becomes 1.03, and it is capped at maxPitch after repeated starts.
        GetComponent<AudioSource>().pitch = rememberedPitch * currentPitch +
            Random.value * randomPart * currentPitch;

        currentPitch = Mathf.Clamp(currentPitch*pitchIncrease, 1f, maxPitch);

        lastInstance = this;
    }

    public override void EndScript()
    {
        // Only the most recently started instance resets the shared step, so ending an older one
        // leaves a rising sequence intact.
        if (lastInstance == this)
        {
            currentPitch = 1f;
        }

        GetComponent<AudioSource>().pitch = rememberedPitch;
    }

}
