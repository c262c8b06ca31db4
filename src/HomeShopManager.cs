/// <summary>
/// The home shop an NPC opens: which NPC runs it, the player's money in its two currencies, its
/// services and its screen.
/// </summary>
public class HomeShopManager
{
	public static readonly HomeShopManager Instance = new HomeShopManager();

	public NPCController npcController;
	public GSFOID currentNPC;
	public long coinsAmount;
	public long ePointsAmount;
	public HomeShopServicesManager servicesManager = new HomeShopServicesManager();

	private HomeShopUIManager mUIManager = new HomeShopUIManager();

	protected HomeShopManager()
	{
	}

	public bool homeShopOpen
	{
		get { return mUIManager.homeShopOpen; }
	}

	public void Open(NPCController npc)
	{
		npcController = npc;
		currentNPC = npc.currentNpc;
		mUIManager.Open();
	}

	public void Close()
	{
		mUIManager.Close();
	}

	public void CloseUI(bool hideUIOnly)
	{
		mUIManager.CloseUI(hideUIOnly);
	}

	/// <summary>
	/// Forgets the shop's NPC and money once the shop is closed.
	/// </summary>
	public void Clear()
	{
		npcController = null;
		currentNPC = null;
		coinsAmount = 0;
		ePointsAmount = 0;
		mUIManager.CleanUp();
		servicesManager.CleanUp();
	}
}
