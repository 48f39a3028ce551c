/*
 * Packs a parameter-group-create section (group, low and high parameter index, hide flag, source
 * byte) to and from three 32-bit ClientData words. DeSerialize reads 12 bytes field by field, then
 * rebuilds ClientData before handing off to the base reader. Serialize rebuilds ClientData from
 * the current properties before writing. GetNode shows the fields as a two-level tree.
 */
using System;
using System.IO;

namespace UffTool.UffSections
{
    public class UffParGroupCreate : UFFBase
    {
        private byte group;

        private byte loParamIndex;

        private byte hiParamIndex;

        private bool groupHide;

        private byte uffSource;


        public UffParGroupCreate(byte group, byte loParamIndex, byte hiParamIndex, bool groupHide, byte uffSource)
        {
            // Fixed here so that NodeName and the base class always see this section kind.
            sectionType = eUFFSectionType.UFFSEC_PAR_GROUP_CREATE;
            Group = group;
            LoParamIndex = loParamIndex;
            HiParamIndex = hiParamIndex;
            GroupHide = groupHide;
            UffSource = uffSource;
        }

        public byte Group
        {
            get { return group; }
            set { group = value; }
        }

        public byte LoParamIndex
        {
            get { return loParamIndex; }
            set { loParamIndex = value; }
        }

        public byte HiParamIndex
        {
            get { return hiParamIndex; }
            set { hiParamIndex = value; }
        }

        public bool GroupHide
        {
            get { return groupHide; }
            set { groupHide = value; }
        }

        public byte UffSource
        {
            get { return uffSource; }
            set { uffSource = value; }
        }

        public override void Serialize(BinaryWriter writer)
        {
            // Without this step, ClientData could hold values from before the last property change
            // when base.Serialize runs.
            BuildClientData();
            base.Serialize(writer);
        }

        public override void DeSerialize(BinaryReader reader)
        {
            try
            {
                // Word 0, byte 0: discarded on read, because BuildClientData always writes 1
                // there.
                reader.ReadByte();
                UffSource = reader.ReadByte();
                // Word 0, upper 16 bits: ignored on read and written back as zero.
                reader.ReadInt16();
                // Word 1, low 16 bits: only the hide flag is taken from them.
                var clientData = reader.ReadInt16();
                GroupHide = Globals.GetBits(clientData, 0, 1) == 1;
                HiParamIndex = reader.ReadByte();
                Group = reader.ReadByte();
                LoParamIndex = reader.ReadByte();
                // The three bytes after LoParamIndex finish word 2; BuildClientData writes them as
                // zero.
                reader.ReadBytes(3);
                BuildClientData();
                base.DeSerialize(reader);
            }
            catch (Exception e)
            {
                // The exception is reported, not rethrown, so properties read before the failure
                // keep their new values.
                Globals.Error("UffParGroupCreate:" + e.Message);
            }
        }

        public override string NodeName => sectionType.ToString();

        public override string NodeInfo
        {
            get
            {
                return $"Section Type:" + 1 + Environment.NewLine +
                       $"Group:{Group}" + Environment.NewLine + $"LoParamIndex:{LoParamIndex}" + Environment.NewLine +
                       $"HiParamIndex:{HiParamIndex}" + Environment.NewLine + $"GroupHide:{GroupHide}";
            }
        }

        /// <summary>
        /// Word 1 holds GroupHide in bit 0, HiParamIndex in bits 16 to 23 and Group in bits 24 to
        /// 31. For example, UffSource 2 gives word 0 = 0x201.
        /// </summary>
        private void BuildClientData()
        {
            ClientData = new uint[3];
            ClientData[0] = 1u;
            ClientData[0] |= (uint)UffSource << 8;
            if (GroupHide)
            {
                ClientData[1] = 1u;
            }
            else
            {
                ClientData[1] = 0u;
            }

            ClientData[1] |= (uint)HiParamIndex << 16;
            ClientData[1] |= (uint)Group << 24;
            ClientData[2] = LoParamIndex;
        }

        public override UffTreeNode GetNode()
        {
            UffTreeNode currentNode = new UffTreeNode(NodeName, "");
            UffTreeNode childNode = new UffTreeNode("", NodeInfo);
            currentNode.AddChildNode(childNode);
            return currentNode;
        }
    }
}
