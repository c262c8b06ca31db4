/*
 * Writes dump output under the current directory: text logs to AWCMS/<folder>, tree nodes and
 * binary data to AWCMS_OBJECTS/<folder>, and, when cdnidFormat is set, an extra copy named after
 * the escaped cdnid in the flat folder AWCMS_CDNID. The constructor creates the two per-instance
 * folders; each write method builds a path by concatenation, creates missing subfolders and
 * writes, catching exceptions. Static methods append to two shared summary files in AWCMS. Clear
 * empties the per-instance folders and ClearSummary truncates the summary files.
 */
using System;
using System.Security.Cryptography;
using System.IO;
using UnityEngine;

class CMSDump
{
	/// <summary>
	/// Root for text logs, e.g. &lt;cwd&gt;/AWCMS/Quest for folder "Quest"; it has no trailing
	/// separator, so the writers add one.
	/// </summary>
	protected string mainFolder = string.Empty;
	public string MainFolder
	{
		get { return mainFolder; }
	}
	
	protected string mainFolderObject = string.Empty;
	
	public CMSDump(string folder)
	{
		// The static roots end in a separator, so folder is joined by plain concatenation; static
		// initializers have already run here even though they are declared below.
		mainFolder = CreateMainFolder(folder, mFilePath);
		mainFolderObject = CreateMainFolder(folder, mFilePathObject);
	}
	
	private static string mFilePath = Path.Combine(Directory.GetCurrentDirectory(), "AWCMS") + Path.DirectorySeparatorChar;
	private static string mFilePathObject = Path.Combine(Directory.GetCurrentDirectory(), "AWCMS_OBJECTS") + Path.DirectorySeparatorChar;
	/// <summary>
	/// Summary files sit inside AWCMS, which only the constructor creates; StreamWriter does not
	/// create missing directories, so a summary write before any instance exists ends in the logged
	/// error.
	/// </summary>
	private static string mSummaryErrorFilePath = Path.Combine(Directory.GetCurrentDirectory(),Path.Combine("AWCMS", "SummaryErrors.txt"));
	private static string mSummaryWarningsFilePath = Path.Combine(Directory.GetCurrentDirectory(),Path.Combine("AWCMS", "SummaryWarnings.txt"));
	
	/// <summary>
	/// Returns the shared root with no per-instance folder, so every instance writes its cdnid
	/// files into one flat folder.
	/// </summary>
	public string mainFolderCdnid
	{
		get { return mFilePathCdnid; }
	}
	
	private static string mFilePathCdnid = Path.Combine(Directory.GetCurrentDirectory(), "AWCMS_CDNID") + Path.DirectorySeparatorChar;
	
	/// <summary>
	/// Creates mainPath and then mainPath + folder if missing and returns the latter; existing
	/// folders and their contents are left untouched.
	/// </summary>
	private string CreateMainFolder(string folder, string mainPath)
	{
		if (!Directory.Exists(mainPath))
		{
			Directory.CreateDirectory(mainPath);
		}
		
		string mObjFilePath = mainPath + folder;
		
		if (!Directory.Exists(mObjFilePath))
		{
			Directory.CreateDirectory(mObjFilePath);
		}
		
		return mObjFilePath;
	}
	
	public void CreateSubfolder(string subFolder)
	{
		CreateSubfolderInner(subFolder, mainFolder);
	}
	
	public void CreateSubfolderObjects(string subFolder)
	{
		CreateSubfolderInner(subFolder, mainFolderObject);
	}

	public void CreateSubfolderInner(string subFolder, string mainPath)
	{
		
		string mObj = Path.Combine (mainPath, subFolder);
		
		if (!Directory.Exists(mObj))
		{
			Directory.CreateDirectory(mObj);
		}
	}
	
	public void Clear()
	{
		ClearInner(mainFolder);
		ClearInner(mainFolderObject);
	}
	
	/// <summary>
	/// Deletes the files directly in mainPath, then empties each subdirectory through Clear(string)
	/// and deletes it, so mainPath itself survives and later writes need not recreate it; GetFiles
	/// throws if mainPath is missing.
	/// </summary>
	public void ClearInner(string mainPath)
	{
		DirectoryInfo mInfo = new DirectoryInfo (mainPath);
		
		// Delete 
		FileInfo[] files  = mInfo.GetFiles();
		
		foreach (FileInfo file in files)
		{
			file.Delete();
		}
		
		DirectoryInfo[] subDirs = mInfo.GetDirectories();
		
		foreach (DirectoryInfo subDir in subDirs)
		{
			Clear (Path.Combine(mainPath, subDir.Name));
			subDir.Delete(true);
		}
	}
	
	private void Clear(string parent)
	{
		DirectoryInfo mInfo = new DirectoryInfo (parent);
		
		// Delete 
		FileInfo[] files  = mInfo.GetFiles();
		
		foreach (FileInfo file in files)
		{
			file.Delete();
		}
		
		DirectoryInfo[] subDirs = mInfo.GetDirectories();
		
		foreach (DirectoryInfo subDir in subDirs)
		{
			Clear (Path.Combine(parent, subDir.Name));
			subDir.Delete(true);
		}
	}

	/// <summary>
	/// Appends message as one line, e.g. subFolder "Logs" and fileName "run" give
	/// &lt;mainFolder&gt;/Logs/run.txt; any exception is swallowed without a log, so a failed write
	/// is lost.
	/// </summary>
	public void Write(string subFolder, string fileName, string message)
	{
		string mFolder = mainFolder + Path.DirectorySeparatorChar;
		if (!string.IsNullOrEmpty(subFolder))
		{
			CreateSubfolder(subFolder);
			mFolder += subFolder;
		}
			
		if (mFolder[mFolder.Length - 1] != Path.DirectorySeparatorChar)
			mFolder += Path.DirectorySeparatorChar;
		mFolder += fileName;
		
		if (!mFolder.Contains(".txt"))
			mFolder += ".txt";
		
	    try
		{
			StreamWriter sw = new StreamWriter(mFolder, true);
		    sw.WriteLine(message);
		    sw.Close();
		}
		catch
		{
		}
	}

	/// <summary>
	/// Builds &lt;mainFolderObject&gt;/&lt;subFolder&gt;/&lt;fileTypeFolderName&gt;/&lt;escaped
	/// fileName&gt;.txt, creating each folder, and appends root.ToString(), so repeated calls with
	/// one name accumulate in a single file.
	/// </summary>
	private void WriteTreeNodeWithRaw(string subFolder, string fileTypeFolderName, string fileName, TreeNode root, string cdnid, bool cdnidFormat)
	{
		string mFolder = mainFolderObject + Path.DirectorySeparatorChar;
		if (!string.IsNullOrEmpty(subFolder))
		{
			CreateSubfolderObjects(subFolder);
			mFolder += subFolder;
		}

		if (mFolder[mFolder.Length - 1] != Path.DirectorySeparatorChar)
			mFolder += Path.DirectorySeparatorChar;
		
		if (!string.IsNullOrEmpty(fileTypeFolderName))
		{
			mFolder += fileTypeFolderName;
			if (mFolder[mFolder.Length - 1] != Path.DirectorySeparatorChar)
				mFolder += Path.DirectorySeparatorChar;
			if (!Directory.Exists(mFolder))
			{
				Directory.CreateDirectory(mFolder);
			}
		}
		mFolder += ReplaceSpecialSymbols(fileName);
		
		if (!mFolder.Contains(".txt"))
			mFolder += ".txt";
		
		try
		{
			StreamWriter sw = new StreamWriter(mFolder, true);
			sw.WriteLine(root.ToString());
			sw.Close();
		}
		catch
		{
			Debug.LogError("ERROR: File " + mFolder + " is not created");
		}
	}
	
	/// <summary>
	/// Appends root.ToString() to a file named only by the escaped cdnid, with no extension, in the
	/// shared cdnid folder.
	/// </summary>
	private void WriteTreeNodeWithCdnid(string subFolder, string fileTypeFolderName, string fileName, TreeNode root, string cdnid, bool cdnidFormat)
	{
		string mFolder = mainFolderCdnid + Path.DirectorySeparatorChar;

		if (!Directory.Exists(mFolder))
		{
			Directory.CreateDirectory(mFolder);
		}
		mFolder += ReplaceSpecialSymbols(cdnid);
		
		try
		{
			StreamWriter sw = new StreamWriter(mFolder, true);
			sw.WriteLine(root.ToString());
			sw.Close();
		}
		catch
		{
			Debug.LogError("ERROR: File " + mFolder + " is not created");
		}
	}
	
	public void WriteTreeNode(string subFolder, string fileTypeFolderName, string fileName, TreeNode root, string cdnid, bool cdnidFormat)
	{
		// With cdnidFormat set both copies are written, the cdnid one first; otherwise only the
		// raw copy.
		if (cdnidFormat)
		{
			WriteTreeNodeWithCdnid(subFolder, fileTypeFolderName, fileName, root, cdnid, cdnidFormat);
		}
		
		WriteTreeNodeWithRaw(subFolder, fileTypeFolderName, fileName, root, cdnid, cdnidFormat);
	}

	public void WriteBinaryWithRaw(string subFolder, string fileTypeFolderName, string fileName, string ext, byte[] bytes, string cdnid, bool cdnidFormat)
	{
		string mFolder = mainFolderObject + Path.DirectorySeparatorChar;
		if (!string.IsNullOrEmpty(subFolder))
		{
			CreateSubfolderObjects(subFolder);
			mFolder += subFolder;
		}

		if (mFolder[mFolder.Length - 1] != Path.DirectorySeparatorChar)
			mFolder += Path.DirectorySeparatorChar;
		
		if (!string.IsNullOrEmpty(fileTypeFolderName))
		{
			mFolder += fileTypeFolderName;
			if (mFolder[mFolder.Length - 1] != Path.DirectorySeparatorChar)
				mFolder += Path.DirectorySeparatorChar;
			if (!Directory.Exists(mFolder))
			{
				Directory.CreateDirectory(mFolder);
			}
		}
		mFolder += ReplaceSpecialSymbols(fileName);
		
		// ext is added only when the file name has no dot at all, so it must carry its own dot, e.g.
		// ".png". WriteAllBytes replaces any existing file.
		if (!Path.GetFileName(mFolder).Contains("."))
			mFolder += ext;
		
		try
		{
			File.WriteAllBytes(mFolder, bytes);
		}
		catch
		{
			Debug.LogError("ERROR: File " + mFolder + " is not created");
		}
	}
	
	/// <summary>
	/// Replaces the file named by the escaped cdnid with bytes; a tree node written with the same
	/// cdnid uses the same path.
	/// </summary>
	public void WriteBinaryWithCdnid(string subFolder, string fileTypeFolderName, string fileName, string ext, byte[] bytes, string cdnid, bool cdnidFormat)
	{
		string mFolder = mainFolderCdnid + Path.DirectorySeparatorChar;

		if (!Directory.Exists(mFolder))
		{
			Directory.CreateDirectory(mFolder);
		}
		mFolder += ReplaceSpecialSymbols(cdnid);
		
		try
		{
			File.WriteAllBytes(mFolder, bytes);
		}
		catch
		{
			Debug.LogError("ERROR: File " + mFolder + " is not created");
		}
	}

	public void WriteBinary(string subFolder, string fileTypeFolderName, string fileName, string ext, byte[] bytes, string cdnid, bool cdnidFormat)
	{
		if (cdnidFormat)
		{
			WriteBinaryWithCdnid(subFolder, fileTypeFolderName, fileName, ext, bytes, cdnid, cdnidFormat);
		}
		
		WriteBinaryWithRaw(subFolder, fileTypeFolderName, fileName, ext, bytes, cdnid, cdnidFormat);
	}
	
	/// <summary>
	/// URL-escapes the name so characters such as path separators become escape sequences and the
	/// result stays a single path segment.
	/// </summary>
	private string ReplaceSpecialSymbols(string fileName)
	{
		return WWW.EscapeURL(fileName);
	}
	
	/// <summary>
	/// Adds two blank lines and a WARNING header before info, in the same log file as Write;
	/// WriteError differs only in the header.
	/// </summary>
	public void WriteWarning(string subFolder, string fileName, string info)
	{
		Write(subFolder, fileName, "\r\n\r\n" + "WARNING\t:\r\n" + info);
	}
	
	public void WriteError(string subFolder, string fileName, string info)
	{
		Write(subFolder, fileName, "\r\n\r\n" + "ERROR\t:\r\n" + info);
	}
	
	public static void WriteSummaryWarning(string message)
	{
		WriteSummary(mSummaryWarningsFilePath ,message);
	}
	
	public static void WriteSummaryError(string message)
	{
		WriteSummary(mSummaryErrorFilePath ,message);
	}
	
	/// <summary>
	/// Each entry is preceded by a line break, leaving a blank line between entries; failures are
	/// logged to the Unity console.
	/// </summary>
	private static void WriteSummary(string fileName, string message)
	{
		try
		{
			StreamWriter sw = new StreamWriter(fileName, true);
			sw.WriteLine("\r\n" + message);
			sw.Close();
		}
		catch
		{
			Debug.LogError("ERROR: File " + fileName + " is not created");
		}
	}

	public static void ClearSummary()
	{
		ClearSummary(mSummaryErrorFilePath);
		ClearSummary(mSummaryWarningsFilePath);
	}
	
	/// <summary>
	/// Opening without append truncates the file, or creates it empty.
	/// </summary>
	private static void ClearSummary(string fileName)
	{
		try
		{
			StreamWriter sw = new StreamWriter(fileName, false);
			sw.Close();
		}
		catch
		{
			Debug.LogError("ERROR: File " + fileName + " is not created");
		}
	}
}
