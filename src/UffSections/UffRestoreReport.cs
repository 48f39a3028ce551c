using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;

namespace UffTool.UffSections
{
    /// <summary>
    /// Class that handles Restore Report sections in a uff file.
    /// </summary>
    public class UffRestoreReport : UFFBase
    {
        /// <summary>
        /// Number of 32-bit client words, one header word plus one per data item. It must stay
        /// equal to 1 + Data.Count, because UpdateData sizes ClientData from it.
        /// </summary>
        int totalDataSize;

        /// <summary>
        /// Creates an empty restore report.
        /// </summary>
        public UffRestoreReport()
        {
            sectionType = eUFFSectionType.UFFSEC_RESTORE_REPORT;
            Header = new RestoreReportHeader();
            Data = new List<int>();
            // Only the header word so far.
            totalDataSize = 1;
        }

        #region public Properties

        /// <summary>
        /// Gets the Restore Report Header.
        /// </summary>
        public RestoreReportHeader Header { get; set; }

        /// <summary>
        /// Gets the Restore Reports data.
        /// </summary>
        public List<int> Data { get; private set; }

        /// <summary>
        /// Gets the Restore Report index.
        /// </summary>
        public byte Index { get; private set; }

        /// <summary>
        /// Gets the Restore Report group.
        /// </summary>
        public byte Group { get; private set; }

        #endregion

        /// <summary>
        /// This method serializes data to a binary writer. Use this method to write data that will be saved to a file.
        /// </summary>
        /// <param name="writer">The binarywriter object to write data to.</param>
        public override void Serialize(System.IO.BinaryWriter writer)
        {
            // Update client data
            UpdateData();

            // ClientData is rebuilt from Header and Data first, so the base writes the current
            // values.
            base.Serialize(writer);
        }

        /// <summary>
        /// This method de - serializes data from a binary reader. Use this method to read data from a file.
        /// </summary>
        /// <param name="reader">The binaryreder object to read data from.</param>
        public override void DeSerialize(System.IO.BinaryReader reader)
        {
            // Header byte order: source, details, outcome, count. UpdateData packs them into
            // ClientData[0] in the same order, from low byte to high byte.
            Header.ActivitySource = (eActivitySource)reader.ReadByte();
            Header.ActivityDetails = reader.ReadByte();
            Header.ActivityOutcome = reader.ReadByte();
            Header.DataCount = reader.ReadByte();

            // Start data counter at the actual data size
            totalDataSize = 1 + Header.DataCount;

            // Reads exactly DataCount ints. DataCount is a byte, so there are at most 255.
            for (int i = 0; i < Header.DataCount; i++)
                Data.Add(reader.ReadInt32());

            // If activity is parameter handling, handle data differently
            ReadParameterInfo();

            // Rebuilds ClientData from what was just parsed, before the base call.
            UpdateData();
            base.DeSerialize(reader);
        }

        /// <summary>
        /// Reads group and index from the data when the activity is parameter handling.
        /// </summary>
        private void ReadParameterInfo()
        {
            if (Header.ActivitySource != eActivitySource.ParameterHandling)
                return;

            // Takes the upper 16 bits of the first data word. On a little-endian machine,
            // 0x12345678 gives 0x1234, so Index is 0x34 and Group is 0x12.
            byte[] buff = BitConverter.GetBytes(Data[0]);
            short i = BitConverter.ToInt16(buff, 2);
            Index = (byte)i;
            Group = (byte)(i >> 8);
        }

        #region UffBase Overrides

        /// <summary>
        /// Gets a string with the name of the node.
        /// </summary>
        public override string NodeName
        {
            get 
            {
                // Shows the section type with the number of data items, as in "TYPE(3)".
                return sectionType + "(" + Data.Count + ")";
            }
        }

        /// <summary>
        /// Gets a string with the info of this node.
        /// </summary>
        public override string NodeInfo
        {
            get { return Header.ToString(); }
        }
        
        /// <summary>
        /// Get a tree-node from this node.
        /// </summary>
        /// <returns>A TreeNode object containing all the data.</returns>
        public override UffTreeNode GetNode()
        {
            UffTreeNode ret = new UffTreeNode(NodeName, "");
            ret.AddChildNode(new UffTreeNode("", NodeInfo));
            if (Data.Count > 0)
            {
                // Puts one item per line. Count > 0 guarantees a trailing newline for the next
                // line to strip.
                string nodeText = Data.Aggregate("", (b, c) => b + c.ToString() + Environment.NewLine);
                nodeText = nodeText.Remove(nodeText.LastIndexOf(Environment.NewLine));
                // Labels with Header.DataCount, which AddData and DeSerialize keep equal to
                // Data.Count.
                UffTreeNode dataNode = new UffTreeNode(": " + Header.DataCount, "");
                dataNode.AddChildNode(new UffTreeNode(nodeText, ""));
                ret.AddChildNode(dataNode);
            }
            return ret;
        }
        #endregion

        #region User Methods

        /// <summary>
        /// Update client data.
        /// </summary>
        private void UpdateData()
        {
            // Indexes 1..Data.Count are filled below, so totalDataSize must cover them.
            ClientData = new uint[totalDataSize];

            // Packs source into bits 0-7, details into 8-15, outcome into 16-23 and count into
            // 24-31. Source 2, details 3, outcome 0 and count 5 give 0x05000302.
            uint i = (byte)Header.ActivitySource;
            i |= (uint)Header.ActivityDetails << 8;
            i |= (uint)Header.ActivityOutcome << 16;
            i |= (uint)Header.DataCount << 24;
            ClientData[0] = i;

            //go over every data
            //we start at ClientData 1
            int index = 1;
            // Reinterprets the signed bits unchanged, so -1 is stored as 0xFFFFFFFF.
            foreach (byte[] item in Data.Select(BitConverter.GetBytes))
                ClientData[index++] = BitConverter.ToUInt32(item, 0);
        }
        #endregion

        #region RestoreReport "API"
        /// <summary>
        /// Try to add data to this section. The method takes care of the size of a section.
        /// If data is too big, it will return eUffSecRetVal.SectionFull
        /// </summary>
        /// <param name="data">Data to add to section</param>
        /// <returns>Return success or failure</returns>
        public eUffSecRetVal AddData(int data)
        {
            // Two limits apply: 497 words in total including the header, and 255 items because
            // DataCount is a byte. With DataCount 250 and totalDataSize 251, Min(246, 5) leaves 5.
            int dataItemsLeft = Math.Min(497 - totalDataSize, byte.MaxValue - Header.DataCount);

            if (dataItemsLeft < 1)
                return eUffSecRetVal.SectionFull;

            Data.Add(data);
            // totalDataSize and DataCount are advanced together so the header count and the word
            // count stay in step.
            totalDataSize++;

            Header.DataCount++;

            // If we have reached this, we have success
            return eUffSecRetVal.Ok;
        }

        /// <summary>
        /// Try to add data to this section. The method takes care of the size of a section.
        /// If data is too big, it will return eUffSecRetVal.SectionFull
        /// </summary>
        /// <param name="data">Data array to add to section</param>
        /// <returns>Return success or failure</returns>
        public eUffSecRetVal AddData(int[] data)
        {
            int dataItemsLeft = Math.Min(497 - totalDataSize, byte.MaxValue - Header.DataCount);

            // All or nothing: if the whole array does not fit, nothing is added. An empty array
            // always returns Ok.
            if (dataItemsLeft < data.Length)
                return eUffSecRetVal.SectionFull;

            foreach (int d in data)
                Data.Add(d);

            // The check above keeps DataCount + Length at most 255, so the byte sum does not wrap.
            Header.DataCount += (byte)data.Length;
            totalDataSize += data.Length;

            // If we have reached this, we have success
            return eUffSecRetVal.Ok;
        }
        #endregion
    }
}
