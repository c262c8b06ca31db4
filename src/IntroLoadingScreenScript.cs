/*
 * Acts as the loading screen for the intro. It owns its own named queue and fills it with avatar,
 * zone and intro-game data plus a preload of the two intro mini-game scenes.
 */
using System.Collections.Generic;

public class IntroLoadingScreenScript : BaseLoadScript
{
    public const string queueName = "IntroLoadingScreenQueue";

    private List<string> games;

    public IntroLoadingScreenScript()
    {
        this.intro = true;
        this.mLoadQueue = new LoadQueue("IntroLoadingScreenQueue");
        this.games = new List<string>();
        this.games.Add("scene_introsidescrollergame");
        this.games.Add("scene_introcargame");
    }

    public override void StartLoadQueue()
    {
        this.AddCommand(new LoadAvatarSlotsCommand());
        this.AddCommand(new LoadCurrentOutfitCommand());
        this.AddCommand(new LoadAvatarCommand(false));
        this.AddCommand(new LoadAvatarsCommand());
        this.AddCommand(new LoadZonesCommand());
        this.AddCommand(new LoadZoneGamesCommand("IntroZone"));
        this.AddCommand(new PreloadIntroAssets(this.games));
        // The loading-screen command goes last, is marked lastInQueue, and receives this script.
        this.AddCommand(new LoadingScreenCommand(this), true);
    }
}
