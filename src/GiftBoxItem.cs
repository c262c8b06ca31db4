/*
 * Plays the reward sequence for a collected dynamic-surprise gift box. StartScript broadcasts
 * "GiftCollected" with this box and fires the CollectDynamicSurprise rule event. GiftingSvcManager
 * hears that notification, claims the surprise and hands the awards back through StartDSSequence.
 * StartDSSequence loads the award prefab, and DSRewardLoaded stores it and calls AwardDSSequence,
 * which runs a four-second timeline that locks input and the player camera, shows the reward, then
 * restores them.
 */
using System.Collections.Generic;
using UnityEngine;

public class GiftBoxItem : LDScript
{
    /// <summary>
    /// Static, so every GiftBoxItem shares it and each load overwrites it; AwardDSSequence does
    /// nothing while it is null.
    /// </summary>
    private static GameObject DSReward = null;

    #region LDSCRIPT OVERRIDES
    void Start()
    {
        scriptName = "GiftCall";
    }

    public override void StartScript()
    {
        NotificationService<GameObject>.Notify("GiftCollected", gameObject);
        RuleEngineEventManager.Instance.PerformEvent(RuleEngineEventManager.Actions.CollectDynamicSurprise, string.Empty);
    }

    public override void EndScript()
    {

    }
    #endregion

    // Called from ClaimDSHandler in GiftingSvcManager once awards have returned.
    public void StartDSSequence(List<GSFAssetContainer> assetContainer)
    {
        // Only the first award container is used; an empty list only logs its count.
        if (assetContainer.Count > 0 && assetContainer[0] != null)
        {
            List<GSFAsset> tAssetList;
            assetContainer[0].assetMap.TryGetValue("Prefab_Unity3D", out tAssetList);
            if (tAssetList != null && tAssetList.Count > 0)
            {
                DSReward = null;
                // Loads the first prefab asset and sends the result to DSRewardLoaded, where a
                // result that is not a GameObject becomes null, so no sequence plays.
                DownloadManager.LoadAsset(tAssetList[0], DSRewardLoaded, typeof(GameObject), null, false);
            }
            else
            {
                Debug.LogError("Did not find prefab in award");
            }
        }
        else
        {
            Debug.LogError("Assets in response: " + assetContainer.Count);
        }
    }

    public void DSRewardLoaded(string path, object pGameObject, object param)
    {
        DSReward = pGameObject as GameObject;
        AwardDSSequence();
    }

    public void AwardDSSequence()
    {
        if (DSReward != null)
        {
            TimeLine tTimeLine = new TimeLine("DS Reward");
            // Input is locked and the name tag hidden before the timeline starts; the step at 4
            // seconds undoes both and reactivates the camera deactivated here.
            PlayerController.ignoreInput = true;

            //hide Player name
            EntityName nameTag = PlayerController.Instance.gameObject.GetComponent<EntityName>();
            if (nameTag != null)
            {
                nameTag.visible = false;
            }

            PlayerControllerCamera playerCamScript = FindObjectOfType(typeof(PlayerControllerCamera)) as PlayerControllerCamera;
            CameraController.Instance.Deactivate(playerCamScript);

            // Captured by the timeline steps: set at 1 second and destroyed at 4.
            Object DSRewardInstance = null;
            tTimeLine.Add(0f, new TimeLineAction((TimeLineAction a) =>
            {
                PlayerController.ignoreInput = true;
                TeleportationSmoke.Instance.Display(gameObject.transform.position);
                PlayerController.Instance.gameObject.transform.LookAt(gameObject.transform.position);
            }));
            tTimeLine.Add(1f, new TimeLineAction((TimeLineAction a) =>
            {
                if (DSReward != null)
                {
                    Vector3 lookAngles = Quaternion.LookRotation(CameraController.Instance.position - gameObject.transform.position).eulerAngles;
                    // Keeps the prefab's own x and z tilt but takes the yaw that faces the camera;
                    // a camera due +x of the box gives a yaw of 90 degrees.
                    Quaternion newDirection = Quaternion.Euler(DSReward.transform.rotation.eulerAngles.x, lookAngles.y, DSReward.transform.rotation.eulerAngles.z);
                    DSRewardInstance = Instantiate(DSReward, gameObject.transform.position, newDirection);
                }
                PlayerController.Instance.gameObject.SendMessage("OnAnimation", "cheer", SendMessageOptions.DontRequireReceiver);
            }));
            tTimeLine.Add(4f, new TimeLineAction((TimeLineAction a) =>
            {
                if (nameTag != null)
                {
                    nameTag.visible = true;
                }
                Destroy(DSRewardInstance);
                CameraController.Instance.Activate(playerCamScript);
                PlayerController.ignoreInput = false;
            }));

            tTimeLine.Start();
        }
    }
}
