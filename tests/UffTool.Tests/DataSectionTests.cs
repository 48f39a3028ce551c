/*
 * Checks that data-carrying section types survive being written into one UffContainer file and
 * parsed back, using the UffFiles helpers. Each test builds its sections with their Add methods
 * and passes them in one call. It then casts the returned list by position, so read[i] must match
 * the i-th section passed in. The object-array assertions compare boxed values with Equals, so
 * each expected value is given the exact type of its property (5u, (ushort)100, and so on). Some
 * tests also check rejected inputs, SectionFull returns, NodeInfo text and a raw read that skips
 * decompression.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UffTool.UffSections;
using Xunit;

namespace UffTool.Tests
{
    public class DataSectionTests
    {
        [Fact]
        public void RoundTripsApplicationSections()
        {
            UffApplLibData libs = new UffApplLibData();
            // The two-argument form joins name and version with an underscore, giving "mylib_1.0"
            // on read-back. The one-argument form takes an already joined string.
            libs.AddLib("mylib", "1.0");
            libs.AddLib("core_lib_2.3.1");
            // The constructor value is read back as NumberOfEvents = 10 even though only two
            // events are added, so the count is not derived from the added events.
            UffApplEvntCreate events = new UffApplEvntCreate(10);
            events.AddEvent(EventType.toggle, true, 100, 200);
            events.AddEvent(EventType.set, false, 1, 2);
            UffFATimeLevels faLevels = new UffFATimeLevels();
            faLevels.Add(1, 10, 2);
            UffApplTimeLevels applLevels = new UffApplTimeLevels();
            applLevels.Add(3, 20, 4);

            // Six sections go into one file in this order, and read[0] to read[5] are cast to the
            // same types below.
            List<UFFBase> read = UffFiles.RoundTrip(new UffAppInfo((ApplType)3, 5, 6), new UffApplCode(7, 2, 8, 1, new[] { 10, -20 }),
                libs, events, faLevels, applLevels);

            UffAppInfo info = (UffAppInfo)read[0];
            Assert.Equal(new object[] { (ApplType)3, 5u, 6u }, new object[] { info.Header.ApplicationType, info.DeviceId, info.DeviceVer });
            UffApplCode code = (UffApplCode)read[1];
            Assert.Equal(new[] { 7, 2, 8, 1 }, new int[] { code.ProcessorType, code.ProcessorRev, code.ApplCodeSize, code.CodeBlockIndex });
            // The negative code word -20 must come back unchanged.
            Assert.Equal(new[] { 10, -20 }, code.GetApplCode());
            Assert.Equal(new[] { "mylib_1.0", "core_lib_2.3.1" }, ((UffApplLibData)read[2]).Libraries);
            UffApplEvntCreate eventsBack = (UffApplEvntCreate)read[3];
            Assert.Equal(10, eventsBack.NumberOfEvents);
            // Only the first event is checked in full; for the second only the type and the fault
            // flag are checked.
            Assert.Equal(new object[] { EventType.toggle, true, (ushort)100, (ushort)200, EventType.set, false },
                new object[] { eventsBack.Events[0].Type, eventsBack.Events[0].PermanentFault, eventsBack.Events[0].BasicCode,
                    eventsBack.Events[0].FieldBusCode, eventsBack.Events[1].Type, eventsBack.Events[1].PermanentFault });
            // Flattens each entry into Id, Interval and OpeningId, so the one entry added as (1,
            // 10, 2) yields exactly {1, 10, 2}.
            Assert.Equal(new uint[] { 1, 10, 2 }, ((UffFATimeLevels)read[4]).TimeLevels.SelectMany(t => new[] { t.Id, t.Interval, t.OpeningId }));
            // Both time-level classes are filled through the same Add signature, so the section
            // type is what shows that the applicative one was read back as itself.
            Assert.Equal(eUFFSectionType.UFFSEC_APPL_TIMELEVELS, read[5].SectionType);
            Assert.Equal(20u, ((UffApplTimeLevels)read[5]).TimeLevels[0].Interval);
        }

        [Fact]
        public void RejectsBadLibrariesAndEventTypes()
        {
            UffApplLibData libs = new UffApplLibData();
            // A null name throws ArgumentException, not ArgumentNullException.
            Assert.Throws<ArgumentException>(() => libs.AddLib(null, "1.0"));
            // A version with five dotted parts is rejected, while the three-part "2.3.1" above is
            // accepted.
            Assert.Throws<ArgumentException>(() => libs.AddLib("lib_1.2.3.4.5"));
            // A joined string with nothing before the underscore is rejected.
            Assert.Throws<ArgumentException>(() => libs.AddLib("_1.0"));
            // Event type value 16 is out of range and throws before any event is stored.
            Assert.Throws<ArgumentOutOfRangeException>(() => new UffApplEvntCreate(1).AddEvent((EventType)16, false, 0, 0));
        }

        [Fact]
        public void RoundTripsFaultDataAbsoluteMemoryAndRestoreReports()
        {
            UffFDataItems faults = new UffFDataItems();
            faults.Add(1, 2, 3, true);
            // Add and AddFaultData both append, so the read-back list holds the first item and
            // then the negative one.
            faults.AddFaultData(-1, -2, -3, false);
            UffRestoreReport report = new UffRestoreReport();
            report.Header.ActivitySource = eActivitySource.ParameterHandling;
            // The shift binds tighter than |, so this adds 0x03050007. The read-back Group 3 and
            // Index 5 come from the upper 16 bits of this first word. The header DataCount of 3
            // counts this word and the two added next.
            report.AddData(0x0305 << 16 | 7);
            report.AddData(new[] { 8, 9 });

            // On read-back the memory section gives StartAddress 0x1000, DataSizeU16 3, domain
            // ABS_ABSOLUTE_LIST and DataIncrement 1.
            List<UFFBase> read = UffFiles.RoundTrip(faults, new UffAbsMemory(0x00010003, 0x1000, 3, new List<ushort> { 1, 2, 3 }), report);

            Assert.Equal(new short[] { 1, 2, 3, -1, -2, -3 },
                ((UffFDataItems)read[0]).FaultDataItems.SelectMany(f => new[] { f.Id, f.Group, f.Parameter }));
            Assert.Equal(new[] { true, false }, ((UffFDataItems)read[0]).FaultDataItems.Select(f => f.LogDisplayInfoAlways));
            UffAbsMemory memory = (UffAbsMemory)read[1];
            Assert.Equal(new object[] { 0x1000u, 3u, UffAbsMemory.eAbsMemDomain.ABS_ABSOLUTE_LIST, (ushort)1 },
                new object[] { memory.StartAddress, memory.DataSizeU16, memory.AbsMemDomain, memory.DataIncrement });
            // Three data words were written, but four come back, with a trailing zero.
            Assert.Equal(new ushort[] { 1, 2, 3, 0 }, memory.Data);
            UffRestoreReport reportBack = (UffRestoreReport)read[2];
            Assert.Equal(new[] { 0x0305 << 16 | 7, 8, 9 }, reportBack.Data);
            Assert.Equal(new byte[] { 3, 5, 3 }, new[] { reportBack.Group, reportBack.Index, reportBack.Header.DataCount });
            // NodeInfo starts with the activity source line, then a details line derived from the
            // stored data.
            Assert.StartsWith("Activity source: ParameterHandling" + Environment.NewLine + "Activity details: Erase implicit", reportBack.NodeInfo);
            // Checked on the original report, which already holds three words: 494 more do not
            // fit, so AddData returns SectionFull instead of throwing.
            Assert.Equal(eUffSecRetVal.SectionFull, report.AddData(new int[494]));
        }

        [Fact]
        public void RoundTripsGenericDataFollowedByAnotherSection()
        {
            UffGenericDataContainer container = new UffGenericDataContainer();
            container.Data.AddU32Element("a", 1);
            container.Data.AddI32Element("b", -2);
            container.Data.AddFloatElement("c", 1.5f);
            container.Data.AddStringElement("d", "text");
            // AddListElement returns the nested list, so the element is added inside "e" and read
            // back through GetListElement("e").
            container.Data.AddListElement("e").AddU32Element("x", 9);

            // Putting a break section after the variable-length generic data checks that the
            // reader finds where the next section starts.
            List<UFFBase> read = UffFiles.RoundTrip(container, new UffBreakSection());

            UffGenericDataContainer.IGenericData data = ((UffGenericDataContainer)read[0]).Data;
            Assert.Equal(new object[] { 1u, -2, 1.5f, "text", 9u }, new object[] { data.GetU32Element("a"), data.GetI32Element("b"),
                data.GetFloatElement("c"), data.GetStringElement("d"), data.GetListElement("e").GetU32Element("x") });
            Assert.Contains("String values:" + Environment.NewLine + "  d = text", read[0].NodeInfo);
            Assert.Equal(eUFFSectionType.UFFSEC_BREAK_EXECUTION, read[1].SectionType);
            // Adding a name that already exists throws.
            Assert.Throws<ArgumentException>(() => data.AddU32Element("a", 2));
            // Reading "a" with a getter of another type throws, so getters check the stored type.
            Assert.Throws<ArgumentException>(() => data.GetI32Element("a"));
        }

        [Fact]
        public void RoundTripsCompressedAndPlainNonUffData()
        {
            // Repeating an 18-character phrase 20 times gives 360 bytes of repetitive text, so the
            // compressed payload is smaller (asserted below).
            byte[] text = Encoding.ASCII.GetBytes(string.Concat(Enumerable.Repeat("language resource ", 20)));
            UffNonUffDataInfo compressed = UffNonUffDataInfo.GetLanguageResourceSection(true, new uint[] { 1, 2 });
            compressed.AddDataContent(text);
            compressed.AddNonUffDataParameter(3, 4);
            // After AddDataContent on a compressed section, DataSection.Payload holds the
            // compressed bytes. Their count must equal FileLength after reading.
            List<byte> zlib = compressed.DataSection.Payload;
            // The info section and its DataSection are written as two sections, info first, and
            // come back as read[0] and read[1].
            byte[] file = UffFiles.Write(compressed, compressed.DataSection);

            List<UFFBase> read = UffFiles.Read(file, out bool crcError);

            Assert.False(crcError);
            UffNonUffDataInfo info = (UffNonUffDataInfo)read[0];
            Assert.True(info.NonUffDataCompressed);
            Assert.Equal((uint)zlib.Count, info.FileLength);
            Assert.Contains("NonUffParameter = group:3 - index:4", info.NodeInfo);
            Assert.True(zlib.Count < text.Length);
            // A normal read decompresses the payload back to the original text.
            Assert.Equal(text, ((UffEndAndNonUffData)read[1]).UncompressedPayload);
            List<UFFBase> raw = new UffContainer().DeSerialize(new MemoryStream(file), noUncompress: true);
            // With noUncompress the stored bytes are kept as they are. Take compares only the
            // compressed length, which allows the raw payload to run longer.
            Assert.Equal(zlib, ((UffEndAndNonUffData)raw[1]).UncompressedPayload.Take(zlib.Count));

            // The logical-groups section is not compressed, so its payload reads back as the same
            // ASCII text.
            UffNonUffDataInfo plain = UffNonUffDataInfo.GetLogicalGroupsSection();
            plain.AddDataContent(Encoding.ASCII.GetBytes("panel-config"));
            UffEndAndNonUffData plainBack = (UffEndAndNonUffData)UffFiles.RoundTrip(plain, plain.DataSection)[1];
            Assert.Equal("panel-config", Encoding.ASCII.GetString(plainBack.UncompressedPayload.ToArray()));
            // The CRC of the standard check input "123456789" must match this fixed value, which
            // pins down the CRC variant used for non-UFF data.
            Assert.Equal(0x4B37u, new UffEndAndNonUffData(Encoding.ASCII.GetBytes("123456789").ToList()).NonUffDataCRC);
        }

        [Fact]
        public void ReadsParameterFilePagesOneAfterTheOther()
        {
            // Section writes CRC, type, length (words + 3) and the words. Read as 16-bit halves:
            // 0x0201 gives index 1 and group 2, and value 0x11223344 comes from 0x3344 and then
            // 0x1122. Next, 0x0403 gives index 3 and group 4, and the third word is its value. Two
            // items are read from this page.
            byte[] first = UffFiles.Section(eUFFSectionType.UFFSEC_PARAMFILE_PAGE, 0x33440201, 0x04031122, 0x55667788, 0);
            // 0x0906 gives group 9 and index 6, and the following zero halves give value 0.
            byte[] second = UffFiles.Section(eUFFSectionType.UFFSEC_PARAMFILE_PAGE, 0x00000906, 0x00000000, 0, 0);

            List<UFFBase> read = UffFiles.Read(UffFiles.File(first, second), out bool crcError);

            Assert.False(crcError);
            UffParamFilePage page = (UffParamFilePage)read[0];
            Assert.Equal(new[] { "[Group: 2, Index: 1, Value: 11223344]", "[Group: 4, Index: 3, Value: 55667788]" },
                page.ParamValueItems.Select(p => p.ToString()));
            Assert.Equal("[Group: 9, Index: 6, Value: 0]", ((UffParamFilePage)read[1]).ParamValueItems[0].ToString());
            // Writing the parsed first page must reproduce the hand-built header plus page bytes
            // exactly, including length and CRC.
            Assert.Equal(UffFiles.File(first), UffFiles.Write(page));
        }
    }
}
