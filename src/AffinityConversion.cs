/*
 * Converts between Unity values and the server's GSF types. Positions are multiplied by 100 and
 * rounded to integers on the way to the server, and divided by 100 on the way back. Quaternions
 * are copied component by component. The remaining helpers use the same scale to snap vectors to
 * the server grid, to compare move targets, to turn a UUID string into a GSFOID and to parse a
 * quaternion from text.
 */
using UnityEngine;
using System;
using System.Diagnostics;

public class AffinityConversion
{
    const float cPosConversionNum = 100f;   // Convert server units into Unity units
	const float cServerPrecision = 0.01f;	// We only want to send a > .01 unit change in value to the server.

	public static UnityEngine.Quaternion ToUnityQuaterion( GSFQth fromQth )
	{
		UnityEngine.Quaternion result = new UnityEngine.Quaternion();
        // A null input gives an all-zero quaternion, not identity, unlike QuaternionFromString.
        if( fromQth == null ) return result;
        result.x = fromQth.x;
        result.y = fromQth.y;
        result.z = fromQth.z;
        result.w = fromQth.w;
		return result;
	}

	public static GSFQth ToAffinityQth( UnityEngine.Quaternion fromQuaternion )
	{
		GSFQth result = new GSFQth()
		{
			x = fromQuaternion.x,
			y = fromQuaternion.y,
			z = fromQuaternion.z,
			w = fromQuaternion.w
		};
		return result;
	}

	public static float ConversionSceneFactor
	{
		get { return cPosConversionNum; }
	}

	public static float serverPrecision
	{
		get { return cServerPrecision; }
	}

    public static UnityEngine.Vector3 ToUnityVector3( GSFObjectPosition fromPos )
    {
        return ToUnityVector3( fromPos, cPosConversionNum );
    }

    public static UnityEngine.Vector3 ToUnityVector3( GSFObjectPosition fromPos, float differentFudgeFactor )
    {
        // Divides each component by the given factor without a null check, so server x = 250 with
        // the default 100 gives 2.5.
        return new UnityEngine.Vector3( fromPos.x / differentFudgeFactor, fromPos.y / differentFudgeFactor, fromPos.z / differentFudgeFactor );
    }

    public static UnityEngine.Vector3 ToUnityVector3( GSFPosition fromPos )
    {
        return ToUnityVector3( fromPos, 0f );
    }

    public static UnityEngine.Vector3 ToUnityVector3( GSFPosition fromPos, float y )
    {
		// A null position is logged as an error and mapped to the origin instead of throwing.
		if ( fromPos == null )
        {
			UnityEngine.Debug.LogError( "Don't send null fromPos into PositionConversion.ToUnityVector3.  Returning Vector3.zero" );
			return UnityEngine.Vector3.zero;
        }
        return new UnityEngine.Vector3( fromPos.x / cPosConversionNum, fromPos.y / cPosConversionNum, fromPos.z / cPosConversionNum );
    }

	public static GSFPosition ToAffinityPosition( UnityEngine.Vector3 fromVector )
	{
		return ToAffinityPosition( fromVector, 0 );
	}

	public static GSFPosition ToAffinityPosition(UnityEngine.Vector3 fromVector, int t)
	{
		// Each axis is scaled and rounded, so 1.234 becomes 123.4 and then 123. The t value is
		// copied unchanged.
		GSFPosition result = new GSFPosition()
        {
            x = UnityEngine.Mathf.RoundToInt( fromVector.x * cPosConversionNum ),
            y = UnityEngine.Mathf.RoundToInt( fromVector.y * cPosConversionNum ),
			t = t,
            z = UnityEngine.Mathf.RoundToInt( fromVector.z * cPosConversionNum )
        };
        return result;
	}

	public static GSFObjectPosition ToAffinityObjectPosition( UnityEngine.Vector3 fromVector )
    {
        GSFObjectPosition result = new GSFObjectPosition()
        {
            x = UnityEngine.Mathf.RoundToInt( fromVector.x * cPosConversionNum ),
            y = UnityEngine.Mathf.RoundToInt( fromVector.y * cPosConversionNum ),
            z = UnityEngine.Mathf.RoundToInt( fromVector.z * cPosConversionNum )
        };
        return result;
    }

    public static UnityEngine.Vector3 SnapToGrid( UnityEngine.Vector3 actualPosition )
    {
        // Snaps by converting to server integers and scaling back by 0.01, the reciprocal of the
        // conversion factor. For example, 1.2345 becomes 123 and then about 1.23.
        int newXInt = UnityEngine.Mathf.RoundToInt( (actualPosition.x) * cPosConversionNum );
        int newYInt = UnityEngine.Mathf.RoundToInt( (actualPosition.y) * cPosConversionNum );
        int newZInt = UnityEngine.Mathf.RoundToInt( (actualPosition.z) * cPosConversionNum );

        return new UnityEngine.Vector3( newXInt * cServerPrecision, newYInt * cServerPrecision, newZInt * cServerPrecision );
    }

	// Before sending a move request (or adding a move observer) to the server, we want to be sure this position is different 
	// from the last target that we gave the server, in server coordinates.  Note that we go from Unity -> Server Int -> Unity -> Server Int to calculate
	public static bool WithinServerPrecision( UnityEngine.Vector3 newTarget, UnityEngine.Vector3 oldTarget )
	{
		UnityEngine.Vector3 diff = newTarget - oldTarget;
		// Snapping the difference means an axis differing by 0.004 becomes 0.4 server units and
		// rounds to 0, while 0.006 becomes 0.6, rounds to 1 and counts as a change.
		diff = AffinityConversion.SnapToGrid( diff );
		// Returns true when any axis still differs after snapping, meaning the targets differ in
		// server coordinates.
		return ( diff.x != 0f || diff.z != 0f || diff.y != 0f );
	}

	public static GSFOID UUIDToOID( string instanceId )
    {
        if( string.IsNullOrEmpty( instanceId ) )
        {
            return null;
        }
        string tempUUIDString = instanceId;
        // Dashes are removed, and the first 16 hex digits (64 bits) are parsed as a signed Int64.
        // A leading digit of 8 or higher therefore gives a negative id. Fewer than 16 digits makes
        // Substring throw, and non-hex characters make Parse throw.
        tempUUIDString = tempUUIDString.Replace( "-", string.Empty );
        tempUUIDString = tempUUIDString.Substring( 0, 16 );
        return new GSFOID( Int64.Parse( tempUUIDString, System.Globalization.NumberStyles.HexNumber ) );
    }

	public static UnityEngine.Quaternion QuaternionFromString( string rot )
	{
		UnityEngine.Quaternion result = UnityEngine.Quaternion.identity;
		if( rot != null )
		{
			// Accepts text with or without surrounding parentheses. Fewer than four
			// comma-separated parts leave identity, extra parts are ignored, and float.Parse
			// follows the current culture and throws on bad numbers.
			if( rot.StartsWith("(") && rot.EndsWith(")") ) { rot = rot.Substring(1, rot.Length-2); }
			string[] split = rot.Split( new Char [] {','} );
			if( split.Length >= 4 )
			{
				result = new UnityEngine.Quaternion( float.Parse( split[0] ), float.Parse( split[1] ), float.Parse( split[2] ), float.Parse( split[3] ) );
			}
		}
		return result;
	}
}
