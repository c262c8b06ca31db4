/*
 * Sends analytics screen codes, exceptions and timings through one shared instance. In a web
 * player, codes go to a page-side JavaScript function, and also to FacebookAPI on the Facebook
 * host. Elsewhere they go to Analytics.gua when it exists. Exceptions from the analytics calls are
 * swallowed so callers are not interrupted.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BIManager
{
    /// <summary>
    /// Codes already sent through SendGoogleAnalyticsIfNeeded; a code is sent again only after
    /// Clear empties this list.
    /// </summary>
    private List<string> mSentCodes = new List<string>();

    public BIManager() { }

    private static BIManager mInstance = new BIManager();

    public static BIManager Instance
    {
        get { return mInstance; }
    }

    public void Clear()
    {
        mSentCodes.Clear();
    }

    public void SendGoogleAnalytics(string code)
    {
        if (Application.isWebPlayer)
        {
            Application.ExternalCall("sendGoogleAnalytics", new object[] { code });
            if( GameSettings.host == Host.facebook ) {
                FacebookAPI.logEvent( code );
            }
        }
        else if( Analytics.gua != null ) {
            try {
                Analytics.gua.sendAppScreenHit( code );
            }
            catch( Exception ) { }
        }
    }

    // just for logging exceptions on analytics, shouldn't change workflow
    public void SendExceptionGoogleAnalytics( string context, Exception e, bool fatal )
    {
        // also log exception
        Debug.LogError( e + "\n" + ( e != null ? e.StackTrace : null ) );
        if( Analytics.gua != null ) {
            try {
                if( e == null || e.StackTrace == null ) {
                    return;
                }
                var delimiters = new[] { '\\', '/' };
                // Keeps only the text after the last slash or backslash, so "at X () in
                // C:\src\Foo.cs:12" gives "Foo.cs:12". With no separator, LastIndexOfAny gives -1,
                // location becomes 0, and the whole trace is kept.
                int location = ( e.StackTrace != null ) ? e.StackTrace.LastIndexOfAny( delimiters ) + 1 : -1;
                string stacktrace = context + "/" + e.Message + "/" + ( ( location != -1 ) ? e.StackTrace.Substring( location ) : string.Empty );
                Analytics.gua.sendExceptionHit( stacktrace, fatal );
            } catch( Exception ) { }
        }
    }

    // this must be called on the main thread!
    public void SendTimingGoogleAnalytics( string category, string context, int timing, string label )
    {
        if( Analytics.gua != null ) {
            try {
                Analytics.gua.sendUserTimingHit( category, context, timing, label );
            } catch( Exception ) { }
        }
    }

    public void SendGoogleAnalyticsIfNeeded(string code)
    {
        if (!mSentCodes.Contains(code))
        {
            SendGoogleAnalytics(code);
            mSentCodes.Add(code);
        }
    }
}
