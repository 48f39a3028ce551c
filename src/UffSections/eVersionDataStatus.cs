namespace UffTool.UffSections
{
    /// <summary>
    /// Status of a version data field (3 bits).
    /// </summary>
    public enum eVersionDataStatus
    {
        /// <summary>No error or error ignored</summary>
        NoErrorOrIgnored = 0,
        /// <summary>Error</summary>
        Error = 1,
        /// <summary>No file interface kernel or programming system</summary>
        NoKernelOrProgrammingSystem = 2,
        /// <summary>Kernel or programming system version unknown</summary>
        VersionUnknown = 3,
        /// <summary>Older kernel or programming system</summary>
        Older = 4
    }
}
