/*
 * Tests the container's file-level behaviour. It writes sections into a file and reads them back
 * along with the header's section count, and it rejects malformed files with specific exceptions.
 * It reports a changed byte through the CRC flag and renders the section tree as nodes and as
 * indented text. Files are built and read through the UffFiles helper, and a section nested in an
 * IF comes back only as a sub section of that IF.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UffTool.UffSections;
using Xunit;

namespace UffTool.Tests
{
    public class ContainerTests
    {
        [Fact]
        public void WritesAndReadsSectionsWithHeaderCount()
        {
            UffIfSection ifSection = new UffIfSection();
            ifSection.AddSubSection(new UffBreakSection());
            UffFATimeLevels timeLevels = new UffFATimeLevels();
            timeLevels.Add(1, 10, 2);

            // Three top-level sections go in, and the IF carries its break as a sub section.
            byte[] file = UffFiles.Write(timeLevels, ifSection, new UffBreakSection());
            UffContainer container = new UffContainer();
            bool crcError = true;
            // crcError starts true so the assert below shows that reading a good file clears it.
            List<UFFBase> read = container.DeSerialize(new MemoryStream(file), ref crcError);

            Assert.False(crcError);
            // The header's count of 6 is larger than the three entries in the returned list, and
            // the nested break does not appear in that list.
            Assert.Equal(6u, container.Header.SectionCountInFile);
            Assert.Equal(new[] { eUFFSectionType.UFFSEC_FA_TIMELEVELS, eUFFSectionType.UFFSEC_IF, eUFFSectionType.UFFSEC_BREAK_EXECUTION },
                read.ConvertAll(s => s.SectionType));
            Assert.Equal(10u, ((UffFATimeLevels)read[0]).TimeLevels[0].Interval);
            Assert.Equal(eUFFSectionType.UFFSEC_BREAK_EXECUTION, ((UffIfSection)read[1]).GetSubSections()[0].SectionType);
            // The overload taking a plain bool instead of a ref flag yields the same three
            // top-level sections.
            Assert.Equal(3, new UffContainer().DeSerialize(new MemoryStream(file), false).Count);
        }

        [Fact]
        public void RejectsFilesItCannotRead()
        {
            byte[] notHeader = UffFiles.File();
            // Byte 4 is the low byte of the first section's second word, which holds the section
            // type. Setting it to 1 makes that section UFFSEC_UFF_VERSION, so the file no longer
            // starts with a header.
            notHeader[4] = 1;
            Assert.Equal("UffContainer: read error!", Assert.Throws<Exception>(() => UffFiles.Read(notHeader, out _)).Message);

            // An IF_END with no open IF is reported as a corrupted file.
            byte[] endWithoutIf = UffFiles.File(UffFiles.Section(eUFFSectionType.UFFSEC_IF_END, 1));
            Assert.Equal("Corrupted file", Assert.Throws<Exception>(() => UffFiles.Read(endWithoutIf, out _)).Message);

            // A group section holding a single word fails inside its own parser, whose messages
            // start with its class name.
            byte[] cutGroup = UffFiles.File(UffFiles.Section(eUFFSectionType.UFFSEC_PAR_GROUP_CREATE, 1));
            Assert.StartsWith("UffParGroupCreate:", Assert.Throws<Exception>(() => UffFiles.Read(cutGroup, out _)).Message);

            // A type value outside the enum raises NotImplementedException rather than the generic
            // read error.
            byte[] unknownType = UffFiles.File(UffFiles.Section((eUFFSectionType)999));
            Assert.Throws<NotImplementedException>(() => UffFiles.Read(unknownType, out _));
        }

        [Fact]
        public void FlagsAChangedByteInASection()
        {
            UffFATimeLevels timeLevels = new UffFATimeLevels();
            timeLevels.Add(1, 10, 2);
            byte[] file = UffFiles.Write(timeLevels);
            // Flipping one bit of the last byte changes the last section's content, so its
            // checksum no longer matches.
            file[file.Length - 1] ^= 1;

            // Reading still completes, and the mismatch is reported only through the flag.
            UffFiles.Read(file, out bool crcError);

            Assert.True(crcError);
            // With noUncompress set, the same changed file throws InvalidDataException instead.
            Assert.Throws<InvalidDataException>(() => new UffContainer().DeSerialize(new MemoryStream(file), noUncompress: true));
        }

        [Fact]
        public void ShowsTheSectionTree()
        {
            UffIfSection ifSection = new UffIfSection();
            ifSection.AddSubSection(new UffBreakSection());
            UffContainer container = new UffContainer();
            bool crcError = false;
            List<UFFBase> read = container.DeSerialize(new MemoryStream(UffFiles.Write(ifSection)), ref crcError);

            // The header node shows the total section count and the header size.
            Assert.Equal("UFFSEC_UFF_HEADER  Total sections: 4  Header size: 4", container.GetHeaderSectionNode().Name);
            UffTreeNode node = read[0].GetNode();
            Assert.Equal("UFFSEC_IF", node.Name);
            Assert.Equal("UFFSEC_BREAK_EXECUTION", node.ChildNodes[0].Name);
            // ToString indents two spaces per level, starting at the given level, and puts sub
            // sections one level deeper than their IF.
            string[] lines = read[0].ToString(1).Split(Environment.NewLine);
            Assert.Equal("  UFFSEC_IF", lines[0]);
            Assert.StartsWith("    id 1", lines[1]);
            Assert.Equal("    UFFSEC_BREAK_EXECUTION", lines[2]);
        }
    }
}
