namespace Galritra
{
    /// <summary>
    /// The engine's meter block holds each level as a signed byte in dB (two's complement: the idle
    /// value 129 is -127 dB); the bridge sends clients that level in dB.
    /// </summary>
    public static class Meters
    {
        public static int getmeterBridgeLookup(byte raw)
        {
            return (sbyte)raw;
        }
    }
}
