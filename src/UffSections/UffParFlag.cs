using System;
using System.IO;
using System.Collections.Generic;
using System.Collections;
using System.Linq;

namespace UffTool.UffSections
{
    public class UffParFlag : UFFBase
    {

        public enum flagSectType { group_attr, par_attr };

        /// <summary>
        /// Creates an empty flag section; attributes above 63 flag parameters, the others groups.
        /// </summary>
        /// <param name="attribute">The attribute.</param>
        /// <param name="group">The group of the parameters of a parameter flag section.</param>
        public UffParFlag(FlagAttribute attribute, byte group = 0)
        {
            sectionType = eUFFSectionType.UFFSEC_PAR_FLAG;
            Attribute = attribute;
            GroupIds = new List<byte>();
            ParamIds = new List<byte>();
            // Attribute values above 63 make a parameter section with exactly one group, the given
            // one. Lower values make a group section that starts with no groups, so at least one
            // must be added before serializing.
            FlagSectType = (byte)attribute > 63 ? flagSectType.par_attr : flagSectType.group_attr;
            if (FlagSectType == flagSectType.par_attr)
                GroupIds.Add(group);
        }

        #region Properties
        /// <summary>
        /// Gets or sets the attribute.
        /// </summary>
        /// <value>
        /// The attribute.
        /// </value>
        public FlagAttribute Attribute
        {
            get;
            private set;
        }
        /// <summary>
        /// Gets or sets the group ids.
        /// </summary>
        /// <value>
        /// The group ids.
        /// </value>
        public List<byte> GroupIds
        {
            get;
            private set;
        }
        /// <summary>
        /// Gets or sets the parameter ids.
        /// </summary>
        /// <value>
        /// The parameter ids.
        /// </value>
        public List<byte> ParamIds
        {
            get;
            private set;
        }
        /// <summary>
        /// Gets or sets the type of the flag section.
        /// </summary>
        /// <value>
        /// The type of the flag section.
        /// </value>
        public flagSectType FlagSectType
        {
            get;
            private set;
        }

        #endregion

        #region Methods
        /// <summary>
        /// Adds the group.
        /// </summary>
        /// <param name="bitToSet">The bit to set.</param>
        /// <returns></returns>
        public eUffSecRetVal AddGroup(byte bitToSet)
        {
            if (FlagSectType != flagSectType.group_attr)
                return eUffSecRetVal.incorrect_flag_section_type;

            GroupIds.Add(bitToSet);
            return eUffSecRetVal.Ok;
        }
        /// <summary>
        /// Adds the parameter.
        /// </summary>
        /// <param name="bitToSet">The bit to set.</param>
        /// <returns></returns>
        public eUffSecRetVal AddParam(byte bitToSet)
        {
            if (FlagSectType != flagSectType.par_attr)
                return eUffSecRetVal.incorrect_flag_section_type;

            ParamIds.Add(bitToSet);
            return eUffSecRetVal.Ok;
        }
        /// <summary>
        /// Adds the parameters.
        /// </summary>
        /// <param name="bitsToSet">The bits to set.</param>
        /// <returns></returns>
        public eUffSecRetVal AddParams(IEnumerable<byte> bitsToSet)
        {
            if (FlagSectType != flagSectType.par_attr)
                return eUffSecRetVal.incorrect_flag_section_type;

            ParamIds.AddRange(bitsToSet);
            return eUffSecRetVal.Ok;
        }
        /// <summary>
        /// Sets the base data.
        /// </summary>
        public void SetBaseData()
        {
            int numItems; // how many items are there. that is how many uint's we need to allocate.
            int itemInd = 0;
            uint[] pClientDataTmp;

            numItems = GetPartPartnerCount();

            // the first item holds the attribute, the first group id and the number of items
            ClientData = new uint[1 + numItems];
            // Word 0 holds the attribute in bits 0-7, the lowest group id in bits 8-15 and the
            // number of bitmap words from bit 16 up. GroupIds.Min throws on an empty list.
            ClientData[0] = (byte)Attribute;
            ClientData[0] |= (uint)(GroupIds.Min() << 8);
            ClientData[0] |= (uint)(numItems << 16);

            // allocate a BitArray to all our group or param ids
            BitArray tmpBitArr = new BitArray(numItems * 32);
            // Group sections store group g at bit g minus the lowest group. Parameter sections
            // store parameter p at bit p - 1, so parameter ids start at 1 and an id of 0 makes
            // BitArray.Set throw. For example, groups {3, 5, 40} set bits 0, 2 and 37 across two
            // words.
            if (FlagSectType == flagSectType.group_attr)
            {
                // first find which group id is the lowest
                int minNum = GroupIds.Min();

                // set the bits to reflect the group ids
                foreach (byte group in GroupIds)
                    tmpBitArr.Set(group - minNum, true);
            }
            else
            {
                // set the bits to reflect the param ids
                foreach (byte param in ParamIds)
                    tmpBitArr.Set(param - 1, true);
            }

            int[] words = new int[numItems];
            // CopyTo packs bits 0-31 into words[0] with bit 0 as the least significant bit, and
            // likewise for each further word.
            tmpBitArr.CopyTo(words, 0);

            pClientDataTmp = new uint[numItems];
            foreach (int word in words)
                pClientDataTmp[itemInd++] = BitConverter.ToUInt32(BitConverter.GetBytes(word), 0);

            int nextIndToCopy = 1;  // 0 is reserved for the first attribute

            foreach (uint val in pClientDataTmp)
                ClientData[nextIndToCopy++] = val;

        }
        /// <summary>
        /// Gets the part partner count.
        /// </summary>
        /// <returns></returns>
        byte GetPartPartnerCount()
        {
            byte partnerCount = 1;

            try
            {
                // Group sections need enough words to span the lowest to the highest id: ceil((max
                // - min + 1) / 32), or 1 when the span is under 32. For example, min 3 and max 40
                // cover 38 ids, so 2 words.
                if (FlagSectType == flagSectType.group_attr)
                {
                    uint maxIdx = GroupIds.Max();
                    uint minIdx = GroupIds.Min();

                    if (GroupIds.Count == 1)
                        return 1;

                    if (maxIdx - minIdx >= 32)
                    {
                        partnerCount = (byte)((maxIdx - minIdx + 1) / 32);
                        if ((maxIdx - minIdx + 1) % 32 != 0)
                            partnerCount++;
                    }
                }
                else
                {
                    // Parameter bitmaps always start at parameter 1, so the word count is ceil(max
                    // / 32). A highest id of 32 needs 1 word and 33 needs 2.
                    uint maxIdx = ParamIds.Max();
                    uint minIdx = ParamIds.Min();

                    if (ParamIds.Count == 1 && maxIdx <= 32 && minIdx <= 32)
                        return 1;

                    partnerCount = (byte)(maxIdx / 32);
                    if (maxIdx % 32 != 0)
                        partnerCount++;
                }
            }
            catch (Exception ex)
            {
                // An empty id list makes Max or Min throw, and that failure is rethrown with
                // Undefined_Error and the original message.
                throw new Exception(eUffSecRetVal.Undefined_Error.ToString() +
                Environment.NewLine + ex.Message);
            }

            return partnerCount;
        }

        /// <summary>
        /// Serializes the specified writer.
        /// Writes all the object instance fields into the binary writer.
        /// </summary>
        /// <param name="writer">The writer.</param>
        public override void Serialize(BinaryWriter writer)
        {
            SetBaseData();

            base.Serialize(writer);
        }
        /// <summary>
        /// De serializes the specified reader.
        /// Reads binary data and initializes the object fields.
        /// </summary>
        /// <param name="reader">The reader.</param>
        public override void DeSerialize(BinaryReader reader)
        {
            byte attr;
            byte firstGroup;
            byte numItems;

            // Word 0 is read back byte by byte in little-endian order: attribute, lowest group,
            // word count, then the top byte, which SetBaseData always writes as zero.
            attr = reader.ReadByte();
            Attribute = (FlagAttribute)attr;
            firstGroup = reader.ReadByte();
            numItems = reader.ReadByte();
            reader.ReadByte(); // unused byte

            int[] items = new int[numItems];
            for (int idx = 0; idx < numItems; idx++)
                items[idx] = reader.ReadInt32();

            BitArray bitArr = new BitArray(items);

            byte id;
            // The section type is derived again from the stored attribute, using the same above-63
            // rule as the constructor.
            if (attr > 63)
            {
                if (ParamIds == null)
                    ParamIds = new List<byte>();
                if (GroupIds == null)
                    GroupIds = new List<byte>();

                FlagSectType = flagSectType.par_attr;
                GroupIds.Add(firstGroup);

                // every set bit is a parameter id, starting from 1
                id = 1;
                // Bit i maps back to parameter i + 1, the inverse of SetBaseData.
                foreach (bool b in bitArr)
                {
                    if (b == true)
                        ParamIds.Add(id);

                    id++;
                }
            }
            else
            {
                if (GroupIds == null)
                    GroupIds = new List<byte>();

                FlagSectType = flagSectType.group_attr;

                // every set bit is a group id, starting from the first group
                id = firstGroup;
                // Bit i maps back to group firstGroup + i.
                foreach (bool b in bitArr)
                {
                    if (b == true)
                        GroupIds.Add(id);

                    id++;
                }
            }

            // ClientData is rebuilt from the decoded ids before the base class continues reading.
            SetBaseData();

            base.DeSerialize(reader);
        }




        #region Gui Node

        /// <summary>
        /// Gets the name of the node.
        /// </summary>
        /// <value>
        /// The name of the node.
        /// </value>
        public override string NodeName
        {
            get
            {
                return this.sectionType.ToString();
            }
        }
        /// <summary>
        /// Gets the node information.
        /// </summary>
        /// <value>
        /// The node information.
        /// </value>
        public override string NodeInfo
        {
            get
            {
                return GetAttributesStr() + Environment.NewLine +
                   "Group ids :" + GetFlagIdsStr(GroupIds) +
                   "Parameter ids :" + GetFlagIdsStr(ParamIds);
            }
        }
        /// <summary>
        /// Gets the GUI tree node.
        /// <remarks>Creating a sub-tree of our inner structures.
        /// </remarks>
        /// </summary>
        /// <returns>A node with all our child nodes.</returns>
        public override UffTreeNode GetNode()
        {
            UffTreeNode result = null;
            UffTreeNode tmpNode = null;
            string tempStr;

            // our base node
            result = new UffTreeNode(this.NodeName, string.Empty);

            // Attribute and flag section type node
            tmpNode = new UffTreeNode(GetAttributesStr(), string.Empty);
            result.AddChildNode(tmpNode);

            if (FlagSectType == flagSectType.group_attr)
            {
                // Group id's node
                tmpNode = new UffTreeNode("Group id's :", string.Empty);
                tmpNode.AddChildNode(new UffTreeNode(GetFlagIdsStr(GroupIds), string.Empty));
                result.AddChildNode(tmpNode);
            }
            else
            {
                // Parameter sections always hold their group as the first GroupIds entry, added by
                // the constructor or by DeSerialize.
                tempStr = "Group id : ";
                tempStr += GroupIds[0].ToString();
                tmpNode = new UffTreeNode(tempStr, string.Empty);
                result.AddChildNode(tmpNode);

                // Parameter id's node
                tmpNode = new UffTreeNode("Parameter id's :", string.Empty);
                tmpNode.AddChildNode(new UffTreeNode(GetFlagIdsStr(ParamIds), string.Empty));
                result.AddChildNode(tmpNode);
            }

            return result;
        }

        /// <summary>
        /// Gets the attribute and the flag section type as a string.
        /// </summary>
        /// <returns></returns>
        string GetAttributesStr()
        {
            return "Attribute :" + Attribute + Environment.NewLine +
                "Flag section type :" + FlagSectType;
        }

        /// <summary>
        /// Gets the flag ids string.
        /// </summary>
        /// <value>
        /// The flag ids string.
        /// </value>
        string GetFlagIdsStr(List<byte> flagIds)
        {
            if (flagIds == null)
                return string.Empty;

            return flagIds.Aggregate("", (seed, group) => seed + group + Environment.NewLine);
        }
        #endregion
        #endregion
    }
}
