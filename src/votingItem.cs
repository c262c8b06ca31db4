/*
 * Shows and runs a vote on a placed yard item through a voting service. Start finds the icons, the
 * counter and two triggers, then creates the service for the current maze and its theme. Every
 * vote update, whether from the initial process, a local vote or a notification, goes through
 * UpdateVoting. UpdateVoting refreshes the counter and shows the icons and enables the trigger
 * only while voting is allowed.
 */
using UnityEngine;
//MUST KEEP BECAUSE CLASS is a script and scripts cannot be in a namespace
public class VotingItem : LDScript
{
    [AddComponentMenu( "Scripts/LD/LD VotingYardItem" )]
    private VotingServiceManager votingService;
    private Transform votingIcon;
    private Transform taskIcon;
    private CounterUpdater counter;
    private bool canVote = false;
    private LDSimpleTrigger triggerToDisable;
    private LDSimpleTrigger triggerHoldingAnimations;
    
    private void Start()
    {
        // GetComponentsInChildren also returns this object's own transform, and a later child with
        // the same name replaces an earlier match.
        foreach ( Transform child in transform.GetComponentsInChildren<Transform>() )
        {
            if ( child.name == "votingIcon" )
                votingIcon = child;
            if ( child.name == "taskIcon" )
                taskIcon = child;
        }
        counter = gameObject.GetComponentInChildren<CounterUpdater>();
        // Triggers are looked up by script name on this object only, not on its children.
        foreach ( LDSimpleTrigger trigger in gameObject.GetComponents<LDSimpleTrigger>() )
        {
            if ( trigger.scriptName == "triggeringScript" )
            {
                triggerToDisable = trigger;
            }
            if ( trigger.scriptName == "externalTriggerList" )
            {
                triggerHoldingAnimations = trigger;
            }
        }
        
        StartVotingProcess();
    }

    public void StartVotingProcess()
    {
        // Uses the maze loaded in the maze manager, falling back to the zone's home maze.
        GSFPlayerMaze maze = MazeManager.Instance.playerMaze == null? ZoneManager.Instance.homeMaze : MazeManager.Instance.playerMaze;
        votingService = new VotingServiceManager( ZoneManager.Instance.yardPlayerId, maze.oid, maze.homeTheme.oid, new GSFOID( 4, 194, 0, 1 ), NotificationHandler );
        votingService.InstantiateVotingProcess( UpdateVoting );
    }
    
    private void UpdateVoting( GSFPlayerVoted playerVoted, bool canVote )
    {
        // A null update is ignored and leaves canVote unchanged.
        if ( playerVoted == null )
            return;

        this.canVote = canVote;
        if ( counter != null )
            counter.UpdateCounter( playerVoted.totalVotes );
        if ( votingIcon != null )
            votingIcon.gameObject.active = canVote;
        if ( taskIcon != null )
            taskIcon.gameObject.active = canVote;
        if ( triggerToDisable != null )
            triggerToDisable.triggerActive = canVote;
    }
    
    /// <summary>
    /// Votes only while the last update allowed it; the reply comes back through OnVote.
    /// </summary>
    public override void StartScript()
    {
        if ( canVote )
        {
            votingService.Vote( OnVote, 1 );
        }
    }

    public override void EndScript()
    {
    }

    private void OnVote( GSFPlayerVoted playerVoted, bool canVote )
    {
        this.canVote = canVote;
        UpdateVoting( playerVoted, canVote );
    }

    private void NotificationHandler( GSFPlayerVoted playerVoted )
    {
        // A notification keeps the current canVote and then always starts the animation trigger,
        // so Start must have found it.
        UpdateVoting( playerVoted, canVote );
        triggerHoldingAnimations.StartScript();
    }

    private void OnDestroy()
    {
        // Needs the service that Start created.
        votingService.OnDestroy();
    }
}
