/// <summary>
/// Declares integer status codes as constants, with ILG at -1, OK at 0 and CONTINUE at 1. The other
/// codes sit in bands: 10 to 26, 40 to 44, 50 to 61 and 70 to 72, with every FILE_ name in the 51
/// to 61 range and DB, DUP_KEY and DBRC_UNKNOWN in the 70s. There is no state or behaviour, so
/// callers compare returned ints against these names.
/// </summary>
public class GSFAC
{
    public const int ILG  = -1;
    public const int OK   =  0;
    public const int CONTINUE = 1;
    public const int ERR  = 10;
    public const int TYPE = 11;
    public const int LOCK = 12;
    public const int NO_LOCK = 13;
    public const int INPUT= 14;
    public const int DUP_REQUEST = 15;
    public const int SVC_VER = 16;
    public const int MULT_ERRS = 17;
    public const int NOT_FOUND = 18;
    public const int NOT_IMPLEMENTED = 19;
    public const int MEMORY = 20;
    public const int NOT_READY = 21;
    public const int STATE = 22;
    public const int BIND = 23;
    public const int ILG_ARG = 24;
    public const int INFINITE_LOOP = 25;
    public const int RULE_DEFINITION = 26;
    public const int PERM = 40;
    public const int XPERM = 41;
    public const int AUTH = 42;
    public const int SESSION = 43;
    public const int EXPIRED = 44;
    public const int NO_SPACE = 50;
    public const int FILE_PATH = 51;
    public const int FILE_NAME = 52;
    public const int FILE = 53;
    public const int FILE_IO = 54;
    public const int FILE_MODE = 55;
    public const int FILE_DAMAGED = 56;
    public const int FILE_ACCESS = 57;
    public const int FILE_NF = 58;
    public const int FILE_RENAME = 59;
    public const int FILE_MOVE = 60;
    public const int FILE_COPY = 61;
    public const int DB = 70;
    public const int DUP_KEY = 71;
    public const int DBRC_UNKNOWN = 72;
}
