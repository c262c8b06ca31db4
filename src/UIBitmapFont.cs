/*
 * Lays out a text string as bitmap-font glyph quads inside the widget rectangle. SetFontFile loads
 * a font map through FontMappingLoader. SetChars then places each glyph by its offset, kerning and
 * advance, wrapping only at whitespace when the next word would not fit, and records where each
 * line starts in mChars and how wide it is. AdjustLines shifts lines for horizontal alignment
 * against the widest line, and OnFill offsets the block in the region and emits four vertices per
 * glyph. A Text tag lays out nothing until a FontMap tag has loaded the font.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIBitmapFont : UISubPicture
{
	protected enum HorizontalAlignment{
		Left,Right,Center
	}
	protected enum VerticalAlignment{
		Top,Bottom,Center
	}


	/// <summary>
	/// Measures one word with the named font; the constructor fills wAndH at once, and a font that
	/// is not loaded gives a zero size.
	/// </summary>
	public class WordRect{	
		public WordRect (string word, string fontFile)
		{
			mFontFile = fontFile;
			startPos = Vector2.zero;
			mWords = word;

			wAndH = GetWordRect();
		}
		private void AppendWordToList (List<AsciBitMapFont> vertexlist)
		{
			if(mCharArray == null)
			{
				mCharArray = mWords.ToCharArray();
			}
			
			
			Rect aCursor = new Rect(startPos.x,startPos.y,0,0);
			Vector2 cursor = new Vector2(startPos.x,startPos.y);
			
			for(int index = 0;index < mCharArray.Length ;index++)
			{
				SpriteFont SF = FontMappingLoader.GetInstance().GetSpriteFont(mFontFile);
				
				AsciBitMapFont SFA = SF.GetAsciBitMapFont(mCharArray[index]);
				
				bool kerningAvailable = index > 0;
				
				if(SFA != null)
				{
					float xOffset = SFA.xOffset;
					if(kerningAvailable)
					{
						float newXOffset = SFA.GetKerning(mCharArray[index - 1]);
						xOffset += newXOffset;
					}
					SFA.vertex = aCursor ;
					SFA.vertex.x = cursor.x + xOffset;
					SFA.vertex.width = SFA.width;
					SFA.vertex.height = SFA.height;
					
					
					SFA.vertex.y -= SFA.yOffset;
					
					//padding for next char
					cursor.x += SFA.xAdvance;
					
					vertexlist.Add(new AsciBitMapFont(SFA));
				}
				
				
			}
			
		}
		/// <summary>
		/// Moves the word by the offset, with y subtracted rather than added.
		/// </summary>
		public void ApplyCenter(Vector2 prevOffset)
		{
			startPos.x+= prevOffset.x;
			startPos.y-= prevOffset.y;
		}
		/// <summary>
		/// Width is the sum of glyph advances; height is the height of the last glyph found, not
		/// the tallest. Characters without a glyph add nothing.
		/// </summary>
		public Vector2 GetWordRect()
		{
			Vector2 wAndH = Vector2.zero;
			SpriteFont SF =	FontMappingLoader.GetInstance().GetSpriteFont(mFontFile);
			if(SF != null)
			{
				
				if(mCharArray == null)
				{
					mCharArray = mWords.ToCharArray();
				}
				for(int index = 0;index < mCharArray.Length ;index++)
				{
					AsciBitMapFont SFA =	SF.GetAsciBitMapFont(mCharArray[index]);
					if(SFA != null)
					{
						wAndH.x += SFA.xAdvance;
						wAndH.y = SFA.height;
					}
				}
			}
			
			return wAndH;
			
		}
        public Vector2 startPos;
		private string mWords;
		private char[] mCharArray;
		private string mFontFile;
		
		public Vector2 wAndH;
	}
	private class LineRect{
		public List<WordRect> words = new List<WordRect>();
		
		private int wordSpace = 3;
		public LineRect ()
		{
			
		}
		public void ApplyCenter(Vector2 offset)
		{
			for(int i = 0;i < words.Count;i++)
			{
				words[i].ApplyCenter(offset);
			}
			
		}
		public Vector2 GetLineStartPos()
		{
			return words[0].startPos;
		}
		
		/// <summary>
		/// Counts wordSpace after every word, the last included: words 40 and 30 wide give
		/// 40+3+30+3 = 76.
		/// </summary>
		private int GetLineLength()
		{
			int length = 0;
			
			foreach(WordRect word in words)
			{
				length+= (int)word.wAndH.x;
				length += wordSpace;
			}
			return length;
		}
		
		private void AddWordRect (WordRect wr)
		{
			
		}
		
		/// <summary>
		/// Refuses a word when the line so far plus its width exceeds totalLength: at 76, a 25-wide
		/// word against 100 gives 101 and is refused. An empty line also refuses a word wider than
		/// the limit.
		/// </summary>
		public bool AppendWord(WordRect wr, int totalLength)
		{
			if(GetLineLength() + wr.wAndH.x > totalLength)
			{
				return false;
			}
			words.Add(wr);
			
			return true;
		}
	}
	/// <summary>
	/// Key of the loaded font map; while null, SetChars lays out nothing.
	/// </summary>
	public string mFontFile;

	protected float mTotalWidth = 0f;
	protected float totalCharHeight = 0f;

	
	/// <summary>
	/// Placed glyphs in text order, each a new AsciBitMapFont built from the font's entry; a null
	/// marks a space without a glyph and still takes an index that mLineStart can point at.
	/// </summary>
	protected List<AsciBitMapFont> mChars = new List<AsciBitMapFont>();
	
	public string text = string.Empty;
	
	protected float mSpaceCharWidth = 10f;
	/// <summary>
	/// Per line: first index in mChars, summed advance width, and the alignment shift AdjustLines
	/// last applied. The three lists stay in step by line index.
	/// </summary>
	protected List<int> mLineStart = new List<int>();
	protected List<float> mLineWidth = new List<float>();
	protected List<float> mLineShift = new List<float>();
	
	protected HorizontalAlignment mHorizAlign = HorizontalAlignment.Left;
	protected VerticalAlignment mVertAlign = VerticalAlignment.Top;		
	
	protected int mWordSpace = 10;

	public void SetWords(string words)
	{

		List<LineRect> lines = new List<LineRect>();
		if(mFontFile != null)
		{
			
			string[] arrayWord = words.Split(" "[0]);
			
			int spaceWidth= 0;
			

			Rect wind = this.relativeRect;

			bool isNewLine = false;
			lines.Add(new LineRect());
			Vector2 startCursor = Vector2.zero;
			for(int i = 0;i < arrayWord.Length;i ++)
			{
				if(i > 0)
				{
					spaceWidth+= mWordSpace;
				}
				if(isNewLine)
				{
					spaceWidth =0;
					lines.Add(new LineRect());
				}
				startCursor.x += spaceWidth;
				
				WordRect wr = new WordRect(arrayWord[i],mFontFile);
				
				lines[lines.Count- 1].AppendWord(wr,(int)wind.width);
				
				if(spaceWidth+wr.wAndH.x > wind.width)
				{
					isNewLine = true;
				}
				else
				{
					startCursor.x+= wr.wAndH.x;
				}
				
				
			}
			
			
		}
	}
	
	
	
	/// <summary>
	/// Rebuilds the layout from scratch, clearing glyphs, lines and shifts first, so it can run
	/// again whenever the text or rectangle changes.
	/// </summary>
	public virtual void SetChars(string strings)
	{
		
		if(mFontFile != null)
		{
			SpriteFont SF =	FontMappingLoader.GetInstance().GetSpriteFont(mFontFile);
			if(SF != null)
			{
				mLineStart.Clear(); 
				mLineWidth.Clear();
				mLineShift.Clear();
				mChars.Clear();
				
				totalCharHeight = 0f;
				
				Rect wind = this.relativeRect;
				// Every glyph starts from this rectangle at y 0; x, width and height are then
				// overwritten and y offset from the glyph and cursor.
				Rect aCursor = new Rect(0,0,wind.width,wind.height);
				
				Vector2 cursor = new Vector2(0,0);
				
				char[] charArray = strings.ToCharArray();
				
				int curlineCharCount = 0;
				
				float minHeighWithinFrame = 0;
				float maxHeighWithinFrame = 0;

				mLineStart.Add(0);
				mLineWidth.Add(0);
				
				for(int index = 0;index < charArray.Length;index ++)
				{
					
					AsciBitMapFont SFA =	SF.GetAsciBitMapFont(charArray[index]);
					
					bool kerningAvailable = index > 0;
					
					if(SFA != null)
					{
						// A non-whitespace glyph is always placed on the current line, so a word
						// wider than the rectangle overflows rather than breaking; whitespace is
						// placed only if NeedToWrap does not start a new line.
						if(	(!char.IsWhiteSpace(charArray[index])) ||
						   	!NeedToWrap(SF,charArray,index,ref cursor,aCursor))
						{
							float xOffset = SFA.xOffset;
							if(kerningAvailable)
							{
								// Kerning against the previous character moves only this glyph;
								// the cursor still advances by xAdvance alone.
								float newXOffset = SFA.GetKerning(charArray[index - 1]);
								xOffset += newXOffset;
							}
					
					
							SFA.vertex = aCursor;
							SFA.vertex.x = cursor.x + xOffset;
							SFA.vertex.width = SFA.width;
							SFA.vertex.height = SFA.height;
							
							
							SFA.vertex.y += cursor.y - SFA.yOffset;
							
							mChars.Add(new AsciBitMapFont(SFA));
					
							//padding for next char
							cursor.x += SFA.xAdvance;
							
							mLineWidth[mLineStart.Count - 1] += SFA.xAdvance;

							// Both bounds start at 0, so the block height counts from y 0 at
							// least: glyphs spanning -2 to 14 give 16.
							minHeighWithinFrame = Mathf.Min(minHeighWithinFrame,SFA.vertex.y);
							maxHeighWithinFrame = Mathf.Max(maxHeighWithinFrame,SFA.vertex.y + SFA.vertex.height);
							
							curlineCharCount++;
							
						}
						else{
							// The whitespace that caused the wrap is dropped, and the next line
							// begins at the current end of mChars. Only that one character is
							// dropped: a following space sees cursor.x at 0, gets no wrap, and is
							// placed at the line start.
							mLineStart.Add(mChars.Count);
							mLineWidth.Add(0);
						}
					}
					else if(char.IsWhiteSpace(charArray[index]))
					{
						// Reached only for whitespace with no glyph; any other character without a
						// glyph is skipped and adds no width.
						if(!NeedToWrap(SF,charArray,index,ref cursor,aCursor))
						{
							// A null entry marks a space with no glyph; the cursor below
							// carries its width, so OnFill draws nothing for it.
							mChars.Add(null);
							
							cursor.x += mSpaceCharWidth;
							mLineWidth[mLineStart.Count - 1] += mSpaceCharWidth;
						}
						else{
							mLineStart.Add(mChars.Count);
							mLineWidth.Add(0);
						}
					}
				}
				mTotalWidth = 0;

				// The block width is the widest line, which AdjustLines aligns the narrower lines
				// against.
				for(int i = 0;i < mLineWidth.Count;i++)
				{
					mTotalWidth = Mathf.Max(mTotalWidth,mLineWidth[i]);
				}
				
				totalCharHeight = maxHeighWithinFrame - minHeighWithinFrame;
				
				AdjustLines();
				this.SetDirty();
				
			}
		}
	}
	/// <summary>
	/// Called at a whitespace character: adds the advances of the word after the whitespace run to
	/// cursor.x and wraps when the sum reaches the rectangle width. Example: width 100, cursor.x
	/// 70, next word advances 12+12+8 gives 102, so the cursor moves to x 0 and down one
	/// LineHeight.
	/// </summary>
	protected virtual bool NeedToWrap(SpriteFont SF,char[] charArray,int index,ref Vector2 cursor, Rect charRect)
	{
		bool wrapped = false;
		
		float lineWidth = cursor.x;
		// At the start of a line no wrap is made.
		if(lineWidth == 0)
		{
			return wrapped;
		}
		
		//trim whitespcace at the beginning
		for(;index < charArray.Length && Char.IsWhiteSpace(charArray[index]);index++);
		
		//end is the index of where the next line starts
		for(int i = index ; i < charArray.Length && !Char.IsWhiteSpace(charArray[i]);i++)
		{
			AsciBitMapFont sfa = SF.GetAsciBitMapFont(charArray[i]);
			if(sfa != null)
			{
				float xOffset = sfa.xOffset;
				if(i > 0)
				{
					float newXOffset = sfa.GetKerning(charArray[i - 1]);
					xOffset += newXOffset;
				}
				lineWidth+= sfa.xAdvance;
			}
			else if(Char.IsWhiteSpace(charArray[i]))
			{
				lineWidth+= mSpaceCharWidth;
			}
				
		}
		if(cursor.x > 0 && lineWidth >= charRect.width)
		{
			cursor.x = 0;
			cursor.y += SF.LineHeight;
			wrapped = true;
		}
		
		return wrapped;
	}
	protected void AdjustLines()
	{
		int mSize = mLineStart.Count;
		// Pads with zeros for lines added since the last run; SetChars clears this list, so a
		// fresh layout starts unshifted.
		while(mLineShift.Count < mSize)
		{
			mLineShift.Add(0);
		}
		for(int i =0 ; i < mSize; i++)
		{		
			float delta = 0;
			switch(mHorizAlign)
			{
				case HorizontalAlignment.Center:
					delta = Mathf.Max(0.5f*(mTotalWidth - mLineWidth[i]),0);
					break;
				case HorizontalAlignment.Right:
					delta = Mathf.Max(mTotalWidth - mLineWidth[i],0);
					break;
				case HorizontalAlignment.Left:
				default:
					break;
			}
			
			

			int start = mLineStart[i];
			// The last line runs to the end of mChars.
			int end = i < mSize -1? mLineStart[i+1] : mChars.Count;
			
			for(int charIndex = start; charIndex<end;charIndex++)
			{
				if(mChars[charIndex] != null)
				{
					mChars[charIndex].vertex.x += delta - mLineShift[i];
				}
			}
			mLineShift[i] = delta;
		}
		
		this.SetDirty();
		
		
	}
	
	/// <summary>
	/// Lays out the single character S at init; a later Text tag replaces it, and with no loaded
	/// font nothing is laid out.
	/// </summary>
	protected override void OnInit ()
	{
		SetChars("S");
	}
	public override void OnFill (int currentLayer, Texture tex, List<UIQueue.Vertex> verts)
	{
		
		if (alpha != mColor.a) mColor.a = alpha;

		// Fills only on this widget's own layer and only when the batch texture is the skin's
		// texture.
		if (mSkin != null && tex != null && tex == mSkin.texture && currentLayer == layer)
		{
			Rect wind = region.rect;

			switch(mHorizAlign)
			{
				case HorizontalAlignment.Center:
				{
					// Centres the whole block: width 200 and block 150 give 25, moved by 26 after
					// truncation plus one pixel. A block wider than the region stays at the left
					// edge.
					float middle = (wind.width - mTotalWidth)*0.5f;
					if(middle > 0)
					{
						wind.x += (int)middle + 1;
					}
				}	
					break;
				case HorizontalAlignment.Right:
				{
					float move = (wind.width - mTotalWidth);
					if(move > 0)
					{
						wind.x += (int) move;
					}
				}
					break;
				case HorizontalAlignment.Left:
				default:
					break;
			}

			// Vertical alignment is applied only here, from totalCharHeight, so
			// SetVerticalAlignment needs no relayout.
			switch(mVertAlign)
			{
				case VerticalAlignment.Center:
				{
					float middle = (wind.height - totalCharHeight)*0.5f;
					if(middle > 0)
					{
						wind.y += (int)middle;
					}
				}	
					break;
				case VerticalAlignment.Bottom:
				{
					float move = (wind.height - totalCharHeight);
					if(move > 0)
					{
						wind.y += (int) move;
					}
				}
					break;
				case VerticalAlignment.Top:
					break;
				default:
					break;
			}

			float spaceOffset = 0;
			foreach(AsciBitMapFont SFA in mChars)
			{
				if(SFA == null)
				{
					// The layout cursor already includes the space width, so a null space
					// draws nothing and adds no offset.
					continue;
				}
				else
				{
					UIQueue.Vertex v0;
					v0= new UIQueue.Vertex();
					// Corners go xMin/yMin, xMin/yMax, xMax/yMax, xMax/yMin; texture v runs
					// against y, so the glyph's yMin edge samples UVs.yMax.
					v0.pos = new Vector3(wind.x + SFA.vertex.xMin + spaceOffset,
					                                 wind.y + SFA.vertex.yMin,
					                                 0);
					v0.color = mColor;
					v0.tc = new Vector2(SFA.UVs.xMin,SFA.UVs.yMax);
					verts.Add(v0);
					
					UIQueue.Vertex v1;
					v1 = new UIQueue.Vertex();
					v1.pos = new Vector3(wind.x + SFA.vertex.xMin + spaceOffset,
					                                 wind.y + SFA.vertex.yMax,
					                                  0);
					v1.color = mColor;
					v1.tc = new Vector2(SFA.UVs.xMin,SFA.UVs.yMin);
					verts.Add(v1);
					
					UIQueue.Vertex v2;
					v2 = new UIQueue.Vertex();
					v2.pos = new Vector3(wind.x + SFA.vertex.xMax + spaceOffset,
					                                 wind.y + SFA.vertex.yMax,
					                                 0);
					v2.color = mColor;
					v2.tc = new Vector2(SFA.UVs.xMax,SFA.UVs.yMin);
					verts.Add(v2);
					UIQueue.Vertex v3 ;
					v3 = new UIQueue.Vertex();
					v3.pos = new Vector3(wind.x + SFA.vertex.xMax + spaceOffset,
					                                 wind.y + SFA.vertex.yMin,
					                                 0);
					v3.color = mColor;
					v3.tc = new Vector2(SFA.UVs.xMax,SFA.UVs.yMax);
					verts.Add(v3);
				}
			}
		}
	}

	public void SetFontFile(string fileName)
	{

		mFontFile = fileName;
		
		TextAsset asset = (TextAsset)DownloadManager.LoadFromResources (mFontFile, typeof(TextAsset));
		
		FontMappingLoader.GetInstance().Load(asset,mFontFile);
		
	}
	public void SetHorizontalAlignment(string alignmentCode)
	{
		// Matching ignores case; an unknown code keeps the previous alignment and only logs, and
		// AdjustLines then re-applies the current one.
		switch(alignmentCode.ToLower())
		{
			case "left":
				mHorizAlign = HorizontalAlignment.Left;
				break;
			case "right":
				mHorizAlign = HorizontalAlignment.Right;
				break;
			case "center":
				mHorizAlign = HorizontalAlignment.Center;
				break;
			default:
				Debugger.LogWarning("Invalid horizontal alignment code "+alignmentCode);
				break;
		}

		AdjustLines();
	}
	public void SetVerticalAlignment(string alignmentCode)
	{
		switch(alignmentCode.ToLower())
		{
			case "top":
				mVertAlign = VerticalAlignment.Top;
				break;
			case "bottom":
				mVertAlign = VerticalAlignment.Bottom;
				break;
			case "center":
				mVertAlign = VerticalAlignment.Center;
				break;
			default:
				Debugger.LogWarning("Invalid vertical alignment code "+alignmentCode);
				break;
		}

	}

	#region implementations of UIScript methods

	/// <summary>
	/// Returns true for each tag this widget handles; any other tag goes to the base class.
	/// </summary>
	public override bool OnSerializeFrom (TreeNode node)
	{
		if(node.TagIs("FontMap")){
			SetFontFile(node.AsString());
			return true;
		}else if(node.TagIs("Text")){
			text = node.AsString();
			SetChars(text);
			return true;
		}else if(node.TagIs("Horizontal Alignment")){
			SetHorizontalAlignment(node.AsString());
			return true;
		}else if(node.TagIs("Vertical Alignment")){
			SetVerticalAlignment(node.AsString());
			return true;
		}else if(node.TagIs("Space Width")){
			// Affects only layouts made after this tag; text already laid out keeps the old space
			// width.
			mSpaceCharWidth = node.AsFloat();
			return true;
		}
		return base.OnSerializeFrom (node);
	}

	public override bool OnPreUpdate (bool dimesionsChanged)
	{
		// Every pre-update posts DonePostSerialize with true before the base update runs.
		NotificationService<bool>.Notify("DonePostSerialize",true);
		return base.OnPreUpdate(dimesionsChanged);
	}
	
	#endregion
}
