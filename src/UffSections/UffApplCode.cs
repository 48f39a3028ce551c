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
				return (short)(ProcessorTypeRev & 0x0000ffff);
			}
			set
			{
				ProcessorTypeRev = value;
			}
		}

		public short ProcessorRev
		{
			get
			{
				return (short)(ProcessorTypeRev >> 16);
			}
			set
			{
				ProcessorTypeRev = ProcessorTypeRev | (value << 16);
			}
		}

		private int ProcessorTypeRev
		{
			get;
			set;
		}

		public override void Serialize(BinaryWriter writer)
		{
			RecreateCLientData();
			base.Serialize(writer);
		}

		public override void DeSerialize(BinaryReader reader)
		{
			ProcessorTypeRev = reader.ReadInt32();
			ApplCodeSize = reader.ReadInt32();
			CodeBlockIndex = reader.ReadInt32();

			if (ApplCodeSize % 4 == 0)
			{
				uint count = UFFBase.sectionSize - 6;

				ApplCode = new int[count];
				int counter = 0;

				while (counter < count)
				{
					ApplCode[counter] = reader.ReadInt32();
					counter++;
				}

				RecreateCLientData();
			}
			else
			{
				object[] partsOfMessage = new object[4];
				partsOfMessage[0] = "Expected 'Appl. Code Size' to be divisable by 4, but is: ";
				partsOfMessage[1] = ApplCodeSize;
				partsOfMessage[2] = ". This is not an embedded command of UFF 58B type, so there is something wrong ";
				partsOfMessage[3] = sectionType;
				throw new Exception(string.Concat(partsOfMessage));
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
				return ApplCode.Aggregate(info, (b,i) => b + i + System.Environment.NewLine);
			}
		}

        private string GetInfoText()
        {
            object[] parts = new object[11];

            parts[0] = "Application Code ID: ";
            parts[1] = ProcessorType;
            parts[2] = System.Environment.NewLine;
            parts[3] = "Application Code Revision: ";
            parts[4] = ProcessorRev;
            parts[5] = System.Environment.NewLine;
            parts[6] = "Application Code Size: ";
            parts[7] = ApplCodeSize;
            parts[8] = System.Environment.NewLine;
            parts[9] = "Code block index: ";
            parts[10] = CodeBlockIndex;
            return string.Concat(parts);
        }

        public override UffTreeNode GetNode()
        {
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

        private void RecreateCLientData()
        {
            List<uint> cntr = new List<uint>();
            cntr.Add(BitConverter.ToUInt32(BitConverter.GetBytes(ProcessorTypeRev), 0));
            cntr.Add(BitConverter.ToUInt32(BitConverter.GetBytes(ApplCodeSize), 0));
            cntr.Add(BitConverter.ToUInt32(BitConverter.GetBytes(CodeBlockIndex), 0));
            List<UInt32> IntegerApplCode = new List<UInt32>();
            IntegerApplCode.AddRange(ApplCode.Select(s => (UInt32)(s)));
            cntr.AddRange(IntegerApplCode);
            ClientData = cntr.ToArray();
        }
    }
}
