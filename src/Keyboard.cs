/*
 * Singleton that polls every KeyCode each frame and hands key down and up events to layered
 * listeners, highest layer first, stopping at the first listener that returns true. It also
 * delivers the text of a touch-screen keyboard once that keyboard reports done. Update must be
 * called every frame for either to happen.
 */
using UnityEngine;
using System.Collections;
using System;
using Object = UnityEngine.Object;

public class Keyboard
{
    public delegate bool OnKey( KeyCode key, bool isDown );

    public delegate void OnText( string text );
    int mLastLayer = 0;
    /// <summary>
    /// SortedList keeps keys in ascending order, so the highest layer sits at the last index.
    /// Layers must be unique, because Add throws ArgumentException for a key already present.
    /// </summary>
    SortedList mListener;
    public static readonly Keyboard Instance = new Keyboard();

    Keyboard()
    { 
        this.mListener = new SortedList();
    }

    public int lastLayer { get { return this.mLastLayer; } }

    public bool IsKeyDown( KeyCode key )
    {
        return false;
    }

    TouchScreenKeyboard mKeyboard = null;
    OnText mTextCallback = null;

    public void SetTouchKeyboard( TouchScreenKeyboard keyboard, OnText callback )
    {
        this.mKeyboard = keyboard;
        this.mTextCallback = callback;
    }

    public void AddOnKey( int layer, OnKey callback )
    {
        this.mListener.Add( layer, callback );
    }

    public void RemoveOnKey( int layer )
    {
        this.mListener.Remove( layer );
    }

    /// <summary>
    /// Removes only the lowest-layer entry holding that delegate. Delegates compare equal when
    /// their target and method match.
    /// </summary>
    public void RemoveOnKey( OnKey callback )
    {
        if ( this.mListener.ContainsValue( callback ) ) this.mListener.RemoveAt( this.mListener.IndexOfValue( callback ) );
    }

    public void Update()
    {
        if( this.mKeyboard != null && this.mKeyboard.done == true )
        {
            this.mTextCallback( this.mKeyboard.text );
            this.mKeyboard = null;
        }

        // Each key that went down or up this frame goes to the listeners, top layer first, until
        // one handles it.
        foreach ( KeyCode key in Enum.GetValues( typeof( KeyCode ) ) )
        {
            bool isDown = Input.GetKeyDown( key );
            if ( !isDown && !Input.GetKeyUp( key ) ) continue;
            for ( int i = this.mListener.Count - 1; i >= 0; i-- )
            {
                // Set before each call, so after Update lastLayer names the layer that handled the
                // last key, or the lowest layer if no listener handled it.
                this.mLastLayer = (int) this.mListener.GetKey( i );
                if ( ( (OnKey) this.mListener.GetByIndex( i ) )( key, isDown ) ) break;
                if ( i > this.mListener.Count ) i = this.mListener.Count;
            }
        }
    }
}
