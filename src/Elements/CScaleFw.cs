/*
 * Represents an element that names one source parameter and a list of target parameters, kept both
 * as properties and as packed 32-bit words in Data. The building constructor and DeSerialize both
 * end in FillData, which needs Data already sized. The constructor sizes it with AllocData, and
 * DeSerialize allocates Size/2 words after counting the indices. FillData then calls SetInfo, so
 * NodeInfo follows the latest packing.
 */
using System;
using System.IO;
using UffTool.UffSections;


namespace UffTool.Elements
{
    public class CScaleFw : ElemHeader
    {
        private ushort targets;
        public ushort Targets { get { return targets; } set { targets = value; } }

        private ushort srcParIdx;
        public ushort SrcParIdx { get { return srcParIdx; } set { srcParIdx = value; } }

        private ushort[] tgtParIdx;
        public ushort[] TgtParIdx { get { return tgtParIdx; } set { tgtParIdx = value; } }

        /// <summary>
        /// Text returned by NodeInfo; SetInfo builds it, and it is null until FillData has run.
        /// </summary>
        protected string MyInfo;

        //----------------------------------------------------------------
        public CScaleFw(eElementType type)
        {
            SetType(type);
        }
        //----------------------------------------------------------------
        public CScaleFw(ushort targets, ushort srcParIdx, ushort[] tgtParIdx, eElementType type) : this(type)
        {
            Targets = targets;
            SrcParIdx = srcParIdx;
            TgtParIdx = tgtParIdx;
            // Data has to exist before FillData writes into it.
            AllocData(targets);
            FillData();
        }
        //----------------------------------------------------------------
        protected void FillData()
        {
            int i;
            uint data;
            ushort[] tbl;
            int tblIdx, pCount;
            uint svalue;

            i = 0;
            // Word 0 holds Type low and Size high, word 1 holds Targets in its high half, word 2
            // holds SrcParIdx with a zero high half, and the target indices follow two per word
            // with the earlier one low.
            data = (uint)Type;
            data |= (uint)Size << 16;
            Data[i++] = data;
            data = 0;
            data |= (uint)Targets << 16;
            Data[i++] = data;
            data = SrcParIdx;
            Data[i++] = data;
            tbl = Make16BitTblEven(TgtParIdx);

            tblIdx = 0;
            pCount = 0;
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

            // The two discarded reads line up with the zero halves that FillData writes in words 1
            // and 2.
            r.ReadUInt16();
            Targets = r.ReadUInt16();
            SrcParIdx = r.ReadUInt16();
            r.ReadUInt16();
            TgtParIdx = new ushort[Targets];
            for (i = 0; i < Targets; i++)
                TgtParIdx[i] = r.ReadUInt16();
            // An odd target count is followed by one padding value, and Size counts it, so three
            // targets add four halves, which is two words.
            if ((Targets % 2) == 1)
            {
                r.ReadUInt16();
                Size++;
            }
            Size += Targets;
            Data = new uint[Size / 2];
            FillData();
        }
        //----------------------------------------------------------------
        protected void SetInfo()
        {
            int i;
            ushort[] tbl;
            ushort parIdx;

            MyInfo = "Source: " + SrcParIdx;
            // Each target gets its own line with its group and index split out by GetGroup and
            // GetParIndex; with no targets only the source line remains.
            if (Targets > 0)
            {
                MyInfo = MyInfo + Environment.NewLine + "Targets:";
                tbl = TgtParIdx;
                for (i = 0; i < tbl.Length; i++)
                {
                    parIdx = tbl[i];
                    MyInfo += Environment.NewLine + " Group=" + GetGroup(parIdx) + " idx=" + GetParIndex(parIdx) + ";";
                }
            }
        }
        public override string NodeName { get { return "Targets (" + Targets + ")"; } }
        public override string NodeInfo { get { return MyInfo; } }
    }
}
