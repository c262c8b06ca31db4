/*
 * Runs a jigsaw mini-game. Once a layout and two textures have loaded, the picture is cut into a
 * cols×rows grid of piece textures, each shaped by a tab mask bitmap and given an outline and a
 * drop shadow. Pieces are scattered into side slots; OnUpdateGame then runs a stage machine
 * (intro, play, solved, nix shake) and each frame eases every piece's displayed position and scale
 * toward its target. Mouse listeners pick a piece up, and on release it snaps into its cell only
 * if dropped over its own index. All screen positions come from GetPivotPointCenter, converted
 * into the wrapper widget's coordinates. OnStartGame must run before OnUpdateGame does anything,
 * because updates return while jigBlocks is null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PuzzleJigSaw : PuzzleBase
{
	/// <summary>
	/// Each piece keeps a target (pos, scale) and a displayed value (actualPos, actualScale).
	/// UpdatePieceActualPos moves the displayed value toward the target each frame and derives
	/// actualRect from it.
	/// </summary>
	public struct Block
	{
		public Texture2D texture;//клетка пазла
		public Texture2D shadow;//тень клетки
		public UIPicture widget;//спрайт, привязанный к клетке
		public UIPicture shadowWidget;//спрайт тени
		/// <summary>
		/// x from 0 to cols-1 is a board cell; x of -2 or -1 is a left-panel slot column and x of
		/// cols or cols+1 a right-panel slot column. y is the board row or slot row.
		/// </summary>
		public Vector2 gridPos;//x & y измеряется в клетках
		/// <summary>
		/// Set once, to the piece's starting slot. getMovedBlockIndex compares against it, and a
		/// nix sends the piece back to it.
		/// </summary>
		public Vector2 previousGridPos;
		public Vector2 actualPos;//ровный параметр перемещения блока (то что в итоге видно на экране)
		public Vector2 pos;//желанный параметр перемещения блока 
		public float scale;//желанный параметр масштаба блока
		public float actualScale;//ровный параметр масштаба блока (то что в итоге видно на экране)
		public Rect actualRect;//прямоугольник блока на экране
	}

	#region IllValuesSerialized
	public const string mUILayoutFilePath = "UI/Layouts/Task/PuzzleGames/JigsawPuzzle_Layout.txt";
	public const string mUIRootWidgetName = "root uiwidget JigsawPuzzle_Layout";
	public const string mGameMainUIName = "Game Main UI";
	public const string mInstructionUIName = "Instructions Min";
	
	/// <summary>
	/// Widget names looked up under the layout root; a missing one is only logged by VerifyWidget.
	/// </summary>
	public const string mEventHandlerWindow = "GameFrame";
	public const string mGameWrapper = "Microgame Wrapper";
	public const string mGameWindowName = "Placement";
	public const string mGameWindowPieces1 = "PuzzlePieces1";
	public const string mGameWindowPieces2 = "PuzzlePieces2";

	/// <summary>
	/// Asset paths filled by OnSetupConfiguration and loaded in UILayoutLoaded; both loads must
	/// succeed before the ready callback fires.
	/// </summary>
	private string mImageTextureName = string.Empty;
	private string mBitmapTextureName = string.Empty;
	#endregion

	public Texture2D JigSawBitMap;//биткарта с шаблоном для разрезания блоков

	/// <summary>
	/// Indexed [column][grid row], with grid row 0 at the top. Texture pixel row j is stored at
	/// [i][rows-1-j] because texture rows count up from the bottom while UI y grows downward.
	/// </summary>
	private Block[][] jigBlocks;
	private UIPicture pTexture;
	/// <summary>
	/// Configured sizes, copied into rows/cols only when OnStartGame runs.
	/// </summary>
	public int Rows = 3;
	public int Cols = 3;

	/// <summary>
	/// Fraction of the piece size used to offset shadows; e.g. bWidth 132 × 0.02 gives a 2.64 px
	/// shift.
	/// </summary>
	public float ShadowOffset = 0.02f;
	public float shadowIntens = 0.4f;


	/// <summary>
	/// Pieces are cut with a bDelta margin on every side to hold tabs, so bWidth = width +
	/// 2*bDelta.
	/// </summary>
	int
		bWidth,//ширина квадрата квадратного кусочка блока
		bHeight,//высота квадрата квадратного кусочка блока
		bDelta;//величина клетки формы (выступа или впадения)

	private int
		bsx, bsy;//позиция клетки(x & y)

	/// <summary>
	/// Movement speed in pixels per second, used by UpdatePieceActualPos.
	/// </summary>
	private float jBlockSpeed = 2000;
	private float introFullPictureShowTime = 2;
	public float delayAfterDone = 1.3f;
	public float zoomSpeed = 4;
	/// <summary>
	/// Scale for pieces sitting in side slots; OnStartGame recomputes it from the panel height.
	/// </summary>
	public float idleScale = 0.5f;
	public float grayScaleTransparency = 0.3f;

	/// <summary>
	/// actionIndex is the [col,row] of the dragged piece, or (-1,-1) when nothing is dragged;
	/// actionPos is the last drag position.
	/// </summary>
	Vector2 actionIndex, actionPos;
	/// <summary>
	/// Set at pickup so the grabbed point stays under the cursor instead of the piece jumping to
	/// centre on it.
	/// </summary>
	private Vector2 mouseOffset;

	private UIWidget mWrapper;
	private UIWidget mPieces1;
	private UIWidget mPieces2;

	protected UIWidget mGameWindow;
	protected UIWidget mGameMainUI;
	/// <summary>
	/// Counts successful texture loads; the game-asset callback fires once it passes 1.
	/// </summary>
	private int mResourceCounter;

	/// <summary>
	/// Time at which the nix shake ends, compared against Time.time while stage is 5.
	/// </summary>
	private float mNixEffectShakeEnd;
	private float stageTime;
	/// <summary>
	/// Base layers: board pieces use mLayer and slot or dragged pieces use mLayerSides, with small
	/// offsets added so shadows sit below their pieces.
	/// </summary>
	private int mLayer = -80;
	private int mLayerSides = -30;
	/// <summary>
	/// (-1,-1) means no nix effect is active.
	/// </summary>
	private Vector2 mNixEffectPieceIndex = new Vector2(-1, -1);
	private float mNixEffectShakeTime = 2;
	/// <summary>
	/// Stage values: -3 start, -2 intro showing the whole picture, 0 play, 1 solved, 5 nix shake.
	/// </summary>
	private int stage = -3;

	/// <summary>
	/// Returns null; this game creates its piece widgets itself in OnStartGame.
	/// </summary>
	public override UIPictureRotated DrawTexturePuzzle(Rect rc, Texture2D tex, string name, float angle)
	{
		return null;
	}

	/// <summary>
	/// Looks up the side panels and event frame, stores the picture origin in basex/basey, then
	/// hands over to the overload taking the root widget. GetRecPict reads texture and mGameWindow,
	/// so UILayoutLoaded and the texture load must have completed first.
	/// </summary>
	public override void StartGame()
	{
		Rect rc = GetRecPict();

		mPieces1 = mRootUILayoutWidget.FindWidget(mGameWindowPieces1);
		VerifyWidget(mPieces1, mGameWindowPieces1);

		mPieces2 = mRootUILayoutWidget.FindWidget(mGameWindowPieces2);
		VerifyWidget(mPieces2, mGameWindowPieces2);

		// The local shares the constant's name, so the class-qualified form is needed to read the
		// constant.
		UIWidget mEventHandlerWindow = mRootUILayoutWidget.FindWidget(PuzzleJigSaw.mEventHandlerWindow);
		VerifyWidget(mEventHandlerWindow, PuzzleJigSaw.mEventHandlerWindow);

		basex = (int)rc.x;
		basey = (int)rc.y;
		StartGame(mRootUILayoutWidget);

		// Shows the main UI that UILayoutLoaded hid.
		if(mGameMainUI != null)
		{
			mGameMainUI.visible = true;
		}
	}

	/// <summary>
	/// Hover feedback during play while nothing is dragged: every slot piece goes back to idleScale
	/// and the hovered piece, on the board or in a slot, goes to full scale. OnUpdateGame also
	/// calls this after a drop to refresh the hover.
	/// </summary>
	private void ListenerMouseMoved(UIWidget widget, Vector2 pos, Vector2 delta, bool dragging)
	{
		if(stage == 0 && actionIndex.x == -1)
		{
			for(int i = 0; i < cols; i++)
			{
				for(int j = 0; j < rows; j++)
				{
					if(jigBlocks[i][j].gridPos.x < 0 || jigBlocks[i][j].gridPos.x >= cols)
					{
						jigBlocks[i][j].scale = idleScale;
					}
				}
			}
			// The hit area follows actualScale, so it matches how large each piece currently
			// looks.
			Vector2 tmp = getBlockIndexForMousePos();
			if(tmp.x != -1)
			{
				jigBlocks[(int)tmp.x][(int)tmp.y].scale = 1.0f;
			}
		}
	}

	/// <summary>
	/// isDown is not checked: any button event starts a drag when none is active and the cursor is
	/// over a piece. Release is detected by OnUpdateGame polling Input.GetMouseButton.
	/// </summary>
	private void ListenerOnMouseButton(UIWidget widget, KeyCode key, Vector2 pos, bool isDown)
	{
		if(stage == 0 && actionIndex.x == -1)
		{
			Vector2 tmp = getBlockIndexForMousePos();
			if(tmp.x != -1)
			{
				actionIndex = tmp;
				actionPos = getActionPosForMouse();
				Vector2 pivotPoint = GetPivotPointCenter(jigBlocks[(int)actionIndex.x][(int)actionIndex.y].gridPos);
				// actionPos is the cursor shifted by half bWidth, so adding this offset back in
				// OnUpdateGame puts the piece centre where it was relative to the cursor at
				// pickup.
				mouseOffset = pivotPoint - actionPos;
				OnPlaySound("SFX_puzzle_micro_game_piece_pickup");
			}
		}
	}
	/// <summary>
	/// Reads child nodes by tag; tags that are absent leave the field defaults, and a null config
	/// leaves every default in place.
	/// </summary>
	public override void OnSetupConfiguration(PuzzleGameConfiguration config)
	{
		if(config == null)
		{
			return;
		}
		foreach(TreeNode node in config.mConfigNode.children)
		{
			// Both sides are lowercased, so tag matching ignores case.
			if(node.tag.ToLower() == "ImageTextureName".ToLower())
			{
				mImageTextureName = node.value.ToString();
			}
			if(node.tag.ToLower() == "BitmapTextureName".ToLower())
			{
				mBitmapTextureName = node.value.ToString();
			}
			else if(node.tag.ToLower() == "Rows".ToLower())
			{
				Rows = node.AsInt();
			}
			else if(node.tag.ToLower() == "Cols".ToLower())
			{
				Cols = node.AsInt();
			}
			else if(node.tag.ToLower() == "FullPictureShowTime".ToLower())
			{
				introFullPictureShowTime = node.AsFloat();
			}
		}
	}
	public override void OnLoadGameAsset(PuzzleGame.OnLoadGameAssetDelegate loadAssetCallback)
	{
		// Base setup runs first; the layout load then continues in UILayoutLoaded.
		base.OnLoadGameAsset(loadAssetCallback);
		
		DownloadManager.LoadAsset(PuzzleJigSaw.mUILayoutFilePath, 
		                          UILayoutLoaded, typeof(TreeNode), null, true);
	}

	public void UILayoutLoaded(string path, System.Object treeNode, System.Object windowType)
	{
		// Deserializes the layout into the UI manager, then resolves the widgets this game needs
		// from the new root.
		UIManager.Instance.SerializeFrom(treeNode as TreeNode);
		mRootUILayoutWidget = UIManager.Instance.root.FindWidget(PuzzleJigSaw.mUIRootWidgetName, true);
		VerifyWidget(mRootUILayoutWidget, PuzzleJigSaw.mUIRootWidgetName);
		
		mGameWindow = mRootUILayoutWidget.FindWidget(PuzzleJigSaw.mGameWindowName);
		VerifyWidget(mGameWindow, PuzzleJigSaw.mGameWindowName);
		
		mGameMainUI = mRootUILayoutWidget.FindWidget(PuzzleJigSaw.mGameMainUIName);
		VerifyWidget(mGameMainUI, PuzzleJigSaw.mGameMainUIName);
		
		
		mInstructionUI = mRootUILayoutWidget.FindWidget(PuzzleJigSaw.mInstructionUIName);
		VerifyWidget(mInstructionUI, PuzzleJigSaw.mInstructionUIName);
		
		AdjustToCenter();

		// The main UI and instructions stay hidden until StartGame or the base game shows them.
		if(mGameMainUI != null)
		{
			mGameMainUI.visible = false;
		}
		if(mInstructionUI != null)
		{
			mInstructionUI.visible = false;
		}
		// The counter is reset before both loads start, so the two callbacks may arrive in either
		// order.
		mResourceCounter = 0;
		DownloadManager.LoadAsset(mImageTextureName, OnLoadTexture, typeof(Texture2D), null, false);
		DownloadManager.LoadAsset(mBitmapTextureName, OnLoadBitmap, typeof(Texture2D), null, false);
	}

	/// <summary>
	/// Increments the shared counter only on success. E.g. the image arrives first (counter 1, no
	/// callback), then the bitmap (counter 2, callback fires). If either load fails, the counter
	/// stops short and the callback never fires.
	/// </summary>
	void OnLoadTexture(string path, System.Object gameObjectLoaded, System.Object param)
	{
		if(gameObjectLoaded == null)
		{
			Debugger.LogError("PuzzleJigsaw.OnLoadAsset: Failed to load the pattern texture" + path);
			return;
		}
		// The path is recorded even when the cast to Texture2D fails.
		mPaths.Add(path);
		texture = gameObjectLoaded as Texture2D;
		
		if(null == texture)
		{
			Debug.LogError("PuzzleJigsaw: Failed to load the pattern texture.");
			return;
		}
		
		mResourceCounter ++;
		if(mResourceCounter > 1 && mOnLoadGameAssetCallback != null)
		{
			mOnLoadGameAssetCallback();
		}
	}
	void OnLoadBitmap(string path, System.Object gameObjectLoaded, System.Object param)
	{
		if(gameObjectLoaded == null)
		{
			Debugger.LogError("PuzzleJigsaw.OnLoadAsset: Failed to load the bitmap" + path);
			return;
		}
		mPaths.Add(path);
		JigSawBitMap = gameObjectLoaded as Texture2D;
		
		if(null == JigSawBitMap)
		{
			Debug.LogError("PuzzleJigsaw: Failed to load the bitmap.");
			return;
		}
		
		mResourceCounter ++;
		if(mResourceCounter > 1 && mOnLoadGameAssetCallback != null)
		{
			mOnLoadGameAssetCallback();
		}
	}
	
	/// <summary>
	/// Only logs; callers carry on and may hold a null widget.
	/// </summary>
	void VerifyWidget(UIWidget widget, string name)
	{
		if(widget == null)
		{
			Debugger.LogError(string.Format("PuzzleGame: {0} not found", name));
		}
	}

	public override UIWidget OnGetRootUILayoutWidget()
	{
		return mRootUILayoutWidget;
	}
	
	public override UIWidget OnGetInstructionUIWidget()
	{
		return mInstructionUI;
	}

	public override void OnStartGame()
	{//создает 2D (на доске с JigSawBitMap) разбитую основную текстуру.
	 //(отображение примерного конечного варианта) 
		rows = Rows;
		cols = Cols;

		// Cell size from the texture, e.g. 300×240 with 3×3 gives width 100 and height 80.
		width = texture.width / cols;
		height = texture.height / rows;
		
		
		// Cells are forced square using the smaller side (80×80 in the example), so the square tab
		// mask fits along every edge and the grid spans cols*80 pixels.
		if(width > height)
		{
			width = height;
		}
		else if(height > width)
		{
			height = width;
		}
		// E.g. width 80 gives bDelta 26 and bWidth = bHeight = 132.
		bDelta = width / 3;
		bWidth = width + 2 * bDelta;
		bHeight = height + 2 * bDelta;

		if(null == JigSawBitMap)
		{
			Debug.LogError("PuzzleJigSaw: JigSawBitMap is null, jigBlocks wasn't cutted.");
			return;
		}
		// The mask is resized to 2*bDelta wide by height tall, matching the extents the tab
		// painters index from each piece edge.
		JigSawBitMap = stretch(JigSawBitMap, 2 * bDelta, height);
		
		jigBlocks = new Block[cols][];

		for(int i = 0; i < cols; i++)
		{
			int
			    xDop, yDop, xD, yD, xB, yB;

			// xDop moves the source start left by bDelta to pull in the neighbour's strip for a
			// tab. The first column has nothing to its left, so it copies from x 0 into the
			// texture at xB = bDelta. E.g. i = 1 with width 80 and bDelta 26 copies 132 px
			// starting at source x 54.
			if(i == 0)
			{
				xDop = 0;
				xB = bDelta;
				xD = bWidth - bDelta;
			}
			else if(i == cols - 1)
			{
				xDop = -bDelta;
				xB = 0;
				xD = bWidth;
			}
			else
			{
				xDop = -bDelta;
				xB = 0;
				xD = bWidth;
			}

			jigBlocks[i] = new Block[rows];

			for(int j = 0; j < rows; j++)
			{
				// Same scheme vertically; j counts texture pixel rows from the bottom, so j == 0
				// is the bottom row of the picture.
				if(j == 0)
				{
					yDop = 0;
					yB = bDelta;
					yD = bHeight - bDelta;
				}
				else if(j == rows - 1)
				{
					yDop = -bDelta;
					yB = 0;
					yD = bHeight - bDelta;
				}
				else
				{
					yDop = -bDelta;
					yB = 0;
					yD = bHeight;
				}

				jigBlocks[i][rows - 1 - j].texture = new Texture2D(bWidth, bHeight, TextureFormat.ARGB32, false);
				jigBlocks[i][rows - 1 - j].texture.wrapMode = TextureWrapMode.Clamp;

				int
				    _i = i * width + xDop, 
				    _j = j * height + yDop;
				// Shortens the copy so GetPixels stays inside the source texture at its right and
				// top edges.
				if(_i + xD >= texture.width)
				{
					xD = texture.width - _i;
				}
				if(_j + yD >= texture.height)
				{
					yD = texture.height - _j;
				}
				Color[] c = texture.GetPixels(_i, _j, xD, yD);
				jigBlocks[i][rows - 1 - j].texture.SetPixels(xB, yB, xD, yD, c);
				// Receives the pixel row j; cutBlock applies the rows-1-j flip itself.
				cutBlock(i, j);

				// The outline is applied before the shadow is made, so the shadow follows the
				// outlined shape.
				jigBlocks[i][rows - 1 - j].texture = outLine.makeOutLine(jigBlocks[i][rows - 1 - j].texture);
				jigBlocks[i][rows - 1 - j].shadow = makeShadow(jigBlocks[i][rows - 1 - j].texture);
			}
		}
		List<Vector2> idlePlaces = new List<Vector2>();
		int cnt = cols * rows;

		// With four pieces or fewer, slots form one column per side at x -2 and cols, rows 0 and
		// 1. The 2.2 factor fits two pieces into the panel height with spacing.
		if(cnt <= 4)
		{
			idlePlaces.Add(new Vector2(-2, 0));
			idlePlaces.Add(new Vector2(cols, 0));
			idlePlaces.Add(new Vector2(-2, 1));
			idlePlaces.Add(new Vector2(cols, 1));
			idleScale = mPieces1.region.rect.height / (bHeight * 2.2f);
			mOneColStyle = true;
		}
		else
		{
			// Otherwise slots fill row by row, two on the left (x -2, -1) and two on the right
			// (cols, cols+1) per row, until one slot exists per piece. E.g. 9 pieces: ceil(9/4) =
			// 3 slot rows; rows 0 and 1 take 8 and row 2 gets only (-2,2).
			idleScale = mPieces1.region.rect.height / (bHeight * 1.1f * Mathf.CeilToInt(cnt / 4.0f));
			for(int i = 0; i < rows + 6 && cnt > 0; i++)
			{
				for(int j = -2; j < cols + 2 && cnt > 0; j++)
				{
					if(j < 0 || j >= cols)
					{
						idlePlaces.Add(new Vector2(j, i));
						cnt--;
					}
				}
			}
			mOneColStyle = false;
		}
		// Keeps slot pieces between zero and full size.
		idleScale = Mathf.Clamp01(idleScale);
		
		// Picks and removes a random slot for each piece, so every slot is used exactly once.
		for(int i = 0; i < cols; i++)
		{
			for(int j = 0; j < rows; j++)
			{
				int a = UnityEngine.Random.Range(0, idlePlaces.Count);
				jigBlocks[i][j].gridPos = idlePlaces[a];
				jigBlocks[i][j].previousGridPos = idlePlaces[a];
				idlePlaces.RemoveAt(a);
			}
		}
		actionIndex = resetV2();
		// Fallback lookup when parentWidget was not set; the error is logged either way.
		if(parentWidget == null)
		{
			UIWidget tmp = UIManager.Instance.root.FindWidget(mUIRootWidgetName, true);
			if(tmp != null)
				parentWidget = tmp.FindWidget(mUIRootWidgetName);
			Debug.LogError("Should set up parent widget earlier");
		}
		mWrapper = parentWidget != null ? parentWidget.FindWidget(mGameWrapper) : null;
		VerifyWidget(mWrapper, mGameWrapper);
		if(mWrapper == null)
		{
			return;
		}

		// Grayscale, translucent copy of the picture used as a placement guide. Event handling is
		// off so clicks reach the pieces.
		pTexture = mWrapper.AddWidget<UIPictureRotated>("mainTexture");
		pTexture.eventHandling = 0;
		pTexture.texture = makeGrayScale(GameObject.Instantiate(texture));
		
		pTexture.region.SetRect(0, 0, texture.width, texture.height);

		pTexture.visible = true;
		for(int i = 0; i < cols; i++)
		{
			for(int j = 0; j < rows; j++)
			{
				UIPicture pic = null;
				// Widget names use the same grid-row index as the block they belong to.
				pic = mWrapper.AddWidget<UIPictureRotated>("pict" + i + "_" + (rows - 1 - j));
				pic.texture = jigBlocks[i][rows - 1 - j].texture;
				pic.region.SetRect(0, 0, bWidth, bHeight);

				pic.visible = true;
				jigBlocks[i][rows - 1 - j].widget = pic;

				USEventListener lnr = pic.AddScript<USEventListener>();
				lnr.onMouseButton = ListenerOnMouseButton;
				lnr.onMouseMove = ListenerMouseMoved;

				// Each piece gets a non-interactive shadow widget, positioned each frame in
				// OnUpdateGame.
				pic = mWrapper.AddWidget<UIPictureRotated>("shadow" + i + "_" + (rows - 1 - j));
				pic.texture = jigBlocks[i][rows - 1 - j].shadow;

				pic.region.SetRect(10, 10, bWidth, bHeight);

				pic.visible = true;
				pic.eventHandling = 0;
				jigBlocks[i][rows - 1 - j].shadowWidget = pic;
			}
		}

		Rect rc = GetRecPict();
		Vector2 v = ToParetCoords(new Vector2(rc.x, rc.y));
		Rect rec = new Rect(v.x, v.y, texture.width, texture.height);
		// One layer below mLayer keeps the guide behind board pieces.
		pTexture.layer = mLayer - 1;
		pTexture.region.SetRect(rec);

		// All pieces start in their solved cells at full scale, so the intro shows the whole
		// picture. Stage -2 later sends them to their slots.
		for(int i = 0; i < cols; i++)
		{
			for(int j = 0; j < rows; j++)
			{
				Vector2 PivotPoint = GetPivotPointCenter(i, j);
				jigBlocks[i][j].pos = jigBlocks[i][j].actualPos = PivotPoint;
				jigBlocks[i][j].scale = jigBlocks[i][j].actualScale = 1;
			}
		}
	}
	/// <summary>
	/// Converts pixel by pixel; every output alpha is replaced with grayScaleTransparency, whatever
	/// the source alpha.
	/// </summary>
	private Texture2D makeGrayScale(Texture2D tex)
	{
		Texture2D grayTexture = new Texture2D(tex.width, tex.height);
		grayTexture.name = "JigSawGrayScale";
		for(int i = 0; i < tex.width; i++)
		{
			for(int j = 0; j < tex.height; j++)
			{
				grayTexture.SetPixel(i, j, grayScale(tex.GetPixel(i, j)));
			}
		}
		grayTexture.Apply();
		return grayTexture;
	}
	private Color grayScale(Color col)
	{
		float a = col.grayscale;
		return new Color(a, a, a, grayScaleTransparency);
	}
	/// <summary>
	/// Destroys piece and shadow widgets along with the generated per-piece textures. The stretched
	/// mask reference is only dropped, and the source texture is left alone.
	/// </summary>
	public override void OnDestroyGame()
	{
		if(jigBlocks != null)
		{
			for(int i = 0; i < cols; i++)
			{
				for(int j = 0; j < rows; j++)
				{
					jigBlocks[i][j].widget.DestroySelf();
					jigBlocks[i][j].shadowWidget.DestroySelf();
					UnityEngine.Object.Destroy(jigBlocks[i][j].texture);
					UnityEngine.Object.Destroy(jigBlocks[i][j].shadow);
				}
			}
			jigBlocks = null;
		}
		if(pTexture != null)
		{
			pTexture.DestroySelf();
			pTexture = null;
		}
		if(JigSawBitMap != null)
		{
			JigSawBitMap = null;
		}
	}

	/// <summary>
	/// Each pixel's alpha is the sum of four diagonal samples at ±2 px, divided by 4 and scaled by
	/// shadowIntens. Out-of-range samples add nothing but the divisor stays 4, so the shadow thins
	/// at texture edges. E.g. all four opaque gives 0.4.
	/// </summary>
	private Texture2D makeShadow(Texture2D text)
	{
		Texture2D texture = new Texture2D(text.width, text.height);
		texture.wrapMode = TextureWrapMode.Clamp;

		float t;
		int k, p;
		for(int i = 0; i < text.width; i++)
		{
			for(int j = 0; j < text.height; j++)
			{
				t = 0;
				for(int a = -2; a < 3; a += 4)
				{
					for(int b = -2; b < 3; b += 4)
					{
						k = i + a;
						p = j + b;

						if(k >= 0 && k < text.width && p >= 0 && p < text.height)
						{
							t += text.GetPixel(k, p).a;
						}
					}
				}
				//4 - number of positions calculated
				texture.SetPixel(i, j, new Color(0, 0, 0, t / 4 * shadowIntens));
			}
		}
		texture.Apply();
		return texture;
	}

	/// <summary>
	/// Same idea as makeShadow but samples a 3×3 grid at offsets -2, 0 and 2 and divides by 9.
	/// </summary>
	private Texture2D makeShadow2(Texture2D text)
	{
		Texture2D temp, texture;
		temp = text;
		texture = new Texture2D(temp.width, temp.height);

		float t;
		int k, p;
		for(int i = 0; i < temp.width; i++)
		{
			for(int j = 0; j < temp.height; j++)
			{
				t = 0;
				for(int a = -2; a < 3; a += 2)
				{
					for(int b = -2; b < 3; b += 2)
					{
						k = i + a;
						p = j + b;

						if(k >= 0 && k < temp.width && p >= 0 && p < temp.height)
						{
							t += temp.GetPixel(k, p).a;
						}
					}
				}
				texture.SetPixel(i, j, new Color(0, 0, 0, t / 9 * shadowIntens));
			}
		}
		texture.Apply();
		return texture;
	}

	/// <summary>
	/// c is the column and r the texture pixel row (0 = bottom); works on block [c][rows-1-r].
	/// Clears the four bDelta corners, then clears the margin on any side lying on the picture
	/// border, then adds tabs and sockets on the inner edges.
	/// </summary>
	private void cutBlock(int c, int r)
	{
		Color transp = new Color(0, 0, 0, 0);
		int
		    w = jigBlocks[c][rows-1-r].texture.width,
			h = jigBlocks[c][rows-1-r].texture.height;

		for(int i = 0; i <= bDelta; i++)
		{
			for(int j = 0; j <= bDelta; j++)
			{
				jigBlocks[c][rows-1-r].texture.SetPixel(i, j, transp);
				jigBlocks[c][rows - 1 - r].texture.SetPixel(i, jigBlocks[c][rows - 1 - r].texture.height - j, transp);//bHeight
				jigBlocks[c][rows - 1 - r].texture.SetPixel(jigBlocks[c][rows - 1 - r].texture.width - i, j, transp);//bWidth
				jigBlocks[c][rows - 1 - r].texture.SetPixel(jigBlocks[c][rows - 1 - r].texture.width - i, 
				                                            jigBlocks[c][rows - 1 - r].texture.height - j, transp);//bwidth bHeight
			}
		}
		// Border-side margins have no neighbour to mate with, so they are made fully transparent.
		if(c == 0)
		{
			for(int i = 0; i < bDelta; i++)
			{
				for(int j = bDelta; j < jigBlocks[c][rows - 1 - r].texture.height - bDelta; j++)
				{
					jigBlocks[c][rows - 1 - r].texture.SetPixel(i, j, transp);
				}
			}
		}
		if(c == cols - 1)
		{
			for(int i = 0; i < bDelta; i++)
			{
				for(int j = bDelta; j < jigBlocks[c][rows - 1 - r].texture.height - bDelta; j++)
				{
					jigBlocks[c][rows - 1 - r].texture.SetPixel(w - 1 - i, j, transp);
				}
			}
		}
		if(r == 0)
		{
			for(int i = bDelta; i < jigBlocks[c][rows - 1 - r].texture.width - bDelta; i++)
			{
				for(int j = 0; j < bDelta; j++)
				{
					jigBlocks[c][rows - 1 - r].texture.SetPixel(i, j, transp);
				}
			}
		}
		if(r == rows - 1)
		{
			for(int i = bDelta; i < jigBlocks[c][rows - 1 - r].texture.width - bDelta; i++)
			{
				for(int j = 0; j < bDelta; j++)
				{
					jigBlocks[c][rows - 1 - r].texture.SetPixel(i, h - j - 1, transp);
				}
			}
		}

		//система чередования фигур блоков
		if((c % 2 == 0 && r % 2 == 0)
		   || (c % 2 != 0 && r % 2 != 0))
		{
			// Pieces whose column and row share parity get outward tabs left and right and sockets
			// top and bottom; the others get the reverse. Horizontal and vertical neighbours
			// always differ in parity, so every shared edge pairs a tab with a socket.
			if(c > 0)
				leftOut(ref jigBlocks[c][rows - 1 - r].texture);
			if(c < cols - 1)
				rightOut(ref jigBlocks[c][rows - 1 - r].texture);
			if(r < rows - 1)
				upIn(ref jigBlocks[c][rows - 1 - r].texture);
			if(r > 0)
				downIn(ref jigBlocks[c][rows - 1 - r].texture);
		}
		else
		{
			if(c > 0)
				leftIn(ref jigBlocks[c][rows - 1 - r].texture);
			if(c < cols - 1)
				rightIn(ref jigBlocks[c][rows - 1 - r].texture);
			if(r < rows - 1)
				upOut(ref jigBlocks[c][rows - 1 - r].texture);
			if(r > 0)
				downOut(ref jigBlocks[c][rows - 1 - r].texture);
		}
	}

	/// <summary>
	/// Nearest-neighbour resample. Each axis loops over the larger of the source and target sizes,
	/// so every target pixel is written when enlarging. E.g. a 40 px source to 52 px: i runs 0..51,
	/// reading source x i*40/52 and writing x i.
	/// </summary>
	public Texture2D stretch(Texture2D JigSawBitMap, int w, int h)
	{ //растягивает текстуру до заданных размеров
		Texture2D bmap = new Texture2D(w, h, TextureFormat.ARGB32, false);
		int Width = (w < JigSawBitMap.width) ? JigSawBitMap.width : w;
		int Height = (h < JigSawBitMap.height) ? JigSawBitMap.height : h;
        for (int i = 0; i < Width; i++)
        {
            for (int j = 0; j < Height; j++)
            {
                Color tempColor = JigSawBitMap.GetPixel(
                    (int)((float)i * JigSawBitMap.width / Width),//точка ориг.цвета по х * размер ориг.текстуры / Ширину биткарты
                    (int)((float)j * JigSawBitMap.height / Height));//точка ориг.цвета <=
                bmap.SetPixel(
                    (int)((float)i * w / Width),
                    (int)((float)j * h / Height), tempColor);
            }
		}
		bmap.Apply();
		return bmap;
	}

	/// <summary>
	/// The mask is laid mirrored across the 2*bDelta strip at the left edge, offset bDelta down
	/// past the corner. White mask pixels are cleared, so the remaining non-white area forms the
	/// tab.
	/// </summary>
	private void leftOut(ref Texture2D text)
	{

		for(int i = 0; i < JigSawBitMap.width; i++)
		{
			for(int j = 0; j < JigSawBitMap.height; j++)
			{
				if(JigSawBitMap.GetPixel(i, j) == Color.white)
				{
					text.SetPixel(2 * bDelta - i - 1, bDelta + j, new Color(0, 0, 0, 0));
				}
			}
		}
	}
	/// <summary>
	/// Same mask at the right edge, starting 2*bDelta in from the texture width.
	/// </summary>
	private void rightOut(ref Texture2D text)
	{
		for(int i = 0; i < JigSawBitMap.width; i++)
		{
			for(int j = 0; j < JigSawBitMap.height; j++)
			{
				if(JigSawBitMap.GetPixel(i, j) == Color.white)
				{
					text.SetPixel(text.width - 2 * bDelta + i, bDelta + j, new Color(0, 0, 0, 0));
				}
			}
		}
	}
	/// <summary>
	/// The up and down variants swap i and j, laying the same mask along the horizontal edges.
	/// </summary>
	private void upOut(ref Texture2D text)
	{
		for(int i = 0; i < JigSawBitMap.width; i++)
		{
			for(int j = 0; j < JigSawBitMap.height; j++)
			{
				if(JigSawBitMap.GetPixel(i, j) == Color.white)
				{
					text.SetPixel(bDelta + j, text.height - 2 * bDelta + i, new Color(0, 0, 0, 0));
				}
			}
		}
	}
	private void downOut(ref Texture2D text)
	{
		for(int i = 0; i < JigSawBitMap.width; i++)
		{
			for(int j = 0; j < JigSawBitMap.height; j++)
			{
				if(JigSawBitMap.GetPixel(i, j) == Color.white)
				{
					text.SetPixel(bDelta + j, 2 * bDelta - i - 1, new Color(0, 0, 0, 0));
				}
			}
		}
	}
	/// <summary>
	/// Socket variants clear non-white mask pixels instead, cutting the shape that a neighbour's
	/// tab keeps.
	/// </summary>
	private void leftIn(ref Texture2D text)
	{
		for(int i = 0; i < JigSawBitMap.width; i++)
		{
			for(int j = 0; j < JigSawBitMap.height; j++)
			{
				if(JigSawBitMap.GetPixel(i, j) != Color.white)
				{
					text.SetPixel(i, bDelta + j, new Color(0, 0, 0, 0));
				}
			}
		}
	}
	private void rightIn(ref Texture2D text)
	{
		for(int i = 0; i < JigSawBitMap.width; i++)
		{
			for(int j = 0; j < JigSawBitMap.height; j++)
			{
				if(JigSawBitMap.GetPixel(i, j) != Color.white)
				{
					text.SetPixel(text.width - i, bDelta + j, new Color(0, 0, 0, 0));
				}
			}
		}
	}
	private void upIn(ref Texture2D text)
	{
		for(int i = 0; i < JigSawBitMap.width; i++)
		{
			for(int j = 0; j < JigSawBitMap.height; j++)
			{
				if(JigSawBitMap.GetPixel(i, j) != Color.white)
				{
					text.SetPixel(bDelta + j, text.height - i, new Color(0, 0, 0, 0));
				}
			}
		}
	}
	private void downIn(ref Texture2D text)
	{
		for(int i = 0; i < JigSawBitMap.width; i++)
		{
			for(int j = 0; j < JigSawBitMap.height; j++)
			{
				if(JigSawBitMap.GetPixel(i, j) != Color.white)
				{
					text.SetPixel(bDelta + j, i, new Color(0, 0, 0, 0));
				}
			}
		}
	}

	/// <summary>
	/// Runs the stage machine, then eases pieces and assigns widget rects and layers, then calls
	/// the base NixLogic.
	/// </summary>
	public override void OnUpdateGame()
	{
		if(null == jigBlocks)
		{
			return;
		}
		Vector2 mouseIDX = -Vector2.one;
		// Stage -3 only timestamps the start of the intro.
		if(stage == -3)
		{
			stageTime = Time.time;
			stage = -2;
		}
		else if(stage == -2)
		{
			// After the intro time, sends each piece to its slot at idleScale; easing animates the
			// break-apart.
			if(Time.time - stageTime > introFullPictureShowTime)
			{
				OnPlaySound("SFX_puzzle_micro_game_pieces_break_apart");
				stage = 0;
				for(int i = 0; i < cols; i++)
				{
					for(int j = 0; j < rows; j++)
					{
						jigBlocks[i][j].pos = GetPivotPointCenter(jigBlocks[i][j].gridPos);
						jigBlocks[i][j].scale = idleScale;
					}
				}
			}
		}
		else if(stage == 0)
		{
			if(actionIndex.x != -1)
			{
				// While either mouse button is held, the piece follows the cursor directly,
				// setting actualPos with no easing.
				if(Input.GetMouseButton(0) || Input.GetMouseButton(1))
				{
                    Vector2 DrobPos;
                    actionPos = getActionPosForMouse() + mouseOffset;
					DrobPos = jigBlocks[(int)actionIndex.x][(int)actionIndex.y].actualPos = actionPos;
                    jigBlocks[(int)actionIndex.x][(int)actionIndex.y].pos = 
						DrobPos;
				}
				else
				{
					// On release, the drop counts only when the cell under the cursor is the
					// piece's own index. Otherwise gridPos stays unchanged and the piece eases
					// back to where it came from.
					Vector2 mousePos = getNewIndexForMousePos();
					if(actionIndex.x == mousePos.x && actionIndex.y == mousePos.y)
					{
						jigBlocks[(int)actionIndex.x][(int)actionIndex.y].gridPos = mousePos;
						OnPlaySound("SFX_puzzle_micro_game_piece_fit");
					}
					else
					{
						OnPlaySound("SFX_puzzle_micro_game_wrong_piece");
					}
					Vector2 finalGridPos = jigBlocks[(int)actionIndex.x][(int)actionIndex.y].gridPos;
					Vector2 finalGlobalPos = GetPivotPointCenter(finalGridPos);
					// Scale depends on where the piece ends up: full size on the board, idleScale
					// in a slot.
					if(finalGridPos.x >= 0 && finalGridPos.x < cols)
					{
						jigBlocks[(int)actionIndex.x][(int)actionIndex.y].scale = 1;
					}
					else
					{
						jigBlocks[(int)actionIndex.x][(int)actionIndex.y].scale = idleScale;
					}
					jigBlocks[(int)actionIndex.x][(int)actionIndex.y].pos = finalGlobalPos;
					actionIndex = resetV2();
					ListenerMouseMoved(null, Vector2.zero, Vector2.zero, false);
				}
			}
			else
			{
				// Hover is tracked only while nothing is dragged and is used below for layering.
				mouseIDX = getBlockIndexForMousePos();
			}
			// Stops the nix effect once the piece is within 0.1 px of its target (squared distance
			// 0.01). piece is a struct copy, but widget is shared, so Stop acts on the real
			// widget.
			if(mNixEffectPieceIndex.x != -1)
			{
				Block piece = jigBlocks[(int)mNixEffectPieceIndex.x][(int)mNixEffectPieceIndex.y];
				Vector2 d = piece.pos - piece.actualPos;
				if(d.sqrMagnitude < 0.01f)
				{
					piece.widget.GetScript<USMicroNixEffectScript>().Stop();
					mNixEffectPieceIndex.x = -1;
				}
			}

			// Any misplaced piece keeps stage 0 and refreshes stageTime, so after solving, the
			// stage-1 delay counts from the last unsolved frame.
			stage = 1;
			for(int i = 0; i < cols; i++)
			{
				for(int j = 0; j < rows; j++)
				{
					if(jigBlocks[i][j].gridPos != new Vector2(i, j))
					{
						stage = 0;
						stageTime = Time.time;
						break;
					}
				}
			}
			// On solve, the gray guide texture is destroyed and replaced by the full-colour
			// picture, raised above the board pieces.
			if(stage == 1)
			{
				UnityEngine.Object.Destroy(pTexture.texture);
				pTexture.texture = texture;
				pTexture.layer = mLayer + 5;
			}
		}
		else if(stage == 1)
		{
			//is done
			if(Time.time - stageTime > delayAfterDone)
			{
				showDone = true;
			}
		}
		else if(stage == 5)
		{
			// After the shake time, the piece returns to its starting slot at idleScale and play
			// resumes.
			if(Time.time > mNixEffectShakeEnd)
			{
				UIWidget widget = jigBlocks[(int)mNixEffectPieceIndex.x][(int)mNixEffectPieceIndex.y].widget;
				USMicroNixEffectScript script = widget.GetScript<USMicroNixEffectScript>();
				script.StopShaking();
				SoundManager.Instance.Play("SFX_micro_games_jigsaw_nix", SoundManager.VolumeSource.Sounds, null);
				stage = 0;
				Vector2 previousGridPos = jigBlocks[(int)mNixEffectPieceIndex.x][(int)mNixEffectPieceIndex.y].previousGridPos;
				jigBlocks[(int)mNixEffectPieceIndex.x][(int)mNixEffectPieceIndex.y].gridPos = previousGridPos;
				jigBlocks[(int)mNixEffectPieceIndex.x][(int)mNixEffectPieceIndex.y].pos = GetPivotPointCenter(previousGridPos);
				jigBlocks[(int)mNixEffectPieceIndex.x][(int)mNixEffectPieceIndex.y].scale = idleScale;
			}
		}

		// Skipped during the nix shake, so positions and layers written here do not overwrite the
		// shaking widget.
		if(5 != stage)
		{
			for(int i = 0; i < cols; i++)
			{
				for(int j = 0; j < rows; j++)
				{
					UpdatePieceActualPos(ref jigBlocks[i][j]);
				}
			}

			// Shadows are laid out in the first pass at offset 0 and pieces in the second at
			// offset 1. Board pieces, and every piece outside play, use mLayer; slot pieces use
			// mLayerSides. Hovered and dragged pieces are skipped here and placed afterwards with
			// higher offsets.
			int p = 0;
			float dx = bWidth * ShadowOffset;
			float dy = bHeight * ShadowOffset;
			for(int i = 0; i < cols; i++)
			{
				for(int j = 0; j < rows; j++)
				{
					if(actionIndex.x == i && actionIndex.y == j
					   || mouseIDX.x == i && mouseIDX.y == j)
					{
						continue;
					}
					Block tmp = jigBlocks[i][j];
					Rect temp = tmp.actualRect;
					temp.x += dx;
					temp.y += dy;
					tmp.shadowWidget.region.SetRect(temp);
					tmp.shadowWidget.layer = p + (tmp.gridPos.x >= 0 && tmp.gridPos.x < cols || stage != 0 ? mLayer : mLayerSides);
				}
			}
			p++;
			for(int i = 0; i < cols; i++)
			{
				for(int j = 0; j < rows; j++)
				{
					if(actionIndex.x == i && actionIndex.y == j
					   || mouseIDX.x == i && mouseIDX.y == j)
					{
						continue;
					}
					Block tmp = jigBlocks[i][j];
					tmp.widget.region.SetRect(tmp.actualRect);
					tmp.widget.layer = p + (tmp.gridPos.x >= 0 && tmp.gridPos.x < cols || stage != 0 ? mLayer : mLayerSides);
				}
			}
			// A hovered slot piece gets its shadow moved and both shadow and piece get higher
			// offsets. A hovered board piece only has its picture widget updated.
			if(mouseIDX.x != -1 && mouseIDX.y != -1)
			{
				int
					x = (int)mouseIDX.x,
					y = (int)mouseIDX.y;
				if(jigBlocks[x][y].gridPos.x < 0 || jigBlocks[x][y].gridPos.x >= cols)
				{
					p++;
					Rect temp = jigBlocks[x][y].actualRect;
					temp.x += dx;
					temp.y += dy;
					jigBlocks[x][y].shadowWidget.region.SetRect(temp);
					jigBlocks[x][y].shadowWidget.layer = p + (jigBlocks[x][y].gridPos.x >= 0 && jigBlocks[x][y].gridPos.x < cols ? mLayer : mLayerSides);
				}

				p++;
				jigBlocks[x][y].widget.region.SetRect(jigBlocks[(int)mouseIDX.x][(int)mouseIDX.y].actualRect);
				jigBlocks[x][y].widget.layer = p + (jigBlocks[x][y].gridPos.x >= 0 && jigBlocks[x][y].gridPos.x < cols ? mLayer : mLayerSides);
			}
			// The dragged piece always uses mLayerSides with the highest offsets of the frame.
			if(actionIndex.x != -1 && actionIndex.y != -1)
			{
				int
					x = (int)actionIndex.x,
					y = (int)actionIndex.y;
				p++;
				{
					Rect temp = jigBlocks[x][y].actualRect;
					temp.x += dx;
					temp.y += dy;
					jigBlocks[x][y].shadowWidget.region.SetRect(temp);
					jigBlocks[x][y].shadowWidget.layer = p + mLayerSides;
				}
				p++;
				jigBlocks[x][y].widget.region.SetRect(jigBlocks[x][y].actualRect);
				jigBlocks[x][y].widget.layer = p + mLayerSides;
			}
		}
		NixLogic();
	}

	/// <summary>
	/// Scale moves by zoomSpeed per second and is clamped to [0, scale]. Growing therefore eases,
	/// while shrinking jumps straight to the target: from 1 toward 0.5, the first step of 1 -
	/// 4*0.016 = 0.936 is clamped to 0.5. Position moves jBlockSpeed*dt px straight toward the
	/// target (about 33 px per frame at 60 fps) and snaps when closer than that. actualRect is
	/// centred on actualPos.
	/// </summary>
	private void UpdatePieceActualPos(ref Block cb)
	{
		if(cb.actualScale != cb.scale)
		{
			cb.actualScale += Mathf.Sign(cb.scale - cb.actualScale) * zoomSpeed * Time.deltaTime;
			cb.actualScale = Mathf.Clamp(cb.actualScale, 0, cb.scale);
		}
		if(cb.actualPos != cb.pos)
		{
			Vector2 d = cb.pos - cb.actualPos;
			float jblock = jBlockSpeed * Time.deltaTime;
			if(d.magnitude > jblock)
				cb.actualPos += d.normalized * jblock;
			else
				cb.actualPos = cb.pos;
		}
		cb.actualRect = new Rect(cb.actualPos.x - bWidth * cb.actualScale * 0.5f, 
		                         cb.actualPos.y - bHeight * cb.actualScale * 0.5f, 
		                         bWidth * cb.actualScale, bHeight * cb.actualScale);
	}

	/// <summary>
	/// Cursor in wrapper coordinates with y flipped to grow downward, minus half a piece on both
	/// axes. bWidth also serves for y because pieces are square.
	/// </summary>
	private Vector2 getActionPosForMouse()
	{
		Rect rect = mWrapper.region.rect;
		return new Vector2(Input.mousePosition.x / UIManager.Instance.resolutionScale - rect.x - bWidth / 2,
		                   (Screen.height - Input.mousePosition.y) / UIManager.Instance.resolutionScale - rect.y - bWidth / 2);
	}
	private Vector2 getMousePos()
	{	//generates mouse position relative to value (additional screen location) in Rect rect, putted above.
		Rect rect = mWrapper.region.rect;
		return new Vector2(Input.mousePosition.x / UIManager.Instance.resolutionScale - rect.x,
		                   (Screen.height - Input.mousePosition.y) / UIManager.Instance.resolutionScale - rect.y);
	}

	/// <summary>
	/// Tests each piece's cell-sized core around the centre of its gridPos rather than its animated
	/// position, scaled by actualScale and ignoring tab margins. The first match in column-major
	/// order wins.
	/// </summary>
	private Vector2 getBlockIndexForMousePos()
	{
		for(int i = 0; i < cols; i++)
		{
			for(int j = 0; j < rows; j++)
			{
				Block cb = jigBlocks[i][j];
				Vector2 PivotPoint = GetPivotPointCenter(cb.gridPos);
				Rect rect = new Rect(PivotPoint.x - 0.5f * cb.actualScale * width, 
				                     PivotPoint.y - 0.5f * cb.actualScale * height, 
				                     cb.actualScale * width, cb.actualScale * height);
				if(rect.Contains(getMousePos()))//is mouse in the given Rect?  (it must be near grid)
				{
					return new Vector2(i, j);
				}
			}
		}
		return new Vector2(-1, -1);
	}

	/// <summary>
	/// Tests only board cells at full size; returns (-1,-1) over slots or empty space.
	/// </summary>
	private Vector2 getNewIndexForMousePos()
	{
		for(int i = 0; i < cols; i++)
		{
			for(int j = 0; j < rows; j++)
			{
				Vector2 PivotPoint = GetPivotPointCenter(i, j);
				Rect rect = new Rect(PivotPoint.x - 0.5f * width, PivotPoint.y - 0.5f * height, width, height);
				if(rect.Contains(getMousePos()))
				{
					return new Vector2(i, j);
				}
			}
		}
		return new Vector2(-1, -1);
	}
	//EXACTLY: gets position on the game board for the piece it got.
	private Vector2 GetPivotPointCenter(Vector2 gridPos)
	{
		return GetPivotPointCenter(gridPos.x, gridPos.y);
	}
	private bool mOneColStyle;

	/// <summary>
	/// Left slots (c of -2 or -1) are centred in their panel in one-column style. Otherwise they
	/// form two columns with equal gaps, e.g. panel width 200 and w 60 give dx ≈ 26.7, centres at
	/// xMin + 56.7 and xMin + 143.3. Slot row r is centred at yMin + h*r + 0.6h. Right slots use c
	/// - cols in the same way; board cells are centred inside GetRecPict.
	/// </summary>
	private Vector2 GetPivotPointCenter(float c, float r)//returns correct position for the supplied pieces, which
	                                //is used for pieces positioning.
	{
		float x, y, w, h;
		if(c < 0)
		{//pivot for pieces on the left side of the gameboard
			w = bWidth * idleScale;
			h = bHeight * idleScale;

			Rect rec = mPieces1.region.rect;
			y = rec.yMin + h * r + h * 0.6f;
			if(mOneColStyle)
			{
				x = rec.xMin + rec.width / 2; 
			}
			else
			{
				float dx = (rec.width - 2 * w) / 3;
				if(dx < 0)
					dx = 0;
				x = rec.xMin + dx + w / 2 + (2 + c) * (w + dx);
			}
		}
		else if(c >= cols)
		{//the bit on right side, used to fix pieces to this place.
			w = bWidth * idleScale;
			h = bHeight * idleScale;

			Rect rec = mPieces2.region.rect;
			y = rec.yMin + h * r + h * 0.6f;
			if(mOneColStyle)
			{
				x = rec.xMin + rec.width / 2;
			}
			else
			{
				float dx = (rec.width - 2 * w) / 3;
				if(dx < 0)
					dx = 0;
				x = rec.xMin + dx + w / 2 + (c - cols) * (w + dx);
			}
			
			
		}
		else
		{
		    w = width;
		    h = height;
		    Rect rect = GetRecPict();
		    x = rect.xMin + c * width + width * 0.5f;
		    y = rect.yMin + r * height + height * 0.5f;
		}
		return ToParetCoords(new Vector2(x, y));
	}

	/// <summary>
	/// Centres the texture inside the game window, e.g. window x 100..900 with a 300 px texture
	/// gives x = 350.
	/// </summary>
	private Rect GetRecPict()//returns location of the picture, centered in GameWindow
	{
		Rect rect = mGameWindow.region.rect;//get GameWindow location in screen coordinates
		rect = new Rect((rect.xMax + rect.xMin - texture.width) * 0.5f,//get location of GameWindow middle, minus half of the width of the image
		                (rect.yMax + rect.yMin - texture.height) * 0.5f,//the same
		                texture.width, texture.height);
		return rect;
	}

	/// <summary>
	/// Subtracts the wrapper origin, since piece widgets are children of the wrapper.
	/// </summary>
	private Vector2 ToParetCoords(Vector2 rc)
	{	//generates paret coordinates (point) according to points given on UILayout wrapper on parent (UILayout).
		Rect wrap = mWrapper.region.rect;
		return new Vector2(rc.x - wrap.xMin, rc.y - wrap.yMin);
	}

	public override void OnGUIGame()
	{

	}

	/// <summary>
	/// (-1,-1) is the "none" value used for drag, hover and nix indices.
	/// </summary>
	protected Vector2 resetV2()
	{
		return new Vector2(-1, -1);
	}

	protected override bool isDisableNix()
	{
		return false;
	}

	/// <summary>
	/// Targets the first moved piece that is not being dragged, adding the effect script if needed.
	/// Stage 5 then holds for mNixEffectShakeTime seconds before the piece is sent back.
	/// </summary>
	protected override void OnNixAction()
	{
		Vector2 idx = getMovedBlockIndex();
		if(idx.x != -1)
		{
			mNixEffectPieceIndex = idx;
			mNixEffectShakeEnd = Time.time + mNixEffectShakeTime;
			UIWidget widget = jigBlocks[(int)mNixEffectPieceIndex.x][(int)mNixEffectPieceIndex.y].widget;
			USMicroNixEffectScript script = widget.GetScript<USMicroNixEffectScript>();
			if(script == null)
			{
				script = widget.AddScript<USMicroNixEffectScript>();
			}
			script.StartShaking();
			script.Start();
			stage = 5;
		}
	}

	protected override bool isReadyForNix()
	{
		if(getMovedBlockIndex().x != -1)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// A piece counts as moved while its gridPos differs from its starting slot. Because pieces
	/// only leave slots for their correct cell, this finds a placed piece; a nix resets gridPos, so
	/// that piece stops counting.
	/// </summary>
	private Vector2 getMovedBlockIndex()
	{
		for(int i = 0; i < cols; i++)
		{
			for(int j = 0; j < rows; j++)
			{
				if(jigBlocks[i][j].previousGridPos != jigBlocks[i][j].gridPos)
				{
					if(i != actionIndex.x || j != actionIndex.y)
					{
						return new Vector2(i, j);
					}
				}
			}
		}
		return new Vector2(-1, -1);
	}



	/// <summary>
	/// Darkens edge pixels in place. A non-transparent pixel is divided by 1.2, alpha included, if
	/// any pixel in its 3×3 neighbourhood is fully transparent or if it lies on the texture border.
	/// E.g. (0.6,0.6,0.6,1) becomes (0.5,0.5,0.5,0.83). Faded pixels stay non-transparent, so the
	/// checks for later pixels are unaffected.
	/// </summary>
	public class outLine
	{
		static Color transp = new Color(0, 0, 0, 0);
		static Color fade(Color col)
		{
			return col / 1.2f;
		}

		public static Texture2D makeOutLine(Texture2D text)
		{
			int k = 1;
			for(int i = 0; i < text.width; i++)
			{
				for(int j = 0; j < text.height; j++)
				{
					if(text.GetPixel(i, j) != transp)
					{
						if(i > 0 && j > 0 && i < text.width - 1 && j < text.height - 1)
						{
							bool fine = true;
							for(int a = -k; a < k + 1 && fine; a++)
							{
								for(int b = -k; b < k + 1 && fine; b++)
								{
									if(text.GetPixel(i + a, j + b) == transp)
									{
										text.SetPixel(i, j, fade(text.GetPixel(i, j)));
										fine = false;
									}
								}
							}
						}
						else
						{
							text.SetPixel(i, j, fade(text.GetPixel(i, j)));
						}
					}
				}
			}
			text.Apply();
			return text;
		}
	}
}
