namespace SharedResources
{
    /// <summary>The program's exit codes; 0 is success.</summary>
    public enum ReturnCodes
    {
        FatalError = 1,
    }
}
