/*
 * Draws a four-button gift picker while the HUD is visible, added to the player object after a
 * gift is accepted. Every button runs the same steps: it gives input back to the player, makes the
 * name label visible if there is one, and removes the picker.
 */
using UnityEngine;

internal class SelectGiftWindow : MonoBehaviour
{
    void OnGUI()
    {
        #region Check for showing/hiding UI
        if (USHUDInterface.IsVisible)
        {
            // GetStyle returns the skin's own label style, so setting its alignment centres other
            // labels drawn with this skin too.
            GUIStyle centeredStyle = GUI.skin.GetStyle("Label");
            centeredStyle.alignment = TextAnchor.MiddleCenter;


            // The 150-high group starts 175 above the screen centre, so its bottom edge sits 25
            // above centre, e.g. on a 1080-high screen it spans 365 to 515.
            GUI.BeginGroup(new Rect(Screen.width / 2 - (300 / 2), Screen.height / 2 - 175, 300, 150));
            GUI.Box(new Rect(0, 0, 300, 150), string.Empty);
            GUI.Label(new Rect(0, 10, 300, 50), "Pick a gift", centeredStyle);

            // The four 75-wide buttons tile the 300-wide group at x 0, 75, 150 and 225.
            if (GUI.Button(new Rect(0, 70, 75, 80), "Gift 1"))
            {
                PlayerController.ignoreInput = false;

                EntityName entityName = PlayerController.Instance.gameObject.GetComponent<EntityName>();
                // The name label is restored only when the player object has an EntityName
                // component.
                if (entityName != null) { entityName.visible = true; }

                // Destroying the component ends the picker while the player object stays.
                Destroy(this);
            }

            if (GUI.Button(new Rect(75, 70, 75, 80), "Gift 2"))
            {
                PlayerController.ignoreInput = false;

                EntityName entityName = PlayerController.Instance.gameObject.GetComponent<EntityName>();
                if (entityName != null) { entityName.visible = true; }

                Destroy(this);
            }

            if (GUI.Button(new Rect(150, 70, 75, 80), "Gift 3"))
            {
                PlayerController.ignoreInput = false;

                EntityName entityName = PlayerController.Instance.gameObject.GetComponent<EntityName>();
                if (entityName != null) { entityName.visible = true; }

                Destroy(this);
            }

            if (GUI.Button(new Rect(225, 70, 75, 80), "Gift 4"))
            {
                PlayerController.ignoreInput = false;

                EntityName entityName = PlayerController.Instance.gameObject.GetComponent<EntityName>();
                if (entityName != null) { entityName.visible = true; }

                Destroy(this);
            }

            GUI.EndGroup();
        }
        #endregion
    }
}
