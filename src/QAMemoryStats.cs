/*
 * Measures the runtime memory of every loaded texture, mesh, audio clip and animation clip through
 * the Unity profiler and totals each kind. The totals are shown in whole megabytes in the
 * "MemoryStatsText" area of the "root MemoryStats" window. They are also written to a numbered
 * text file, along with lines for each large texture and mesh. All the work runs inside
 * PrepareCallBacks, and only when both the window and its text area are found; otherwise nothing
 * is measured or written.
 */
using UnityEngine;
using System.Collections.Generic;

public class QAMemoryStats : QAToolsUI
{
    public override void PrepareCallBacks()
    {
        UIWidget thewindow = UIManager.Instance.root.FindWidget("root MemoryStats");
        if (thewindow != null)
        {
            UITextArea memoryStatsText = thewindow.FindWidget("MemoryStatsText") as UITextArea;
            if (memoryStatsText != null)
            {
                // FindObjectsOfTypeAll returns loaded objects of the type whether or not they sit
                // in the scene, so assets held only in memory count too.
                Texture[] textures = Resources.FindObjectsOfTypeAll(typeof(Texture)) as Texture[];
                List<Texture> listTex = new List<Texture>(textures);
                List<TextureSizes> texSizes = new List<TextureSizes>();
                int totalTexSize = 0;
                foreach(Texture tex in listTex)
                {
                    TextureSizes texSize = new TextureSizes();
                    texSize.tex = tex;
                    // GetRuntimeMemorySize returns bytes as an int, and the running total is an
                    // int too, so totals stay in bytes until they are converted for display.
                    texSize.texMemSize = Profiler.GetRuntimeMemorySize(tex);
                    totalTexSize += texSize.texMemSize;
                    texSizes.Add(texSize);
                }
                // Comparing b to a gives descending order; textures are ordered by name (Z before
                // A), while meshes, audio and animations below are ordered by size, largest first.
                texSizes.Sort(delegate(TextureSizes a, TextureSizes b)
                               { return b.tex.name.CompareTo(a.tex.name); });
            
                Mesh[] meshes =  Resources.FindObjectsOfTypeAll(typeof(Mesh)) as Mesh[];
                List<Mesh> listMeshes = new List<Mesh>(meshes);
                List<MeshSizes> meshSizes = new List<MeshSizes>();
                int totalMeshSize = 0;
                foreach(Mesh mesh in listMeshes)
                {
                    MeshSizes meshSize = new MeshSizes();
                    meshSize.mesh = mesh;
                    meshSize.compMemSize = Profiler.GetRuntimeMemorySize(mesh);
                    totalMeshSize += meshSize.compMemSize;
                    meshSizes.Add(meshSize);
                }
                // Largest mesh first, e.g. sizes 10, 300, 50 become 300, 50, 10.
                meshSizes.Sort(delegate(MeshSizes a, MeshSizes b)
                                { return b.compMemSize.CompareTo(a.compMemSize); });
                
                AudioClip[] audios = Resources.FindObjectsOfTypeAll(typeof(AudioClip)) as AudioClip[];
                List<AudioClip> listAudios = new List<AudioClip>(audios);
                List<AudioSizes> audioSizes = new List<AudioSizes>();
                int totalAudioSize = 0;
                foreach(AudioClip audio in listAudios)
                {
                    AudioSizes audioSize = new AudioSizes();
                    audioSize.audio = audio;
                    audioSize.audioMemSize = Profiler.GetRuntimeMemorySize(audio);
                    totalAudioSize += audioSize.audioMemSize;
                    audioSizes.Add(audioSize);
                }
                // The audio and animation lists are sorted, but only their totals appear in either
                // output.
                audioSizes.Sort(delegate(AudioSizes a, AudioSizes b)
                                { return b.audioMemSize.CompareTo(a.audioMemSize); });
                
                AnimationClip[] anims = Resources.FindObjectsOfTypeAll(typeof(AnimationClip)) as AnimationClip[];
                List<AnimationClip> listAnimations = new List<AnimationClip>(anims);
                List<AnimationSizes> animSizes = new List<AnimationSizes>();
                int totalAnimationsSize = 0;
                foreach (AnimationClip anim in listAnimations)
                {
                    AnimationSizes animSize = new AnimationSizes();
                    animSize.anim = anim;
                    animSize.animMemSize = Profiler.GetRuntimeMemorySize(anim);
                    totalAnimationsSize += animSize.animMemSize;
                    animSizes.Add(animSize);
                }
                animSizes.Sort(delegate(AnimationSizes a, AnimationSizes b)
                                { return b.animMemSize.CompareTo(a.animMemSize); });
                
                // usedHeapSize is in bytes; two integer divisions by 1024 give whole megabytes,
                // dropping the remainder.
                uint totalSize = (Profiler.usedHeapSize / 1024 / 1024);
                
                // GC.GetTotalMemory(false) reads the managed heap size without forcing a
                // collection first.
                memoryStatsText.text = "Total texture memory size = " + ConvertBytesToMB(totalTexSize) + "MB \r\n" +
                                       "Total Mesh memory size = " + ConvertBytesToMB(totalMeshSize) + "MB \r\n" +
                                       "Total Audio memory size = " + ConvertBytesToMB(totalAudioSize) + "MB \r\n"+
                                       "Total Animation memory size = " + ConvertBytesToMB(totalAnimationsSize) + "MB \r\n"+
                                       "Total usedHeapSize = " + totalSize + "MB \r\n" +
                                       "Total MonoMemory = " + ((System.GC.GetTotalMemory(false))/ 1024/1024) + "MB \n\r\n" + 
                                       "Details in MemoryStats.txt";
                
                // The name is "MemoryStats" plus the counter, with no extension, in the working
                // directory: the first call writes MemoryStats0, the next MemoryStats1, and so on
                // for the life of the process.
                System.IO.StreamWriter outputStatsFile = new System.IO.StreamWriter("MemoryStats" + count++);
                // The file keeps byte counts, except usedHeapSize, which is already in megabytes;
                // "#,##0" groups thousands, so 1234567 prints as 1,234,567 with the culture's
                // separator.
                string stats = "Total texture memory size = " + totalTexSize.ToString("#,##0") + "\r\n" + 
                                "Total Mesh memory size = " + totalMeshSize.ToString("#,##0") + "\r\n" +
                                "Total Audio memory size = " + totalAudioSize.ToString("#,##0") + "\r\n" +
                                "Total Animation memory size = " + totalAnimationsSize.ToString("#,##0") + "\r\n" +
                                "Total usedHeapSize = " + totalSize.ToString("#,##0") + "\r\n" +
                                  "\r\n";
                
                stats = stats + "Run-time Texture sizes:\r\n";
                foreach (TextureSizes texSize in texSizes)
                {
                    // Only textures above 100000 bytes are listed, so one of exactly 100000 is
                    // left out; entries follow the name order set by the earlier sort.
                    if (texSize.texMemSize > 100000)
                    {
                        stats = stats + "Texuture size of " + texSize.tex.name + " = " + texSize.texMemSize.ToString("#,##0") + "\r\n";
                    }
                }
                stats = stats + "\n\nRun-time Mesh sizes:\r\n";
                foreach (MeshSizes meshSize in meshSizes)
                {
                    // Same 100000-byte cut for meshes, listed largest first.
                    if (meshSize.compMemSize > 100000)
                    {
                        stats = stats + "Mesh size of " + meshSize.mesh.name + " = " + meshSize.compMemSize.ToString("#,##0") + "\r\n";
                    }
                }
                
                outputStatsFile.WriteLine(stats);
                outputStatsFile.Close();
            }
        }
    }
    
    /// <summary>
    /// Static, so file numbers keep rising across every instance of this window.
    /// </summary>
    private static int count = 0;
    /// <summary>
    /// Integer division truncates: 3,000,000 bytes gives 3000000/1024 = 2929, then 2929/1024 = 2
    /// MB, and anything under 1,048,576 bytes shows as 0.
    /// </summary>
    private int ConvertBytesToMB(int bytes)
    {   
        return bytes / 1024 / 1024;
    }

}
