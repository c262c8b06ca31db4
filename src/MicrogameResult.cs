/*
 * Plain holder for a microgame's outcome: won, aborted, or neither.
 */
using UnityEngine;


public class MicrogameResult : IMicrogameResult {
    public bool HasWon {
        get;
        set;
    }

    public bool WasAborted {
        get;
        set;
    }
}
