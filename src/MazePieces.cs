/// <summary>
/// Tags the wrapped item with the MazePiece category and changes no behaviour.
/// </summary>
public class MazePieces : ItemBehaviour
{
    public MazePieces( ItemBase item ) : base ( item )
    {
        categories.Add( ItemType.MazePiece );
    }
}
