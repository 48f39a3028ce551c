/*
 * Counterpart of UffEndCrypt that marks the start of an encrypted region. Reading or writing it
 * sets the shared static EncryptionOn flag, which UffEndCrypt clears.
 */
using System.Collections.Generic;
using System.IO;
using UffTool.UffSections;

namespace UffTool.Sections
{
	public class UffStartCrypt : UFFBase
	{
		private List<uint> buffer = null;

		public UffStartCrypt()
		{
			this.sectionType = eUFFSectionType.UFFSEC_START_CRYPT;
		}

		/// <summary>
		/// Copies the words read by DeSerialize into a new ClientData array. buffer is null until
		/// DeSerialize runs, so this must come after it.
		/// </summary>
		public void SetBaseData()
		{
			this.ClientData = new uint[this.buffer.Count];
			for (int i = 0; i < this.buffer.Count; i++)
			{
				this.ClientData[i] = this.buffer[i];
			}
		}

		public override string NodeName
		{
			get
			{
				return this.sectionType.ToString();
			}
		}

		public override string NodeInfo
		{
			get
			{
				return "";
			}
		}

		public override void DeSerialize(BinaryReader reader)
		{
			UFFBase.EncryptionOn = true;
			this.buffer = new List<uint>();
			this.SectionSize = UFFBase.sectionSize;
			// The payload length is the static sectionSize less 3 words.
			for (int i = 0; i < UFFBase.sectionSize - 3u; i++)
			{
				this.buffer.Add(reader.ReadUInt32());
			}
			this.SetBaseData();
			base.DeSerialize(null);
		}

		public override void Serialize(BinaryWriter writer)
		{
			UFFBase.EncryptionOn = true;
			this.SetBaseData();
			base.Serialize(writer);
		}
	}
}
