/*
 * Binds the developer tools menu buttons to handlers, most of which ask QAToolsManager to show
 * another QA layout by its resource path. The layout, game object and scene pickers open only
 * while SyncManager reports no login. The font test and OID converter open whether or not a user
 * is logged in. The reporting entry instead opens the player report UI for the local player's OID.
 */
using System;
using UnityEngine;

public class QADevToolsMenu : QAToolsUI
{
    public override void PrepareCallBacks()
    {
        AssignCallback("OpenFontTest", OpenFontTest);
        AssignCallback("OpenLayoutTest", OpenLayoutTest);
        AssignCallback("OpenGameObjectTest", OpenGameObjectTest);
        AssignCallback("OpenSceneTest", OpenSceneTest);
        AssignCallback("OpenAvatarAnimationTest", OpenAvatarAnimationTest);
        AssignCallback("OpenTestPlayerReporting", TestReporting);
        AssignCallback("OpenOIDConvertor", OpenOIDConvertor);
    }

    private void OpenFontTest(System.Object param)
    {
        if (QAToolsManager.Instance != null)
        {
            QAToolsManager.Instance.DisplayMenu("UI/Layouts/QATool_FontTest.txt");
        }
    }

    private void OpenLayoutTest(System.Object param)
    {
        // SyncManager.Instance.loggedIn is read only after QAToolsManager.Instance is found. A
        // logged-in session leaves the menu unchanged.
        if (QAToolsManager.Instance != null && !SyncManager.Instance.loggedIn)
        {
            QAToolsManager.Instance.DisplayMenu("UI/Layouts/QATool_SelectLayout.txt");
        }
    }

    private void OpenGameObjectTest(System.Object param)
    {
        if (QAToolsManager.Instance != null && !SyncManager.Instance.loggedIn)
        {
            QAToolsManager.Instance.DisplayMenu("UI/Layouts/QATool_SelectGameObject.txt");
        }
    }

    private void OpenSceneTest(System.Object param)
    {
        if (QAToolsManager.Instance != null && !SyncManager.Instance.loggedIn)
        {
            QAToolsManager.Instance.DisplayMenu("UI/Layouts/QATool_SelectScene.txt");
        }
    }

    private void OpenAvatarAnimationTest(System.Object param)
    {
    }

    private void TestReporting(System.Object param)
    {
        if (ClientManager.Instance.player != null)
        {
            // Clears the active QA tool before the report UI opens. Nothing happens when there is
            // no local player.
            QAToolsManager.Instance.activeTool = null;
            PlayerReportManager.Instance.DisplayReportUI(ClientManager.Instance.player.oid);
        }
    }

    private void OpenOIDConvertor(System.Object param)
    {
        if (QAToolsManager.Instance != null)
        {
            QAToolsManager.Instance.DisplayMenu("UI/Layouts/QATool_OIDConvertor.txt");
        }
    }
}
