using UnityEngine;
using Xunit;

public class EngineRestTests
{
	public EngineRestTests()
	{
		PlayerLoop.Reset();
		Screen.width = 1024;
		Screen.height = 768;
		GUI.matrix = Matrix4x4.identity;
	}

	[Fact]
	public void CameraProjectsThroughItsTransformAndItsRaysGoBackThroughThePoint()
	{
		GameObject go = new GameObject("Main Camera");
		go.tag = "MainCamera";
		go.transform.position = new Vector3(1f, 2f, -10f);
		go.transform.rotation = Quaternion.Euler(10f, 30f, 0f);
		Camera cam = go.AddComponent<Camera>();
		Assert.Same(cam, Camera.main);

		// Straight ahead lands mid-screen; half the 60 degree field of view up lands on the top edge.
		Vector3 ahead = cam.WorldToScreenPoint(go.transform.position + go.transform.rotation * new Vector3(0f, 0f, 5f));
		Assert.Equal(new Vector3(512f, 384f, 5f), ahead);
		Vector3 top = cam.WorldToScreenPoint(go.transform.position + go.transform.rotation * new Vector3(0f, 5f * Mathf.Tan(30f * Mathf.Deg2Rad), 5f));
		Assert.Equal(768f, top.y, 2);

		Vector3 world = new Vector3(2f, 3f, 5f);
		Vector3 screen = cam.WorldToScreenPoint(world);
		Assert.True((cam.ScreenToWorldPoint(screen) - world).magnitude < 1e-3f);
		Ray ray = cam.ScreenPointToRay(screen);
		Assert.True(Vector3.Dot((world - ray.origin).normalized, ray.direction) > 0.99999f);
	}

	// Draws as the game's debug windows do (LDDebugEvents): a window with a label and a button.
	class DebugWindow : MonoBehaviour
	{
		public int presses;

		void OnGUI()
		{
			GUI.Window(0, new Rect(10, 10, 260, 70), Contents, "Debug Events");
		}

		void Contents(int id)
		{
			GUI.Label(new Rect(10, 25, 125, 25), "OpenGate");
			if (GUI.Button(new Rect(145, 25, 100, 25), "FIRE EVENT"))
				presses++;
		}
	}

	[Fact]
	public void WindowTextIsRecordedForTheHostAndAClickOnItsButtonPressesIt()
	{
		DebugWindow window = new GameObject("debug").AddComponent<DebugWindow>();
		PlayerLoop.Frame();
		Assert.Equal(0, window.presses);

		// The button sits at (145, 25) inside the window at (10, 10); screen y counts up.
		Input.SetMousePosition(new Vector3(160f, Screen.height - 40f, 0f));
		Input.ClickMouse(0);
		PlayerLoop.Frame();

		Assert.Equal(1, window.presses);
		GUI.Drawn label = GUI.drawn.Find(d => d.kind == "Label");
		Assert.Equal("OpenGate", label.text);
		Assert.Equal(new Rect(20f, 35f, 125f, 25f), label.rect);
		Assert.Equal("Debug Events", GUI.drawn[0].text);
	}
}
