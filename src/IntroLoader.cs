/*
 * Runs the intro as one transition queue. It first clears the UI, then hands TransitionManager an
 * ordered list of steps. The steps fade into a loading screen and play the side-scroller and car
 * mini-games between screen wipes. Around them they report start and completion analytics for
 * tutorial steps 2 to 6, and the list ends by travelling home.
 */
using System.Collections.Generic;
using UnityEngine;

public class IntroLoader
{
    private string mWipeTextureName = "Intro/BlackSlate";

    private string mMaskTextureName = "Intro/BlackSlateBW";

    public void PlayIntro()
    {
        // Walks the root widgets from the end, so that if destroying one removes it from the list,
        // those still to be visited do not shift. Only UIFrames flagged alwaysOnTop survive.
        for (int i = UIManager.Instance.root.children.Count - 1; i >= 0; i--)
        {
            UIWidget widget = UIManager.Instance.root.children[i];
            if (!(widget is UIFrame) || !(widget as UIFrame).alwaysOnTop)
            {
                widget.DestroySelf();
            }
        }
        // The same wipe texture and mask serve all four screen wipes.
        Texture2D texture = (DownloadManager.LoadFromResources(this.mWipeTextureName, typeof(Texture2D)) as Texture2D);
        Texture2D alpha = (DownloadManager.LoadFromResources(this.mMaskTextureName, typeof(Texture2D)) as Texture2D);
        List<QueueableObject> list = new List<QueueableObject>();
        StartMiniGameCommand sidescrollerCommand = new StartMiniGameCommand("IntroSidescroller", false);
        StartMiniGameCommand carGameCommand = new StartMiniGameCommand("IntroCarGame", true);
        AutoFadeTransition autoFadeTransition = new AutoFadeTransition();
        autoFadeTransition.fadeTime = 1.5f;
        // A missing scene id is only logged, and the intro continues.
        if (DownloadManager.currentSceneId == null)
        {
            Debug.LogError("DownloadManager.currentSceneId is null");
        }
        list.Add(autoFadeTransition);
        // The loading screen runs IntroLoadingScreenScript, which preloads both intro mini-game
        // scenes.
        list.Add(new TransitionScene(GameSettings.loadingNewFullScreen, new IntroLoadingScreenScript(), false));
        list.Add(new AutoFadeTransition());
        list.Add(new SendAnalytics(RuleEngineEventManager.BIElements.StartActivity, new List<string>
        {
            "TutorialStep2",
            "TutorialStep2"
        }));
        list.Add(new SendAnalytics(RuleEngineEventManager.BIElements.CompleteActivity, new List<string>
        {
            "TutorialStep2",
            "TutorialStep2"
        }));
        list.Add(new ScreenWipeTransition(texture, alpha, ScreenWipe.Direction.wipeIn, 1.5f, iTween.EaseType.easeInOutQuart, false));
        list.Add(new SendAnalytics(RuleEngineEventManager.BIElements.StartActivity, new List<string>
        {
            "TutorialStep3",
            "TutorialStep3"
        }));
        list.Add(sidescrollerCommand);
        // Preload assets and textures are queued after the side-scroller starts and before the
        // wait for it to end.
        list.Add(new LoadPreloadAssetsCommand());
        list.Add(new LoadPreloadTexturesCommand());
        // The scene names waited on here match the ones IntroLoadingScreenScript preloads.
        list.Add(new WaitForMinigame("scene_introsidescrollergame"));
        list.Add(new SendAnalytics(RuleEngineEventManager.BIElements.CompleteActivity, new List<string>
        {
            "TutorialStep3",
            "TutorialStep3"
        }));
        // Each mini-game ends with a wipe-out followed by CleanupMinigame, before the next
        // tutorial step.
        list.Add(new ScreenWipeTransition(texture, alpha, ScreenWipe.Direction.wipeOut, 1.5f, iTween.EaseType.easeInOutQuart, true));
        list.Add(new CleanupMinigame());
        list.Add(new SendAnalytics(RuleEngineEventManager.BIElements.StartActivity, new List<string>
        {
            "TutorialStep4",
            "TutorialStep4"
        }));
        list.Add(new SendAnalytics(RuleEngineEventManager.BIElements.CompleteActivity, new List<string>
        {
            "TutorialStep4",
            "TutorialStep4"
        }));
        list.Add(new ScreenWipeTransition(texture, alpha, ScreenWipe.Direction.wipeIn, 1.5f, iTween.EaseType.easeInOutQuart, false));
        list.Add(new SendAnalytics(RuleEngineEventManager.BIElements.StartActivity, new List<string>
        {
            "TutorialStep5",
            "TutorialStep5"
        }));
        // The avatar is loaded before the car game starts.
        list.Add(new LoadAvatarCommand());
        list.Add(carGameCommand);
        list.Add(new WaitForMinigame("scene_introcargame"));
        list.Add(new SendAnalytics(RuleEngineEventManager.BIElements.CompleteActivity, new List<string>
        {
            "TutorialStep5",
            "TutorialStep5"
        }));
        list.Add(new ScreenWipeTransition(texture, alpha, ScreenWipe.Direction.wipeOut, 1.5f, iTween.EaseType.easeInOutQuart, true));
        list.Add(new CleanupMinigame());
        list.Add(new SendAnalytics(RuleEngineEventManager.BIElements.StartActivity, new List<string>
        {
            "TutorialStep6",
            "TutorialStep6"
        }));
        list.Add(new SendAnalytics(RuleEngineEventManager.BIElements.CompleteActivity, new List<string>
        {
            "TutorialStep6",
            "TutorialStep6"
        }));
        // Travelling home is the last step, after the final analytics.
        list.Add(new TravelHomeAfterIntro());
        // The whole list runs under the name IntroTransitionQueue.
        TransitionManager.Instance.ProcessQueue(list, "IntroTransitionQueue");
    }
}
