/*
 * Plays or stops legacy Animation clips on a scene object and its children, found by object name.
 * CallAnimation takes "object|clip", with an optional %nocross% marker in the clip part, and plays
 * the clip on layer 4. It either cross-fades over half a second or starts the clip at once.
 * StopAnimation stops the clips under a bare object name. OnEnable replays
 * objectToAnimateAndAnimation on each enable after the first.
 */
using UnityEngine;

public class AnimationController : MonoBehaviour {
	
	public string objectToAnimateAndAnimation = string.Empty;
	private bool first = true;
	
	// ObjectToAnimate|nameClip
	public void CallAnimation(string ObjectToAnimateAndAnimation)
    {
        // Split with a count of 2 keeps any further '|' in the clip part, so "Door|Open|x" gives
        // "Door" and "Open|x". Without a '|' the array has one element and texts[1] throws.
        string[] splitter = new string[] {"|"};
        string[] texts = ObjectToAnimateAndAnimation.Split(splitter, 2, System.StringSplitOptions.None);
        bool noCross = false;
        // The marker can sit anywhere in the clip part and is removed before lookup, so
        // "Door|Open%nocross%" plays "Open" with no cross-fade.
        if (texts[1].Contains("%nocross%")) {
            noCross = true;
            texts[1] = texts[1].Replace("%nocross%", string.Empty);
        }
        GameObject go = GameObject.Find(texts[0]);
        if (go != null)
        {
            if (go.GetComponent<Animation>() != null)
            {
                if (go.GetComponent<Animation>()[texts[1]] != null)
                {
                    // CrossFade with StopAll fades out the component's other clips over 0.5
                    // seconds, while Play with Stop stops them at once.
                    go.GetComponent<Animation>()[texts[1]].layer = 4;
                    if (!noCross) {
                        go.GetComponent<Animation>().CrossFade(texts[1], 0.5f, PlayMode.StopAll);
                    } else {
                        go.GetComponent<Animation>().Play(texts[1], AnimationPlayMode.Stop);
                    }
                }
           
                // GetComponentsInChildren also returns the object's own Animation, so the root
                // runs through this loop too; a child is only touched when it holds a clip of that
                // name.
                Animation[] anims = go.GetComponentsInChildren<Animation>();
                foreach (Animation a in anims)
                {
                    if (a.GetClip(texts[1]) != null && a[texts[1]] != null)
                    {
                        a[texts[1]].layer = 4;
                        if (!noCross) {
                            a.CrossFade(texts[1], 0.5f, PlayMode.StopAll);
                        } else {
                            a.Play(texts[1], AnimationPlayMode.Stop);
                        }
                    }
                }      
            }
            else
            {
              Animation[] anims = go.GetComponentsInChildren<Animation>();
              foreach (Animation a in anims)
                {
                  if (a.GetClip(texts[1]) != null)
                    {
                        a[texts[1]].layer = 4;
                        if ( !noCross) {
                            a.CrossFade(texts[1], 0.5f, PlayMode.StopAll);
                        } else { 
                            a.Play(texts[1], AnimationPlayMode.Stop);
                        }
                    }
                }
            }
        }
        else
        {
            Debug.LogError("AnimationController: Game object " + texts[0] + " not found with animation " + texts[1]);
        }
    }

    /// <summary>
    /// Takes a bare name, not the "object|clip" form. Both branches stop every Animation on the
    /// object and its descendants.
    /// </summary>
    public void StopAnimation(string ObjectToStopAndAnimation)
    {
        GameObject go = GameObject.Find(ObjectToStopAndAnimation);
        if (go != null)
        {
            if (go.GetComponent<Animation>() != null)
            {
                go.GetComponent<Animation>().Stop();
                Animation[] anims = go.GetComponentsInChildren<Animation>();
                foreach (Animation a in anims)
                {
                    a.Stop();
                }  
            }
            else
            {
                Animation[] anims = go.GetComponentsInChildren<Animation>();
                foreach (Animation a in anims)
                {
                    a.Stop();
                }
            }
        }
        else
        {
            Debug.LogError("AnimationController: Game object " + ObjectToStopAndAnimation + " not found");
        }
    }

    /// <summary>
    /// The first enable is skipped, so the stored value plays only after a disable and re-enable;
    /// an empty value plays nothing.
    /// </summary>
    void OnEnable()
    {
        if (!first)
        {
            if (objectToAnimateAndAnimation != string.Empty)
            {
                CallAnimation(objectToAnimateAndAnimation);
            }
        }
        else
        {
            first = false;
        }
    }
}
