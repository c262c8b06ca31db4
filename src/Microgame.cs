using UnityEngine;

/// <summary>
/// Base type for all MicrogameConfiguration to be used
/// by our base generic class Microgame
/// </summary>
public interface IMicrogameConfiguration
{
    /// <summary>
    /// The only settable member, so the trigger distance can change after the configuration is
    /// built.
    /// </summary>
    float TriggerDistance { get; set; }
    TriggerType triggerType { get; }
    bool disablePlayer { get; }

    void Serialize(TreeNode pConfigNode);
}

/// <summary>
/// Base type for all IMicrogameResult to be used 
/// by our base generic class Microgame
/// </summary>
public interface IMicrogameResult
{
    /// <summary>
    /// Two independent flags, so a result can be neither won nor aborted.
    /// </summary>
    bool HasWon { get; }
    bool WasAborted { get; }
}

/// <summary>
/// Interface we use to enforce a general interface
/// for all our microgames
/// </summary>
public interface IMicrogameBase<TResult, TConfig>
    where TResult : IMicrogameResult
    where TConfig : IMicrogameConfiguration
{
    TConfig MicrogameConfiguration { get; }

    void Initialize(TConfig pMicrogameConfiguration);

    /// <summary>
    /// The finish callback receives the game's own TResult type.
    /// </summary>
    void Start(CallbackDelegate<TResult> pOnMicrogameFinished);

    void End();
}
