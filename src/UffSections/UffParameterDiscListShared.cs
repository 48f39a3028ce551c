/*
 * Builds and parses a section holding two lists of 32-bit words: parameter words, each packing an
 * index and a group, and data words added as raw or shifted values. Every Add method draws on one
 * shared entryCount, so the two lists together hold at most 497 entries. Before the base class
 * writes, setClientData flattens both lists and a header into ClientData. DeSerialize reads the
 * same pieces, rebuilds ClientData, then hands the reader to the base class.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UffTool.UffSections
{
    public class UffParameterDiscListShared : UFFBase
    {
        /// <summary>
        /// Counts entries added to either list, so the 497 limit covers both lists together;
        /// DeSerialize restores it from the counts it reads.
        /// </summary>
        private int entryCount;

        public List<uint> DataUInt32 { get; private set; }
        public List<uint> ParamData { get; private set; }

        public eEntryType EntryType { get; set; }
        public byte UffSource { get; set; }

        public UffParameterDiscListShared()
        {
            sectionType = eUFFSectionType.UFFSEC_PARAMETER_DISCLIST_SHARED;
            DataUInt32 = new List<uint>();
            ParamData = new List<uint>();
        }

        public eUffSecRetVal AddParameter(ushort index, ushort group)
        {
            uint value = index;
            // pos is the room left: at entryCount 496 pos is 1 and one more entry fits, while at
            // 497 pos is 0 and the method returns SectionFull without adding anything.
            int pos = 497 - entryCount;
            if (pos >= 1)
            {
                entryCount++;
            }
            else
            {
                return eUffSecRetVal.SectionFull;
            }
            // The index fills the low 16 bits and the group the high 16, so index 5 with group 2
            // becomes 0x00020005.
            value |= (uint)group << 16;
            ParamData.Add(value);

            return eUffSecRetVal.Ok;
        }

        public eUffSecRetVal AddData(ushort data)
        {
            // A 16-bit value is stored in the upper half of the word, so 0x1234 becomes
            // 0x12340000.
            uint value = (uint)data << 16;
            int pos = 497 - entryCount;
            if (pos >= 1)
            {
                entryCount++;
            }
            else
            {
                return eUffSecRetVal.SectionFull;
            }

            DataUInt32.Add(value);
            return eUffSecRetVal.Ok;
        }

        public eUffSecRetVal AddData(short data)
        {
            // The byte round trip reinterprets the signed value as unsigned with the same bits, so
            // -1 becomes 0xFFFF and is then stored as 0xFFFF0000.
            byte[] val = BitConverter.GetBytes(data);
            ushort pValue = BitConverter.ToUInt16(val, 0);
            uint value = (uint)pValue << 16;
            int pos = 497 - entryCount;
            if (pos >= 1)
            {
                entryCount++;
            }
            else
            {
                return eUffSecRetVal.SectionFull;
            }

            DataUInt32.Add(value);
            return eUffSecRetVal.Ok;
        }

        public eUffSecRetVal AddData(uint data)
        {
            int pos = 497 - entryCount;
            if (pos >= 1)
            {
                entryCount++;
            }
            else
            {
                return eUffSecRetVal.SectionFull;
            }

            DataUInt32.Add(data);
            return eUffSecRetVal.Ok;
        }

        public eUffSecRetVal AddData(int data)
        {
            // Same bit reinterpretation as the short overload, but the word is stored unshifted,
            // so -1 becomes 0xFFFFFFFF.
            byte[] val = BitConverter.GetBytes(data);
            uint value = BitConverter.ToUInt32(val, 0);
            int pos = 497 - entryCount;
            if (pos >= 1)
            {
                entryCount++;
            }
            else
            {
                return eUffSecRetVal.SectionFull;
            }

            DataUInt32.Add(value);
            return eUffSecRetVal.Ok;
        }

        private void setClientData()
        {
            // One header word, the parameter words, one data-count word, then the data words; 3
            // parameters and 4 data entries give 9 words.
            int len = 2 + ParamData.Count;
            int index = 1;
            len += DataUInt32.Count;
            ClientData = new uint[len];
            ClientData[0] = (uint)ParamData.Count;
            // The header packs the parameter count in bits 0–15, EntryType from bit 16 and
            // UffSource in bits 24–31; the 497 limit keeps a count built through the Add methods
            // inside 16 bits.
            ClientData[0] |= (uint)EntryType << 16;
            ClientData[0] |= (uint)UffSource << 24;
            foreach (uint elem in ParamData)
            {
                ClientData[index++] = elem;
            }
            ClientData[index++] = (uint)DataUInt32.Count;
            foreach (uint elem in DataUInt32)
            {
                ClientData[index++] = elem;
            }
        }

        public override void Serialize(BinaryWriter writer)
        {
            // ClientData must be rebuilt first so that entries added since the last build are part
            // of what the base class writes.
            setClientData();
            base.Serialize(writer);
        }

        public override void DeSerialize(BinaryReader reader)
        {
            int count = 0, paramCount, dataCount;
            // The header is read as a 16-bit parameter count, an entry type byte and a source
            // byte; the entries that follow are appended to whatever the lists already hold.
            paramCount = reader.ReadUInt16();
            EntryType = (eEntryType)reader.ReadByte();
            UffSource = reader.ReadByte();
            while (count < paramCount)
            {
                ParamData.Add(reader.ReadUInt32());
                count++;
            }
            dataCount = reader.ReadInt32();
            count = 0;
            while (count < dataCount)
            {
                DataUInt32.Add(reader.ReadUInt32());
                count++;
            }
            // Restoring entryCount makes later Add calls count the loaded entries against the 497
            // limit.
            entryCount = paramCount + dataCount;
            setClientData();
            base.DeSerialize(reader);
        }

        public override string NodeName
        {
            get
            {
                // Group shows the parameter-word count and Item the data-word count.
                return sectionType + " - Group: " + ParamData.Count + ", Item: " + DataUInt32.Count;
            }
        }

        public override string NodeInfo
        {
            get
            {
                string info = strParameter() + Environment.NewLine + "Param-Data:  " + Environment.NewLine;
                info = ParamData.Aggregate(info, (b, c) => b + c + Environment.NewLine);
                info = info + "Item:   " + Environment.NewLine;
                return DataUInt32.Aggregate(info, (b, c) => b + c + Environment.NewLine);
            }
        }
        public override UffTreeNode GetNode()
        {
            // The tree holds three children: source and entry type, then the parameter words, then
            // the data words, each word printed in decimal on its own line.
            UffTreeNode node = new UffTreeNode(NodeName, "");
            UffTreeNode data = new UffTreeNode(strParameter(), "");
            node.AddChildNode(data);
            string strParamData = "Param-Data:  " + ParamData.Count;
            data = new UffTreeNode(strParamData, "");
            data.AddChildNode(new UffTreeNode(strParamValues(), ""));
            node.AddChildNode(data);
            string strData = "Data-Entries: " + DataUInt32.Count;
            data = new UffTreeNode(strData, "");
            data.AddChildNode(new UffTreeNode(strValues(), ""));
            node.AddChildNode(data);
            return node;
        }
        private string strParamValues()
        {
            return (ParamData.Aggregate("", (b, c) => b + c + Environment.NewLine));
        }
        private string strValues()
        {
            return (DataUInt32.Aggregate("", (b, c) => b + c + Environment.NewLine));
        }
        private string strParameter()
        {
            string strParam = $"Source:     {UffSource}{Environment.NewLine}";
            strParam += $"Entry Type: {EntryType}";
            return strParam;
        }
    }
}
