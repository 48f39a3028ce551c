/*
 * Holds a list of parameter-to-application-variable mapping entries and converts it between three
 * forms: the fixed-size binary records read by DeSerialize, the packed uint words in ClientData
 * built by MakeNData, and tree nodes or text for display. Entries arrive either through
 * AddMapping, which charges each one against a 497-word budget kept in varSize, or through
 * DeSerialize, which reads a count and then that many records. Serialize and DeSerialize both
 * rebuild ClientData from Mappings before calling the base class, so at each base call the packed
 * words match the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Text;

namespace UffTool.UffSections
{
    /// <summary>
    /// Parameter to application var mapping
    /// </summary>
    public class UffParToApplVarMapping : UFFBase
    {
      
        #region Fields

        /// <summary>
        /// Running total of words charged by AddMapping, raised by one ParamToApplVarMapData.Size
        /// per accepted entry; AddMapping is the only place that raises it.
        /// </summary>
        int         varSize;

        List<ParamToApplVarMapData> mappings;
        #endregion Fields

        /// <summary>
        /// Creates an empty mapping section
        /// </summary>
        public UffParToApplVarMapping()
        {
            sectionType = eUFFSectionType.UFFSEC_PAR_TO_APPLVAR_MAPPING;
            Mappings = new List<ParamToApplVarMapData>();
        }

        #region Properties

        #region Mappings
        /// <summary>
        /// List with mapping entries
        /// </summary>
        public List<ParamToApplVarMapData> Mappings
        {
            get { return mappings; }
            private set { mappings = value; }
        }
        #endregion Mappings

        #endregion Properties

        #region de/serialization

        #region Write

        public override void Serialize(BinaryWriter writer)
        {
            // Repacks ClientData from the current Mappings so that entries added since the last
            // pack are included when base.Serialize runs.
            MakeNData();

            base.Serialize(writer);
        }

        #endregion Write

        #region read
        /// <summary>
        /// Read from reader
        /// </summary>
        /// <param name="reader"></param>
        public override void DeSerialize(BinaryReader reader)       // UffParToApplVarMapping
        {
            // Entry count as a little-endian Int32. Each entry after it takes 16 bytes: four
            // UInt16 fields, the Int32 offset, the UInt16 task id and an Int16 flag word. A count
            // of zero or less reads no entries.
            int n = reader.ReadInt32();

            for(int i = 0; i< n; i++)
            {
                ParamToApplVarMapData pd = new ParamToApplVarMapData();
                pd.Group = reader.ReadUInt16();
                pd.Parameter = reader.ReadUInt16();
                pd.VarSize = reader.ReadUInt16();
                pd.VarAreaIndex = reader.ReadUInt16();
                pd.VarOffset = reader.ReadInt32();
                pd.ApplTaskId = reader.ReadUInt16();
                // This flag word is the high half of the fourth word packed by MakeNData.
                // Direction and type come from its low bits through Globals.GetBits, and BitNumber
                // is whatever lies above bit 2, which matches the shifts of 16, 17 and 19 used
                // there.
                Int16 i16 = reader.ReadInt16();
                pd.MapDirection = (MapDirection)Globals.GetBits(i16, 0, 1);
                pd.MapType = (MapType)Globals.GetBits(i16, 1, 2);
                pd.BitNumber = i16 >> 3;
                // Entries are appended, so any records already in Mappings stay in front of the
                // ones read here.
                Mappings.Add(pd);
            }

            // ClientData is rebuilt from the list just read, and only then does the base class
            // continue with the reader, which now sits after the last entry.
            MakeNData();

            base.DeSerialize(reader);
        }
        #endregion Read

        #endregion de/serialization
         
        #region Properties

        // ----------------------------------------------------------------------
        // NodeName
        // ----------------------------------------------------------------------
        /// <summary>
        /// Gets the name for the UffTreeNode. Used only if this is inside the UffTreeNode.
        /// </summary>
        /// <returns>A string with node name type.</returns>
        public override string NodeName
		{
            // With 3 entries this gives the section type name followed by "  ***GROUP*** 3".
            get { return this.sectionType + "  ***GROUP*** " + this.Mappings.Count; }
		}
		
        // ----------------------------------------------------------------------
        // NodeInfo
        // ----------------------------------------------------------------------
        /// <summary>
        /// Gets the information string for the UffTreeNode.
        /// </summary>
        /// <returns></returns>
        public override string NodeInfo
        {
            get
            {
                // Folds every entry into one string that starts out empty. Nothing is placed
                // between one entry's Bit value and the next entry's "Group:", and an empty list
                // gives an empty string.
                return Mappings.Aggregate("", (c, NextMember) => c +
                    "Group: " +
                    NextMember.Group +
                    Environment.NewLine +
                    "Param: " +
                    NextMember.Parameter +
                    Environment.NewLine +
                    "\n\t Size: " +
                    NextMember.VarSize +
                    Environment.NewLine +
                    "\n\t Area_Index: " +
                    NextMember.VarAreaIndex +
                    Environment.NewLine +
                    "\t Offset: " +
                    NextMember.VarOffset +
                    Environment.NewLine +
                    "\t Appl: " +
                    NextMember.ApplTaskId +
                    Environment.NewLine +
                    "\t Dir: " +
                    NextMember.MapDirection +
                    Environment.NewLine +
                    "\t Type: " +
                    NextMember.MapType +
                    Environment.NewLine +
                    "\t Bit: " +
                    NextMember.BitNumber);
            }
        }

        #endregion Properties

        #region GetNode
        // ----------------------------------------------------------------------
        // GetNode
        // ----------------------------------------------------------------------
        /// <summary>
        /// Creates a UffTreeNode containing this instance but this instance doesn't have knowledge of the UffTreeNode.
        /// </summary>
        /// <returns>The new UffTreeNode containing the information</returns>
        public override UffTreeNode GetNode()
        {
            UffTreeNode ParamNode = null, ParamSubNode = null;

            // The root is labelled with NodeName. Each mapping becomes one child labelled with its
            // group and parameter, and that child holds a single grandchild with the remaining
            // fields. An empty list gives a root with no children.
            ParamNode = new UffTreeNode(this.NodeName, "");

            foreach (ParamToApplVarMapData item in this.Mappings)
            {
                String data = "Group: " +
                    item.Group.ToString() +
                    "\t Param: " +
                    item.Parameter.ToString();

                ParamSubNode = new UffTreeNode(data, "");

                data = "\n\t Size: " +
                    item.VarSize.ToString() +
                    Environment.NewLine +
                    "\n\t Area_Index: " +
                    item.VarAreaIndex.ToString() +
                    Environment.NewLine +
                    "\t Offset: " +
                    item.VarOffset.ToString() +
                    Environment.NewLine +
                    "\t Appl: " +
                    item.ApplTaskId.ToString() +
                    Environment.NewLine +
                    "\t Dir: " +
                    item.MapDirection.ToString() +
                    Environment.NewLine +
                    "\t Type: " +
                    item.MapType.ToString() +
                    Environment.NewLine +
                    "\t Bit: " +
                    item.BitNumber.ToString();

                ParamSubNode.AddChildNode(new UffTreeNode(data, ""));

                ParamNode.AddChildNode(ParamSubNode);
            }

            return ParamNode;
        }
        #endregion GetNode

        #region Methods

        void MakeNData()
        {
            byte[] offsetBytes;
            
            // Word 0 holds the count, and each entry is written as four words after it. ClientData
            // is replaced, not extended, on every call.
            ClientData = new uint[ParamToApplVarMapData.Size * Mappings.Count + 1];
            ClientData[0] = (uint)Mappings.Count;
            int i = 1;

            foreach (ParamToApplVarMapData item in Mappings)
            {
                // Each compound assignment evaluates i++ once, so the plain store and the |= after
                // it hit the same word before i advances. For example, Group 3 with Parameter 5
                // packs to 0x00050003.
                ClientData[i] = item.Group;
                ClientData[i++] |= (uint)item.Parameter << 16;
                ClientData[i] = item.VarSize;
                ClientData[i++] |= (uint)item.VarAreaIndex << 16;
                // The Int32 offset is carried bit for bit into a uint, so -1 becomes 0xFFFFFFFF.
                offsetBytes = BitConverter.GetBytes(item.VarOffset);
                ClientData[i++] = BitConverter.ToUInt32(offsetBytes, 0);
                // The last word holds the task id in its low 16 bits, the direction at bit 16, the
                // type from bit 17 and the bit number from bit 19. The shift is done on the int
                // BitNumber, so only its low 13 bits survive.
                ClientData[i] = item.ApplTaskId;
                ClientData[i] |= ((uint)item.MapDirection << 16);
                ClientData[i] |= ((uint)item.MapType << 17);
                ClientData[i++] |= (uint)(item.BitNumber << 19);
            }
        }

        public eUffSecRetVal AddMapping(UInt16 group, UInt16 param, UInt16 varSize, UInt16 areaIndex, int varOffset, ushort applTaskId, MapDirection mapDirection, MapType mapType, int bitNumber)
        {
            // Counts the words still free out of 497. An entry is accepted only if a whole
            // ParamToApplVarMapData.Size still fits; otherwise nothing changes and SectionFull is
            // returned.
            int free = 497 - this.varSize;

            if (free >= ParamToApplVarMapData.Size)
            {
                this.varSize += ParamToApplVarMapData.Size;

                // Values are stored as given, with no range checks, and are only packed later by
                // MakeNData.
                ParamToApplVarMapData pd = new ParamToApplVarMapData();
                pd.Group = group;
                pd.Parameter = param;
                pd.VarSize = varSize;
                pd.VarAreaIndex = areaIndex;
                pd.VarOffset = varOffset;
                pd.ApplTaskId = applTaskId;
                pd.MapType = mapType;
                pd.MapDirection = mapDirection;
                pd.BitNumber = bitNumber;
                Mappings.Add(pd);
                return eUffSecRetVal.Ok;
            }
            else
                return eUffSecRetVal.SectionFull;
        }

        public List<ParamToApplVarMapData> GetMappings()
        {
            // Returns the live list rather than a copy, so changes made through it appear in later
            // NodeInfo, GetNode and Serialize output.
            return this.Mappings;
        }

        #endregion Methods
    }
}
