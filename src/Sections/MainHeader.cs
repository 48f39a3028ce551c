namespace UffTool.Sections
{
    /// <summary>
    /// Header of a parameter definition section.
    /// </summary>
    public static class MainHeader
    {
        /// <summary>
        /// Words of the section's own header (element count and client id) before its elements.
        /// </summary>
        public const int ClientDataLength = 1;
    }
}
