/*
 * Builds and parses a UFF section holding lists to remove. Each list is an operation, a parameter
 * index, a source, a data type, a value-format word and a set of uint values. AddList and
 * DeSerialize both route through AddSpaceList, which packs each list into a flat word list and
 * enforces a fixed word budget. SetBaseData then puts a header word in front of those words in
 * ClientData, and it runs before the base class reads or writes the section, so ClientData always
 * mirrors the lists currently held.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;

namespace UffTool.UffSections
{
    /// <summary>
    /// Parameter List Section
    /// </summary>
    public class UffParListRemove : UFFBase
    {
        private string mNodeInfo="";
        /// <summary>
        /// Count of packed words in mParamList, excluding the header word; AddSpaceList measures
        /// the remaining space against it.
        /// </summary>
        private int mTotalParams;
        /// <summary>
        /// Flat packed words for every list, in insertion order: three header words per list
        /// followed by its values.
        /// </summary>
        private List<uint> mParamList;  
        /// <summary>
        /// Becomes the low 16 bits of ClientData word 0.
        /// </summary>
        private ushort mNumberOfLists;
        private bool mStopIfError;
                
        public List<ListRemoveElement> ListRemoveElements;

        /// <summary>
        /// Creates an empty list removal section
        /// </summary>
        public UffParListRemove(bool stopIfError)
        {
            sectionType = eUFFSectionType.UFFSEC_PAR_LIST_REMOVE;
            mParamList = new List<uint>();
            ListRemoveElements = new List<ListRemoveElement>();
            StopIfError = stopIfError;
        }

        /// <summary>
        /// Value Parser Will Stop on this Section if Error Occured
        /// </summary>
        public bool StopIfError
        {
            get { return mStopIfError; }
            set { mStopIfError = value; }
        }

        /// <summary>
        /// Add a List element to this Section. Returns SectionFull if the list does not fit into the section.
        /// </summary>
        public eUffSecRetVal AddList(eOperation operation, bool checkValueFmt, ushort parIdx, byte source, eDataType dataType, uint valueFmtInfo, List<uint> elements)
        {
            // Checked here because AddSpaceList reads elements.Count before anything else.
            if (elements == null) { throw new ArgumentNullException("elements", "value cannot be null"); }
            
            // Words are packed first, and the element object is recorded only if they fit, so
            // ListRemoveElements and mParamList stay in step; SectionFull leaves both unchanged.
            if (AddSpaceList(false, operation, checkValueFmt, parIdx, source, dataType, valueFmtInfo, elements))
            {
                ListRemoveElement ele = new ListRemoveElement(operation, checkValueFmt, parIdx, source, dataType, valueFmtInfo, elements);
                ListRemoveElements.Add(ele);
                return eUffSecRetVal.Ok;
            }
            return eUffSecRetVal.SectionFull;
        }

        private bool AddSpaceList(bool loading, eOperation operation, bool checkValueFmt, ushort parIdx, byte source, eDataType dataType, uint valueFmtInfo, List<uint> elements)
        {
            ushort elementCount;
            try
            {
                elementCount = (ushort)(elements.Count);
            }
            catch (Exception)
            {
                throw new ArgumentOutOfRangeException("elements", "value count out of range");
            }

            // Each list costs three header words plus one word per value.
            int req = 3 + (elementCount);       
            // The budget is 500 words less 3 reserved. In an empty section 497 remain, so a
            // 10-value list (13 words) fits, leaving 484.
            int total = 500 - 3 - mTotalParams;

            if (total >= req)
            {
                // First word: value count in bits 0-15, operation in bits 16-23, check flag at bit
                // 24.
                uint p = elementCount;
                p |= (uint)operation<<16;
                p |= (uint)((checkValueFmt?1:0)<<24);
                mParamList.Add(p);                                

                // Second word: parIdx in bits 0-15, source in bits 16-23, data type from bit 24.
                p = parIdx;
                p |= (uint)source<<16;
                p |= (uint)dataType<<24;
                mParamList.Add(p);

                mParamList.Add(valueFmtInfo);
                foreach (var pl in elements) {
                    mParamList.Add(pl);
                }
                
                mTotalParams += req;
                // While loading, mNumberOfLists was already read from the stream, so counting
                // again would double it.
                if (!loading)
                {
                    mNumberOfLists += 1;
                }
                return true;
            }
            return false;
        }
        
        /// <summary>
        /// Applies Set Data so user can use ClientData field directly
        /// </summary>  
        public void SetBaseData()
        {
            int i = 0;
            // One extra slot for the header word.
            ClientData = new uint[mTotalParams + 1];
            ClientData[i] = mNumberOfLists;
            // Header word: list count in the low 16 bits, StopIfError at bit 16.
            ClientData[i] |= (uint)((StopIfError ? 1 : 0) << 16);
            i++;

            foreach (uint p in mParamList)
            {
                ClientData[i++] = p;
            }
        }

        /// <summary>
        /// Write this UFF Section
        /// </summary>
        public override void Serialize(BinaryWriter writer)
        {
            // Rebuilt before writing so ClientData reflects any lists added since the last call.
            SetBaseData();
            base.Serialize(writer);
        }
        /// <summary>
        /// Read this UFF Section
        /// </summary>
        public override void DeSerialize(BinaryReader reader)
        {
            // The two 16-bit reads match the two halves of header word 0: the list count, then the
            // flags.
            mNumberOfLists = reader.ReadUInt16();
            Int16 i16 = reader.ReadInt16();
            int temp = Globals.GetBits(i16, 0, 1);
            StopIfError = temp == 1;

            for (int i1 = 0; i1 < mNumberOfLists; i1++)
            {
                ListRemoveElement tempList = new ListRemoveElement();
                ushort elementCount = reader.ReadUInt16();
                tempList.Operation = (eOperation)reader.ReadByte();
                byte tempByte = reader.ReadByte();
                temp = Globals.GetBits(tempByte, 0, 1);
                tempList.CheckValueFmt = temp == 1;
                // This 16-bit field is split into ParamIndex (low byte) and GroupIndex (high
                // byte). The full value n goes to AddSpaceList, so the second packed word keeps
                // both bytes.
                ushort n = reader.ReadUInt16();
                tempList.ParamIndex = (byte)n;
                tempList.GroupIndex = (byte)(n >> 8);
                tempList.Source = reader.ReadByte();
                tempList.DataType = (eDataType)reader.ReadByte();
                tempList.ValueFmtInfo = reader.ReadUInt32();

                for (int i3 = 0; i3 < elementCount; i3++)
                {
                    tempList.Elements.Add(reader.ReadUInt32());
                }

                // Lists are repacked with loading set to true. A stream whose lists exceed the
                // 497-word budget throws instead of being truncated.
                if (!AddSpaceList(true, tempList.Operation, tempList.CheckValueFmt, n, tempList.Source, tempList.DataType, tempList.ValueFmtInfo, tempList.Elements))
                {
                    throw new SerializationException("List does not fit into section " + sectionType);
                }

                ListRemoveElement ele = new ListRemoveElement(tempList.Operation, tempList.CheckValueFmt, n, tempList.Source, tempList.DataType, tempList.ValueFmtInfo, tempList.Elements);
                ListRemoveElements.Add(ele);
            }

            // Rebuilds ClientData from the lists just read before the base class continues with
            // the reader.
            SetBaseData();
            base.DeSerialize(reader);
        }        
        /// <summary>
        /// Gets the UffTreeNodes describing this UFF Section
        /// </summary>    
        public override UffTreeNode GetNode()
        {
            // Builds one child node per list, titled by group and parameter index. Each child
            // holds a summary node, plus a "Parameters" node when the list has values.
            UffTreeNode rootNode = new UffTreeNode(this.NodeName, ""), node = null, listElementsNode = null;
            bool hasElements = false;

            foreach (ListRemoveElement element in ListRemoveElements)
            {
                listElementsNode = new UffTreeNode("List (Group: " + element.GroupIndex + ", Param: " + element.ParamIndex + ")", "");
                node = new UffTreeNode("", ElementToString(element, ref hasElements));
                listElementsNode.AddChildNode(node);
                if (hasElements)
                {
                    node = new UffTreeNode("Parameters: " + element.Elements.Count, "");
                    node.AddChildNode("", Concatenate(element.Elements));
                    listElementsNode.AddChildNode(node);
                }
                rootNode.AddChildNode(listElementsNode);
            }
            return rootNode;
        }
        /// <summary>
        /// Information about Node
        /// </summary>
        public override string NodeInfo
        {
            // Nothing in this class assigns mNodeInfo, so this is the empty string it was
            // initialized with.
            get { return mNodeInfo; }
        }
        /// <summary>
        /// Returned Name of Node
        /// </summary>
        public override string NodeName
        {
            get { return this.sectionType.ToString() + " (Lists: " + mNumberOfLists + ", StopIfError: " + StopIfError + ")"; }
        }

        private static string Concatenate(IEnumerable<uint> items)
        {
            // Every value is followed by a newline, so the result ends with one; an empty sequence
            // gives "".
            return items.Aggregate("", (v, curr) => v + curr + Environment.NewLine);

        }

        /// <summary>
        /// Returns the summary text and reports through hasElements whether the list has any
        /// values, which GetNode uses to skip the Parameters node.
        /// </summary>
        private static string ElementToString(ListRemoveElement element, ref bool hasElements) { 
            string ret = "Operation: " + element.Operation + Environment.NewLine +
                "Check Value Format: " + element.CheckValueFmt + Environment.NewLine +
                "Source: " + element.Source + Environment.NewLine +
                "Data Type: " + element.DataType + Environment.NewLine +
                "Value Format Info: " + element.ValueFmtInfo;
            hasElements = element.Elements.Count > 0;
            return ret;
	     }
    }
}
