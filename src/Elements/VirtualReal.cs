/*
 * Represents a virtual real parameter element, keeping its fields both as typed properties and as
 * a packed array of 32-bit Data words. Values come from the public constructor or from a
 * BinaryReader in DeSerialize. Both paths end in FillData, which packs the fields into Data and
 * then builds the text that NodeInfo returns. ParamIndex and Group are computed from the raw
 * ParIdx on both paths.
 */
using System;
using System.IO;
using System.Collections;

namespace UffTool.Elements
{
    public class VirtualReal : ElemHeader
    {
        /// <summary>
        /// Raw 16-bit parameter index, packed into the high half of Data word 1; ParamIndex and
        /// Group are computed from it and are not updated if it changes later.
        /// </summary>
        protected ushort ParIdx;
        /// <summary>
        /// Raw flags word. FillData writes this value, not the Flags BitArray, so Data shows this
        /// word and not later edits made through Flags.
        /// </summary>
        protected uint flags32;
        string info;
        ushort intVarMemCr;
        byte paramIndex;
        byte group;
        BitArray flags;
        uint varOffset;
        ushort dispTypeUnit;
        uint defaultValue;
        uint min;
        uint max;
        uint int2ExtMul32;
        uint int2ExtDiv32;

        /// <summary>
        /// De-serialization constructor.
        /// </summary>
        public VirtualReal()
        {
            // Data is not allocated here; DeSerialize allocates it once Size is known.
            SetType(UffSections.eElementType.VirtualReal);
        }

        /// <summary>
        /// Creates a virtual real parameter.
        /// </summary>
        public VirtualReal(ushort intVarMemCr, ushort parIdx, uint flags, uint varOffset, ushort dispTypeUnit, uint defaultVal,
            uint min, uint max, uint int2ExtMul32, uint int2ExtDiv32)
            : this(UffSections.eElementType.VirtualReal, intVarMemCr, parIdx, flags, varOffset, dispTypeUnit, defaultVal, min, max,
                int2ExtMul32, int2ExtDiv32)
        {
            // Runs after the protected constructor has set every field and allocated Data, so all
            // ten words can be packed.
            FillData();
        }

        /// <summary>
        /// Sets the fields of a virtual real parameter of the given type and allocates its data.
        /// </summary>
        protected VirtualReal(UffSections.eElementType type, ushort intVarMemCr, ushort parIdx, uint flags, uint varOffset,
            ushort dispTypeUnit, uint defaultVal, uint min, uint max, uint int2ExtMul32, uint int2ExtDiv32)
        {
            // The index is checked before any field is assigned.
            CheckParIdx(parIdx);
            SetType(type);
            IntVarMemCr = intVarMemCr;
            ParIdx = parIdx;
            flags32 = flags;
            // BitConverter gives the bytes in machine order, and BitArray takes bit 0 of byte 0
            // first, so on a little-endian machine Flags[n] is bit n of flags.
            Flags = new BitArray(BitConverter.GetBytes(flags));
            VarOffset = varOffset;
            DispTypeUnit = dispTypeUnit;
            Default = defaultVal;
            Min = min;
            Max = max;
            Int2ExtMul32 = int2ExtMul32;
            Int2ExtDiv32 = int2ExtDiv32;
            ParamIndex = GetParIndex(parIdx);
            Group = GetGroup(parIdx);
            // This constructor allocates Data but does not pack it, so VirtualReal16 can first set
            // its two extra fields and then pack with its own layout.
            AllocData(0);
        }

        /// <summary>
        /// Get/Set the Object Integer or VarMemCr Index
        /// </summary>
        public ushort IntVarMemCr
        {
            get
            {
                return intVarMemCr;
            }
            set
            {
                intVarMemCr = value;
            }
        }

        /// <summary>
        /// Get/Set the Parameter Index
        /// </summary>
        public byte ParamIndex
        {
            get
            {
                return paramIndex;
            }
            set
            {
                paramIndex = value;
            }
        }

        /// <summary>
        /// Get/Set the Parameter Group
        /// </summary>
        public byte Group
        {
            get
            {
                return group;
            }
            set
            {
                group = value;
            }
        }

        /// <summary>
        /// Get/Set the Attribute Flags
        /// </summary>
        public BitArray Flags
        {
            get
            {
                return flags;
            }
            set
            {
                flags = value;
            }
        }

        /// <summary>
        /// Get/Set the Variable Memory Offset
        /// </summary>
        public uint VarOffset
        {
            get
            {
                return varOffset;
            }
            set
            {
                varOffset = value;
            }
        }

        /// <summary>
        /// Get/Set the Object Type or Unit Code
        /// </summary>
        public ushort DispTypeUnit
        {
            get
            {
                return dispTypeUnit;
            }
            set
            {
                dispTypeUnit = value;
            }
        }

        /// <summary>
        /// Get/Set the Default Value Override
        /// </summary>
        public uint Default
        {
            get
            {
                return defaultValue;
            }
            set
            {
                defaultValue = value;
            }
        }

        /// <summary>
        /// Get/Set the Minimum Value Override
        /// </summary>
        public uint Min
        {
            get
            {
                return min;
            }
            set
            {
                min = value;
            }
        }

        /// <summary>
        /// Get/Set the Maximum Value Override
        /// </summary>
        public uint Max
        {
            get
            {
                return max;
            }
            set
            {
                max = value;
            }
        }

        /// <summary>
        /// Get/Set the Internal-To-External Technical Multiplier
        /// </summary>
        public uint Int2ExtMul32
        {
            get
            {
                return int2ExtMul32;
            }
            set
            {
                int2ExtMul32 = value;
            }
        }

        /// <summary>
        /// Get/Set the Internal-To-External Technical Divisor
        /// </summary>
        public uint Int2ExtDiv32
        {
            get
            {
                return int2ExtDiv32;
            }
            set
            {
                int2ExtDiv32 = value;
            }
        }

        void FillData()
        {
            int i = 0;
            uint w;

            // Word 0 holds Type in the low half and Size in the high half; for example, Size 20 is
            // shifted to 0x00140000 and ORed with Type.
            w = (uint)Type;
            w |= (uint)Size << 16;
            Data[i++] = w;
            w = IntVarMemCr;
            w |= (uint)ParIdx << 16;
            Data[i++] = w;
            Data[i++] = flags32;
            Data[i++] = VarOffset;
            // Word 4 holds DispTypeUnit in its low half and leaves the upper half zero, which
            // matches the 16-bit pad that DeSerialize skips.
            w = DispTypeUnit;
            Data[i++] = w;
            Data[i++] = Default;
            Data[i++] = Min;
            Data[i++] = Max;
            Data[i++] = Int2ExtMul32;
            Data[i] = Int2ExtDiv32;
            // Must run after packing, because BuildNodeInfo reads its values back out of Data.
            BuildNodeInfo();
        }

        public override string NodeName
        {
            get
            {
                return GetText(3002);
            }
        }

        public override string NodeInfo
        {
            get
            {
                return info;
            }
        }

        public override void DeSerialize(BinaryReader r)
        {
            // Reading starts at IntVarMemCr; word 0 is rebuilt from Type and Size rather than read
            // here.
            IntVarMemCr = r.ReadUInt16();
            ParIdx = r.ReadUInt16();
            flags32 = r.ReadUInt32();
            this.Flags = new BitArray(BitConverter.GetBytes(flags32));
            VarOffset = r.ReadUInt32();
            DispTypeUnit = r.ReadUInt16();
            // Discards the 16-bit pad that fills out word 4.
            r.ReadUInt16();
            Default = r.ReadUInt32();
            Min = r.ReadUInt32();
            Max = r.ReadUInt32();
            Int2ExtMul32 = r.ReadUInt32();
            Int2ExtDiv32 = r.ReadUInt32();
            ParamIndex = GetParIndex(ParIdx);
            this.Group = GetGroup(ParIdx);
            // Gives Size / 2 words, so Size must be at least 20 for the ten words FillData writes.
            Data = new uint[Size / 2];
            FillData();
        }

        void BuildNodeInfo()
        {
            int i = 0;
            // The two Data[++i] reads depend on GetFirst9Fields leaving i at 7, so they land on
            // words 8 and 9 (Int2ExtMul32 and Int2ExtDiv32); VirtualReal16 prints those same
            // properties under the same two labels.
            info = GetFirst9Fields(ref i, Data) + Environment.NewLine + 
                GetText(1602) + Data[++i] + Environment.NewLine +
                GetText(1976) + Data[++i];
        }
    }
}
