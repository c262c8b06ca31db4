/// <summary>
/// Serves as the base for loading screens that fill a LoadQueue with commands and report a
/// percentage from how many counted commands are still active. Subclasses create mLoadQueue and
/// override StartLoadQueue to add their commands.
/// </summary>
public class BaseLoadScript
{
    protected int mProgress;

    protected int totalCommands;

    protected int uncountedCommands;

    protected LoadQueue mLoadQueue;

    protected bool mResetPlayerCamera = true;

    public bool intro;

    public bool resetPlayerCamera
    {
        get
        {
            return this.mResetPlayerCamera;
        }
    }

    public int progress
    {
        get
        {
            int countedCommands = this.totalCommands - this.uncountedCommands;
            // With zero counted commands, as before any are added, this reports 0.
            if (countedCommands == 0)
            {
                return 0;
            }
            // Example: 10 commands with 2 uncounted and 6 still active gives 100 × (1 − 4/8) = 50.
            // Any value of 90 or above is reported as 100.
            int percent = (int)(100f * (1f - (this.mLoadQueue.activeCommands - this.uncountedCommands) / (float)countedCommands));
            if (percent >= 90)
            {
                percent = 100;
            }
            return percent;
        }
    }

    public int commandsToComplete
    {
        get
        {
            return this.totalCommands;
        }
    }

    protected void AddCommand(QueueableObject command)
    {
        this.AddCommand(command, false, false);
    }

    protected void AddCommand(QueueableObject command, bool lastInQueue)
    {
        this.AddCommand(command, lastInQueue, false);
    }

    protected void AddCommand(QueueableObject command, bool lastInQueue, bool doNotCount)
    {
        // Without a queue the command is dropped and neither counter changes.
        if (this.mLoadQueue != null)
        {
            command.lastInQueue = lastInQueue;
            this.mLoadQueue.AddLoadCommand(command);
            this.totalCommands++;
            if (doNotCount)
            {
                this.uncountedCommands++;
            }
        }
        else
        {
            Debugger.LogError("mLoadQueue is null");
        }
    }

    public virtual void StartLoadQueue()
    {
    }

    public void CleanUp()
    {
        if (this.mLoadQueue != null)
        {
            this.mLoadQueue.mCallback = null;
            this.mLoadQueue.CancelQueue();
        }
    }
}
