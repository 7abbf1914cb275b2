namespace Galritra
{
    /// <summary>The audio engine's fixed ranges.</summary>
    public static class DspDriver
    {
        /// <summary>The bottom of a level's range in dB: a recalled level below the range replays as it.</summary>
        public static float Min_dBs = -80.0f;
    }
}
