using System;
using System.Collections;
using System.IO;
using UffTool.Sections;

#pragma warning disable SA1600, SA1300
namespace UffTool.Elements
{
    /// <summary>Integer block.</summary>
    public class GenInt : ElemHeader
    {
        /// <summary>ParIndex and group (high byte).</summary>
        protected ushort ParIdx;

        /// <summary>Block flags and range info.</summary>
        protected uint flags;

        /// <summary>String containing description of integer data.</summary>
        protected string MyInfo;

        /// <summary>Holds the start address of the variable.</summary>
        public ushort IntVarMemCr { get; set; }

        /// <summary>Parameter index.</summary>
        public byte ParamIndex { get; set; }

        /// <summary>Group.</summary>
        public byte Group { get; set; }

        /// <summary>Access nibble and flag nibble.</summary>
        public BitArray Flags { get; set; }

        /// <summary>Offset to the current value of this variable.</summary>
        public uint VarOffset { get; set; }

        /// <summary>Display type and unit.</summary>
        public ushort DispTypeUnit { get; set; }

        /// <summary>Default value of this variable.</summary>
        public uint Default { get; set; }

        /// <summary>Minimum of the range.</summary>
        public uint Min { get; set; }

        /// <summary>Maximum of the range.</summary>
        public uint Max { get; set; }

        /// <summary>Gets display format.</summary>
        public int DisplayFormat => DispTypeUnit >> 8;

        /// <summary>Gets unit.</summary>
        public int Unit => DispTypeUnit & 0xff;

        /// <summary>Gets InternalType from the lower four flag bits.</summary>
        public eInternalType InternalType
        {
            // The type is the low nibble of the flags; flags 0x0000000B sets bits 0, 1 and 3,
            // giving 11. Bit 0 is the least significant bit only on a little-endian platform,
            // since BitConverter follows machine byte order.
            get
            {
                int t = 0;

                if (Flags[0])
                {
                    t += 1;
                }

                if (Flags[1])
                {
                    t += 2;
                }

                if (Flags[2])
                {
                    t += 4;
                }

                if (Flags[3])
                {
                    t += 8;
                }

                return (eInternalType)t;
            }
        }

        /// <summary>De-serialization constructor.</summary>
        public GenInt()
        {
            SetType(UffSections.eElementType.GenInt);
        }

        /// <summary>Creates an integer parameter.</summary>
        public GenInt(ushort intVarMemCr, ushort parIdx, uint flags, uint varOffset, ushort dispTypeUnit, uint defaultVal,
            uint min, uint max)
            : this(UffSections.eElementType.GenInt, intVarMemCr, parIdx, flags, varOffset, dispTypeUnit, defaultVal, min, max)
        {
            // LoadData needs the buffer from AllocData in the chained constructor, so it must run
            // after that constructor.
            LoadData();
        }

        /// <summary>Sets the fields of an integer parameter of the given type and allocates its data.</summary>
        protected GenInt(UffSections.eElementType type, ushort intVarMemCr, ushort parIdx, uint flags, uint varOffset,
            ushort dispTypeUnit, uint defaultVal, uint min, uint max)
        {
            // Validated before any field is set.
            CheckParIdx(parIdx);
            SetType(type);
            IntVarMemCr = intVarMemCr;
            ParIdx = parIdx;
            this.flags = flags;
            Flags = new BitArray(BitConverter.GetBytes(flags));
            VarOffset = varOffset;
            DispTypeUnit = dispTypeUnit;
            Default = defaultVal;
            Min = min;
            Max = max;
            ParamIndex = GetParIndex(parIdx);
            Group = GetGroup(parIdx);
            AllocData(0);
        }

        /// <inheritdoc/>
        public override string NodeName
        {
            get { return "Int"; }
        }

        /// <inheritdoc/>
        public override string NodeInfo
        {
            get { return MyInfo; }
        }

        /// <inheritdoc/>
        public override void DeSerialize(BinaryReader r)
        {
            byte[] bits;

            IntVarMemCr = r.ReadUInt16();
            ParIdx = r.ReadUInt16();
            flags = r.ReadUInt32();

            bits = BitConverter.GetBytes(flags);

            Flags = new BitArray(bits);

            VarOffset = r.ReadUInt32();
            DispTypeUnit = r.ReadUInt16();
            // Skips two bytes after DispTypeUnit, so Default starts on a four-byte boundary.
            r.ReadUInt16();
            Default = r.ReadUInt32();
            Min = r.ReadUInt32();
            Max = r.ReadUInt32();

            // Derived only after ParIdx is read.
            ParamIndex = GetParIndex(ParIdx);
            Group = GetGroup(ParIdx);

            // LoadData writes eight entries, so Size / 2 must be at least 8.
            Data = new uint[Size / 2];

            LoadData();
        }

        private void LoadData()
        {
            int p;
            uint val;

            p = 0;

            // Type goes in the low half and Size in the high half; Type 0x12 with Size 0x10 gives
            // 0x00100012.
            val = (uint)Type;
            val |= (uint)Size << 16;
            Data[p++] = val;

            val = IntVarMemCr;
            // IntVarMemCr goes in the low half and ParIdx in the high half.
            val |= (uint)ParIdx << 16;
            Data[p++] = val;

            Data[p++] = flags;
            Data[p++] = VarOffset;

            val = DispTypeUnit;
            // The high half stays zero, standing in for the two bytes skipped on read.
            Data[p++] = val;

            Data[p++] = Default;
            Data[p++] = Min;
            Data[p] = Max;

            p = 0;
            // The description is built from the packed words, so it must come after the words are
            // filled.
            MyInfo = GetFirst9Fields(ref p, Data);
        }
    }
}
