namespace Carrum
{
    /// <summary>
    /// Slots of the Corners array of a message or option box frame.
    /// </summary>
    public enum Corners { TOP_LEFT, TOP_RIGHT, BOTTOM_LEFT, BOTTOM_RIGHT }

    /// <summary>
    /// Slots of the Edges array of a message or option box frame: VLEdge, VREdge, HTEdge, HBEdge.
    /// </summary>
    public enum Side { LEFT, RIGHT, TOP, BOTTOM }

    /// <summary>
    /// OptionScreen.DisplayType of the network lists; the options screen uses 1.
    /// </summary>
    public enum OptionDisplayType { network = 2 }

    /// <summary>
    /// Values of GameMode.NetStatus: 0 local, 1 hosting a system link game, 2 joining one, 3
    /// hosting a LIVE game, 4 joining one.
    /// </summary>
    public enum Network { None, Host, LAN, LIVEHost, LIVE }

    /// <summary>
    /// Slots of the NetworkSessionProperties that hosts and searches share.
    /// </summary>
    public enum GameProperty { numHoles }

    /// <summary>
    /// Values of GameMode.Type; practice is the endless game (0).
    /// </summary>
    public enum GameType { practice }

    /// <summary>
    /// OptionList.Type of the player count dialog (4, as in InvokeNetDlg).
    /// </summary>
    public enum MenuType { detail = 4 }

    /// <summary>
    /// OptionList.Class of the choice dialogs (2); class 1 is the icon pickers.
    /// </summary>
    public enum MenuClass { dialog = 2 }

    /// <summary>
    /// GameMode.NetStatus of a game that is not networked.
    /// </summary>
    public static class NetworkStatus
    {
        public const int NotInNetwork = 0;
    }
}
