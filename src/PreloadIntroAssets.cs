/*
 * Preloads the named mini-games and every movie in the client's movie list, then clears the UI and
 * ends. Begin starts the intro layout download, each found game's asset-map load and each movie
 * bundle download, and registers each movie's size with AssetDownloadManager. GameLoaded and
 * MovieLoaded count completions and call CheckDone, which ends the command once both counts reach
 * their totals. The layout lands in the static introUI and is not waited for.
 */
using System.Collections.Generic;

public class PreloadIntroAssets : QueueableObject
{
    public static TreeNode introUI;

    public static string currentGame;

    List<string> mGameAssetNames = new List<string>();
    int mGamesLoaded;
    int mTotalGames;
    int mMoviesLoaded;
    int mTotalMovies;
    private string mIntroLayout = "UI/Layouts/Intro_Instructions_Layout.txt";


    public PreloadIntroAssets(List<string> gameAssetNames)
    {
        mGameAssetNames = gameAssetNames;
        // Totals are fixed at construction, so the movie list must not change before Begin
        // iterates it, or mMoviesLoaded never matches.
        mTotalGames = gameAssetNames.Count;
        mTotalMovies = ClientManager.Instance.movieList.Count;
    }

    public override void Begin()
    {
        DownloadManager.LoadAsset(mIntroLayout, HandleLayoutLoaded, typeof(TreeNode));

        foreach (string assetName in mGameAssetNames)
        {
            if (MiniGameServiceManager.Instance.gamesList.ContainsKey(assetName))
            {
				GSFGame game = MiniGameServiceManager.Instance.gamesList[assetName].game;

				if (DownloadManager.currentSceneId == null)
				{
					UnityEngine.Debug.LogError ("DownloadManager.currentSceneId is null");
				}

                // GameLoaded is the completion callback and raises mGamesLoaded once per game.
                LoadAssetMap(game.assetMap, GameLoaded);
                AssetCache.Instance.Add(game.oid, game.assetMap);
            }
            else
            {
                // A missing game is taken out of mTotalGames so CheckDone can still reach it.
                Debugger.LogError("MiniGame:" + assetName + "not found!");
                mTotalGames--;
                CheckDone();
            }
        }

        foreach (GSFAsset movieAsset in ClientManager.Instance.movieList)
        {
            DownloadManager.LoadAsset(movieAsset, MovieLoaded, typeof(UnityEngine.AssetBundle), movieAsset.resName, false, false);
            AssetDownloadInfo download;
            download = new AssetDownloadInfo();
            download.size = movieAsset.fileSize < 0 ? (15 * 1024 * 1024) : movieAsset.fileSize; // the server may report -1 for unknown file sizes.  15 mb is a guess.
            download.progress = 0.0f;
            AssetDownloadManager.assetToDownload.Add(movieAsset.cdnId, download);
        }

        // With nothing to load, no callback ever calls CheckDone, so it is called here to end the
        // command.
        if (mGameAssetNames.Count == 0 && mTotalMovies == 0)
        {
            CheckDone();
        }
    }

    private void HandleLayoutLoaded (string path, object treenode, object param)
    {
        introUI = treenode as TreeNode;
    }

    void GameLoaded()
    {
        mGamesLoaded++;

        CheckDone();
    }

    void MovieLoaded(string path, object movie, object param)
    {
        mMoviesLoaded++;
        // The bundle is unloaded as soon as it arrives; only the completion count is used here.
        DownloadManager.Instance.Unload(path, false);
        CheckDone();
    }

    void CheckDone()
    {
        if (mGamesLoaded == mTotalGames &&
            mMoviesLoaded == mTotalMovies)
        {
           // Walks from the end so indices stay valid if DestroySelf removes the widget from
           // children. Frames marked alwaysOnTop and the loading layout widget are kept, and every
           // other root child is destroyed.
           for (int i = UIManager.Instance.root.children.Count - 1; i >= 0; i--)
            {
                UIWidget widget = UIManager.Instance.root.children[i];
                if (!(widget is UIFrame) || !((UIFrame)widget).alwaysOnTop)
                {
                    if (widget.name != "root uiwidget Loading_Layout")
                    {
                        widget.DestroySelf();
                    }
                }
            }

            // End is called only from here.
            End();
        }
    }
}
