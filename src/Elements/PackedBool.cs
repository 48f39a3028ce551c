/*
 * Represents a packed-boolean element. Its fields come from the constructor or from a binary
 * stream, get packed into six 32-bit words in Data, and are summarized as text. Both paths end in
 * Serialize, which fills Data and then calls WriteTypeInfo to rebuild MyInfo, the string NodeInfo
 * returns. The flags value is kept twice: as a raw uint that Serialize writes and as a BitArray
 * view. Each entry point sets up Data before calling Serialize.
 */
using System;
using System.Text;
using System.Collections;

namespace UffTool.Elements
{
    public class PackedBool : ElemHeader
    {
        protected ushort ParIdx;
        /// <summary>
        /// This is the raw flag word that Serialize writes, not Flags, so changing the Flags
        /// BitArray alone does not alter Data.
        /// </summary>
        protected uint flags;
        protected string MyInfo;

        ushort _IntVarMemCr;
        public ushort IntVarMemCr
        {
            get { return _IntVarMemCr; }
            set { _IntVarMemCr = value; }
        }

        byte _ParamIndex;
        public byte ParamIndex
        {
            get { return _ParamIndex; }
            set { _ParamIndex = value; }
        }

        byte _Group;
        public byte Group
        {
            get { return _Group; }
            set { _Group = value; }
        }

        BitArray _Flags;
        public BitArray Flags
        {
            get { return _Flags; }
            set { _Flags = value; }
        }

        uint _VarOffset;
        public uint VarOffset
        {
            get { return _VarOffset; }
            set { _VarOffset = value; }
        }

        ushort _DispTypeUnit;
        public ushort DispTypeUnit
        {
            get { return _DispTypeUnit; }
            set { _DispTypeUnit = value; }
        }

        ushort _Default;
        public ushort Default
        {
            get { return _Default; }
            set { _Default = value; }
        }

        ushort _ActiveBitMask;
        public ushort ActiveBitMask
        {
            get { return _ActiveBitMask; }
            set { _ActiveBitMask = value; }
        }

        public PackedBool()
        {
            SetType(UffSections.eElementType.PackedBool);
        }

        public PackedBool(ushort intVarMemCr, ushort parIdx, uint flags, uint varOffset, ushort dispTypeUnit, ushort defaultVal,
            ushort activeBitMask) : this()
        {
            CheckParIdx(parIdx);
            IntVarMemCr = intVarMemCr;
            ParIdx = parIdx;
            this.flags = flags;
            // On a little-endian platform Flags[n] is bit n of flags, because GetBytes yields the
            // low byte first there.
            Flags = new BitArray(BitConverter.GetBytes(flags));
            VarOffset = varOffset;
            DispTypeUnit = dispTypeUnit;
            Default = defaultVal;
            ActiveBitMask = activeBitMask;
            ParamIndex = GetParIndex(parIdx);
            Group = GetGroup(parIdx);
            AllocData(0);
            Serialize();
        }

        void Serialize()
        {
            int i = 0;
            uint q = (uint)Type;
            // The header word holds the type in the low 16 bits and Size in the high 16; for
            // example, a Size of 12 gives 0x000C0000 ORed with the type.
            q |= ((uint)Size << 16);
            Data[i++] = q;
            q = IntVarMemCr;
            q |= ((uint)ParIdx << 16);
            Data[i++] = q;
            Data[i++] = flags;
            Data[i++] = VarOffset;
            // The upper half of this word stays zero, which matches the unused ushort that
            // DeSerialize skips.
            q = DispTypeUnit;
            Data[i++] = q;
            q = Default;
            q |= ((uint)ActiveBitMask << 16);
            Data[i] = q;
            WriteTypeInfo();
        }

        void WriteTypeInfo()
        {
            int i = 0;
            MyInfo = GetFirst4Fields(ref i, Data) + Environment.NewLine + GetText(370) + DispTypeUnit + Environment.NewLine + GetText(348) + Default + Environment.NewLine + GetText(2840)
                + ActiveBitMask;
        }

        public override string NodeName
        {
            get
            {
                return GetText(2814);
            }
        }

        public override string NodeInfo
        {
            get { return MyInfo; }
        }

        public override void DeSerialize(System.IO.BinaryReader r)
        {
            IntVarMemCr = r.ReadUInt16();
            ParIdx = r.ReadUInt16();
            // The reads total 20 bytes (2+2+4+4, then 2 skipped, then 2+2), in the same order that
            // Serialize packs them.
            flags = r.ReadUInt32();
            byte[] flagBytes = BitConverter.GetBytes(flags);
            Flags = new BitArray(flagBytes);
            VarOffset = r.ReadUInt32();
            DispTypeUnit = r.ReadUInt16();
            r.ReadUInt16();
            Default = r.ReadUInt16();
            ActiveBitMask = r.ReadUInt16();
            ParamIndex = GetParIndex(ParIdx);
            Group = GetGroup(ParIdx);
            // Serialize fills indexes 0 to 5, so Size must be at least 12 here (12 / 2 = 6 words)
            // or the writes run past the array.
            Data = new uint[Size / 2];
            Serialize();
        }
    }
}
