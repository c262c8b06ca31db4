using Xunit;

public class FeatureTests
{
	[Fact]
	public void SplineSamplesStepLineAndCurveThroughItsKeys()
	{
		SplineF spline = new SplineF();
		spline.AddKey(2f, 0f);
		spline.AddKey(0f, 0f);
		spline.AddKey(1f, 10f);

		Assert.Equal(2f, spline.endTime);
		Assert.Equal(5f, spline.Sample(0.5f, false), 3);
		Assert.Equal(0f, spline.Sample(0.5f, SplineF.SampleType.Floor), 3);
		Assert.Equal(10f, spline.Sample(1f, true), 3);
		// Catmull-Rom bulges past the straight line towards the peak key.
		Assert.True(spline.Sample(0.75f, true) > spline.Sample(0.75f, false));
		Assert.Equal(0f, spline.Sample(5f, true), 3);
	}

	[Fact]
	public void MarblesScoresAreSharedThroughTheSingleton()
	{
		MarblesSingleton<MarblesScoreManager>.Instance.Reset();
		MarblesSingleton<MarblesScoreManager>.Instance.AddScoreForPlayer1(2);
		MarblesSingleton<MarblesScoreManager>.Instance.AddScoreForPlayer2(-1);
		MarblesSingleton<MarblesScoreManager>.Instance.AddScoreForPlayer1(1);

		MarblesScoreManager scores = MarblesSingleton<MarblesScoreManager>.Instance;
		Assert.Equal(3, scores.scorePlayer1);
		Assert.Equal(-1, scores.scorePlayer2);

		scores.Reset();
		Assert.Equal(0, MarblesSingleton<MarblesScoreManager>.Instance.scorePlayer1);
	}
}
