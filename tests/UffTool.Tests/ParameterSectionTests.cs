using System;
using System.Collections.Generic;
using System.Linq;
using UffTool.UffSections;
using Xunit;

namespace UffTool.Tests
{
    public class ParameterSectionTests
    {
        [Fact]
        public void RoundTripsParameterValues()
        {
            UffParameterStoreSection store = new UffParameterStoreSection(UffParameterStoreSection.FUNC_NOFLASH, 3);
            // Arguments run index, group, type, source, value, unit, display format.
            store.AddData(1, 2, ValueDataType.VT_UCHAR, 4, 200u, 0, 0);
            store.AddData(5, 6, ValueDataType.E_LEGACY_NOT_USED, 7, -12, 8, 9);
            store.AddData(9, 9, ValueDataType.E_LEGACY_NOT_USED, 0, 1.5f, 1, 2);
            UffParameterStoreSection[] others = { new UffParameterMaxSection(0, 1), new UffParameterMinSection(0, 1),
                new UffParameterRemoveSel(0, 1), new UffSafetyParamStoreSection(0, 1) };

            List<UFFBase> read = UffFiles.RoundTrip(others.Prepend(store).ToArray());

            UffParameterStoreSection back = (UffParameterStoreSection)read[0];
            Assert.Equal(new[] { UffParameterStoreSection.FUNC_NOFLASH, (byte)3 }, new[] { back.Function, back.UffSource });
            // Data keeps the raw 32 bits: -12 as two's complement and 1.5f as its IEEE 754 bit
            // pattern.
            Assert.Equal(new uint[] { 200, unchecked((uint)-12), BitConverter.SingleToUInt32Bits(1.5f) }, back.ParameterData.Select(d => d.Data));
            ParameterStoreData second = back.ParameterData[1];
            Assert.Equal(new byte[] { 5, 6, 7, 8, 9 }, new[] { second.DataHeader.ParameterIndex, second.DataHeader.ParameterGroup,
                second.DataHeader.ParameterSource, second.Unit, second.DisplayFormat });
            // Setting DisplayFormat and Unit must not disturb each other.
            second.DisplayFormat = 4;
            second.Unit = 3;
            Assert.Equal(new byte[] { 3, 4 }, new[] { second.Unit, second.DisplayFormat });
            Assert.Equal(new[] { eUFFSectionType.UFFSEC_PARAMETER_MAX, eUFFSectionType.UFFSEC_PARAMETER_MIN,
                eUFFSectionType.UFFSEC_PARAMETER_REMOVE_SEL, eUFFSectionType.UFFSEC_SAFETY_PARAM_STORE }, read.Skip(1).Select(s => s.SectionType));
            // NodeInfo prints the group before the index.
            Assert.Contains("Parameter Group 6, Index 5:", back.NodeInfo);
        }

        [Fact]
        public void RemovesAParameterAndFillsUp()
        {
            UffParameterStoreSection store = new UffParameterStoreSection(0, 1);
            store.AddData(1, 2, ValueDataType.VT_UCHAR, 0, 1u, 0, 0);
            store.AddData(3, 4, ValueDataType.VT_UCHAR, 0, 2u, 0, 0);

            // RemoveParameterFromBackup takes group then index, the reverse of AddData. It returns
            // false once nothing matches.
            Assert.True(store.RemoveParameterFromBackup(4, 3));
            Assert.False(store.RemoveParameterFromBackup(4, 3));
            Assert.Equal(1u, ((UffParameterStoreSection)UffFiles.RoundTrip(store)[0]).ParameterData.Single().Data);

            // With one item left, 247 more fit, giving 248 in total, and the next add is refused.
            for (int i = 2; i < 249; i++)
            {
                Assert.Equal(eUffSecRetVal.Ok, store.AddData(1, 1, ValueDataType.VT_UCHAR, 0, 0u, 0, 0));
            }
            Assert.Equal(eUffSecRetVal.SectionFull, store.AddData(1, 1, ValueDataType.VT_UCHAR, 0, 0u, 0, 0));
        }

        [Fact]
        public void RoundTripsDiscreteListsOfEveryEntryType()
        {
            UffParameterDisclist u32 = new UffParameterDisclist(5, 6, eEntryType.Type_uint32, 7);
            u32.AddData(new uint[] { 1, 2, 3 });
            UffParameterDisclist i32 = new UffParameterDisclist(8, 9, eEntryType.Type_int32, 1);
            i32.AddData(-5);
            UffParameterDisclist u16 = new UffParameterDisclist(1, 1, eEntryType.Type_uint16, 1);
            u16.AddData((ushort)300);
            UffParameterDisclist i16 = new UffParameterDisclist(1, 1, eEntryType.Type_int16, 1);
            i16.AddData(new short[] { -3, 4 });
            UffParameterDiscListShared shared = new UffParameterDiscListShared { EntryType = eEntryType.Type_int32, UffSource = 2 };
            shared.AddParameter(3, 4);
            shared.AddData(-1);

            List<UFFBase> read = UffFiles.RoundTrip(u32, i32, u16, i16, shared);

            UffParameterDisclist back = (UffParameterDisclist)read[0];
            Assert.Equal(new object[] { (byte)5, (byte)6, eEntryType.Type_uint32, (byte)7 },
                new object[] { back.ParamIndex, back.GroupIndex, back.Type, back.UffSource });
            Assert.Equal(new uint[] { 1, 2, 3 }, back.DataUInt32);
            Assert.Equal(new[] { -5 }, ((UffParameterDisclist)read[1]).DataInt32);
            Assert.Equal(eEntryType.Type_int32, ((UffParameterDisclist)read[1]).Type);
            Assert.Equal(new ushort[] { 300 }, ((UffParameterDisclist)read[2]).DataUInt16);
            Assert.Equal(new short[] { -3, 4 }, ((UffParameterDisclist)read[3]).DataInt16);
            // NodeInfo ends with one value per line. Signed types print signed.
            Assert.EndsWith(Environment.NewLine + "300" + Environment.NewLine, u16.NodeInfo);
            Assert.EndsWith(Environment.NewLine + "-3" + Environment.NewLine + "4" + Environment.NewLine, i16.NodeInfo);
            UffParameterDiscListShared sharedBack = (UffParameterDiscListShared)read[4];
            // AddParameter puts its first argument in the low 16 bits and the second in the high
            // 16 bits.
            Assert.Equal(new uint[] { 3 | 4 << 16 }, sharedBack.ParamData);
            // -1 stored in an int32 list has the same bits as uint.MaxValue.
            Assert.Equal(new[] { uint.MaxValue }, sharedBack.DataUInt32);
            Assert.Equal(eEntryType.Type_int32, sharedBack.EntryType);

            Assert.Equal(eUffSecRetVal.SectionFull, u32.AddData(new uint[495]));
            // Adding a value whose type differs from the list's entry type throws, even though the
            // list has room.
            Assert.Throws<Exception>(() => u32.AddData(-1));
        }

        [Fact]
        public void KeepsGroupAndParameterFlagsApart()
        {
            // Group-type flag sections take only groups. Adding a parameter returns
            // incorrect_flag_section_type instead of throwing.
            UffParFlag groups = new UffParFlag(FlagAttribute.group_unset_hd_menu);
            Assert.Equal(eUffSecRetVal.Ok, groups.AddGroup(3));
            Assert.Equal(eUffSecRetVal.Ok, groups.AddGroup(5));
            Assert.Equal(eUffSecRetVal.incorrect_flag_section_type, groups.AddParam(1));
            // For a parameter-type flag section the second constructor argument becomes its single
            // group id, listed first.
            UffParFlag parameters = new UffParFlag((FlagAttribute)64, 7);
            Assert.Equal(eUffSecRetVal.incorrect_flag_section_type, parameters.AddGroup(1));
            Assert.Equal(eUffSecRetVal.Ok, parameters.AddParams(new byte[] { 1, 3 }));
            UffSafetyParFlag safety = new UffSafetyParFlag(FlagAttribute.group_unset_hd_menu);
            safety.AddGroup(1);

            Assert.Equal("Group id : 7", parameters.GetNode().ChildNodes[1].Name);
            List<UFFBase> read = UffFiles.RoundTrip(groups, safety, parameters);
            Assert.Equal(new byte[] { 3, 5 }, ((UffParFlag)read[0]).GroupIds);
            Assert.Equal(eUFFSectionType.UFFSEC_SAFETY_PARAM_FLAG, read[1].SectionType);
            Assert.Equal(new byte[] { 7, 1, 3 }, ((UffParFlag)read[2]).GroupIds.Concat(((UffParFlag)read[2]).ParamIds));

            // The second word is a bitmask in which bit n stands for parameter n+1, so 0b101 reads
            // as 1 and 3.
            byte[] parameterFlags = UffFiles.File(UffFiles.Section(eUFFSectionType.UFFSEC_PAR_FLAG, 64 | 7 << 8 | 1 << 16, 0b101));
            UffParFlag parametersBack = (UffParFlag)UffFiles.Read(parameterFlags, out bool crcError)[0];
            Assert.False(crcError);
            Assert.Equal(UffParFlag.flagSectType.par_attr, parametersBack.FlagSectType);
            Assert.Equal(new byte[] { 7 }, parametersBack.GroupIds);
            Assert.Equal(new byte[] { 1, 3 }, parametersBack.ParamIds);
        }

        [Fact]
        public void RoundTripsAttributesOfTheirKindOnly()
        {
            // Group attribute types accept groups and refuse parameters, and the other type does
            // the reverse. Both store ids in ListOfParameters.
            UffSetParameterAttribute groups = new UffSetParameterAttribute(SetParAttributeType.GroupHideProdDiff, 4, 2);
            Assert.True(groups.AddGroup(3));
            Assert.True(groups.AddGroup(7));
            Assert.False(groups.AddParameter(9));
            UffSetParameterAttribute parameters = new UffSetParameterAttribute((SetParAttributeType)8, 1, 0);
            Assert.False(parameters.AddGroup(1));
            Assert.True(parameters.AddParameter(40));

            List<UFFBase> read = UffFiles.RoundTrip(groups, parameters);

            UffSetParameterAttribute back = (UffSetParameterAttribute)read[0];
            Assert.Equal(new ushort[] { 3, 7 }, back.ListOfParameters);
            Assert.Equal(new byte[] { 4, 2 }, new[] { back.Group, back.UffSource });
            Assert.Equal(new ushort[] { 40 }, ((UffSetParameterAttribute)read[1]).ListOfParameters);
            // NodeName numbers attribute sections by their order in the file.
            Assert.Equal(new[] { "UFFSEC_PARAMETER_ATTRIBUTE 1", "UFFSEC_PARAMETER_ATTRIBUTE 2" }, read.Select(s => s.NodeName));
        }

        [Fact]
        public void RoundTripsGroupsAndListRemoval()
        {
            UffParListRemove remove = new UffParListRemove(true);
            // 0x0203 reads back as index 3 and group 2. The refused second list is not kept, so
            // only one list remains.
            Assert.Equal(eUffSecRetVal.Ok, remove.AddList((eOperation)1, true, 0x0203, 4, (eDataType)5, 6, new List<uint> { 7, 8 }));
            Assert.Equal(eUffSecRetVal.SectionFull, remove.AddList(0, false, 0, 0, 0, 0, new List<uint>(new uint[490])));
            Assert.Throws<ArgumentNullException>(() => remove.AddList(0, false, 0, 0, 0, 0, null));

            List<UFFBase> read = UffFiles.RoundTrip(new UffParGroupCreate(3, 1, 9, true, 2), remove);

            UffParGroupCreate group = (UffParGroupCreate)read[0];
            Assert.Equal(new object[] { (byte)3, (byte)1, (byte)9, true, (byte)2 },
                new object[] { group.Group, group.LoParamIndex, group.HiParamIndex, group.GroupHide, group.UffSource });
            UffParListRemove removeBack = (UffParListRemove)read[1];
            Assert.True(removeBack.StopIfError);
            ListRemoveElement list = removeBack.ListRemoveElements.Single();
            Assert.Equal(new object[] { (eOperation)1, true, (byte)3, (byte)2, (byte)4, (eDataType)5, 6u },
                new object[] { list.Operation, list.CheckValueFmt, list.ParamIndex, list.GroupIndex, list.Source, list.DataType, list.ValueFmtInfo });
            Assert.Equal(new uint[] { 7, 8 }, list.Elements);
        }

        [Fact]
        public void WritesTheVisibilitySetFirst()
        {
            // The set is added after a break, yet it reads back first, so writing moves it to the
            // front.
            UffParVisibilitySet set = new UffParVisibilitySet(UffParVisibilitySet.FileLevel.OemAppFile, UffParVisibilitySet.FileApplicationType.MenuSetFile);
            set.AddVisibilitySetDefinition(0x123, 2, 5);
            set.AddMenuSetId(3);
            set.AddSet1Index(4);
            // Set indices must stay below 32.
            Assert.Throws<ArgumentException>(() => set.AddSet2Index(32));

            List<UFFBase> read = UffFiles.RoundTrip(new UffBreakSection(), set);

            UffParVisibilitySet back = Assert.IsType<UffParVisibilitySet>(read[0]);
            Assert.Equal(4, back.SetsInFile);
            Assert.Equal(1, back.NumberOfExtraDefinitions);
            // The passcode is shown in hex without a prefix.
            Assert.Contains("Passcode(32bits): 123", back.NodeInfo);
            Assert.Contains("Level: OemAppFile", back.NodeName);
        }

        [Fact]
        public void RoundTripsPreCreateAndBuildsItsSizeMacros()
        {
            UffParPreCreate preCreate = new UffParPreCreate(9);
            preCreate.AddGroup(5);
            preCreate.AddParameter(eElementType.GenInt, 2, false);
            preCreate.AddParameter(eElementType.GenInt, 3, false, 3);
            preCreate.AddList16(4, 2);
            preCreate.AddElement(eElementType.CScaleFloat);
            preCreate.AddReset();

            UffParPreCreate back = (UffParPreCreate)UffFiles.RoundTrip(preCreate)[0];

            Assert.Equal(9, back.ClientId);
            Assert.Equal(5, back.ElemCountTotal);
            // The two GenInt calls share one macro line. ListEntryCount comes from the original
            // pre-create, not the one read back.
            Assert.Equal(new[] { "#define UFF_GROUP_SIZE 1, 5\n", "#define UFF_GENINT_SIZE 5, 5\n", "#define UFF_LIST16_SIZE 1, 4\n",
                "#define UFF_CSCALE_FLOAT_SIZE 1, 0\n", "#define UFF_RESET_SIZE 1, 0\n", "#define UFF_GROUP_PARAMS_SIZE 5\n",
                "#define UFF_LIST_ENTRIES_SIZE 3\n" }, UffParPreCreate.GetSizeAllocMacros(back.ElementData, preCreate.ListEntryCount));
        }

        [Fact]
        public void RoundTripsVariableMappings()
        {
            UffParToApplVarMapping mapping = new UffParToApplVarMapping();
            mapping.AddMapping(1, 2, 4, 6, -100, 3, MapDirection.ReadFromVariable, MapType.UserTriggered, 31);
            // Negative bit numbers survive the round trip.
            mapping.AddMapping(0, 0, 0, 0, 0, 0, 0, 0, -1);
            mapping.AddMapping(0, 0, 0, 0, 0, 0, 0, 0, -3);

            List<ParamToApplVarMapData> read = ((UffParToApplVarMapping)UffFiles.RoundTrip(mapping)[0]).Mappings;
            ParamToApplVarMapData back = read[0];

            Assert.Equal(new object[] { (ushort)1, (ushort)2, (ushort)4, (ushort)6, -100, (ushort)3, MapDirection.ReadFromVariable, MapType.UserTriggered, 31 },
                new object[] { back.Group, back.Parameter, back.VarSize, back.VarAreaIndex, back.VarOffset, back.ApplTaskId, back.MapDirection, back.MapType, back.BitNumber });
            Assert.Equal(new[] { -1, -3 }, read.Skip(1).Select(m => m.BitNumber));
            // 124 mappings fit in one section, and the 125th is refused.
            for (int i = 3; i < 124; i++)
            {
                mapping.AddMapping(0, 0, 0, 0, 0, 0, 0, 0, 0);
            }
            Assert.Equal(eUffSecRetVal.SectionFull, mapping.AddMapping(0, 0, 0, 0, 0, 0, 0, 0, 0));
        }
    }
}
