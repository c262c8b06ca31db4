/*
 * TaskStep and VerifyTask chain server calls: AddStep links each new step to the one added before
 * it, Run starts the first, and each step's SuccessHandler runs its own callback and then the next
 * step. The last step's success, or any step's error, ends the chain through the task's finish
 * callback. Steps should be added before Run, since a step added later is only linked from the
 * previous one.
 */
using System.Collections.Generic;
using UnityEngine;

public class TaskStep
{
    /// <summary>
    /// Static, holding the most recently constructed VerifyTask; used only when a step has no
    /// owning task.
    /// </summary>
    public static VerifyTask Parent;
    public VerifyTask mParent;
    protected int type;
    /// <summary>
    /// Null on the last step, which makes its success finish the task.
    /// </summary>
    public TaskStep mNext;
    public GSFSession.CallResponseHandler mCallback;

    public TaskStep(int type)
    {
        this.type = type;
    }

    public TaskStep(int type, GSFSession.CallResponseHandler callback)
    {
        this.type = type;
        mCallback = callback;
    }

    public virtual void Run()
    {
    }

    public void SuccessHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
    {
        Debug.Log(type + " -----> SuccessHandler");
        if (mCallback != null)
            mCallback(session, response, request, new object[0] { });
        if (mNext != null)
        {
            mNext.Run();
        }
        else
        {
            (mParent ?? Parent).OnFinishCallback();
        }
    }

    /// <summary>
    /// An error skips all remaining steps and finishes the task at once, so the finish callback
    /// runs on failure too.
    /// </summary>
    public void ErrorHandler(GSFSession session, GSFErrorMessage response, GSFRequestMessage request, params object[] viewContext)
    {
        Debug.Log(type + " -----> ErrorHandler");
        (mParent ?? Parent).OnFinishCallback();
    }
}

public class VerifyTask
{
    public delegate void FinishCallback();

    protected FinishCallback mFinishCallback;

    private List<TaskStep> mSteps = new List<TaskStep>();

    public VerifyTask(FinishCallback finishCallback)
    {
        TaskStep.Parent = this;
        mFinishCallback = finishCallback;
    }

    public void AddStep(TaskStep step)
    {
        mSteps.Add(step);
        step.mParent = this;
        // The first step has no predecessor; each later one becomes the next step of the one
        // before it.
        if (mSteps.Count > 1)
        {
            TaskStep preLast = mSteps[mSteps.Count - 2];
            preLast.mNext = step;
        }
    }

    public void Run()
    {
        if (mSteps.Count > 0)
            mSteps[0].Run();
    }

    public virtual void OnFinishCallback()
    {
        if (mFinishCallback != null)
            mFinishCallback();
    }
}
