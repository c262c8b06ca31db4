/*
 * Base for picture puzzles that cut a texture into a rows by cols grid of width by height pixel
 * blocks and map the mouse to a cell of that grid, whose corner is at basex, basey. Most game
 * hooks are virtual and log an error unless a subclass overrides them. LoadPictureLayout loads the
 * shared layout, centres it through AdjustToCenter, then loads the picture and fires the asset
 * callback set by OnLoadGameAsset. Start slices the loaded texture into blocks, which
 * OnDestroyGame destroys. NixLogic notifies a service once when the puzzle becomes ready and once
 * when it becomes disabled.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class PuzzleBase
{
	protected UIWidget mRootUILayoutWidget;

	protected UIWidget mInstructionUI;

	public PuzzleGame.OnLoadGameAssetDelegate mOnLoadGameAssetCallback;

	public Texture2D texture;

	/// <summary>
	/// blocks[row][col], built by Start; row 0 is cut from the top of the texture.
	/// </summary>
	protected Texture2D[][] blocks;

	/// <summary>
	/// One block's size in pixels, used both for slicing and for mouse hit tests.
	/// </summary>
	protected int width;

	protected int height;

	/// <summary>
	/// Screen pixel offset of the grid's top-left corner, with y counted from the top of the
	/// screen.
	/// </summary>
	public int basex;

	public int basey;

	public bool showDone;

	public UIWidget parentWidget;

	public List<UIWidget> layerStack;

	/// <summary>
	/// True while the ready handler is registered; it lets NixLogic notify only on changes.
	/// </summary>
	protected bool mNixCalled;

	protected Dictionary<string, UIPictureRotated> textures = new Dictionary<string, UIPictureRotated>();

	protected int rows = 2;

	protected int cols = 2;

	protected List<string> mPaths = new List<string>();

	public List<string> paths
	{
		get
		{
			return this.mPaths;
		}
	}

	protected PuzzleBase()
	{
	}

	protected virtual void Destroy()
	{
	}

	/// <summary>
	/// Divides all four channels by 1.2, alpha included, so white becomes about 0.83 in each.
	/// </summary>
	private Color fade(Color col)
	{
		return col / 1.2f;
	}

	protected Vector2 getBlockPosition()
	{
		// Reports a cell only on the frame a left or right button goes down; on other frames the
		// result is (-1, -1).
		if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1))
		{
			return this.getBlockUnderMouse();
		}
		return new Vector2(-1f, -1f);
	}

	protected Vector2 getBlockPosition(Vector2 pos)
	{
		return this.getBlockUnderMouse(pos);
	}

	protected Vector2 getBlockUnderMouse()
	{
		// Input.mousePosition counts y from the bottom, so it is flipped to count from the top
		// before basey is subtracted. The result is (row, column): basex 100, width 200 and mouse
		// x 350 give 1.25, so column 1.
		float x = (Input.mousePosition.x - this.basex) / this.width;
		float y = (Screen.height - Input.mousePosition.y - this.basey) / this.height;
		// Bounds are tested before truncating, since (int) turns -0.5 into 0 and would otherwise
		// count a point just outside the top or left edge as cell 0.
		if (y >= 0f && y < this.cols && x >= 0f && x < this.rows)
		{
			return new Vector2(((int)y), ((int)x));
		}
		return new Vector2(-1f, -1f);
	}

	protected Vector2 getBlockUnderMouse(Vector2 pos)
	{
		// Here pos.y is used as given, so the caller passes a position already counted from the
		// top.
		float x = (pos.x - this.basex) / this.width;
		float y = (pos.y - this.basey) / this.height;
		if (y >= 0f && y < this.cols && x >= 0f && x < this.rows)
		{
			return new Vector2(((int)y), ((int)x));
		}
		return new Vector2(-1f, -1f);
	}

	protected void drawGUILayout()
	{
	}

	protected void drawGUIDone()
	{
	}

	protected void ClearImages()
	{
		// layerStack must be set before this runs; each picture widget is destroyed before the
		// dictionary is emptied.
		this.layerStack.Clear();
		foreach (KeyValuePair<string, UIPictureRotated> texture in this.textures)
		{
			texture.Value.DestroySelf();
		}
		this.textures.Clear();
	}

	public virtual UIPictureRotated DrawTexturePuzzle(Rect rc, Texture2D tex, string name, float angle)
	{
		Debug.LogError("Please override PuzzleBase.DrawTexturePuzzle");
		return null;
	}

	public virtual void OnDestroyGame()
	{
		// blocks is null when Start never ran or found no texture; otherwise rows and cols must
		// still match the sizes Start built with.
		if (this.blocks != null)
		{
			for (int i = 0; i < this.rows; i++)
			{
				for (int j = 0; j < this.cols; j++)
				{
					UnityEngine.Object.Destroy(this.blocks[i][j]);
				}
			}
		}
	}

	public object OnPlaySound(string soundName)
	{
		return SoundManager.Instance.Play(soundName);
	}

	public virtual void OnGUIGame()
	{
	}

	public virtual void OnLoadGameAsset(PuzzleGame.OnLoadGameAssetDelegate loadAssetCallback)
	{
		if (loadAssetCallback == null)
		{
			Debug.LogError("PuzzleBase: No callback for loading assets (assetloadAssetCallback = null)");
			return;
		}
		this.mOnLoadGameAssetCallback = loadAssetCallback;
	}

	public virtual UIWidget OnGetRootUILayoutWidget()
	{
		Debug.LogError("Please override PuzzleBase.OnGetRootUILayoutWidget");
		return null;
	}

	public virtual UIWidget OnGetInstructionUIWidget()
	{
		Debug.LogError("Please override PuzzleBase.OnGetInstructionUIWidget");
		return null;
	}

	public virtual void OnSetupConfiguration(PuzzleGameConfiguration config)
	{
		Debug.LogError("Please override PuzzleBase.OnSetupConfiguration");
	}

	public virtual void OnStartGame()
	{
		Debug.LogError("Please override PuzzleBase.OnStartGame");
	}

	public virtual void OnUpdateGame()
	{
		Debug.LogError("Please override PuzzleBase.OnUpdateGame");
	}

	/// <summary>
	/// Meant to be called repeatedly: it registers OnNixAction under ReadyForNix the first time
	/// isReadyForNix holds, and sends null once isDisableNix holds while registered. If both hold
	/// in one call, the handler is registered and withdrawn at once.
	/// </summary>
	protected void NixLogic()
	{
		if (!this.mNixCalled && this.isReadyForNix())
		{
			NotificationService<NixRandomizer.NixActionHandler>.Notify("ReadyForNix", new NixRandomizer.NixActionHandler(this.OnNixAction));
			this.mNixCalled = true;
		}
		if (this.isDisableNix() && this.mNixCalled)
		{
			NotificationService<NixRandomizer.NixActionHandler>.Notify("ReadyForNix", null);
			this.mNixCalled = false;
		}
	}

	protected virtual void OnNixAction()
	{
	}

	protected virtual bool isReadyForNix()
	{
		return false;
	}

	protected virtual bool isDisableNix()
	{
		return false;
	}

	protected void AdjustToCenter()
	{
		if (this.mRootUILayoutWidget == null)
		{
			return;
		}
		List<UIWidget> children = new List<UIWidget>();
		// Children are copied first because reparenting them changes the collection being walked;
		// the wrapper is added after the copy, so it is not moved into itself.
		foreach (UIWidget child in this.mRootUILayoutWidget.children)
		{
			children.Add(child);
		}
		UIWidget wrapper = this.mRootUILayoutWidget.AddWidget<UIWidget>("Microgame Wrapper");
		// The wrapper is 1000 by 564 units, anchored at the root's centre with offsets of 500 and
		// 282 either way.
		wrapper.region.SetLeft(0.5f, -500f);
		wrapper.region.SetRight(0.5f, 500f);
		wrapper.region.SetTop(0.5f, -282f);
		wrapper.region.SetBottom(0.5f, 282f);
		foreach (UIWidget child in children)
		{
			child.parent = wrapper;
		}
	}

	public void StartGame(UIWidget parent)
	{
		this.parentWidget = parent;
		this.OnStartGame();
	}

	/// <summary>
	/// Starts the game in the picture puzzles' game window (PuzzleRotate's layout, which the swap
	/// puzzle and the doodle box share), its tiles drawn from the window's top left in the screen's
	/// pixels, which OnGUI and the mouse count in.
	/// </summary>
	protected void StartInGameWindow()
	{
		UIWidget gameWindow = this.mRootUILayoutWidget.FindWidget(PuzzleRotate.mGameWindowName);
		this.basex = (int)(gameWindow.region.calculatedLeft * UIManager.Instance.resolutionScale);
		this.basey = (int)(gameWindow.region.calculatedTop * UIManager.Instance.resolutionScale);
		this.StartGame(gameWindow);
	}

	/// <summary>
	/// Loads the picture puzzles' layout, then the picture; the load callback comes once the picture
	/// is in, as PuzzleRotate's does.
	/// </summary>
	protected void LoadPictureLayout(string imageTextureName)
	{
		DownloadManager.LoadAsset(PuzzleRotate.mUILayoutFilePath, delegate(string path, object treeNode, object windowType)
		{
			UIManager.Instance.SerializeFrom(treeNode as TreeNode);
			this.mRootUILayoutWidget = UIManager.Instance.root.FindWidget(PuzzleRotate.mUIRootWidgetName, true);
			this.mInstructionUI = this.mRootUILayoutWidget.FindWidget(PuzzleRotate.mInstructionUIName);
			this.AdjustToCenter();
			DownloadManager.LoadAsset(imageTextureName, delegate(string picturePath, object picture, object param)
			{
				// The path is recorded even when the loaded object is not a Texture2D; the
				// callback runs only for a texture, and only if OnLoadGameAsset set it before the
				// load finished.
				this.mPaths.Add(picturePath);
				this.texture = picture as Texture2D;
				if (null != this.texture && null != this.mOnLoadGameAssetCallback)
				{
					this.mOnLoadGameAssetCallback();
				}
			}, typeof(Texture2D));
		}, typeof(TreeNode));
	}

	public virtual void StartGame()
	{
		Debug.LogError("Please override PuzzleBase.StartGame");
	}

	/// <summary>
	/// Without a texture this logs and leaves blocks null. Each block copies its source region from
	/// y = (rows - 1 - i) * height because GetPixels counts rows from the bottom, so rows 2 and
	/// height 100 give row 0 the strip from y = 100.
	/// </summary>
	protected virtual void Start()
	{
		if (this.texture == null)
		{
			Debug.LogError("PuzzleMicroGame: Texture is missing!");
			return;
		}
		this.blocks = new Texture2D[this.rows][];
		for (int i = 0; i < this.rows; i++)
		{
			this.blocks[i] = new Texture2D[this.cols];
			for (int j = 0; j < this.cols; j++)
			{
				this.blocks[i][j] = new Texture2D(this.width, this.height, this.texture.format, false);
				this.blocks[i][j].SetPixels(0, 0, this.width, this.height, this.texture.GetPixels(j * this.width, (this.rows - 1 - i) * this.height, this.width, this.height));
				Texture2D block = this.blocks[i][j];
				// Paints a one-pixel black frame around the block, then dims the ring just inside
				// it with fade; Apply uploads the edits.
				for (int k = 0; k < this.width; k++)
				{
					block.SetPixel(0, k, Color.black);
					block.SetPixel(this.height - 1, k, Color.black);
				}
				for (int l = 0; l < this.height; l++)
				{
					block.SetPixel(l, 0, Color.black);
					block.SetPixel(l, this.width - 1, Color.black);
				}
				for (int m = 0; m < this.width; m++)
				{
					block.SetPixel(1, m, this.fade(block.GetPixel(1, m)));
					block.SetPixel(this.height - 2, m, this.fade(block.GetPixel(this.height - 2, m)));
				}
				for (int n = 0; n < this.height; n++)
				{
					block.SetPixel(n, 1, this.fade(block.GetPixel(n, 1)));
					block.SetPixel(n, this.width - 2, this.fade(block.GetPixel(n, this.width - 2)));
				}
				block.Apply();
			}
		}
	}
}
