/*
 * Holds the music and sound-effect volume options and moves them between three forms: the GSF
 * protocol stream, a TreeNode tree tagged Options with MusicVolume and SoundVolume children, and a
 * text file written from that tree.
 */
using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Stores and serializes a complete set of all user-configurable options.
/// </summary>
public class AllOptions : MelsaVoObject
{
    // nullable types for forward version compatibility
    public int? audio_music;
    public int? audio_sfx;

    #region GSF Serialization
    public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
    {
        base.SerializeMembers(protocol, output);
        // The write order here must match the read order in DeserializeMembers: base members
        // first, then music, then sound effects.
        output.Write(audio_music);
        output.Write(audio_sfx);
    }

    public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
    {
        base.DeserializeMembers(protocol, input);
        this.audio_music = (int)input.ReadObject(typeof(int));
        this.audio_sfx = (int)input.ReadObject(typeof(int));
    }
    #endregion

    #region Local IO
    public void SerializeFrom(TreeNode root)
    {
        // Children with other tags are skipped, and a tag that is absent leaves its field
        // unchanged; if a tag appears twice, the later child wins.
        foreach (TreeNode child in root.children)
        {
            if (child.TagIs("MusicVolume"))
            {
                audio_music = child.AsInt();
            }
            else if (child.TagIs("SoundVolume"))
            {
                audio_sfx = child.AsInt();
            }
        }
    }

    public bool SerializeTo(string file)
    {
        // Outside the editor, or with a null or empty path, nothing is written and the method
        // returns false.
        if (Application.isEditor && !String.IsNullOrEmpty(file))
        {
            TreeNode tree = SerializeTo();

            try
            {
                String FilePath = file;
                StreamWriter sw = new StreamWriter(FilePath);
                sw.Write(tree.ToString());
                sw.Close();
                return true;
            }
            catch (Exception e)
            {
                // A failed write is logged and falls through to return false.
                Debug.LogError("Save failed!\n" + e.Message);
            }
        }
        return false;
    }

    public TreeNode SerializeTo()
    {
        TreeNode root = new TreeNode("Options");
        root.AddChild("MusicVolume", audio_music);
        root.AddChild("SoundVolume", audio_sfx);
        return root;
    }

    #endregion
}
