using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The engine stand-in keeps one world (objects, time, input) per process, as the engine does:
// tests that drive it must not run side by side.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class EngineCoreTests : System.IDisposable
{
	static readonly List<string> Calls = new List<string>();

	class Recorder : MonoBehaviour
	{
		void Awake() { Calls.Add("Awake"); }
		void OnEnable() { Calls.Add("OnEnable"); }
		void Start() { Calls.Add("Start"); }
		void Update() { Calls.Add("Update"); }
		void LateUpdate() { Calls.Add("LateUpdate"); }
		void OnDisable() { Calls.Add("OnDisable"); }
		void OnDestroy() { Calls.Add("OnDestroy"); }
	}

	class Waiter : MonoBehaviour
	{
		public int resumedAtFrame = -1;
		public int nestedStepFrame = -1;

		IEnumerator Nested()
		{
			yield return null;
			nestedStepFrame = Time.frameCount;
		}

		public IEnumerator Run()
		{
			yield return new WaitForSeconds(0.1f);
			yield return Nested();
			resumedAtFrame = Time.frameCount;
		}
	}

	public EngineCoreTests()
	{
		PlayerLoop.Reset();
		PlayerLoop.FrameDelta = 0.05f;
		PlayerLoop.SceneBuilder = null;
		Calls.Clear();
	}

	public void Dispose()
	{
		PlayerLoop.Reset();
		PlayerLoop.FrameDelta = 1f / 30f;
		PlayerLoop.SceneBuilder = null;
	}

	[Fact]
	public void ScriptsGetAwakeAndOnEnableWhenAddedThenStartBeforeTheFirstUpdate()
	{
		GameObject go = new GameObject("rec");
		go.AddComponent<Recorder>();
		Assert.Equal(new[] { "Awake", "OnEnable" }, Calls);

		PlayerLoop.Frame();
		PlayerLoop.Frame();
		Object.Destroy(go);
		Assert.True(go != null);
		PlayerLoop.Frame();

		Assert.Equal(new[] { "Awake", "OnEnable", "Start", "Update", "LateUpdate", "Update", "LateUpdate", "Update", "LateUpdate", "OnDisable", "OnDestroy" }, Calls);
		Assert.True(go == null);
		Assert.Null(GameObject.Find("rec"));
	}

	[Fact]
	public void CoroutineWaitsGameSecondsThenRunsANestedRoutineFrameByFrame()
	{
		Waiter w = new GameObject("w").AddComponent<Waiter>();
		PlayerLoop.Frame(); // frame 1, time 0
		w.StartCoroutine(w.Run());

		// 0.1 s at 0.05 s a frame: resumes in frame 3 (time 0.1), the nested routine's null ends in frame 4.
		PlayerLoop.Frame();
		Assert.Equal(-1, w.nestedStepFrame);
		PlayerLoop.Frame();
		Assert.Equal(-1, w.nestedStepFrame);
		PlayerLoop.Frame();
		Assert.Equal(4, w.nestedStepFrame);
		Assert.Equal(4, w.resumedAtFrame);
	}

	[Fact]
	public void LoadingASceneKeepsDontDestroyOnLoadObjectsAndDestroysTheRest()
	{
		GameObject kept = new GameObject("_Config");
		Object.DontDestroyOnLoad(kept);
		GameObject child = new GameObject("child");
		child.transform.parent = kept.transform;
		GameObject dropped = new GameObject("old");
		PlayerLoop.SceneBuilder = (name, additive) => new GameObject(name + "Root").AddComponent<Recorder>();

		Application.LoadLevel("Login");
		PlayerLoop.Frame();

		Assert.True(kept != null && child != null);
		Assert.True(dropped == null);
		Assert.NotNull(GameObject.Find("_Config/child"));
		Assert.NotNull(GameObject.Find("LoginRoot"));
		Assert.Equal("Login", Application.loadedLevelName);
		Assert.Equal(new[] { "Awake", "OnEnable", "Start", "Update", "LateUpdate" }, Calls);
	}

	[Fact]
	public void QuaternionRotatesVectorsAndEulerAnglesRoundTrip()
	{
		Vector3 v = Quaternion.Euler(0f, 90f, 0f) * Vector3.forward;
		Assert.True((v - Vector3.right).magnitude < 1e-5f, v.ToString("F5"));
		Vector3 up = Quaternion.Euler(90f, 0f, 0f) * Vector3.forward;
		Assert.True((up - Vector3.down).magnitude < 1e-5f, up.ToString("F5"));

		Vector3 e = Quaternion.Euler(30f, 200f, 45f).eulerAngles;
		Assert.True((e - new Vector3(30f, 200f, 45f)).magnitude < 1e-3f, e.ToString("F4"));
	}

	[Fact]
	public void WorldPositionGoesThroughARotatedScaledParent()
	{
		GameObject parent = new GameObject("p");
		parent.transform.position = new Vector3(10f, 0f, 0f);
		parent.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
		parent.transform.localScale = new Vector3(2f, 2f, 2f);
		GameObject child = new GameObject("c");
		child.transform.parent = parent.transform;
		child.transform.localPosition = new Vector3(0f, 0f, 1f);
		child.transform.localRotation = Quaternion.identity;

		Assert.True((child.transform.position - new Vector3(12f, 0f, 0f)).magnitude < 1e-4f, child.transform.position.ToString("F4"));
		Assert.True((child.transform.forward - Vector3.right).magnitude < 1e-4f);

		child.transform.position = new Vector3(10f, 4f, 0f);
		Assert.True((child.transform.localPosition - new Vector3(0f, 2f, 0f)).magnitude < 1e-4f, child.transform.localPosition.ToString("F4"));
	}
}
