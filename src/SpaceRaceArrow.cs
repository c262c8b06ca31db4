/*
 * Hint arrow that points at the nearest other participant of the active multiplayer quest whose
 * state is None. Each LateUpdate keeps the arrow upright, pins the indicator in front of the
 * camera, picks the target, and shows the arrow at full alpha or hides it when there is none.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpaceRaceArrow : HintArrow
{

    public override void ActivateDefault ()
    {
        MeshRenderer[] mrs = gameObject.GetComponentsInChildren<MeshRenderer>();
        foreach (MeshRenderer mr in mrs)
        {
            mr.castShadows = false;
            mr.receiveShadows = false;
        }

        Activate(GeneralTaskConfiguration.Instance.mActivationTime, GeneralTaskConfiguration.Instance.mActivatedTime, null, null, PlayerController.Instance.gameObject, Vector3.up * 5f);

    }

    private void LateUpdate()
    {
        if (!allEnabled)
        {
            return;
        }

        // Keeps only the yaw, so the arrow never tilts with pitch or roll.
        transform.eulerAngles = new Vector3(0, transform.eulerAngles.y, 0);

        if (indicator != null && playerCamera != null)
        {
            indicator.transform.position = playerCamera.transform.position + playerCamera.transform.forward * 1.5f;
            indicator.transform.position = indicator.transform.position + playerCamera.transform.up * 0.43f;
        }

        float dist = float.MaxValue;
        Vector3? pos = new Vector3(0, 0, 0);

        // With no candidate, pos stays at the origin and dist at float.MaxValue, and hide makes
        // alpha 0.
        hide = !PointToFrozenPlayer(ref dist, ref pos);
        mRandomPos = pos;
        SetPosition(null, null, mRandomPos);
        ChangeAlphaByDistance(dist);
        FadeInOutForRenderer();
    }

    bool PointToFrozenPlayer(ref float dist, ref Vector3? pos)
    {

        pos = new Vector3(0, 0, 0);
        List<Vector3> posList = new List<Vector3>();

        QuestBase quest = QuestManager.Instance.GetActiveQuest(QuestType.Multiplayer);

        if (quest != null)
        {
            foreach (KeyValuePair<GSFOID, QuestParticipant> keypair in quest.participants)
            {
                if (keypair.Value.participantState == ParticipantState.None)
                {
                    if (ClientManager.Instance.player != null)
                    {
                        // The local player is excluded by comparing oids; with no local player
                        // nobody is added.
                        if (keypair.Key != ClientManager.Instance.player.oid)
                        {
                            if (keypair.Value.playerGameObject != null)
                            {
                                posList.Add(keypair.Value.playerGameObject.transform.position);
                            }
                        }
                    }
                }
            }
        }

        foreach (Vector3 position in posList)
        {
            float distance = Vector3.Distance(position, PlayerController.Instance.position);
            // Keeps the closest candidate: with candidates 10 and 4 units from the player, dist
            // ends at 4 and pos at the second one.
            if (dist > distance)
            {
                dist = distance;
                pos = position;
            }
        }
        return posList.Count > 0;
    }

    protected override void ChangeAlphaByDistance(float dist)
    {
        if (hide)
        {
            // Distance does not fade the arrow here; it is either fully hidden or fully opaque.
            alpha = 0f;
        }
        else
        {
            alpha = 1f;
            visible = true;
        }
    }

    public override void SetState(TaskItemIndicator.Arrow_State state)
    {
        // Overridden to do nothing, so state changes requested through the base type leave this
        // arrow unchanged.
        return;
    }
}
