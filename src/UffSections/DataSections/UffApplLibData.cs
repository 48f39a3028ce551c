/*
 * Holds a table of library name and version pairs, each kept both as a "name_version" string in
 * Libraries and as two UTF-16 short arrays in entries. DeSerialize reads a count and then, per
 * library, a length-prefixed name array and a length-prefixed version array. The AddLib overloads
 * append pairs while the total size, counted in 32-bit words, stays within 497. Serialize first
 * packs entries into ClientData, two shorts per word with each array preceded by its length, and
 * then calls the base Serialize.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UffTool.UffSections;
using System.Text;
using System.Linq;

namespace UffTool.UffSections
{
    // Table that describes application's library.
    public class UffApplLibData : UFFBase
    {
        #region variables
        /// <summary>
        /// Name and version arrays alternate, two per library, so entries.Count / 2 is the library
        /// count.
        /// </summary>
        List<short[]> entries;
        /// <summary>
        /// Words taken by entries, matching GetSize; AddLib adds to it and compares it against the
        /// 497 limit.
        /// </summary>
        int usedSize;
        int count;
        List<string> libraries;
        #endregion

        public UffApplLibData()
        {
            sectionType = eUFFSectionType.UFFSEC_APPL_LIB_DATA;
            entries = new List<short[]>();
            Libraries = new List<string>();
        }

        #region properties
        public int Count
        {
            get { return count; }
            private set { count = value; }
        }

        public List<string> Libraries
        {
            get { return libraries; }
            private set { libraries = value; }
        }
        #endregion

        #region public override
        public override void Serialize(BinaryWriter writer)
        {
            SerializeHeader();
            base.Serialize(writer);
        }

        public override void DeSerialize(BinaryReader reader)
        {
            int i;
            Count = reader.ReadInt32();
            // Each library needs at least two Int32 length fields, which is 8 bytes, so Count * 8
            // bytes must remain.
            CheckLength(reader, Count, 8);
            Libraries = new List<string>(Count);
            for (i = 0; i < Count; i++)
            {
                BytesReader(reader);
            }
            // Recomputed from the arrays read, so later AddLib calls see the real space left.
            usedSize = GetSize();
        }

        void BytesReader(BinaryReader b)
        {
            int length;
            short[] version;
            string text;
            int j;
            short[] name;
            int i;
            length = b.ReadInt32();
            // Each element is an Int16, so length * 2 bytes must remain before the array is
            // allocated.
            CheckLength(b, length, 2);
            name = new short[length];
            text = "";
            for (i = 0; i < length; i++)
            {
                name[i] = b.ReadInt16();
                // Zero shorts are left out of the text, so padding added by StrToShort or
                // SerializeHeader does not show in Libraries.
                if (name[i] != 0)
                {
                    text += (char)name[i];
                }
            }
            entries.Add(name);
            text += "_";
            length = b.ReadInt32();
            CheckLength(b, length, 2);
            version = new short[length];
            for (j = 0; j < length; j++)
            {
                version[j] = b.ReadInt16();
                if (version[j] != 0)
                {
                    text += (char)version[j];
                }
            }
            entries.Add(version);
            Libraries.Add(text);
        }

        public override string NodeName
        {
            get {
                return (sectionType + ": " + "Count (" + Count + ")"); 
            } 
        }

        public override string NodeInfo
        {
            get {
                // Each library goes on its own line, and each line, including the last, ends with
                // a newline.
                return Libraries.Aggregate("", AppendLine);
            }
        }

        public override UffTreeNode GetNode()
        {
            UffTreeNode rootNode, childNode;
            rootNode = new UffTreeNode(NodeName, "");
            childNode = new UffTreeNode("", NodeInfo);
            rootNode.AddChildNode(childNode);
            return rootNode;
        }
        #endregion

        public eUffSecRetVal AddLib(string name, string version)
        {
            short[] nameData, versionData;
            int size, free;
            if (name == null || version == null)
            {
                throw new ArgumentException("Empty name section");
            }
            nameData = StrToShort(name);
            versionData = StrToShort(version);
            // Each array adds half its even length in words plus one length word. For example,
            // "abc" and "1.0" each give 4 shorts, so size = 2 + 2 + 2 = 6.
            size = (nameData.Length / 2) + (versionData.Length / 2) + 2;
            free = 497 - usedSize;
            if (free < size)
            {
                return eUffSecRetVal.SectionFull;
            }
            entries.Add(nameData);
            entries.Add(versionData);
            Libraries.Add(name + "_" + version);
            usedSize += size;
            Count++;
            return eUffSecRetVal.Ok;
        }

        public eUffSecRetVal AddLib(string library)
        {
            string[] parts;
            int i, dots;
            string version;
            short[] nameData, versionData;
            int size, free;
            eUffSecRetVal result;
            string name = "";
            try
            {
                // The version is the text after the last underscore, and every earlier part is
                // joined back with "_" to form the name. For example, "core_lib_1.2.3" gives the
                // name "core_lib" and the version "1.2.3".
                int separators = library.Count(IsUnderscore);
                parts = library.Split('_');
                for (i = 0; i < separators; i++)
                {
                    if (i > 0)
                    {
                        name += "_";
                    }
                    name += parts[i];
                }
                if (parts[separators].Length > 15)
                {
                    throw new ArgumentException
                        ("The length of the field is greater than 15 in " + library);
                }
                dots = parts[separators].Count(IsDot);
                if (dots > 3)
                {
                    throw new ArgumentException
                     ("'.' delimiter count doesn't equal to '_' client count in " +
                      library
                     );
                }
                version = parts[separators];
                // With no underscore at all, separators is 0 and name stays empty, so this check
                // rejects the string.
                if (name == "" || version == "")
                {
                    throw new ArgumentException
                    ("Client string should be a multiple of 2 in " + library);
                }
                nameData = StrToShort(name);
                versionData = StrToShort(version);
                size = (nameData.Length / 2) + (versionData.Length / 2) + 2;
                free = (497 - usedSize);
                if (free < size)
                {
                    result = eUffSecRetVal.SectionFull;
                    return result;
                }
                entries.Add(nameData);
                entries.Add(versionData);
                Libraries.Add(name + "_" + version);
                usedSize += size;
                Count++;
                result = eUffSecRetVal.Ok;
            }
            catch (Exception e)
            {
                // Every failure is rethrown as an ArgumentException that keeps only the message,
                // including the ArgumentNullException that Count raises when library is null.
                throw new ArgumentException(e.Message);
            }
            return result;
        }

        /// <summary>
        /// Returns the UTF-16 code units of str, with one zero added when the count is odd so the
        /// length is always even. For example, "abc" gives [a, b, c, 0]. A null input returns null.
        /// </summary>
        static short[] StrToShort(string str)
        {
            UnicodeEncoding encoding;
            byte[] arrInput;
            short[] arrOutput;
            int i, j, rem, count;
            encoding = new UnicodeEncoding();
            arrOutput = null;
            if (str == null)
            {
                return arrOutput;
            }
            arrInput = encoding.GetBytes(str);
            count = encoding.GetCharCount(arrInput);
            rem = count % 2;
            if (rem == 1)
            {
                count++;
            }
            arrOutput = new short[count];
            i = 0;
            // This steps through the encoded bytes two at a time, so the extra padding slot keeps
            // its default of zero.
            for (j = 0; j < arrInput.Length; j += 2)
            {
                arrOutput[i++] = BitConverter.ToInt16(arrInput, j);
            }
            return arrOutput;
        }


        /// <summary>
        /// Sums each array's padded length halved, plus one length word per array. For example,
        /// name arrays of 5 and 4 shorts give 3 + 2 + 2 = 7.
        /// </summary>
        internal int GetSize()
        {
            int n;
            int total = entries.Sum(ArrayLength);
            n = total / 2;
            return n + entries.Count;
        }

        void SerializeHeader()
        {
            int i, j = 0;
            // GetSize counts the words for the arrays and their lengths, and slot 0 holds the
            // library count.
            ClientData = new uint[GetSize() + 1];
            ClientData[0] = (uint)entries.Count / 2;
            i = 1;
            foreach (var data in entries)
            {
                // The padded length is written, so an odd-length array read back by BytesReader
                // includes its zero pad.
                ClientData[i++] = (uint)ArrayLength(data);
                j = 0;
                while (true)
                {
                    if (j >= data.Length)
                    {
                        break;
                    }
                    // The first short fills the low 16 bits and the next short fills the high 16
                    // bits. Casting through ushort keeps a negative short from spreading sign bits
                    // into the high half.
                    ClientData[i] = (ushort)data[j];
                    if ((j + 1) < data.Length)
                    {
                        ClientData[i] |= (uint)(data[j + 1] << 16);
                    }
                    i++;
                    j += 2;
                }
            }
        }

        static void CheckLength(BinaryReader b, int length, int itemSize)
        {
            if (length < 0)
            {
                throw new InvalidDataException("Invalid length " + length);
            }
            Stream s = b.BaseStream;
            // Multiplying as long keeps a large length from overflowing. For streams that cannot
            // seek, only the negative check applies.
            if (s.CanSeek && (long)length * itemSize > s.Length - s.Position)
            {
                throw new EndOfStreamException();
            }
        }

        static string AppendLine(string text, string library)
        {
            return text + library + Environment.NewLine;
        }

        static bool IsUnderscore(char r)
        {
            return r == '_';
        }

        static bool IsDot(char r)
        {
            return r == '.';
        }

        static int ArrayLength(short[] r)
        {
            // Rounds up to the next even number, so an odd-length array counts its pad short. For
            // example, 5 gives 6.
            return r.Length + r.Length % 2;
        }
    }
}
