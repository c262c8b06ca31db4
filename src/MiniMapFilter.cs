/*
 * Keeps a bit set of minimap categories, all turned on at construction, that can be switched on or
 * off one at a time or all together.
 */
using System;

public class MiniMapFilter {
	[Flags]
	public enum Filters
	{
	    None = 0x00,
	    Friends = 0x01,
		NPCs = 0x02,
		Quests = 0x04,
		Rewards = 0x08,
	};
	
	const Filters mAllFilters = Filters.Friends | Filters.NPCs | Filters.Quests| Filters.Rewards;
    private Filters mFilters;
    
    public MiniMapFilter() {
        mFilters = Filters.Friends | Filters.NPCs | Filters.Quests | Filters.Rewards;
    }
    
    public bool IsThereAnActiveFilter() {
        return mFilters != Filters.None;
    }

	public void SetAllFilters(bool visible){
		mFilters = Filters.None;
		if(visible){
			mFilters = Filters.Friends | Filters.NPCs | Filters.Quests | Filters.Rewards;
		}
	}
	
	public void SetFilter(Filters filter, bool visible){
		if(visible){
			mFilters |= filter;
		}
		else{
			mFilters &= ~filter;
		}
	}

	/// <summary>
	/// Returns true only if every bit in the argument is set, so Friends | NPCs needs both, and
	/// None always passes.
	/// </summary>
	public bool ShouldFilterBeDrawn(Filters filter){
		return (filter & mFilters) == filter;
	}
}
