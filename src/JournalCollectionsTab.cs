/*
 * Runs the collections tab of the journal. At construction it makes its bookmark button the
 * current selection, and after base handling on each selection it broadcasts
 * "PopulateCollectionsGrid".
 */
using UnityEngine;

public class JournalCollectionsTab : JournalTab
{
    private const string cCollectionsBM = @"CollectionsBTN";

	public JournalCollectionsTab(UIWidget pJournalRoot) : base(pJournalRoot, "Collections")
	{
	    InitBookmarks();
	}

    protected override bool InitBookmarks()
    {
        if (!base.InitBookmarks())
            return false;

        UISelectiveTweenButton lBMButton = mBookmarksWidget.FindWidget(cCollectionsBM) as UISelectiveTweenButton;
        if (lBMButton == null)
            return false;

        mCurrentSelection = lBMButton;
		return true;
    }

    public override void OnTabSelected()
    {
        base.OnTabSelected();

        NotificationService<bool>.Notify("PopulateCollectionsGrid", true);
    }
}
