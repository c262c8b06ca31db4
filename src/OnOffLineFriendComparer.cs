using System.Collections.Generic;

/// <summary>
/// Alphabetic comparer for online/offine friends
/// </summary>
public class OnOffLineFriendComparer : IComparer<GSFPlayerFriend>
{
	public int Compare(GSFPlayerFriend first, GSFPlayerFriend next)
	{
		// A null on either side compares equal, so nulls keep no fixed place in the sort.
		if (first == null || next == null)
		{
			return 0;
		}
		// Uses culture-sensitive string comparison of the friend names.
		return string.Compare(first.friendName, next.friendName);
	}
}
