/*
 * Reads a hook element from a binary stream and rebuilds its packed 32-bit word image. DeSerialize
 * reads three offsets and a list of 16-bit parameter indices. It pads an odd list to an even
 * length and grows Size before it allocates Data. FillData then writes the header words, the
 * offsets and the index pairs into Data, and refreshes the info text that NodeInfo returns. The
 * constructor follows the same path from given values.
 */
using System;
using System.IO;

namespace UffTool.Elements
{
    public class Hook : ElemHeader
    { 
        /// <summary>
        /// Contains additional info of the element
        /// </summary>
        private string info;

        //special properties, unique to the element
        private ushort parAmount;
        private uint FW_PreOffset;
        private uint FW_PostOffsetTL;
        private uint FW_PostOffsetBG;
        private ushort[] parIdx;            

        public ushort ParAmount { get => parAmount; set => parAmount = value; }
        public uint FWPreOffset { get => FW_PreOffset; set => FW_PreOffset = value; }
        public uint FWPostOffsetTL { get => FW_PostOffsetTL; set => FW_PostOffsetTL = value; }
        public uint FWPostOffsetBG { get => FW_PostOffsetBG; set => FW_PostOffsetBG = value; }
        public ushort[] ParIdx { get => parIdx; set => parIdx = value; }

        public Hook()
        {
            SetType(UffSections.eElementType.Hook);
        }

        public Hook(ushort parAmount, uint fwPreOffset, uint fwPostOffsetTL, uint fwPostOffsetBG, ushort[] parIdx) : this()
        {
            ParAmount = parAmount;
            FWPreOffset = fwPreOffset;
            FWPostOffsetTL = fwPostOffsetTL;
            FWPostOffsetBG = fwPostOffsetBG;
            ParIdx = parIdx;
            // Data has to exist before FillData writes into it.
            AllocData(parAmount);
            FillData();
        }

        public override void DeSerialize(BinaryReader r)
        {
            //Read Bits
            int i;

            // This leading 16-bit field is discarded. FillData writes zero into the matching low
            // half of its second word.
            r.ReadUInt16();     //parameters
            ParAmount = r.ReadUInt16();
            FWPreOffset = r.ReadUInt32();
            FWPostOffsetTL = r.ReadUInt32();
            FWPostOffsetBG = r.ReadUInt32();

            ParIdx = new ushort[ParAmount];

            for (i = 0; i < ParAmount; i++)
                ParIdx[i] = r.ReadUInt16();

            //even amount
            if (ParAmount % 2 == 1)
            {
                // With an odd count, one padding halfword is consumed so the list ends on a 32-bit
                // boundary, and Size gains one for it.
                r.ReadUInt16();
                Size++;
            }

            // Example: with ParAmount 3, Size grows by 1 and then by 3, adding 4 halfwords, which
            // is two Data words.
            Size += ParAmount;

            // Data holds Size/2 words, so Size counts 16-bit units.
            Data = new uint[Size / 2];
            FillData();
        }

        protected void FillData()
        {
            int i = 0, j, k;
            uint tmpVals = 0;
            ushort[] tmpPar;

            //Size 4 bytes
            tmpVals = (uint)Type;

            //Size and type
            tmpVals |= (((uint)Size) << 16);

            // The first word has Type in its low 16 bits and Size in its high 16 bits.
            Data[i++] = tmpVals;
            //parameters
            tmpVals = 0;
            tmpVals |= (((uint)ParAmount) << 16);
            Data[i++] = tmpVals;

            Data[i++] = FWPreOffset;

            Data[i++] = FWPostOffsetTL;

            Data[i++] = FWPostOffsetBG;

            //pre-processed
            tmpPar = Make16BitTblEven(ParIdx);

            j = 0;
            // Indices are packed two per word with the first in the low half. For example, 5 and 7
            // become 0x00070005.
            for (k = 0; k < tmpPar.Length / 2; k++)
            {
                tmpVals = tmpPar[j++];
                tmpVals |= (uint)tmpPar[j++] << 16;
                Data[i++] = tmpVals;
            }

            // The info text is rebuilt each time the data is refilled, so NodeInfo matches Data.
            GetHookInfo();
        }

        private void GetHookInfo()
        {
            info = "FW_PreOffset: " + FW_PreOffset + Environment.NewLine +
                    "FW_PostOffsetTL: " + FW_PostOffsetTL + Environment.NewLine +
                    "FW_PostOffsetBG: " + FW_PostOffsetBG;

            // ParAmount is unsigned, so this return only happens at zero, and the ParList section
            // is then left out.
            if (ParAmount <= 0)
                return;

            info = info + Environment.NewLine + "ParList: ";

            foreach (ushort parIdx in ParIdx)
            {
                info += Environment.NewLine + "Group: " + GetGroup(parIdx) + "; Param: " + GetParIndex(parIdx) + ";";
            }
        }

        /// <summary>
        /// Return the Node
        /// </summary>
        public override string NodeName
        {
            get
            {
                return "Hook - [" + ParAmount + "]";
            }
        }

        /// <summary>
        /// Return additional node info
        /// </summary>
        public override string NodeInfo
        {
            get
            {
                return info;
            }
        }
    }
}
