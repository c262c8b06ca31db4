/*
 * Holds the result of completing a quest: a completion flag, a gift box and an award list.
 */
using UnityEngine;
using System.Collections.Generic;

public class CompleteQuestResponse  {
	
	public bool isCompleted;
	public GSFGiftBox giftBox;
    public List<GSFQuestAwardElement> awardSet;
}
