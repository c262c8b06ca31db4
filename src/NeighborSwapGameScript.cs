/*
 * Runs a tile-swap picture puzzle as a stage machine that Update advances once per frame after
 * StartGame moves it out of Idle. The CreateGameObjects coroutine captures either the screen or
 * the cameo camera's render and cuts it into sx by sy textured cubes under one base object. It
 * also adds arrows between neighbouring tiles and a camera that renders that layer into
 * renderTextureOut. Two staggered Shuffle coroutines then swap entries of _order while Update
 * eases the tiles toward their slots. Clicking an arrow swaps its two slots; once _order is back
 * to identity the tiles close up and are replaced by one cube showing the whole capture, and a
 * further click tears everything down to Idle.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NeighborSwapGameScript : MonoBehaviour
{
	public delegate void TextureReadyCallback();

	internal delegate Vector3 GetMousePositionDelegate();

	public RenderTexture renderTextureOut;

	private GameObject _basseObject;

	/// <summary>
	/// Tile cubes indexed by their home slot, x + y * sx; this array is never reordered, only
	/// _order is.
	/// </summary>
	private GameObject[] _field;

	/// <summary>
	/// _order[slot] is the index of the tile now standing in that slot; the puzzle is solved when
	/// every entry equals its own position, as CheckCurrentOrder tests.
	/// </summary>
	private int[] _order;

	/// <summary>
	/// Home local position of each slot, recorded at creation; tiles are eased toward these each
	/// frame.
	/// </summary>
	private Vector3[] _positions;

	public GameObject horizontalArrow;

	public GameObject verticalArrow;

	public Texture2D screenText;

	public int sx = 3;

	public int sy = 3;

	/// <summary>
	/// Optional camera; when set, its target texture is captured instead of the screen, and
	/// CreateGameObjects disables it once that frame is read.
	/// </summary>
	public Camera cameo;

	internal Camera viewCam;

	/// <summary>
	/// When set, supplies the pointer position that SolvePuzzle casts its ray from, in place of
	/// Input.mousePosition.
	/// </summary>
	internal NeighborSwapGameScript.GetMousePositionDelegate getMousePosition;

	internal NeighborSwapGameScript.TextureReadyCallback textureReadyCallback;

	/// <summary>
	/// Seconds to wait with the cameo enabled before capturing; zero skips the wait.
	/// </summary>
	public float cameoCountdown = 0f;

	private NeighborSwapGameScript.Stages _stage = NeighborSwapGameScript.Stages.Idle;

	private NeighborSwapArrowScript _shownArrow = null;

	private float _stageStarted;

	public string uploadCameoPath;

	/// <summary>
	/// Count of Shuffle coroutines still running; the last one to finish moves the game to
	/// SolvePuzzle.
	/// </summary>
	private int _runningShufflers = 0;

	/// <summary>
	/// The single layer used for tiles, arrows, both lights' culling masks, the view camera and the
	/// arrow raycast.
	/// </summary>
	private int arrowLayer
	{
		get
		{
			return RaycastLayer.Hidden;
		}
	}

	public NeighborSwapGameScript()
	{
	}

	/// <summary>
	/// The callback is stored even while a round is running, but only an Idle game is started; with
	/// a cameo the capture waits for CameoPrepare and the countdown.
	/// </summary>
	public void StartGame(NeighborSwapGameScript.TextureReadyCallback trc)
	{
		this.textureReadyCallback = trc;
		if (this._stage == NeighborSwapGameScript.Stages.Idle)
		{
			this._stage = (this.cameo != null ? NeighborSwapGameScript.Stages.CameoPrepare : NeighborSwapGameScript.Stages.GenerateObjecst);
		}
	}

	public void Update()
	{
		Vector3 slotPosition;
		switch (this._stage)
		{
			case NeighborSwapGameScript.Stages.Idle:
			{
				return;
			}
			case NeighborSwapGameScript.Stages.CameoPrepare:
			{
				this.cameo.enabled = true;
				this._stageStarted = Time.time;
				if (this.cameoCountdown != 0f)
				{
					this._stage = NeighborSwapGameScript.Stages.CameoCountdown;
				}
				else
				{
					this._stage = NeighborSwapGameScript.Stages.GenerateObjecst;
				}
				return;
			}
			case NeighborSwapGameScript.Stages.CameoCountdown:
			{
				// Truncation toward zero means secondsLeft stays 0 until a full second past the countdown,
				// e.g. countdown 3 ends after 4 seconds.
				int secondsLeft = (int)(this.cameoCountdown - (Time.time - this._stageStarted));
				if (secondsLeft >= 0)
				{
					return;
				}
				this._stage = NeighborSwapGameScript.Stages.GenerateObjecst;
				return;
			}
			case NeighborSwapGameScript.Stages.GenerateObjecst:
			{
				// Switching to a waiting stage first keeps later frames from starting a second
				// coroutine; CreateGameObjects itself sets BeginShuffle when it is done.
				this._stage = NeighborSwapGameScript.Stages.GeneratingObjectsIdle;
				base.StartCoroutine(this.CreateGameObjects());
				return;
			}
			case NeighborSwapGameScript.Stages.GeneratingObjectsIdle:
			{
				return;
			}
			case NeighborSwapGameScript.Stages.BeginShuffle:
			{
				// The callback fires once the capture and all objects exist, just before shuffling
				// begins.
				if (this.textureReadyCallback != null)
				{
					this.textureReadyCallback();
				}
				this._stage = NeighborSwapGameScript.Stages.ShufflingDisplay;
				this._runningShufflers = 0;
				// Each coroutine runs up to its first yield at once, so both raise
				// _runningShufflers before either can finish; the second starts swapping 0.12
				// seconds later, interleaving their swaps.
				base.StartCoroutine(this.Shuffle(0f));
				base.StartCoroutine(this.Shuffle(0.12f));
				return;
			}
			case NeighborSwapGameScript.Stages.ShufflingDisplay:
			{
				// Each frame moves every tile deltaTime * 5 of the way to its slot, keeping its
				// own z so the depth stagger stays; at 60 fps that closes about 8% of the gap per
				// frame.
				for (int i = 0; i < this._field.Length; i++)
				{
					slotPosition = this._positions[i];
					Vector3 localPosition = this._field[this._order[i]].transform.localPosition;
					slotPosition.z = localPosition.z;
					this._field[this._order[i]].transform.localPosition = Vector3.Lerp(localPosition, slotPosition, Time.deltaTime * 5f);
				}
				return;
			}
			case NeighborSwapGameScript.Stages.SolvePuzzle:
			{
				RaycastHit raycastHit = new RaycastHit();
				NeighborSwapArrowScript hoveredArrow = null;
				// Casts from the view camera through the pointer up to 10 units against the arrow
				// layer only; & 31 keeps the shift within an int's 32 bits.
				if (Physics.Raycast(this.viewCam.ScreenPointToRay(this.GetMousePosition()), out raycastHit, 10f, 1 << (this.arrowLayer & 31)))
				{
					Transform hitParent = raycastHit.transform.parent;
					// Only a collider whose parent's parent is the base object counts, that is one
					// on a child of an arrow instance; the arrow script is then taken from that
					// parent.
					if (hitParent != null && hitParent.transform.parent != null && hitParent.transform.parent == this._basseObject.transform)
					{
						hoveredArrow = (NeighborSwapArrowScript)hitParent.GetComponent(typeof(NeighborSwapArrowScript));
					}
					if (hoveredArrow != null)
					{
						NeighborSwapGameScript.Show(hoveredArrow.gameObject, true, true);
					}
				}
				// Fades out the previously shown arrow when the pointer has left it or moved onto
				// another.
				if (hoveredArrow != this._shownArrow && this._shownArrow != null)
				{
					NeighborSwapGameScript.Show(this._shownArrow.gameObject, false, true);
				}
				this._shownArrow = hoveredArrow;
				// A press on a shown arrow swaps the two slots it joins; the tiles then glide to
				// their new slots through the loop below.
				if (hoveredArrow != null && Input.GetMouseButtonDown(0))
				{
					int item = this._order[this._shownArrow.n0];
					this._order[this._shownArrow.n0] = this._order[this._shownArrow.n1];
					this._order[this._shownArrow.n1] = item;
					// The swap that restores identity order ends solving and hides the arrow just
					// clicked.
					if (this.CheckCurrentOrder())
					{
						this._stage = NeighborSwapGameScript.Stages.AlignSolvedPuzzle;
						this._stageStarted = Time.time;
						NeighborSwapGameScript.Show(hoveredArrow.gameObject, false, true);
					}
				}
				// Same easing as while shuffling but slower, at deltaTime * 2.
				for (int j = 0; j < this._field.Length; j++)
				{
					slotPosition = this._positions[j];
					Vector3 localPosition = this._field[this._order[j]].transform.localPosition;
					slotPosition.z = localPosition.z;
					this._field[this._order[j]].transform.localPosition = Vector3.Lerp(localPosition, slotPosition, Time.deltaTime * 2f);
				}
				return;
			}
			case NeighborSwapGameScript.Stages.AlignSolvedPuzzle:
			{
				// progress reaches 0.5 after one second, which ends this stage; since each frame
				// lerps from the current position and scale, tiles come near their targets before
				// that.
				float progress = (Time.time - this._stageStarted) / 2f;
				// Full cell size without the 0.95 shrink used at creation, so the gaps between
				// tiles close; z goes to 0 to flatten the stagger.
				Vector3 solvedScale = new Vector3(1f / this.sx, 1f / this.sy, 1.5f);
				for (int k = 0; k < this._field.Length; k++)
				{
					slotPosition = this._positions[k];
					Vector3 localPosition = this._field[this._order[k]].transform.localPosition;
					slotPosition.z = 0f;
					this._field[this._order[k]].transform.localPosition = Vector3.Lerp(localPosition, slotPosition, progress);
					this._field[this._order[k]].transform.localScale = Vector3.Lerp(this._field[this._order[k]].transform.localScale, solvedScale, progress);
				}
				if (progress > 0.5f)
				{
					this._stage = NeighborSwapGameScript.Stages.DisplaySolvedPuzzle;
				}
				return;
			}
			case NeighborSwapGameScript.Stages.DisplaySolvedPuzzle:
			{
				// One cube at the base's full local size, showing the whole capture, replaces the
				// tiles; it is put on the arrow layer so the view camera renders it.
				GameObject solvedCube = GameObject.CreatePrimitive(PrimitiveType.Cube);
				solvedCube.layer = this.arrowLayer;
				solvedCube.transform.parent = this._basseObject.transform;
				solvedCube.transform.localScale = new Vector3(1f, 1f, 1.425f);
				solvedCube.transform.localPosition = Vector3.zero;
				solvedCube.transform.localRotation = Quaternion.identity;
				solvedCube.GetComponent<Renderer>().material.shader = Shader.Find("Unlit/Texture");
				solvedCube.GetComponent<Renderer>().material.mainTexture = this.screenText;
				GameObject[] tiles = this._field;
				for (int l = 0; l < tiles.Length; l++)
				{
					GameObject tile = tiles[l];
					// Each tile's texture was created for it in CreateGameObjects, so it is
					// destroyed along with the tile.
					UnityEngine.Object.Destroy(tile.GetComponent<Renderer>().material.mainTexture);
					UnityEngine.Object.Destroy(tile);
				}
				this._stage = NeighborSwapGameScript.Stages.EndGameDisplay;
				this._stageStarted = Time.time;
				return;
			}
			case NeighborSwapGameScript.Stages.EndGameDisplay:
			{
				// Destroying the base also removes its children: arrows, lights, view camera and
				// the solved cube; clearing the arrays and returning to Idle lets StartGame begin
				// a new round.
				if (Input.GetMouseButtonDown(0))
				{
					if (this.cameo != null)
					{
						base.StartCoroutine(this.UploadPicture());
					}
					UnityEngine.Object.Destroy(this._basseObject);
					this._basseObject = null;
					this._field = null;
					this._order = null;
					this._positions = null;
					this._stage = NeighborSwapGameScript.Stages.Idle;
				}
				return;
			}
			default:
			{
				return;
			}
		}
	}

	private IEnumerator UploadPicture()
	{
		yield break;
	}

	private void ShuffleOnce()
	{
		// Picks two distinct random slots and swaps their tiles; int Range excludes its upper
		// bound, and the retry loop needs at least two slots to end.
		int first;
		int second;
		do
		{
			first = UnityEngine.Random.Range(0, this._order.Length);
			second = UnityEngine.Random.Range(0, this._order.Length);
		}
		while (first == second);
		int item = this._order[first];
		this._order[first] = this._order[second];
		this._order[second] = item;
	}

	/// <summary>
	/// Waits sleep seconds, then makes _field.Length + _runningShufflers - 1 swaps 0.1 seconds
	/// apart; a 3x3 grid with both shufflers counted gives 9 + 2 - 1 = 10 swaps each.
	/// </summary>
	private IEnumerator Shuffle(float sleep)
	{
		this._runningShufflers++;
		yield return new WaitForSeconds(sleep);
		int remaining = this._field.Length + this._runningShufflers;
		while (--remaining > 0)
		{
			this.ShuffleOnce();
			yield return new WaitForSeconds(0.1f);
		}
		this._runningShufflers--;
		// Only the last shuffler to finish hands over to the player; one extra swap is made if the
		// shuffles restored identity order, so the puzzle never starts solved.
		if (this._runningShufflers == 0)
		{
			if (this.CheckCurrentOrder())
			{
				this.ShuffleOnce();
			}
			this._stage = NeighborSwapGameScript.Stages.SolvePuzzle;
		}
	}

	private IEnumerator CreateGameObjects()
	{
		// Without a cameo, the screen is read after WaitForEndOfFrame, once the frame has finished
		// rendering, so ReadPixels gets the completed image.
		if (this.cameo == null)
		{
			this.screenText = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
			yield return new WaitForEndOfFrame();
			this.screenText.ReadPixels(new Rect(0f, 0f, Screen.width, Screen.height), 0, 0);
			this.screenText.Apply();
		}
		else
		{
			// With a cameo, the camera renders once into its target texture, which is made the
			// active render texture so ReadPixels reads from it and is reset afterwards.
			RenderTexture target = this.cameo.targetTexture;
			this.screenText = new Texture2D(target.width, target.height, TextureFormat.RGB24, false);
			this.cameo.Render();
			RenderTexture.active = target;
			this.screenText.ReadPixels(new Rect(0f, 0f, target.width, target.height), 0, 0);
			this.screenText.Apply();
			RenderTexture.active = null;
			this.cameo.enabled = false;
		}
		GameObject baseObject = new GameObject("Painting puzzle base");
		this._basseObject = baseObject;
		// The base is 3 units wide and as tall as the capture's aspect ratio gives, so 1920x1080
		// becomes 3 by 1.6875; it sits 20 units below the origin.
		baseObject.transform.localScale = 3f * new Vector3(1f, this.screenText.height / (float)this.screenText.width, 0.02f);
		baseObject.transform.position = Vector3.down * 20f;
		baseObject.transform.rotation = Quaternion.identity;

		GameObject spotObject = new GameObject("Light");
		spotObject.transform.parent = baseObject.transform;
		Light spotLight = spotObject.AddComponent<Light>();
		spotLight.type = LightType.Spot;
		// Both lights affect only the arrow layer; the tiles use Unlit/Texture, so the lighting
		// matters for the arrow prefabs' materials.
		spotLight.cullingMask = 1 << this.arrowLayer;
		spotLight.spotAngle = 60f;
		spotLight.intensity = 0.05f;
		spotObject.transform.localPosition = new Vector3(0f, 0.76f, 15f);
		spotObject.transform.LookAt(baseObject.transform);

		GameObject directionalObject = new GameObject("Light2");
		Light directionalLight = directionalObject.AddComponent<Light>();
		directionalLight.type = LightType.Directional;
		directionalLight.cullingMask = 1 << this.arrowLayer;
		directionalLight.intensity = 0.28f;
		directionalObject.transform.parent = baseObject.transform;
		directionalObject.transform.localPosition = new Vector3(0f, 0f, 15f);
		directionalObject.transform.LookAt(baseObject.transform);

		// Each cell is 1/sx by 1/sy of the base's local size; tiles are scaled to 95% of that,
		// leaving gaps between them.
		Vector3 cellSize = new Vector3(1f / this.sx, 1f / this.sy, 1.5f);
		this._field = new GameObject[this.sx * this.sy];
		this._positions = new Vector3[this._field.Length];
		this._order = new int[this._field.Length];
		for (int i = 0; i < this._field.Length; i++)
		{
			this._order[i] = i;
		}
		Shader unlitShader = Shader.Find("Unlit/Texture");
		for (int x = 0; x < this.sx; x++)
		{
			for (int y = 0; y < this.sy; y++)
			{
				// For a 3x3 grid, tile (2, 1) gets index 5; the arrows' n0 and n1 below use the
				// same numbering.
				int index = x + y * this.sx;
				GameObject tile = GameObject.CreatePrimitive(PrimitiveType.Cube);
				tile.name = index.ToString();
				// Removing the tile's collider leaves only arrows for the SolvePuzzle raycast to
				// hit.
				UnityEngine.Object.Destroy(tile.GetComponent<Collider>());
				tile.layer = this.arrowLayer;
				tile.transform.parent = baseObject.transform;
				tile.transform.localScale = cellSize * 0.95f;
				tile.transform.localRotation = Quaternion.identity;
				// Cells are centred on the base's middle; with sx = 3, column 0 sits at (0.5 -
				// 1.5) / 3 = -1/3. z rises by 0.01 per index, so no two tiles share a depth.
				tile.transform.localPosition = new Vector3((x + 0.5f - this.sx / 2f) * cellSize.x, (y + 0.5f - this.sy / 2f) * cellSize.y, index * 0.01f);
				int tileHeight = this.screenText.height / this.sy;
				int tileWidth = this.screenText.width / this.sx;
				Texture2D tileTexture = new Texture2D(tileWidth, tileHeight, TextureFormat.RGB24, false);
				// Columns are read right to left: tile x takes the slice starting at (sx - x - 1)
				// * width / sx, so 1920 wide with sx = 3 gives x = 0 the slice at 1280. The view
				// camera looks from +z toward -z, so local +x shows on the left of its image.
				Color[] pixels = this.screenText.GetPixels((this.sx - x - 1) * this.screenText.width / this.sx, y * this.screenText.height / this.sy, tileWidth, tileHeight);
				tileTexture.SetPixels(pixels);
				tileTexture.Apply();
				tile.GetComponent<Renderer>().material.shader = unlitShader;
				tile.GetComponent<Renderer>().material.mainTexture = tileTexture;
				this._field[index] = tile;
				this._positions[index] = tile.transform.localPosition;
			}
		}
		for (int x = 0; x < this.sx; x++)
		{
			for (int y = 0; y < this.sy; y++)
			{
				int index = x + y * this.sx;
				Vector3 center = this._positions[index];
				// Horizontal arrows join a tile to its right neighbour at their shared edge, and
				// vertical ones join it to the tile one row up at index + sx; both sit at local z
				// = 1, on the camera's side of the tiles.
				if (x + 1 < this.sx)
				{
					GameObject arrow = UnityEngine.Object.Instantiate<GameObject>(this.horizontalArrow);
					// Colliders and renderers in the arrow's hierarchy all go on the arrow layer,
					// so the raycast and the view camera both see them.
					foreach (Component child in arrow.GetComponentsInChildren(typeof(Collider)))
					{
						child.gameObject.layer = this.arrowLayer;
					}
					foreach (Component child in arrow.GetComponentsInChildren(typeof(Renderer)))
					{
						child.gameObject.layer = this.arrowLayer;
					}
					arrow.transform.parent = baseObject.transform;
					arrow.transform.localRotation = Quaternion.identity;
					// Inverse of the base scale, so the arrow keeps its prefab size in world space
					// under the flat, stretched parent.
					arrow.transform.localScale = new Vector3(1f / baseObject.transform.localScale.x, 1f / baseObject.transform.localScale.y, 1f / baseObject.transform.localScale.z);
					arrow.transform.localPosition = new Vector3(center.x + cellSize.x / 2f, center.y, 1f);
					NeighborSwapArrowScript arrowScript = arrow.AddComponent<NeighborSwapArrowScript>();
					arrowScript.n0 = index;
					arrowScript.n1 = index + 1;
					// Arrows start invisible through zeroed material alpha; hovering then works
					// through their alpha field instead.
					NeighborSwapGameScript.Show(arrow, false);
				}
				if (y + 1 < this.sy)
				{
					GameObject arrow = UnityEngine.Object.Instantiate<GameObject>(this.verticalArrow);
					foreach (Component child in arrow.GetComponentsInChildren(typeof(Collider)))
					{
						child.gameObject.layer = this.arrowLayer;
					}
					foreach (Component child in arrow.GetComponentsInChildren(typeof(Renderer)))
					{
						child.gameObject.layer = this.arrowLayer;
					}
					arrow.transform.parent = baseObject.transform;
					arrow.transform.localRotation = Quaternion.identity;
					arrow.transform.localScale = new Vector3(1f / baseObject.transform.localScale.x, 1f / baseObject.transform.localScale.y, 1f / baseObject.transform.localScale.z);
					arrow.transform.localPosition = new Vector3(center.x, center.y + cellSize.y / 2f, 1f);
					NeighborSwapArrowScript arrowScript = arrow.AddComponent<NeighborSwapArrowScript>();
					arrowScript.n0 = index;
					arrowScript.n1 = index + this.sx;
					NeighborSwapGameScript.Show(arrow, false);
				}
			}
		}
		this.viewCam = new GameObject("Puzzle view camera").AddComponent<Camera>();
		this.viewCam.transform.parent = baseObject.transform;
		// The camera faces -z from local z = 27, rendering only the arrow layer over a fully
		// transparent clear colour into renderTextureOut.
		this.viewCam.transform.localRotation = Quaternion.LookRotation(Vector3.back, Vector3.up);
		this.viewCam.transform.localPosition = Vector3.forward * 27f;
		this.viewCam.cullingMask = 1 << this.arrowLayer;
		this.viewCam.clearFlags = CameraClearFlags.SolidColor;
		this.viewCam.backgroundColor = new Color(0f, 0f, 0f, 0f);
		this.viewCam.targetTexture = this.renderTextureOut;
		// The stage changes last, so Update starts shuffling only after every object exists.
		this._stage = NeighborSwapGameScript.Stages.BeginShuffle;
	}

	private static void Show(GameObject go, bool show)
	{
		NeighborSwapGameScript.Show(go, show, false);
	}

	/// <summary>
	/// With fade, this only sets the alpha field of the object's NeighborSwapArrowScript, which
	/// must be present. Without fade, it sets the alpha of each child renderer's material colour
	/// directly.
	/// </summary>
	private static void Show(GameObject go, bool show, bool fade)
	{
		if (fade)
		{
			NeighborSwapArrowScript component = go.GetComponent<NeighborSwapArrowScript>();
			component.alpha = (!show ? 0f : 1f);
			return;
		}
		foreach (Component child in go.GetComponentsInChildren(typeof(Renderer)))
		{
			Material material = ((Renderer)child).material;
			Color color = material.color;
			color.a = (!show ? 0f : 1f);
			material.color = color;
		}
	}

	private bool CheckCurrentOrder()
	{
		for (int i = 0; i < this._order.Length; i++)
		{
			if (this._order[i] != i)
			{
				return false;
			}
		}
		return true;
	}

	private Vector3 GetMousePosition()
	{
		if (this.getMousePosition != null)
		{
			return this.getMousePosition();
		}
		return Input.mousePosition;
	}

	/// <summary>
	/// Stages in the order Update passes through them; CameoPrepare runs only with a cameo,
	/// CameoCountdown only with a nonzero countdown, and GeneratingObjectsIdle waits for
	/// CreateGameObjects.
	/// </summary>
	private enum Stages
	{
		Idle,
		CameoPrepare,
		CameoCountdown,
		GenerateObjecst,
		GeneratingObjectsIdle,
		BeginShuffle,
		ShufflingDisplay,
		SolvePuzzle,
		AlignSolvedPuzzle,
		DisplaySolvedPuzzle,
		EndGameDisplay
	}
}
