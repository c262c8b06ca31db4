using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// General task configuration class. Singleton class which handles loading and retreiving configuration for medium tasks.
/// </summary>
public class GeneralTaskConfiguration
{
    #region Instance

    private const string minDistanceUVSpeedName = "mindistanceuvspeed";
    private const string medDistanceUVSpeedName = "meddistanceuvspeed";
    private const string maxDistanceUVSpeedName = "maxdistanceuvspeed";

    /// <summary>
    /// Gets the singleton instance.
    /// </summary>
    /// <value>
    /// The instance.
    /// </value>
    public static readonly GeneralTaskConfiguration Instance = new GeneralTaskConfiguration();

    private const string mConstFileName = "GeneralTaskConfiguration.txt";
    private const string mConstArrowHint = "arrowhint";
    private const string mConstMinDistanceR = "mindistancer";
    private const string mConstMinDistanceG = "mindistanceg";
    private const string mConstMinDistanceB = "mindistanceb";

    private const string mConstMediumDistanceR = "mediumdistancer";
    private const string mConstMediumDistanceG = "mediumdistanceg";
    private const string mConstMediumDistanceB = "mediumdistanceb";

    private const string mConstMaxDistanceR = "maxdistancer";
    private const string mConstMaxDistanceG = "maxdistanceg";
    private const string mConstMaxDistanceB = "maxdistanceb";

    private const string mConstMinDistanceValue = "mindistancevalue";
    private const string mConstMedDistanceValue = "meddistancevalue";
    private const string mConstMaxDistanceValue = "maxdistancevalue";

    private const string mConstActivatedTime = "activatedtime";
    private const string mConstActivationTime = "activationtime";
    private const string mConstFadeTime = "fadetime";
    private const string mConstMultiplySize = "multiplysize";

    private const string mConstAwardConfiguration = "awardconfiguration";
    private const string mConstSmokeExplosionTime = "smokeexplosiontime";
    private const string mConstAnimationOverPlayerTime = "animationoverplayertime";
    private const string mConstEndOverCameraTime = "endovercameratime";
    private const string mConstBackToOriginalCameraTime = "backtooriginalcameratime";

    //Changes to arrow hint and treasure trigger
    private const string mConstTreasureTriggerDistance = "treasuretriggerdistance";

    #endregion

    /// <summary>
    /// Enumaration of arrow hint color.
    /// </summary>
    private enum ArrowColor
    {
        ColorR = 0,
        ColorG = 1,
        ColorB = 2
    }

    /// <summary>
    /// Gets or sets the minimum distance uv speed.
    /// </summary>
    /// <value>
    /// The minimum distance uv speed.
    /// </value>
    public float minDistanceUVSpeed = -0.5f;

    /// <summary>
    /// Gets or sets the medium distance uv speed.
    /// </summary>
    /// <value>
    /// The medium distance uv speed.
    /// </value>
    public float medDistanceUVSpeed = -0.3f;

    /// <summary>
    /// Gets or sets the maximum distance uv speed.
    /// </summary>
    /// <value>
    /// The maximum distance uv speed.
    /// </value>
    public float maxDistanceUVSpeed = -0.1f;

    /// <summary>
    /// Gets or sets the min distance color.
    /// </summary>
    /// <value>
    /// The min distance color.
    /// </value>
    public HSBColor minDistanceColor;

    /// <summary>
    /// Gets or sets the color of the med distance.
    /// </summary>
    /// <value>
    /// The color of the med distance.
    /// </value>
    public HSBColor medDistanceColor;

    /// <summary>
    /// Gets or sets the color of the maximum distance.
    /// </summary>
    /// <value>
    /// The color of the maximum distance.
    /// </value>
    public HSBColor maxDistanceColor;

    /// <summary>
    /// Gets or sets the m min distance value.
    /// </summary>
    /// <value>
    /// The m min distance value.
    /// </value>
    public int mMinDistanceValue;

    /// <summary>
    /// Gets or sets the m med distance value.
    /// </summary>
    /// <value>
    /// The m med distance value.
    /// </value>
    public int mMedDistanceValue;

    /// <summary>
    /// Gets or sets the m maximum distance value.
    /// </summary>
    /// <value>
    /// The m maximum distance value.
    /// </value>
    public int mMaxDistanceValue;

    /// <summary>
    /// Gets or sets the activated time.
    /// </summary>
    /// <value>
    /// The activated time.
    /// </value>
    public int mActivatedTime;

    /// <summary>
    /// Gets or sets the activation time.
    /// </summary>
    /// <value>
    /// The activation time.
    /// </value>
    public int mActivationTime;

    /// <summary>
    /// Gets or sets the fade time.
    /// </summary>
    /// <value>
    /// The fade time.
    /// </value>
    public int mFadeTime;

    /// <summary>
    /// Gets or sets the smoke explosion time.
    /// </summary>
    /// <value>
    /// The smoke explosion time.
    /// </value>
    public float mSmokeExplosionTime;

    /// <summary>
    /// Gets or sets the animation over player time.
    /// </summary>
    /// <value>
    /// The animation over player time.
    /// </value>
    public float mAnimationOverPlayerTime;

    /// <summary>
    /// Gets or sets the end over camera time.
    /// </summary>
    /// <value>
    /// The end over camera time.
    /// </value>
    public float mEndOverCameraTime;

    /// <summary>
    /// Gets or sets the back to original camera time.
    /// </summary>
    /// <value>
    /// The back to original camera time.
    /// </value>
    public float mBackToOriginalCameraTime;

    //Camera treasure trigger distance
    public float mTreasureTriggerDistance;

    /// <summary>
    /// Gets or sets the m multiply size.
    /// </summary>
    /// <value>
    /// The m multiply size.
    /// </value>
    public float mMultiplySize;

    /// <summary>
    /// Initializes this instance.
    /// </summary>
    public void Init()
    {
        // The file is loaded asynchronously; every field below keeps its initializer or previous
        // value until OnJsonLoaded runs.
        DownloadManager.LoadAsset(mConstFileName, OnJsonLoaded, typeof(TreeNode), null, true);
    }

    private Dictionary<ArrowColor, string> mMinDistanceColors = new Dictionary<ArrowColor, string>();
    private Dictionary<ArrowColor, string> mMedDistanceColors = new Dictionary<ArrowColor, string>();
    private Dictionary<ArrowColor, string> mMaxDistanceColors = new Dictionary<ArrowColor, string>();

    /// <summary>
    /// Called when load json is completed.
    /// </summary>
    /// <param name="path">The path.</param>
    /// <param name="pJsonFileContent">Content of the p json file.</param>
    /// <param name="param">The parameter.</param>
    private void OnJsonLoaded(string path, object pJsonFileContent, object param)
    {
        // Assumes the asset loaded as a TreeNode; any other type leaves root null and the loop
        // throws.
        TreeNode root = pJsonFileContent as TreeNode;

        // Only the grandchildren of the root are inspected, so the two sections must sit exactly
        // two levels down; deeper or shallower placement is silently ignored.
        foreach (TreeNode firstChild in root.children)
        {
            foreach (TreeNode secondChild in firstChild.children)
            {
                // Tags are compared in lower case, so the file may use any casing while the
                // constants must stay all lower case.
                if (secondChild.tag.ToString().ToLower() == mConstArrowHint)
                {
                    foreach (TreeNode fChild in secondChild.children)
                    {
                        switch (fChild.tag.ToString().ToLower())
                        {
                            case minDistanceUVSpeedName:
                                minDistanceUVSpeed = fChild.AsFloat();
                                break;
                            case medDistanceUVSpeedName:
                                medDistanceUVSpeed = fChild.AsFloat();
                                break;
                            case maxDistanceUVSpeedName:
                                maxDistanceUVSpeed = fChild.AsFloat();
                                break;
                            case mConstMinDistanceR:
                                // Dictionary.Add throws on a duplicate key, so a repeated colour
                                // field in the file, or a second load without CleanUp in between,
                                // raises an exception.
                                mMinDistanceColors.Add(ArrowColor.ColorR, fChild.value.ToString());
                                break;
                            case mConstMinDistanceG:
                                mMinDistanceColors.Add(ArrowColor.ColorG, fChild.value.ToString());
                                break;
                            case mConstMinDistanceB:
                                mMinDistanceColors.Add(ArrowColor.ColorB, fChild.value.ToString());
                                break;
                            case mConstMediumDistanceR:
                                mMedDistanceColors.Add(ArrowColor.ColorR, fChild.value.ToString());
                                break;
                            case mConstMediumDistanceG:
                                mMedDistanceColors.Add(ArrowColor.ColorG, fChild.value.ToString());
                                break;
                            case mConstMediumDistanceB:
                                mMedDistanceColors.Add(ArrowColor.ColorB, fChild.value.ToString());
                                break;
                            case mConstMaxDistanceR:
                                mMaxDistanceColors.Add(ArrowColor.ColorR, fChild.value.ToString());
                                break;
                            case mConstMaxDistanceG:
                                mMaxDistanceColors.Add(ArrowColor.ColorG, fChild.value.ToString());
                                break;
                            case mConstMaxDistanceB:
                                mMaxDistanceColors.Add(ArrowColor.ColorB, fChild.value.ToString());
                                break;
                            case mConstMinDistanceValue:
                                // A direct cast requires the stored value to be a boxed int; a
                                // value held as a float or string throws InvalidCastException
                                // rather than converting.
                                mMinDistanceValue = (int)fChild.value;
                                break;
                            case mConstMedDistanceValue:
                                mMedDistanceValue = (int)fChild.value;
                                break;
                            case mConstMaxDistanceValue:
                                mMaxDistanceValue = (int)fChild.value;
                                break;
                            case mConstActivatedTime:
                                mActivatedTime = (int)fChild.value;
                                break;
                            case mConstActivationTime:
                                mActivationTime = (int)fChild.value;
                                break;
                            case mConstFadeTime:
                                mFadeTime = (int)fChild.value;
                                break;
                            case mConstMultiplySize:
                                // Convert.ToSingle accepts numeric or parseable string values,
                                // unlike the int casts above.
                                mMultiplySize = Convert.ToSingle(fChild.value);
                                break;
                            case mConstTreasureTriggerDistance:
                                mTreasureTriggerDistance = fChild.AsFloat();
                                break;
                            default:
                                // Unknown fields only warn, so a misspelled key leaves its field
                                // at the default instead of failing.
                                Debugger.LogWarning("There is an extra field " + fChild.tag.ToString() + " in the Arrow hint part of the JSON File.");
                                break;
                        }
                    }
                }
                else if (secondChild.tag.ToString().ToLower() == mConstAwardConfiguration)
                {
                    foreach (TreeNode fChild in secondChild.children)
                    {
                        switch (fChild.tag.ToString().ToLower())
                        {
                            case mConstSmokeExplosionTime:
                                mSmokeExplosionTime = System.Convert.ToSingle(fChild.value);
                                break;
                            case mConstAnimationOverPlayerTime:
                                mAnimationOverPlayerTime = System.Convert.ToSingle(fChild.value);
                                break;
                            case mConstEndOverCameraTime:
                                mEndOverCameraTime = System.Convert.ToSingle(fChild.value);
                                break;
                            case mConstBackToOriginalCameraTime:
                                mBackToOriginalCameraTime = System.Convert.ToSingle(fChild.value);
                                break;
                            default:
                                Debugger.LogWarning("There is an extra field " + fChild.tag.ToString() + " in the Award Configuration part of the JSON File.");
                                break;
                        }
                    }
                }
            }
        }

        // Each channel is read as an integer 0..255 and scaled to 0..1; for example 255, 128, 0
        // becomes (1, 0.502, 0). All nine colour keys must be present or the indexer throws
        // KeyNotFoundException.
        minDistanceColor = new HSBColor(new Color(Convert.ToInt32(mMinDistanceColors[ArrowColor.ColorR]) / 255f, Convert.ToInt32(mMinDistanceColors[ArrowColor.ColorG]) / 255f, Convert.ToInt32(mMinDistanceColors[ArrowColor.ColorB]) / 255f));
        medDistanceColor = new HSBColor(new Color(Convert.ToInt32(mMedDistanceColors[ArrowColor.ColorR]) / 255f, Convert.ToInt32(mMedDistanceColors[ArrowColor.ColorG]) / 255f, Convert.ToInt32(mMedDistanceColors[ArrowColor.ColorB]) / 255f));
        maxDistanceColor = new HSBColor(new Color(Convert.ToInt32(mMaxDistanceColors[ArrowColor.ColorR]) / 255f, Convert.ToInt32(mMaxDistanceColors[ArrowColor.ColorG]) / 255f, Convert.ToInt32(mMaxDistanceColors[ArrowColor.ColorB]) / 255f));
    }
		
    /// <summary>
    /// Cleanups this instance.
    /// </summary>
    public void CleanUp()
    {
        // Emptying the dictionaries lets the next OnJsonLoaded add the colour keys again without
        // duplicate-key errors.
        mMinDistanceColors.Clear();
        mMinDistanceColors = new Dictionary<ArrowColor, string>();

        mMedDistanceColors.Clear();
        mMedDistanceColors = new Dictionary<ArrowColor, string>();

        mMaxDistanceColors.Clear();
        mMaxDistanceColors = new Dictionary<ArrowColor, string>();
    }
}
