/*
 * Adds nothing to GSFService, so it has the same nested types and constants.
 */
using UnityEngine;

public class GSFRemoteService : GSFService {

	
}
