/*
 * Represents a list element holding 32-bit values and 16-bit parameter indices, read from a binary
 * stream or built from arrays. DeSerialize and the array constructor both fill the properties and
 * then call SerializeMe. SerializeMe rebuilds the Data word buffer from those properties and
 * refreshes the text that NodeInfo returns. Data holds a header word, a count word, one word per
 * value, and then the parameter indices packed two per word.
 */
using System;
using System.Linq;
using UffTool.UffSections;
using System.IO;

namespace UffTool.Elements
{
    public class List32 : ElemHeader
    {
        /// <summary>
        /// Text returned by NodeInfo; it is only rebuilt by UpdateInfo at the end of SerializeMe.
        /// </summary>
        string info;
        /// <summary>
        /// Nimber of supported values
        /// </summary>
        public ushort ValueAmount { get; set; }
        /// <summary>
        /// amount of Data parameters (in addition to the IV-INST parameters supplied by the entity.
        /// </summary>
        public ushort ParameterAmount { get; set; }
        /// <summary>
        /// Table of Data entry indices
        /// </summary>
        public ushort[] ParIdx { get; set; }
        /// <summary>
        /// table of values
        /// </summary>
        public uint[] Values { get; set; }

        private void SerializeMe()
        {
            var dataIdx = 0;
            // The header word holds the element type in the low 16 bits and Size in the high 16
            // bits.
            UInt32 word = (UInt32)Type;
            word |= (UInt32)Size << 16;
            Data[dataIdx++] = word;
            word = ValueAmount;
            word |= (UInt32)ParameterAmount << 16;
            Data[dataIdx++] = word;
            uint[] values = Values;
            for (int valueIdx = 0; valueIdx < values.Length; valueIdx++)
            {
                Data[dataIdx++] = values[valueIdx];
            }
            if (ParIdx.Length > 0)
            {
                // The table returned by Make16BitTblEven is read in pairs, with the first index in
                // the low half of each word. For example, 0x0010 followed by 0x0020 gives the word
                // 0x00200010.
                ushort[] parIdx = Make16BitTblEven(ParIdx);
                int parIdxIdx = 0;
                for (int pair = 0; pair < parIdx.Length / 2; pair++)
                {
                    UInt32 parValue = parIdx[parIdxIdx++];
                    parValue |= (UInt32)parIdx[parIdxIdx++] << 16;
                    Data[dataIdx++] = parValue;
                }
            }
            UpdateInfo();
        }

        /// <summary>
        /// Builds the info text from the Values and ParIdx arrays. A section is added only when its
        /// count is nonzero. The Parameters heading gets a leading line break only when a Values
        /// section comes before it.
        /// </summary>
        private void UpdateInfo()
        {
            bool hasValues = false;
            if (ValueAmount > 0)
            {
                hasValues = true;
                info = "Values: ";
                foreach (uint value in Values)
                {
                    info = info + Environment.NewLine + "Values:0x" + value.ToString("X8");
                }
            }
            if (ParameterAmount > 0)
            {
                if (hasValues)
                {
                    info = info + Environment.NewLine + "Parameters: ";
                }
                else
                {
                    info = info + "Parameters: ";
                }
                foreach (ushort idx in ParIdx)
                {
                    info = info + Environment.NewLine + "Parameter " + GetGroup(idx) + "." + GetParIndex(idx) + " ";
                }
            }
        }

        public override void DeSerialize(BinaryReader r)
        {
            int p;
            ValueAmount = r.ReadUInt16();
            ParameterAmount = r.ReadUInt16();
            // Size grows by the body length in 16-bit units, two per value and one per index. For
            // example, 3 values and 1 index add 7.
            Size += (ushort)(ValueAmount * 2 + ParameterAmount);
            // The word count rounds the halfword count up, so an odd Size still fits.
            Data = new UInt32[(Size + 1) / 2];
            Values = new UInt32[ValueAmount];
            ParIdx = new UInt16[ParameterAmount];
            p = 0;
            while (p < ValueAmount)
            {
                Values[p] = r.ReadUInt32();
                p++;
            }
            p = 0;
            while (p < ParameterAmount)
            {
                ParIdx[p] = r.ReadUInt16();
                p++;
            }
            // An odd index count is followed by one padding halfword in the stream. Reading it
            // keeps the reader in step, and Size counts it.
            if (ParameterAmount % 2 == 1)
            {
                r.ReadUInt16();
                Size += 1;
            }
            SerializeMe();
        }
        public List32()
        {
            SetType(UffSections.eElementType.List32);
        }
        /// <summary>
        /// Creates a list of uint values and parameter indices
        /// </summary>
        public List32(ushort valueAmount, ushort parAmount, uint[] values, ushort[] parIdx) : this()
        {
            ValueAmount = valueAmount;
            ParameterAmount = parAmount;
            Values = values;
            ParIdx = parIdx;
            // The buffer is sized with the same halfword count that DeSerialize adds to Size.
            AllocData(valueAmount * 2 + parAmount);
            SerializeMe();
        }
        /// <summary>
        /// Node Info
        /// </summary>
        public override string NodeInfo
        {
            get
            {
                return info;
            }
        }
        /// <summary>
        /// Node Name
        /// </summary>
        public override string NodeName
        {
            get
            {
                return " Val=" + this.ValueAmount + " Per=" + this.ParameterAmount;
            }
        }
    }
}
