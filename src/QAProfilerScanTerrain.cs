/*
 * Drives the player through a fixed list of terrain positions for profiling. MoveAndRotatePlayer
 * places the player and schedules itself every 30 seconds with Invoke, Update runs the timing at
 * each stop, and Cancel stops both. Init must run first so the list is filled.
 */
using UnityEngine;
using System.Collections.Generic;

public class QAProfilerScanTerrain : MonoBehaviour 
{
    private List<Vector3> mPositions = new List<Vector3>();
    private int mCurrIdx = -1;
    private Vector3 mRotationAxis = Vector3.up;
    private Coroutine mMoveAndRotate;
    private float mRotationSpeed = 15.0f;
    private float mWaitTime = 2.0f;
    private GameObject mCube;
    
    private static QAProfilerScanTerrain mInstance = null;
    private static bool mIsScanning = false;
    private static bool mRotate = false;
    
    public static QAProfilerScanTerrain Instance
    {
        get
        {
            if (mInstance == null)
            {
                // Created lazily on a new GameObject so it gets Update and Invoke calls.
                mInstance = new GameObject("QAProfilerScanner").AddComponent<QAProfilerScanTerrain>();
            }
            return mInstance;
        }
    }
    
    public void Init()
    {
        mCurrIdx = -1;
        PopulatePositions();
        QAProfilerTool.Instance.EnableProfiler(true);
        MoveAndRotatePlayer();
    }
    
    
    public void Cancel()
    {
        if (mIsScanning)
        {
            mIsScanning = false;
            mRotate = false;
            CancelInvoke("MoveAndRotatePlayer");
            Profiler.enabled = false;
            QAProfilerTool.Instance.EnableProfiler(false);
        }
    }

    private void Update()
    {
        if (mIsScanning == true)
        {
            mWaitTime -= Time.deltaTime;
            
            if (!mCurrIdx.Equals(-1))
            {
                // Per stop, starting from mWaitTime = 2, the player turns for 2 s with the
                // profiler off and holds still for 3 s with it on. It then turns with the profiler
                // on until the next move. At 15 degrees per second, that is 30 degrees, then about
                // 375.
                if (mWaitTime < -3.0f)
                {
                    mRotate = true;
                }
                else if (mWaitTime < 0.0f)
                {
                    mRotate = false;
                    Profiler.enabled = true;
                }
            }
            
            if (mRotate)
            {
                PlayerController.Instance.IsTurning = true;
                PlayerController.Instance.transform.Rotate(mRotationAxis * Time.deltaTime * mRotationSpeed);
            }
        }
    }

    public void MoveAndRotatePlayer()
    {
        // The first call moves the index from -1 to 0.
        if (mCurrIdx.Equals(-1))
        { mCurrIdx++; }

        mWaitTime = 2.0f;
        Profiler.enabled = false;
        mRotate = true; 
        mIsScanning = true;
        
        PlayerController.Instance.position = mPositions[mCurrIdx]; 
        
        // UpdateCurrentIdx returns the old index until the last entry. With 7 positions the player
        // visits indices 0-6, and at 6 scanning ends right after placement.
        if (!UpdateCurrentIdx().Equals(-1))
        { Invoke("MoveAndRotatePlayer", 30.0f); }
        else
        {
            mIsScanning = false;
            mRotate = false; 
            QAProfilerTool.Instance.EnableProfiler(false);
        }
            
    }
    
    private int UpdateCurrentIdx()
    {
        if (mCurrIdx < mPositions.Count - 1)
            return mCurrIdx++;
        return -1;
    }
    
    
    private void PopulatePositions()
    {
        mPositions.Clear();
        
        mPositions.Add(new Vector3(65f, 4.0f, 118f));
        mPositions.Add(new Vector3(108f, 5.0f, 121f));
        mPositions.Add(new Vector3(134f, 5.0f, 129f));
        mPositions.Add(new Vector3(57f, 1.0f, 57f));
        mPositions.Add(new Vector3(152f, 6.0f, 41f));
        mPositions.Add(new Vector3(170f, 8.0f, 89f));
        // The route ends where it began.
        mPositions.Add(new Vector3(65f, 4.0f, 118f));
    }

    public bool IsScanning()
    { return mIsScanning; }
}
