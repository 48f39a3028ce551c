namespace UffTool.UffSections
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;

    public class UffParPreCreate : UFFBase
    {
        #region private members

        /// <summary>
        /// One header word plus two words per element gives 1 + 2 * 248 = 497, so at most 248
        /// distinct elements fit.
        /// </summary>
        private const int maxClientDataLength = 497;

        /// <summary>
        /// Counts 32-bit ClientData words and starts at 1 for the header. Each reserved or
        /// deserialized element adds 2, so it stays 1 + 2 * Elements.Count.
        /// </summary>
        private int clientDataLength;

        private string nodeInfoText;

        private int listEntryCounter;

        #endregion private members

        #region  public members

        public ushort ClientId { get; set; }

        /// <summary>
        /// Number of distinct entries in Elements, not the sum of their Elems. It grows only when
        /// ReserveElementSpace succeeds.
        /// </summary>
        public ushort ElemCountTotal { get; private set; }

        public List<PreDefElem> Elements { get; private set; }

        public int ListEntryCount { get { return listEntryCounter; } }

        #endregion public members

        /// <summary>
        /// Creates an empty pre-create section for the network node
        /// </summary>
        /// <param name="clientId"></param>
        public UffParPreCreate(ushort clientId)
        {
            sectionType = eUFFSectionType.UFFSEC_PAR_PRECREATE;
            ClientId = clientId;
            Elements = new List<PreDefElem>();
            clientDataLength = 1;
        }
        /// <summary>
        /// set the internal data with the data from the members
        /// </summary>
        public void SetBaseData()
        {
            int index = 0;

            // The array length must equal 1 + 2 * Elements.Count or the loop runs past the end.
            // Each word holds one field in the low 16 bits and one in the high 16 bits:
            // ElemCountTotal 3 with ClientId 0x12 gives 0x00120003.
            ClientData = new uint[clientDataLength];
            ClientData[index] = ElemCountTotal;  //define header
            // index advances only after the high half has been ORed in.
            ClientData[index++] |= (uint)ClientId << 16;

            foreach (var item in Elements)
            {
                // Per element, the first word is type | ElemData << 16 and the second is Elems |
                // ElemData2 << 16.
                ClientData[index] = (ushort)item.ElementType;
                ClientData[index++] |= (uint)item.ElemData << 16;
                ClientData[index] = item.Elems;
                ClientData[index++] |= (uint)item.ElemData2 << 16;
            }
        }

        /// <summary>
        /// Serializes the object in binary format
        /// </summary>
        /// <param name="writer"></param>
        public override void Serialize(BinaryWriter writer)
        {
            // first set the base data
            this.SetBaseData();
            // call the base function, which will now take the set data
            base.Serialize(writer);
        }

        /// <summary>
        /// DeSerializes the object from the binary format
        /// </summary>
        /// <param name="reader"></param>
        public override void DeSerialize(BinaryReader reader)
        {
            PreDefElem element;
            int counter;

            // BinaryReader is little-endian, so reading two ushorts per word returns the low half
            // first, matching the packing in SetBaseData.
            ElemCountTotal = reader.ReadUInt16();
            ClientId = reader.ReadUInt16();
            counter = 0;

            while (counter < ElemCountTotal)
            {

                element = new PreDefElem();
                element.ElementType = (eElementType)reader.ReadUInt16();
                element.ElemData = reader.ReadUInt16();
                element.Elems = reader.ReadUInt16();
                element.ElemData2 = reader.ReadUInt16();
                this.Elements.Add(element);
                // Keeps clientDataLength at 1 + 2 * elements read, so SetBaseData sizes ClientData
                // to match.
                clientDataLength += 2;
                counter++;
            }
            //PDC may be corrupt, so reevaluate clientData based on preDefElements read
            SetBaseData();
            // This runs only after ClientData has been rebuilt from the parsed elements.
            base.DeSerialize(reader);
            Reeval();
        }

        private void Reeval()
        {
            this.nodeInfoText = "";
            foreach (PreDefElem element in this.Elements)
            {
                // The text begins with a newline, and each element adds four lines.
                this.nodeInfoText = this.nodeInfoText + Environment.NewLine + element.ElementType + Environment.NewLine + "  " + element.ElemData + Environment.NewLine + "  " + element.Elems + Environment.NewLine + "  " + element.ElemData2;
            }
        }

        /// <summary>
        /// 1. line in the tree view --> will be shown as the parent in the treeview
        /// </summary>
        public override string NodeName
        {
            get
            {
                return (sectionType).ToString() + " cnt: " + ElemCountTotal + " - id: " + ClientId;
            }
        }

        /// <summary>
        /// 2. line in the tree view --> will be shown as child in the treeview
        /// </summary>
        public override string NodeInfo
        {
            get
            {
                return this.nodeInfoText;
            }
        }
        /// <summary>
        /// returns a tree node to add to the general tree view
        /// </summary>
        /// <returns></returns>
        public override UffTreeNode GetNode()
        {
            UffTreeNode node;
            UffTreeNode child;

            // Rebuilt here so elements added after deserialization show up in the child text.
            Reeval();
            node = new UffTreeNode(this.NodeName, "");
            child = new UffTreeNode("", NodeInfo);
            node.AddChildNode(child);
            return node;
        }

        #region Public Methods

        private bool ReserveElementSpace()
        {
            bool success = true;
            // Two free words are needed. At 495 one more element fits; at 496 the caller gets
            // SectionFull.
            if (maxClientDataLength - clientDataLength >= 2)
            {
                clientDataLength += 2;
                ElemCountTotal += 1;
            }
            else
            {
                success = false;
            }
            return success;
        }



        /// <summary>
        /// Adds a reset element 
        /// </summary>
        /// <returns></returns>
        public eUffSecRetVal AddReset()
        {
           return (this.AddElement(eElementType.Reset));
        }
        /// <summary>
        /// Add a ready marker
        /// </summary>
        /// <returns></returns>
        public eUffSecRetVal AddReady()
        {
           return (this.AddElement(eElementType.Ready));
        }
        /// <summary>
        /// Adds a group marker with the given parameter count
        /// </summary>
        /// <param name="parCount">Parameter count within the group</param>
        public eUffSecRetVal AddGroup(ushort parCount)
        {
            return (this.AddElement(eElementType.Group, parCount));
        }
        /// <summary>
        /// Adds a 16 bit list marker which defines all subsequent _parCount_ parameters to be within one message.
        /// Used for implicit networking.
        /// </summary>
        /// <param name="itemCount"></param>
        /// <param name="parCount"></param>
        public eUffSecRetVal AddList16(ushort itemCount, ushort parCount)
        {
            // itemCount goes into ElemData and parCount into ElemData2, so lists merge only when
            // both values match; each call adds 1 to Elems.
            return (this.AddElement(eElementType.List16, itemCount, 1, parCount));
        }
        /// <summary>
        /// Adds a 32 bit list marker which defines all subsequent _parCount_ parameters to be within one message.
        /// Used for implicit networking.
        /// </summary>
        /// <param name="itemCount"></param>
        /// <param name="parCount"></param>
        public eUffSecRetVal AddList32(ushort itemCount, ushort parCount)
        {
            return (this.AddElement(eElementType.List32, itemCount, 1, parCount));
        }
        /// <summary>
        /// Adds a single parameter 
        /// </summary>
        /// <param name="parameterType">The type...</param>
        /// <param name="parCount">How often it occurs in array (default 1)</param>
        /// <param name="hasExternalVariable">false means the variable is within the UFF, true means it is defined in another c-file</param>
        /// <param name="listEntries">Only for list type, how many list entries are within this list</param>
        /// <returns></returns>
        public eUffSecRetVal AddParameter(eElementType parameterType, ushort parCount, bool hasExternalVariable, ushort listEntries = 0)
        {
            // An internal variable stores 1 and an external one stores 0. GetSizeAllocMacros
            // multiplies Elems by this value, so external parameters count as elements but add no
            // allocation size.
            ushort elemData = hasExternalVariable ? (ushort)0 : (ushort)1;

            return (this.AddElement(parameterType, elemData, parCount, 0, listEntries));
        }
        /// <summary>
        /// Add an element
        /// </summary>
        /// <param name="elemType"></param>
        /// <param name="elemData"></param>
        /// <param name="elemCount"></param>
        /// <param name="elemData2"></param>
        /// <param name="listEntries"></param>
        /// <returns></returns>
        public eUffSecRetVal AddElement(eElementType elemType, ushort elemData = 0, ushort elemCount = 1, ushort elemData2 = 0, ushort listEntries = 0)
        {
            PreDefElem elem;
            IEnumerable<PreDefElem> tempList;
            var newElement = new { elemType, elemData, elemData2 };

            // Entries match on type, ElemData and ElemData2 but not on Elems, so repeated adds
            // merge into one entry.
            tempList = Elements.Where(e => e.ElementType.Equals(newElement.elemType) &&
                e.ElemData.Equals(newElement.elemData) &&
                e.ElemData2.Equals(newElement.elemData2));

            //check for already added single element
            if (tempList.Count() > 0)
            {
                elem = tempList.FirstOrDefault();
                // PreDefElem is a class, so this updates the entry held in Elements. ushort +=
                // wraps past 65535 without an exception in the default unchecked context.
                elem.Elems += elemCount;
            }
            else // not added yet
            {
                if (ReserveElementSpace())
                {
                    var preDefElem = new PreDefElem();
                    preDefElem.ElementType = newElement.elemType;
                    preDefElem.ElemData = newElement.elemData;
                    preDefElem.ElemData2 = newElement.elemData2;
                    preDefElem.Elems = elemCount;
                    this.Elements.Add(preDefElem);
                }
                else
                {
                    return eUffSecRetVal.SectionFull;
                }

            }

            // Added for both merged and new entries, but never when the section is full.
            listEntryCounter += listEntries;
            return eUffSecRetVal.Ok;
        }




        
        /// <summary>
        /// Builds a list of the section size allocation macros
        /// </summary>
        /// <param name="elements">The section element list</param>
        /// <param name="totalListElementCount">From the UffSecPreCreate object --> Parameter lists of each element</param>
        public static List<string> GetSizeAllocMacros(List<PreDefElem> elements, int totalListElementCount)
        {
            List<string> results = new List<string>();

            int grpCount = 0;
            IEnumerable<PreDefElem> tempList;
            var typecount = from e in elements select e.ElementType;

            foreach (var item in typecount.Distinct())
            {
                tempList = elements.Where(e => item.Equals(e.ElementType));

                // The ushort selectors use the int Sum overload, so totals and the Elems *
                // ElemData products do not wrap at 16 bits.
                int count = tempList.Sum(e => e.Elems);
                int size = tempList.Sum(e => e.ElemData);

                switch (item)
                {
                    case eElementType.List16:
                    case eElementType.List32:
                    case eElementType.ListFw:
                        // For example, adding a List16 with itemCount 4 and parCount 2 twice gives
                        // one entry with Elems 2 and ElemData 4: count 2, params_size 8.
                        int params_size = tempList.Sum(e => e.Elems * e.ElemData);
                        results.Add("#define " + UffDataTypeSizes.Prefix + item.ToString().ToUpper() + UffDataTypeSizes.Postfix + count + UffDataTypeSizes.comma + params_size + UffDataTypeSizes.LF);
                        break;
                    case eElementType.VirtualReal:
                    case eElementType.VirtualReal16:
                    case eElementType.VirtualRealC:
                    case eElementType.GenInt:
                    case eElementType.GenIntC:
                    case eElementType.PackedBool:
                    case eElementType.ValuePtr:
                    case eElementType.BitPtr:
                    case eElementType.Raw32:
                    case eElementType.Raw16:
                    case eElementType.FloatingPoint:
                    case eElementType.FloatingPointC:
                    case eElementType.Par16Bit:
                    case eElementType.Par16BitC:
                    case eElementType.StringId:
                    case eElementType.StringPtr:
                        // For example, 3 internal and 2 external parameters of one type give
                        // entries (ElemData 1, Elems 3) and (ElemData 0, Elems 2): count 5,
                        // totalcount 3.
                        int totalcount = tempList.Sum(e => e.Elems * e.ElemData);
                        results.Add("#define " + UffDataTypeSizes.Prefix + item.GetTypeName().ToUpper() + UffDataTypeSizes.Postfix + count + UffDataTypeSizes.comma + totalcount + UffDataTypeSizes.LF);
                        break;
                    case eElementType.Group:
                        // AddGroup stores parCount in ElemData with Elems 1, so grpCount totals
                        // the parameters over all groups. The group macro itself uses the plain
                        // ElemData sum.
                        grpCount += tempList.Sum(e => e.Elems * e.ElemData);
                        results.Add("#define " + UffDataTypeSizes.Prefix + item.GetTypeName().ToUpper() + UffDataTypeSizes.Postfix + count + UffDataTypeSizes.comma + size + UffDataTypeSizes.LF);
                        break;
                    default:
                        results.Add("#define " + UffDataTypeSizes.Prefix + item.GetTypeName().ToUpper() + UffDataTypeSizes.Postfix + count + UffDataTypeSizes.comma + size + UffDataTypeSizes.LF);
                        break;
                }
            }

            // The summary lines are emitted only when their totals are nonzero.
            if (grpCount > 0)
            {
                results.Add(UffDataTypeSizes.GroupSize + grpCount + UffDataTypeSizes.LF);
            }
            if (totalListElementCount > 0)
            {
                results.Add(UffDataTypeSizes.ListSize + totalListElementCount + UffDataTypeSizes.LF);
            }
            return results;
        }


        #endregion Public Methods

        #region Nested Types

        /// <summary>
        /// Represents an element in the prestate 
        /// </summary>
        public class PreDefElem
        {
            public eElementType ElementType;
            public ushort ElemData;         //  count of data type
            public ushort ElemData2;
            public ushort Elems;            //  count of params (within one array)
        }

        public List<PreDefElem> ElementData { get { return Elements; } }

        #endregion Nested types
    }
}
