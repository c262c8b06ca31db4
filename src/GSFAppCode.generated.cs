/// <summary>
/// Carries a result as an integer code plus an optional string, and names the integer codes the
/// program uses as public constants. A caller either passes both values to the two-argument
/// constructor or uses the parameterless one, which starts at ILG with a null string. The
/// properties can read or overwrite both fields at any time, so an instance stays mutable after
/// construction. The parameterless constructor also refills a static dictionary shared by every
/// instance, while the two-argument constructor leaves it untouched.
/// </summary>
public class GSFAppCode
{
    /// <summary>
    /// ILG is the only negative code and is the starting code of a parameterless instance, kept
    /// apart from OK at 0.
    /// </summary>
    public const int ILG                        = -1;
    public const int OK                         = 0;
    public const int CONTINUE                   = 1;
    /// <summary>
    /// From here the codes fall into numeric bands with gaps between them: 10–22 general request
    /// failures, 40–43 permission and session, 50–61 files and storage, 70–72 database, 100 and up
    /// application rules, then 500 and the test code 9999. Every value in the class is distinct, so
    /// each number maps back to exactly one constant, and a new code needs a value not already
    /// used.
    /// </summary>
    public const int ERR                        = 10;
    public const int TYPE                       = 11;
    public const int INTERLOCK                  = 12;
    public const int NO_INTERLOCK               = 13;    
    public const int INPUT                      = 14;
    public const int DUP_REQUEST                = 15;
    public const int SVC_VER                    = 16;
    public const int MULT_ERRS                  = 17;
    public const int NOT_FOUND                  = 18;
    public const int NOT_IMPLEMENTED            = 19;
    public const int MEMORY                     = 20;
    public const int NOT_READY                  = 21;
    public const int STATE                      = 22;
    public const int PERM                       = 40;
    public const int XPERM                      = 41;
    public const int AUTH                       = 42;
    public const int SESSION                    = 43;
    public const int NO_SPACE                   = 50;
    public const int FILE_PATH                  = 51;
    public const int FILE_NAME                  = 52;
    public const int FILE                       = 53;
    public const int FILE_IO                    = 54;
    public const int FILE_MODE                  = 55;
    public const int FILE_DAMAGED               = 56;
    public const int FILE_ACCESS                = 57;
    public const int FILE_NF                    = 58;
    public const int FILE_RENAME                = 59;
    public const int FILE_MOVE                  = 60;
    public const int FILE_COPY                  = 61;
    public const int DB                         = 70;
    public const int DUP_KEY                    = 71;
    public const int DBRC_UNKNOWN               = 72;
    public const int INVALID_USER               = 100;
    public const int INVALID_NAME               = 101;
    public const int INVALID_RELATIONSHIP       = 102;
    public const int INVALID_PRIMARY_KEY        = 103;
    public const int PIN_MISMATCH               = 104;
    public const int SITE_CREATION_FAILED       = 105;
    public const int INVALID_ITEM               = 106;
    public const int NOT_SELLABLE_ITEM          = 107;
    public const int INVALID_PLACEMENT          = 109;
    public const int INSUFFICIENT_FUND          = 110;
    public const int INVALID_INVENTORY_SEARCH   = 111;
    public const int INVALID_FEATURE_CODE       = 112;
    public const int INVENTORY_ITEM_NOT_EXIST   = 113;
    public const int NOT_LOG_IN                 = 114;
    public const int DUPLICATE_NICKNAME         = 115;
    public const int PLAYER_CREATION_FAILED     = 116;
    public const int PLAYER_DELETION_FAILED     = 117;
    public const int INVALID_AUTHENTICATION     = 118;
    public const int BLANK_CREDENTIALS          = 119;
    public const int INVALID_SITE_INFO          = 120;
    public const int INVALID_INVENTORY_ORDINAL  = 121;
    public const int CODE_STATUS_UPDATE_FAILED  = 122;
    public const int SECRET_CODE_VERIFICATION_FAILED = 123;
    public const int INVALID_OBJECT_ESTORE_SKU  = 124;
    public const int CREATE_PLAYER_ACCOUNT_FAILED = 125;
    public const int INVALID_PIN                = 126;
    public const int INVALID_ASSET              = 127;
    public const int BACKPACK_IS_FULL           = 128;
    public const int NO_ACTIVE_VILLAGER         = 129;
    public const int ITEM_NOT_IN_CONTAINER_OR_BACKPACK = 130;
    public const int ITEMS_IN_SAME_CONTAINER_OR_BACKPACK = 131;
    public const int INVENTORY_TYPE_IS_NULL     = 132;
    public const int INVENTORY_TYPES_NOT_SAME   = 133;
    public const int SWAPPED_ITEMS_ARE_SAME     = 134;
    public const int ITEM_NOT_OWNED_BY_SESSION_PLAYER = 135;
    public const int INVALID_SITE_CONTENT       = 136;
    public const int STARTER_TOWN_ID_NOT_CONFIGURED = 137;
    public const int PRESENTABLE_SLOTS_USED_UP  = 138;
    public const int INVALID_GAME_ID            = 139;
    public const int INVALID_TOKEN              = 140;
    public const int TOO_MANY_POINTS            = 141;
    public const int NO_CHECKPOINT              = 142;
    public const int INAVLID_ACTION             = 143;
    public const int NAME_CANNOT_BE_EMPTY       = 160;
    public const int NOT_ACCEPT_PRESENTABLE_ITEM = 161;
    public const int PLAYER_HAS_NO_HOME_VILLAGE   = 162;
    public const int ONLY_ONE_SEARCH_CRITERION_ALLOWED = 163;
    public const int ONE_SEARCH_CRITERION_MUST_BE_PROVIDED = 164;
    public const int INVALID_ITEM_RELATION_NAME = 165;
    public const int UNPAID_ACCOUNT = 166;
    public const int ALREADY_QUEUED = 167;
    public const int INVALID_COOLDOWN = 168;
    /// <summary>
    /// INVALID_AUTH (169), AUTH (42) and INVALID_AUTHENTICATION (118) are three separate numbers,
    /// so a comparison against one of them never matches the others.
    /// </summary>
    public const int INVALID_AUTH = 169;
    public const int INSUFFICIENT_PERMISSION = 170;
    public const int ALREADY_HAVE_A_TOURIST = 171;
    public const int INVALID_ITEM_OR_BUILDING_PLACEMENT = 172;
    public const int NOT_ENOUGH_SPACE = 173;
    public const int CRAFTING_FAIL = 174;
    public const int CHILD_ALREADY_PLACED = 175;
    public const int SLOT_ALREADY_USED = 176;
    public const int SLOT_NOT_ON_PARENT = 177;
    public const int INCOMPATIBLE_SLOT = 178;
    public const int PARENT_NOT_CRAFTABLE = 179;
    public const int INVALID_OUTFIT_NO = 180;
    /// <summary>
    /// INSUFFICIENT_FUND (110) and INSUFFICIENT_FUNDS (181) are also different values, so code that
    /// checks for one will not catch the other.
    /// </summary>
    public const int INSUFFICIENT_FUNDS = 181;
    public const int INAPPROPRIATE_LANGUAGE = 182;
    public const int INVALID_VILLAGE_NAME = 183;
    public const int PENDING_VILLAGE_EXISTS = 184;
    public const int CREATE_VILLAGE_FAILED = 185;
    public const int PLAYER_DOES_NOT_OWN_INVENTORY = 200;
    public const int NOT_EMOTE_INVENTORY   = 201;
    public const int INVALID_EMOTE         = 202;
    public const int INVALID_PLAYER_EMOTE_ID = 203;
    public const int INVALID_CODE = 210;
    public const int CALLAREL_BLOCKED = 225;
    public const int INTERNAL_ERROR = 500;

    public const int TEST_ERROR_CODE   = 9999;
    
    /// <summary>
    /// Backing value for Code, set only by the constructors and the Code setter with no range
    /// check, so any int can be stored, including ones not declared above.
    /// </summary>
    private int     code;
    
    /// <summary>
    /// Backing value for String; it may be null, which is its state right after parameterless
    /// construction.
    /// </summary>
    private string  str;
    
    /// <summary>
    /// The default parameter-less constructor.
    /// </summary>
    public GSFAppCode() : this(ILG, null)
    {
        // Runs after the chained call has already set code to ILG and str to null. It reassigns
        // the static field on every parameterless construction. Until one such instance exists the
        // field holds null, because the two-argument constructor never fills it.
        debug_gsfAppCodeNameDict    = Tools.GetConstValuesDict( typeof( GSFAppCode ) );
    }

    /// <summary>
    /// The constructor which initializes the class with code and string.
    /// </summary>
    /// <param name="code"></param>
    /// <param name="str"></param>
    public GSFAppCode( int code, string str )
    {
        this.code   = code;
        this.str    = str;
    }
    
    /// <summary>
    /// Shared by all instances and publicly writable, so any code can replace it. Readers must
    /// handle null before the first parameterless instance has been created.
    /// </summary>
    public static System.Collections.Generic.Dictionary< int, string >  debug_gsfAppCodeNameDict   = null;
    
    /// <summary>
    /// Both accessors pass straight through to the fields. The casts change nothing, because
    /// System.Int32 and System.String are the same types as int and string.
    /// </summary>
    public System.Int32 Code {set{code = (System.Int32)value;} get{return code;}}
    public System.String String {set{str = (System.String)value;} get{return str;}}
    
}
