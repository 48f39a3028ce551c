using System;
using System.Collections.Generic;
using System.IO;

namespace UffTool.Elements
{
  /// <summary>
  /// List of ushort
  /// </summary>
  public class List16 : ElemHeader
  {
    private string m_nodeInfo;
    private ushort m_valuesAmount;
    private ushort m_parametersAmount;
    private ushort[] m_values;
    private ushort[] m_parameterIndices;

    /// <summary>
    /// De-serialization constructor
    /// </summary>
    public List16()
    {
      SetType(UffSections.eElementType.List16);
    }

    /// <summary>
    /// Creates a list of ushort values and parameter indices
    /// </summary>
    public List16(ushort valueAmount, ushort parAmount, ushort[] values, ushort[] parIdx) : this()
    {
      ValueAmount = valueAmount;
      ParameterAmount = parAmount;
      Values = values;
      ParIdx = parIdx;
      // Data must be allocated before SerializeContent fills it. The lengths of values and parIdx,
      // not the two amounts, decide how many words are written, so keep them equal.
      AllocData(valueAmount + parAmount);
      SerializeContent();
    }

    /// <summary>
    /// Amount of values in list
    /// </summary>
    /// <remarks>Valid values 0 .. 65535</remarks>
    public ushort ValueAmount
    {
      set { m_valuesAmount = value; }
      get { return m_valuesAmount; }
    }

    /// <summary>
    /// Amount of parameters in the list
    /// </summary>
    /// <remarks>Valid values 0 .. 65535</remarks>
    public ushort ParameterAmount
    {
      set { m_parametersAmount = value; }
      get { return m_parametersAmount; }
    }

    /// <summary>
    /// List of values
    /// </summary>
    public ushort[] Values
    {
      set { m_values = value; }
      get { return m_values; }
    }

    /// <summary>
    /// List of parameter indices
    /// </summary>
    public ushort[] ParIdx
    {
      set { m_parameterIndices = value; }
      get { return m_parameterIndices; }
    }

    /// <summary>
    /// SErialize current list element
    /// </summary>
    private void SerializeContent()
    {
      Int32 i = 0;

      UInt32 currVal = (UInt32)Type;
      currVal |= ((UInt32)Size) << 16;

      Data[i++] = currVal;

      currVal = ValueAmount;
      // The second word holds the value count in its low half and the parameter count in its high
      // half.
      currVal |= ((UInt32)m_parametersAmount) << 16;

      Data[i++] = currVal;

      // Values and indices share one packed run, so the last value and the first index can sit in
      // the same word.
      foreach (UInt32 val in MergeWords(m_values, m_parameterIndices))
      {
        Data[i++] = val;
      }

      BuildNodeInfo();
    }

    /// <summary>
    /// Build the short info text about the values and parameters of the list
    /// </summary>
    private void BuildNodeInfo()
    {
      // If both amounts are zero, nothing is assigned and m_nodeInfo keeps its previous value,
      // which is null if it was never set.
      bool hasValues = false;

      if (ValueAmount > 0)
      {
        hasValues = true;
        m_nodeInfo = "Values:";

        foreach (ushort val in Values)
        {
          m_nodeInfo = m_nodeInfo + Environment.NewLine + val;
        }
      }

      if (ParameterAmount > 0)
      {
        if (hasValues)
        {
          m_nodeInfo = m_nodeInfo + Environment.NewLine + "Parameters:";
        }
        else
        {
          m_nodeInfo = m_nodeInfo + "Parameters:";
        }

        foreach (ushort idx in ParIdx)
        {
          m_nodeInfo = m_nodeInfo + Environment.NewLine + "Group: " + ElemHeader.GetGroup(idx) + ", Index: " + ElemHeader.GetParIndex(idx);
        }
      }
    }

    /// <summary>
    /// Merge values in two lists into a single list
    /// </summary>
    /// <param name="first">List - 1</param>
    /// <param name="second">List - 2</param>
    /// <returns>Merged list</returns>
    private static IEnumerable<UInt32> MergeWords(ICollection<ushort> first, ICollection<ushort> second)
    {
      Int32 count = first.Count + second.Count;
      Int32 i = 0, k = 0;

      // An odd total is rounded up and the extra high half stays zero. For example, 3 values and 2
      // indices give 6 halves, which is 3 words.
      if (count % 2 == 1)
      {
        ++count;
      }

      ushort[] tmp = new ushort[count];
      UInt32[] ret = new UInt32[count / 2];

      foreach (ushort val in first)
      {
        tmp[i++] = val;
      }

      foreach (ushort val in second)
      {
        tmp[i++] = val;
      }

      for (i = 0; i < count / 2; ++i)
      {
        ret[i] = tmp[k++];
        ret[i] |= ((UInt32)tmp[k++]) << 16;
      }

      return ret;
    }

    /// <summary>
    /// Deserialize list element
    /// </summary>
    /// <param name="r">Binary reader</param>
    public override void DeSerialize(BinaryReader r)
    {
      ValueAmount = r.ReadUInt16();

      ParameterAmount = r.ReadUInt16();

      // Size counts 16-bit units. The ushort cast wraps totals above 65535.
      Size += (ushort)(ValueAmount + ParameterAmount);

      Values = new ushort[ValueAmount];

      ParIdx = new ushort[ParameterAmount];

      for (Int32 i = 0; i < ValueAmount; ++i)
      {
        Values[i] = r.ReadUInt16();
      }

      for (Int32 i = 0; i < ParameterAmount; ++i)
      {
        ParIdx[i] = r.ReadUInt16();
      }

      // An odd total carries one pad half-word in the stream; it is read here and counted in Size.
      if (((ValueAmount + ParameterAmount) % 2) == 1)
      {
        r.ReadUInt16();

        Size += 1;
      }

      // This rounds up, so an odd Size still gets room for its last half-filled word.
      Data = new uint[(Size + 1) / 2];

      SerializeContent();
    }
    
    /// <summary>
    /// Short info about element
    /// </summary>
    public override string NodeInfo
    {
      get
      {
        return m_nodeInfo;
      }
    }

    /// <summary>
    /// Element name using as text for node in tree
    /// </summary>
    public override string NodeName
    {
      get
      {
        return string.Concat("List of WORD: ", ValueAmount, ", Parameters: ", ParameterAmount);
      }
    }
  }
}
