namespace CDC_Globals
{
    /// <summary>Names the bridge shares with the other consoles' programs.</summary>
    public static class CDC_Strings
    {
        /// <summary>
        /// The current user's registry key that holds the bridge's settings, such as the network
        /// adapter it serves on (BaseObject.STR_CDC_BridgeAddress).
        /// </summary>
        public const string STR_CDC_InfoKey = @"Software\LanlaRen\CDC";
    }
}
