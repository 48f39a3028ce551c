/*
 * Builds and parses a variable-length record that holds a display type unit and a list of 16-bit
 * parameter indexes. DeSerialize reads the fields, grows Size by the index count plus any padding,
 * allocates Data as Size/2 words and calls FillData. FillData packs a type/size word, the unit,
 * the count and then the indexes two per word. EndProc then rebuilds the text that NodeInfo
 * returns.
 */
using System;
using System.IO;

namespace UffTool.Elements
{
	public class CScaleGenInt : ElemHeader
	{
		// The Size field is incremented in DeSerialize to reflect the correct
		// record length
		private string NInfo;

		private ushort DisplayTypeUnit;

		private ushort NrOfParams;

		private ushort[] ParamIdx;

		public CScaleGenInt()
		{
			SetType(UffSections.eElementType.CScaleGenInt);
		}

		public CScaleGenInt(ushort dispTypeUnit, ushort parAmount, ushort[] parIdx)
			: this(UffSections.eElementType.CScaleGenInt, dispTypeUnit, parAmount, parIdx)
		{
			this.FillData();
		}

		// Sets the fields common to the integer scales and allocates the data
		protected CScaleGenInt(UffSections.eElementType type, ushort dispTypeUnit, ushort parAmount, ushort[] parIdx)
		{
			SetType(type);
			this.DispTypeUnit = dispTypeUnit;
			this.ParAmount = parAmount;
			this.ParIdx = parIdx;
			// Data has to exist before the public constructor calls FillData.
			AllocData(parAmount);
		}

		public ushort DispTypeUnit
		{
			get
			{
				return this.DisplayTypeUnit;
			}

			set
			{
				this.DisplayTypeUnit = value;
			}
		}

		public ushort ParAmount
		{
			get
			{
				return this.NrOfParams;
			}

			set
			{
				this.NrOfParams = value;
			}
		}

		public ushort[] ParIdx
		{
			get
			{
				return this.ParamIdx;
			}

			set
			{
				this.ParamIdx = value;
			}
		}

		// Set Data
		protected virtual void FillData()
		{
			int DataIdx = 0;
			uint TempValue;
			ushort[] TempTbl;
			int TCnt;
			uint TempValue2;

			TempValue = (uint)this.Type;
			// Type goes in the low 16 bits and Size in the high 16 bits.
			TempValue |= (uint)this.Size << 16;
			Data[DataIdx++] = TempValue;

			TempValue = 0U;
			TempValue |= (uint)this.DispTypeUnit << 16;
			Data[DataIdx++] = TempValue;

			TempValue = this.ParAmount;
			Data[DataIdx++] = TempValue;

			TempTbl = this.Make16BitTblEven(this.ParIdx);
			TCnt = 0;
			// Each word takes two entries, the first in the low half, so indexes {5, 7} give
			// 0x00070005. With an odd table length, the last entry is skipped.
			for (int i = 0; i < TempTbl.Length / 2; i++)
			{
				TempValue2 = TempTbl[TCnt++];
				TempValue2 |= (uint)TempTbl[TCnt++] << 16;
				Data[DataIdx++] = TempValue2;
			}

			this.EndProc();
		}

		// VARIABLE LENGTH
		public override void DeSerialize(BinaryReader r)
		{
			// This half is discarded, and FillData writes zero in its place.
			r.ReadUInt16();
			this.DispTypeUnit = r.ReadUInt16();
			this.ParAmount = r.ReadUInt16();
			// This is the high half of the count word, which FillData also writes as zero.
			r.ReadUInt16();

			this.ParIdx = new ushort[this.ParAmount];
			for (int i = 0; i < this.ParAmount; i++)
			{
				this.ParIdx[i] = r.ReadUInt16();
			}

			// An odd count ends in a padding half-word. For example, 3 indexes add 1 + 3 to Size,
			// which is two more words.
			if (this.ParAmount % 2 == 1)
			{
				r.ReadUInt16();
				this.Size += 1;
			}

			this.Size += this.ParAmount;
			this.Data = new uint[this.Size / 2];
			this.FillData();
		}

		private void EndProc()
		{
			ushort Parameter;
			ushort[] ParTbl;

			this.NInfo = "Display type unit: " + this.DispTypeUnit;
			// With no parameters, the text stops after the unit line.
			if (this.ParAmount <= 0)
			{
				return;
			}

			this.NInfo = this.NInfo + Environment.NewLine + "Relevant parameters:";
			ParTbl = this.ParIdx;
			for (int ParCnt = 0; ParCnt < ParTbl.Length; ParCnt++)
			{
				Parameter = ParTbl[ParCnt];
				this.NInfo = this.NInfo + Environment.NewLine + "\t[Group " + GetGroup(Parameter) + ", Index " + GetParIndex(Parameter) + "]";
			}
		}

		// Virtual node name.
		public override string NodeName
		{
			get
			{
				return "Scale Generation Interval: " + this.ParAmount + " parameters";
			}
		}

		// Virtual node info.
		public override string NodeInfo
		{
			get
			{
				return this.NInfo;
			}
		}
	}
}
