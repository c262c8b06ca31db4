/*
 * Keeps a process-wide list of focus callbacks and whether the window has focus. AddOnFocus
 * returns the pooled Entry itself as the handle that RemoveOnFocus takes, and removed entries are
 * cleared and kept for reuse. OnFocus stores the new state first, then calls every registered
 * callback in registration order.
 */
using System.Collections.Generic;
using UnityEngine;

public class BrowserWindow
{
    
    /// <summary>
    /// The callbackId argument is the same handle AddOnFocus returned, so a callback can pass it to
    /// RemoveOnFocus to unregister itself.
    /// </summary>
    public delegate void Callback( bool focus, object param, object callbackId );
    private class Entry
    {
        public Callback callback = null;
        public object param = null;

        public void Clear()
        {
            this.callback = null;
            this.param = null;
        }
    };

    public static readonly BrowserWindow Instance = new BrowserWindow();

    private List<Entry> mUnused = new List<Entry>();
    private List<Entry> mFocus = new List<Entry>();
    /// <summary>
    /// Starts true, so hasFocus reports focus before the first OnFocus call.
    /// </summary>
    private bool mHasFocus = true;

    public bool hasFocus { get { return this.mHasFocus; } }

    private Entry GetUnusedEntry()
    {
        Entry rv = null;
        if( this.mUnused.Count > 0 )
        {
            rv = this.mUnused[ this.mUnused.Count - 1 ];
            this.mUnused.RemoveAt( this.mUnused.Count - 1 );
        }
        else
        {
            rv = new Entry();
        }
        return rv;
    }

    public object AddOnFocus( Callback callback, object param )
    {
        if( callback != null )
        {
            Entry e = this.GetUnusedEntry();
            e.callback = callback;
            e.param = param;
            this.mFocus.Add( e );
            return e;
        }
        return null;
    }
    
    /// <summary>
    /// Matches by reference, scanning from the newest entry. Null, an unknown handle or one already
    /// removed returns false.
    /// </summary>
    public bool RemoveOnFocus( object callbackId )
    {
        if( callbackId != null )
        {
            int i = this.mFocus.Count;
            while( i > 0 )
            {
                Entry e = this.mFocus[ --i ];
                if( e == callbackId )
                {
                    this.mFocus.RemoveAt( i );
                    e.Clear();
                    this.mUnused.Add( e );
                    return true;
                }
            }
        }
        return false;
    }

    private void UpdateFocus( bool focus )
    {
        for( int i = 0; i < this.mFocus.Count; ++i )
        {
            Entry e = this.mFocus[ i ];
            // Count is read each pass and the entry is located again after the call, so a callback
            // removing itself does not cause the next entry to be skipped.
            e.callback( focus, e.param, e );
            int at = this.mFocus.IndexOf( e );
            // Example: with A, B and C registered, A removes itself at i = 0. IndexOf gives -1, i
            // becomes -1, and the increment visits B, now at index 0.
            i = at >= 0 ? at : i - 1;
        }
    }

    public void OnFocus( bool focus )
    {
        this.mHasFocus = focus;
        this.UpdateFocus( focus );
    }
}
