/*
 * Offers buttons that jump a tester to one of two fixed zones. Each button passes its zone OID as
 * the callback parameter. When logged in, GoToZone travels there directly. Otherwise it stores the
 * zone in GameSettings and drives the login widget so that sign-in proceeds. The tool closes
 * itself after either path.
 */
using System;
using UnityEngine;

public class QAJumpToolsMenu : QAToolsUI
{
    public override void PrepareCallBacks()
    {
        AssignCallback( "SyncTestZone", GoToZone, new GSFOID( 4, 16, 0, 2959156 ) );
        AssignCallback( "SpringZone", GoToZone, new GSFOID( 4, 16, 0, 2421515 ) );
    }

    private void GoToZone( System.Object param )
    {
        // The cast relies on the parameter given to AssignCallback in PrepareCallBacks, and both
        // bindings pass a GSFOID.
        GSFOID zoneOID = (GSFOID)param;

        if ( GameSettings.isLoggedIn )
        {
            // Send zone to the zone manager...
            ZoneManager.Instance.TravelToZone( zoneOID, true );
        }
        else
        {
            // Recorded before any login call, so the zone is already in GameSettings when login
            // begins.
            GameSettings.goTestZone = true;
            GameSettings.testZoneOID = zoneOID;
            UIWidget licensePlate = UIManager.Instance.root.FindWidget( "root uiwidget Log_In_Layout" );
            if ( licensePlate != null )
            {
                UIWidget childWidget = licensePlate.FindWidget( "Play Now" );
                if ( childWidget != null )
                {
                    // Be sure we click on the 'play now' button.
                    USLogin script = childWidget.GetScript<USLogin>();
                    if ( script != null )
                    {
                        UIEditableArea uName = licensePlate.FindWidget( "Username Text" ) as UIEditableArea;
                        UIPasswordInput uPassWord = licensePlate.FindWidget( "Password Text" ) as UIPasswordInput;
                        // If either field is missing or empty, the Play Now click callback runs.
                        // Only when both the username and the password hold text is ValidateLogin
                        // called with the entered credentials.
                        if ( uName == null || uName.text == string.Empty || uPassWord == null || uPassWord.text == string.Empty )
                        {
                            // If username/password is empty then just send login call back.
                            script.onClickCallback();
                        }
                        else
                        {
                            // Username/password not empty, just continue with login instead...
                            script.ValidateLogin();
                        }
                    }
                }
            }
        }

        // Close this tool...
        Close();
    }
}
