namespace GalritraClassLib.Properties
{
    /// <summary>
    /// The framework's settings.
    /// </summary>
    public sealed class ClassSettings
    {
        public static ClassSettings Default { get; } = new ClassSettings();

        /// <summary>The log category of the framework's entries.</summary>
        public string ProcessName { get; set; } = "Galritra";

        /// <summary>Where the audio engine's server listens: this machine by default.</summary>
        public string AudioRackHost { get; set; } = "127.0.0.1";
        public int AudioRackPort { get; set; } = 9870;
    }
}
