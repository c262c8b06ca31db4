using UnityEngine;

/// <summary>
/// Holds the base request and response types that service classes nest and extend.
/// </summary>
public class GSFService
{
		public class GSFRequest : GSFTransportObject
		{
		}
		
		public class GSFResponse : GSFTransportObject
		{
		}
}
