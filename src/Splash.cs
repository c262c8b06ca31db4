/*
 * Fades the object's material alpha in over two seconds. Once the "Login" level can be loaded, it
 * waits, fades out over one second and then loads that level. iTween drives both fades, calling
 * UpdateValue and the named completion methods by message. Awake also adds Config and
 * MessageDialogManager to the "_Config" object, which must exist.
 */
using UnityEngine;
using System.Collections;

public class Splash : MonoBehaviour
{
    bool doneFadeIn = false;
    GameObject config;

    private void Awake()
    {
        Hashtable args = new Hashtable();
        args.Add("from", 0.0f);
        args.Add("to", 255.0f);
        args.Add("time", 2);
        args.Add("onupdate", "UpdateValue");
        args.Add("oncomplete", "DoneAnimation");
        args.Add("easetype", iTween.EaseType.linear);
		args.Add("ignoretimescale", true);

        iTween.ValueTo(gameObject, args);

        config = GameObject.Find("_Config");
        config.AddComponent<Config>();
        config.AddComponent<MessageDialogManager>();
    }

    void UpdateValue(float value)
    {
        Color c = gameObject.GetComponent<Renderer>().material.GetColor("_Color");
        // The iTween value runs from 0 to 255, so dividing maps it to alpha 0–1; for example,
        // 127.5 gives 0.5.
        c.a = (value / 255.0f);
        gameObject.GetComponent<Renderer>().material.SetColor("_Color", c);
    }

    void Reverse()
    {
        StartCoroutine(DelayReverse());
    }

    IEnumerator DelayReverse()
    {
        // The flag is cleared first so that Update does not start another reverse every frame
        // while this coroutine waits.
        doneFadeIn = false;
	    yield return new Timer(1000);
    	
        Hashtable args = new Hashtable();
        args.Add("from", 255.0f);
        args.Add("to", 0.0f);
        args.Add("time", 1);
        args.Add("onupdate", "UpdateValue");
        args.Add("oncomplete", "LoadNextScene");
        args.Add("easetype", iTween.EaseType.linear);
		args.Add("ignoretimescale", true);

        iTween.ValueTo(gameObject, args);
    }

    void DoneAnimation()
    {
        doneFadeIn = true;
    }

    void Update()
    {
        // The fade-out waits until the fade-in has finished and the Login level can be loaded,
        // whichever comes later.
        if(doneFadeIn == true && Application.CanStreamedLevelBeLoaded("Login") == true)
            Reverse();
    }
    
    void LoadNextScene()
    {
        Application.LoadLevel("Login");
        doneFadeIn = false;
    }
}
