/*
 * Records the player's path and plays it back while logging frame rate. Recording and playback
 * exclude each other: each toggle does nothing while the other mode is on. A recording is written
 * to "AW<zone>Recording.txt", and playback reads that same name. <zone> is the current zone name
 * without spaces; outside a zone it is "Yard" or "Home", depending on whether the maze is
 * initialized. RecordPosition and PlayBackPosition each handle one sample per call. Playback ends
 * by itself after the last sample and saves the collected frame rates.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;

public class QARecorderTool
{
    /// <summary>
    /// Created eagerly as the one shared instance.
    /// </summary>
    private static QARecorderTool mInstance = new QARecorderTool();
    
    private int mFrameCount = 0;
    private bool mRecording = false;
    private bool mPlayback = false;
    private QARecordAndPlayback mRecorderPlayer = new QARecordAndPlayback();
    
    private Vector3 mPreviousPosition = Vector3.zero;
    private Vector3 mCurrentPosition = Vector3.zero;

    private USFPS mFps;
    private List<int> mFramesPerSecond = new List<int>();

    public static QARecorderTool Instance
    {
        get { return mInstance; }
    }
    
    public bool isRecording
    {
        get { return mRecording; }
    }
    
    public bool isPlayback
    {
        get { return mPlayback; }
    }
    
    public bool isPlayerMoving
    {
        // True only during playback when the last two samples differ; the first sample counts as
        // still because its previous position is set to itself.
        get { return (mPlayback && (mCurrentPosition - mPreviousPosition).sqrMagnitude > 0.0f); }
    }
    
    public void RecordPlayerMovement()
    {
        if (mPlayback == false)
        {
            if (mRecording == true)
            {
                Debug.Log("Recording off");
                mRecording = false;
                // E.g. a zone named "North Field" gives AWNorthFieldRecording.txt.
                string zone = ZoneManager.Instance.currentZone != null ? ZoneManager.Instance.currentZone.zone.name.Replace(" ", string.Empty) :
                    BuilderOptions.Instance.MazeIsInitialized() == false ? "Yard" : "Home";
                mRecorderPlayer.WritePositions("AW" + zone + "Recording.txt");
            }
            else
            {
                Debug.Log("Recording on");
                // Starting a recording drops any samples held from an earlier recording or
                // playback load.
                mRecorderPlayer.ClearPositions();
                mRecording = true;
            }
        }
    }
    
    public void PlayBackPlayerMovement()
    {
        if (mRecording == false)
        {
            if (mPlayback == true)
            {
                this.SaveFPS();
                
                Debug.Log("Playback off");
                mPlayback = false;
            }
            else
            {
                string zone = ZoneManager.Instance.currentZone != null ? ZoneManager.Instance.currentZone.zone.name.Replace(" ", string.Empty) :
                    BuilderOptions.Instance.MazeIsInitialized() == false ? "Yard" : "Home";
            
                // Playback starts only if the file was read; otherwise it stays off without a
                // message.
                if (mRecorderPlayer.ReadPositions("AW" + zone + "Recording.txt"))
                {
                    Debug.Log("Playback on");
                    QAProfilerTool.Instance.EnableProfiler(true);
                    mFrameCount = 0;
                    mPlayback = true;
                    mFramesPerSecond.Clear();
                }
            }
        }
    }
    
    public void PlayBackSpringZoneMemoryMovement()
    {
        if (mRecording == false)
        {
            // There is no toggle here, so a call during playback reloads the resource path and
            // restarts from the first sample.
            if (mRecorderPlayer.ReadSpringZoneMemoryPositions())
            {
                Debug.Log("Playback on");
                QAProfilerTool.Instance.EnableProfiler(true);
                mFrameCount = 0;
                mPlayback = true;
                mFramesPerSecond.Clear();
            }
        }
    }

    public void Terminate()
    {
        // Each branch calls its toggle, so an active recording is written to file, and an active
        // playback saves its frame rates.
        if (mRecording == true)
        {
            this.RecordPlayerMovement();
        }
        else if (mPlayback == true)
        {
            this.PlayBackPlayerMovement();
        }
    }
    public void RecordPosition()
    {
        if (mRecording == true)
        {
            mRecorderPlayer.AddPosition(PlayerController.Instance.position, PlayerController.Instance.rotation);
        }
    }
    
    public void PlayBackPosition()
    {
        if (mPlayback == true)
        {
            Vector3 position = Vector3.zero;
            Quaternion rotation = Quaternion.identity;
            
            // The post-increment means the first call reads sample 0; once past the end,
            // GetPosition returns false and playback stops.
            if (mRecorderPlayer.GetPosition(mFrameCount++, ref position, ref rotation))
            {
                PlayerController.Instance.position = position;
                PlayerController.Instance.rotation = rotation;
                
                mPreviousPosition = (mFrameCount > 1) ? mCurrentPosition : position;
                mCurrentPosition = position;
                
                if (mFps == null)
                {
                    // The FPS script is looked up once and cached; without the widget, samples
                    // still play but no frame rates are kept.
                    UIWidget fpsWidget = UIManager.Instance.root.FindWidget("WindowTitleFPS");
                    if (fpsWidget != null)
                        mFps = fpsWidget.GetScript<USFPS>();
                }
                
                if (mFps != null)
                {    mFramesPerSecond.Add(mFps.current); }
            }
            else
            {
                this.SaveFPS();
                QAProfilerTool.Instance.EnableProfiler(false);
                
                Debug.Log("Playback off");
                mPlayback =false;
            }
        }
    }
    
    private void SaveFPS()
    {
        try
        {
            string timeStamp = System.DateTime.Now.ToString("yyyyMMddHHmmss");
            // The name carries a 14-digit local timestamp to the second, so two saves in the same
            // second share a file; each line holds one frame-rate value.
            StreamWriter sw = new StreamWriter("AWFPS" + timeStamp + ".txt");
            for(int i = 0; i < mFramesPerSecond.Count; i++)
                sw.WriteLine(mFramesPerSecond[i]);
            
            sw.Close();
        }
        catch
        {
            // failure to write
        }
    }
}
