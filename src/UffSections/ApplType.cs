namespace UffTool.UffSections
{
    /// <summary>
    /// Type of an application.
    /// </summary>
    public enum ApplType : byte
    {
        /// <summary>Normal application</summary>
        normal = 0
    }
}
