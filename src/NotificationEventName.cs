/*
 * Holds the string name used for the window resize notification event.
 */
using UnityEngine;

public static class NotificationEventName
{
    public static string WindowResize = "WindowResize";
}
