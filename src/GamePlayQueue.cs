/// <summary>
/// Wraps the one shared gameplay LoadQueue. Enabling it unpauses the queue and broadcasts the new
/// state, while Initialize and Clear cancel whatever is queued.
/// </summary>
public class GamePlayQueue
{
    public static readonly GamePlayQueue Instance = new GamePlayQueue();

    public LoadQueue mQueue;

    private bool mQueueEnabled = false;

    public bool queueEnabled
    {
        get
        {
            return this.mQueueEnabled;
        }
        set
        {
            this.mQueueEnabled = value;
            // Disabled means paused, so the pause flag is the opposite of the new value.
            this.mQueue.PauseQueue(!value);
            NotificationService<bool>.Notify("GameQueueEnabled", this.mQueueEnabled);
        }
    }

    private GamePlayQueue()
    {
        this.mQueue = new LoadQueue("AWGameplayGeneral");
    }

    public void AddToGamePlayQueue(QueueableObject command)
    {
        if (command != null)
        {
            this.mQueue.AddLoadCommand(command);
        }
    }

    public void Initialize()
    {
        this.mQueue.CancelQueue();
        this.mQueue.RenameQueue("AWGameplayGeneral");
    }

    public void Clear()
    {
        this.mQueue.CancelQueue();
    }
}
