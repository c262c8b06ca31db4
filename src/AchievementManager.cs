/*
 * Gathers the Achievement components on its own GameObject, passes achievement events to them by
 * SendMessage, and can reorder its array so unlocked ones come first, each group in name order.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class AchievementManager : MonoBehaviour
{
  public Achievement[] achievements;

  void Awake()
  {
    achievements = GetComponents<Achievement>();
  }

  public void AchievementEvent(Hashtable args)
  {
    SendMessage("OnAchievementEvent", args);
  }

  public void SortAchievements()
  {
    List<Achievement> list = new List<Achievement>();
    List<Achievement> unlockedList = new List<Achievement>();

    //sort list
    foreach (Achievement achievement in achievements)
    {
      if (achievement.unlocked)
        unlockedList.Add(achievement);
      else
        list.Add(achievement);
    }
    unlockedList.Sort((a1, a2) => a1.achievementName.CompareTo(a2.achievementName));
    list.Sort((a1, a2) => a1.achievementName.CompareTo(a2.achievementName));

    //move sorted list to components list
    for (int i = 0; i < unlockedList.Count; ++i)
    {
      achievements[i] = unlockedList[i];
    }
    for (int i = 0; i < list.Count; ++i)
    {
      achievements[i + unlockedList.Count] = list[i];
    }
  }
}
