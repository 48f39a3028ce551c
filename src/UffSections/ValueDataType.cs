namespace UffTool.UffSections
{
    /// <summary>
    /// Data type of a stored parameter value. The one-value types sort up to VT_UCHAR, the two-value types above it.
    /// </summary>
    public enum ValueDataType : byte
    {
        /// <summary>Signed char value</summary>
        VT_CHAR = 0,
        /// <summary>Active char value</summary>
        VT_ACTIVE_CHAR = 1,
        /// <summary>Unsigned char value</summary>
        VT_UCHAR = 2,
        /// <summary>Value with value format info</summary>
        E_LEGACY_NOT_USED = 3
    }

    /// <summary>
    /// Header word of a stored parameter value.
    /// </summary>
    public struct dataHeader
    {
        /// <summary>Parameter index</summary>
        public byte ParameterIndex;
        /// <summary>Parameter group</summary>
        public byte ParameterGroup;
        /// <summary>Parameter source</summary>
        public byte ParameterSource;
        /// <summary>Data type of the value</summary>
        public ValueDataType DataType;
    }
}
