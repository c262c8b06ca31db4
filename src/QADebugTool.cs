/*
 * Mirrors Unity log output into the owner's "DebugArea" text area and can save that text to a
 * file. OnInit registers DebugLogger with Application.RegisterLogCallback and OnDestroy clears it,
 * so messages are captured only between those two calls. Each captured message is numbered and
 * appended through OutputToWindow. The "SaveDebug" button runs CreateDebugFile, which writes the
 * area's current text to a file named with the time.
 */
using UnityEngine;
using System;
using System.IO;

public class QADebugTool : QAToolsUI 
{
    /// <summary>
    /// Count of log messages received, so the first message is numbered 1. It is never reset, and a
    /// message with a stack trace counts once even though it spans several lines.
    /// </summary>
    private int lineNumber;

    public override void OnInit()
    {
        base.OnInit();
        Application.RegisterLogCallback( DebugLogger );
    }

    public override void OnDestroy()
    {
        // Cleared before the base teardown so Unity stops calling DebugLogger once this tool is
        // going away.
        Application.RegisterLogCallback( null );

        base.OnDestroy();
    }

    public override void PrepareCallBacks()
    {
        AssignCallback( "SaveDebug", CreateDebugFile );
    }

    private void OutputToWindow( string text )
    {
        UITextArea creditsPanel = owner.FindWidget("DebugArea") as UITextArea;

        if(creditsPanel != null)
        {
            // Each entry is prefixed with a newline, so the area's text begins with a line break.
            // If the widget is missing, the message is dropped, although lineNumber has already
            // advanced.
            creditsPanel.text += "\n" + text;
        }
    }

    private void DebugLogger( string logString, string stackTrace, LogType type )
    {
        lineNumber += 1;
        // Errors, warnings and exceptions add the stack trace on the lines after the message.
        // Asserts and all other types show only the message. Example: a third message that is a
        // warning reads "3: text", followed by its trace.
        switch( type )
        {
                case LogType.Error:
                        OutputToWindow( lineNumber + ": " + logString + "\n" + stackTrace );
                break;
                case LogType.Assert:
                        OutputToWindow( lineNumber + ": " + logString );
                break;
                case LogType.Warning:
                        OutputToWindow(  lineNumber + ": " + logString + "\n" + stackTrace );
                break;
                case LogType.Exception:
                        OutputToWindow(  lineNumber + ": " + logString + "\n" + stackTrace );
                break;
                default:
                        OutputToWindow(  lineNumber + ": " + logString );
                break;
        }
    }

    private void CreateDebugFile( System.Object param )
    {
        UITextArea creditsPanel = owner.FindWidget("DebugArea") as UITextArea;

        if(creditsPanel != null)
        {
                DateTime time = System.DateTime.Today;
                // Month, day and year are separated by dots. Hours, minutes and seconds are then
                // joined with no separators or zero padding, so 14:05:09 adds "1459".
                string seed = "-" + time.Month + "." + time.Day + "." + time.Year + "." + DateTime.Now.TimeOfDay.Hours + DateTime.Now.TimeOfDay.Minutes + DateTime.Now.TimeOfDay.Seconds; 
                // The file goes to the root of drive C and is named debugWindow followed by the
                // seed. The whole text area is written, including its leading newline.
                TextWriter tw = new StreamWriter("c:\\debugWindow" + seed + ".txt");
                if(tw != null)
                {
                    tw.Write( creditsPanel.text );
                    tw.Close();
                }
        }
    }
}
