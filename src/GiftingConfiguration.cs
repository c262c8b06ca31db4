/*
 * Loads gifting settings from a JSON text asset into one shared instance. Init asks
 * DownloadManager for the file as a TreeNode tree, and OnJsonLoaded walks each top-level object.
 * It matches section fields (gifts, gift pile, gift NPC) by lowercase tag and copies recognized
 * settings into the public fields. Until that callback runs every value is zero, and settings
 * missing from the file keep their previous values. GiftingSvcManager reads the pile thresholds
 * and the gift expiry time.
 */
using System;
using UnityEngine;

public class GiftingConfiguration
{
    private const string mConstFileName = "GiftingConfiguration.txt";
    private const string mConstGiftsConfiguration = "gifts";
    private const string mGiftExpireTime = "giftexpiretime";
    private const string mConstGiftPileConfiguration = "giftpileconfiguration";
    private const string mMediumPile = "mediumpile";
    private const string mLargePile = "largepile";
    private const string mConstGiftNPCConfiguration = "giftnpcconfiguration";
    private const string mConstSmokeExplosionTime = "smokeexplosiontime";
    private const string mConstAnimationOverPlayerTime = "animationoverplayertime";
    private const string mConstEndOverCameraTime = "endovercameratime";
    private const string mConstBackToOriginalCameraTime = "backtooriginalcameratime";

    /// <summary>
    /// The single shared instance; GiftingSvcManager.Start calls Init on it before the values are
    /// used.
    /// </summary>
    public static readonly GiftingConfiguration Instance = new GiftingConfiguration();
    //Gifts
    public int mGiftExpireTimeValue;
    //pile
    public int mMediumPileValue;
    /// <summary>
    /// Together with mMediumPileValue, sets the pile thresholds: counts below medium get the small
    /// pile, counts below large get the medium pile, and all others get the large one.
    /// </summary>
    public int mLargePileValue;
    //Gift NPC
    public float mSmokeExplosionTime;
    public float mAnimationOverPlayerTime;
    public float mEndOverCameraTime;
    public float mBackToOriginalCameraTime;

    public void Init()
    {
        // The parsed tree is delivered to OnJsonLoaded; the fields stay zero until then.
        DownloadManager.LoadAsset(mConstFileName, OnJsonLoaded, typeof(TreeNode), null,true);
    }

    private void OnJsonLoaded(string path, object pJsonFileContent, object param)
    {
        // Expects a TreeNode root whose children are objects, each holding section fields whose
        // own children are the individual settings.
        foreach (TreeNode jsonObject in (pJsonFileContent as TreeNode).children)
        {
            foreach (TreeNode field in jsonObject.children)
            {
                // Tags are compared lowercased, so any capitalization matches. The three section
                // checks are separate ifs, so a repeated section overwrites earlier values.
                if (field.tag.ToString().ToLower() == mConstGiftsConfiguration)
                {

                    // Parse fields of definition
                    foreach (TreeNode fieldInDefinition in field.children)
                    {
                        string tTag = fieldInDefinition.tag.ToString().ToLower();
                        switch (tTag)
                        {
                            case mGiftExpireTime:
                                // An unboxing cast, so the parsed value must be a boxed int,
                                // unlike the NPC timings below, which Convert.ToSingle accepts
                                // from any numeric type.
                                mGiftExpireTimeValue = (int)fieldInDefinition.value;
                                break;
                            default:
                                // Unknown settings only raise a warning, and parsing goes on.
                                Debugger.LogWarning("There is an extra field " + fieldInDefinition.tag.ToString() + " in the gifts part of the JSON File.");
                                break;

                        }
                    }
                }

                if (field.tag.ToString().ToLower() == mConstGiftPileConfiguration)
                {

                    // Parse fields of definition
                    foreach (TreeNode fieldInDefinition in field.children)
                    {
                        string tTag = fieldInDefinition.tag.ToString().ToLower();
                        switch (tTag)
                        {
                            case mMediumPile:
                                mMediumPileValue = (int)fieldInDefinition.value;
                                break;
                            case mLargePile:
                                mLargePileValue = (int)fieldInDefinition.value;
                                break;
                            default:
                                Debugger.LogWarning("There is an extra field " + fieldInDefinition.tag.ToString() + " in the gift Pile part of the JSON File.");
                                break;

                        }
                    }
                }
                if (field.tag.ToString().ToLower() == mConstGiftNPCConfiguration)
                {

                    // Parse fields of definition
                    foreach (TreeNode fieldInDefinition in field.children)
                    {
                        string tTag = fieldInDefinition.tag.ToString().ToLower();
                        switch (tTag)
                        {
                            case mConstSmokeExplosionTime:
                                mSmokeExplosionTime = Convert.ToSingle(fieldInDefinition.value);
                                break;
                            case mConstAnimationOverPlayerTime:
                                mAnimationOverPlayerTime = Convert.ToSingle(fieldInDefinition.value);
                                break;
                            case mConstEndOverCameraTime:
                                mEndOverCameraTime = Convert.ToSingle(fieldInDefinition.value);
                                break;
                            case mConstBackToOriginalCameraTime:
                                mBackToOriginalCameraTime = Convert.ToSingle(fieldInDefinition.value);
                                break;
                            default:
                                Debugger.LogWarning("There is an extra field " + fieldInDefinition.tag.ToString() + " in the gift npc part of the JSON File.");
                                break;

                        }
                    }
                }
            }
        }
    }
}
