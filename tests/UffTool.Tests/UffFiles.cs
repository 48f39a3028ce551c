using System.Collections.Generic;
using System.IO;
using System.Linq;
using UffTool.UffSections;
using Xunit;

// UFFBase.EncryptionOn, UFFBase.sectionSize and the IF section id counter are static.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace UffTool.Tests
{
    /// <summary>
    /// Writes and reads UFF files for the tests.
    /// </summary>
    internal static class UffFiles
    {
        /// <summary>
        /// Writes the sections with a UffContainer.
        /// </summary>
        internal static byte[] Write(params UFFBase[] sections)
        {
            UffContainer container = new UffContainer();
            foreach (UFFBase section in sections)
            {
                container.AddUffSection(section);
            }
            MemoryStream stream = new MemoryStream();
            container.Serialize(stream);
            // ToArray returns every written byte whatever the stream position.
            return stream.ToArray();
        }

        /// <summary>
        /// Reads a file and returns its sections and whether a CRC check failed.
        /// </summary>
        internal static List<UFFBase> Read(byte[] file, out bool crcError)
        {
            // ref needs a definitely assigned variable, and it stays false unless DeSerialize sets
            // it.
            crcError = false;
            return new UffContainer().DeSerialize(new MemoryStream(file), ref crcError);
        }

        /// <summary>
        /// Writes the sections, reads them back and checks that no CRC check failed.
        /// </summary>
        internal static List<UFFBase> RoundTrip(params UFFBase[] sections)
        {
            List<UFFBase> read = Read(Write(sections), out bool crcError);
            Assert.False(crcError);
            return read;
        }

        /// <summary>
        /// Bytes of one section with the given type and client words, and its CRC.
        /// </summary>
        internal static byte[] Section(eUFFSectionType type, params uint[] words)
        {
            // The length word counts the CRC, type and length words plus the client words, so two
            // client words give 5.
            uint[] data = new uint[] { (uint)type, (uint)words.Length + 3 }.Concat(words).ToArray();
            MemoryStream stream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(stream);
            // The CRC covers the type, length and client words but is written before them.
            writer.Write(new Crc16().ComputeUInt32Checksum(data));
            data.ToList().ForEach(writer.Write);
            return stream.ToArray();
        }

        /// <summary>
        /// A file of a header and the given section bytes.
        /// </summary>
        internal static byte[] File(params byte[][] sections)
        {
            // The header's one word counts all sections including itself, so two sections give 3.
            return Section(eUFFSectionType.UFFSEC_UFF_HEADER, (uint)sections.Length + 1).Concat(sections.SelectMany(s => s)).ToArray();
        }
    }
}
