/*
 * Handles a scale element holding a 32-bit multiplier and divisor plus a list of 16-bit parameter
 * indexes. The values come from the full constructor or from DeSerialize. FillData then packs them
 * into the Data word array and rebuilds the info text shown through NodeInfo.
 */
using System.IO;
using System;

namespace UffTool.Elements
{
  public class CScaleVirtReal32 : CScaleGenInt
  {
    /// <summary>
    /// Stays null until FillData has run, which the parameterless constructor never triggers.
    /// </summary>
    private string info;
    private uint int2ExtMul32 = 0U;
    private uint ext2IntDiv32 = 0U;

    public CScaleVirtReal32()
    {
      SetType(UffTool.UffSections.eElementType.CScaleVirtReal32);
    }

    public CScaleVirtReal32(ushort dispTypeUnit, uint int2ExtMul32, uint ext2IntDiv32, ushort parAmount, ushort[] parIdx)
      : base(UffTool.UffSections.eElementType.CScaleVirtReal32, dispTypeUnit, parAmount, parIdx)
    {
      this.int2ExtMul32 = int2ExtMul32;
      this.ext2IntDiv32 = ext2IntDiv32;
      FillData();
    }

    public uint Int2ExtMul32
    {
      get => this.int2ExtMul32;
      set => this.int2ExtMul32 = value;
    }

    public uint Ext2IntDiv32
    {
      get => this.ext2IntDiv32;
      set => this.ext2IntDiv32 = value;
    }

    protected override void FillData()
    {
      int dataIndex = 0;
      // Word 0 holds Type in the low half and Size in the high half. Word 1 keeps its low half
      // zero and holds DispTypeUnit in the high half.
      uint word = (uint) Type;
      word |= (uint) Size << 16;
      Data[dataIndex++] = word;
      word = 0U;
      word |= (uint) DispTypeUnit << 16;
      Data[dataIndex++] = word;
      Data[dataIndex++] = Int2ExtMul32;
      Data[dataIndex++] = Ext2IntDiv32;
      word = ParAmount;
      Data[dataIndex++] = word;
      ushort[] table = Make16BitTblEven(ParIdx);
      int tableIndex = 0;
      // Indexes go two per word, the first of each pair in the low half.
      for (int pair = 0; pair < table.Length / 2; pair++)
      {
        uint item = table[tableIndex++];
        item |= (uint) table[tableIndex++] << 16;
        Data[dataIndex++] = item;
      }
      BuildInfo();
    }

    public override void DeSerialize(BinaryReader r)
    {
      // Reads the zero low half of word 1, since BinaryReader is little-endian.
      r.ReadUInt16();
      DispTypeUnit = r.ReadUInt16();
      Int2ExtMul32 = r.ReadUInt32();
      Ext2IntDiv32 = r.ReadUInt32();
      ParAmount = r.ReadUInt16();
      r.ReadUInt16();
      ParIdx = new ushort[ParAmount];
      for (int index = 0; index < ParAmount; index++)
        ParIdx[index] = r.ReadUInt16();
      // An odd count leaves a pad half-word. For example, three indexes take four half-words, so
      // Size grows by 4 and Data by 2 words.
      if (ParAmount % 2 == 1)
      {
        r.ReadUInt16();
        Size++;
      }
      Size += ParAmount;
      Data = new uint[Size / 2];
      FillData();
    }

    private void BuildInfo()
    {
      this.info = "Ext<->Int (Int2Ext * Ext / Ext2Int) " + this.DispTypeUnit + Environment.NewLine + "Int2Ext Mul32 = " + this.Int2ExtMul32 + Environment.NewLine + "Ext2Int Div32 = " + this.Ext2IntDiv32;
      // With no parameters, the text ends after the divisor line.
      if (ParAmount <= 0U)
        return;
      this.info = this.info + Environment.NewLine + "Parameters:";
      ushort[] parIdx = ParIdx;
      for (int index = 0; index < parIdx.Length; index++)
      {
        ushort item = parIdx[index];
        this.info = this.info + Environment.NewLine + "Idx: " + ElemHeader.GetGroup(item) + ":" + ElemHeader.GetParIndex(item);
      }
    }

    public override string NodeName => "ScaleGenericInt " + this.ParAmount + "x Uint16 BigEndian>>SmallEndian";

    public override string NodeInfo => this.info;
  }
}
