/*
 * Lets a UIList choose the client language and stores both the lowercased name and its numeric ID
 * on ClientManager. OnInit builds the name table and applies the current selection at once. A
 * non-list owner logs an error and the script destroys itself.
 */
using UnityEngine;
using System.Collections.Generic;

public class USSelectLanguage : UIScript
{
    /// <summary>
    /// The keys are lowercase so they match the list text, which OnValueChange lowercases.
    /// </summary>
    Dictionary<string, int> mLanguageCodes;

    public override void OnInit()
    {
        if (owner is UIList)
        {
            mLanguageCodes = new Dictionary<string, int>();
            mLanguageCodes.Add("english", 1048628);
            mLanguageCodes.Add("chinese", 1048577);
            mLanguageCodes.Add("dutch", 1048578);
            mLanguageCodes.Add("french", 1048579);
            mLanguageCodes.Add("german", 1048580);
            mLanguageCodes.Add("hebrew", 1048581);
            mLanguageCodes.Add("italian", 1048582);
            mLanguageCodes.Add("japanese", 1048583);
            mLanguageCodes.Add("korean", 1048584);
            mLanguageCodes.Add("portuguese", 1048585);
            mLanguageCodes.Add("romanian", 1048592);
            mLanguageCodes.Add("russian", 1048593);
            mLanguageCodes.Add("spanish", 1048594);
            mLanguageCodes.Add("swedish", 1048595);

            // Applies the initial selection, so ClientManager is set before the user changes
            // anything.
            OnValueChange();
        }
        else
        {
            Debug.LogError("Script not attached to UIList widget");
            DestroySelf();
        }
    }

    public override void OnValueChange()
    {
        int id = 0;
        string codeStr = ((UIList)owner).text.ToLower();
        // The name is stored even when no ID matches; in that case languageID keeps its previous
        // value.
        ClientManager.Instance.language = codeStr;

        if (mLanguageCodes.TryGetValue(codeStr, out id))
        {
            ClientManager.Instance.languageID = new GSFOID(id);
        }
        else
        {
            Debug.LogError("Language code not found for " + ((UIList)owner).text);
        }
    }
}
