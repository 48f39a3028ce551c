/*
 * Tests the parameter-create section and its safety subclass by filling each with every element
 * kind through FillAllElements and round-tripping both in one file. After reading, each element
 * must be sorted into its own list (Params, Lists, Hooks, CScales, CLimits) in the order it was
 * added, with its field values intact. Further tests check the tree node built from a read
 * section, SectionFull results once the section's words are used up, and the rejection of raw
 * parameter indices below 256. Expected values in object arrays carry the exact property types,
 * because boxed values are compared with Equals.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UffTool.Elements;
using UffTool.Sections;
using UffTool.UffSections;
using Xunit;

namespace UffTool.Tests
{
    public class ParCreateTests
    {
        /// <summary>
        /// Built from group and index: P1 reads back as Group 2 and ParamIndex 5 on the GenInt
        /// below. They are static and shared by all tests in the class.
        /// </summary>
        private static readonly ushort P1 = UffParCreate.GetParIdx(2, 5);
        private static readonly ushort P2 = UffParCreate.GetParIdx(3, 7);
        private static readonly ushort P3 = UffParCreate.GetParIdx(4, 9);

        /// <summary>
        /// Adds a reset first and a ready last, with 31 elements between: one group, 14 parameter
        /// kinds, 3 lists, 2 hooks, 7 CScales and 4 CLimits. That makes 33 elements in total. It
        /// returns the same instance, so the safety subclass can be filled and passed on in one
        /// expression.
        /// </summary>
        private static UffParCreate FillAllElements(UffParCreate section)
        {
            // Only the reset and ready results are asserted; the other Add results are ignored
            // here.
            Assert.Equal(eUffSecRetVal.Ok, section.AddReset());
            section.AddGroup(3, 2, 1, 0x10);
            // 0x0305 is the flags word, with bits 0, 2, 8 and 9 set. So Flags[0] and Flags[8] read
            // back true and Flags[1] false.
            section.AddGenInt(1, P1, 0x0305, 4, 0x0102, 5, 1, 9);
            section.AddFloatingPoint(2, P2, 6, 8, 3, 10, 0, 20, 11, 12, 13, 14);
            section.AddVirtualReal(3, P1, 7, 9, 4, 15, 1, 30, 16, 17);
            // 0x80000001 sets the top bit, checked as Flags[31] after reading.
            section.AddVirtualReal16(4, P2, 0x80000001, 10, 5, 18, 2, 40, 19, 20, 21, 22);
            section.AddPar16Bit(5, P3, 8, 11, 6, 23, 3, 50);
            section.AddPackedBool(6, P1, 9, 12, 7, 24, 0xF0);
            section.AddVirtualRealC(7, P2, 10, 13, 25);
            section.AddGenIntC(8, P3, 11, 14, 26);
            section.AddFloatingPointC(9, P1, 12, 15, 27);
            section.AddValuePtr(10, P2, 13, 16, 28);
            section.AddBitPtr(11, P3, 14, 17, 29);
            section.AddRaw32(12, P1, 15, 18);
            section.AddRaw16(13, P2, 16, 19);
            section.AddPar16BitC(14, P3, 17, 20, 30);
            section.AddList16(3, 2, new ushort[] { 1, 2, 3 }, new[] { P1, P2 });
            section.AddList32(2, 1, new uint[] { 70000, 80000 }, new[] { P3 });
            section.AddListFw(2, P1, new[] { P2, P3 });
            section.AddHook(3, 31, 32, 33, new[] { P1, P2, P3 });
            section.AddHookFw(1, P2, new[] { P3 });
            section.AddCScaleFloat(34, 35, 36, 37, 38, 2, new[] { P1, P2 });
            section.AddCScaleGenInt(39, 1, new[] { P3 });
            section.AddCScaleGenInt16(40, 2, new[] { P1, P2 });
            // A second CScaleGenInt16 with three targets checks that differing target counts each
            // read back in full.
            section.AddCScaleGenInt16(41, 3, new[] { P1, P2, P3 });
            section.AddCScaleVirtReal32(42, 43, 44, 3, new[] { P1, P2, P3 });
            section.AddCScaleVirtRealBoth(45, 46, 47, 48, 49, 1, new[] { P2 });
            section.AddCScaleFw(1, P3, new[] { P1 });
            section.AddCLimitFloat(1, 50, 51, new[] { P1 });
            section.AddCLimit32(2, 52, 53, new[] { P2, P3 });
            // This overload takes a List<ushort> instead of an array.
            section.AddCLimit16(54, 55, 3, new List<ushort> { P1, P2, P3 });
            section.AddCLimitFw(2, P1, new[] { P2, P3 });
            Assert.Equal(eUffSecRetVal.Ok, section.AddReady());
            return section;
        }

        [Fact]
        public void RoundTripsEveryElementKind()
        {
            // Both sections are written into one file; read[1] must come back as the safety type
            // with its own section type.
            List<UFFBase> read = UffFiles.RoundTrip(FillAllElements(new UffParCreate(17)), FillAllElements(new UffSafetyParCreate(18)));

            UffParCreate section = Assert.IsType<UffParCreate>(read[0]);
            Assert.Equal(eUFFSectionType.UFFSEC_SAFETY_PARAM_CREATE, Assert.IsType<UffSafetyParCreate>(read[1]).SectionType);
            Assert.Equal(17, section.ClientId);
            // 33 matches the element count traced in FillAllElements.
            Assert.Equal(33, section.ElemAmountTotal);
            Assert.Single(section.Resets);
            Assert.Single(section.Readys);
            // AddGroup(3, 2, 1, 0x10) reads back as ParAmount 3, Index 2 and FirstParam 1.
            Assert.Equal(new ushort[] { 3, 2, 1 }, new[] { section.Groups[0].ParAmount, section.Groups[0].Index, section.Groups[0].FirstParam });

            // Params holds only the 14 parameter kinds, in the order they were added.
            Assert.Equal(new[] { eElementType.GenInt, eElementType.FloatingPoint, eElementType.VirtualReal, eElementType.VirtualReal16,
                eElementType.Par16Bit, eElementType.PackedBool, eElementType.VirtualRealC, eElementType.GenIntC, eElementType.FloatingPointC,
                eElementType.ValuePtr, eElementType.BitPtr, eElementType.Raw32, eElementType.Raw16, eElementType.Par16BitC },
                section.Params.Select(p => p.ElementType));
            GenInt genInt = (GenInt)section.Params[0];
            Assert.Equal(new object[] { (ushort)1, (byte)5, (byte)2, 4u, (ushort)0x0102, 5u, 1u, 9u, true, false, true },
                new object[] { genInt.IntVarMemCr, genInt.ParamIndex, genInt.Group, genInt.VarOffset, genInt.DispTypeUnit, genInt.Default,
                    genInt.Min, genInt.Max, genInt.Flags[0], genInt.Flags[1], genInt.Flags[8] });
            FloatingPoint floatingPoint = (FloatingPoint)section.Params[1];
            Assert.Equal(new uint[] { 11, 12, 13, 14 },
                new[] { floatingPoint.Int2ExtMul32, floatingPoint.Ext2IntMul32, floatingPoint.Int2ExtMul16, floatingPoint.Ext2IntMul16 });
            VirtualReal16 virtualReal16 = (VirtualReal16)section.Params[3];
            Assert.True(virtualReal16.Flags[31]);
            Assert.Equal(new uint[] { 19, 20, 21, 22 },
                new[] { virtualReal16.Int2ExtMul32, virtualReal16.Int2ExtDiv32, virtualReal16.Int2ExtMul16, virtualReal16.Int2ExtDiv16 });
            Par16Bit par16Bit = (Par16Bit)section.Params[4];
            Assert.Equal(new uint[] { 23, 3, 50 }, new[] { par16Bit.Default, par16Bit.Min, par16Bit.Max });
            Assert.Equal(0xF0, ((PackedBool)section.Params[5]).ActiveBitMask);
            Assert.Equal(26u, ((GenIntC)section.Params[7]).Default);
            Assert.Equal(18u, ((Raw32)section.Params[11]).VarOffset);
            Assert.Equal(30, ((Par16BitC)section.Params[13]).Default);

            // Lists, Hooks, CScales and CLimits are each indexed in the order their elements were
            // added.
            List16 list16 = (List16)section.Lists[0];
            Assert.Equal(new ushort[] { 1, 2, 3 }, list16.Values);
            Assert.Equal(new[] { P1, P2 }, list16.ParIdx);
            Assert.Equal(new uint[] { 70000, 80000 }, ((List32)section.Lists[1]).Values);
            Assert.Equal(new[] { P2, P3 }, ((ListFw)section.Lists[2]).TgtParIdx);
            Hook hook = (Hook)section.Hooks[0];
            Assert.Equal(new uint[] { 31, 32, 33 }, new[] { hook.FWPreOffset, hook.FWPostOffsetTL, hook.FWPostOffsetBG });
            Assert.Equal(new[] { P1, P2, P3 }, hook.ParIdx);
            Assert.Equal(P2, ((HookFw)section.Hooks[1]).SrcParIdx);

            Assert.Equal(new uint[] { 35, 36, 37, 38 }, new[] { ((CScaleFloat)section.CScales[0]).Int2ExtMul32,
                ((CScaleFloat)section.CScales[0]).Ext2IntMul32, ((CScaleFloat)section.CScales[0]).Int2ExtMul16, ((CScaleFloat)section.CScales[0]).Ext2IntMul16 });
            Assert.Equal(new[] { P3 }, ((CScaleGenInt)section.CScales[1]).ParIdx);
            Assert.Equal(new[] { P1, P2 }, ((CScaleGenInt16)section.CScales[2]).ParIdx);
            Assert.Equal(new[] { P1, P2, P3 }, ((CScaleGenInt16)section.CScales[3]).ParIdx);
            Assert.Equal(44u, ((CScaleVirtReal32)section.CScales[4]).Ext2IntDiv32);
            Assert.Equal(49u, ((CScaleVirtRealBoth)section.CScales[5]).Int2ExtDiv16);
            Assert.Equal(eElementType.CScaleFw, section.CScales[6].ElementType);

            Assert.Equal(51u, ((CLimitFloat)section.CLimits[0]).Max);
            Assert.Equal(new[] { P2, P3 }, ((CLimit32)section.CLimits[1]).ParIdx);
            CLimit16 limit16 = (CLimit16)section.CLimits[2];
            Assert.Equal(new uint[] { 54, 55 }, new[] { limit16.Min, limit16.Max });
            Assert.Equal(new[] { P2, P3 }, ((CLimitFw)section.CLimits[3]).TgtParIdx);

            // The node has one child per element in the order added: Reset at 0, Group at 1, then
            // GenInt, FloatingPoint and VirtualReal, which puts VirtualReal16 at 5 and Ready at
            // 32.
            UffTreeNode node = section.GetNode();
            Assert.Equal(33, node.ChildNodes.Count);
            Assert.Equal("Reset", node.ChildNodes[0].Name);
            Assert.Equal("VirtualReal16", node.ChildNodes[5].Name);
            Assert.Contains("Int2ExtDiv16: 22", node.ChildNodes[5].ChildNodes[0].Info);
            Assert.Equal("Ready", node.ChildNodes[32].Name);
            // Each of the 31 children between reset and ready must have a first child with
            // non-empty info text.
            Assert.All(node.ChildNodes.Skip(1).Take(31), n => Assert.False(string.IsNullOrEmpty(n.ChildNodes[0].Info)));
        }

        [Fact]
        public void ReportsSectionFullWhenItsWordsAreUsed()
        {
            UffParCreate section = new UffParCreate(1);
            // Capacity is counted in words. After 61 GenInts a Raw32 still fits, but another
            // GenInt does not, and neither does a ready after the second Raw32.
            for (int i = 0; i < 61; i++)
            {
                Assert.Equal(eUffSecRetVal.Ok, section.AddGenInt(0, P1, 0, 0, 0, 0, 0, 0));
            }
            Assert.Equal(eUffSecRetVal.Ok, section.AddRaw32(0, P1, 0, 0));
            Assert.Equal(eUffSecRetVal.SectionFull, section.AddGenInt(0, P1, 0, 0, 0, 0, 0, 0));
            Assert.Equal(eUffSecRetVal.Ok, section.AddRaw32(0, P1, 0, 0));
            Assert.Equal(eUffSecRetVal.SectionFull, section.AddReady());
            // The rejected adds leave the section unchanged, so 61 GenInts plus 2 Raw32s give 63
            // params on read-back.
            Assert.Equal(63, ((UffParCreate)UffFiles.RoundTrip(section)[0]).Params.Count);
        }

        [Fact]
        public void RejectsParameterIndicesBelow256()
        {
            UffParCreate section = new UffParCreate(1);
            // A raw index of 255 throws a plain Exception whose message contains the value.
            Exception e = Assert.Throws<Exception>(() => section.AddGenInt(0, 255, 0, 0, 0, 0, 0, 0));
            Assert.Contains("255", e.Message);
            // The same check applies to other element kinds, here with index 17.
            Assert.Throws<Exception>(() => section.AddVirtualRealC(0, 17, 0, 0, 0));
        }
    }
}
