using UnityEngine;

/// <summary>
/// QA switch for the engine profiler; the QA menu toggles it and the recorder and terrain scan
/// turn it on and off around their runs.
/// </summary>
public class QAProfilerTool
{
	public static readonly QAProfilerTool Instance = new QAProfilerTool();

	public bool profilingEnable = false;

	protected QAProfilerTool()
	{
	}

	public void EnableProfiler()
	{
		EnableProfiler(!profilingEnable);
	}

	public void EnableProfiler(bool enable)
	{
		profilingEnable = enable;
		Profiler.enabled = enable;
	}
}
