/// <summary>
/// Lifecycle contract a mini game implements; the host forwards MonoBehaviour callbacks and game
/// events through it.
/// </summary>
public abstract class BaseMiniGame
{
    /// <summary>
    /// Selector passed as the first argument of CallAnyFunc; remaining arguments depend on the
    /// value.
    /// </summary>
    public enum FUNC_TYPE {
        TYPE_SHOWSTARTERUI,
        TYPE_SHOWTOPUI,
        TYPE_SUMMARYUI,
        TYPE_INITUI,
        TYPE_UPDATEUI,
        TYPE_SETCALLBACK,
        TYPE_SHOWTOKENUI,
        TYPE_SHOWMEDALS,
        TYPE_SHOWBEFORESTART,   
        TYPE_FADE,
    }
    /**
     * Called from the MonoBehaviour FixedUpdate()
     */
    public abstract void OnFixedUpdate();
    /**
     * Called from the MonoBehaviour LateUpdate()
     */
    public abstract void OnLateUpdate();
    /**
     * Called from the MonoBehaviour Update()
     */
    public abstract void OnUpdate();
    /**
     * Called from the MonoBehaviour OnGUI()
     */
    public abstract void OnOnGUI();

    /**
     * Called to run a game specific function selected by FUNC_TYPE.
     */
    public abstract void CallAnyFunc(params object[] args);

    /// <summary>
    /// Arguments are untyped; each implementation defines and casts its own expected order.
    /// </summary>
    public abstract void EnterGame(params object[] args);

    public abstract void StartGame(params object[] args);
    public abstract void ReStartGame(params object[] args);
    public abstract void GetPoint(params object[] args);
    public abstract void WinGame(params object[] args);
    public abstract void TieGame(params object[] args);
    public abstract void LoseGame(params object[] args);
    public abstract void EndGame(params object[] args);
    public abstract void ExitGame(params object[] args);
}
