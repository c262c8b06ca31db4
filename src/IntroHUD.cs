/*
 * Builds the intro HUD from a layout file and sets which of its named child widgets are visible
 * from public flags. When enabled with the layout root missing from the UI tree, it requests the
 * layout asynchronously; the load callback only stores the parsed TreeNode. The next Update that
 * sees a stored node while the root is still absent deserializes it, applies the flags, fires the
 * SetPlayerLevel event and turns the player camera back on, then drops the node so this runs once
 * per load. If the root already exists, OnEnable applies the flags directly. OnDestroy removes the
 * root widget, and the static helpers reach the skip button from anywhere.
 */
using UnityEngine;

public class IntroHUD : MonoBehaviour
{
    /// <summary>
    /// These names are looked up with FindWidget and must match widget names inside the layout
    /// file.
    /// </summary>
    private const string rootName = "root uiwidget IntroHUD_Layout";
    private const string profile = "TopLeft";
    private const string bar = "MiddleBar";
    private const string zingname = "ZingName";
    private const string fullScreen = "FullScreenBtn";
    private const string exit = "Exit Button";
    private const string skipButton = "SkipButton";
    private const string dock = "Dock";
    private const string edit = "HomeEditBarYellow Wrapper";
    
    public bool enableProfile = false;
    public bool enableBar = false;
    public bool enableZingname = false;
    public bool enableFullScreeExit = true;
    public bool enableSkipButton = false;
    public bool enableDock = false;
    public bool enableEdit = false;

    /// <summary>
    /// Parsed layout waiting to be applied by Update; null means nothing is pending.
    /// </summary>
    private TreeNode mNode = null;
    /// <summary>
    /// Prefixed with the %LocalPath% token when loaded.
    /// </summary>
    private string layoutPath = "/Assets/Resources/UI/Layouts/IntroHud_layout.txt";

    public void LoadLayout()
    {
        Load();
    }
    /// <summary>
    /// Returns null when either the HUD root or the skip button is not in the UI tree.
    /// </summary>
    public static UIWidget GetSkipButton()
        {
        UIWidget result = null;

        UIWidget parent = UIManager.Instance.root.FindWidget(rootName);
        if (parent != null)
            {
            result = parent.FindWidget(skipButton);
            }

        return result;
        }//GetSkipButton

    public static void ShowSkipButton(bool visible)
        {
        UIWidget skipBtn = GetSkipButton();
        if (skipBtn != null)
            {
            skipBtn.visible = visible;
            }
        }//ShowSkipButton
    
    private void Load()
    {
        // The request completes later through LoadedLayout; nothing is built here.
        DownloadManager.LoadAsset("%LocalPath%" + layoutPath, LoadedLayout, typeof(TreeNode));
    }

    private void LoadedLayout(string path, object treenode, object param)
    {
        // Using as leaves mNode null when the asset isn't a TreeNode, in which case Update builds
        // nothing.
        mNode = treenode as TreeNode;
    }

    void OnEnable()
    {
        if (UIManager.Instance != null && UIManager.Instance.root != null)
        {
            UIWidget hudWidget = UIManager.Instance.root.FindWidget(rootName);
            // A missing root means the flags can't be applied yet; Update applies them once the
            // loaded layout is built.
            if (hudWidget == null)
            {
                Load();
            }
            else
            {
                if (enableProfile)
                {
                    // The layout must contain these widgets, as their lookups are used without a
                    // null check; only the skip button is checked.
                    hudWidget.FindWidget(profile).visible = true;
                }
                else
                {
                    hudWidget.FindWidget(profile).visible = false;
                }

                if (enableBar)
                {
                    hudWidget.FindWidget(bar).visible = true;
                }
                else
                {
                    hudWidget.FindWidget(bar).visible = false;
                }

                if (enableDock)
                {
                    hudWidget.FindWidget(dock).visible = true;
                }
                else
                {
                    hudWidget.FindWidget(dock).visible = false;
                }

                if (enableEdit)
                {
                    hudWidget.FindWidget(edit).visible = true;
                }
                else
                {
                    hudWidget.FindWidget(edit).visible = false;
                } 

                if (enableZingname)
                {
                    hudWidget.FindWidget(zingname).visible = true;
                }
                else
                {
                    hudWidget.FindWidget(zingname).visible = false;
                }

                // One flag governs both the exit and the full-screen buttons.
                if (enableFullScreeExit)
                {
                    hudWidget.FindWidget(exit).visible = true;
                    hudWidget.FindWidget(fullScreen).visible = true;
                }
                else
                {
                    hudWidget.FindWidget(exit).visible = false;
                    hudWidget.FindWidget(fullScreen).visible = false;
                }

                UIWidget skipBtn = hudWidget.FindWidget(skipButton);
                if (skipBtn != null)
                    {
                    skipBtn.visible = enableSkipButton;
                    }
            }
        }
    }

    void OnDestroy()
    {
        if (UIManager.Instance != null && UIManager.Instance.root != null)
        {
            UIWidget hudWidget = UIManager.Instance.root.FindWidget(rootName);
            if (hudWidget != null)
            {
                // Removes the whole HUD subtree, so a later OnEnable finds no root and loads the
                // layout again.
                hudWidget.DestroySelf();
            }
        }
    }

    // Update is called once per frame
	void Update () 
    {
        // If the root is already present, the pending node is kept and applied in a later frame
        // once the root is gone.
        if (UIManager.Instance != null && mNode != null && UIManager.Instance.root.FindWidget(rootName) == null)
        {
            // Builds the widget tree from the stored node under the UI manager's root.
            UIManager.Instance.SerializeFrom(mNode);

            UIWidget hudWidget = UIManager.Instance.root.FindWidget(rootName);
            if (hudWidget != null)
                {
                hudWidget.visible = true;

                if (enableProfile)
                {
                    hudWidget.FindWidget(profile).visible = true;
                }
                else
                {
                    hudWidget.FindWidget(profile).visible = false;
                }

                if (enableBar)
                {
                    hudWidget.FindWidget(bar).visible = true;
                }
                else
                {
                    hudWidget.FindWidget(bar).visible = false;
                }

                if (enableDock)
                {
                    hudWidget.FindWidget(dock).visible = true;
                }
                else
                {
                    hudWidget.FindWidget(dock).visible = false;
                }

                if (enableEdit)
                {
                    hudWidget.FindWidget(edit).visible = true;
                }
                else
                {
                    hudWidget.FindWidget(edit).visible = false;
                }

                if (enableZingname)
                {
                    hudWidget.FindWidget(zingname).visible = true;
                }
                else
                {
                    hudWidget.FindWidget(zingname).visible = false;
                }

                if (enableFullScreeExit)
                {
                    hudWidget.FindWidget(exit).visible = true;
                    hudWidget.FindWidget(fullScreen).visible = true;
                }
                else
                {
                    hudWidget.FindWidget(exit).visible = false;
                    hudWidget.FindWidget(fullScreen).visible = false;
                }

                UIWidget skipBtn = hudWidget.FindWidget(skipButton);
                if (skipBtn != null)
                    {
                    skipBtn.visible = enableSkipButton;
                    }

                // Sent only when a freshly built HUD is found, and not from OnEnable.
                EventReceiver.TriggerEvent("SetPlayerLevel", "1");
                
                //Reenable the player camera
                if (PlayerController.Instance != null)
                    {
                    Camera playerCam = PlayerController.Instance.gameObject.GetComponentInChildren<Camera>();
                    if (playerCam != null)
                        {
                        playerCam.enabled = true;
                        }
                    }
                }
            // Cleared even when the root still isn't found after building, so a failed build isn't
            // retried.
            mNode = null;
        }
	}
}
