using System;
		
/// <summary>
/// Flags that determine which items to rturn from the store.
/// </summary>
public class GSFStoreItemRetrievalFlags {
    /// <summary>
    /// Return all items.
    /// </summary>
    public const int NONE = 0;
    /// <summary>
    /// Only return sales items (on top of any filters below).
    /// </summary>
    public const int SALES_ONLY = 1;
    /// <summary>
    /// Only return new items (on top of any filters below).
    /// </summary>
    public const int NEW_ONLY = 2;
    /// <summary>
    /// Return new and sale items (on top of any filters below).
    /// </summary>
    public const int SALES_OR_NEW = 4;
    /// <summary>
    /// Exclude the buyback item (on top of any filters above).
    /// </summary>
    public const int EXCLUDE_BUYBACK = 8;
    /// <summary>
    /// Only return the buyback item.
    /// </summary>
    public const int ONLY_BUYBACK = 16;

    /// <summary>
    /// Return featured items. The values are powers of two, so they can be combined with bitwise
    /// OR, for example EXCLUDE_BUYBACK | FEATURED = 40.
    /// </summary>
    public const int FEATURED = 32;
}
