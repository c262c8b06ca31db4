/*
 * Extends GSFAC with the sync-server result codes, a contiguous run from 0x0227 to 0x0230 with one
 * name for each number.
 */
using UnityEngine;

public class GSFSyncAC : GSFAC {

  public const int ILG_MOVE = 0x0227; // 551	
  public const int VILLAGE_UNKNOWN = 0x0228; // 552 
  public const int VILLAGE_INIT = 0x0229; // 553	
  public const int LOC_UNKNOWN = 0x022A; // 554	
  public const int USER_UNKNOWN = 0x022B; // 555	
  public const int ALREADY_STARTED = 0x022C; // 556	
  public const int ALREADY_QUEUED = 0x022D; // 557	
  public const int SERVER_UNKNOWN = 0x022E; // 558	
  public const int REFUSED = 0x022F; // 559	
  public const int ILG_LOCATION = 0x0230; // 560
}
