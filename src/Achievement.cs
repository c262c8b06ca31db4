/*
 * Base for achievements: Unlock marks it unlocked, adds it to one queue shared by all
 * achievements, and sends an analytics event when Analytics has an instance.
 */
using UnityEngine;
using System.Collections.Generic;

public class Achievement : MonoBehaviour
{
  public bool unlocked;
  public string achievementName;
  public string dataName;
  protected string description;
	
  public static Queue<Achievement> achievementsQueue = new Queue<Achievement>();
	
  protected void Unlock()
  {
    unlocked = true;
    achievementsQueue.Enqueue(this);
    if (Analytics.Instance != null)
    {
      Analytics.gua.sendEventHit("Achievement", achievementName, null, -1);
    }
  }
}
