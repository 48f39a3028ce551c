using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Collections;
namespace UffTool.Elements {
    /// <summary>
    /// Class to represent the 2420 datataset documententation:
    /// Function type 1 is Extensible (Int2Ext):
    /// External = m * Integer + c
    /// Function type 2 is Intensible (Ext2Int):
    /// Integer = m * External + c
    /// </summary>
    public class FloatingPoint : GenInt {

        private uint m_Int2ExtMul32;
        private uint m_Ext2IntMul32;
        private uint m_Int2ExtMul16;
        private uint m_Ext2IntMul16;

        /// <summary>
        /// N32. Multiplicator for adapting an integer value onto an external signal
        /// (this is often a voltage). The integer can be 16 or 32 bit (Datatype 1?).
        /// </summary>
        public uint Int2ExtMul32 {
            get { return m_Int2ExtMul32; }
            set { m_Int2ExtMul32 = value; }
        }
        /// <summary>
        /// N34. Multiplicator for adapting an external signal
        /// (this is often a voltage) onto an internal variable value.
        /// The integer can be 16 or 32 bit (Datatype 2?).
        /// </summary>
        public uint Ext2IntMul32 {
            get { return m_Ext2IntMul32; }
            set { m_Ext2IntMul32 = value; }
        }
        /// <summary>
        /// N40. Multiplicator for adapting an integer value onto an external signal
        /// (this is often a voltage). The integer is 16 bit only (Datatype 5?).
        /// </summary>
        public uint Int2ExtMul16 {
            get { return m_Int2ExtMul16; }
            set { m_Int2ExtMul16 = value; }
        }
        /// <summary>
        /// N42. Multiplicator for adapting an external signal
        /// (this is often a voltage) onto an internal variable value.
        /// The integer in 16 bit only (Datatype 6?).
        /// </summary>
        public uint Ext2IntMul16 {
            get { return m_Ext2IntMul16; }
            set { m_Ext2IntMul16 = value; }
        }
        /// <summary>
        /// De-serialization constructor.
        /// </summary>
        public FloatingPoint() {
            SetType(UffSections.eElementType.FloatingPoint);
        }

        /// <summary>
        /// Creates a floating point parameter.
        /// </summary>
        public FloatingPoint(ushort intVarMemCr, ushort parIdx, uint flags, uint varOffset, ushort dispTypeUnit,
            uint defaultVal, uint min, uint max, uint int2ExtMul32, uint ext2IntMul32, uint int2ExtMul16, uint ext2IntMul16)
            : base(UffSections.eElementType.FloatingPoint, intVarMemCr, parIdx, flags, varOffset, dispTypeUnit, defaultVal, min, max) {
            // The multipliers must be set before FillData, which writes them into words 8-11.
            Int2ExtMul32 = int2ExtMul32;
            Ext2IntMul32 = ext2IntMul32;
            Int2ExtMul16 = int2ExtMul16;
            Ext2IntMul16 = ext2IntMul16;
            FillData();
        }

        /// <summary>
        /// Gets the node name clear text
        /// </summary>
        public override string NodeName {
            get { return "FloatingPoint"; }
        }

        /// <summary>
        /// Convert the flat fields into the data of an element
        /// </summary>
        protected void FillData() {
            // Fills twelve words: header, IntVarMemCr low / ParIdx high, flags, VarOffset,
            // DispTypeUnit (high half zero), Default, Min and Max, then the four multipliers. Data
            // must hold at least 12 words.
            int i = 0;
            uint offset = (uint)Type;
            offset |= (uint)Size << 16;
            Data[i++] = offset;
            offset = IntVarMemCr;
            offset |= (uint)ParIdx << 16;
            Data[i++] = offset;
            Data[i++] = flags;
            Data[i++] = VarOffset;
            offset = DispTypeUnit;
            Data[i++] = offset;
            Data[i++] = Default;
            Data[i++] = Min;
            Data[i++] = Max;
            Data[i++] = Int2ExtMul32;
            Data[i++] = Ext2IntMul32;
            Data[i++] = Int2ExtMul16;
            // This is the last word, so the index is not advanced.
            Data[i] = Ext2IntMul16;
            MyInfo = GetMyFields();
        }
        /// <summary>
        /// De-serializes with reader the data to continue.
        /// </summary>
        public override void DeSerialize(BinaryReader r) {
                        // Unlike the function elements, no leading halfword is skipped; reading
                        // starts with IntVarMemCr.
                        IntVarMemCr = r.ReadUInt16();
                        ParIdx = r.ReadUInt16();
                        flags = r.ReadUInt32();
                        // Raw flags are kept for FillData. The BitArray is built from BitConverter
                        // bytes, so its bit order follows machine byte order. On little-endian,
                        // bit n matches flag bit n.
                        byte[] b = BitConverter.GetBytes(flags);
                        Flags = new BitArray(b);
                        VarOffset = r.ReadUInt32();
                        DispTypeUnit = r.ReadUInt16();
                        // This is the high half of the DispTypeUnit word, which FillData writes
                        // back as zero.
                        r.ReadUInt16();
                        Default = r.ReadUInt32();
                        Min = r.ReadUInt32();
                        Max = r.ReadUInt32();
                        Int2ExtMul32 = r.ReadUInt32();
                        Ext2IntMul32 = r.ReadUInt32();
                        Int2ExtMul16 = r.ReadUInt32();
                        Ext2IntMul16 = r.ReadUInt32();
            // Group and index are split out of the packed ParIdx after it is read.
            ParamIndex = ElemHeader.GetParIndex(ParIdx);
            Group = ElemHeader.GetGroup(ParIdx);
            // Size must already cover all twelve words, which is 24 halfwords.
            Data = new uint[Size / 2];
            FillData();
        }
        /// <summary>
        /// Gets the data for NodeInfo of the control
        /// </summary>
        protected string GetMyFields() {
            int i = 0;
            // Returns an empty string while Data has not been allocated.
            if (Data == null) return "";
            // Index 1 is the word right after the type/Size header.
            i = 1;
            return GetFirst9Fields(ref i, Data) + Environment.NewLine +
                "Small.Int: " + Int2ExtMul32 + Environment.NewLine +
                "Small.Ext: " + Ext2IntMul32 + Environment.NewLine +
                "Unsigned.Int: " + Int2ExtMul16 + Environment.NewLine +
                "Unsigned.Ext: " + Ext2IntMul16;
        }

    }
}
