using UnityEngine;
using System.Collections;

public class Configuration : MonoBehaviour
{

  public static string gameNamePrefix = "glider_";
  public static bool isKongregate = false;
  public static bool useAWConnection = false;

  void Start()
  {
    StartCoroutine("ReadConfiguration");
  }

  IEnumerator ReadConfiguration()
  {
    if (Application.isEditor)
    {
      try
      {
        System.IO.StreamReader configReader = new System.IO.StreamReader("config.txt");
        string text = configReader.ReadToEnd();
        ProcessData(text);
        configReader.Close();
      }
      catch (System.Exception e)
      {
        Debug.LogError("Failed to read configuration file - " + e.Message);
      }
    }
    else
    {
      WWW site = null;
      string newPath = Application.dataPath + "/config.txt";
      site = new WWW(newPath);
      // The coroutine resumes here once the WWW request has finished, whether it succeeded or
      // failed.
      yield return site;

      if (site.error == null)
      {
        ProcessData(site.text);
      }
      else
      {
        Debug.LogError("Failed to download configuration file - " + site.error);
      }
    }
  }

  void ProcessData(string text)
  {
    char[] splitTokens = { '\r', '\n' };
    // Splitting on both \r and \n with empty entries removed accepts CRLF or LF files and skips
    // blank lines.
    string[] lines = text.Split(splitTokens, System.StringSplitOptions.RemoveEmptyEntries);
    foreach (string line in lines)
    {
      string[] sections = line.Split('=');
      // A line without exactly one '=' is logged as an error; e.g. a=b=c splits into three
      // sections.
      if (sections.Length == 2)
      {
        string paramName = sections[0].Trim().ToLower();
        string paramValue = sections[1].Trim();
        // Only double-quoted values go on, with the quotes removed; an unquoted value on a valid
        // line is dropped without a log.
        if (paramValue.Length >= 2 && paramValue[0] == '\"' && paramValue[paramValue.Length - 1] == '\"')
        {
          paramValue = paramValue.Substring(1, paramValue.Length - 2);
          AssignValue(paramName, paramValue);
        }
      }
      else
      {
        Debug.LogError("Invalid syntax in configuration file - " + line);
      }
    }
  }

  void AssignValue(string name, string value)
  {
  }
}
