/// <summary>
/// Pairs player details with a parallel list of status ids; the friend center reads status at each
/// details index, so status must be at least as long.
/// </summary>
public struct PlayerDetailsStatus
{
    ///////////////////////////////////////////////////////////////////////////
    // Ctor(s)/Dtor
    ///////////////////////////////////////////////////////////////////////////
    public PlayerDetailsStatus(System.Collections.Generic.List<GSFOtherPlayerDetails> pDetails, System.Collections.Generic.List<GSFOID> pStatus)
    {
        details = pDetails;
        status = pStatus;
    }

    public System.Collections.Generic.List<GSFOtherPlayerDetails> details;
    public System.Collections.Generic.List<GSFOID> status;
}
