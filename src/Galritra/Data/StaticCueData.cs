namespace Galritra.Data
{
    /// <summary>The kinds that name a cue and its sections.</summary>
    public static class StaticCueData
    {
        /// <summary>The cue a store writes into.</summary>
        public enum CueSaveType
        {
            CurrentCue,
        }

        /// <summary>What a cue file section holds: the kind of the audio engine's object it is named after.</summary>
        public enum ChannelType
        {
            Input, Output, MuteGroup, Vca, Fx, AudioDevice,
        }
    }
}
