/*
 * Runs an intro character creator where the player picks an avatar, then a shirt and pants, then a
 * name, and finally hands the chosen avatar to the PlayerController. Buttons reach it through the
 * static Instance and pass a MoveType naming the stage they change; IntroAvatarSelect calls
 * Select. Avatar steps start a turn of this object that Update animates, while clothing steps
 * enable or disable SkinnedMeshRenderers on AvatarSlot children whose names contain the current
 * index. The first enable and first disable only cache data and start the background blur; later
 * ones pause the player, gather buttons and unpause. Select with Avatars must run before clothing
 * changes or the final step, because it fills playerAnim, mTorso and mLegs.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Intro avatar rotator.
/// </summary>
public class IntroAvatarRotator : MonoBehaviour
{
    /// <summary>
    /// Cycle position for one clothing kind: currentIndex 0 means nothing is worn and the bare body
    /// piece shows, and 1 through clothesCount picks the slots whose names contain that number.
    /// </summary>
    public class IntroClothing
    {
        public int currentIndex;
        public int clothesCount;
    }

    /// <summary>
    /// Stage passed in by buttons; Select treats any value other than Avatars, Pants and Shirts,
    /// here Name, as the final confirm.
    /// </summary>
    public enum MoveType{
        Pants,
        Shirts,
        Avatars,
        Name
    }
    
    /// <summary>
    /// Can be set from outside to ask for a blur; Update clears it after one request, and when that
    /// blur finishes DoneBlurTwo hides disableGameObjects.
    /// </summary>
    public bool startBlur;
    // buttons
    private GameObject mBtnsAvatar;
    /// <summary>
    /// Parent objects of the avatar and clothing select buttons, found in OnEnable; Select and Back
    /// swap which group is active, and Back reads mBtnsClothing.active to tell which stage the
    /// player is on.
    /// </summary>
    private GameObject mBtnsClothing;
    // pants and shirts
    GameObject mCharacterNameGO;
    /// <summary>
    /// Bare leg child of the chosen avatar, set in Select; it is shown whenever the pants index is
    /// 0.
    /// </summary>
    GameObject mLegs;
    /// <summary>
    /// Clip names of the player's Animation, filled once on the first Select(Avatars) and used by
    /// the final Select to copy those clips onto the chosen avatar.
    /// </summary>
    private string[] clipNames;
    // math
    private bool first = true;
    /// <summary>
    /// Turn for one avatar step in radians, a full circle split by the avatar count; with 4 avatars
    /// it is 360/4 = 90 degrees, about 1.571.
    /// </summary>
    private float angleDiff;
    /// <summary>
    /// Signed total turn of the current rotation, negative for RotateLeft and positive for
    /// RotateRight.
    /// </summary>
    private float finalAngle;
    /// <summary>
    /// The chosen avatar object; clothing cycling and the final Select act on its slots, so it
    /// stays null until Select(Avatars) runs.
    /// </summary>
    private GameObject playerAnim;
    /// <summary>
    /// The avatar whose selected flag is true; left and right steps move the flag from it to the
    /// neighbour.
    /// </summary>
    private IntroAvatarSelectable mSelected;
    private string mCharacterNameString = "NameSequence";
    /// <summary>
    /// Background plane found after the first blur finishes, hidden then and reactivated by later
    /// enables.
    /// </summary>
    private GameObject mBlurBackground;
    /// <summary>
    /// Holds the PauseController that keeps the player paused while this screen is up; created on a
    /// later enable and destroyed in OnDisable.
    /// </summary>
    private GameObject mPausePlayer;
    /// <summary>
    /// Taken from PlayerController.Instance in OnEnable; Select needs it for clips, reparenting and
    /// the clothes lookup.
    /// </summary>
    public PlayerController mPC;
    /// <summary>
    /// The first disable starts the blur and clears this flag; every later disable removes the blur
    /// and unpauses.
    /// </summary>
    private bool firstDisable = true;
    /// <summary>
    /// Torso children of the chosen avatar, rebuilt on each Select(Avatars) and shown when the
    /// shirt index is 0.
    /// </summary>
    private List<GameObject> mTorso = new List<GameObject>();
    /// <summary>
    /// Objects whose renderers are turned off while the blur is up and back on by RemoveBlur.
    /// </summary>
    public List<GameObject> disableGameObjects = new List<GameObject>();
    /// <summary>
    /// Progress of the current turn from 0 to 1; starting at 1 means idle, and a value below 1
    /// makes avatar rotations return early.
    /// </summary>
    private float currentTime = 1f;
    /// <summary>
    /// Seconds a full avatar turn takes; Update divides deltaTime by it.
    /// </summary>
    private float totalTime = 0.5f;
    // avatar selection
    private int min = 100;
    /// <summary>
    /// Lowest and highest AvatarIndex seen in OnEnable; the start values 100 and -1 let the first
    /// index between them replace both.
    /// </summary>
    private int max = -1;
    // more difficult pants and shirts
    private IntroClothing mPants = new IntroClothing();
    private IntroClothing mShirts = new IntroClothing();

    /// <summary>
    /// Every selectable avatar, collected on the first Select(Avatars) so Back can reactivate the
    /// ones Select hid.
    /// </summary>
    private List<GameObject> mAvatars = new List<GameObject>();
    /// <summary>
    /// These three lists are cleared and refilled from the scene in the OnEnable setup, with each
    /// button set inactive there.
    /// </summary>
    public List<IntroAvatarLeft> leftButtons = new List<IntroAvatarLeft>();
    public List<IntroAvatarRight> rightButtons = new List<IntroAvatarRight>();
    public List<IntroAvatarSelect> selectButtons = new List<IntroAvatarSelect>();

    /// <summary>
    /// Instance
    /// </summary>
    private static IntroAvatarRotator mInstance = null;
    /// <summary>
    /// Assigned in the OnEnable setup branch, so it is null until this component has been enabled a
    /// second time.
    /// </summary>
    public static IntroAvatarRotator Instance {
        get { return mInstance; }
    }

    /// <summary>
    /// Each setup block runs only while its cached reference is still null, so a repeated enable
    /// only hides objects, restores the background and hides the skip button.
    /// </summary>
    private void OnEnable () {
        if (mCharacterNameGO ==  null) {
            // GameObject.Find only finds active objects, so NameSequence must exist and be active
            // on the first enable or the next line fails.
            mCharacterNameGO = GameObject.Find(mCharacterNameString);
            mCharacterNameGO.SetActiveRecursively(false);
            
            // Reads the clothing count for each kind; when several components share a kind, the
            // last one found wins.
            IntroAvatarClothing[] clothing = FindObjectsOfType(typeof(IntroAvatarClothing)) as IntroAvatarClothing[];

            foreach (IntroAvatarClothing cloth in clothing) {
                if (cloth.clothingType == IntroAvatarClothing.ClothingType.Pants) {
                    // Start in the middle of the range, for example 5 items gives index 3 and 4
                    // items gives index 2. Any clothing type other than Pants is treated as
                    // shirts.
                    mPants.currentIndex = Mathf.CeilToInt((float)cloth.clothesCount/2);
                    mPants.clothesCount = cloth.clothesCount;
                }
                else {
                    mShirts.currentIndex = Mathf.CeilToInt((float)cloth.clothesCount/2);
                    mShirts.clothesCount = cloth.clothesCount;
                }
            }
        }

        // don't reset up and stuff
        if (first) {
            // The first enable stops after caching names and counts; pausing, button setup and
            // hiding wait for the next enable.
            first = false;
            return;
        }

        // The pause holder is created once; OnDisable destroys it, so a later enable creates it
        // again.
        if (mPausePlayer ==  null) {
            mPC = PlayerController.Instance;
            
            mPausePlayer = new GameObject("PausePlayer");
            PauseController pause = mPausePlayer.AddComponent<PauseController>();
            pause.PausePlayer();
        }

        if (mBtnsAvatar ==  null) {
            // Instance is published here, at the same point the buttons that call it are gathered.
            mInstance = this;
            
            IntroAvatarSelectable[] avatars = FindObjectsOfType(typeof(IntroAvatarSelectable)) as IntroAvatarSelectable[];
            
            // Each avatar is reset to its bare torso and legs, and the one flagged selected
            // becomes mSelected.
            foreach (IntroAvatarSelectable avatar in avatars) {
                // set min and max avatar indices
                if (min > avatar.AvatarIndex) {
                    min = avatar.AvatarIndex;
                }
                
                if (max < avatar.AvatarIndex) {
                    max = avatar.AvatarIndex;
                }
                
                // reset avatar
                if (avatar.selected) {
                    mSelected = avatar;
                }
                
                AvatarSlot[] avatarSlots = avatar.GetComponentsInChildren<AvatarSlot>();
                
                // UpperBody slots are shirts unless named torso; only the torso slot stays
                // visible.
                foreach (AvatarSlot avatarSlot in avatarSlots) { //Torso
                    if (avatarSlot.category == ItemType.UpperBody && !avatarSlot.name.Contains("torso")) {
                        avatarSlot.GetComponent<SkinnedMeshRenderer>().enabled = false;    
                    }
                    else if (avatarSlot.category == ItemType.UpperBody) {
                        avatarSlot.GetComponent<SkinnedMeshRenderer>().enabled = true;
                    }
                }

                // LowerBody slots are pants unless named leg; only the leg slot stays visible.
                foreach (AvatarSlot avatarSlot in avatarSlots) { //Pants
                    if (avatarSlot.category == ItemType.LowerBody && !avatarSlot.name.Contains("leg")) {
                        avatarSlot.GetComponent<SkinnedMeshRenderer>().enabled = false;    
                    }
                    else if (avatarSlot.category == ItemType.LowerBody) {
                        avatarSlot.GetComponent<SkinnedMeshRenderer>().enabled = true;
                    }
                }
            }
            
            IntroAvatarSelect[] selects = FindObjectsOfType(typeof(IntroAvatarSelect)) as IntroAvatarSelect[];
            selectButtons.Clear();
            
            // A select button's parent is the avatar group when its type is Avatars; any other
            // type sets the clothing group.
            foreach (IntroAvatarSelect select in selects) {
                if (select.moveType == MoveType.Avatars) {
                    mBtnsAvatar = select.transform.parent.gameObject;
                }
                else {
                    mBtnsClothing = select.transform.parent.gameObject;
                }
          
                selectButtons.Add(select);
                select.gameObject.SetActiveRecursively(false);
            }
            
            IntroAvatarLeft[] lefts = FindObjectsOfType(typeof(IntroAvatarLeft)) as IntroAvatarLeft[];
            leftButtons.Clear();
            
            foreach (IntroAvatarLeft left in lefts) {
                leftButtons.Add(left);
                left.gameObject.SetActiveRecursively(false);
            }
            
            IntroAvatarRight[] rights = FindObjectsOfType(typeof(IntroAvatarRight)) as IntroAvatarRight[];
            rightButtons.Clear();
            
            foreach (IntroAvatarRight right in rights) {
                rightButtons.Add(right);
                right.gameObject.SetActiveRecursively(false);
            }
            
            // calculate angle diff
            angleDiff = 360f / avatars.Length * Mathf.PI / 180f;
            // Hides the clothing group so the avatar group object is the only button group left
            // active.
            mBtnsClothing.SetActiveRecursively(false);
        }

        // Runs on every enable after the first, so the listed objects stay undrawn while this
        // screen is shown.
        HideObjects();
        
        // DoneBlur hid this plane after the first blur; later enables show it again.
        if (mBlurBackground != null) {
            mBlurBackground.active = true;
        }
        
        IntroHUD.ShowSkipButton(false);
    }
    
    /// <summary>
    /// Turns the blur off when this object is destroyed, whatever stage it was in.
    /// </summary>
    private void OnDestroy () {
        // remove blur
        HUDManager.Instance.BackgroundBlur(false, 1f, null);
    }
    
    /// <summary>
    /// The first disable starts a 3 second blur with DoneBlur as its callback; later disables
    /// remove the blur and release the pause.
    /// </summary>
    private void OnDisable () {
        if (!firstDisable) {
            RemoveBlur();
            
            // unpause player
            if (mPausePlayer !=  null) {
                // Unpauses before destroying the holder, since the PauseController component goes
                // with it.
                mPausePlayer.GetComponent<PauseController>().UnpausePlayer();
                DestroyImmediate(mPausePlayer);
            }
        }
        else {
            HUDManager.Instance.BackgroundBlur(true, 3f, new AddBlurredBackground.BlurCallback(DoneBlur));
            firstDisable = false;
        }
    }
    
    /// <summary>
    /// Dones the blur.
    /// </summary>
    /// <param name='param'>
    /// Parameter.
    /// </param>
    private void DoneBlur (object param) {
        // Called when the blur finishes; hides the background plane if one with that name is
        // active.
        mBlurBackground = GameObject.Find("BackgroundPlane");
        if (mBlurBackground !=  null) { 
            mBlurBackground.active = false;            
        }
    }
    
    /// <summary>
    /// Removes the blur.
    /// </summary>
    public void RemoveBlur () {
        // Turns the blur off over 1 second and redraws the objects HideObjects hid, skipping
        // destroyed or empty entries.
        HUDManager.Instance.BackgroundBlur(false, 1f, null);
        
        foreach (GameObject obj in disableGameObjects) {
            if (obj !=  null) {
                var r = obj.GetComponentsInChildren<Renderer>();
                foreach (var p in r) {
                    p.enabled = true;
                }
            }
        }
    }
    
    /// <summary>
    /// Hides the objects.
    /// </summary>
    public void HideObjects () {
        // Turns off every renderer under each listed object, so they stay in the scene but are not
        // drawn.
        foreach (GameObject obj in disableGameObjects) {
            var r = obj.GetComponentsInChildren<Renderer>();
            foreach (var p in r) {
                p.enabled = false;
            }
        }
    }

    /// <summary>
    /// Steps back one stage: from clothing to avatar choice, or from the name to clothing.
    /// </summary>
    public void Back () {
        // Clothing buttons showing means the avatar is chosen, so the avatars Select hid are
        // restored and reset to the bare body.
        if (mBtnsClothing.active) {
            mBtnsClothing.SetActiveRecursively(false);
            mBtnsAvatar.active = true;
            
            foreach (GameObject avatar in mAvatars) {
                if (avatar.active == false) {
                    avatar.SetActiveRecursively(true);
                }
                
                AvatarSlot[] slots = avatar.GetComponentsInChildren<AvatarSlot>();
                
                foreach (AvatarSlot slot in slots) {
                    if (slot.category == ItemType.UpperBody && !slot.name.Contains("torso")) {
                        slot.GetComponent<SkinnedMeshRenderer>().enabled = false;    
                    }
                    else if (slot.category == ItemType.UpperBody && slot.name.Contains("torso")) {
                        slot.GetComponent<SkinnedMeshRenderer>().enabled = true;    
                    }
                }

                foreach (AvatarSlot slot in slots) {
                    if (slot.category == ItemType.LowerBody && !slot.name.Contains("leg")) {
                        slot.GetComponent<SkinnedMeshRenderer>().enabled = false;    
                    }
                    else if (slot.category == ItemType.LowerBody && slot.name.Contains("leg")) {
                        slot.GetComponent<SkinnedMeshRenderer>().enabled = true;    
                    }
                }
            }
            
            // Reactivates the torso and leg objects of the last chosen avatar, so Select(Avatars)
            // must have run.
            foreach (GameObject torso in mTorso) {
                torso.SetActiveRecursively(true);    
            }
            mLegs.SetActiveRecursively(true);
        }
        else {
            // Otherwise the name stage is showing: hide it and show the clothing buttons again.
            mCharacterNameGO.SetActiveRecursively(false);
            mBtnsClothing.active = true;
        }
    }

    /// <summary>
    /// Moves the selection one step back for the given stage; for avatars it also starts a left
    /// turn that Update animates.
    /// </summary>
    public void RotateLeft (MoveType type) {
        if (type == MoveType.Avatars) {
            // Ignored while a turn is still running, so selection and rotation stay in step.
            if (currentTime < 1f) {
                return;
            }
            currentTime = 0f;
            finalAngle = -angleDiff;
            
            IntroAvatarSelectable[] avatars = FindObjectsOfType(typeof(IntroAvatarSelectable)) as IntroAvatarSelectable[];
            // Avatar indices run from 1 to the avatar count; with 3 avatars, stepping left from 1
            // gives 0, which wraps to 3.
            int index = mSelected.AvatarIndex - 1;
            
            if (index < 1) {
                index = avatars.Length;
            }
            
            foreach (IntroAvatarSelectable avatar in avatars) {
                if (avatar.AvatarIndex == index) {
                    mSelected.selected = false;
                    
                    mSelected = avatar;
                    mSelected.selected = true;
                    break;
                }
            }
        }
        else if (type == MoveType.Pants) {
            // With 3 pants, stepping left from 1 reaches 0 and shows bare legs; from 0 it reaches
            // -1, wraps to 3 and shows pants 3.
            mPants.currentIndex--;
            
            // Index 0 hides every LowerBody slot and shows only the bare leg object.
            if (mPants.currentIndex == 0) {
                AvatarSlot[] slots = playerAnim.GetComponentsInChildren<AvatarSlot>();
        
                foreach (AvatarSlot slot in slots) {
                    if (slot.category == ItemType.LowerBody) {
                        slot.GetComponent<SkinnedMeshRenderer>().enabled = false;    
                    }
                }
                
                mLegs.GetComponent<SkinnedMeshRenderer>().enabled = true;
                return;
            }
            
            if (mPants.currentIndex == -1) {
                mPants.currentIndex = mPants.clothesCount;
            }
            
            // Shows only the LowerBody slots whose names contain the index and hides the other
            // pants.
            if (mPants.currentIndex != 0) {
                AvatarSlot[] slots = playerAnim.GetComponentsInChildren<AvatarSlot>();
        
                foreach (AvatarSlot slot in slots) {
                    if (slot.category == ItemType.LowerBody && slot.name.Contains(mPants.currentIndex.ToString())) {
                        slot.GetComponent<SkinnedMeshRenderer>().enabled = true;    
                    }
                    else if (slot.category == ItemType.LowerBody) {
                        slot.GetComponent<SkinnedMeshRenderer>().enabled = false;
                    }
                }
            }
            else {
                mPants.currentIndex = mPants.clothesCount;
                AvatarSlot[] slots = playerAnim.GetComponentsInChildren<AvatarSlot>();
        
                foreach (AvatarSlot slot in slots) {
                    if (slot.category == ItemType.LowerBody && slot.name.Contains(mPants.currentIndex.ToString())) {
                        slot.GetComponent<SkinnedMeshRenderer>().enabled = true;    
                    }
                    else if (slot.category == ItemType.LowerBody) {
                        slot.GetComponent<SkinnedMeshRenderer>().enabled = false;
                    }
                }
                
                mLegs.GetComponent<SkinnedMeshRenderer>().enabled = false;
            }
        }
        else if (type == MoveType.Shirts) {
            // Same cycle as pants, with the torso children standing in for bare legs at index 0.
            mShirts.currentIndex--;
            
            if (mShirts.currentIndex == 0) {
                AvatarSlot[] slots = playerAnim.GetComponentsInChildren<AvatarSlot>();
                
                foreach (AvatarSlot slot in slots) {
                    if (slot.category == ItemType.UpperBody) {
                        slot.GetComponent<SkinnedMeshRenderer>().enabled = false;    
                    }
                }
                
                foreach (GameObject torso in mTorso) {
                    torso.GetComponent<SkinnedMeshRenderer>().enabled = true;
                }
                
                return;
            }
            
            if (mShirts.currentIndex == -1) {
                mShirts.currentIndex = mShirts.clothesCount;
            }
            
            if (mShirts.currentIndex != 0) {
                AvatarSlot[] slots = playerAnim.GetComponentsInChildren<AvatarSlot>();
                
                foreach (AvatarSlot slot in slots) {
                    if (slot.category == ItemType.UpperBody && slot.name.Contains(mShirts.currentIndex.ToString())) {
                        slot.GetComponent<SkinnedMeshRenderer>().enabled = true; 
                    }
                    else if (slot.category == ItemType.UpperBody) {
                        slot.GetComponent<SkinnedMeshRenderer>().enabled = false;
                    }
                }
            }
            else {
                mShirts.currentIndex = mShirts.clothesCount;
                AvatarSlot[] slots = playerAnim.GetComponentsInChildren<AvatarSlot>();
                
                foreach (AvatarSlot slot in slots) {
                    if (slot.category == ItemType.UpperBody && slot.name.Contains(mShirts.currentIndex.ToString())) {
                        slot.GetComponent<SkinnedMeshRenderer>().enabled = true; 
                    }
                    else if (slot.category == ItemType.UpperBody) {
                        slot.GetComponent<SkinnedMeshRenderer>().enabled = false;
                    }
                }
                
                foreach (GameObject torso in mTorso) {
                    torso.GetComponent<SkinnedMeshRenderer>().enabled = false;
                }
            }
        }
    }

    /// <summary>
    /// Moves the selection one step forward for the given stage; for avatars it also starts a right
    /// turn that Update animates.
    /// </summary>
    public void RotateRight (MoveType type) {
        if (type == MoveType.Avatars) {
            if (currentTime < 1f) {
                return;
            }
            currentTime = 0f;
            finalAngle = angleDiff;
            
            IntroAvatarSelectable[] avatars = FindObjectsOfType(typeof(IntroAvatarSelectable)) as IntroAvatarSelectable[];
            
            // With 3 avatars, stepping right from 3 gives 4, which wraps to 1.
            int index = mSelected.AvatarIndex + 1;
            
            if (index > avatars.Length) {
                index = 1;
            }
            
            foreach (IntroAvatarSelectable avatar in avatars) {
                if (avatar.AvatarIndex == index) {
                    mSelected.selected = false;
                    
                    mSelected = avatar;
                    mSelected.selected = true;
                    break;
                }
            }
        }
        else if (type == MoveType.Pants) {
            // With 3 pants, stepping right from 3 gives 4, which passes the count and wraps to 0
            // for bare legs; from 0 it shows pants 1.
            mPants.currentIndex++;
            
            if (mPants.currentIndex > mPants.clothesCount) {
                mPants.currentIndex = 0;
                
                AvatarSlot[] slots = playerAnim.GetComponentsInChildren<AvatarSlot>();
        
                foreach (AvatarSlot slot in slots) {
                    if (slot.category == ItemType.LowerBody) {
                        slot.GetComponent<SkinnedMeshRenderer>().enabled = false;    
                    }
                }
                
                mLegs.GetComponent<SkinnedMeshRenderer>().enabled = true;
                
                return;
            }
            
            if (mPants.currentIndex != 0)
            {
                AvatarSlot[] slots = playerAnim.GetComponentsInChildren<AvatarSlot>();
        
                foreach (AvatarSlot slot in slots)    {
                    if (slot.category == ItemType.LowerBody && slot.name.Contains(mPants.currentIndex.ToString())) {
                        slot.GetComponent<SkinnedMeshRenderer>().enabled = true;    
                    }
                    else if (slot.category == ItemType.LowerBody) {
                        slot.GetComponent<SkinnedMeshRenderer>().enabled = false;    
                    }
                }
            }
            else {
                mPants.currentIndex = 1;
                AvatarSlot[] slots = playerAnim.GetComponentsInChildren<AvatarSlot>();
                
                foreach (AvatarSlot slot in slots) {
                    if (slot.category == ItemType.LowerBody && slot.name.Contains(mPants.currentIndex.ToString())) {
                        slot.GetComponent<SkinnedMeshRenderer>().enabled = true;    
                    }
                    else if (slot.category == ItemType.LowerBody) {
                        slot.GetComponent<SkinnedMeshRenderer>().enabled = false;    
                    }
                }
                
                mLegs.GetComponent<SkinnedMeshRenderer>().enabled = false;
            }
        }
        else if (type == MoveType.Shirts) {
            mShirts.currentIndex++;
            
            // Going past the last shirt wraps to 0, hiding all UpperBody slots and showing the
            // torso.
            if (mShirts.currentIndex > mShirts.clothesCount) {
                mShirts.currentIndex = 0;
                
                AvatarSlot[] slots = playerAnim.GetComponentsInChildren<AvatarSlot>();
        
                foreach (AvatarSlot slot in slots) {
                    if (slot.category == ItemType.UpperBody) {
                        slot.GetComponent<SkinnedMeshRenderer>().enabled = false;    
                    }
                }
                
                foreach (GameObject torso in mTorso) {
                    torso.GetComponent<SkinnedMeshRenderer>().enabled = true;
                }
                
                return;
            }
            
            if (mShirts.currentIndex != 0)
            {
                AvatarSlot[] slots = playerAnim.GetComponentsInChildren<AvatarSlot>();
        
                foreach (AvatarSlot slot in slots)
                {
                    if (slot.category == ItemType.UpperBody && slot.name.Contains(mShirts.currentIndex.ToString())) {
                        slot.GetComponent<SkinnedMeshRenderer>().enabled = true;    
                    }
                    else if (slot.category == ItemType.UpperBody) {
                        slot.GetComponent<SkinnedMeshRenderer>().enabled = false;    
                    }
                }
            }
            else {
                mShirts.currentIndex = 1;
                AvatarSlot[] slots = playerAnim.GetComponentsInChildren<AvatarSlot>();
                
                foreach (AvatarSlot slot in slots) {
                    if (slot.category == ItemType.UpperBody && slot.name.Contains(mShirts.currentIndex.ToString())) {
                        slot.GetComponent<SkinnedMeshRenderer>().enabled = true;    
                    }
                    else if (slot.category == ItemType.UpperBody) {
                        slot.GetComponent<SkinnedMeshRenderer>().enabled = false;    
                    }
                }
                
                foreach (GameObject torso in mTorso) {
                    torso.GetComponent<SkinnedMeshRenderer>().enabled = false;
                }
            }
        }
    }

    /// <summary>
    /// Confirms the current stage: Avatars locks the avatar and opens clothing, Pants or Shirts
    /// opens the name stage, and any other type hands the avatar to the player.
    /// </summary>
    public void Select (MoveType type) {
        if (type == MoveType.Avatars) {
            GameObject avatar = null;
            IntroAvatarSelectable[] avatars = FindObjectsOfType(typeof(IntroAvatarSelectable)) as IntroAvatarSelectable[];
            
            // Filled only once, since the next loop deactivates avatars and later finds miss
            // inactive objects.
            if (mAvatars.Count == 0) {
                foreach (IntroAvatarSelectable selectableAvatar in avatars) {
                    mAvatars.Add(selectableAvatar.gameObject);
                }
            }
            
            // Every avatar except the selected one is deactivated; the selected one becomes the
            // working avatar.
            foreach (IntroAvatarSelectable selectableAvatar in avatars) {
                if (!selectableAvatar.selected) {
                    selectableAvatar.gameObject.SetActiveRecursively(false);    
                }
                else {
                    avatar = selectableAvatar.gameObject;
                }
            }
            
            // Clip names are read only once, from the first Animation found under the player.
            if (clipNames ==  null) {
                clipNames = new string[mPC.GetComponentInChildren<Animation>().GetClipCount()];
                
                int index = 0;
                foreach (AnimationState state in mPC.GetComponentInChildren<Animation>()) {
                    clipNames[index++] = state.name;
                }
            }
            
            mTorso.Clear();
        
            // Direct children named torso or leg are the bare body pieces; their renderers start
            // off and come back only when no shirt or pants is chosen.
            for (int i = 0; i < avatar.transform.GetChildCount(); i++) {
                GameObject child = avatar.transform.GetChild(i).gameObject;
                if (child.name.ToLower().Contains("torso"))  {
                    mTorso.Add(child);
                    child.GetComponent<SkinnedMeshRenderer>().enabled = false;
                }
                else if (child.name.ToLower().Contains("leg")) {
                    mLegs = child;
                    child.GetComponent<SkinnedMeshRenderer>().enabled = false;
                }
            }
            
            // The avatar's CMSID must hold a decimal integer, since long.Parse throws on anything
            // else.
            SelectionsManager.Instance.avatarId = new GSFOID(long.Parse(avatar.GetComponent<IntroAvatarSelectable>().CMSID));
            NotificationService<GSFOID>.Notify("SnapshotAvatar", SelectionsManager.Instance.avatarId);
            
            AvatarSlot[] avatarSlots = avatar.GetComponentsInChildren<AvatarSlot>();
            
            // Applies the current shirt and pants indices to the chosen avatar, so choices made
            // before this avatar carry over.
            foreach (AvatarSlot avatarSlot in avatarSlots)
            {
                if (avatarSlot.category == ItemType.UpperBody && mShirts.currentIndex != 0 && avatarSlot.name.Contains(mShirts.currentIndex.ToString()))
                {
                    avatarSlot.GetComponent<SkinnedMeshRenderer>().enabled = true;
                }
                else if (avatarSlot.category == ItemType.UpperBody)
                {
                    avatarSlot.GetComponent<SkinnedMeshRenderer>().enabled = false;
                }
            }
            
            foreach (AvatarSlot avatarSlot in avatarSlots)
            {
                if (avatarSlot.category == ItemType.LowerBody && mPants.currentIndex != 0 && avatarSlot.name.Contains(mPants.currentIndex.ToString()))
                {
                    avatarSlot.GetComponent<SkinnedMeshRenderer>().enabled = true;
                }
                else if (avatarSlot.category == ItemType.LowerBody)
                {
                    avatarSlot.GetComponent<SkinnedMeshRenderer>().enabled = false;
                }               
            }
            
            // Index 0 means none is worn, so show the bare torso or legs instead.
            if (mShirts.currentIndex == 0) {
                foreach (GameObject torso in mTorso) {
                    torso.GetComponent<SkinnedMeshRenderer>().enabled = true;
                }
            }
            
            if (mPants.currentIndex == 0) {
                mLegs.GetComponent<SkinnedMeshRenderer>().enabled = true;
            }
            
            // From here on, clothing cycling and the final step act on this avatar.
            playerAnim = avatar;
        
            mBtnsClothing.active = true;
            mBtnsAvatar.SetActiveRecursively(false);
        }
        else if (type == MoveType.Pants || type == MoveType.Shirts) {
            mBtnsClothing.SetActiveRecursively(false);
            mCharacterNameGO.active = true;
        }
        else {
            // Final step: the selected avatar takes the player's clips, is moved under the player
            // at zero local offset, and replaces the player's old animated model.
            IntroAvatarSelectable[] avatars = FindObjectsOfType(typeof(IntroAvatarSelectable)) as IntroAvatarSelectable[];
            
            foreach (IntroAvatarSelectable selectableAvatar in avatars) {
                if (selectableAvatar.selected) {
                    Animation animation = mPC.GetComponentInChildren<Animation>();
                    
                    // Clips missing from the player's Animation are skipped.
                    foreach (string clipName in clipNames) {
                        AnimationClip clip = mPC.GetComponentInChildren<Animation>().GetClip(clipName);
    
                        if (clip ==  null) {
                            continue;
                        }
                        
                        selectableAvatar.GetComponent<Animation>().AddClip(clip, clipName);
                    }

                    selectableAvatar.transform.parent = mPC.transform;
                    selectableAvatar.transform.localPosition = Vector3.zero;
                    selectableAvatar.transform.localRotation = Quaternion.identity;

                    LookAtSimple look = selectableAvatar.GetComponent<LookAtSimple>();
                    
                    if (look !=  null) {
                        Destroy(look);    
                    }
                    
                    // Destroys the object holding the player's old Animation after its clips have
                    // been copied.
                    Destroy(animation.gameObject);
                    
                    // Moves the selectable marker from the avatar to the player; DestroyImmediate
                    // removes the avatar's copy within this call.
                    mPC.gameObject.AddComponent<IntroAvatarSelectable>();
                    DestroyImmediate(selectableAvatar.gameObject.GetComponentInChildren<IntroAvatarSelectable>());
                }
            }
            
            // Deactivates clothing slots whose renderer is off, so the lookup below, which skips
            // inactive objects, finds only worn pieces.
            AvatarSlot[] avatarSlots = playerAnim.GetComponentsInChildren<AvatarSlot>();
            
            foreach (AvatarSlot avatarSlot in avatarSlots) {
                if (avatarSlot.category == ItemType.UpperBody && !avatarSlot.GetComponent<SkinnedMeshRenderer>().enabled) {
                    avatarSlot.gameObject.active = false;
                }
            }
            
            foreach (AvatarSlot avatarSlot in avatarSlots) {
                if (avatarSlot.category == ItemType.LowerBody && !avatarSlot.GetComponent<SkinnedMeshRenderer>().enabled) {
                    avatarSlot.gameObject.active = false;
                }
            }
            
            IntroAvatarClothesSelectable[] clothes = mPC.GetComponentsInChildren<IntroAvatarClothesSelectable>();
            
            bool shirt = false;
            bool pants = false;

            // A worn piece whose name contains shir is the shirt; any other counts as pants. Each
            // CMSID must parse as a long.
            foreach (IntroAvatarClothesSelectable cloth in clothes) {
                if (cloth.name.Contains("shir")) {
                    shirt = true;
					SelectionsManager.Instance.shirtId = new GSFOID(long.Parse(cloth.GetComponent<IntroAvatarClothesSelectable>().CMSID));
                    NotificationService<GSFOID>.Notify("SnapshotShirt", SelectionsManager.Instance.shirtId);
				}
                else {
                    pants = true;
                    SelectionsManager.Instance.pantsId = new GSFOID(long.Parse(cloth.GetComponent<IntroAvatarClothesSelectable>().CMSID));
                }
            }
            
            // Kinds with no worn piece are cleared to null; only the shirt choice is sent as a
            // snapshot notification.
            if (!shirt) {
                SelectionsManager.Instance.shirtId = null;
                NotificationService<GSFOID>.Notify("SnapshotShirt", SelectionsManager.Instance.shirtId);
            }
            
            if (!pants) {
                SelectionsManager.Instance.pantsId = null;
            }
                            
            // A temporary camera smoothly hands over to the Main Camera and calls DoneCamera when
            // it finishes.
            GameObject camGO = new GameObject("tempCam");
            CamController camera = camGO.AddComponent<CamController>();
            camera.smooth = true;
            camera.doneCamera = new CamController.DoneCamera(DoneCamera);
            camera.ActivateCamera("Main Camera");
                       
            camGO.AddComponent<UICreator>().StartScript();
            
            // Switches the player's animation set and lifts the blur as the intro moves on.
            mPC.GetComponent<CharacterAnimations>().SwitchSet("3d");
            
            RemoveBlur();
        }
    }
    
    /// <summary>
    /// Camera handover finished: the temporary camera object is destroyed, and the intro advances
    /// to its next object.
    /// </summary>
    private void DoneCamera () {
        GameObject go = GameObject.Find("tempCam");
        DestroyImmediate(go);
        IntroObjectController.Instance.ActivateNextObject();
        // mute sound
        USDressZing.Instance.DestroyAudio();
    }
    
    /// <summary>
    /// Update this instance.
    /// </summary>
    private void Update () {
        // Rotates by the change in the lerped angle each frame, so the turn adds up to exactly
        // finalAngle when currentTime reaches 1.
        if (currentTime < 1f) {
            float lastAngle = Mathf.Lerp(0f, finalAngle, currentTime);

            // With totalTime 0.5 and 60 frames per second, currentTime rises by about 0.033 per
            // frame, so a turn lasts about 30 frames.
            currentTime += Time.deltaTime / totalTime;
            currentTime = Mathf.Clamp01(currentTime);
            
            float angle = Mathf.Lerp(0f, finalAngle, currentTime);
            
            float diffAngle = angle - lastAngle;
            transform.RotateAroundLocal(Vector3.up, diffAngle);
        }
        
        // Asks once for a 3 second blur; DoneBlurTwo hides the listed objects when it is done.
        if (startBlur) {
            HUDManager.Instance.BackgroundBlur(true, 3f, new AddBlurredBackground.BlurCallback(DoneBlurTwo));
            startBlur = false;
        }
    }
    
    /// <summary>
    /// Blur callback; the argument is not used.
    /// </summary>
    private void DoneBlurTwo (object param) {
        HideObjects();
    }
}
