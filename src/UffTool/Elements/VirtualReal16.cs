using System;
using System.IO;

namespace UffTool.Elements
{
    public class VirtualReal16 : VirtualReal
    {
        uint flags32;
        string info;
        uint int2ExtMul16;
        uint int2ExtDiv16;

        /// <summary>
        /// Get/Set the Internal-To-External 16-Bits Multiplier
        /// </summary>
        public uint Int2ExtMul16
        {
            [System.Runtime.CompilerServices.MethodImpl
            (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return int2ExtMul16;
            }
            [System.Runtime.CompilerServices.MethodImpl
            (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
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
            [System.Runtime.CompilerServices.MethodImpl
            (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return int2ExtDiv16;
            }
            [System.Runtime.CompilerServices.MethodImpl
            (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                int2ExtDiv16 = value;
            }
        }

        [System.Runtime.CompilerServices.MethodImpl
        (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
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

        [System.Runtime.CompilerServices.MethodImpl
        (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void DeSerialize(BinaryReader r)
        {
            base.DeSerialize(r);
            Int2ExtMul16 = r.ReadUInt32();
            Int2ExtDiv16 = r.ReadUInt32();
            FillData();
        }

        public override string NodeName
        {
            [System.Runtime.CompilerServices.MethodImpl
            (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return Address.NameTable.GetAddressByEscapedNumber(3030);
            }
        }

        public override string NodeInfo
        {
            [System.Runtime.CompilerServices.MethodImpl
            (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return info;
            }
        }

        [System.Runtime.CompilerServices.MethodImpl
        (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        void BuildNodeInfo()
        {
            int i = 0;
            info = GetFirst9Fields(ref i, Data) + Environment.NewLine +
                Address.NameTable.GetAddressByEscapedNumber(1602) + Int2ExtMul32 + Environment.NewLine +
                Address.NameTable.GetAddressByEscapedNumber(1976) + Int2ExtDiv32 + Environment.NewLine + 
                Address.NameTable.GetAddressByEscapedNumber(1666) + Int2ExtMul16 + Environment.NewLine +
                Address.NameTable.GetAddressByEscapedNumber(2008) + Int2ExtDiv16;
        }
    }
}
