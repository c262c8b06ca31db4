/*
 * Runs actions at time offsets from a repeating timer. Start resets the clock and re-initializes
 * the timer. Each Tick advances the clock by one step, executes and removes every action whose
 * time has been reached, and stops the timer once the clock reaches MaxDuration. Actions are
 * consumed as they run, so a restart replays only actions added since.
 */
using System;
using System.Collections.Generic;

public class TimeLine
{
    private List<TimeLineAction> _actions = new List<TimeLineAction>();
    private float _timeStep = .5f;
    private TimerMessage _timer;
    private float _currentTime;

    public TimeLine(string name, float timeStep)
    {
        _timeStep = timeStep;
        // Timelines built with the same name pass the same key to TimerMessage.Get.
        _timer = TimerMessage.Get("time_line_"+name+"_timer");
    }

    public TimeLine(string name)
        : this(name, .5f)
    {

    }

    public TimeLine()
        : this("default")
    {

    }

    public float MaxDuration { get; private set; }

    public void Restart()
    {
        Start();
    }

    public void Start()
    {
        Start(0);
    }

    public void Start(int startTime)
    {
        _currentTime = startTime;
        // Disabling first lets Start act as a restart while the timeline is already running.
        _timer.Disable();
        _timer.Initialize(Tick, _timeStep, -1);
    }

    public void Add(float time, TimeLineAction action)
    {
        if (action == null)
        {
            return;
        }

        // MaxDuration only grows, and removing executed actions never lowers it.
        MaxDuration = Math.Max(MaxDuration, time);

        action.timeLine = this;
        action.time = time;

        _actions.Add(action);
    }

    public void Stop()
    {
        _timer.Disable();
    }

    private void Tick()
    {
        _currentTime += _timeStep;

        for (int i = 0; i < _actions.Count; i++)
        {
            TimeLineAction action = _actions[i];
            if (action.time > _currentTime)
            {
                continue;
            }
            try
            {
                action.Execute();
            }
            catch (Exception e)
            {
                Debugger.LogError("Exception during time line - " + e.Message + "\n" + e.StackTrace);
            }

            // The action is removed even if Execute threw, and stepping i back keeps the element
            // shifted into this slot from being skipped.
            _actions.RemoveAt(i);
            --i;
        }

        // Example: with a 0.5 step and one action at 1.2, the action runs on the third tick (clock
        // 1.5), and the timer stops on that same tick.
        if (_currentTime >= MaxDuration)
        {
            _timer.Disable();
            _currentTime = 0;
        }

    }
}

public class TimeLineAction
{
    public TimeLine timeLine;
    public float time;

    public event CallbackDelegate<TimeLineAction> OnExec;

    public TimeLineAction()
    {

    }

    public TimeLineAction(CallbackDelegate<TimeLineAction> pOnExec)
    {
        OnExec += pOnExec;
    }

    public virtual void Execute()
    {
        if(OnExec != null)
        {
            OnExec(this);
        }
    }
}
