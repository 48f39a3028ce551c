/*
 * Packs a 16-bit limit element into 32-bit words and rebuilds it from a stream. DeSerialize reads
 * Min, Max and the parameter indices, grows Size to cover them, allocates Data and then calls
 * FillData. FillData writes the header and index words and then refreshes the node text through
 * SetInfo.
 */
using System;
using System.IO;

namespace UffTool.Elements
{
    public class CLimit16 : CLimitFloat
    {
        public CLimit16()
        {
            SetType(UffSections.eElementType.CLimit16);
        }

        /// <summary>
        /// The argument order is min, max, parAmount, while CLimit32 takes parAmount first.
        /// </summary>
        public CLimit16(uint min, uint max, ushort parAmount, ushort[] parIdx)
            : base(UffSections.eElementType.CLimit16, parAmount, min, max, parIdx)
        {
            FillData();
        }

        //----------------------------------------------------------------
        protected override void FillData()
        {
            int i;
            ushort objLow, objHigh;
            uint data;
            ushort[] tbl;
            int tblIdx, pCount;
            uint svalue;

            i = 0;
            try
            {
                objLow = (ushort)Min;
                objHigh = (ushort)Max;
            }
            catch (Exception e)
            {
                throw new Exception("CLimit16 parameter index out of range (>65535)", e);
            }

            // Word 0 holds Type in its low half and Size in its high half, word 1 holds Min in its
            // high half, and word 2 holds Max low and ParAmount high.
            data = (uint)Type;
            data |= (uint)Size << 16;
            Data[i++] = data;
            data = 0;
            data |= (uint)objLow << 16;
            Data[i++] = data;
            data = objHigh;
            data |= (uint)ParAmount << 16;
            Data[i++] = data;

            tbl = Make16BitTblEven(ParIdx);
            tblIdx = 0;
            pCount = 0;
            // Indices are packed two per word with the earlier one in the low half, so indices 5
            // and 9 give 0x00090005.
            while (pCount < tbl.Length / 2)
            {
                svalue = tbl[tblIdx++];
                svalue |= (uint)tbl[tblIdx++] << 16;
                Data[i++] = svalue;
                pCount++;
            }
            SetInfo();
        }
        //----------------------------------------------------------------
        public override void DeSerialize(BinaryReader r)
        {
            int i;

            // This skips the half that FillData writes as zero in word 1.
            r.ReadUInt16();
            Min = r.ReadUInt16();
            Max = r.ReadUInt16();
            ParAmount = r.ReadUInt16();
            ParIdx = new ushort[ParAmount];
            for (i = 0; i < ParAmount; i++)
                ParIdx[i] = r.ReadUInt16();
            // An odd count is followed by one padding value, which is counted into Size so that
            // Size/2 still covers it; three indices grow Size by four.
            if ((ParAmount % 2) == 1)
            {
                r.ReadUInt16();
                Size++;
            }
            Size += ParAmount;
            Data = new uint[Size / 2];
            FillData();
        }
        public override string NodeName { get { return "CLimit16 (" + ParAmount + ")"; } }
    }
}
