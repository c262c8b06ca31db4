/*
 * Lays out a string of bitmap-font glyphs on a single line, scales it by width and height factors,
 * and emits one textured quad per glyph. SetChars builds the glyph list and the measured size. It
 * then calls SetValues, which turns any serialized screen anchors into a rect and centres the text
 * in the scaled base rect, storing the result as mOriginalRelRect. SetSize and ChangeRect change
 * the scale or position and raise mGotResized, which ResizeFont consumes on the next OnUpdate.
 * OnPostSerialize rebuilds the layout from the current relativeRect.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Simple font that's resolution dependent. Good for character creation UI.
/// Meant to be used with UILabel's Only.
/// </summary>

public class UICustomBitmapFont : UIBitmapFont
{
	/// <summary>
	/// Raised by SetSize, ChangeRect and SetValues; ResizeFont applies the pending resize once and
	/// clears it.
	/// </summary>
	protected bool mGotResized = false;

	/// <summary>
	/// Scale factors read from the FontWidth and FontHeight nodes; OnFill multiplies glyph
	/// positions by them, and ResizeFont multiplies the rect size by them.
	/// </summary>
	protected float mFontWidth = 1f;
	protected float mFontHeight = 1f;
	/// <summary>
	/// Base rect that scaling and centring start from; while it still equals a default Rect,
	/// IsInitialized returns false.
	/// </summary>
	protected Rect mOriginalRelRect=new Rect();
	/// <summary>
	/// Scale used only for the centring offset in ResizeFont; ResetSize copies the current factors
	/// into it.
	/// </summary>
	protected float mCurFontWidth = 1f;
	protected float mCurFontHeight = 1f;

	/// <summary>
	/// Screen anchors where x is a fraction of the screen size and y a pixel offset; SetValues
	/// applies them once, then zeroes them.
	/// </summary>
	protected Vector2 mLeft = Vector2.zero;
	protected Vector2 mRight = Vector2.zero;
	protected Vector2 mBottom = Vector2.zero;
	protected Vector2 mTop = Vector2.zero;

	/// <summary>
	/// Centring offset from the last SetValues call, returned by GetCorrection.
	/// </summary>
	protected Vector2 mCorrection = Vector2.zero;

	public UICustomBitmapFont() { }

	/// <summary>
	/// Calculates the bounds of the object so Horizontal / Vertical alignment will work properly.
	/// </summary>

	public void SetValues () {
		base.OnPostSerialize();

		if (!mLeft.Equals(Vector2.zero) ||
			!mRight.Equals(Vector2.zero) ||
			!mTop.Equals(Vector2.zero) ||
			!mBottom.Equals(Vector2.zero))
		{
			// For example, mLeft (0.25, 10) and mRight (0.75, -10) on an 800-pixel-wide screen
			// give x 210 and width 590 - 210 = 380.
			SetRelativeRect((mLeft.x * Screen.width) + mLeft.y, (mTop.x * Screen.height) + mTop.y, ((mRight.x * Screen.width) + mRight.y) - ((mLeft.x * Screen.width) + mLeft.y), ((mBottom.x * Screen.height) + mBottom.y) - ((mTop.x * Screen.height) + mTop.y));
			// Zeroing makes the anchors apply only on the first call after they are read.
			mLeft = Vector2.zero;
			mRight = Vector2.zero;
			mTop = Vector2.zero;
			mBottom = Vector2.zero;
			region.SetDirty();
			region.Update(region);

			mOriginalRelRect = relativeRect;
		}

		// Measured text size divided by the scale factors.
		Vector2 newFontSize = new Vector2(mTotalWidth/mFontWidth, totalCharHeight/mFontHeight);

		Vector2 target = new Vector2 (mOriginalRelRect.width*mFontWidth,mOriginalRelRect.height*mFontHeight);

		// Centres the text in the scaled rect: original width 100, mFontWidth 2 and text width 60
		// give target 200 and correction.x 100 - 30 = 70.
		Vector2 correction = new Vector2 (((target.x/2) - (mTotalWidth/2)),((target.y/2) - (totalCharHeight/2)));
		mCorrection = new Vector2 (correction.x, correction.y);

		Rect targetRect =  new Rect(mOriginalRelRect.xMin+correction.x, mOriginalRelRect.yMin+correction.y, newFontSize.x, newFontSize.y);
		// The centred rect replaces the base, so later ResizeFont and ChangeRect calls start from
		// it.
		mOriginalRelRect = new Rect(targetRect);
		mGotResized = true;

		relativeRect = targetRect;

		region.SetDirty();
	}

	public bool IsInitialized () {
		return !mOriginalRelRect.Equals(new Rect());
	}

	public void ResetSize () {
		mCurFontWidth = mFontWidth;
		mCurFontHeight = mFontHeight;
	}

	public Vector2 GetOriginalSize () {
		return	new Vector2 (mOriginalRelRect.width, mOriginalRelRect.height);
	}

	public Vector2 GetCorrection () {
		return	new Vector2 (mCorrection.x, mCorrection.y);
	}
		
	public Rect GetOriginalRect () {
		return mOriginalRelRect;
	}
	
	public Vector2 GetSize () {
		return	new Vector2 (mTotalWidth, totalCharHeight);
	}

	public void ChangeRect (float x, float y) {
		// Moves the base rect's corner and keeps its size; an unchanged position does nothing.
		if (mOriginalRelRect.xMin != x || mOriginalRelRect.yMin != y) {
			mOriginalRelRect = new Rect (x,y, mOriginalRelRect.width, mOriginalRelRect.height);
			mGotResized = true;
			ResizeFont ();
		}
	}
	
	/// <summary>
	/// Sets size.
	/// </summary>
	
	public void SetSize(float width, float height)
	{
		// Equal values skip the resize.
		if (mFontWidth != width || mFontHeight != height)
		{
			mFontWidth = width;
			mFontHeight = height;
			mGotResized = true;
			ResizeFont();
		}
	}

	public override void SetChars(string strings) {
		// Unchanged text skips layout, which is why OnPostSerialize clears text first.
		if (mFontFile != null && !text.Equals (strings)) {
			ResizeFont ();
			text = strings;
			SpriteFont spriteFont = FontMappingLoader.GetInstance ().GetSpriteFont (mFontFile);

			if (spriteFont != null) {

				mLineStart.Clear ();
				mLineWidth.Clear ();
				mLineShift.Clear ();
				mChars.Clear ();

				totalCharHeight = 0;

				Rect rect = region.rect;
				Rect rectWithOutOffset = new Rect (0, 0, rect.width, rect.height);
				Vector2 cursor = new Vector2 (0, 0);
				char[] charArray = strings.ToCharArray ();
				int charCount = 0;
				float calYNeg = 0f;
				float calYPos = 0f;

				// The first line starts at glyph index 0 with width 0; each wrap appends a new
				// start and width.
				mLineStart.Add (0);
				mLineWidth.Add (0);

				for (int i = 0; i < charArray.Length; i++) {
					AsciBitMapFont AscObject = spriteFont.GetAsciBitMapFont (charArray [i]);
					bool notFirstChar = (i > 0);

					if (AscObject != null) {
						// Non-whitespace glyphs are always placed; whitespace glyphs start a new
						// line only when NeedToWrap returns true, which this class's override
						// never does.
						if (!char.IsWhiteSpace (charArray [i]) || !NeedToWrap (spriteFont, charArray, i, ref cursor, rectWithOutOffset)) {
							float charOffSetX = AscObject.xOffset;

							if (notFirstChar) {
								float kerning = AscObject.GetKerning(charArray[i - 1]);
								charOffSetX += kerning;
							}

							// The glyph's box is relative to a rect at the origin: x comes from
							// the cursor plus the offset, and y from the cursor minus yOffset.
							AscObject.vertex = rectWithOutOffset;
							AscObject.vertex.x = cursor.x + charOffSetX;
							AscObject.vertex.width = AscObject.width;
							AscObject.vertex.height = AscObject.height;
							AscObject.vertex.y += cursor.y - AscObject.yOffset;
							mChars.Add (new AsciBitMapFont (AscObject));
							// The cursor advances by the rounded-up advance, but the line width
							// adds the exact value. An advance of 7.4 moves the cursor 8 and adds
							// 7.4 to the width.
							cursor.x += Mathf.Ceil (AscObject.xAdvance);
							mLineWidth [mLineStart.Count - 1] += AscObject.xAdvance;

							// Tracks the lowest top and highest bottom of all glyphs; both start
							// at 0, so the measured span always includes 0.
							calYNeg = Mathf.Min(calYNeg,AscObject.vertex.y);
							calYPos = Mathf.Max(calYPos,AscObject.vertex.y+AscObject.vertex.height);

							charCount++;
						} else {
							mLineStart.Add (mChars.Count);
							mLineWidth.Add (0);
						}
					} else if (char.IsWhiteSpace (charArray [i])) {
						if (!NeedToWrap (spriteFont, charArray, i, ref cursor, rectWithOutOffset)) {
							// A null entry stands for whitespace without a glyph. The cursor
							// carries its width, so OnFill draws nothing for it.
							mChars.Add (null); //add Empty Space   
							cursor.x += mSpaceCharWidth;
							mLineWidth [mLineStart.Count - 1] += mSpaceCharWidth;
						} else {
							mLineStart.Add (mChars.Count);
							mLineWidth.Add (0);
						}
					}
				}

				// The widest line sets the total width.
				mTotalWidth = 0;
				for (int i = 0; i < mLineWidth.Count; i++) {
					mTotalWidth = Mathf.Max (mTotalWidth, mLineWidth [i]);
				}

                totalCharHeight = calYPos-calYNeg;

                AdjustLines();

				SetValues();
			}			
		}
		
	}

	/// <summary>
	/// Returning false keeps all text on one line.
	/// </summary>
	override protected bool NeedToWrap (SpriteFont SF,char[] charArray, int index, ref Vector2 cursor, Rect charRect) {
		return false;
	}

	/// <summary>
	/// Fill the draw queues.
	/// </summary>

	override public void OnFill(int currentLayer, Texture tex, List<UIQueue.Vertex> verts)
	{

		if (alpha != mColor.a)
		{
			mColor.a = alpha;
		}

		// Only the pass whose texture is this skin's texture and whose layer matches draws
		// anything.
		if (mSkin != null && tex != null && tex == mSkin.texture && currentLayer == layer)
		{
			Rect relativeRect = region.rect;
			float extraSpaceChar = 0f;

			foreach (AsciBitMapFont ascBitMapFont in mChars) {
				if (ascBitMapFont != null) {

					//First Point
					UIQueue.Vertex newVertex = new UIQueue.Vertex();
					// Each corner is the glyph box scaled by the font factors, rounded up, and
					// offset by the region, so vertex.xMin 5 with mFontWidth 1.5 lands 8 pixels
					// in. The yMin edge takes UVs.yMax and the yMax edge UVs.yMin, so the texture
					// is flipped vertically.
					newVertex.pos = new Vector3 (relativeRect.x + Mathf.Ceil(ascBitMapFont.vertex.xMin*mFontWidth) + extraSpaceChar, relativeRect.y + Mathf.Ceil(ascBitMapFont.vertex.yMin*mFontHeight), 0);
					newVertex.color = mColor;
					newVertex.tc = new Vector2 (ascBitMapFont.UVs.xMin, ascBitMapFont.UVs.yMax);
					verts.Add(newVertex);

					//Second Point
					newVertex = new UIQueue.Vertex();
					newVertex.pos = new Vector3 (relativeRect.x + Mathf.Ceil(ascBitMapFont.vertex.xMin*mFontWidth) + extraSpaceChar, relativeRect.y + Mathf.Ceil(ascBitMapFont.vertex.yMax*mFontHeight), 0);
					newVertex.color = mColor;
					newVertex.tc = new Vector2(ascBitMapFont.UVs.xMin, ascBitMapFont.UVs.yMin);
					verts.Add(newVertex);

					//Third Point
					newVertex = new UIQueue.Vertex();
					newVertex.pos = new Vector3(relativeRect.x + Mathf.Ceil(ascBitMapFont.vertex.xMax*mFontWidth) + extraSpaceChar, relativeRect.y + Mathf.Ceil(ascBitMapFont.vertex.yMax*mFontHeight), 0);
					newVertex.color = mColor;
					newVertex.tc = new Vector2(ascBitMapFont.UVs.xMax, ascBitMapFont.UVs.yMin);
					verts.Add(newVertex);

					//Fourth Point
					newVertex = new UIQueue.Vertex();
					newVertex.pos = new Vector3(relativeRect.x + Mathf.Ceil(ascBitMapFont.vertex.xMax*mFontWidth) + extraSpaceChar, relativeRect.y + Mathf.Ceil(ascBitMapFont.vertex.yMin*mFontHeight), 0);
					newVertex.color = mColor;
					newVertex.tc = new Vector2(ascBitMapFont.UVs.xMax, ascBitMapFont.UVs.yMax);
					verts.Add(newVertex);

				}
			}
		}
	}

	public Vector2 GetOriginalPosition () {
		return new Vector2 (mOriginalRelRect.xMin, mOriginalRelRect.yMin);
	}

	//Changes the Size of the Label, based on the font scale.
	public bool ResizeFont() {
		// Acts only when a resize is pending, so the call from each OnUpdate is cheap otherwise.
		if (mGotResized == true) {

			// The offset is half the growth at the current scale: width 100 at mCurFontWidth 2
			// shifts x by 50.
			Vector2 extraScale = new Vector2 ((((mOriginalRelRect.width*mCurFontWidth)/2)) - (mOriginalRelRect.width/2), (((mOriginalRelRect.height*mCurFontHeight)/2)) - (mOriginalRelRect.height/2));

			SetRelativeRect(mOriginalRelRect.xMin + extraScale.x, mOriginalRelRect.yMin + extraScale.y, mOriginalRelRect.width*mFontWidth, mOriginalRelRect.height*mFontHeight);
			region.SetDirty();
			mGotResized = false;
			return true;
		}

		return false;
	}



	public override bool OnUpdate(bool dimensionsChanged)
	{
		ResizeFont();
		return base.OnUpdate(dimensionsChanged);
	}

	/// <summary>
	/// Empty, so the base initialization does not run for this font.
	/// </summary>
	protected override void OnInit()
	{
	}

	/// <summary>
	/// Serialization.
	/// </summary>

	override public void OnPostSerialize()
	{
		// Clearing text makes SetChars see a change and lay out again, and the current relative
		// rect becomes the base.
		string oldText = text;
		text = string.Empty;
		mOriginalRelRect = new Rect (relativeRect);
		SetChars(oldText);
	}
	override public bool OnSerializeFrom(TreeNode node)
	{
		// FontWidth and FontHeight nodes also fall through to the base reader, and its result is
		// returned.
		if (node.TagIs("FontWidth")) mFontWidth = node.AsFloat();
		else if (node.TagIs("FontHeight")) mFontHeight = node.AsFloat();

		if (node.TagIs("FontLeft")) mLeft = node.AsVector2();
		else if (node.TagIs("FontRight")) mRight = node.AsVector2();
		else if (node.TagIs("FontTop")) mTop = node.AsVector2();
		else if (node.TagIs("FontBottom")) mBottom = node.AsVector2();

		else if (node.TagIs("Text")) {
			// Text is stored without layout and not passed to the base reader; OnPostSerialize
			// lays it out later.
			text = node.AsString();
			return true;
		}

		return base.OnSerializeFrom(node);
	}

}
