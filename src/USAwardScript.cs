/*
 * Presents an awarded object in the world. Start turns it toward the main camera and scales it to
 * fit. It then gives the object a trigger collider and lifts it to rest on its base.
 * SetupAwardLabels adds "You received..." and award-name labels that follow the object, pins the
 * XP meter to the player and the RP meter to the task NPC, then starts both meters. Orientation
 * and labels apply only when awardName was set before Start. xpMeter and rpMeter must be assigned,
 * since SetupAwardLabels uses them directly. Clicking destroys the object, and OnDestroy tears
 * down the labels and meters.
 */
using UnityEngine;

public class USAwardScript : MonoBehaviour
{
    private const string mAwardText = "You received...";

    private const string cFontName = "FONT 20 Privaza AW Titling";
    public Task task;
	
	/// <summary>
	/// Setting this after the labels exist also updates the bottom label's text.
	/// </summary>
	public string awardName
	{
		get{ return mAwardName; }
		set{ 
			mAwardName = value;
			if (mLabelBottom != null)
			{
				mLabelBottom.text = value;
			}
		}
	}
	/// <summary>
	/// Extra Euler rotation applied in Start after the object faces the camera.
	/// </summary>
	public Vector3 rotation
	{
		get{ return mRotation; }
		set{ mRotation = value; }
	}
    private string mAwardName;
    private UILabel mLabel;
    private UILabel mLabelBottom;
    private Vector3 mRotation = Vector3.zero;

    private UIWidget mWidget;
    private UIWidget radialLevel;
    private bool mIsMountPointItem;
	


    public ProgressMeter xpMeter;
    public ProgressMeter rpMeter;
	
	
	
    void Start()
    {
        if (mAwardName != null)
        {
            AvatarSlot avatarSlot = GetComponent<AvatarSlot>();

            // Items for slots other than the body lie rotated -90° about z, and their parent faces
            // the camera instead of the item.
            if (avatarSlot != null && avatarSlot.mountPoint != AvatarEquipSlot.BODY)
            {
                mIsMountPointItem = true;

                Quaternion quaternion;
                quaternion = new Quaternion();

                quaternion.eulerAngles = new Vector3(0, 0, -90);
                transform.rotation = quaternion;
                if (transform.parent != null)
                {
                    transform.parent.transform.LookAt(Camera.main.transform);
                }
            }

            if (!mIsMountPointItem)
            {
                transform.LookAt(Camera.main.transform);
            }

            transform.Rotate(mRotation);

            // Scale object down if it is too big
            Renderer[] renderers = GetComponentsInChildren<Renderer>();
            Vector3 size = Vector3.zero;
            // Keeps the largest renderer bounds by magnitude. Bounds of (1,2,2) have magnitude 3,
            // so the object is scaled by 1/3.
            for (int i = renderers.Length - 1; i >= 0; --i)
            {
                Renderer ren = renderers[i];

                if (size.magnitude < ren.bounds.size.magnitude)
                {
                    size = ren.bounds.size;
                }
            }

            if (size.magnitude > 1.0f)
            {
                transform.localScale *= 1.0f / size.magnitude;
            }

            if (GetComponent<Collider>() == null)
            {
                Renderer ren = gameObject.GetComponentInChildren<Renderer>();
                BoxCollider boxCollider = gameObject.AddComponent<BoxCollider>();

                // Fits the box to the first child renderer's bounds; subtracting the position
                // turns the world center into a local offset.
                boxCollider.center = ren.bounds.center - boxCollider.transform.position;
                boxCollider.extents = ren.bounds.extents;
            }

            // Raising the object by half its height puts its bottom where its center was.
            transform.position += Vector3.up*GetComponent<Collider>().bounds.extents.y;
            GetComponent<Collider>().isTrigger = true;

            // Scale object down if it is too big
            if (GetComponent<Collider>().bounds.size.y > 0.5)
            {
                // A height of 1.25 gives a scale of 0.4, which brings the object to a height of
                // 0.5.
                float scale = 0.5f / GetComponent<Collider>().bounds.size.y;

                transform.localScale *= scale;
            }
        }
        		
		SetupAwardLabels();
    }

    private void SetupAwardLabels()
    {
        
		mWidget = UIManager.Instance.root.AddWidget<UIWidget>("Reward GUI");
        radialLevel = UIManager.Instance.root.FindWidget("root uiwidget Radial_LevelUp_Meter_Layout");
        if (radialLevel != null)
            radialLevel.visible = true;
        
        if (mAwardName != null)
        {
			
            mLabel = mWidget.AddWidget<UILabel>("Top Text");
            mLabel.font = UIManager.Instance.GetFont(cFontName);
            mLabel.text = mAwardText;
            mLabel.textColor = Color.green;
            mLabel.alignment = TextAnchor.LowerCenter;
            mLabel.shadow = true;

            USFollowTransform followTransform;
            Transform target = this.transform;

            if (mIsMountPointItem && transform.parent != null)
            {
                target = transform.parent;
            }

            followTransform = mLabel.AddScript<USFollowTransform>();
            followTransform.target = target;
            // The top label sits 0.01 above the collider's top edge. The center term corrects for
            // the collider not being centered on the target.
            followTransform.offset = target.up * (GetComponent<Collider>().bounds.extents.y + (GetComponent<Collider>().bounds.center.y - target.position.y) + 0.01f);

            mLabelBottom = mWidget.AddWidget<UILabel>("Bottom Text");
            if (mAwardName != null)
            {
                mLabelBottom.text = mAwardName;
            }
            mLabelBottom.font = UIManager.Instance.GetFont(cFontName);
            mLabelBottom.textColor = Color.green;
            mLabelBottom.alignment = TextAnchor.LowerCenter;
            mLabelBottom.shadow = true;

            followTransform = mLabelBottom.AddScript<USFollowTransform>();
            followTransform.target = target;
            // The bottom label mirrors the top one, sitting 0.01 below the collider's bottom edge.
            followTransform.offset = target.up * (-GetComponent<Collider>().bounds.extents.y + (GetComponent<Collider>().bounds.center.y - target.position.y) - 0.01f);
        }
		
		USFollowTransform followT = radialLevel.FindWidget("XP Radial Meter").AddScript<USFollowTransform>();
        (radialLevel.FindWidget("Xp Text") as UITextArea).text = xpMeter.pointsEarned.ToString();
		followT.target = PlayerController.Instance.transform;
		followT.offset = new Vector3(0.0f,0.65f,0.0f);
		
		followT = radialLevel.FindWidget("RP Radial Meter").AddScript<USFollowTransform>();
        (radialLevel.FindWidget("RP Text") as UITextArea).text = rpMeter.pointsEarned.ToString();
		// The RP meter follows the NPC of the viewed task, falling back to the current task.
		followT.target = (TaskController.Instance.viewingTask ?? TaskController.Instance.currentTask).NpcController.transform;
		followT.offset = new Vector3(0.0f,0.65f,0.0f);
		
		// Both meters start only after their point texts and follow targets are in place.
		xpMeter.StartMeter(true);
		rpMeter.StartMeter(true);
    }

    public void OnMouseUp()
    {
        Destroy(gameObject);
    }

    public void OnDestroy()
    {
        if (mWidget != null)
        {
            mWidget.DestroySelf();
        }

        if (xpMeter != null)
        {
            xpMeter.Destroy();
        }

        if (rpMeter != null)
        {
            rpMeter.Destroy();
        }

        if (radialLevel != null)
        {
            // Hides the shared radial layout that SetupAwardLabels made visible.
            radialLevel.visible = false;
        }
    }

   
}
