/*
 * Base class for level-design scripts: each has a scriptName, a nextScript to chain to and an
 * optional duration, and registers with LDScriptManager while enabled. TriggerScript resolves a
 * target string to an LDScript and hands it to TriggerLDScript, which passes the triggerParent
 * along and either calls StartScript or runs StartScriptWithDuration to call EndScript after the
 * duration. Subclasses call goToNextScript from EndScript to carry the chain on. It also builds
 * hierarchy paths whose hashes identify items for SyncManager, checks player distance and destroys
 * renderer materials.
 */
using UnityEngine;
using System.Collections;
using System.Text;

public abstract class LDScript : MonoBehaviour
{
    /// <summary>
    /// Awake fills this with the script's own object; it is the search root for script lookups and
    /// the start of built paths.
    /// </summary>
    public GameObject scriptObjectParent;
    public string nextScript;
    public float duration;
    public bool visited;
    protected bool mUseDistance;
    /// <summary>
    /// The plain LDSimpleTrigger that began the current chain, carried along to every script it
    /// starts.
    /// </summary>
    public LDSimpleTrigger triggerParent
    {
        get
        {
            return mTriggerParent;
        }
        set
        {
            mTriggerParent = value;
        }
    }
    public string scriptName = "Script Name";
    protected LDSimpleTrigger mTriggerParent;
    public abstract void StartScript();
    public abstract void EndScript();

	void Awake()
	{
		if(scriptObjectParent == null)
		{
			scriptObjectParent = gameObject;
		}
	}
	
    protected virtual void OnEnable()
    {
        // LDScriptManager.Instance must already exist when any LDScript is enabled.
        LDScriptManager.Instance.AddLDScript(this);
    }

    protected virtual void OnDisable()
    {
        LDScriptManager.Instance.RemoveLDScript(this);
    }

    protected void goToNextScript()
    {
        TriggerScript(nextScript);
    }

    protected void goToNextScript(string scriptName)
    {
        TriggerScript(scriptName);
    }

    /// <summary>
    /// Three target forms: "name" finds that scriptName among components on scriptObjectParent;
    /// "obj:name" searches scriptObjectParent's hierarchy for an object named obj; "*obj:name"
    /// looks in the manager's _ldscripts keyed by scriptName. The "name" and "obj:name" forms
    /// return true even when nothing is found, so false means only an empty target, a failed "*"
    /// lookup, an inactive external trigger or no scriptObjectParent. LDRandomTrigger relies on
    /// false to try another script.
    /// </summary>
    protected bool TriggerScript(string targetScript)
    {
        if (!string.IsNullOrEmpty(targetScript))
        {
            // Example: "*Door:Open" splits into "*Door" and "Open", giving object name "Door" and
            // scriptName "Open"; parts after the second are ignored.
            string[] scriptComponents = targetScript.Split(':');
            string sName = null;
            if (scriptComponents.Length > 1)
            {
                sName = scriptComponents[1];
                // Requiring length above 1 sends a bare "*" to the hierarchy branch instead.
                if (scriptComponents[0].Length > 1 && scriptComponents[0][0] == '*')
                {
                    string name = scriptComponents[0].Substring(1);
                    if (LDScriptManager.Instance._ldscripts.ContainsKey(sName))
                    {
                        foreach (LDScript script in LDScriptManager.Instance._ldscripts[sName])
                        {
                            if (script.name == name && script.scriptName == sName)
                            {
                                // This is an exact type test, so subclasses of LDSimpleTrigger
                                // take the other branch.
                                if (script.GetType() == typeof(LDSimpleTrigger))
                                {

                                    LDSimpleTrigger LDTrigger = script as LDSimpleTrigger;
                                    // An OnExternalTrigger that is not active refuses to start and
                                    // reports false.
                                    if (LDTrigger.eventType.Equals(LDSimpleTrigger.EventType.OnExternalTrigger))
                                        if (LDTrigger.triggerActive == false)
                                            return false; 

                                    TriggerLDScript(script);
                                    return true;
                                }
                                else
                                {
                                    TriggerLDScript(script);
                                    return true;
                                }
                            }
                        }
                    }
                    return false;
                }
                else
                {


                    TriggerLDScript(GetLDScriptInHierachy(scriptComponents[0], sName));


                    return true;
                }
            }
            else
            {
                if (scriptObjectParent != null)
                {
                    sName = scriptComponents[0];
                    LDScript[] ldscripts = scriptObjectParent.GetComponents<LDScript>();
                    LDScript targetLds = null;
                    foreach (LDScript lds in ldscripts)
                    {
                        if (lds.scriptName == sName)
                        {
                            targetLds = lds;
                            break;
                        }
                    }
                    // A missing target is not reported here; true is returned regardless.
                    if (targetLds != null)
                        TriggerLDScript(targetLds);


                    return true;
                }
                else
                {
                    Debugger.LogForLD("No object to run script " + sName + "on");
                    return false;
                }
            }
        }
        return false;
    }

    private void TriggerLDScript(LDScript lds)
    {
        if (lds != null)
        {
            // Only an exact LDSimpleTrigger becomes the new parent; every other script, its
            // subclasses included, passes on the parent it received.
            if (this.GetType().Equals(typeof(LDSimpleTrigger)))
            {
                lds.triggerParent = this as LDSimpleTrigger;
            }
            else
            {
                lds.triggerParent = this.triggerParent;
            }

            if (lds.GetType().Equals(typeof(LDAnimation)))
            {
                LDAnimation anim = (LDAnimation)lds;
                // An animation that stops player movement is silently skipped while the player is
                // mounted.
                if (anim.stopPlayerMovement && LDScriptManager.Instance.playerMounted)
                    return;
            }

			// The coroutine runs on the calling script, so if the caller's object is deactivated
			// or destroyed before the duration ends, the target's EndScript is not called.
			if(lds.duration.Equals(0f))
			{
        	    lds.StartScript();
			}
			else
			{
				StartCoroutine(StartScriptWithDuration(lds));
			}
        }
        else
        {
            Debugger.LogForLD("Fail to find LDScript on: " + gameObject.name);
        }
    }

    /// <summary>
    /// Same target forms as TriggerScript without the "*" lookup; the single-name form checks
    /// scriptObjectParent but searches the parent argument.
    /// </summary>
    protected LDScript GetLDScript(string targetScript, GameObject parent)
    {
        if (!string.IsNullOrEmpty(targetScript))
        {
            string[] scriptComponents = targetScript.Split(':');
            if (scriptComponents.Length > 1)
            {
                return GetLDScriptInHierachy(scriptComponents[0], scriptComponents[1]);
            }
            else
            {
                if (scriptObjectParent != null)
                {
                    LDScript[] ldscripts = parent.GetComponents<LDScript>();
                    foreach (LDScript lds in ldscripts)
                    {
                        if (lds.scriptName == scriptComponents[0])
                        {
                            return lds;
                        }
                    }
                }
                return null;
            }
        }
        return null;
    }
	
	protected IEnumerator StartScriptWithDuration(LDScript ldScript)
	{

       	ldScript.StartScript();
		// Timer takes milliseconds, so a duration of 1.5 becomes 1500.
		Timer t = new Timer((int)(ldScript.duration*1000));
		while(!t.Elapsed){
			yield return null;
		}
		ldScript.EndScript();
	}

    protected IEnumerator ExtendDuration(LDScript ldScript, float time)
    {
        // time is in seconds and converted to milliseconds the same way.
        Timer t = new Timer((int)(time * 1000));
        while (!t.Elapsed)
        {
            yield return null;
        }
        ldScript.EndScript();
    }

    private bool IsInHeirarchy(GameObject go)
    {
        if (go.transform.IsChildOf(scriptObjectParent.transform) ||
            scriptObjectParent.transform.IsChildOf(go.transform))
        {
            return true;
        }
        else
        {
            return false;
        }

    }

    protected LDScript GetLDScriptInHierachy(string name, string scrName)
    {
        // The first match in traversal order wins; inactive objects are not searched.
        LDScript[] ldscripts = scriptObjectParent.GetComponentsInChildren<LDScript>();

        foreach (LDScript ldscript in ldscripts)
        {
            if (ldscript.name.Equals(name) && ldscript.scriptName.Equals(scrName))
            {
                return ldscript;
            }
        }
        return null;
    }
	
	protected void SyncNotifyStart( bool isState)
	{
		if(!MiniGameManager.Instance.isInMinigame)
		{
			// The hash of the object path names this item to other clients; nothing is sent while
			// in a minigame.
			int hashCode = this.GetObjectPath().GetHashCode();
			if(ShouldSync(hashCode)){
				SyncManager.Instance.SyncActionNotify(null,null,null,"ItemAnimate",hashCode.ToString(),AffinityConversion.ToAffinityPosition(this.transform.position),null,isState,false,null,null);
			}
		}
	}
	
	protected void SyncNotifyEnd()
	{
		
		if(!MiniGameManager.Instance.isInMinigame)
		{
			int hashCode = this.GetObjectPath().GetHashCode();
			if(ShouldSync(hashCode)){
				SyncManager.Instance.SyncActionNotify(null,null,null,"StopItemAnimate",hashCode.ToString(),AffinityConversion.ToAffinityPosition(this.transform.position),null,false,true,null,null);
			}
		}

	}
	
	protected bool ShouldSync(int code)
	{
		// Paths whose hash equals one of these four values are never synced.
		if(code == -2144197707 ||
		   code == -713163426  ||
		   code == -500085790  ||
		   code == 2007974713
		   ){
			return false;
		}
		return true;
	}


    public string GetObjectPath()
    {

        // The result is hashed by SyncNotifyStart and SyncNotifyEnd, so renaming an object or
        // script changes the identifier sent.
        if (scriptObjectParent == null)
        {
            return "defaultPath";
        }
        else
        {

            GameObject go = scriptObjectParent;
            // Starts with the owner's name and scriptName and adds a segment for each ancestor up
            // to the root.
            StringBuilder path = new StringBuilder("/" + go.name + "/" + scriptName);

            while (go.transform.parent != null)
            {
                go = go.transform.parent.gameObject;
                path.AppendFormat("/{0}{1}", go.name, path);
            }
            return path.ToString();
        }
    }

    public string GetGameObjectPath()
    {

        if (scriptObjectParent == null)
        {
            return "defaultPath";
        }
        else
        {

            GameObject go = scriptObjectParent;
            StringBuilder path = new StringBuilder("/" + go.name);

            while (go.transform.parent != null)
            {
                go = go.transform.parent.gameObject;
                path.AppendFormat("/{0}{1}", go.name, path);
            }
            return path.ToString();
        }
    }

    public string GetTriggerParentPath()
    {
        // triggerParent must be set before this is called, since its fields are read straight
        // away.
        LDSimpleTrigger trigger = triggerParent;

        if (trigger.scriptObjectParent == null)
        {
            return "/" + trigger.scriptName;
        }
        else
        {

            GameObject go = trigger.scriptObjectParent;
            // The first segment uses the trigger's own GameObject name, while the ancestor walk
            // starts from its scriptObjectParent.
            StringBuilder path = new StringBuilder("/" + trigger.gameObject.name + "/" + trigger.scriptName);

            while (go.transform.parent != null)
            {
                go = go.transform.parent.gameObject;
                path.AppendFormat("/{0}{1}", go.name, path);
            }
            return path.ToString();
        }
    }

    public bool IsDistanceValid(float triggerDistance)
    {
        // Distance counts only when mUseDistance is set; LDRandomTrigger copies its useDistance
        // into it first, and with no player every check passes.
        if (mUseDistance && PlayerController.Instance != null)
        {
            float distance = Vector3.Distance(PlayerController.Instance.position, transform.position);
            if (distance > triggerDistance)
            {
                return false;
            } 
        }
        return true;
    }
    /// <summary>
    /// Same test without the mUseDistance flag.
    /// </summary>
    public bool IsCursorDistanceValid(float triggerDistance)
    {
        if (PlayerController.Instance != null)
        {
            float distance = Vector3.Distance(PlayerController.Instance.position, transform.position);
            if (distance > triggerDistance)
            {
                return false;
            }
        }
        return true;
    }
    
    protected void SyncTrigger()
    {
        string path = GetTriggerParentPath();
        int hashCode = path.GetHashCode();
        // The hash of the trigger's path is sent only when that trigger has sync set.
        if (triggerParent.sync)
        {
            SyncManager.Instance.SyncActionNotify(null, null, null, "SyncLDTrigger", hashCode.ToString(), AffinityConversion.ToAffinityPosition(transform.position), null, true, false,null,null);
        }
    }

    protected void CleanupMaterials()
    {
		// The true argument includes inactive renderers; reading renderer.materials gives
		// per-renderer instances, and each is destroyed at once.
		Renderer[] childRenderers = scriptObjectParent.GetComponentsInChildren<Renderer>(true);
		foreach(Renderer renderer in childRenderers)
		{
			foreach(Material mat in renderer.materials)
			{
				DestroyImmediate(mat,true);
			}
		}
    }

}
