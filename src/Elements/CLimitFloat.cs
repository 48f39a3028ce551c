using System;
using System.IO;

namespace UffTool.Elements
{
    /// <summary>
    /// Function that limits a value between minimum and maximum,
    /// input and output: ALWAYS read or written to output ports, not input ports.
    ///
    /// Limits a variable using two operators,
    /// output the limited value
    /// </summary>
    public class CLimitFloat : ElemHeader
    {
        /// <summary>
        /// Long info string
        /// </summary>
        protected string MyInfo;
        /// <summary>
        /// De-serialization constructor
        /// </summary>
        public CLimitFloat()
        {
            SetType(UffSections.eElementType.CLimitFloat);
        }
        /// <summary>
        /// Creates a floating point limit
        /// </summary>
        public CLimitFloat(ushort parAmount, UInt32 min, UInt32 max, ushort[] parIdx)
            : this(UffSections.eElementType.CLimitFloat, parAmount, min, max, parIdx)
        {
            FillData();
        }
        /// <summary>
        /// Sets the fields of a limit of the given type and allocates its data
        /// </summary>
        protected CLimitFloat(UffSections.eElementType type, ushort parAmount, UInt32 min, UInt32 max, ushort[] parIdx)
        {
            // Shared by the derived limits. FillData is not called here, so each public
            // constructor fills Data once, after its own fields are set.
            SetType(type);
            ParAmount = parAmount;
            Min = min;
            Max = max;
            ParIdx = parIdx;
            AllocData(parAmount);
        }
        /// <summary>
        /// Number of params to the CLimitFloat function
        /// </summary>
        public ushort ParAmount
        {
            get;
            set;
        }
        /// <summary>
        /// Minimum value of output
        /// </summary>
        public UInt32 Min
        {
            get;
            set;
        }
        /// <summary>
        /// Maximum value of output
        /// </summary>
        public UInt32 Max
        {
            get;
            set;
        }
        /// <summary>
        /// Indexes to the ports we use
        /// </summary>
        public ushort[] ParIdx
        {
            get;
            set;
        }
        /// <summary>
        /// Precalculate the typical first five fields + slack
        /// </summary>
        protected virtual void FillData()
        {
            // add some values that has been calculated
            int p = 0, i;
            UInt32 x, y;
            // Word 0 holds the element type in the low 16 bits and Size in the high 16 bits. Size
            // counts 16-bit units, since Data holds Size / 2 words.
            x = (UInt32)this.Type;
            x |= ((UInt32)Size << 16);
            Data[p++] = x;
            x = 0;
            // ParAmount goes in the high half of word 1. The low half stays zero, matching the
            // value DeSerialize discards.
            x |= (UInt32)(ParAmount << 16);

            // make sure the ushorts are even
            ushort[] M = Make16BitTblEven(ParIdx);

            Data[p++] = x;
            Data[p++] = this.Min;
            Data[p++] = this.Max;

            i = 0;
            // Entries are consumed two per word, the first in the low half, so indexes {5, 9} give
            // 0x00090005. A trailing unpaired entry would be skipped, so the table must have even
            // length.
            while (i + 1 < M.Length)
            {
                y = M[i++];
                y |= (UInt32)(M[i++] << 16);

                Data[p++] = y;
            }

            SetInfo();
        }
        /// <summary>
        /// Set MyInfo
        /// </summary>
        protected virtual void SetInfo()
        {
            // Set MyInfo to useful information
            MyInfo = "Min:" + Min + Environment.NewLine;
            MyInfo += "Max:" + Max;

            // The check uses ParAmount, but the loop walks ParIdx itself, so ParIdx must be
            // non-null whenever ParAmount is nonzero.
            if (ParAmount > 0)
            {
                MyInfo += Environment.NewLine + "Parameters:";
                ushort[] M = ParIdx;
                for (int i = 0; i < M.Length; i++)
                {
                    ushort key = M[i];
                    MyInfo += Environment.NewLine + "Parameter group No:" + ElemHeader.GetGroup(key) + " parameter index:" + ElemHeader.GetParIndex(key);
                }
            }
        }
        /// <summary>
        /// Port Name.
        /// </summary>
        public override string NodeName
        {
            get
            {
                return "CLimitFloat " + ParAmount;
            }
        }
        /// <summary>
        /// Port Info
        /// </summary>
        public override string NodeInfo
        {
            get
            {
                return MyInfo;
            }
        }
        /// <summary>
        /// Deserialize a BinaryReader into a FileInfos
        /// </summary>
        /// <param name="r">BinaryReader</param>
        public override void DeSerialize(BinaryReader r)
        {
            // This 16-bit value is dropped; FillData writes zero in its place.
            r.ReadUInt16();

            // get number of params
            ParAmount = r.ReadUInt16();

            Min = r.ReadUInt32();
            Max = r.ReadUInt32();

            // The read fields
            ParIdx = new ushort[ParAmount];
            for (int i = 0; i < ParAmount; i++)
                ParIdx[i] = r.ReadUInt16();

            // an odd number of indexes is padded with one extra 16-bit value
            if (ParAmount % 2 == 1)
            {
                r.ReadUInt16();
                Size++;
            }

            // increase length
            this.Size += (ParAmount);

            // Size must already count the fixed words before the indexes are added. With 8
            // halfwords for the four fixed words and 3 indexes, Size becomes 8 + 1 + 3 = 12 and
            // Data gets 6 words.
            Data = new UInt32[Size / 2];

            // The words are regenerated from the parsed fields rather than copied from the input.
            FillData();
        }
    }
}
