namespace Galritra.Data
{
    /// <summary>
    /// A value to ripple into a cue: the state variable of XmlTag in the object of XmlAutoObjTag of
    /// the section ChannelName, the same address a cue file gives it.
    /// </summary>
    public class CueRippleParam
    {
        public string ChannelName { get; set; }
        public string XmlAutoObjTag { get; set; }
        public string XmlTag { get; set; }
    }
}
