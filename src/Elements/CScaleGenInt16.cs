using System;
using System.IO;

namespace UffTool.Elements
{
	/// <summary>
	/// Same fields as CScaleGenInt, except the first index shares word 2 with ParAmount instead of
	/// a zero halfword.
	/// </summary>
	public class CScaleGenInt16 : CScaleGenInt
	{
		/// <summary>
		/// Hides the base NInfo; this class's EndProc and NodeInfo use this field.
		/// </summary>
		private string NInfo;

		public CScaleGenInt16()
		{
			SetType(UffSections.eElementType.CScaleGenInt16);
		}

		public CScaleGenInt16(ushort dispTypeUnit, ushort parAmount, ushort[] parIdx)
			: base(UffSections.eElementType.CScaleGenInt16, dispTypeUnit, parAmount, parIdx)
		{
			this.FillData();
		}

		// Set Data
		protected override void FillData()
		{
			int DataIdx = 0;
			// 16 bits are enough to hold the parameter index,
			// However you have to store them 2-by-2 because the 
			// DataTable is an array of 32 bit ints.
			// 2-by-2 means that you store the index of parameter 1 in
			// bits 0-15 and the index of parameter 2 in bits 16-31 etc..
			uint TempValue;
			ushort[] TempTbl;
			int TCnt;
			uint TempValue2;

			TempValue = (uint)this.Type;
			TempValue |= (uint)this.Size << 16;
			Data[DataIdx++] = TempValue;

			TempValue = 0U;
			TempValue |= (uint)this.DispTypeUnit << 16;
			Data[DataIdx++] = TempValue;

			// The first table entry sits beside ParAmount, and the rest pair up as usual.
			TempTbl = this.Make16BitTblUnEven(this.ParIdx);
			TempValue = this.ParAmount;
			TempValue |= (uint)TempTbl[0] << 16;
			Data[DataIdx++] = TempValue;

			TCnt = 1;
			for (int i = 0; i < (TempTbl.Length - 1) / 2; i++)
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
			r.ReadUInt16();
			this.DispTypeUnit = r.ReadUInt16();
			// No halfword is skipped here, because the next value is already the first index.
			this.ParAmount = r.ReadUInt16();

			this.ParIdx = new ushort[this.ParAmount];
			for (int i = 0; i < this.ParAmount; i++)
			{
				this.ParIdx[i] = r.ReadUInt16();
			}

			// Pads when the count is even, because ParAmount and the indexes must fill whole words
			// together. Two indexes give ParAmount, two indexes and a pad, while three indexes
			// fill two words unpadded.
			if (this.ParAmount % 2 == 0)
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
				return "Scale Generation Interval 16 bit: " + this.ParAmount + " parameters";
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
