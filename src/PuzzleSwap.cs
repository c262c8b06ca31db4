/*
 * Runs a swap puzzle: each block of the image is drawn in a shuffled grid cell, and the player
 * picks two blocks to exchange their cells until every block is in its own cell. OnStartGame
 * builds the random placement, OnUpdateGame handles selection, times the swap and recomputes
 * showDone, and OnGUIGame draws everything with immediate-mode GUI from the same shared state.
 */
using UnityEngine;

public class PuzzleSwap : PuzzleBase {
	/// <summary>
	/// Cell (row in x, column in y) where block [i][j] is drawn; solved when every entry equals its
	/// own indices.
	/// </summary>
	Vector2[][] position;
	
	bool action;
	Vector2 actionPos1;
	Vector2 actionPos2;
	float actionTime;
	
	/// <summary>
	/// Screen start points of the two swapping blocks, and the swap progress gained per second.
	/// </summary>
	float actionx1, actiony1, actionx2, actiony2, actionSpeed = 2f;
	
	string mImageTextureName = string.Empty;
	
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
	
	public override void OnSetupConfiguration(PuzzleGameConfiguration config)
	{
		if (null == config)
		{
			return;
		}
		
		foreach (TreeNode child in config.mConfigNode.children)
		{
			if (child.tag.ToLower() == "ImageTextureName".ToLower())
			{
				mImageTextureName = child.value.ToString();
			}
		}
	}
	
	public override void OnDestroyGame ()
	{

	}
	
	public override void StartGame()
	{	
		StartInGameWindow();
	}
	
	public override void OnStartGame()
	{
		width = this.texture.width / cols;
		height = this.texture.height / rows;
		base.Start();
		
		position = new Vector2[rows][];
		for (int i = 0;i<rows;i++)
		{
			position[i] = new Vector2[cols];
		
			for (int j = 0;j<cols;j++)
			position[i][j] = new Vector2(-1, -1);
		}
		
		for (int i = 0;i<rows;i++)
			for (int j = 0;j<cols;j++)
			{
				// Draws random cells until no other block holds the cell; entries pre-filled with
				// -1, -1 never collide, so the result is a permutation of all cells.
				do
				{
				int ran1, ran2;
				ran1 = Random.Range(0,rows);
				ran2 = Random.Range(0,cols);
				position[i][j] = new Vector2(ran1, ran2);
				}
				while(isBadPosition(position[i][j],i,j));
			}
		
		actionPos1 = resetV2();
	}
	
	/// <summary>
	/// True when a block other than [r][c] already occupies pos.
	/// </summary>
	private bool isBadPosition(Vector2 pos, int r, int c)
	{
		for (int i = 0;i<rows;i++)
			for (int j = 0;j<cols;j++)
			{
				if(i!=r || j!=c)
				if(position[i][j].x == pos.x && position[i][j].y == pos.y)
					return true;
			}
		return false;
	}
	private Vector2 resetV2()
	{
		return new Vector2(-1, -1);
	}
	
	public override void OnUpdateGame ()
	{
		// Nothing to play before the game has started (OnStartGame).
		if (position == null)
			return;
		if (this.action)
		{
		// actionTime runs from 0 past 1, and then the two blocks exchange cells and the selection
		// clears.
		if(actionTime<=1)
			actionTime += Time.deltaTime*actionSpeed;
		else
		{
		 	Vector2 temp = position[(int)actionPos1.x][(int)actionPos1.y];
			position[(int)actionPos1.x][(int)actionPos1.y] = position[(int)actionPos2.x][(int)actionPos2.y];
			position[(int)actionPos2.x][(int)actionPos2.y] = temp;
				action = false;
				actionPos1 = resetV2();
			}
		}
		else
		{
			Vector2 p = getBlockPosition(	);
			// Maps the cell under the pointer to the block drawn there; the first pick selects it,
			// picking it again deselects it, and any other block starts a swap.
			p = getIndexForPosition(p);
			
			if(p.x!=-1)
			{
				if(actionPos1.x == -1)
				{
					actionPos1 = p;
					actionPos2 = resetV2();
				}
				else if(actionPos1 == p)
					actionPos1 = resetV2();
				else
				{
					actionPos2 = p;
					
					actionx1 = (basex + position[(int)actionPos1.x][(int)actionPos1.y].y*width);
					actiony1 = (basey + position[(int)actionPos1.x][(int)actionPos1.y].x*height);
					actionx2 = (basex + position[(int)actionPos2.x][(int)actionPos2.y].y*width);
					actiony2 = (basey + position[(int)actionPos2.x][(int)actionPos2.y].x*height);
					// Keeps pixel speed at four block widths per second; for width 100, a
					// horizontal neighbour 100 away swaps in 0.25 s and one two cells away in 0.5
					// s.
					actionSpeed = 4*width/Mathf.Sqrt((actionx1-actionx2)*(actionx1-actionx2)+(actiony1-actiony2)*(actiony1-actiony2));
					actionTime = 0;
					action = true;
				}
			}
		}
		// Recomputed every frame, true only when each block sits in its own cell.
		showDone = true;
		for (int i = 0;i<rows;i++)
			for (int j = 0;j<cols;j++)
			{
				if (position[i][j] != new Vector2(i, j))
					showDone = false;
					
			}
	}
	
	/// <summary>
	/// Inverse of position; returns -1, -1 when no block is at pos.
	/// </summary>
	private Vector2 getIndexForPosition(Vector2 pos)
	{
		for (int i = 0;i<rows;i++)
			for (int j = 0;j<cols;j++)
				if(position[i][j] == pos)
					return new Vector2(i,j);
		return new Vector2(-1,-1);
	}
	
	public override void OnGUIGame ()
	{
	UnityEngine.Rect tempR;
	float delta = 0.05f;
	if (position == null)
		return;
	
		drawGUILayout();
		
	// Draws the still blocks first, so the selected or moving blocks drawn later appear over them.
	for (int i = 0;i<rows;i++)
			for (int j = 0;j<cols;j++)
				if(actionPos1 != new Vector2(i, j) && (!action || (actionPos2 != new Vector2(i, j))))
				{
					tempR = new Rect(basex + position[i][j].y*width, basey + position[i][j].x*height, width, height);
					UnityEngine.GUI.DrawTexture(tempR, blocks[i][j]);
					
				}
	// The selected block is drawn enlarged by delta on each side, 5% of its size.
	if(!action && actionPos1.x != -1)
	{
			int i = (int)actionPos1.x;
				int j = (int)actionPos1.y;
				float bx = basex + position[i][j].y*width;
				float by = basey + position[i][j].x*height;
					tempR = new Rect(bx-width*delta, by - height*delta, width + width*delta*2, height + height*delta*2);
					UnityEngine.GUI.DrawTexture(tempR, blocks[i][j]);
	}
	
	if(action)
	{
			int i = (int)actionPos2.x;
				int j = (int)actionPos2.y;
	
		// The second block moves to the first block's cell at normal size while the first,
		// enlarged, moves the other way; Mathf.Lerp clamps the overshoot past 1.
		tempR = new Rect(Mathf.Lerp(actionx2, actionx1, actionTime), Mathf.Lerp(actiony2, actiony1, actionTime), width, height);
		UnityEngine.GUI.DrawTexture(tempR, blocks[i][j]);
		
				i = (int)actionPos1.x;
				j = (int)actionPos1.y;
					tempR = new Rect(Mathf.Lerp(actionx1, actionx2, actionTime) - width*delta, Mathf.Lerp(actiony1, actiony2, actionTime) - height*delta, width+ width*delta*2, height+ height*delta*2);
					UnityEngine.GUI.DrawTexture(tempR, blocks[i][j]);
	
	}
	
	drawGUIDone();
	}
	
	public override UIPictureRotated DrawTexturePuzzle(Rect rc, UnityEngine.Texture2D tex, string name, float angle)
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
}
