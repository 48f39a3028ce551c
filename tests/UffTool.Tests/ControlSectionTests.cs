/*
 * Round-trips the control and version sections through a written file and checks that every field
 * comes back. It covers nested IF blocks with their ids and comparison fields, IF-break sections,
 * the version interface check and data sections, and five-character ASCII packing. It also covers
 * the safety parameter version, CRC handling inside crypt markers, and the UFF version text. Each
 * test builds sections, writes them with UffFiles and compares them with what the container reads
 * back.
 */
using System;
using System.Collections.Generic;
using UffTool.UffSections;
using Xunit;

namespace UffTool.Tests
{
    public class ControlSectionTests
    {
        [Fact]
        public void RoundTripsNestedIfBlocks()
        {
            // Group and ParameterIndex are byte-sized, so the expected values below are cast to
            // byte.
            UffIfSection outer = new UffIfSection { Group = 2, ParameterIndex = 3, ComparisonFunc = CompFunc.GREATER_EQUAL, SelectorValue = 7 };
            UffIfSection inner = new UffIfSection { Group = 4, ParameterIndex = 5, ComparisonFunc = CompFunc.NOT_EQUAL, SelectorValue = 9 };
            inner.AddSubSection(new UffBreakSection());
            outer.AddSubSection(inner);
            outer.AddSubSection(new UffIfBreakExecution(1, 2, CompFunc.LESS, 77));
            byte[] file = UffFiles.Write(outer, new UffBreakSection());

            UffContainer container = new UffContainer();
            bool crcError = false;
            List<UFFBase> read = container.DeSerialize(new System.IO.MemoryStream(file), ref crcError);

            // The header counts 8 sections, although the read list holds only two top-level ones.
            Assert.Equal(8u, container.Header.SectionCountInFile);
            Assert.Equal(new[] { eUFFSectionType.UFFSEC_IF, eUFFSectionType.UFFSEC_BREAK_EXECUTION }, read.ConvertAll(s => s.SectionType));
            UffIfSection outerBack = (UffIfSection)read[0];
            // The test never sets IfSectionId. The ids come back as 1 for the outer block and 2
            // for the inner one, in the order the blocks appear in the file.
            Assert.Equal(new object[] { 1u, (byte)2, (byte)3, CompFunc.GREATER_EQUAL, 7u },
                new object[] { outerBack.IfSectionId, outerBack.Group, outerBack.ParameterIndex, outerBack.ComparisonFunc, outerBack.SelectorValue });
            UffIfSection innerBack = (UffIfSection)outerBack.GetSubSections()[0];
            Assert.Equal(new object[] { 2u, (byte)4, (byte)5, CompFunc.NOT_EQUAL, 9u },
                new object[] { innerBack.IfSectionId, innerBack.Group, innerBack.ParameterIndex, innerBack.ComparisonFunc, innerBack.SelectorValue });
            Assert.Equal(eUFFSectionType.UFFSEC_BREAK_EXECUTION, innerBack.GetSubSections()[0].SectionType);
            UffIfBreakExecution breakIf = (UffIfBreakExecution)outerBack.GetSubSections()[1];
            Assert.Equal(new object[] { (byte)1, (byte)2, CompFunc.LESS, 77u },
                new object[] { breakIf.Group, breakIf.ParameterIndex, breakIf.ComparisonFunc, breakIf.SelectorValue });
            // NodeInfo lists the comparison function, parameter index, group and selector value,
            // tab-separated and in that order.
            Assert.StartsWith("comp_func: LESS\tParameter Index: 2\tGroup: 1\tSelector Value: 77", breakIf.NodeInfo);
        }

        [Fact]
        public void RoundTripsVersionCheckAndVersionData()
        {
            UffVersionInterfaceCheck check = new UffVersionInterfaceCheck
            {
                VerData1CheckCmd = eCheckCmd.Equal, VerData3CheckCmd = eCheckCmd.GreaterOrEqual, ContinueUffExecutionOnError = true,
                CheckOperationScope = eOperationScope.Both, VerData2WarningCreated = eState.On, VersionCheckingMethod = eVerCheckMethod.M2
            };
            // The version id before the underscore becomes VersionId. VersionStr comes back with
            // underscores in place of the dots.
            check.ParseVersion("StiCheck_100.200.255");
            UffVersionInterfaceData data = new UffVersionInterfaceData(0)
            {
                VerData1Status = eVersionDataStatus.Error, VerData2Status = eVersionDataStatus.Older, VerData3Status = eVersionDataStatus.VersionUnknown,
                NoError = true, Data2Invisible = true, VersionData = new uint[] { 4, 5, 6 }
            };

            List<UFFBase> read = UffFiles.RoundTrip(check, data);

            UffVersionInterfaceCheck checkBack = (UffVersionInterfaceCheck)read[0];
            // Fields the test never set come back at their defaults: VerData2CheckCmd is None,
            // VersionCheckedWhenDataLoaded is false and VerData2UffParsingCut is Off.
            Assert.Equal(new object[] { eCheckCmd.Equal, eCheckCmd.None, eCheckCmd.GreaterOrEqual, true, false, eOperationScope.Both, eVersionId.StiCheck,
                eState.Off, eState.On, eVerCheckMethod.M2, "StiCheck_100_200_255" },
                new object[] { checkBack.VerData1CheckCmd, checkBack.VerData2CheckCmd, checkBack.VerData3CheckCmd, checkBack.ContinueUffExecutionOnError,
                    checkBack.VersionCheckedWhenDataLoaded, checkBack.CheckOperationScope, checkBack.VersionId, checkBack.VerData2UffParsingCut,
                    checkBack.VerData2WarningCreated, checkBack.VersionCheckingMethod, checkBack.VersionStr });
            UffVersionInterfaceData dataBack = (UffVersionInterfaceData)read[1];
            // Data1Invisible was not set and reads back false, while the three status fields keep
            // their distinct values.
            Assert.Equal(new object[] { eVersionDataStatus.Error, eVersionDataStatus.Older, eVersionDataStatus.VersionUnknown, true, false, true },
                new object[] { dataBack.VerData1Status, dataBack.VerData2Status, dataBack.VerData3Status, dataBack.NoError, dataBack.Data1Invisible,
                    dataBack.Data2Invisible });
            Assert.Equal(new uint[] { 4, 5, 6 }, dataBack.VersionData);
            // No additional version info was given, so that list reads back empty.
            Assert.Empty(dataBack.AddVersionInfo);
        }

        [Fact]
        public void PacksFiveAsciiCharacters()
        {
            // "0" is padded to "00000", and each character becomes a 6-bit field of value 1. The
            // five fields (30 bits) are shifted left by one, leaving bit 0 clear, and the top bit
            // is set.
            Assert.Equal(0x80000000u | (1u << 24 | 1u << 18 | 1u << 12 | 1u << 6 | 1u) << 1, UffVersionInterfaceData.GetAsASCII5("0"));
            // Strings shorter than five characters are padded with '0', so "AB" packs the same as
            // "AB000".
            Assert.Equal(UffVersionInterfaceData.GetAsASCII5("AB000"), UffVersionInterfaceData.GetAsASCII5("AB"));
            // Characters after the fifth are dropped, so "ABCDEFG" packs the same as "ABCDE".
            Assert.Equal(UffVersionInterfaceData.GetAsASCII5("ABCDE"), UffVersionInterfaceData.GetAsASCII5("ABCDEFG"));
        }

        [Fact]
        public void RoundTripsTheSafetyParameterVersion()
        {
            // The arguments are the template version, the time stamp, the version number and the
            // user name.
            UffSafetyParamVersion version = new UffSafetyParamVersion(3, new DateTime(2024, 5, 6, 7, 8, 9), 12, "Bob");

            UffSafetyParamVersion back = (UffSafetyParamVersion)UffFiles.RoundTrip(version)[0];

            Assert.Equal(3, back.TemplateVersion);
            Assert.Equal(new DateTime(2024, 5, 6, 7, 8, 9), back.DateAndTime);
            Assert.Equal(12, back.Version);
            // The user name is stored in a fixed-width field padded with NUL characters, so it is
            // trimmed before the comparison.
            Assert.Equal("Bob", back.UserName.TrimEnd('\0'));
            Assert.Contains("Version: 12", back.NodeInfo);
            // A nine-character user name is rejected with ArgumentException.
            Assert.Throws<ArgumentException>(() => new UffSafetyParamVersion(3, DateTime.Now, 12, "NineChars"));
        }

        [Fact]
        public void ChecksNoCrcInsideCryptMarkers()
        {
            // Flipping a bit in the first byte of a break section makes its checksum wrong.
            byte[] badCrc = UffFiles.Section(eUFFSectionType.UFFSEC_BREAK_EXECUTION);
            badCrc[0] ^= 1;
            // START_CRYPT carries one data word. The changed section sits between the crypt
            // markers and is followed by an unchanged break section.
            byte[] crypted = UffFiles.File(UffFiles.Section(eUFFSectionType.UFFSEC_START_CRYPT, 42), badCrc,
                UffFiles.Section(eUFFSectionType.UFFSEC_END_CRYPT), UffFiles.Section(eUFFSectionType.UFFSEC_BREAK_EXECUTION));

            List<UFFBase> read = UffFiles.Read(crypted, out bool crcError);

            // Inside the crypt area the checksum is not checked, so the flag stays clear and all
            // four sections are returned, markers included.
            Assert.False(crcError);
            Assert.Equal(new[] { eUFFSectionType.UFFSEC_START_CRYPT, eUFFSectionType.UFFSEC_BREAK_EXECUTION, eUFFSectionType.UFFSEC_END_CRYPT,
                eUFFSectionType.UFFSEC_BREAK_EXECUTION }, read.ConvertAll(s => s.SectionType));
            // The same changed section outside any crypt markers sets the flag.
            UffFiles.Read(UffFiles.File(badCrc), out crcError);
            Assert.True(crcError);
        }

        [Fact]
        public void ReadsTheUffVersion()
        {
            // The section's three data words become the version words.
            UFFBase version = UffFiles.Read(UffFiles.File(UffFiles.Section(eUFFSectionType.UFFSEC_UFF_VERSION, 2, 5, 1)), out bool crcError)[0];

            Assert.False(crcError);
            Assert.Equal("UFFSEC_UFF_VERSION", version.NodeName);
            // NodeInfo joins the version words with dots.
            Assert.Equal("Version: 2.5.1", version.NodeInfo);
        }
    }
}
