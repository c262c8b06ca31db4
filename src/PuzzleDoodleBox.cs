/*
 * Runs a memorise-and-repaint puzzle: a source picture becomes a grid of bordered square cells,
 * one per pixel, plus a palette of its distinct colours. OnStartGame must run first, because the
 * update and GUI methods return early while fields is null. OnUpdateGame counts down
 * MemorizingTime and then blanks random cells once. After that, a mouse press paints the clicked
 * cell with currentColor or picks a swatch, and showDone is set when every cell matches its source
 * pixel again. OnGUIGame draws the grid and palette from basex/basey, the same origin the hit
 * tests invert.
 */
using UnityEngine;
using System.Collections;

public class PuzzleDoodleBox : PuzzleBase {
	public int BlockSize;
	/// <summary>
	/// Indexed [row][column], with row 0 at the top of the screen; each entry is a BlockSize-square
	/// texture for one source pixel.
	/// </summary>
	private Texture2D[][] fields;
	private Texture2D[] colors;
	private Color currentColor;
	public float MemorizingTime = 2.0f;
	/// <summary>
	/// Clamped to 0.1..1 in OnStartGame; scales how many cells are blanked when memorising ends.
	/// </summary>
	public float Difficulty = 0.5f;
	public Color BorderColor = Color.black;
	private string mImageTextureName = string.Empty;
	
	public PuzzleDoodleBox()
	{
		
	}

	#region PuzzleBase implementation
	
	/// <summary>
	/// Tags are matched case-insensitively; if the tag appears more than once the last one wins,
	/// and a null config keeps the empty default.
	/// </summary>
	public override void OnSetupConfiguration (PuzzleGameConfiguration config)
	{
		if(config == null)
		{
			return;
		}
		foreach(TreeNode node in config.mConfigNode.children)
		{
			if(node.tag.ToLower() == "ImageTextureName".ToLower())
			{
				mImageTextureName = node.value.ToString();
			}
		}
	}

	public override void OnDestroyGame ()
	{
		
	}

	public override void StartGame ()
	{
		StartInGameWindow();
	}

	public override void OnStartGame ()
	{
		
		if(texture != null)
		{
			if(BlockSize < 10)
				BlockSize = 10;
			
			fields = new Texture2D[texture.height][];
			for(int i = 0; i < texture.height; i++)
			{
				fields[i] = new Texture2D[texture.width];
				for(int j = 0; j < texture.width; j++)
				{
					fields[i][j] = new Texture2D(BlockSize, BlockSize, texture.format, false);
				}
			}
			
			ArrayList colorList = new ArrayList();
			
			for(int i = 0; i < texture.height; i++)
			{
				for(int j = 0; j < texture.width; j++)
				{
					// GetPixel counts rows from the bottom, so grid row i reads source row
					// height-1-i; for a 4-pixel-high picture, grid row 0 reads source row 3.
					Color col = texture.GetPixel(j, texture.height-1 - i);
					PaintField(i,j,col);
					// Contains compares boxed colours by value, so each distinct colour is listed
					// once, in the order first met.
					if(!colorList.Contains(col))
					{
						colorList.Add(col);
					}
				}
			}
			
			colors = new Texture2D[colorList.Count];
			for(int c = 0; c < colorList.Count; c++)
			{
				colors[c] = new Texture2D(BlockSize/2, BlockSize/2, texture.format, false);
				for(int i = 0; i < colors[c].height; i++)
				{
					for(int j = 0; j < colors[c].width; j++)
					{
						colors[c].SetPixel(i, j, (Color)colorList[c]);
						colors[c].Apply();
					}
				}
			}
			
			if(colorList.Count > 0)
			{
				currentColor = (Color)colorList[0];
			}
			else
			{
				currentColor = Color.white;
			}
			
			if(Difficulty < 0.1f)
			{
				Difficulty = 0.1f;
			}
			if(Difficulty > 1.0f)
			{
				Difficulty = 1.0f;
			}
			
			
		}
		else
		{
			Debug.LogError("PuzzleDoodleBox: Texture is missing!");
		}
		
	}
	
	#endregion

	
	/// <summary>
	/// Fills the cell with col, draws a BorderColor edge along row 0, column 0 and the edges given
	/// by height and width, then uploads with Apply.
	/// </summary>
	private void PaintField(int i, int j, Color col)
	{
		for(int h = 0; h < fields[i][j].height; h++)
		{
			for(int w = 0; w < fields[i][j].width; w++)
			{
				fields[i][j].SetPixel(h, w, col);
			}
		}
		for(int w = 0; w < fields[i][j].width; w++)
		{
			fields[i][j].SetPixel(0, w, BorderColor);
			fields[i][j].SetPixel(height-1, w, BorderColor);
		}
		for(int h = 0; h < fields[i][j].height; h++)
		{
			fields[i][j].SetPixel(h,0,BorderColor);
			fields[i][j].SetPixel(h,width-1,BorderColor);
		}
		fields[i][j].Apply();
	}
	
	/// <summary>
	/// Returns (row, column) in (x, y), or (-1,-1) when there is no press or it falls outside the
	/// grid. Cells step by BlockSize-1, so with BlockSize 10 and basex 100, mouse x 145 gives
	/// column 45/9 = 5. Screen.height flips y because mouse positions count from the bottom and GUI
	/// rects from the top.
	/// </summary>
	private Vector2 getBlockForPosition() {
		if(Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1)) {
			int i;
			int j = (int)((Input.mousePosition.x - basex)/(BlockSize-1));
			i = (int)((Screen.height - Input.mousePosition.y - basey)/(BlockSize-1));
			if(i >= 0 && i < texture.height && j >= 0 && j < texture.width) {
				return new Vector2(i,j);
			}
		}
		return new Vector2(-1,-1);
	}
	
	private void setColorForPosition() {
        if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1))
        {
			int pos_x = (int)(Input.mousePosition.x - basex);
			int pos_y = (int)(Screen.height - Input.mousePosition.y - basey);
			for(int i = 0; i < colors.Length; i++) {
				// Swatch i spans x from i*BlockSize to half a block further, in the row one block
				// below the grid, as OnGUIGame draws it.
				if(i * BlockSize <= pos_x && pos_x < i*BlockSize+BlockSize/2)
				{
					if((texture.height+1) * BlockSize <= pos_y && pos_y <= (texture.height+1) * BlockSize + BlockSize/2)
					{
						currentColor = getColorFromTexture(colors[i]);
					}
				}
			}
		}
		
	}
	
	/// <summary>
	/// Pixel (1,1) lies just inside the border that PaintField puts on row 0 and column 0, so it
	/// gives the fill colour; textures 1 pixel or less on a side give white.
	/// </summary>
	private Color getColorFromTexture(Texture2D tex)
	{
		if(tex.width > 1 && tex.height > 1)
		{
			return tex.GetPixel(1,1);
		}
		return Color.white;
	}
	
	
	
	public override void OnUpdateGame ()
	{
		// Nothing to play, nor to memorize, before the game has started (OnStartGame).
		if(fields == null)
		{
			return;
		}
		if(MemorizingTime > 0)
		{
			MemorizingTime -= Time.deltaTime;
			if(MemorizingTime < 0)
			{
				// Runs only on the frame the countdown crosses zero; afterwards MemorizingTime
				// stays negative and the else branch runs.
				for(int i = 0; i < texture.height; i++)
				{
					for(int j = 0; j < texture.width; j++)
					{
						// At Difficulty 0.5 a draw above 0.4 is needed, so about 60% of cells go
						// white; at 0.2 or less none do.
						if(UnityEngine.Random.Range(0f,1.0f) * Difficulty > 0.2f)
						{
							PaintField(i,j,Color.white);
						}
					}
				}
			}
		}
		else
		{
			Vector2 v = getBlockForPosition();
			
			if(v.x != -1) {
				PaintField((int)v.x,(int)v.y,currentColor);
			}
			setColorForPosition();
            // Reset each frame and cleared at the first mismatching cell; break leaves only the
            // inner loop.
            showDone = true;
			for(int i = 0; i < texture.height; i++)
			{
				for(int j = 0; j < texture.width; j++)
				{
					if(getColorFromTexture(fields[i][j]) != texture.GetPixel(j, texture.height-1-i))
					{
						showDone = false;
						break;
					}
				}
			}
		}
	}
	
	
	
	
	
	public override void OnGUIGame ()
	{
		if(fields == null)
		{
			return;
		}
		drawGUILayout();
		
		for(int i = 0; i < texture.height; i++)
		{
			for(int j = 0; j < texture.width; j++)
			{
				// Neighbouring cells overlap by one pixel, so their borders share a line.
				Rect rc = new Rect(
					basex + j * (BlockSize-1), 
					basey + i * (BlockSize-1), 
					BlockSize,
					BlockSize);
				GUI.DrawTexture(rc, fields[i][j]);
			}
		}
		
		for(int c = 0; c < colors.Length; c++)
		{
			Rect rc2 = new Rect(
					basex + c * BlockSize, 
					basey + (texture.height+1) * BlockSize, 
					BlockSize/2,
					BlockSize/2);
			GUI.DrawTexture(rc2, colors[c]);
		}
		
	}

    public override UIPictureRotated DrawTexturePuzzle(Rect rc, Texture2D tex, string name, float angle)
    {
       return null;
	}

    public override void OnLoadGameAsset(PuzzleGame.OnLoadGameAssetDelegate loadAssetCallback)
    {
        base.OnLoadGameAsset(loadAssetCallback);
        LoadPictureLayout(mImageTextureName);
    }

    public override UIWidget OnGetInstructionUIWidget()
    {
        return mInstructionUI;
    }

    public override UIWidget OnGetRootUILayoutWidget()
    {
        return mRootUILayoutWidget;
    }
}
