/*
 * Models a Raw32 element that carries an extra 16-bit default value as a fifth 32-bit Data word.
 * The building constructor and DeSerialize both end in LoadData, which repacks Data from the
 * properties and then rebuilds the info text through FillInfo.
 */
using System;
using System.IO;
using System.Collections;

namespace UffTool.Elements
{
    public class Par16BitC : Raw32
    {
        private UInt16 _param=0;
        public UInt16 Default
        {
            get { return _param; }
            set { _param = value; }
        }
       


        public Par16BitC()
        {
            // The Raw32 parameterless constructor runs first and sets the Raw32 type, and this
            // call replaces it.
            SetType(UffSections.eElementType.Par16BitC);
        }

        public Par16BitC(UInt16 intVarMemCr, UInt16 parIdx, UInt32 flags, UInt32 varOffset, UInt16 defaultVal)
            : base(UffSections.eElementType.Par16BitC, intVarMemCr, parIdx, flags, varOffset)
        {
            Default = defaultVal;
            // The base constructor has already packed the first four words, so LoadData rewrites
            // them and adds Default at index 4.
            LoadData();
        }

        private void LoadData()
        {
            int i=0;
            UInt32 z;

            z = (UInt32)this.Type;
            z |= (uint)this.Size << 16;
            Data[i++] = z;
            z = this.IntVarMemCr;
            z |= (UInt32)ParIdx << 16;
            Data[i++] = z;
            Data[i++] = flags;
            Data[i++] = this.VarOffset;
            Data[i] = this.Default;
            FillInfo();
        }

        public override void DeSerialize(BinaryReader r)
        {
            Byte[] b;

            IntVarMemCr = r.ReadUInt16();
            ParIdx = r.ReadUInt16();
            flags = r.ReadUInt32();
            b = BitConverter.GetBytes(flags);
            Flags = new BitArray(b);
            VarOffset = r.ReadUInt32();
            Default = r.ReadUInt16();
            // Default occupies only the low half of a 32-bit slot, so the other 16 bits are read
            // and discarded to consume the whole slot.
            r.ReadUInt16();
            ParamIndex = GetParIndex(ParIdx);
            Group = GetGroup(ParIdx);
            Data = new UInt32[Size / 2];
            LoadData();
        }

        private void FillInfo()
        {
            Int32 i = 1;
            
            MyInfo = GetFirst4Fields(ref i, Data) + Environment.NewLine + GetText(348) +
                Default;
        }


        public override String NodeName
        {
            get { return GetText(2912); }
        }
    }
}
