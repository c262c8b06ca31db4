/*
 * Turns the local player to stone for stoneTime seconds during a multiplayer quest, then undoes
 * it. StartTimer locks UI and input, plays the paralysis animation and starts the timer. Update
 * calls HealSelf once the timer elapses. HealSelf notifies the server, restores input and the
 * participant state, stops the animation, swaps the petrify effect for the "StoneOff" prefab and
 * removes this component.
 */
using System;
using UnityEngine;

public class StoneZing : MonoBehaviour
{
    private Timer mTimer;
    public float stoneTime = 8.0f;

    private void Start()
    {
        if (PlayerController.Instance == null)
        {
            Debugger.LogWarning("Player Controller was null!");
            // Removes only this component, not its GameObject, when there is no player controller.
            GameObject.Destroy(this);
            return;
        }

    }

    public static string animationName = "paralized001";

    public void StartTimer()
    {
        PlayerController.IsUIPaused = true;
        PlayerController.ignoreInput = true;
        var anims = PlayerController.Instance.gameObject.GetComponentsInChildren<Animation>();
        foreach (Animation anim in anims)
        {
            if (anim.name.Equals("playerAnimation"))
            {
                // Layer 9 sits above the layer 1 that HealSelf restores. Unity plays higher
                // animation layers over lower ones.
                anim[animationName].layer = 9;
                anim.CrossFade(animationName);
            }
        }
        // Timer takes milliseconds, so the default of 8 seconds becomes 8000.
        mTimer = new Timer((int)(stoneTime * 1000));
    }

    private void Update()
    {
        // Nothing happens until StartTimer has run.
        if (mTimer == null)
            return;
        if(mTimer.Elapsed)
        {
            // If there is no player, HealSelf returns early, so it is tried again every frame
            // after the timer elapses.
            HealSelf();
        }
        GetComponent<Rigidbody>().isKinematic = false;
    }

    public void HealSelf()
    {
        if (ClientManager.Instance.player == null)
            return;

        // The "HealPetrify" action is sent under the active multiplayer quest's id for the local
        // player's oid.
        SyncManager.Instance.SyncActionNotify(QuestManager.Instance.GetActiveQuest(QuestType.Multiplayer).playerQuestId, ClientManager.Instance.player.oid, null, "HealPetrify", null);
        PlayerController.IsUIPaused = false;
        PlayerController.ignoreInput = false;
        var activeQuest = (QuestManager.Instance.GetActiveQuest(QuestType.Multiplayer) as MultiplayerQuest);
            // Assumes the local player is in the quest's participant map.
            activeQuest.participants[ClientManager.Instance.player.oid].ChangeState(ParticipantState.None, activeQuest);

        var anims = PlayerController.Instance.gameObject.GetComponentsInChildren<Animation>();
        foreach (Animation anim in anims)
        {
            if (anim.name.Equals("playerAnimation"))
            {
                anim.Stop(animationName);
                anim[animationName].layer = 1;
            }
        }
        // Removes the petrify visual that was attached under the player, if present.
        var t = PlayerController.Instance.transform.FindChild("PlayerPetrifyEffects");
        if (t != null)
        {
            GameObject.Destroy(t.gameObject);
        }
        // Input and the participant state are already restored when the effect is missing; only
        // the visual is skipped, and the component is still destroyed so the heal runs once.
        if (!activeQuest.questAssets.ContainsKey("StoneOff"))
        {
            Debugger.LogError("UnCursed effect not loaded!");
            GameObject.Destroy(this);
            return;
        }

        var unCursedEffect = GameObject.Instantiate(activeQuest.questAssets["StoneOff"]);
        unCursedEffect.name = "PetrifyHealEffects";
        unCursedEffect.transform.parent = PlayerController.Instance.transform;
        // The heal effect is placed at the player's local origin.
        unCursedEffect.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
        GameObject.Destroy(this);
    }
}
