/// <summary>
/// Holds one shared completion rate, 0.5 unless changed, behind a static instance.
/// </summary>
public class QASettings
{
	float mCompletionRate = 0.5f;
	static QASettings mInstance = new QASettings();

	static public QASettings Instance { get { return mInstance; } }
	public float completionRate { get { return mCompletionRate; } set { mCompletionRate = value; } }
}
