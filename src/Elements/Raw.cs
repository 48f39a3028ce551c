/*
 * Models an element whose fields are IntVarMemCr, a 16-bit parameter index, 32 flag bits and a
 * variable offset, packed into four 32-bit Data words. The building constructors and DeSerialize
 * set the properties, derive ParamIndex and Group from ParIdx, size Data, and then call FillData
 * to pack the words and build the text returned by NodeInfo. Subclasses reuse the protected
 * constructor with their own element type.
 */
using System;
using System.IO;
using System.Collections;

namespace UffTool.Elements
{
    public class Raw32 : ElemHeader
    {
        protected UInt16 ParIdx;
        /// <summary>
        /// The raw flag word is kept beside the Flags bit view so FillData can write it back
        /// unchanged.
        /// </summary>
        protected UInt32 flags;
        protected String MyInfo;

        private UInt16 _intVarMemCr=0;
        private Byte   _paramIndex = 0;
        private Byte _group=0;
        private BitArray _flags = null;
        private UInt32 _varOffset=0;

        public UInt16 IntVarMemCr
        {
            get { return _intVarMemCr; }
            set { _intVarMemCr = value; }
        }
        public Byte ParamIndex
        {
            get { return _paramIndex; }
            set { _paramIndex = value; }
        }
        public Byte Group
        {
            get { return _group; }
            set { _group = value; }
        }
        public BitArray Flags
        {
            get { return _flags; }
            set { _flags = value; }
        }
        public UInt32 VarOffset
        {
            get { return _varOffset; }
            set { _varOffset = value; }
        }


        public Raw32()
        {
            SetType(UffSections.eElementType.Raw32);
        }

        public Raw32(UInt16 intVarMemCr, UInt16 parIdx, UInt32 flags, UInt32 varOffset)
            : this(UffSections.eElementType.Raw32, intVarMemCr, parIdx, flags, varOffset)
        {
        }

        protected Raw32(UffSections.eElementType type, UInt16 intVarMemCr, UInt16 parIdx, UInt32 flags, UInt32 varOffset)
        {
            CheckParIdx(parIdx);
            SetType(type);
            IntVarMemCr = intVarMemCr;
            ParIdx = parIdx;
            this.flags = flags;
            // On a little-endian machine, bit n of Flags matches bit n of the flag word, because
            // BitArray takes bits from byte 0 upward, lowest bit first.
            Flags = new BitArray(BitConverter.GetBytes(flags));
            VarOffset = varOffset;
            ParamIndex = GetParIndex(parIdx);
            Group = GetGroup(parIdx);
            AllocData(0);
            FillData();
        }

        protected void FillData()
        {
            int i = 0;
            UInt32 z;
            z = (UInt32)this.Type;
            // The header word holds Type in the low 16 bits and Size in the high 16. For example,
            // Type 3 with Size 8 gives 0x00080003.
            z |= (UInt32)this.Size << 16;
            Data[i++] = z;
            z = IntVarMemCr;
            z |= (UInt32)ParIdx << 16;
            Data[i++] = z;
            Data[i++] = flags;
            Data[i] = VarOffset;
            i = 0;
            MyInfo = GetFirst4Fields(ref i,Data);
        }

        public override String NodeName
        {
            get { return GetText(2898); }
        }
        public override String NodeInfo
        {
            get { return MyInfo; }
        }

        public override void DeSerialize(BinaryReader r)
        {
            Byte[] b;

            IntVarMemCr = r.ReadUInt16();
            ParIdx = r.ReadUInt16();
            flags = r.ReadUInt32();
            b = BitConverter.GetBytes(flags);
            Flags = new System.Collections.BitArray(b);
            VarOffset = r.ReadUInt32();
            ParamIndex = GetParIndex(ParIdx);
            Group = GetGroup(ParIdx);
            Data = new UInt32[Size / 2];
            FillData();
        }
    }
}
