using System.Collections.Generic;

namespace UffTool.UffSections
{
    /// <summary>
    /// Operation of a list removal element.
    /// </summary>
    public enum eOperation : byte
    {
    }

    /// <summary>
    /// Data type of a list removal element.
    /// </summary>
    public enum eDataType : byte
    {
    }

    /// <summary>
    /// One list of a list removal section.
    /// </summary>
    public class ListRemoveElement
    {
        /// <summary>Operation</summary>
        public eOperation Operation { get; set; }

        /// <summary>Check the value format</summary>
        public bool CheckValueFmt { get; set; }

        /// <summary>Parameter index</summary>
        public byte ParamIndex { get; set; }

        /// <summary>Parameter group</summary>
        public byte GroupIndex { get; set; }

        /// <summary>Source</summary>
        public byte Source { get; set; }

        /// <summary>Data type</summary>
        public eDataType DataType { get; set; }

        /// <summary>Value format info</summary>
        public uint ValueFmtInfo { get; set; }

        /// <summary>Elements of the list</summary>
        public List<uint> Elements { get; set; }

        /// <summary>
        /// Creates an empty list element.
        /// </summary>
        public ListRemoveElement()
        {
            // Starts with an empty list so that elements can be added without a null check.
            Elements = new List<uint>();
        }

        /// <summary>
        /// Creates a list element; parIdx holds the index in its low and the group in its high byte.
        /// </summary>
        public ListRemoveElement(eOperation operation, bool checkValueFmt, ushort parIdx, byte source, eDataType dataType,
            uint valueFmtInfo, List<uint> elements)
        {
            Operation = operation;
            CheckValueFmt = checkValueFmt;
            // The casts keep single bytes; e.g. parIdx 0x0305 gives ParamIndex 0x05 and GroupIndex
            // 0x03.
            ParamIndex = (byte)parIdx;
            GroupIndex = (byte)(parIdx >> 8);
            Source = source;
            DataType = dataType;
            ValueFmtInfo = valueFmtInfo;
            // Keeps a reference to the caller's list, so later changes to it show here, and a null
            // list stays null.
            Elements = elements;
        }
    }
}
