/*
 * Plays a one-off cheer clip on a newly chosen avatar, then returns it to its first idle clip and
 * tells the avatar switcher that the cheer is over. Start picks the path: wait out the cheer
 * clip's length before restoring idle, or restore idle at once when the clip is missing.
 */
using UnityEngine;
using System.Collections;

public class AvatarChosenAnim : MonoBehaviour
{
    public string mCheerAnim = "cheer";
    
    // Use this for initialization
    void Start()
    {
        Animation animation = gameObject.GetComponentInChildren<Animation>();
        animation.Stop();
        if (animation.GetClip(mCheerAnim) != null)
        {
            // Tells components on this object that handle OnAnimation which clip to play; no
            // handler is required.
            SendMessage("OnAnimation", mCheerAnim, SendMessageOptions.DontRequireReceiver);
            StartCoroutine(RestoreIdle(animation.GetClip(mCheerAnim).length));
        }
        else
        {
            Debugger.LogWarning("Could not find " + mCheerAnim + " animation.");
            RestoreIdle();
        }
        // Disabling does not stop the coroutine started above, so RestoreIdle still runs after the
        // wait.
        this.enabled = false;
    }

    private IEnumerator RestoreIdle(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        RestoreIdle();
    }

    private void RestoreIdle()
    {
        Animation animation = gameObject.GetComponentInChildren<Animation>();
        CharacterAnimations anims = gameObject.GetComponent<CharacterAnimations>();
        // With no idles this logs an error, but the camera flag, switcher call and self-destroy
        // below still run.
        if (anims.idles.Length == 0)
        {
            Debugger.LogError("Error: Character Animations script doesn't have an idle animation.");
        }
        else
        {
            // Random.value lies in [0,1], so the idle starts partway through, e.g. 0.4 of a 2 s
            // clip starts it at 0.8 s.
            animation[anims.idles[0].name].time = Random.value * animation[anims.idles[0].name].length;
            animation.PlayQueued(anims.idles[0].name, QueueMode.CompleteOthers);
        }
        PlayerControllerCamera.doReset = false;
        DressAvatarManager.Instance.AvatarSwitcher.OnCheerFinish();
        Destroy(this);
    }
}
