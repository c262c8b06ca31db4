using UnityEngine;
/// <summary>
/// Marquee: the text scrolls from the right edge of the area until it has fully left past the left
/// edge, then starts again.
/// </summary>
public class USScrollingText : UIScript
{
	private string mTextName;
	private UITextArea mTextArea;
	private bool tweening = false;
	private Tweener2D mTween = new Tweener2D();
	private Vector2 mStart = new Vector2();
	private Vector2 mEnd = new Vector2();
	private float mScrollSpeed = 10f;
	
	public USScrollingText()
	{
		
	}
		
	public override void OnInit()
	{
		if (!(owner is UITextArea))
		{
			Debugger.LogError("USScrollingText: Owner was not Text Area!");
			DestroySelf();
		}
		else
			mTextArea = owner as UITextArea;
		
	}
	
	/// <summary>
	/// Has to be called after the text is set; the width is measured on the current text.
	/// </summary>
	public void Init()
	{
        mTextArea.wordWrap = false;
        mStart.x = mTextArea.region.right.mAbsolute;
        mStart.y = 0f;
        //we do this to count the spaces
		char[] sentence = mTextArea.text.ToCharArray();
		
        for (int i = 0; i < sentence.Length; i++)
        {
            if (sentence[i] == ' ')
            {
                // Spaces become 'a' before measuring, so they count toward the scroll distance.
                sentence[i] = 'a';
            }
        }
        //create the rendered string with all the spaces as an 'a'
        string copy = new string(sentence);
		
        // The end point lies one rendered text width left of the left edge. For example, left 0
        // and width 300 give an end x of -300.
        mEnd.x = mTextArea.region.left.mAbsolute - mTextArea.font.GetSize(copy, 0, int.MaxValue);
        mEnd.y = 0f;
		
		mTextArea.contentOffset = mStart;
        mTextArea.hideOverflow = true;
		StartScroll();
	}
	
	
	private void StartScroll()
	{
		mTween.Tween(mStart, mEnd, mScrollSpeed, TweenInterpolation.Linear);		
		tweening = true;
	}
	
	//each frame.  This is where the marquee scrolling is performed via the Tweener2D
	public override void OnUpdate (bool dimensionsChanged)
	{
		if (tweening)
		{
			// Elapsed time is halved, so a full pass takes about twice the Scroll Speed value in
			// seconds.
			mTextArea.contentOffset = mTween.Update(Time.deltaTime/2f);
			// Exact equality; this relies on the tween ending exactly on mEnd.
			if (mTextArea.contentOffset == mEnd)
			{	//reset the text back to the starting position, that is, move it back to the right side
				StartScroll();
			}
		}
	}
	
    public override void OnSerializeFrom(TreeNode node)
    {
        if (node.TagIs("Scroll Speed"))
			mScrollSpeed = node.AsFloat();
    }
}
