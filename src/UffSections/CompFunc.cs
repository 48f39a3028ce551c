namespace UffTool.UffSections
{
    /// <summary>
    /// Comparison function of an IF section.
    /// </summary>
    public enum CompFunc
    {
        /// <summary>==</summary>
        EQUAL = 0,
        /// <summary>&lt;</summary>
        LESS = 1,
        /// <summary>&gt;</summary>
        GREATER = 2,
        /// <summary>&lt;=</summary>
        LESS_EQUAL = 3,
        /// <summary>&gt;=</summary>
        GREATER_EQUAL = 4,
        /// <summary>!=</summary>
        NOT_EQUAL = 5
    }
}
