/*
 * Fills one participant slot of the multiplayer quest panel. The text area's name picks slot 0 to
 * 3: slot 0 shows the local player, and slots 1 to 3 show, in dictionary order, the other
 * participants who have not left. It refreshes on init and on each QuestParticipantsChanged
 * notification for the quest captured at init, setting the name, requesting a portrait and showing
 * or hiding the slot's widgets. The Player parent widgets are numbered from 1, so each lookup uses
 * nameSlot + 1.
 */
using UnityEngine;
using System.Collections.Generic;

public class USQuestParticipantSlot : UIScript
{
    private UITextArea mUITextArea;
    private int nameSlot = 0; //0 based
    private QuestBase mQuest;
    private UIPicture mHeadShot;

    public override void OnInit()
    {
        if (owner is UITextArea)
        {
            mUITextArea = (UITextArea)owner;
            // Digits are tested from 4 down to 1 and the first match wins; a name with none of
            // them keeps slot 0.
            if (owner.name.Contains("4"))
            {
                nameSlot = 3;
            }
            else if (owner.name.Contains("3"))
            {
                nameSlot = 2;
            }
            else if (owner.name.Contains("2"))
            {
                nameSlot = 1;
            }
            else if (owner.name.Contains("1"))
            {
                nameSlot = 0;
            }
            mQuest = QuestManager.Instance.GetActiveQuest(QuestType.Multiplayer);
            QuestParticipantsChanged(mQuest);
            // Paired with the RemoveListener in OnDestroy.
            NotificationService<QuestBase>.AddListener("QuestParticipantsChanged", QuestParticipantsChanged);
        }
    }

    public override void OnDestroy()
    {
        NotificationService<QuestBase>.RemoveListener("QuestParticipantsChanged", QuestParticipantsChanged);
    }

    private void QuestParticipantsChanged(QuestBase quest)
    {
        // mQuest is fixed at init, so notifications about any other quest are ignored.
        if (mQuest != quest)
        {
            return;
        }

        // The slot index is shown until a name below replaces it.
        mUITextArea.text = nameSlot.ToString();
        List<QuestParticipant> participants = new List<QuestParticipant>();
        foreach (KeyValuePair<GSFOID, QuestParticipant> kvp in quest.participants)
        {
            // Only slot 0 shows the local player; each other participant still present is
            // collected, with its oid copied into playerId for the avatar lookup.
            if (kvp.Key == ClientManager.Instance.player.oid && nameSlot == 0)
            {
                AddPlayerAvatar(kvp.Key, 0);		
                ChangeParticipantState(kvp.Value.participantState);
                mUITextArea.text = ClientManager.Instance.player.playerName;
            }
            else if (kvp.Key != ClientManager.Instance.player.oid && !kvp.Value.playerLeft)
            {		
                    kvp.Value.playerId = kvp.Key;
                    participants.Add(kvp.Value);
            }
        }

        // With no other participants, every slot above 0 is hidden and slot 0 stays as set.
        if (participants.Count > 0)
        {
            PopulateOtherParticipantName(participants);
        }
        else if (nameSlot > participants.Count)
        {
            HideParticipant();
        }
    }

    private void AddPlayerAvatar(GSFOID playerOID, int slot)
    {
        // Only the matching slot loads an avatar; its parent widget and 1-based number travel to
        // OnLateUpdate as parameters.
        if (slot != nameSlot || owner.parent == null)
        {
            return;
        }
        int dbNameSlot = nameSlot + 1;
        string key = "Player" + dbNameSlot;
        UIWidget parentWidget = owner.FindParentWidget(key);
        PlayerInfoCache.Instance.GetPlayerDetails(playerOID, OnLateUpdate, parentWidget, dbNameSlot);
    }

    /// <summary>
    /// Takes the first avatar image whose name ends in icon.png, loads it into the "Portrait n"
    /// picture under the slot's parent, and shows it.
    /// </summary>
    private void OnLateUpdate(GSFOID playerID, GSFOtherPlayerDetails details, params object[] parameters)
    {
        List<GSFAsset> assets = null;
	    if (details != null && details.playerAvatar != null && details.playerAvatar.avatar.AssetMap.TryGetValue("Images", out assets))
        {
            UIPicture pic = (parameters[0] as UIWidget).FindWidget("Portrait " + parameters[1]) as UIPicture;
            if (pic != null)
            {
                foreach (GSFAsset iconAsset in assets)
                {
                    if (iconAsset.resName.EndsWith("icon.png"))
                    {
                        DownloadManager.LoadAsset(iconAsset,
                        delegate(string path, object loadedAsset, object param)
                        {
                            pic.texture = loadedAsset as Texture2D;
                            pic.visible = true;
                            pic.SetDirty();
                        },
                        typeof(Texture2D), null, true);
                        break;
                    }
                }
            }
        }
    }

    private void PopulateOtherParticipantName(List<QuestParticipant> participants)
    {
        // Slot n shows the n-th other participant: with two others, slot 2 takes participants[1]
        // and slot 3 is hidden.
        if (nameSlot <= participants.Count && nameSlot > 0)
        {
            QuestParticipant participant = participants[nameSlot - 1];
            // A participant with no name yet leaves the slot unchanged.
            if (participant.playerName != null)
            {
                mUITextArea.text = participant.playerName;
                AddPlayerAvatar(participant.playerId, nameSlot);
                ChangeParticipantState(participant.participantState);
            }
        }
        else if (nameSlot > 0)
        {
            HideParticipant();
        }
    }

    private void ChangeParticipantState(ParticipantState state)
    {
        if (owner.parent == null)
        {
            return;
        }
        //For this set of UI elements, we have to create our widgetname by using the nameslot + 1
        int dbNameSlot = nameSlot + 1;
        string key = "Player" + dbNameSlot;
        UIWidget parentWidget = owner.FindParentWidget(key);
        // State None shows the slot with its gold and status widgets; any other state sets full
        // alpha and hides those two.
        if (state == ParticipantState.None)
        {
            parentWidget.visible = true;
            foreach (UIWidget w in parentWidget.children)
            {
                if (w.name == "Gold " + dbNameSlot)
                {
                    w.visible = true;
                }

                if (w.name == "Status " + dbNameSlot)
                {
                    w.visible = true;
                }
            }
        }
        else
        {
            parentWidget.alpha = 1;
            foreach (UIWidget w in parentWidget.children)
            {
                if (w.name == "Gold " + dbNameSlot)
                {
                    w.visible = false;
                }

                if (w.name == "Status " + dbNameSlot)
                {
                    w.visible = false;
                }
            }
        }
    }

    private void HideParticipant()
    {
        if (owner.parent == null)
        {
            return;
        }
        int dbNameSlot = nameSlot + 1;
        string key = "Player" + dbNameSlot;
        UIWidget parentWidget = owner.FindParentWidget(key);
        parentWidget.visible = false;
    }

    /// <summary>
    /// Appends one line per widget, with its type, name, layer, visibility, event handling and
    /// rect, adding one space of indent per tree level.
    /// </summary>
    private void ListWidgets(UIWidget widget, string indent, ref string list)
    {
        list += (indent + widget.GetType() + " " + widget.name
            + " (Layer " + widget.layer
            + ", " + (widget.visible ? "visible" : "hidden")
            + ", event handling " + widget.eventHandling
            + ", " + widget.region.rect + ")\r\n");
        if (widget.children != null)
        {
            foreach (UIWidget child in widget.children)
            {
                ListWidgets(child, indent + " ", ref list);
            }
        }
    }
}
