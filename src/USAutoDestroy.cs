/// <summary>
/// Asks TimerMessage for a timer named USAutoDestroy and, if one is returned, sets it with a delay
/// argument of 2 to destroy the owner widget when it expires; otherwise nothing is scheduled.
/// </summary>
public class USAutoDestroy : UIScript
{
    public override void OnInit()
    {
        TimerMessage timerMessage = TimerMessage.Get("USAutoDestroy");
        if (timerMessage == null)
        {
            return;
        }
        timerMessage.Initialize(new TimerMessage.TimeExpired(this.Time), 2f);
    }

    private void Time()
    {
        this.owner.DestroySelf();
    }
}
