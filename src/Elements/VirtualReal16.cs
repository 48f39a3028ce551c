/*
 * Extends the virtual real layout with two more words, Int2ExtMul16 and Int2ExtDiv16, for twelve
 * words in all. The constructor relies on the base protected constructor, which sets the shared
 * fields and allocates Data without packing; it then sets the extra fields and packs with its own
 * FillData. Deserialization reads the base fields first and the two extra words after them.
 */
using System;
using System.IO;

namespace UffTool.Elements
{
    public class VirtualReal16 : VirtualReal
    {
        /// <summary>
        /// This private field hides the base class's info; NodeInfo returns this one, so the text
        /// the base builds during base.DeSerialize is never shown.
        /// </summary>
        string info;
        uint int2ExtMul16;
        uint int2ExtDiv16;

        /// <summary>
        /// De-serialization constructor.
        /// </summary>
        public VirtualReal16()
        {
            SetType(UffSections.eElementType.VirtualReal16);
        }

        /// <summary>
        /// Creates a virtual real parameter with 16-bit scaling.
        /// </summary>
        public VirtualReal16(ushort intVarMemCr, ushort parIdx, uint flags, uint varOffset, ushort dispTypeUnit, uint defaultVal,
            uint min, uint max, uint int2ExtMul32, uint int2ExtDiv32, uint int2ExtMul16, uint int2ExtDiv16)
            : base(UffSections.eElementType.VirtualReal16, intVarMemCr, parIdx, flags, varOffset, dispTypeUnit, defaultVal, min, max,
                int2ExtMul32, int2ExtDiv32)
        {
            Int2ExtMul16 = int2ExtMul16;
            Int2ExtDiv16 = int2ExtDiv16;
            // Packs all twelve words; the base constructor allocated Data but did not pack it.
            FillData();
        }

        /// <summary>
        /// Get/Set the Internal-To-External 16-Bits Multiplier
        /// </summary>
        public uint Int2ExtMul16
        {
            get
            {
                return int2ExtMul16;
            }
            set
            {
                int2ExtMul16 = value;
            }
        }

        /// <summary>
        /// Get/Set the Internal-To-External 16-Bits Divisor
        /// </summary>
        public uint Int2ExtDiv16
        {
            get
            {
                return int2ExtDiv16;
            }
            set
            {
                int2ExtDiv16 = value;
            }
        }

        /// <summary>
        /// The base FillData is private and writes only ten words, so this method repeats words 0
        /// to 9 and adds the two 16-bit scale words.
        /// </summary>
        void FillData()
        {
            int i = 0;
            uint w;

            w = (uint)Type;
            w |= (uint)Size << 16;
            Data[i++] = w;
            w = IntVarMemCr;
            w |= (uint)ParIdx << 16;
            Data[i++] = w;
            Data[i++] = flags32;
            Data[i++] = VarOffset;
            w = DispTypeUnit;
            Data[i++] = w;
            Data[i++] = Default;
            Data[i++] = Min;
            Data[i++] = Max;
            Data[i++] = Int2ExtMul32;
            Data[i++] = Int2ExtDiv32;
            Data[i++] = Int2ExtMul16;
            Data[i] = Int2ExtDiv16;
            BuildNodeInfo();
        }

        public override void DeSerialize(BinaryReader r)
        {
            // This reads the base fields, allocates Size / 2 words and packs the first ten, so
            // Size must be at least 24 for the twelve words packed below.
            base.DeSerialize(r);
            Int2ExtMul16 = r.ReadUInt32();
            Int2ExtDiv16 = r.ReadUInt32();
            // Repacks all twelve words and rebuilds info to include the 16-bit scale values.
            FillData();
        }

        public override string NodeName
        {
            get
            {
                return GetText(3030);
            }
        }

        public override string NodeInfo
        {
            get
            {
                return info;
            }
        }

        void BuildNodeInfo()
        {
            int i = 0;
            // Reads the scale properties directly rather than indexing Data, so the result does
            // not depend on where GetFirst9Fields leaves i.
            info = GetFirst9Fields(ref i, Data) + Environment.NewLine +
                GetText(1602) + Int2ExtMul32 + Environment.NewLine +
                GetText(1976) + Int2ExtDiv32 + Environment.NewLine + 
                GetText(1666) + Int2ExtMul16 + Environment.NewLine +
                GetText(2008) + Int2ExtDiv16;
        }
    }
}
