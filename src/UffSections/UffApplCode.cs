/*
 * Holds an application code section: a processor type and revision packed into one 32-bit word, a
 * code size, a block index and an array of 32-bit code words. DeSerialize reads the three header
 * words and then the code words, rebuilds ClientData, and only then calls the base reader.
 * Serialize rebuilds ClientData first, so property changes reach it before the base writer runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UffTool.UffSections
{
	public class UffApplCode : UFFBase
	{
		public UffApplCode(short processorType, short processorRev, int applCodeSize, int codeBlockIndex, int[] applCode)
		{
			sectionType = eUFFSectionType.UFFSEC_APPL_CODE;
			ProcessorType = processorType;
			ProcessorRev = processorRev;
			ApplCodeSize = applCodeSize;
			CodeBlockIndex = codeBlockIndex;
			ApplCode = applCode;
		}

		public int CodeBlockIndex
		{
			get;
			set;
		}

		public int ApplCodeSize
		{
			get;
			set;
		}

		public int[] ApplCode
		{
			get;
			set;
		}

		public short ProcessorType
		{
			get
			{
				// The type is the low 16 bits of the packed word. For example, 0x00020005 gives
				// type 5 and revision 2.
				return (short)(ProcessorTypeRev & 0x0000ffff);
			}
			set
			{
				// The cast to ushort stops a negative short from sign-extending into the revision
				// half, so -1 sets only the low half to 0xFFFF.
				ProcessorTypeRev = (ProcessorTypeRev & ~0xffff) | (ushort)value;
			}
		}

		public short ProcessorRev
		{
			get
			{
				// The shift brings the high half down, and the cast keeps it as the revision.
				return (short)(ProcessorTypeRev >> 16);
			}
			set
			{
				ProcessorTypeRev = (ProcessorTypeRev & 0xffff) | (value << 16);
			}
		}

		private int ProcessorTypeRev
		{
			get;
			set;
		}

		public override void Serialize(BinaryWriter writer)
		{
			RecreateClientData();
			base.Serialize(writer);
		}

		public override void DeSerialize(BinaryReader reader)
		{
			ProcessorTypeRev = reader.ReadInt32();
			ApplCodeSize = reader.ReadInt32();
			CodeBlockIndex = reader.ReadInt32();

			// A size that is not a multiple of 4 throws before any code word or base data is read.
			if (ApplCodeSize % 4 == 0)
			{
				// The word count comes from the base class's static sectionSize, not from
				// ApplCodeSize.
				uint count = UFFBase.sectionSize - 6;

				ApplCode = new int[count];
				int counter = 0;

				while (counter < count)
				{
					ApplCode[counter] = reader.ReadInt32();
					counter++;
				}

				RecreateClientData();
			}
			else
			{
				throw new Exception("Expected 'Appl. Code Size' to be divisable by 4, but is: " + ApplCodeSize +
					". This is not an embedded command of UFF 58B type, so there is something wrong " + sectionType);
			}

			base.DeSerialize(reader);
		}

		public override String NodeName
		{
			get
			{
				return sectionType.ToString();
			}
		}

		public override String NodeInfo
		{
			get
			{
				string info = GetInfoText() + System.Environment.NewLine + "Application Code" + System.Environment.NewLine;
				// Appends each code word, followed by a newline, after the header text.
				return ApplCode.Aggregate(info, (b,i) => b + i + System.Environment.NewLine);
			}
		}

        private string GetInfoText()
        {
            return "Application Code ID: " + ProcessorType + System.Environment.NewLine +
                "Application Code Revision: " + ProcessorRev + System.Environment.NewLine +
                "Application Code Size: " + ApplCodeSize + System.Environment.NewLine +
                "Code block index: " + CodeBlockIndex;
        }

        public override UffTreeNode GetNode()
        {
            // The root gets two children: the header text, and a same-named node whose one child
            // lists every code word.
            UffTreeNode current = new UffTreeNode(NodeName, "");
            
            current.AddChildNode(new UffTreeNode("", GetInfoText()));

            UffTreeNode next = new UffTreeNode(NodeName, "");
            current.AddChildNode(next);

            string allApplCode = "";

            foreach (int code in ApplCode)
            {
                allApplCode += code + Environment.NewLine;
            }

            next.AddChildNode(new UffTreeNode(allApplCode, ""));

            return current;
        }

		public int[] GetApplCode()
		{
			return ApplCode;
		}

        private void RecreateClientData()
        {
            List<uint> data = new List<uint>();
            // The byte round trip keeps each int's bit pattern, so -1 becomes 0xFFFFFFFF. The
            // words go in the same order that DeSerialize reads them.
            data.Add(BitConverter.ToUInt32(BitConverter.GetBytes(ProcessorTypeRev), 0));
            data.Add(BitConverter.ToUInt32(BitConverter.GetBytes(ApplCodeSize), 0));
            data.Add(BitConverter.ToUInt32(BitConverter.GetBytes(CodeBlockIndex), 0));
            data.AddRange(ApplCode.Select(s => (UInt32)s));
            ClientData = data.ToArray();
        }
    }
}
