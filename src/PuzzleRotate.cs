/*
 * Runs a rotation puzzle in which an image is cut into square blocks, each scrambled to a random
 * multiple of 90 degrees, and the player turns blocks until every angle is 0. Loading is chained:
 * OnLoadGameAsset requests the layout, UILayoutLoaded finds the widgets and requests the image,
 * and OnLoadTexture stores it and fires the load callback. StartGame fixes the screen origin, and
 * OnStartGame builds the angle, zoom and hover grids plus the highlight and shadow textures.
 * OnUpdateGame then runs each frame: finSeqenceStage selects between play (0), the intro (-4 to
 * -2), the win sequence (1, 2) and the nix shake (-10). Every block is a named widget that
 * DrawTexturePuzzle creates once and repositions afterwards.
 */
using UnityEngine;
using System.Collections.Generic;

public class PuzzleRotate : PuzzleBase {
	/// <summary>
	/// Current angle of each block in degrees, indexed [row][col]; after a finished turn it is 0,
	/// 90, 180 or 270, and the puzzle is solved when every entry is 0.
	/// </summary>
	int[][] angles;

	/// <summary>
	/// While true, the block at actionx, actiony turns from actionStartAngle by actiond over
	/// rotationTime seconds, measured from actionTime.
	/// </summary>
	bool action;
	int actionx;
	int actiony;
	int actiond; // +-90
	
	int actionStartAngle;	
	float actionTime;
	
	/// <summary>
	/// zooms is each block's base scale, starting at idleZoom and driven to 1 in the win sequence;
	/// howers is the extra scale added while hovered, between 0 and howerZoom.
	/// </summary>
	float[][] zooms;
	float[][] howers;
	
	public float idleZoom = 0.95f;
	public float howerZoom = 0.04f;
	public float howerZoomSpeed = 0.4f;
	
	UnityEngine.Texture2D highlight;
	public float highlighMaxIntesity = 0.5f;
	public float rotationTime = 0.3f;
	
	UnityEngine.Texture2D shadow;
		
	public float delayAfterDone = 1.3f;
	public float introFullPictureShowTime = 1.1f;
	public float introDisassembleTime = 0.75f;
	public float shadowOffset   = 0.05f;
	public float shadowIntensity = 7.0f;
	/// <summary>
	/// Stages -4, -3 and -2 run the intro, 0 is play, 1 and 2 run the win sequence, and -10 holds
	/// during the nix shake; input handlers and the nix checks act only at 0.
	/// </summary>
	int finSeqenceStage = 0;
	
	public const string mUILayoutFilePath = "UI/Layouts/Task/PuzzleGames/SwapPuzzle_Layout.txt";
	public const string mUIRootWidgetName = "root uiwidget SwapPuzzle_Layout";
	
	public const string mGameWindowName = "Placement";
	public const string mBgGraphicName = "BgGraphic";	
	public const string mGameMainUIName = "Game Main UI";
	public const string mInstructionUIName = "Instructions Min";
	
	protected UISubPicture mGameWindow = null;
	
	protected UIWidget mGameMainUI = null;
	
	string mImageTextureName = string.Empty;

	/// <summary>
	/// Row and column of the block under the pointer, or -1, -1 when there is none.
	/// </summary>
	Vector2 howered = new Vector2(-1, -1);
	Vector2 prevHowered;
	
	List<UIPictureRotated> mPictureList = new List<UIPictureRotated>();
	
	bool mNixAction = false;
	
	bool mNixEffect = false;
	
	/// <summary>
	/// Seconds the chosen block shakes before its forced turn begins.
	/// </summary>
	float mNixTimeShake = 2.0f;
	
	string nixAttentionTexture;
	
	public int Rows
	{
		get { return rows; }
		set { rows = value; }
	}

	public int Cols
	{
		get { return cols; }
		set { cols = value; }	
	}
	
	void OnMouseClick(UIWidget widget, KeyCode key, Vector2 pos)
	{
		// Clicks are ignored outside play and while a turn runs, so only one block animates and
		// actionStartAngle is always a settled angle.
		if(finSeqenceStage!=0)
			return;
		Vector2 p = getBlockPosition(pos);
		if(p.x!=-1 && !action)
		{
			// Left button turns by -90; for example a block at 0 ends at 270 after the
			// normalization in OnUpdateGame.
			if(key == KeyCode.Mouse0) // intentionally swaped
				actiond = -90;
			else
				actiond = +90;
			actionx = (int)p.x;
			actiony = (int)p.y;
			actionStartAngle = angles[actionx][actiony];
			
			actionTime = Time.time;
			action = true;
			
			OnPlaySound("SFX_puzzle_game_rotate");
		}
	}
		
	void OnMouseMove(UIWidget widget, Vector2 pos, Vector2 delta, bool dragging)
	{
		if(finSeqenceStage != 0)
			return;
		// The sound plays only when the pointer enters a different block; moving off all blocks
		// updates prevHowered silently.
		howered = getBlockUnderMouse(pos);
		
		if(prevHowered != howered)
		{
			prevHowered = howered;
			if(howered.x != -1)
				OnPlaySound("SFX_puzzle_game_mouseover");
		}
	}
	
	void OnHover(UIWidget widget, bool isOverWidget)
	{
		// Leaving the widget clears the hover so that block's extra zoom decays in OnUpdateGame.
		if (!isOverWidget)
		{
			howered = new Vector2(-1, -1);
		}
	}
		
	public override void OnSetupConfiguration(PuzzleGameConfiguration config)
	{
		if (null == config)
		{
			return;
		}
		
		// Tags are matched case-insensitively, unknown tags are skipped, and a repeated tag
		// overwrites the earlier value.
		foreach (TreeNode child in config.mConfigNode.children)
		{
			if (child.tag.ToLower() == "ImageTextureName".ToLower())
			{
				mImageTextureName = child.value.ToString();
			}
			else if (child.tag.ToLower() == "Rows".ToLower())
			{
				Rows = child.AsInt();
			}
			else if (child.tag.ToLower() == "Cols".ToLower())
			{
				Cols = child.AsInt();
			}
			else if(child.tag.ToLower() == "FullPictureShowTime".ToLower())
			{
				this.introFullPictureShowTime = child.AsFloat();
			}
		}
	}
	
	
	
	public override void StartGame()
	{
		// Block rectangles are screen coordinates offset by basex and basey, so these must be set
		// from the game window before any drawing.
		basex = (int)this.mGameWindow.region.calculatedLeft;
		basey = (int)this.mGameWindow.region.calculatedTop;
		
		StartGame(mGameWindow);
		
		if (null != mGameMainUI)
		{
			mGameMainUI.visible = true;
		}
	}
	
	public override void OnStartGame()
	{	
		prevHowered = new Vector2(-1, -1);

		// Begin with the intro sequence rather than play.
		finSeqenceStage = -4;
		
		
		// Rotation needs a square grid, so rows is forced to equal cols.
		if (cols != rows)
		{
			Debug.LogError("PuzzleMicroGame: Rows isn't equ Cols for Rotate mode.");
			rows = cols;
		}
		// For example, a 1000x800 texture with 4 columns gives width 250 and height 200; both
		// become 200, so the grid laid out here spans 800x800.
		width = texture.width / cols;
		height = texture.height / rows;
		// quadratic blocks orientation
		if (width > height)
			width = height;
		else if (height > width)
			height = width;
		
		base.Start();
				
		angles = new int[rows][];
		for(int i = 0;i<rows;i++)
			angles[i] = new int[cols];
		
		int totalAngle;
		// Re-roll the whole grid until at least one block is off 0, so the puzzle never starts
		// solved.
		do
		{
			totalAngle = 0;
			for(int i = 0;i<rows;i++)
			            for(int j = 0;j<cols;j++)
				{
					angles[i][j] = Random.Range(0,4)*90;
					totalAngle+=angles[i][j];
				}
		}
		while(totalAngle == 0);
		
		howers = new float[rows][];
		for(int i = 0;i<rows;i++)
			howers[i] = new float[cols];
		
		for(int i = 0;i<rows;i++)
			for(int j = 0;j<cols;j++)
			howers[i][j] = 0;
		
		zooms = new float[rows][];
		for(int i = 0;i<rows;i++)
			zooms[i] = new float[cols];
		
		for(int i = 0;i<rows;i++)
			for(int j = 0;j<cols;j++)
				zooms[i][j] = idleZoom;
		
		// Alpha peaks at highlighMaxIntesity in the centre and falls to 0 at the edges, following
		// the product of two half sine waves.
		highlight = new UnityEngine.Texture2D(width, height, TextureFormat.ARGB32, false);
		for(int i = 0;i<this.width;i++)
			for(int j = 0;j<this.height;j++)
				highlight.SetPixel(i, j, new Color(1,1,1, highlighMaxIntesity*Mathf.Sin(Mathf.PI*i/width)*Mathf.Sin(Mathf.PI*j/height)));
		highlight.Apply();
		
		shadow = new UnityEngine.Texture2D(width, height, TextureFormat.ARGB32, false);
		for(int i = 0;i<this.width;i++)
			for(int j = 0;j<this.height;j++)
			{
				// Multiplying by shadowIntensity and clamping gives an opaque interior with a soft
				// rim; with 7, alpha reaches 1 once the sine is at least 1/7, about 4.6% in from
				// each edge.
				float col = Mathf.Clamp01(Mathf.Sin(Mathf.PI*i/width)*shadowIntensity) *
							Mathf.Clamp01(Mathf.Sin(Mathf.PI*j/height)*shadowIntensity);
				shadow.SetPixel(i, j, new Color(0, 0, 0, col));
			}
		shadow.Apply();	
	}
	
	protected void DrawHoweredTextures(int i, int j)
	{
		// Scales the block about its cell centre; for example width 100 and zoom 0.95 shift x
		// right by 2.5 and draw it 95 wide.
		float zoom = zooms[i][j]+howers[i][j];
		Rect myRect = new Rect(	basex + j*width - width*0.5f*(zoom-1.0f),
								basey + i*height - height*0.5f*(zoom-1.0f),
								width*zoom, height*zoom);
		DrawIJInRect(myRect, i, j, angles[i][j]);
	}
	
	protected void DrawIJInRect(Rect myRect, int i, int j, float angle)
	{
		this.DrawWithShadow(myRect, this.blocks[i][j], angle, "block_"+i+"_"+j, "shadow_"+i+"_"+j);
	}
	
	private void DrawWithShadow(Rect myRect, UnityEngine.Texture2D tex, float angle, string name, string shadowName)
	{
		// The shadow reaches 0.5*shadowOffset past the left and top edges and 1.0*shadowOffset
		// past the right and bottom; with width 100 and offset 0.05 it starts 2.5 left and is
		// 107.5 wide. The block is drawn second, so it takes the front of layerStack.
		Rect shr = new Rect(myRect);
		shr.x -= myRect.width*shadowOffset*0.5f;
		shr.y -= myRect.height*shadowOffset*0.5f;
		shr.width += myRect.width*shadowOffset*1.5f;
		shr.height += myRect.height*shadowOffset*1.5f;
		UIPictureRotated shadowPicture = this.DrawTexturePuzzle(shr, shadow, shadowName, angle);
		shadowPicture.alpha = 0.4f;
		
		this.DrawTexturePuzzle(myRect, tex, name, angle);
	}
	
	
	

	public override void OnDestroyGame ()
	{
		// Both textures are created in OnStartGame and are released here.
		base.OnDestroyGame();
		Object.Destroy(highlight);
		Object.Destroy(shadow);
	}
	
	public override void OnUpdateGame ()
	{
		// Nothing runs until the texture has loaded and OnStartGame has built the grids.
		if (texture == null || angles == null)
			return;

		if (finSeqenceStage != 0)
		{
			this.DrawWinIntroSequence();
			return;
		}
	
		if (action)
		{
			// Mathf.Lerp clamps allp to 0..1, so a nix turn whose actionTime lies in the future
			// holds its start angle until the shake time has passed.
			float allp = (Time.time-actionTime)/rotationTime;
			float angle = Mathf.Lerp(actionStartAngle, (actionStartAngle+actiond), allp);
			if(allp>1)
			{
				angle = actionStartAngle+actiond;
				action = false;				
			}			
			// Wraps into 0..359; for example 270+90 gives 0 and 0-90 gives 270.
			angles[actionx][actiony] = (360+(int)angle)%360;
			DrawHoweredTextures(actionx, actiony);
		}
		else
		{
			// A pending nix is taken only between turns, and that frame skips hover drawing and
			// the win check.
			if(mNixAction)
			{
				mNixAction = false;
				
				PerformNixAction();
				return;
			}
			else
			{
				// Called on every idle frame but does nothing unless a nix effect is active,
				// ending the shake after the forced turn completes.
				DisableNixEffect();
			}
		}

		for(int i = 0;i<rows;i++)
			for(int j = 0;j<cols;j++)
			{
				// Hover scale moves by howerZoomSpeed per second; at 0.4 it reaches 0.04 in 0.1 s.
				// Blocks are redrawn only when their value changed.
				float h = howers[i][j];
				float fn;
				if(howered.x==i && howered.y==j)
				{
				    fn = Mathf.Min(howerZoom, h+howerZoomSpeed*Time.deltaTime);
				}
				else
				{
					fn = Mathf.Max(0,h-howerZoomSpeed*Time.deltaTime);
				}
				if (fn!=h)
				{
					howers[i][j] = fn;
					DrawHoweredTextures(i,j);
				}
			}
		// A single widget named highlight is moved onto the hovered block and, being drawn last,
		// goes to the front of layerStack.
		if(howered.x!=-1 && howered.y!=-1)
		{
				int i = (int)howered.x;
				int j = (int)howered.y;
				float zoom = zooms[i][j]+howers[i][j];
				Rect myRect = new Rect(	basex + j*width - width*0.5f*(zoom-1.0f),
										basey + i*height - height*0.5f*(zoom-1.0f),
										width*zoom, height*zoom);
				this.DrawTexturePuzzle(myRect, highlight, "highlight", angles[i][j]);
		}
		else
		{
			UIPictureRotated highTex;
			if(textures.TryGetValue("highlight", out highTex))
				highTex.visible = false;
		}
		
		// Assume solved, then fall back to play if any block is off 0; resetting delayFinDone on
		// every play frame makes the win timers count from the solving frame.
		delayFinDone = 0;
		finSeqenceStage = 1;
		
		for(int i = 0; i<rows; i++)
			for(int j = 0; j<cols; j++)
				if(angles[i][j] != 0)
					finSeqenceStage = 0;
		
		this.NixLogic();
	}
	
	float delayFinDone = 0.0f;
	private void DrawWinIntroSequence()
	{
		switch (finSeqenceStage)
		{
		case -10:
			// Leaves the shake within a frame of actionTime; the pending turn then runs through
			// the normal action path.
			if(Time.time >actionTime - Time.deltaTime)
				{
					USMicroNixEffectScript uScr = this.textures[this.nixAttentionTexture].
						GetScript<USMicroNixEffectScript>();
					uScr.StopShaking();
				finSeqenceStage = 0;
				this.OnPlaySound("SFX_micro_game_rotate_puzzle_nix_turn_piece");
				}
			break;
		case -4:
			delayFinDone = 0.0f;
			// Shows the whole picture once, then waits in stage -3.
			this.DrawWithShadow(new Rect(basex, basey, texture.width, texture.height), texture, 0.0f, "intro", "inShadow");
			finSeqenceStage = -3;
			break;
		case -3:
			delayFinDone += Time.deltaTime;
			// After the show time the picture is replaced by unrotated full-size blocks, and the
			// stage moves to -2.
			if(delayFinDone>introFullPictureShowTime)
			{
				this.ClearImages();
				for(int i = 0; i<rows; i++)
					for(int j = 0; j<cols; j++)
					{
						Rect myRect = new Rect(basex + j*width, basey + i*height, width, height);
						DrawIJInRect(myRect, i, j, 0);
					}
				finSeqenceStage ++;
				delayFinDone =0.0f;
				SoundManager.Instance.Play("SFX_puzzle_game_rotate_all");
			}
			break;
		case -2:
			delayFinDone += Time.deltaTime;
			if(delayFinDone>introDisassembleTime)
			{
				finSeqenceStage = 0;
				SoundManager.Instance.Stop("SFX_puzzle_game_rotate");
			}
			
			for(int i = 0; i<rows; i++)
				for(int j = 0; j<cols; j++)
				{
					// Over introDisassembleTime each block shrinks from 1 to its zoom and turns
					// from -360 to its scrambled angle; halfway, a block at 90 is drawn at -135.
					float z = Mathf.Lerp(1, zooms[i][j], delayFinDone/introDisassembleTime);
					Rect myRect = new Rect(	basex + j*width - width*0.5f*(z-1.0f),
											basey + i*height - height*0.5f*(z-1.0f),
											width*z, height*z);
					float fangle = Mathf.Lerp(-360, angles[i][j], delayFinDone/introDisassembleTime);
					DrawIJInRect(myRect, i, j, fangle);
				}
			break;
		case 1:
			// delayFinDone counts from the solving frame, so showDone waits delayAfterDone seconds
			// after the last block settles.
			delayFinDone += Time.deltaTime;
			
			if(delayFinDone>delayAfterDone)
				showDone = true;
			
			for(int i = 0; i<rows; i++)
				for(int j = 0; j<cols; j++)
				{
					this.howers[i][j] = Mathf.Max(0, this.howers[i][j] - howerZoomSpeed*Time.deltaTime);
					// Each zoom steps toward 1 and snaps to it once within one step, so the exact
					// equality test below can succeed.
					if(zooms[i][j]>1)
						zooms[i][j] -= howerZoomSpeed*Time.deltaTime;
					if(zooms[i][j]<1)
						zooms[i][j] += howerZoomSpeed*Time.deltaTime;
					if(Mathf.Abs(zooms[i][j]-1.0f) < howerZoomSpeed*Time.deltaTime)
						zooms[i][j] = 1.0f; 
					DrawHoweredTextures(i, j);
				}
			bool zoomsCheck = true;
			for(int i = 0; i<rows; i++)
				for(int j = 0; j<cols; j++)
				{
					zoomsCheck = zoomsCheck && zooms[i][j] == 1 && this.howers[i][j] == 0;
				}
			// When every block is at full size with no hover, the blocks are swapped for the whole
			// picture and stage 2 only counts toward showDone.
			if(zoomsCheck)
			{
				this.ClearImages();
				this.DrawWithShadow(new Rect(basex, basey, texture.width, texture.height), texture, 0.0f, "intro", "inShadow");
				finSeqenceStage = 2;
			}
			break;
		case 2:
			if(!showDone)
			{
				delayFinDone += Time.deltaTime;
				if(delayFinDone>delayAfterDone)
					showDone = true;
			}
			break;
		}
	}
	
	
	
	public override void OnGUIGame ()
	{
		//not used			
	}
	
	/// <summary>
	/// Widgets are cached by name in textures and created once with the nix effect script and input
	/// listeners; later calls only show, place and rotate them. The rectangle is made relative to
	/// the parent widget.
	/// </summary>
	public override UIPictureRotated DrawTexturePuzzle (Rect rc, Texture2D tex, string name, float angle)
	{
		if (null == layerStack)
		{
			layerStack = new List<UIWidget>();
		}	
				
		if (null == parentWidget)
		{
			UIWidget rootWidget = UIManager.Instance.root.FindWidget(mUIRootWidgetName, true);
			if(rootWidget != null)
			{
				parentWidget = rootWidget.FindWidget(mGameWindowName);
			}
			Debug.LogError("Should setup parent widget earlier");
		}
		
		UIPictureRotated pic = null;
		if(!this.textures.TryGetValue(name, out pic))
		{
			pic = parentWidget.AddWidget<UIPictureRotated>(name);
			pic.texture = tex;
			this.textures.Add(name, pic);
			
			pic.AddScript<USMicroNixEffectScript>();
			
			mPictureList.Add(pic);
			USEventListener listener = pic.AddScript<USEventListener>();
			listener.onMouseClick = OnMouseClick;
			listener.onMouseMove = OnMouseMove;
			listener.onHover = OnHover;
		}
		pic.visible = true;
		Rect parentRect = parentWidget.region.rect;
		pic.region.SetRect(rc.xMin-parentRect.xMin, rc.yMin-parentRect.yMin, rc.width, rc.height);
		
		pic.rotation = angle;
		// Moves this widget to the front and renumbers the stack -1, -2 and so on, so the latest
		// drawn gets -1 and each earlier one is one lower.
		layerStack.Remove(pic);
		layerStack.Insert(0, pic);
		int insersLayer = -1;
		foreach(UIWidget tempPic in layerStack)
		{
			if(tempPic != null)
				tempPic.layer = insersLayer--;
		}
		
		return pic;
	}
	
	public override void OnLoadGameAsset(PuzzleGame.OnLoadGameAssetDelegate loadAssetCallback)
	{	
		base.OnLoadGameAsset(loadAssetCallback);
		
		// The layout loads first; UILayoutLoaded then requests the image, and OnLoadTexture fires
		// the load callback.
		DownloadManager.LoadAsset(mUILayoutFilePath, UILayoutLoaded, typeof(TreeNode));
	}
	
	
	/// <summary>
	/// Raises the get game UI layout widget event.
	/// </summary>
	/// <returns>
	/// The get game UI layout widget.
	/// </returns>
	public override UIWidget OnGetRootUILayoutWidget()
	{
		return mRootUILayoutWidget;
	}
	
	public override UIWidget OnGetInstructionUIWidget()
	{
		return mInstructionUI;
	}
	
	private void VerifyWidget(UIWidget widget, string name)
	{
		if (null == widget)
		{
			Debugger.LogError(string.Format("PuzzleGame: {0} not found", name));
		}
	}
		
	public void UILayoutLoaded(string path, object treeNode, object windowType)
	{
		// Builds the widgets from the layout, looks up the named ones and logs any that are
		// missing; the main UI stays hidden until StartGame shows it.
		UIManager.Instance.SerializeFrom(treeNode as TreeNode);
		
		mRootUILayoutWidget = UIManager.Instance.root.FindWidget(mUIRootWidgetName, true);
		
		VerifyWidget(mRootUILayoutWidget, mUIRootWidgetName);
		
		mGameWindow = mRootUILayoutWidget.FindWidget(mGameWindowName) as UISubPicture;
		
		VerifyWidget(mGameWindow, mGameWindowName);
		
		mGameMainUI = mRootUILayoutWidget.FindWidget(mGameMainUIName);
		
		VerifyWidget(mGameMainUI, mGameMainUIName);
		
		mInstructionUI = mRootUILayoutWidget.FindWidget(mInstructionUIName);
		VerifyWidget(mInstructionUI, mInstructionUIName);
		
		AdjustToCenter();
		
		if (null != mGameMainUI)
		{
			mGameMainUI.visible = false;
		}
		
		if (null != mInstructionUI)
		{
			mInstructionUI.visible = false;
		}
		
		UIWidget bgWidget = mRootUILayoutWidget.FindWidget(mBgGraphicName);
		
		if (null != bgWidget)
		{
			
			// Gives the background a fixed layer of -50 instead of one from the -1, -2 sequence
			// used for the blocks.
			bgWidget.layer = -50;
		}
		
		DownloadManager.LoadAsset(mImageTextureName, OnLoadTexture, typeof(Texture2D));
	}
	
	private void OnLoadTexture (string path, object gameObjectLoaded, object param)
	{
		if (null == gameObjectLoaded)
		{
			Debugger.LogError("PuzzleRotate.OnLoadAsset: Failed to load " + path);
			return;
		}
		
		// The path is recorded before the type check, so it is kept even if the asset is not a
		// texture.
		mPaths.Add(path);
		
		texture = gameObjectLoaded as Texture2D;
		if (null == texture)
		{
			Debug.LogError("PuzzleRotate: Failed to load the pattern texture.");
			return;
		}
		
		// The callback fires only for a usable texture, which OnStartGame depends on.
		if (null != mOnLoadGameAssetCallback)
		{
			mOnLoadGameAssetCallback();
		}
	}
	
	protected override void OnNixAction()
	{
		// The nix runs later, on the first OnUpdateGame frame with no turn in progress.
		mNixAction = true;
	}
	
	private void PerformNixAction()
	{
		// Prefers a block already at 0, so the forced turn puts a correct block out of place; if
		// there is none, any cell is chosen.
		List<GSFPoint> allNoAngle = new List<GSFPoint>();
		for(int i = 0; i<rows; i++)
			for(int j = 0; j<cols; j++)
			{
				if(angles[i][j] == 0)
				{
					GSFPoint p = new GSFPoint();
					p.x = i;
					p.y = j;
					allNoAngle.Add(p);
				}
			}
		
		int x, y;
		if(allNoAngle.Count!= 0)
		{
			int selected = Random.Range(0, allNoAngle.Count);
			x = allNoAngle[selected].x;
			y = allNoAngle[selected].y;
		}
		else
		{
			y = Random.Range(0, cols);
			x = Random.Range(0, rows);
		}
		
		// The integer form of Random.Range excludes the upper bound, giving a turn of 90, 180 or
		// 270.
		actiond = Random.Range(1, 4)*90;
		actionx = x;
		actiony = y;  
		actionStartAngle = angles[x][y];  
		                      // Setting actionTime in the future delays the turn by mNixTimeShake
		                      // seconds while the block shakes.
		                      actionTime = Time.time + mNixTimeShake; 
		action = true;
		
		mNixEffect = true;
		
		// Matches the block_i_j names from DrawIJInRect, so this finds the chosen block's widget.
		nixAttentionTexture = "block_"+x+"_"+y;
		USMicroNixEffectScript uScr = this.textures[nixAttentionTexture].
									GetScript<USMicroNixEffectScript>();
		uScr.Start();
		uScr.StartShaking();
		
		this.finSeqenceStage = -10;
	}
	
	protected override bool isReadyForNix()
	{
		// True only in play, while no nix has been called, and while some block sits at 0 for the
		// nix to turn.
		if(finSeqenceStage != 0)
			return false;
		
		for(int i = 0; i<this.rows && !mNixCalled; i++)
			for(int j = 0; j<this.cols && !mNixCalled; j++)
			{
				if(this.angles[i][j] == 0)
				    return true;
			}
		return false;
	}
	protected override bool isDisableNix()
	{
		return (finSeqenceStage != 0);
	}
	private void DisableNixEffect()
	{
		if(!mNixEffect)
			return;
		
		mNixEffect = false;
		
		foreach (UIPictureRotated pic in mPictureList)
		{
			USMicroNixEffectScript uScr = pic.GetScript<USMicroNixEffectScript>();
			if (null != uScr)
			{
				uScr.StopShaking();
				uScr.Stop();
			}
		}
	}
}
