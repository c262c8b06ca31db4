/*
 * Steps a four-level light counter and announces each level by notification. Level 4 also fires
 * the shoot notification and starts a coroutine that, after a delay, announces that the dispenser
 * is off.
 */
using UnityEngine;
using System.Collections;

public class RayDispenser : MonoBehaviour
{
    private int mLevel = 0;
    private bool mLevelUpInvalid = false;

    public bool levelUpInvalid
    {
        get { return mLevelUpInvalid; }
        set { mLevelUpInvalid = value; }
    }

    public void LevelUp()
    {
        // Resetting before the increment makes levels cycle 1, 2, 3, 4, 1: a call at level 4 drops
        // to 0 and then rises to 1.
        if (mLevel > 3)
        {
            mLevel = 0;
        }

        mLevel++;

        switch (mLevel)
        {
            case 1:
                NotificationService<bool>.Notify("RayDispenserLightLevel1", true);
                break;
            case 2:
                NotificationService<bool>.Notify("RayDispenserLightLevel2", true);
                break;
            case 3:
                NotificationService<bool>.Notify("RayDispenserLightLevel3", true);
                break;
            case 4:
                NotificationService<bool>.Notify("RayDispenserLightLevel4", true);
                NotificationService<bool>.Notify("RayDispenserShootClient", true);
                StartCoroutine(RayDispenserTurnOff(3));
                break;
            default:
                Debugger.LogError("Ray Dispenser level is invalid " + mLevel);
                break;
        }
    }

    public int GetLevel()
    {
        return mLevel;
    }

    protected IEnumerator RayDispenserTurnOff(float time)
    {
        // The flag is raised for the whole wait and cleared only after RayDispenserOff is sent;
        // LevelUp itself does not read it.
        mLevelUpInvalid = true;

        yield return new WaitForSeconds(time);

        NotificationService<bool>.Notify("RayDispenserOff", true);

        mLevelUpInvalid = false;
    }
}
