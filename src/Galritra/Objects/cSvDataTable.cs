namespace Galritra.Objects
{
    /// <summary>
    /// One row of an automation object's SvIdInitTable: a state variable's id, kind
    /// (AutoStateVars.eSvType), cue file tag, replay scope and whether cues save it. The id enums
    /// are reachable through it (cSvDataTable.AutoInpFaderIDs).
    /// </summary>
    public class cSvDataTable : StateVariableAuto.StateVariableAutoIDs
    {
        public ushort AutoSvID;
        public byte AutoSvType;
        public string AutoXmlTag;
        public AutoStateVars.eAutomationReplaytypes ReplayScope;
        public bool SaveInCueFile;

        public cSvDataTable(ushort autoSvID, byte autoSvType, string autoXmlTag, AutoStateVars.eAutomationReplaytypes replayScope,
            bool saveInCueFile)
        {
            AutoSvID = autoSvID;
            AutoSvType = autoSvType;
            AutoXmlTag = autoXmlTag;
            ReplayScope = replayScope;
            SaveInCueFile = saveInCueFile;
        }
    }
}
