using System;
using System.IO;

namespace UffTool.Elements
{
  /// <summary>
  /// Scale element holding four 32-bit multiply/divide factors and a list of 16-bit parameter
  /// indices, kept both as fields and as a packed UInt32 Data image.
  /// </summary>
  public class CScaleVirtRealBoth : CScaleGenInt
  {
    String Info = String.Empty;
    UInt32 int2ExtMul32 = 0, int2ExtDiv32 = 0, int2ExtMul16 = 0, int2ExtDiv16 = 0;

    public CScaleVirtRealBoth()
    {
      SetType(UffSections.eElementType.CScaleVirtRealBoth);
    }

    public CScaleVirtRealBoth(UInt16 dispTypeUnit, UInt32 int2ExtMul32, UInt32 int2ExtDiv32, UInt32 int2ExtMul16,
      UInt32 int2ExtDiv16, UInt16 parAmount, UInt16[] parIdx)
      : base(UffSections.eElementType.CScaleVirtRealBoth, dispTypeUnit, parAmount, parIdx)
    {
      this.int2ExtMul32 = int2ExtMul32;
      this.int2ExtDiv32 = int2ExtDiv32;
      this.int2ExtMul16 = int2ExtMul16;
      this.int2ExtDiv16 = int2ExtDiv16;
      // Packs the given values into Data and rebuilds the info text.
      FillData();
    }

    /// <summary>
    /// Word 0 holds Type in the low half and Size in the high half; word 1 holds DispTypeUnit in
    /// the high half; then come the four factors and ParAmount.
    /// </summary>
    protected override void FillData()
    {
      Int32 di = 0;
      UInt32 hval = 0;
      hval = (UInt32)Type;
      hval |= ((UInt32)Size << 16);
      Data[di++] = hval;
      hval = 0;
      hval |= ((UInt32)DispTypeUnit << 16);
      Data[di++] = hval;
      Data[di++] = int2ExtMul32;
      Data[di++] = int2ExtDiv32;
      Data[di++] = int2ExtMul16;
      Data[di++] = int2ExtDiv16;
      hval = ParAmount;
      Data[di++] = hval;
      UInt16[] data = Make16BitTblEven(ParIdx);
      Int32 us = 0;
      // Indices go two per word, first in the low half, so indices 5 and 7 give 0x00070005.
      for (Int32 i0 = 0; i0 < data.Length / 2; i0++)
      {
        hval = data[us++];
        hval |= ((UInt32)data[us++] << 16);
        Data[di++] = hval;
      }
      FillInfo();
    }
    public override void DeSerialize(BinaryReader r)
    {
      // Skips the 16-bit half that precedes DispTypeUnit in the stream.
      r.ReadUInt16();
      DispTypeUnit = r.ReadUInt16();
      int2ExtMul32 = r.ReadUInt32();
      int2ExtDiv32 = r.ReadUInt32();
      int2ExtMul16 = r.ReadUInt32();
      int2ExtDiv16 = r.ReadUInt32();
      ParAmount = r.ReadUInt16();
      // Skips the upper half of the ParAmount word.
      r.ReadUInt16();
      ParIdx = new UInt16[ParAmount];
      for (Int32 k = 0; k < ParAmount; k++)
      { ParIdx[k] = r.ReadUInt16(); }
      // With an odd count the stream carries one padding half-word; Size counts 16-bit units, so
      // ParAmount 3 adds 4 to Size, which is two more Data words.
      if (ParAmount % 2 == 1)
      {
        r.ReadUInt16();
        Size++;
      }
      Size += ParAmount;
      Data = new UInt32[Size / 2];
      // Re-packs from the fields just read, so Data matches the stream layout.
      FillData();
    }
    /// <summary>
    /// Gives one line per factor, then one line per parameter index split into group and index by
    /// ElemHeader.
    /// </summary>
    void FillInfo()
    {
      UInt16[] parIdx;
      UInt16 p;
      Info = "Type: " + DispTypeUnit + Environment.NewLine + "int2ExtMul32: " + Int2ExtMul32 + Environment.NewLine + "int2ExtDiv32" + Int2ExtDiv32 +
          Environment.NewLine + "int2ExtMul16: " + Int2ExtMul16 + Environment.NewLine + "int2ExtDiv16: " + Int2ExtDiv16;
      if (ParAmount > 0)
      {
        Info += Environment.NewLine + "Parameters:";
        parIdx = ParIdx;
        for (int i = 0; i < parIdx.Length; i++)
        {
          p = parIdx[i];
          Info += Environment.NewLine + "group: " + ElemHeader.GetGroup(p) + "; i: " + ElemHeader.GetParIndex(p);
        }
      }
    }
    public override String NodeName
    {
      get { return "Type: scanVirtRealBoth = " + ParAmount; }
    }
    public override String NodeInfo { get { return Info; } }
    public UInt32 Int2ExtMul32
    {
      get { return int2ExtMul32; }
      set { int2ExtMul32 = value; }
    }
    public UInt32 Int2ExtDiv32
    {
      get { return int2ExtDiv32; }
      set { int2ExtDiv32 = value; }
    }
    public UInt32 Int2ExtMul16
    {
      get { return int2ExtMul16; }
      set { int2ExtMul16 = value; }
    }
    public UInt32 Int2ExtDiv16
    {
      get { return int2ExtDiv16; }
      set { int2ExtDiv16 = value; }
    }
  }
}
