namespace UffTool.UffSections
{
    /// <summary>
    /// Pieces of the C size allocation macros of a pre-create section:
    /// #define Prefix TYPE Postfix count comma size LF.
    /// </summary>
    public static class UffDataTypeSizes
    {
        /// <summary>Start of a macro name</summary>
        public const string Prefix = "UFF_";
        /// <summary>End of a macro name, before the count</summary>
        public const string Postfix = "_SIZE ";
        /// <summary>Between count and size</summary>
        public const string comma = ", ";
        /// <summary>Line end</summary>
        public const string LF = "\n";
        /// <summary>Macro of the total group parameter count</summary>
        public const string GroupSize = "#define UFF_GROUP_PARAMS_SIZE ";
        /// <summary>Macro of the total list entry count</summary>
        public const string ListSize = "#define UFF_LIST_ENTRIES_SIZE ";
    }
}
