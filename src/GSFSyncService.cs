/*
 * Sync-server service whose request and response only rename the MelsaVoService bases.
 */
using UnityEngine;

public class GSFSyncService : MelsaVoService {
	
	public class GSFRequest : MelsaVoService.GSFRequest {
	}
	
	public class GSFResponse: MelsaVoService.GSFResponse {
	}

}
