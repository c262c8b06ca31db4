/*
 * A click plays a named animation, either on the player's Animation component or as an emote on
 * the current task's NPC. Target and Animation are set only through serialization. With no
 * Animation loaded the click does nothing beyond the base handling, and Target defaults to Player.
 */
using UnityEngine;

public class USPlayAnimation : UIScript
{
    public enum TargetType
    {
        Player,
        Npc,
    }

    public TargetType Target
    {
        get;
        private set;
    }

    public string Animation
    {
        get;
        private set;
    }

    public override void OnMouseClick( KeyCode key, Vector2 pos )
    {
        base.OnMouseClick( key, pos );

        if( Animation == null )
            return;

        if ( Target == TargetType.Player )
        {
            // The first Animation component found under the player is used; if there is none,
            // nothing plays.
            UnityEngine.Animation anim = PlayerController.Instance.GetComponentInChildren<UnityEngine.Animation>();
            if ( anim != null )
            {
                anim.Play(Animation);
            }
        }
        else if ( Target == TargetType.Npc )
        {
            NPCController npc = TaskController.Instance.currentTask.NpcController;
            if ( npc != null )
            {
                npc.emote.PlayEmote(Animation);
            }
        }
    }

    public override void OnSerializeFrom( TreeNode node )
    {
        base.OnSerializeFrom( node );

        if ( node.TagIs( "Target" ) )
        {
            // Parsing ignores case, so "npc" and "Npc" both select Npc; System.Enum.Parse throws
            // on a name that matches neither value.
            Target = (TargetType)System.Enum.Parse( typeof( TargetType ), node.value as string, true );
        }
        else if ( node.TagIs( "Animation" ) )
        {
            Animation = node.value as string;
        }
    }
}
