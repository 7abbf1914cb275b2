/*
 * Shared declarations: a list of command kinds, event-handler delegate signatures, process exit
 * codes, ushort-valued enums for modules, parameters, sections and units, and token enums. Several
 * names recur across these enums with different numbers, so a value is only meaningful alongside
 * the enum it came from.
 */
namespace LanlaRen
{
    /// <summary>
    /// From UserExit to PCShutDown, each action has a plain member followed by its WithTimer
    /// member. The values are implicit, so UserExit is 0 and FreeCommand is 15, and inserting a
    /// member shifts every later value.
    /// </summary>
    public enum CommandType
    {
        UserExit, //用户退出
        UserExitWithTimer, //用户退出（定时）
        PCLock,
        PCLockWithTimer,
        PCRestart,
        PCRestartWithTimer,
        PCLogOFF,
        PCLogOFFWithTimer,
        PCShutDown,
        PCShutDownWithTimer,
        Message,
        ClientLoginInform,
        ClientLogOffInform,
        IsNameExists,
        SendClientList,
        FreeCommand
    }

    /// <summary>
    /// The C-prefixed delegates that carry data take CCommandEventArgs or ServerEventArgs, while
    /// the unprefixed ones take CommandEventArgs or ClientEventArgs; the rest take plain EventArgs.
    /// </summary>
    public delegate void CCommandReceivedEventHandler(object sender, CCommandEventArgs e);

    public delegate void CCommandSendingFailedEventHandler(object sender, System.EventArgs e);

    public delegate void CCommandSentEventHandler(object sender, System.EventArgs e);

    public delegate void CConnectingFailedEventHandler(object sender, System.EventArgs e);

    public delegate void CConnectingSuccessedEventHandler(object sender, System.EventArgs e);

    public delegate void CDisconnectedEventHandler(object sender, System.EventArgs e);

    public delegate void CNetworkAlivedEventHandler(object sender, System.EventArgs e);

    public delegate void CNetworkDeadEventHandler(object sender, System.EventArgs e);

    public delegate void CServerDisconnectedEventHandler(object sender, ServerEventArgs e);

    public delegate void CommandReceivedEventHandler(object sender, CommandEventArgs e);

    public delegate void CommandSendingFailedEventHandler(object sender, System.EventArgs e);

    public delegate void CommandSentEventHandler(object sender, System.EventArgs e);

    public delegate void DisconnectedEventHandler(object sender, ClientEventArgs e);

    /// <summary>
    /// The values 0 to 3 are given explicitly, so they stay fixed if the members are reordered.
    /// </summary>
    public enum ApplicationExitCode
    {
        Success = 0,
        Failure = 1,
        CantWriteToApplicationLog = 2,
        CantPersistApplicationState = 3
    }

    /// <summary>
    /// Every value is explicit and stored as a ushort; BUS is 1 here but 10 in Units, so a raw
    /// number must be cast back to the enum it came from.
    /// </summary>
    public enum Modules : ushort
    {
        CHAN = 0,
        BUS = 1,
        MIX = 2,
        AM_CTRL = 3,
        FX = 4,
        VCA_CTRL = 5,
        MUTE_GROUP = 6,
        CUE = 7,
        OSC = 8,
        MATRIX = 9
    }

    /// <summary>
    /// Values run from 0 to 34 without gaps; DELAY is 10 here but 2 in Units.
    /// </summary>
    public enum Params : ushort
    {
        POSITION = 0,
        MUTE = 1,
        SOCKET = 2,
        GAIN = 3,
        PHANTOM = 4,
        PAD = 5,
        TRIM = 6,
        AB = 7,
        PHASE = 8,
        INOUT = 9,
        DELAY = 10,
        LEVEL = 11,
        THRESHOLD = 12,
        ATTACK = 13,
        HOLD = 14,
        RELEASE = 15,
        FREQ = 16,
        Q = 17,
        SHELF = 18,
        HIGHSHELF = 19,
        JTYPE = 20,
        SOURCE = 21,
        STATE = 22,
        LEFTRIGHT = 23,
        WIDTH = 24,
        SOLO = 25,
        NAME = 26,
        TYPE = 27,
        PARTNER = 28,
        PostEQ = 29,
        RATIO = 30,
        RECALL = 31,
        SAVE = 32,
        DELETE = 33,
        DEPTH = 34
    }

    /// <summary>
    /// The protocol's command, element and attribute tokens: only the member names are used (with
    /// nameof), as the XML's text.
    /// </summary>
    public enum CommonParamValues
    {
        SETPAR,
        GETPAR,
        GETLEVEL,
        LEVELDATA,
        GETPARCHANGE,
        GETPARREPEAT,
        PARDATA,
        SETLAYER
    }

    public enum GMTokens
    {
        MODULE,
        SECTION,
        UNIT,
        DESC,
        DATA
    }

    /// <summary>
    /// LevelType, DescribeType and Elements each have one member, so their only value is 0.
    /// </summary>
    public enum LevelType
    {
        METER
    }

    public enum DescribeType
    {
        LAYER
    }

    public enum Elements
    {
        NONE
    }

    /// <summary>
    /// Ten sections numbered 0 to 9; CONTROL is 0 here but 8 in Units.
    /// </summary>
    public enum Sections : ushort
    {
        CONTROL = 0,
        ROUTE = 1,
        SENDS = 2,
        EQ = 3,
        DYNA = 4,
        INSERTS = 5,
        HEADAMP = 6,
        MIXAMP = 7,
        GEQ = 8,
        SCENE = 9
    }

    /// <summary>
    /// NONE is the last value, 16, not 0, so default(Units) is FADER rather than NONE.
    /// </summary>
    public enum Units : ushort
    {
        FADER = 0,
        MIC = 1,
        DELAY = 2,
        SEND = 3,
        RETURN = 4,
        GATE = 5,
        COMP = 6,
        SIDECHAIN = 7,
        CONTROL = 8,
        BAND = 9,
        BUS = 10,
        PAN = 11,
        ATTR = 12,
        LINK = 13,
        SUM = 14,
        LIMIT = 15,
        NONE = 16
    }
}
