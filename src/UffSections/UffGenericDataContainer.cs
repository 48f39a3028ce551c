/*
 * Stores a tree of typed key/value entries (unsigned, signed, float, string and nested lists) as a
 * UFF section, and converts it to and from a binary layout. GenericData keeps one dictionary per
 * value type. Its DeSerialize reads a flat sequence of records into them, recursing for lists, and
 * its Serialize writes them back grouped by type. The container puts that payload behind a ushort
 * marker of 1, pads it to 4 bytes and stores it as 32-bit words in ClientData, which is rebuilt
 * before every base write and after reading. ToString renders the tree as indented text using
 * labels from StringTable.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UffTool.UffSections.Helper;

namespace UffTool.UffSections
{
    public class UffGenericDataContainer : UFFBase
    {

        /// <summary>
        /// Starts with an empty GenericData so Serialize and NodeInfo work before Data is assigned;
        /// the section type set here is what NodeName reports.
        /// </summary>
        public UffGenericDataContainer()
        {
            sectionType = eUFFSectionType.UFFSEC_GENERIC_CONTAINER;
            Data = new GenericData();
        }

        /// <summary>
        /// Must hold a GenericData instance: Serialize, DeSerialize and UpdateClientData reach it
        /// through an "as" cast, so any other IGenericData implementation yields null there and the
        /// call fails.
        /// </summary>
        public IGenericData Data
        {
            get;
            set;
        }

        public override void Serialize(BinaryWriter writer)
        {
            // ClientData is rebuilt first so that base.Serialize runs with words matching the
            // current Data, including any entries added since the last rebuild.
            UpdateClientData();
            base.Serialize(writer);
        }

        public override void DeSerialize(BinaryReader reader)
        {
            base.DeSerialize(reader);
            // Reads the ushort marker, accepting only 1 (the value UpdateClientData writes), then
            // (sectionSize - 3) words of 4 bytes minus the 2 marker bytes; for example,
            // sectionSize 10 gives 7*4-2 = 26 bytes parsed into Data. Data should be empty here,
            // since a key already present in a type's dictionary throws.
            ushort i = reader.ReadUInt16();
            if (i != 1)
            {
                throw new InvalidDataException("unkown UffSectionDataType " + i);
            }
            (Data as GenericData).DeSerialize(new BinaryReader(new MemoryStream(reader.ReadBytes((int)(UFFBase.sectionSize - 3) * 4 - 2))));
            // Re-encodes the parsed Data so ClientData holds the layout Serialize would write,
            // with records grouped by type.
            UpdateClientData();
            base.DeSerialize(reader);
        }

        /// <summary>
        /// Encodes the marker and Data into a memory buffer, pads it with zero bytes to a multiple
        /// of 4, then rereads it as little-endian uint words. For example, 2 marker bytes plus one
        /// 12-byte record give 14 bytes, padded to 16, yielding 4 words.
        /// </summary>
        private void UpdateClientData()
        {
            MemoryStream stream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write((ushort)1);
            (Data as GenericData).Serialize(writer);
            while (writer.BaseStream.Length % 4L != 0L)
            {
                writer.Write((byte)0);
            }
            // Flushing before rewinding ensures every written byte is in the stream when it is
            // read back.
            writer.Flush();
            stream.Position = 0L;
            BinaryReader reader = new BinaryReader(stream);
            List<uint> list = new List<uint>();
            while (reader.BaseStream.Position < reader.BaseStream.Length)
            {
                list.Add(reader.ReadUInt32());
            }
            ClientData = list.ToArray();
        }

        public override string NodeName => this.sectionType.ToString();

        /// <summary>
        /// For GenericData this is the indented multi-line dump built by its ToString.
        /// </summary>
        public override string NodeInfo => Data.ToString();

        /// <summary>
        /// Each value type has its own dictionary, so the same key can appear once per type (for
        /// example as both a U32 and a STRING entry) but not twice within one type.
        /// </summary>
        public class GenericData : IGenericData
        {
            internal Dictionary<string, uint> u32Vals;
            internal Dictionary<string, int> i32Vals;
            internal Dictionary<string, float> r32Vals;
            internal Dictionary<string, string> sVals;
            internal Dictionary<string, GenericData> listVals;
            /// <summary>
            /// Static, so it is shared by every instance: a nested list's ToString starts at the
            /// level its parent raised, which is what indents child lists deeper.
            /// </summary>
            private static int indentLevel;

            /// <summary>
            /// A repeated key throws ArgumentException, whose message includes the existing value,
            /// rather than overwriting that value.
            /// </summary>
            private void AddValue<T>(Dictionary<string, T> values, string key, T value)
            {
                if (values.ContainsKey(key))
                {
                    throw new ArgumentException("Key " + key + ":" + values[key]);
                }
                values.Add(key, value);
            }

            /// <summary>
            /// A missing key throws ArgumentException; only the dictionary passed in is searched.
            /// </summary>
            private T GetValue<T>(Dictionary<string, T> values, string key)
            {
                if (!values.ContainsKey(key))
                {
                    throw new ArgumentException("Key " + key + "not found!");
                }
                return values[key];
            }

            public void AddFloatElement(string Key, float Value)
            {
                AddValue(r32Vals, Key, Value);
            }

            public void AddI32Element(string Key, int Value)
            {
                AddValue(i32Vals, Key, Value);
            }

            public void AddU32Element(string Key, uint Value)
            {
                AddValue(u32Vals, Key, Value);
            }

            public void AddStringElement(string Key, string Value)
            {
                AddValue(sVals, Key, Value);
            }

            /// <summary>
            /// Creates an empty child, stores it under Key and returns it so the caller can fill it
            /// in place; if Key is already a list key, AddValue throws and nothing is stored.
            /// </summary>
            public IGenericData AddListElement(string Key)
            {
                AddValue(listVals, Key, new GenericData());
                return listVals[Key];
            }

            public float GetFloatElement(string Key)
            {
                return GetValue(r32Vals, Key);
            }

            public int GetI32Element(string Key)
            {
                return GetValue(i32Vals, Key);
            }

            public uint GetU32Element(string Key)
            {
                return GetValue(u32Vals, Key);
            }

            public string GetStringElement(string Key)
            {
                return GetValue(sVals, Key);
            }

            public IGenericData GetListElement(string Key)
            {
                return GetValue(listVals, Key);
            }

            private void AppendIndent(StringBuilder b)
            {
                for (int i = 0; i < indentLevel; i++)
                {
                    b.Append(LoadString(3592));
                }
            }

            /// <summary>
            /// Writes one block per non-empty dictionary, in the order U32, I32, float, string,
            /// list. Each block is a StringTable header at the current indent, then each entry one
            /// level deeper as key, separator text and value. A list entry puts its key line one
            /// level deeper and the child's dump two levels deeper, and AppendLine after the
            /// child's text adds a further line break.
            /// </summary>
            public override string ToString()
            {
                StringBuilder sb = new StringBuilder();
                if (u32Vals.Count > 0)
                {
                    AppendIndent(sb);
                    sb.AppendLine(LoadString(3604));
                    indentLevel++;
                    foreach (string key in u32Vals.Keys)
                    {
                        AppendIndent(sb);
                        sb.AppendLine(key + LoadString(3630) + u32Vals[key]);
                    }
                    indentLevel--;
                }
                if (i32Vals.Count > 0)
                {
                    AppendIndent(sb);
                    sb.AppendLine(LoadString(3642));
                    indentLevel++;
                    foreach (string key in i32Vals.Keys)
                    {
                        AppendIndent(sb);
                        sb.AppendLine(key + LoadString(3630) + i32Vals[key]);
                    }
                    indentLevel--;
                }
                if (r32Vals.Count > 0)
                {
                    AppendIndent(sb);
                    sb.AppendLine(LoadString(3668));
                    indentLevel++;
                    foreach (string key in r32Vals.Keys)
                    {
                        AppendIndent(sb);
                        sb.AppendLine(key + LoadString(3630) + r32Vals[key]);
                    }
                    indentLevel--;
                }
                if (sVals.Count > 0)
                {
                    AppendIndent(sb);
                    sb.AppendLine(LoadString(3698));
                    indentLevel++;
                    foreach (string key in sVals.Keys)
                    {
                        AppendIndent(sb);
                        sb.AppendLine(key + LoadString(3630) + sVals[key]);
                    }
                    indentLevel--;
                }
                if (listVals.Count > 0)
                {
                    AppendIndent(sb);
                    sb.AppendLine(LoadString(3730));
                    indentLevel++;
                    foreach (string key in listVals.Keys)
                    {
                        AppendIndent(sb);
                        sb.AppendLine(key + LoadString(3746));
                        indentLevel++;
                        sb.AppendLine(listVals[key].ToString());
                        indentLevel--;
                    }
                    indentLevel--;
                }
                return sb.ToString();
            }

            /// <summary>
            /// Each record is a ushort type code, a ushort key length, an int data length, the key
            /// bytes, then the data bytes; NUL padding is trimmed from both ends of the key. The
            /// loop stops once 4 or fewer bytes remain, so an empty payload reads nothing.
            /// </summary>
            public void DeSerialize(BinaryReader rd)
            {
                while (rd.BaseStream.Position < rd.BaseStream.Length - 4L)
                {
                    IDataType iDataType = (IDataType)rd.ReadUInt16();
                    ushort keyLength = rd.ReadUInt16();
                    int dataLength = rd.ReadInt32();
                    string key = Encoding.UTF8.GetString(rd.ReadBytes(keyLength)).Trim(new char[1]);
                    byte[] array = rd.ReadBytes(dataLength);
                    switch (iDataType)
                    {
                        case IDataType.LIST:
                            {
                                // The record's data bytes are a complete nested record sequence,
                                // parsed recursively into the new child.
                                IGenericData genericData = AddListElement(key);
                                (genericData as GenericData).DeSerialize(new BinaryReader(new MemoryStream(array)));
                                break;
                            }
                        // BitConverter reads the first 4 data bytes; data shorter than 4 bytes
                        // throws.
                        case IDataType.I32:
                            AddI32Element(key, BitConverter.ToInt32(array, 0));
                            break;
                        case IDataType.U32:
                            AddU32Element(key, BitConverter.ToUInt32(array, 0));
                            break;
                        // Trimming removes the NUL padding, and also any NUL characters the value
                        // itself had at either end.
                        case IDataType.STRING:
                            AddStringElement(key, Encoding.UTF8.GetString(array).Trim(new char[1]));
                            break;
                        case IDataType.FLOAT:
                            AddFloatElement(key, BitConverter.ToSingle(array, 0));
                            break;
                        // Type code 0 (UNKNOWN) or any code above 5 stops parsing with
                        // InvalidDataException.
                        default:
                            throw new InvalidDataException("malformed genericDataType in UFF file: " + iDataType);
                    }
                }
            }

            /// <summary>
            /// Records are written grouped by type, so a deserialize/serialize round trip keeps
            /// every entry but not the original interleaving of types.
            /// </summary>
            public void Serialize(BinaryWriter wr)
            {
                WriteEntries(wr, u32Vals, IDataType.U32);
                WriteEntries(wr, i32Vals, IDataType.I32);
                WriteEntries(wr, r32Vals, IDataType.FLOAT);
                WriteEntries(wr, sVals, IDataType.STRING);
                WriteEntries(wr, listVals, IDataType.LIST);
            }

            /// <summary>
            /// dataType must match the dictionary's T, because each case converts the value back to
            /// that one type. Every record length is a multiple of 4: keys and string values are
            /// NUL-padded, and numbers take 4 bytes.
            /// </summary>
            private void WriteEntries<T>(BinaryWriter b, Dictionary<string, T> values, IDataType dataType)
            {
                foreach (string text in values.Keys)
                {
                    // The key length field holds the padded count; for example, a 5-byte key is
                    // padded to 8 and written with key length 8.
                    List<byte> keyBytes = Encoding.UTF8.GetBytes(text).ToList();
                    while (keyBytes.Count % 4 != 0)
                    {
                        keyBytes.Add(0);
                    }
                    b.Write((ushort)dataType);
                    b.Write((ushort)keyBytes.Count);
                    switch (dataType)
                    {
                        case IDataType.U32:
                            // An int literal, so the data length field takes 4 bytes holding the
                            // value 4.
                            b.Write(4);
                            b.Write(keyBytes.ToArray());
                            b.Write((uint)Convert.ChangeType(values[text], typeof(T)));
                            break;
                        case IDataType.I32:
                            b.Write(4);
                            b.Write(keyBytes.ToArray());
                            b.Write((int)Convert.ChangeType(values[text], typeof(T)));
                            break;
                        case IDataType.FLOAT:
                            b.Write(4);
                            b.Write(keyBytes.ToArray());
                            b.Write((float)Convert.ChangeType(values[text], typeof(T)));
                            break;
                        case IDataType.STRING:
                            {
                                // For example, "abc" is 3 UTF-8 bytes, padded to 4 with one NUL;
                                // an empty string gives data length 0 and no data bytes.
                                List<byte> valueBytes = Encoding.UTF8.GetBytes((string)Convert.ChangeType(values[text], typeof(T))).ToList();
                                while (valueBytes.Count % 4 != 0)
                                {
                                    valueBytes.Add(0);
                                }
                                b.Write(valueBytes.Count);
                                b.Write(keyBytes.ToArray());
                                b.Write(valueBytes.ToArray());
                                break;
                            }
                        case IDataType.LIST:
                            {
                                // The child is written to its own buffer first because its byte
                                // length has to be written before the key and the body.
                                MemoryStream memoryStream = new MemoryStream();
                                BinaryWriter binaryWriter = new BinaryWriter(memoryStream);
                                GenericData obj = values[text] as GenericData;
                                obj.Serialize(binaryWriter);
                                while (binaryWriter.BaseStream.Length % 4L != 0L)
                                {
                                    binaryWriter.Write((byte)0);
                                }
                                b.Write((int)memoryStream.Length);
                                b.Write(keyBytes.ToArray());
                                b.Write(memoryStream.ToArray());
                                break;
                            }
                    }
                }
            }

            /// <summary>
            /// All five dictionaries start empty; the other members use them without null checks.
            /// </summary>
            public GenericData()
            {
                u32Vals = new Dictionary<string, uint>();
                i32Vals = new Dictionary<string, int>();
                r32Vals = new Dictionary<string, float>();
                sVals = new Dictionary<string, string>();
                listVals = new Dictionary<string, GenericData>();
            }

            /// <summary>
            /// Fetches the header and separator labels ToString uses, by numeric id, from
            /// StringTable.
            /// </summary>
            private static string LoadString(int id)
            {
                return StringTable.GetText(id);
            }
        }

        /// <summary>
        /// Each Get method looks only in the dictionary of its own type, so a key added with
        /// AddI32Element is not found by GetU32Element.
        /// </summary>
        public interface IGenericData
        {
            void AddFloatElement(string Key, float Value);

            void AddI32Element(string Key, int Value);

            void AddU32Element(string Key, uint Value);

            void AddStringElement(string Key, string Value);

            IGenericData AddListElement(string Key);

            float GetFloatElement(string Key);

            int GetI32Element(string Key);

            uint GetU32Element(string Key);

            string GetStringElement(string Key);

            IGenericData GetListElement(string Key);
        }

        /// <summary>
        /// The numeric values 0 to 5 are the ushort type codes written to and read from the file,
        /// so reordering or inserting members changes the format.
        /// </summary>
        public enum IDataType
        {
            UNKNOWN,
            FLOAT,
            I32,
            U32,
            STRING,
            LIST,
        }
    }
}
