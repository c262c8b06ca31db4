/*
 * Replaces this controller's caption with an empty one. DisableCaption destroys the current
 * caption object, then ShowCaption sets Instance and creates a new "caption" object with a
 * UICaption. The new object is destroyed when LoadLayout calls back.
 */
using UnityEngine;

public class CaptionController : MonoBehaviour {
        
    GameObject   GO;
  
    private static CaptionController mInstance = null;
    
    public static CaptionController Instance
    {
        get { return mInstance; }
    }
    
    private void ShowCaption(string caption)
    {
        mInstance = this;
        GO = new GameObject("caption");
        UICaption c = GO.AddComponent<UICaption>();
        // if is skipping, dont show subtitles
        if ((IntroObjectController.Instance != null) && (IntroObjectController.Instance.isSkipping))
        {
            c.text = string.Empty;
        }
        else {
            c.text = caption;
        }
        c.LoadLayout(DoneCaption); 
    }
    
    private void DoneCaption() {
        DestroyImmediate( GO );
    }
    
    public void DisableCaption()
    {
        if (GO != null)
        {
            DoneCaption();
        }
        ShowCaption(string.Empty);
    }
}
