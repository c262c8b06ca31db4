/*
 * Keeps a recorded path as two parallel lists, positions and Euler rotations, where entry i of
 * each is one sample. Samples come in through AddPosition, from a text file or from a bundled
 * resource. They go out through WritePositions and GetPosition. Each text line holds six numbers:
 * position x y z, then rotation x y z in degrees.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.IO;

public class QARecordAndPlayback
{
    private List<Vector3> mSavedPositions = new List<Vector3>();
    private List<Vector3> mSavedRotations = new List<Vector3>();
    
    public bool ReadPositions(string fileName)
    {
        bool retVal = false;
        
        try
        {
            string data = null;
            
            StreamReader readFile = new StreamReader(fileName);
            
            // Lists are cleared only after the file opens, so a missing file keeps the old path. A
            // bad number later returns false and keeps the rows read so far.
            ClearPositions();

            do
            {
                data = readFile.ReadLine();
                if (data != null)
                {
                    // Split with no arguments breaks on any whitespace, and double spaces make
                    // empty tokens, so such lines fail the count of six and are skipped.
                    string[] parsedFloats = data.Split();
                    if (parsedFloats.Length == 6)
                    {
                        // Convert.ToSingle reads with the current culture, and WritePositions
                        // formats with it too.
                        mSavedPositions.Add(new Vector3(Convert.ToSingle(parsedFloats[0]), 
                                                        Convert.ToSingle(parsedFloats[1]), 
                                                        Convert.ToSingle(parsedFloats[2])));
                        mSavedRotations.Add(new Vector3(Convert.ToSingle(parsedFloats[3]), 
                                                        Convert.ToSingle(parsedFloats[4]), 
                                                        Convert.ToSingle(parsedFloats[5])));
                    }
                }
            }
            while(data != null);
            
            readFile.Close();
            retVal = true;
        }
        catch
        {
            // failure to read
        }
        return retVal;
    }
    
    public bool ReadSpringZoneMemoryPositions()
    {
        bool retVal = false;
        
        try
        {
            TextAsset springData = (TextAsset)DownloadManager.LoadFromResources("Tools/SpringZoneMemoryWalk", typeof(TextAsset));
            
            if (springData != null)
            {
                // Lines split on '\n', and fields on single spaces; lines without six parts are
                // skipped.
                string[] data = springData.text.Split('\n');
                
                ClearPositions();
                
                foreach(string m in data)
                {
                    string[] parsedFloats = m.Split(' ');
                    if (parsedFloats.Length == 6)
                    {
                        mSavedPositions.Add(new Vector3(Convert.ToSingle(parsedFloats[0]), 
                                                        Convert.ToSingle(parsedFloats[1]), 
                                                        Convert.ToSingle(parsedFloats[2])));
                        mSavedRotations.Add(new Vector3(Convert.ToSingle(parsedFloats[3]), 
                                                        Convert.ToSingle(parsedFloats[4]), 
                                                        Convert.ToSingle(parsedFloats[5])));
                    }
                }
                // Succeeds even when no line had six parts, leaving the lists empty.
                retVal = true;
            }
        }
        catch
        {
            // failure to read
        }
        return retVal;
    }
        
    public bool WritePositions(string fileName)
    {
        bool retVal = false;
        
        try
        {
            
            StreamWriter sw = new StreamWriter(fileName);

            for(int i = 0; i < mSavedPositions.Count; i++)
            {
                Vector3 p = mSavedPositions[i];
                // Vector3 indexing gives x, y and z in that order.
                string data = p[0] + " " + p[1] + " " + p[2];
                p = mSavedRotations[i];
                data = data + " " + p[0] + " " + p[1] + " " + p[2];
                sw.WriteLine(data);    
            }
            
            sw.Close();
            retVal = true;
        }
        catch
        {
            // failure to write
        }
        return retVal;
    }
    
    public void ClearPositions()
    {
        mSavedPositions.Clear();
        mSavedRotations.Clear();
    }
    
    public void AddPosition(Vector3 position, Quaternion rotation)
    {
        mSavedPositions.Add(position);
        // Rotations are kept as Euler angles in degrees so they can be written as text and turned
        // back into a quaternion in GetPosition.
        mSavedRotations.Add(rotation.eulerAngles);
    }
    
    public bool GetPosition(int index, ref Vector3 position, ref Quaternion rotation)
    {
        bool retVal = false;
        
        // An out-of-range index leaves both refs unchanged and returns false, which the playback
        // loop treats as the end of the path.
        if ((index >= 0) && (index < mSavedPositions.Count))
        {
            position = mSavedPositions[index];
            rotation = new Quaternion();
            rotation.eulerAngles = mSavedRotations[index];
            retVal = true;
        }
        
        return retVal;
    }
}
