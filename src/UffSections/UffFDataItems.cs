/*
 * Holds a section of fault data items, each an id, group, parameter and log display flag, and
 * moves them between a binary stream, a packed array of 32-bit words in ClientData, and a display
 * tree. DeSerialize reads the items from a stream and then repacks the list with BuildUffData. Add
 * and AddFaultData append items one at a time against a byte budget but do not repack, so
 * ClientData only catches up on the next Serialize, which repacks right before the base class
 * writes. NodeName, NodeInfo and GetNode only read the list to describe it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace UffTool.UffSections
{
    public class UffFDataItems : UFFBase
    {
        /// <summary>
        /// Running byte total that is raised only by Add and AddFaultData and checked against the
        /// 497-byte budget. Items read by DeSerialize do not count toward it.
        /// </summary>
        int sumBytes;
        #region Public Properties
        /// <summary>
        /// Each item keeps both signed and unsigned fields. Its Unsigned flag chooses which set
        /// BuildUffData packs.
        /// </summary>
        public List<FaultDataItem> FaultDataItems { get; private set; }
        #endregion

        #region Constructor
        public UffFDataItems()
        {
            sectionType = eUFFSectionType.UFFSEC_FDATA_ITEMS;
            FaultDataItems = new List<FaultDataItem>();
        }
        #endregion

        #region DeSerialize Methods
        public override void Serialize(BinaryWriter writer)
        {
            // Repacking first makes sure items appended through Add or AddFaultData since the last
            // build are included in what the base class writes.
            BuildUffData();
            base.Serialize(writer);
        }
        public override void DeSerialize(BinaryReader reader)
        {
            // The stream holds a 32-bit item count, followed by four 16-bit values for each item:
            // id, group, parameter and a flags word.
            var length = reader.ReadInt32();

            for (int i = 0; i < length; i++)
            {
                var fDataItem = new FaultDataItem();
                fDataItem.Id = reader.ReadInt16();
                fDataItem.Group = reader.ReadInt16();
                fDataItem.Parameter = reader.ReadInt16();
                // Only bit 0 of the flags word becomes the log display flag. The other bits are
                // dropped, so they are not written back.
                fDataItem.LogDisplayInfoAlways = Convert.ToBoolean(Globals.GetBits(reader.ReadInt16(), 0, 1)); // 1 bit signalling write once function call logging parameter
                // Read items always take the signed packing path in BuildUffData.
                fDataItem.Unsigned = false; // Available for future use. 1 bit signalling signed (not used any more) or unsigned variable type of fault data item.
                FaultDataItems.Add(fDataItem);
            }

            BuildUffData();
        }
        #endregion

        #region Public Properties
        public override string NodeName {
            get
            {
                // With three items this gives the section type followed by "] - 3 Items".
                return (this.sectionType + "] - " + FaultDataItems.Count.ToString() + " Items"); 
            }
        }

        public override string NodeInfo
        {
            get
            {
                // Starts from an empty string, so an empty list gives "", and each item adds four
                // lines.
                return FaultDataItems.Aggregate("",
                                        (c, b) => c + "ID = " + b.Id.ToString() + Environment.NewLine + 
                                                     "Group = " + b.Group.ToString() + Environment.NewLine +
                                                     "Parameter = " + b.Parameter.ToString() + Environment.NewLine +
                                                     "Log Display Info = " + b.LogDisplayInfoAlways.ToString() + Environment.NewLine
                                                     );
            }
        }

        public override UffTreeNode GetNode()
        {
            UffTreeNode rootNode = new UffTreeNode(this.NodeName, "");

            foreach (FaultDataItem item in FaultDataItems)
            {
                // Items are labelled by group and parameter. The id and log flag appear only in
                // the single child node beneath.
                UffTreeNode itemNode = new UffTreeNode("[" + item.Group.ToString() + ", " + item.Parameter.ToString() + "]", "");
                string info = "ID = " + item.Id.ToString() + Environment.NewLine +
                              "Log Info: \t" + item.LogDisplayInfoAlways.ToString();

                itemNode.AddChildNode(new UffTreeNode(info, ""));
                rootNode.AddChildNode(itemNode);
            }

            return rootNode;
        }
        #endregion

        /// <summary>
        /// Build all data fields as UFF byte arrays.
        /// </summary>
        private void BuildUffData()
        {
            int indx = 0;

            // Word 0 holds the item count, and item words start at index 1.
            this.ClientData = new uint[FaultDataItem.Size * FaultDataItems.Count + 1];

            //Number of data items
            this.ClientData[0] = (uint)FaultDataItems.Count;
            indx = 1;

            //Looping through each data item
            foreach (var dataItem in FaultDataItems)
            {
                //8 Bytes for each 
                // 4 - Identifier (low 16 bits) and group (high 16 bits)
                // 4 - Parameter (low 16 bits) and log display flag (bit 16)

                //used to get the high and low 16bits
                byte[] BytesData;

                // Unsigned items, from Add, are packed from UId, UGroup and UParameter.
                if (dataItem.Unsigned)
                {
                    this.ClientData[indx] = dataItem.UId;
                    // indx++ is read once here, so the group is ORed into the same word as the id,
                    // and only then does indx move on to the parameter word.
                    this.ClientData[indx++] |= (uint)(dataItem.UGroup) << 16;
                    this.ClientData[indx] = dataItem.UParameter;
                }
                else
                {
                    // Going through the bytes reinterprets the short as its two's-complement bit
                    // pattern. For example, Id -1 becomes 0xFFFF, and with Group 3 the word is
                    // 0x0003FFFF.
                    BytesData = BitConverter.GetBytes(dataItem.Id);
                    this.ClientData[indx] = BitConverter.ToUInt16(BytesData, 0);

                    BytesData = BitConverter.GetBytes(dataItem.Group);
                    this.ClientData[indx++] |= (uint)BitConverter.ToUInt16(BytesData, 0) << 16;

                    BytesData = BitConverter.GetBytes(dataItem.Parameter);
                    this.ClientData[indx] = BitConverter.ToUInt16(BytesData, 0);
                }

                // Bit 16 sits in the upper half next to the parameter, where DeSerialize read the
                // flags word. For example, Parameter 5 with the flag set gives 0x00010005.
                this.ClientData[indx++] |= (dataItem.LogDisplayInfoAlways ? 65536u : 0); // To mark as log display info always

            }
        }

        public eUffSecRetVal Add(UInt16 id, UInt16 group, UInt16 param, bool logDisplayInfoAlways)
        {
            // If sumBytes is 493, only 4 bytes are left, so an item is accepted only when
            // FaultDataItem.Size is 4 or less. Otherwise SectionFull is returned and nothing
            // changes.
            int avaliableBytes = 497 - this.sumBytes;
            if (avaliableBytes >= FaultDataItem.Size)
            {
                this.sumBytes += FaultDataItem.Size;

                //add data and return
                try
                {
                    var fDataItem = new FaultDataItem();
                    fDataItem.UId = id;
                    fDataItem.UGroup = group;
                    fDataItem.UParameter = param;
                    fDataItem.LogDisplayInfoAlways = logDisplayInfoAlways;
                    fDataItem.Unsigned = true; // Unsigned set to true for item entered through FaultDataItems Editor
                    FaultDataItems.Add(fDataItem);

                    return eUffSecRetVal.Ok;
                }
                catch (Exception)
                {

                    // Any exception while building or adding the item comes out as this
                    // ArgumentException, and sumBytes has already been raised by then.
                    throw new ArgumentException("Id or Group or Parameter value too large.");
                }
            }
            else
            {
                return eUffSecRetVal.SectionFull;
            }
        }

        /// <summary>
        /// Same budget and bookkeeping as Add, but takes signed values and marks the item signed,
        /// so BuildUffData packs its two's-complement bit patterns.
        /// </summary>
        public eUffSecRetVal AddFaultData(Int16 id, Int16 group, Int16 param, bool logDisplayInfoAlways)
        {
            int avaliableBytes = 497 - this.sumBytes;
            if (avaliableBytes >= FaultDataItem.Size)
            {
                this.sumBytes += FaultDataItem.Size;

                // IDs, Groups or Params can be -ve. Therefore need an UID UGROUP and UPARAMETER
                try
                {
                    var fdataItem = new FaultDataItem();
                    fdataItem.Id = id;
                    fdataItem.Group = group;
                    fdataItem.Parameter = param;
                    fdataItem.LogDisplayInfoAlways = logDisplayInfoAlways;
                    fdataItem.Unsigned = false; // Unsigned set to false for item entered through FaultHandler Editor
                    FaultDataItems.Add(fdataItem);

                    return eUffSecRetVal.Ok;
                }
                catch (Exception)
                {

                    throw new ArgumentException("Id or Group or Parameter value too large.");
                }

            }
            else
            {
                return eUffSecRetVal.SectionFull;
            }
        }


    }
}
