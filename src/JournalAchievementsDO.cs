/*
 * Holds the achievement list the journal shows, along with the category and subcategory names the
 * user can choose from. Each Get method clears mSelectedAchievements, refills it from matching
 * entries in AchievementsNotificationManager.Instance.achievements, and sorts it with the most
 * recently earned first. The Recent category is added in the constructor and routes to
 * GetRecentAchievements, which keeps at most four completed achievements. AddCategory and
 * AddSubcategory grow the name lists without adding duplicates.
 */
using System;
using System.Collections.Generic;


public class JournalAchievementsDO
{
    internal const string cRecentCategoryName = "Recent";

    /// <summary>
    /// Read this after calling one of the Get methods. GetRecentAchievements replaces the list
    /// object, so re-read this property rather than keeping an earlier reference.
    /// </summary>
    internal List<AchievementsNotificationManager.Achievement> SelectedAchievements
    {
        get
        {
            return mSelectedAchievements;
        }
    }
    
    private List<AchievementsNotificationManager.Achievement> mSelectedAchievements = new List<AchievementsNotificationManager.Achievement>();

    internal List<string> Categories = new List<string>();

    internal Dictionary<string, List<string>> Subcategories = new Dictionary<string, List<string>>();


    /// <summary>
    /// Recent is always the first category and gets an empty subcategory list, so looking it up in
    /// Subcategories finds an entry.
    /// </summary>
    internal JournalAchievementsDO()
    {
        Categories.Add(cRecentCategoryName);
        Subcategories.Add(cRecentCategoryName, new List<string>());
    }

    internal void GetRecentAchievements()
    {
        mSelectedAchievements.Clear();
        foreach (AchievementsNotificationManager.Achievement ach in AchievementsNotificationManager.Instance.achievements.Values)
        {
            if (ach.completed)
            {
                mSelectedAchievements.Add(ach);
            }
        }

        // Orders by mDateEarned with the newest first, then by higher completionIndex, then by
        // lower quest oid, so ties still get a fixed order.
        mSelectedAchievements.Sort((AchievementsNotificationManager.Achievement a1, AchievementsNotificationManager.Achievement a2) =>
        {
            int retVal = a2.mDateEarned.CompareTo(a1.mDateEarned);
            if (retVal == 0)
            {
                retVal = a2.completionIndex.CompareTo(a1.completionIndex);
            }
            return (retVal == 0) ? (a1.achievementQuest.oid.ToLong().CompareTo(a2.achievementQuest.oid.ToLong())) : retVal;
        });

        // Keeps the first four after sorting. With 2 completed achievements recentCount is 2; with
        // 10 it is 4.
        int recentCountMax = 4;
        int recentCount = mSelectedAchievements.Count >= recentCountMax ? recentCountMax : mSelectedAchievements.Count;
        mSelectedAchievements = mSelectedAchievements.GetRange(0, recentCount);
    }

    internal void GetAchievementCategory(string categoryName)
    {
        mSelectedAchievements.Clear();

        // Recent is matched here and never compared with an achievement's categoryName, so it
        // yields the top four completed achievements instead.
        if (categoryName == cRecentCategoryName)
        {
            GetRecentAchievements();
			return;
        }

        foreach (AchievementsNotificationManager.Achievement ach in AchievementsNotificationManager.Instance.achievements.Values)
        {
            if (categoryName == ach.categoryName)
            {
                mSelectedAchievements.Add(ach);
            }
        }    
        // Ties on date fall back to the first award's amount, smallest first, which reads
        // awards[0] on both achievements being compared.
        mSelectedAchievements.Sort((AchievementsNotificationManager.Achievement a1, AchievementsNotificationManager.Achievement a2) =>
        {
            int retVal = a2.mDateEarned.CompareTo(a1.mDateEarned);
            return (retVal == 0) ? (a1.awards[0].amount.CompareTo(a2.awards[0].amount)) : retVal;
        });
    }

    internal void GetAchievementSubcategory(string categoryName, string subcategoryName)
    {
        mSelectedAchievements.Clear();
        foreach (AchievementsNotificationManager.Achievement ach in AchievementsNotificationManager.Instance.achievements.Values)
        {
            if (subcategoryName == ach.subcategoryName && categoryName == ach.categoryName)
            {
                mSelectedAchievements.Add(ach);
            }
        }
        // Unlike the other sorts, equal dates have no tie-breaker here.
        mSelectedAchievements.Sort((AchievementsNotificationManager.Achievement a1, AchievementsNotificationManager.Achievement a2) =>
        {
            return a2.mDateEarned.CompareTo(a1.mDateEarned);
        });
    }    

    /// <summary>
    /// Keeps insertion order and ignores a name that is already present.
    /// </summary>
    internal void AddCategory(string category)
    {
        if (!Categories.Contains(category))
        {
            Categories.Add(category);
        }    
    }

    /// <summary>
    /// Creates the category's subcategory list on first use. It does not add the category to
    /// Categories; that needs AddCategory.
    /// </summary>
    internal void AddSubcategory(string category, string subcategory)
    {
        if(Subcategories.ContainsKey(category))
        { 
            if(!Subcategories[category].Contains(subcategory))
            {
                Subcategories[category].Add(subcategory);
            }
        }
        else
        {
            List<string> tmpSubCat = new List<string>();
            tmpSubCat.Add(subcategory);
            Subcategories.Add(category, tmpSubCat);
        }            
    }
}
