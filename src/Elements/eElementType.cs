namespace UffTool.UffSections
{
    /// <summary>
    /// Element types of a parameter definition section, as written in the low half of every element's first word.
    /// </summary>
    public enum eElementType : ushort
    {
        /// <summary>Ready marker</summary>
        Ready = 1,
        /// <summary>Reset marker</summary>
        Reset = 2,
        /// <summary>Parameter group</summary>
        Group = 3,
        /// <summary>Integer parameter</summary>
        GenInt = 10,
        /// <summary>Floating point parameter</summary>
        FloatingPoint = 11,
        /// <summary>Virtual real parameter</summary>
        VirtualReal = 12,
        /// <summary>Virtual real parameter with 16-bit scaling</summary>
        VirtualReal16 = 13,
        /// <summary>16-bit parameter</summary>
        Par16Bit = 14,
        /// <summary>Packed boolean parameter</summary>
        PackedBool = 15,
        /// <summary>String id parameter</summary>
        StringId = 16,
        /// <summary>String pointer parameter</summary>
        StringPtr = 17,
        /// <summary>Compact integer parameter</summary>
        GenIntC = 20,
        /// <summary>Compact floating point parameter</summary>
        FloatingPointC = 21,
        /// <summary>Compact virtual real parameter</summary>
        VirtualRealC = 22,
        /// <summary>Compact 16-bit parameter</summary>
        Par16BitC = 23,
        /// <summary>Value pointer parameter</summary>
        ValuePtr = 24,
        /// <summary>Bit pointer parameter</summary>
        BitPtr = 25,
        /// <summary>Raw 32-bit parameter</summary>
        Raw32 = 26,
        /// <summary>Raw 16-bit parameter</summary>
        Raw16 = 27,
        /// <summary>List of 16-bit values</summary>
        List16 = 30,
        /// <summary>List of 32-bit values</summary>
        List32 = 31,
        /// <summary>Forwarded list</summary>
        ListFw = 32,
        /// <summary>Hook</summary>
        Hook = 40,
        /// <summary>Forwarded hook</summary>
        HookFw = 41,
        /// <summary>Floating point scale</summary>
        CScaleFloat = 57,
        /// <summary>Integer scale</summary>
        CScaleGenInt = 58,
        /// <summary>16-bit integer scale</summary>
        CScaleGenInt16 = 59,
        /// <summary>Virtual real 32-bit scale</summary>
        CScaleVirtReal32 = 60,
        /// <summary>Virtual real 32- and 16-bit scale</summary>
        CScaleVirtRealBoth = 61,
        /// <summary>Forwarded scale</summary>
        CScaleFw = 62,
        /// <summary>Floating point limit</summary>
        CLimitFloat = 70,
        /// <summary>32-bit limit</summary>
        CLimit32 = 71,
        /// <summary>16-bit limit</summary>
        CLimit16 = 72,
        /// <summary>Forwarded limit</summary>
        CLimitFw = 73
    }
}

namespace UffTool.Sections
{
    /// <summary>
    /// Internal type of a parameter, the low four flag bits.
    /// </summary>
    public enum eInternalType : byte
    {
    }
}
