/*
 * A 16-bit parameter element that extends GenInt with Min and Max. It reads its fields from a
 * binary stream or takes them in the constructor, packs them into seven 32-bit words in Data, and
 * builds its text summary from those words. Serialize must run after the fields are set, because
 * GetMyFields reads Data rather than the properties.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Collections;

namespace UffTool.Elements
{
    public class Par16Bit : GenInt
    {
        public Par16Bit()
        {
            SetType(UffSections.eElementType.Par16Bit);
        }

        public Par16Bit(ushort intVarMemCr, ushort parIdx, uint flags, uint varOffset, ushort dispTypeUnit, ushort defaultVal,
            ushort min, ushort max)
            : base(UffSections.eElementType.Par16Bit, intVarMemCr, parIdx, flags, varOffset, dispTypeUnit, defaultVal, min, max)
        {
            // Data must already hold at least seven words here, because Serialize writes indexes 0
            // to 6.
            Serialize();
        }

        public override void DeSerialize(System.IO.BinaryReader r)
        {
            // The reads total 24 bytes, including two unused ushorts that come back from Serialize
            // as zero high halves.
            IntVarMemCr = r.ReadUInt16();
            ParIdx = r.ReadUInt16();
            flags = r.ReadUInt32();
            byte[] flagBytes = BitConverter.GetBytes(flags);
            Flags = new BitArray(flagBytes);
            VarOffset = r.ReadUInt32();
            DispTypeUnit = r.ReadUInt16();
            r.ReadUInt16();
            Default = r.ReadUInt16();
            Min = r.ReadUInt16();
            Max = r.ReadUInt16();
            r.ReadUInt16();
            ParamIndex = GetParIndex(ParIdx);
            Group = GetGroup(ParIdx);
            // A Size of 14 gives 7 words, the fewest that Serialize needs.
            Data = new uint[Size / 2];
            Serialize();
        }

        protected string GetMyFields()
        {
            // Returns an empty string when Data is unset, so the summary can be asked for before
            // any packing.
            if (Data == null) return "";
            int i = 1;
            // Default and Min share one word, so the same index is read twice, low 16 bits for
            // Default and high 16 for Min, before it moves on to Max.
            return GetFirst4Fields(ref i, Data) + Environment.NewLine + GetText(370) + (ushort)Data[i++] +
                Environment.NewLine + GetText(348) + (ushort)Data[i] +
                Environment.NewLine + GetText(402) + (ushort)(Data[i++] >> 16) +
                Environment.NewLine + GetText(416) + (ushort)Data[i];
        }


        public override string NodeName
        {
            get
            {
                return GetText(2874);
            }
        }

        void Serialize()
        {
            int i = 0;
            uint q = (uint)Type;
            q |= ((uint)Size << 16);
            Data[i++] = q;
            q = IntVarMemCr;
            q |= ((uint)ParIdx << 16);
            Data[i++] = q;
            Data[i++] = flags;
            Data[i++] = VarOffset;
            q = DispTypeUnit;
            Data[i++] = q;
            q = Default;
            q |= ((uint)Min << 16);
            Data[i++] = q;
            // Max fills only the low half, leaving the high half zero to match the final ushort
            // that DeSerialize skips.
            Data[i] = Max;
            MyInfo = GetMyFields();
        }
    }
}
