namespace UffTool.UffSections
{
    /// <summary>
    /// Entry type of a discrete list.
    /// </summary>
    public enum eEntryType : byte
    {
        /// <summary>Unsigned 32-bit entries</summary>
        Type_uint32,
        /// <summary>Signed 32-bit entries</summary>
        Type_int32,
        /// <summary>Unsigned 16-bit entries, in the high half of each word</summary>
        Type_uint16,
        /// <summary>Signed 16-bit entries, in the high half of each word</summary>
        Type_int16
    }
}
