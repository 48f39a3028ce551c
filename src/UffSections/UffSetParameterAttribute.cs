/*
 * Holds a set-parameter attribute section (attribute type, group, source byte and a list of
 * 1-based ids) and packs it into ClientData as one header word followed by a bitmap of 32-bit
 * words. Ids arrive through AddParameter or AddGroup, or through DeSerialize, which reads the
 * header bytes and bitmap and rebuilds the list. SetBaseData must run before base serialization.
 * Serialize passes false so the word count is recomputed from the highest added id, while
 * DeSerialize passes true to keep the count it read. NodeName, NodeInfo and GetNode render the
 * same fields as text for a tree view.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace UffTool.UffSections
{
    public class UffSetParameterAttribute : UFFBase
    {
        /// <summary>
        /// Highest id added through AddParameter or AddGroup; DeSerialize never updates it, which
        /// is why that path keeps the word count read from the stream.
        /// </summary>
        private uint maxParameterId;

        public SetParAttributeType Attribute { get; set; }

        public byte Group { get; set; }

        internal byte NumberOf32BitElements { get; set; }

        public byte UffSource { get; set; }

        public List<ushort> ListOfParameters { get; private set; }

        public UffSetParameterAttribute(SetParAttributeType attribute, byte group, byte uffSource)
        {
            sectionType = eUFFSectionType.UFFSEC_PARAMETER_ATTRIBUTE;
            Attribute = attribute;
            Group = group;
            UffSource = uffSource;
            ListOfParameters = new List<ushort>();
        }

        public bool AddParameter(ushort paramId)
        {
            // Attribute values 0 to 7 reject parameters while AddGroup accepts only those values,
            // so each attribute value admits exactly one kind of id.
            if ((byte)Attribute <= 7)
            {
                return false;
            }

            ListOfParameters.Add(paramId);
            if (paramId > maxParameterId)
            {
                maxParameterId = paramId;
            }
            return true;
        }

        public bool AddGroup(UInt16 groupId)
        {
            if ((byte)Attribute >= 8)
            {
                return false;
            }

            ListOfParameters.Add(groupId);
            if (groupId > maxParameterId)
            {
                maxParameterId = groupId;
            }
            return true;
        }

        private int[] BitArrayToInt(bool deSerialized)
        {
            if (!deSerialized)
            {
                // Ceiling of max/32, for example max 33 gives 1 plus 1 = 2 words (64 bits), while
                // max 32 gives exactly 1 word.
                NumberOf32BitElements = (byte)(maxParameterId / 32);
                if ((maxParameterId % 32) != 0)
                {
                    NumberOf32BitElements += 1;
                }
            }

            BitArray bits = new BitArray(32 * NumberOf32BitElements);
            foreach (var item in ListOfParameters)
            {
                // Ids are 1-based, so id 1 sets bit 0 and id 32 sets bit 31; an id of 0 maps to
                // index -1, which BitArray.Set rejects with an exception.
                bits.Set(item - 1, true);
            }

            return ToInt32Array(bits);
        }

        internal int[] ToInt32Array(BitArray bits)
        {
            int[] array = new int[NumberOf32BitElements];
            // CopyTo puts bit 0 into the least significant bit of the first int, so word k holds
            // ids 32k+1 to 32k+32.
            bits.CopyTo(array, 0);
            return array;
        }

        public void SetBaseData(bool deSerialized)
        {
            int[] ints = BitArrayToInt(deSerialized);
            int clientDataCount = 1 + NumberOf32BitElements;
            ClientData = new uint[clientDataCount];

            // Header layout is attribute in bits 0-7, group in 8-15, word count in 16-23 and
            // source in 24-31; attribute 9, group 2, 3 words and source 1 give 0x01030209.
            uint header = (byte)Attribute;
            header |= ((uint)UffSource << 24);
            header |= ((uint)NumberOf32BitElements << 16);
            header |= ((uint)Group << 8);
            ClientData[0] = header;
            byte[] bytes;
            for (int i = 0; i < NumberOf32BitElements; i++)
            {
                // The byte round trip reinterprets the signed int as uint without changing any
                // bits.
                bytes = BitConverter.GetBytes(ints[i]);
                ClientData[i + 1] = BitConverter.ToUInt32(bytes, 0);
            }
        }

        public override void DeSerialize(BinaryReader reader)
        {
            // BinaryReader reads little-endian, so these four bytes in this order match the header
            // word layout built in SetBaseData.
            Attribute = (SetParAttributeType)reader.ReadByte();
            Group = reader.ReadByte();
            NumberOf32BitElements = reader.ReadByte();
            UffSource = reader.ReadByte();
            int[] ints = new int[NumberOf32BitElements];
            for (int count = 0; count < NumberOf32BitElements; count++)
            {
                ints[count] = reader.ReadInt32();
            }
            BitArray bits = new BitArray(ints);

            // Bit i maps back to id i+1 in ascending order, so the rebuilt list is sorted and has
            // no duplicates.
            for (ushort itemCount = 1; itemCount <= 32*NumberOf32BitElements; itemCount++)
            {
                if(bits.Get(itemCount - 1)) 
                ListOfParameters.Add(itemCount);
            }
            // ClientData is rebuilt from the decoded values here, before base.DeSerialize
            // continues reading.
            SetBaseData(true);

            base.DeSerialize(reader);
        }

        public override string NodeName => sectionType + " " + NumberOf32BitElements;

        public override string NodeInfo => AttributeInfoString() + Environment.NewLine +
            "Set Attribute Field Parameter List: " + ListOfParametersString();

        public override UffTreeNode GetNode()
        {
            UffTreeNode Node = new UffTreeNode(NodeName, "");
            UffTreeNode childNode;

            childNode = new UffTreeNode(AttributeInfoString(), "");
            Node.AddChildNode(childNode);

            childNode = new UffTreeNode("Set Attribute Field Parameter List", "");
            childNode.AddChildNode(new UffTreeNode(ListOfParametersString(), ""));
            Node.AddChildNode(childNode);

            return Node;
        }

        private string AttributeInfoString()
        {
            return "Attribute Type: " + Attribute + Environment.NewLine +
                "Set Group Number: " + Group + Environment.NewLine +
                "UFF Source: " + UffSource;
        }

        private string ListOfParametersString()
        {
            string parList;
            int lastIndex;

            if (ListOfParameters.Count == 0)
            {
                return "";
            }

            parList = "";
            lastIndex = 0;
            foreach (var item in ListOfParameters)
            {
                parList += item + ", ";
                // A line break is inserted once the text since the last break exceeds 21
                // characters, wrapping the list for display.
                if (parList.Length - lastIndex > 21)
                {
                    lastIndex = parList.Length;
                    parList += Environment.NewLine;
                }
            }
            // Cuts from the last comma onward, so "3, 5, " becomes "3, 5" and any trailing newline
            // goes too.
            return parList.Remove(parList.LastIndexOf(','));
        }

        public override void Serialize(BinaryWriter writer)
        {
            // Passing false recomputes the word count from the highest added id before the base
            // class writes ClientData.
            SetBaseData(false);
            base.Serialize(writer);
        }
    }
}
