/*
 * Holds one section with two client-data words: a packed word and a selector value. Group,
 * ParameterIndex and ComparisonFunc each read and write their own bit field of ParameterAndGroup,
 * so they can be set in any order. Serialize copies both words into ClientData before the base
 * class writes.
 */
using System;
using System.IO;

namespace UffTool.UffSections
{
    public class UffIfBreakExecution : UFFBase
    {
		private int clientDataCount;
		/// <summary>
		/// Bits 0–7 hold ParameterIndex, bits 8–15 Group and bits 16–31 ComparisonFunc. For
		/// example, group 2, index 5 and function value 1 give 0x00010205.
		/// </summary>
		private UInt32 ParameterAndGroup;
		private UInt32 _selectorValue;

        public UffIfBreakExecution(byte group, byte parameterIndex, CompFunc comparisonFunc, UInt32 selectorValue)
        {
            sectionType = eUFFSectionType.UFFSEC_IF_BREAK_EXECUTION;
            clientDataCount = 2;
            Group = group;
            ParameterIndex = parameterIndex;
            ComparisonFunc = comparisonFunc;
            SelectorValue = selectorValue;
        }

        public UInt32 SelectorValue
        {
            get { return _selectorValue; }
            set { _selectorValue = value; }
        }

        public byte ParameterIndex
        {
            get
            {
                return (byte)ParameterAndGroup;
            }
            set
            {
                // Only the low byte is cleared, so Group and ComparisonFunc keep their values.
                ParameterAndGroup &= 0xFFFFFF00;
                ParameterAndGroup |= value;
            }
        }


        public byte Group
        {
            get
            {
                return (byte)(ParameterAndGroup >> 8);
            }
            set
            {
                ParameterAndGroup &= 0xFFFF00FF;
                ParameterAndGroup |= ((UInt32)value << 8);
            }
        }


        public CompFunc ComparisonFunc
        {
            get { return (CompFunc)(ParameterAndGroup >> 16); }
            // Keeps the low 16 bits (index and group) and replaces the upper half with the
            // function value.
            set { ParameterAndGroup = (ParameterAndGroup & 0xFFFF) | ((UInt32)value << 16); }
        }

        


        public override void Serialize(BinaryWriter writer)
        {
            // ClientData is rebuilt on each call, so it always reflects the current property
            // values.
            CreateClientData();
            base.Serialize(writer);
        }
        private void CreateClientData()
        {
            ClientData = new uint[clientDataCount];
            ClientData[0] = ParameterAndGroup;
            ClientData[1] = SelectorValue;
        }

        public override void DeSerialize(BinaryReader reader)
        {
            // Reads the two words in the order that CreateClientData places them: the packed word
            // first, then the selector.
            ParameterAndGroup = reader.ReadUInt32();
            SelectorValue = reader.ReadUInt32();
        }

        public override string NodeName
        {
            get
            {
                return sectionType.ToString();
            }
        }

        public override string NodeInfo
        {
            get
            {
                // Enum values print by name where CompFunc defines one, otherwise as their number.
                return "comp_func: " + ComparisonFunc + "\tParameter Index: " + ParameterIndex + "\tGroup: " + Group +
                    "\tSelector Value: " + SelectorValue + "\r\n";
            }
        }

        public override UffTreeNode GetNode()
        {
            return new UffTreeNode(NodeName, NodeInfo);
        }
    }
}
