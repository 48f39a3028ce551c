/*
 * Holds one parameter list section as up to 497 32-bit entries, kept in an unsigned or a signed
 * queue chosen by the entry type, and converts it to and from a flat word array. Callers fill a
 * queue through the AddData overloads, which put 16-bit values into the upper half of a word.
 * DeSerialize reads the same layout back through ParseData. Both Serialize and DeSerialize rebuild
 * ClientData with BuildClientData before calling the base class. The node and info members render
 * the same state as text, decoding the 16-bit types from the upper half.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;

namespace UffTool.UffSections
{
    public class UffParameterDisclist : UFFBase
    {
        /* Variables */
        #region variables 
        readonly uint[] header = { 1814, 1903 };
        /// <summary>
        /// Count of entries held so far, which every AddData overload checks against the 497 limit.
        /// It starts at zero, and DeSerialize sets it to the count it reads.
        /// </summary>
        int entryCount;
        #endregion



        public UffParameterDisclist(byte paramIndex, byte groupIndex, eEntryType type, byte uffSource)
        {
            sectionType = eUFFSectionType.UFFSEC_PARAMETER_DISCLIST;
            ParamIndex = paramIndex;
            GroupIndex = groupIndex;
            Type = type;
            UffSource = uffSource;
            // Only one queue is created: uint32 and uint16 types get DataUInt32, and every other
            // type gets DataInt32. AddData overloads for the other signedness then throw.
            if (IsUnsigned)
            {
                DataUInt32 = new Queue<uint>();
            }
            else
            {
                DataInt32 = new Queue<int>();
            }
        }

        /* Properties */
        public Queue<uint> DataUInt32 { get; set; }
        public Queue<int> DataInt32 { get; set; }
        /// <summary>
        /// Filled only by ParseData for 16-bit types, each element holding the upper half of a
        /// stored word.
        /// </summary>
        public Queue<short> DataInt16 { get; private set; }
        public Queue<ushort> DataUInt16 { get; private set; }
        public byte ParamIndex { get; set; }
        public byte GroupIndex { get; set; }
        public eEntryType Type { get; set; }
        public byte UffSource { get; set; }
        private bool IsUnsigned => Type == eEntryType.Type_uint32 || Type == eEntryType.Type_uint16;


        /* Serialize/Deserialize */
        #region serialization

        public override void Serialize(BinaryWriter writer)
        {
            // Rebuilding first lets entries added since the last build reach the writer.
            BuildClientData();
            base.Serialize(writer);
        }

        /// <summary>
        /// Reads four index bytes, a 32-bit entry count and then that many 32-bit words, in that
        /// order.
        /// </summary>
        public override void DeSerialize(BinaryReader reader)
        {
            ParamIndex = reader.ReadByte();
            GroupIndex = reader.ReadByte();
            Type = (eEntryType)reader.ReadByte();
            UffSource = reader.ReadByte();

            uint count = reader.ReadUInt32();
            // A count above the 497-entry capacity is rejected before any allocation, and the
            // exception message carries the count.
            if (count > 497)
            {
                throw new InvalidDataException("" + count);
            }
            entryCount = (int)count;
            uint[] values = new uint[count];
            for (int i = 0; i < count; i++)
            {
                values[i] = reader.ReadUInt32();
            }
            // ParseData must run before BuildClientData because it replaces the queue that
            // BuildClientData copies from.
            ParseData(values, Type);
            BuildClientData();
            base.DeSerialize(reader);
        }
        #endregion

        // Nodeinfo
        public override string NodeName
        {
            get
            {
                // The enum name and both indices are joined with no separators; for example, group
                // 2 and param 15 append "215" to the name.
                return string.Concat(sectionType, GroupIndex, ParamIndex);
            }
        }

        // Nodeinfo
        public override string NodeInfo
        {
            get
            {
                return BuildHeaderInfo() + Environment.NewLine + Environment.NewLine + BuildDataInfo();
            }
        }

        public override UffTreeNode GetNode()
        {
            UffTreeNode rootNode;
            UffTreeNode childNode;
            rootNode = new UffTreeNode(NodeName, "");
            childNode = new UffTreeNode(BuildHeaderInfo(), "");
            rootNode.AddChildNode(childNode);
            // The data text hangs under an empty-titled second child rather than directly under
            // the root.
            childNode = new UffTreeNode("", "");
            rootNode.AddChildNode(childNode);
            childNode.AddChildNode(new UffTreeNode(BuildDataInfo(), ""));
            return rootNode;
        }

        private string BuildHeaderInfo()
        {
            return string.Concat(UffSource, Environment.NewLine, Type);
        }

        private string BuildDataInfo()
        {
            string result = "";
            switch (Type)
            {
                case eEntryType.Type_uint32:
                    result = DataUInt32.Aggregate(result, delegate (string text, uint value)
                    {
                        return text + value + Environment.NewLine;
                    });
                    break;
                case eEntryType.Type_int16:
                    // int16 entries live in DataInt32 with the value in the upper half. The
                    // arithmetic shift keeps the sign, so -65536 (0xFFFF0000) shows as -1.
                    result = DataInt32.Aggregate(result, delegate (string text, int value)
                    {
                        return text + (short)(value >> 16) + Environment.NewLine;
                    });
                    break;
                case eEntryType.Type_uint16:
                    // uint16 entries live in DataUInt32, and 0x00050000 shows as 5.
                    result = DataUInt32.Aggregate(result, delegate (string text, uint value)
                    {
                        return text + (ushort)(value >> 16) + Environment.NewLine;
                    });
                    break;
                case eEntryType.Type_int32:
                    result = DataInt32.Aggregate(result, delegate (string text, int value)
                    {
                        return text + value + Environment.NewLine;
                    });
                    break;
                default:
                    // For any other type, only the type name is shown instead of data.
                    return "" + Type;
            }
            return result;
        }


        /// <summary>
        /// Replaces the queue that matches the type. The 16-bit types keep the full words, so
        /// BuildClientData writes them back unchanged, and also fill the 16-bit queue as a decoded
        /// view. An unknown type throws with the type name.
        /// </summary>
        private void ParseData(uint[] values, eEntryType entryType)
        {
            switch (entryType)
            {
                case eEntryType.Type_uint32:
                    DataUInt32 = new Queue<uint>(values);
                    return;
                case eEntryType.Type_int32:
                    DataInt32 = new Queue<int>(ToInt32Array(values));
                    return;
                case eEntryType.Type_uint16:
                    DataUInt32 = new Queue<uint>(values);
                    DataUInt16 = new Queue<ushort>();
                    foreach (uint value in values)
                    {
                        DataUInt16.Enqueue((ushort)(value >> 16));
                    }
                    return;
                case eEntryType.Type_int16:
                    int[] signedValues = ToInt32Array(values);
                    DataInt32 = new Queue<int>(signedValues);
                    DataInt16 = new Queue<short>();
                    foreach (int value in signedValues)
                    {
                        DataInt16.Enqueue((short)(value >> 16));
                    }
                    return;
                default:
                    throw new NotSupportedException("" + entryType);
            }
        }

        /// <summary>
        /// Reinterprets each word's bits as signed through a byte round trip that uses one
        /// endianness both ways. For example, 0xFFFFFFFF becomes -1, and 0x7FFFFFFF stays
        /// 2147483647.
        /// </summary>
        private static int[] ToInt32Array(uint[] values)
        {
            int[] result = new int[values.Length];
            int index = 0;
            foreach (uint value in values)
            {
                byte[] bytes = BitConverter.GetBytes(value);
                result[index++] = BitConverter.ToInt32(bytes, 0);
            }
            return result;
        }

        /// <summary>
        /// Produces ClientData in the layout [packed indices, entry count, entries...], with every
        /// entry taken in queue order.
        /// </summary>
        private void BuildClientData()
        {
            int size = header.Length;
            int index = 0;
            // ParamIndex goes in bits 0–7, GroupIndex in bits 8–15, Type in bits 16–23 and
            // UffSource in bits 24–31. For example, param 3, group 1, type 2 and source 4 give
            // 0x04020103.
            header[0] = (uint)(ParamIndex | GroupIndex << 8 | (byte)Type << 16 | UffSource << 24);
            // This is the same IsUnsigned test as the constructor's, so it reads the queue that
            // was created for the type.
            if (IsUnsigned)
            {
                size = size + DataUInt32.Count;
                ClientData = new uint[size];
                header[1] = (uint)DataUInt32.Count;
                foreach (uint value in header)
                {
                    ClientData[index++] = value;
                }
                foreach (uint value in DataUInt32)
                {
                    ClientData[index++] = value;
                }
            }
            else
            {
                size = size + DataInt32.Count;
                ClientData = new uint[size];
                header[1] = (uint)DataInt32.Count;
                foreach (uint value in header)
                {
                    ClientData[index++] = value;
                }
                foreach (int value in DataInt32)
                {
                    // Signed entries are copied bit for bit, so -1 is written as 0xFFFFFFFF.
                    byte[] bytes = BitConverter.GetBytes(value);
                    ClientData[index++] = BitConverter.ToUInt32(bytes, 0);
                }
            }
        }

        /// <summary>
        /// Array overloads add all values or none. If the array exceeds the remaining space, they
        /// return SectionFull and leave both the queue and entryCount unchanged. An empty array
        /// returns Ok once the queue check passes.
        /// </summary>
        public eUffSecRetVal AddData(uint[] data)
        {
            // The queue exists only if the constructor or ParseData created it for an unsigned
            // type.
            if (DataUInt32 == null)
            {
                throw new Exception("");
            }
            int free = 497 - entryCount;
            int count = data.Length;
            if (free < count)
            {
                return eUffSecRetVal.SectionFull;
            }
            entryCount = entryCount + count;
            foreach (uint value in data)
            {
                DataUInt32.Enqueue(value);
            }
            return eUffSecRetVal.Ok;
        }

        /// <summary>
        /// A single value needs one free slot out of 497.
        /// </summary>
        public eUffSecRetVal AddData(uint data)
        {
            if (DataUInt32 == null)
            {
                throw new Exception("");
            }
            int free = 497 - entryCount;
            if (free < 1)
            {
                return eUffSecRetVal.SectionFull;
            }
            DataUInt32.Enqueue(data);
            entryCount++;
            return eUffSecRetVal.Ok;
        }

        public eUffSecRetVal AddData(int[] data)
        {
            // The queue exists only if the constructor or ParseData created it for a signed type.
            if (DataInt32 == null)
            {
                throw new Exception("");
            }
            int free = 497 - entryCount;
            int count = data.Length;
            if (free < count)
            {
                return eUffSecRetVal.SectionFull;
            }
            entryCount = entryCount + count;
            foreach (int value in data)
            {
                DataInt32.Enqueue(value);
            }
            return eUffSecRetVal.Ok;
        }

        public eUffSecRetVal AddData(int data)
        {
            if (DataInt32 == null)
            {
                throw new Exception("");
            }
            int free = 497 - entryCount;
            if (free < 1)
            {
                return eUffSecRetVal.SectionFull;
            }
            DataInt32.Enqueue(data);
            entryCount++;
            return eUffSecRetVal.Ok;
        }

        /// <summary>
        /// Each value goes into the upper half of a word, the layout that BuildDataInfo and
        /// ParseData undo with a right shift. For example, 5 is stored as 0x00050000 (327680).
        /// </summary>
        public eUffSecRetVal AddData(ushort[] data)
        {
            if (DataUInt32 == null)
            {
                throw new Exception("");
            }
            int free = 497 - entryCount;
            int count = data.Length;
            if (free < count)
            {
                return eUffSecRetVal.SectionFull;
            }
            entryCount = entryCount + count;
            foreach (ushort value in data)
            {
                uint shifted = (uint)value << 16;
                DataUInt32.Enqueue(shifted);
            }
            return eUffSecRetVal.Ok;
        }

        public eUffSecRetVal AddData(ushort data)
        {
            if (DataUInt32 == null)
            {
                throw new Exception("");
            }
            int free = 497 - entryCount;
            if (free < 1)
            {
                return eUffSecRetVal.SectionFull;
            }
            entryCount++;
            uint shifted = (uint)data << 16;
            DataUInt32.Enqueue(shifted);
            return eUffSecRetVal.Ok;
        }

        /// <summary>
        /// The short is sign-extended before the shift, so its sign lands in the top bit. For
        /// example, -1 becomes 0xFFFF0000 (-65536), and 2 becomes 131072.
        /// </summary>
        public eUffSecRetVal AddData(short[] data)
        {
            if (DataInt32 == null)
            {
                throw new Exception("");
            }
            int free = 497 - entryCount;
            int count = data.Length;
            if (free < count)
            {
                return eUffSecRetVal.SectionFull;
            }
            entryCount = entryCount + count;
            foreach (short value in data)
            {
                int shifted = value << 16;
                DataInt32.Enqueue(shifted);
            }
            return eUffSecRetVal.Ok;
        }

        /// <summary>
        /// Same check and shift as the array form, for one value; entryCount is bumped only after
        /// the free-slot check passes.
        /// </summary>
        public eUffSecRetVal AddData(short data)
        {
            if (DataInt32 == null)
            {
                throw new Exception("");
            }
            int free = 497 - entryCount;
            if (free < 1)
            {
                return eUffSecRetVal.SectionFull;
            }
            entryCount++;
            int shifted = data << 16;
            DataInt32.Enqueue(shifted);
            return eUffSecRetVal.Ok;
        }
    }
}
