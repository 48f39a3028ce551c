using System;
using System.Linq;
using System.Text;
using System.IO;
using System.Collections;

namespace UffTool.Elements
{
    /// <summary>
    /// Used for most external communication
    /// </summary>
    public class VirtualRealC : ElemHeader
    {
        /// <summary>
        /// De-serialization constructor.
        /// </summary>
        public VirtualRealC()
        {
            SetType(UffSections.eElementType.VirtualRealC);
        }

        /// <summary>
        /// Creates a compact virtual real parameter.
        /// </summary>
        public VirtualRealC(ushort intVarMemCr, ushort parIdx, uint flags, uint varOffset, uint defaultVal)
            : this(UffSections.eElementType.VirtualRealC, intVarMemCr, parIdx, flags, varOffset, defaultVal)
        {
        }

        /// <summary>
        /// Creates a compact parameter of the given type.
        /// </summary>
        protected VirtualRealC(UffSections.eElementType type, ushort intVarMemCr, ushort parIdx, uint flags, uint varOffset,
            uint defaultVal)
        {
            CheckParIdx(parIdx);
            SetType(type);
            IntVarMemCr = intVarMemCr;
            ParIdx = parIdx;
            // Raw flag word kept for FillData. Flags is a separate BitArray copy and is not
            // written back.
            this.flags = flags;
            Flags = new BitArray(BitConverter.GetBytes(flags));
            VarOffset = varOffset;
            Default = defaultVal;
            ParamIndex = ElemHeader.GetParIndex(parIdx);
            Group = ElemHeader.GetGroup(parIdx);
            // Data is allocated before FillData writes its five words.
            AllocData(0);
            FillData();
        }

        /// <summary>
        /// IntVarMemCr
        /// </summary>
        public ushort IntVarMemCr
        {
            get;
            set;
        }
        /// <summary>
        /// parameter index
        /// </summary>
        public byte ParamIndex
        {
            get;
            set;
        }
        /// <summary>
        /// group no, read only
        /// </summary>
        public byte Group
        {
            get;
            set;
        }
        /// <summary>
        /// flags
        /// </summary>
        public BitArray Flags
        {
            get;
            set;
        }
        /// <summary>
        /// variable offset
        /// </summary>
        public uint VarOffset
        {
            get;
            set;
        }
        /// <summary>
        /// Default value
        /// </summary>
        public uint Default
        {
            get;
            set;
        }
        /// <summary>
        /// Port Index
        /// </summary>
        protected ushort ParIdx;
        /// <summary>
        /// Flags
        /// </summary>
        protected uint flags;
        /// <summary>
        /// long info string for special classes
        /// </summary>
        protected string MyInfo;

        /// <summary>
        /// Precalculate the typical first five fields
        /// </summary>
        protected void FillData()
        {
            // add some values that has been calculated
            int p = 0;
            UInt32 x;
            x = (UInt32)this.Type;
            // Type sits in the low half and Size in the high half. VirtualRealC (22) with Size 10
            // gives 0x000A0016.
            x |= ((UInt32)Size << 16);
            Data[p++] = x;
            x = IntVarMemCr;
            // ParIdx goes in the high half and IntVarMemCr in the low half.
            x |= ((UInt32)ParIdx << 16);
            Data[p++] = x;
            Data[p++] = this.flags;
            Data[p++] = VarOffset;
            // p is not advanced, so it stays at 4, the index of Default, when handed to
            // GetFirst5Fields.
            Data[p] = Default;

            // The info text is rebuilt on every fill. It reflects changed properties only after
            // FillData runs again.
            MyInfo = GetFirst5Fields(ref p, Data);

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
        /// Port Name.
        /// </summary>
        public override string NodeName
        {
            get
            {
                // Fixed text. ValuePtr overrides it.
                return "VirtualRealC";
            }
        }

        /// <summary>
        /// Deserialize a BinaryReader into a FileInfos
        /// </summary>
        /// <param name="r">BinaryReader</param>
        public override void DeSerialize(BinaryReader r)
        {
            // The caller has already consumed the type and length halfwords. Four body words
            // follow in the order FillData writes them.
            IntVarMemCr = r.ReadUInt16();
            ParIdx = r.ReadUInt16();
            flags = r.ReadUInt32();
            VarOffset = r.ReadUInt32();
            Default = r.ReadUInt32();

            // set some variables that follows from above
            ParamIndex = ElemHeader.GetParIndex(ParIdx);
            // ParamIndex and Group derive from ParIdx and are recomputed on every read.
            Group = ElemHeader.GetGroup(ParIdx);
            // BitConverter uses host byte order, so on a little-endian host Flags[n] is bit n of
            // flags.
            var x = BitConverter.GetBytes(flags);
            Flags = new BitArray(x);

            // Size counts 16-bit units. The five words FillData writes need a Size of at least 10.
            Data = new UInt32[Size / 2];

            FillData();
        }
    }
}
