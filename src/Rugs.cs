/// <summary>
/// Tags the wrapped item with the Rug category and changes nothing else.
/// </summary>
public class Rugs : ItemBehaviour
{
    public Rugs( ItemBase item ) : base ( item )
    {
        categories.Add( ItemType.Rug );
    }
}
