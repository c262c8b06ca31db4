/*
 * Launch timing meter. A value tween swings currentValue across 0..1, and the press grades how
 * close it is to 0.5, turning that into a speed index. OnLaunchButton stops the tween, reports the
 * index, counts a perfect launch at the top index, launches the glider and removes this component.
 * If the tween completes before any press, TweenFinished launches the glider without reporting a
 * speed index.
 */
using System.Collections;
using UnityEngine;

public class LaunchGame : MonoBehaviour
{
	public WindRotate windRotate;
	
	private const string tweenName = "LaunchGameTween";
	private const float minDistance = 0.25f;
	private float currentTime = 0f;
	private float currentValue = 0f;
	private float[] percentages;
	private float lastValue = 0f;
	
	private void Awake() {
		windRotate = GameObject.Find("WindBot").GetComponentInChildren<WindRotate>();
		// Thresholds for the distance from 0.5, in descending order. The array size comes from
		// speedFactorMaxIndex + 1 and six entries are written, so that index must be at least 5.
		percentages = new float[GHGameConfig.speedFactorMaxIndex + 1];
		percentages[0] = 0.5f;
		percentages[1] = 0.36f;
		percentages[2] = 0.224f;
		percentages[3] = 0.136f;
		percentages[4] = 0.0475f;
		percentages[5] = 0.0f;
	}
	
	//Called when Launch button is shown
	public void StartLaunch() {
		lastValue = 0f;
		currentValue = 0f;
		StartTween();
	}
	
	//Called by the launch tween on each update
	private void ValueUpdate(float val) {
		currentValue = val;
	}
	
	//Called by the launch tween when it completes.
	private void TweenFinished() {
		GameLogic.instance.glider.OnLaunch();
	}
	
	//Start a value tween from the last value to a random value at least minDistance away
	private void StartTween() {
		float fromValue = lastValue;
		float toValue;
		// Values of 0.5 or more swing down and lower values swing up, always at least minDistance
		// away: starting from 0 with a random draw of 0.1, the target is raised to 0.25.
		if (fromValue >= 0.5f) {
			toValue = UnityEngine.Random.Range(0f, fromValue);
			if (fromValue - toValue < minDistance) {
				toValue = fromValue - minDistance;
			}
		}else{
			toValue = UnityEngine.Random.Range(fromValue, 1f);
			if (toValue - fromValue < minDistance) {
				toValue = fromValue + minDistance;
			}
		}
		
		iTween.EaseType easeType = iTween.EaseType.easeInOutQuad;
		Hashtable iTweenValues = new Hashtable();
		iTweenValues.Add("name", tweenName);
		iTweenValues.Add("from", fromValue);
		iTweenValues.Add("to", toValue);
		iTweenValues.Add("time", UnityEngine.Random.Range(0.5f, 0.75f));
		iTweenValues.Add("easetype", easeType);
		iTweenValues.Add("onupdate", "ValueUpdate");
		iTweenValues.Add("oncomplete", "TweenFinished");
		iTween.ValueTo(gameObject, iTweenValues);
		lastValue = toValue;
	}
	
	//Called when user has clicked or tapped to launch glide
	private void OnLaunchButton() {
		iTween.StopByName(tweenName);
		int currentIndex = GetCurrentLaunchIndex();
		GameLogic.instance.SpeedFactorChanged(currentIndex);
		if (currentIndex == GHGameConfig.speedFactorMaxIndex) {
			GameLogic.instance.perfectLaunches++;
			Hashtable achieveParams = new Hashtable();
			achieveParams.Add(AchievementEventType.Launch, currentIndex);
			GameLogic.instance.achievementManager.AchievementEvent(achieveParams);
		}
		GameLogic.instance.glider.OnLaunch();
		Destroy(this);
	}
	
	private int GetCurrentLaunchIndex() {
		// Picks the first threshold the distance reaches. A value of 0.8 gives a distance of 0.3,
		// which fails 0.5 and 0.36 and passes 0.224, so the index is 2. A value of exactly 0.5
		// passes only the final 0, giving index 5, and a value of 0 or 1 gives index 0.
		float deltaValue = Mathf.Abs(currentValue - 0.5f);
		int launchIndex = 0;
		for(int i = 0; i < percentages.Length; i++) {
			if (deltaValue >= percentages[i]) {
				launchIndex = i;
				break;
			}
		}
		return launchIndex;
	}
}
