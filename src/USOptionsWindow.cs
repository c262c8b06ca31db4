/*
 * Controller for the game settings window, which edits the SFX, music and dialogue volumes. OnInit
 * finds the three scrollbars and sets them horizontal. It takes the USVolumeControl script from
 * each scrollbar's thumb and loads the saved volumes into them through their value setters. The
 * save button calls ApplyChanges, which copies the control values back into OptionsLoader's game
 * options and saves them. The window marks game settings open in the HUD on init and closed on
 * destroy.
 */
using System;
using UnityEngine;


class USOptionsWindow : UIScript
{
    public override void OnInit()
    {
        base.OnInit();
        HUDManager.Instance.ToggleGameSettings(true);
        mOptionWindow = owner;

        UIButton save = mOptionWindow.FindWidget(cSaveAndClose, true) as UIButton;
        if (save != null)
        {
            save.AddScript<USEventListener>().onMouseClick = ApplyChanges;
        }
        else
        {
            UnityEngine.Debug.LogError("USOptionsWindow: OnInit: Save button not found. Changes will not be saved.");
        }

        // Scrollbars are wired to their Thumb and Background children before the volume controls
        // are fetched, and the controls read those children.
        SetScrollbar(SFXScrollbar, false);
        SetScrollbar(MusicScrollbar, false);
        SetScrollbar(DialogScrollbar, false);

        // The preview clip names passed here are not read by SetSoundScrollbarBehaviour.
        mSFXControl = SetSoundScrollbarBehaviour(SFXScrollbar, SFXPreview, SoundManager.VolumeSource.Sounds);
        mMusicControl = SetSoundScrollbarBehaviour(MusicScrollbar, MusicPreview, SoundManager.VolumeSource.Music);
        mDialogControl = SetSoundScrollbarBehaviour(DialogScrollbar, DialogPreview, SoundManager.VolumeSource.Dialogue);

        DisableMiniMapNPCMarkers();
        mOptionWindow.visible = true;

        // ReadGameOptions needs the controls assigned above and loaded options, since it
        // dereferences options.AllGameOptions.
        ReadGameOptions();

        DownloadManager.Instance.UnloadUnusedResources();
    }
    public override void OnDestroy()
    {
        base.OnDestroy();
        HUDManager.Instance.ToggleGameSettings(false);
    }
    private void DisableMiniMapNPCMarkers()
    {
    }
    public override void OnVisibilityChanged(bool pState)
    {
        if (!pState)
        {
            return;
        }
        // With options not yet loaded the window is hidden again. BringToFront still runs either
        // way.
        if (OptionsLoader.Instance.options==null)
        {
            UnityEngine.Debug.LogWarning("Options services not loaded yet, postponing visibility change");
            owner.visible = false;
        }
        owner.BringToFront();
    }

    void ReadGameOptions()
    {
        // The try block only covers the copy into the controls. A failure there is logged, and the
        // remaining controls keep whatever values they had.
        OptionsLoader.Options.GameOptions game = OptionsLoader.Instance.options.AllGameOptions;

        try
        {
            mSFXControl.value = game.sfx;
            mMusicControl.value = game.music;
            mDialogControl.value = game.dialogue;
        }
        catch(Exception e)
        {
            UnityEngine.Debug.LogError("USOptionsWindow: ReadGameOptions: Not read. "+e.Message);
        }
    }
    void LoadValues()
    {
        mOptionWindow.visible = true;
        ReadGameOptions();
    }
    void OnLoadCallback(string path, TreeNode treenode, object param)
    {
        UIManager.Instance.SerializeFrom(treenode);
    }


    /// <summary>
    /// Wires a named scrollbar to its Thumb button and Background picture, and sets its
    /// orientation. A missing scrollbar is only logged.
    /// </summary>
    void SetScrollbar(string pScrollbarName, bool pIsVertical)
    {
        UIScrollBar sb = (mOptionWindow.FindWidget(pScrollbarName)) as UIScrollBar;
        if (sb != null)
        {
            sb.mThumb = sb.FindWidget(cThumb) as UIButton;
            sb.mBackGround = sb.FindWidget(cBackground) as UISubPicture;
            sb.isVertical = pIsVertical;
        }
        else
        {
            UnityEngine.Debug.LogError("USOptionsWindow:SetScrolbar:Scrollbar not found "+pScrollbarName);
        }
    }
    /// <summary>
    /// Returns the USVolumeControl attached to the scrollbar's thumb. If the scrollbar or script is
    /// not found it returns a fresh instance, so the caller never stores null. The thumb itself
    /// must exist whenever the scrollbar does.
    /// </summary>
    USVolumeControl SetSoundScrollbarBehaviour(string pScrollBarName, string pSoundClip, SoundManager.VolumeSource pVolumeSource)
    {
        UIWidget scrollParent = mOptionWindow.FindWidget(pScrollBarName);
        if (scrollParent != null)
        {
            UIWidget thumb = scrollParent.FindWidget(cThumb);
            USVolumeControl selectedFile = thumb.GetScript<USVolumeControl>();
            if (selectedFile!=null)
            {
                return selectedFile;
            }
        }
       
        return new USVolumeControl();
    }
    void Quit()
    {
        SoundManager.Instance.ApplyAudioSettings(true);
    }
    void ApplyChanges()
    {
        // A null here is only logged. The dereference below still runs.
        if (OptionsLoader.Instance.options==null)
        {
           UnityEngine.Debug.LogError("OptionsLoader.Instance.options is null.");
        }
        // Audio settings are applied before the values are read back, with false as the argument;
        // Quit passes true.
        SoundManager.Instance.ApplyAudioSettings(false);

        OptionsLoader.Options.GameOptions game = OptionsLoader.Instance.options.AllGameOptions;
        try
        {
            game.sfx = mSFXControl.value;
            game.music = mMusicControl.value;
            game.dialogue = mDialogControl.value;
        }
        catch (Exception e)
        {
            UnityEngine.Debug.LogError("USOptionsWindow: ApplyChanges: Not applied. "+e.Message);
        }

        // The edited GameOptions is assigned back before Save, so the stored options carry the new
        // values.
        OptionsLoader.Instance.options.AllGameOptions = game;
        OptionsLoader.Instance.Save();
    }

    void ApplyChanges (UIWidget widget, KeyCode key, Vector2 pos)
    {
        ApplyChanges();
    }


    const string SFXScrollbar = "Sounds";
    const string SFXPreview = "releaseslider";
    const string MusicScrollbar = "Music";
    const string MusicPreview = "releaseslider";
    const string DialogScrollbar = "Dialogue";
    const string DialogPreview = "releaseslider";

    const string cSaveAndClose = "Green Button";
    const string cThumb = "Thumb";
    const string cBackground = "Background";

    UIWidget mOptionWindow = null;

    USVolumeControl mSFXControl;
    USVolumeControl mMusicControl;
    USVolumeControl mDialogControl;
}
