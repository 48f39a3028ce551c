/*
 * Builds, parses and displays one parameter-creation section of a .uff file for a single network
 * node. Elements arrive in one of two ways. The Add methods build an element, ask
 * SectionFullChecker whether its Data still fits under the 497-entry limit, and if so store it in
 * one of eight per-category lists. DeSerialize reads a count, the client id and then that many
 * type-tagged elements from a BinaryReader. The private Serialize flattens the lists into
 * ClientData, with the count and ClientId packed into the first entry, and both the public
 * Serialize and DeSerialize call it before handing off to the base class. fixedHeaderLength and
 * ElemAmountTotal are the shared state: each successful Add raises both, and fixedHeaderLength
 * sets the size of ClientData.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

using UffTool.Elements;
using UffTool.UffSections;

namespace UffTool.Sections
{
    /// <summary>
    /// class refers to .uff section
    /// </summary>
    public class UffParCreate : UFFBase
    {
        /// <summary>
        /// Basic length of service data
        /// </summary>
        private int fixedHeaderLength = MainHeader.ClientDataLength;
        /// <summary>
        /// Resets 
        /// </summary>
        public List<ResetElem> Resets;
        /// <summary>
        /// Number of all created elements in the section
        /// </summary>
        public ushort ElemAmountTotal { get; private set; }
        /// <summary>
        /// Network node identifier
        /// </summary>
        public ushort ClientId { get; private set; }
        /// <summary>
        /// Groups 
        /// </summary>
        public List<Group> Groups { get; private set; }
        /// <summary>
        /// Params 
        /// </summary>
        public List<ElemHeader> Params { get; private set; }
        /// <summary>
        /// Lists 
        /// </summary>
        public List<ElemHeader> Lists { get; private set; }
        /// <summary>
        /// Hooks 
        /// </summary>
        public List<ElemHeader> Hooks { get; private set; }
        /// <summary>
        /// CScales 
        /// </summary>
        public List<ElemHeader> CScales { get; private set; }
        /// <summary>
        /// CLimits 
        /// </summary>
        public List<ElemHeader> CLimits { get; private set; }
        /// <summary>
        /// Readys 
        /// </summary>
        public List<ReadyElem> Readys { get; private set; }


        /// <summary>
        /// Creates an empty parameter definition section for the network node
        /// </summary>
        /// <param name="clientId"></param>
        public UffParCreate(ushort clientId)
        {
            // The section type is fixed here. ElemAmountTotal starts at 0 and fixedHeaderLength at
            // MainHeader.ClientDataLength through its field initializer, so the first Add is
            // checked against that base length.
            sectionType = eUFFSectionType.UFFSEC_PAR_CREATE;
            ClientId = clientId;
            // All eight lists start empty rather than null, so GetNode, Serialize and the Add
            // methods can iterate or append to them right away.
            Resets = new List<ResetElem>();
            Groups = new List<Group>();
            Params = new List<ElemHeader>();
            Lists = new List<ElemHeader>();
            Hooks = new List<ElemHeader>();
            CScales = new List<ElemHeader>();
            CLimits = new List<ElemHeader>();
            Readys = new List<ReadyElem>();
        }

        /// <summary>
        /// node for .uffview
        /// </summary>
        /// <returns></returns>
        public override UffTreeNode GetNode()
        {            
            // The section's own node carries NodeName, which includes the element count and
            // ClientId. Children follow in the same category order that Serialize writes to
            // ClientData, not the order in which the elements were added.
            UffTreeNode myNode = new UffTreeNode(NodeName, NodeInfo);
            // Resets are added directly as one leaf each with their own name and info, unlike the
            // ElemHeader lists below that go through TreeChildAdd.
            Resets.ForEach(s => myNode.AddChildNode(new UffTreeNode(s.NodeName, s.NodeInfo)));
            Groups.ForEach(g => TreeChildAdd(g, myNode));

            // Params, Lists, Hooks, CScales and CLimits hold ElemHeader items, and each one
            // becomes a two-level node through TreeChildAdd.
            Params.ForEach(p => TreeChildAdd(p, myNode));
            Lists.ForEach(l => TreeChildAdd(l, myNode));
            Hooks.ForEach(h => TreeChildAdd(h, myNode));
            CScales.ForEach(c => TreeChildAdd(c,myNode));
            CLimits.ForEach(cl => TreeChildAdd(cl,myNode));
            // Readys come last as single leaves, matching their position at the end of ClientData.
            Readys.ForEach(rd => myNode.AddChildNode(new UffTreeNode(rd.NodeName, rd.NodeInfo)));
            return myNode;
        }
        /// <summary>
        /// adding children for tree
        /// </summary>
        /// <param name="elHeader"></param>
        /// <param name="mainTreeNode"></param>
        private static void TreeChildAdd(ElemHeader elHeader, UffTreeNode mainTreeNode)
        {
            // The element node shows only its name with empty info text. Its NodeInfo goes into an
            // unnamed child node beneath it, so every element of these categories adds two nodes
            // to the tree.
            UffTreeNode elemNode = new UffTreeNode(elHeader.NodeName, "");
            elemNode.AddChildNode(new UffTreeNode("", elHeader.NodeInfo));
            mainTreeNode.AddChildNode(elemNode);
        }


        /// <summary>
        /// data serialization
        /// </summary>
        /// <param name="writer"></param>
        public override void Serialize(BinaryWriter writer)
        {
            // ClientData is rebuilt from the current lists first, so it matches every element
            // added so far by the time base.Serialize runs.
            Serialize();   //Execute serialization of internal data
            base.Serialize(writer);
        }
        /// <summary>
        /// data deserialization
        /// </summary>
        /// <param name="reader"></param>
        public override void DeSerialize(BinaryReader reader)
        {            
            // The body starts with two 16-bit values: the total element count, which bounds the
            // loop below, and the node id, which replaces the one given to the constructor. The
            // lists and fixedHeaderLength are not cleared on entry, so reading into an instance
            // that already holds elements appends to them.
            ElemAmountTotal = reader.ReadUInt16();
            ClientId = reader.ReadUInt16();

            // startIdx counts parsed elements. With a count of 0 the loop is skipped and
            // fixedHeaderLength keeps its earlier value.
            int startIdx = 0;
            
            while (startIdx < ElemAmountTotal)
            {
                // Each element starts with a 16-bit type tag and a 16-bit length. The tag picks a
                // case below, and the element object reads the rest of its own body from the
                // reader.
                eElementType eElemType = (eElementType)reader.ReadUInt16();
                ushort elemLength = reader.ReadUInt16();
                // ClientData is sized from fixedHeaderLength, so each element's length field adds
                // half its value here, rounded down by integer division. A length of 14 adds 7
                // entries, and a length of 15 also adds 7. elemLength is used only for this
                // sizing; the reader is never advanced by it.
                fixedHeaderLength += elemLength / 2;

                switch (eElemType)
                {
                    // sorting outs special and group services, no DataBoards
                    case eElementType.Ready:
                        // Ready and Reset read nothing after their type and length, so the element
                        // is stored exactly as its default constructor built it.
                        Readys.Add(new ReadyElem());                                                                                                                                             
                        break;
                    case eElementType.Reset:
                        // Like Ready, nothing further is read from the stream, and the element
                        // goes to Resets.
                        Resets.Add(new ResetElem());                        
                        break;
                    case eElementType.Group:
                        // Group reads its own body. Afterward the reader must sit on the next
                        // element's type tag, because nothing here skips ahead using elemLength.
                        Group group = new Group();
                        group.DeSerialize(reader);
                        Groups.Add(group);
                        break;

                    // Params inside
                    case eElementType.GenInt:

                        // Every parameter type from here through Raw16 shares the Params list, so
                        // their kinds are told apart only by the concrete type of each stored
                        // object.
                        GenInt genInt = new GenInt();
                        genInt.DeSerialize(reader);
                        Params.Add(genInt);
                        break;
                    case eElementType.FloatingPoint:

                        // FloatingPoint goes to Params next to the integer types, in stream order.
                        FloatingPoint floatingPoint = new FloatingPoint();
                        floatingPoint.DeSerialize(reader);
                        Params.Add(floatingPoint);
                        break;
                    case eElementType.VirtualReal:

                        VirtualReal virtualReal = new VirtualReal();
                        virtualReal.DeSerialize(reader);
                        Params.Add(virtualReal);
                        break;
                    case eElementType.Par16Bit:

                        Par16Bit par16Bit = new Par16Bit();
                        par16Bit.DeSerialize(reader);
                        Params.Add(par16Bit);
                        break;
                    case eElementType.PackedBool:

                        PackedBool packedBool = new PackedBool();
                        packedBool.DeSerialize(reader);
                        Params.Add(packedBool);
                        break;
                    case eElementType.VirtualReal16:
                        
                        VirtualReal16 virtualReal16 = new VirtualReal16();
                        virtualReal16.DeSerialize(reader);
                        Params.Add(virtualReal16);                        
                        break;
                    case eElementType.ValuePtr:
                        
                        // Pointer-style parameters such as ValuePtr and BitPtr are stored in
                        // Params as well, not in a list of their own.
                        ValuePtr valuePtr = new ValuePtr();
                        valuePtr.DeSerialize(reader);
                        Params.Add(valuePtr);                        
                        break;
                    case eElementType.GenIntC:
                        
                        GenIntC genIntC = new GenIntC();
                        genIntC.DeSerialize(reader);
                        Params.Add(genIntC);                        
                        break;
                    case eElementType.FloatingPointC:
                        
                        FloatingPointC floatingPointC = new FloatingPointC();
                        floatingPointC.DeSerialize(reader);
                        Params.Add(floatingPointC);                        
                        break;
                    case eElementType.VirtualRealC:

                        VirtualRealC virtualRealC = new VirtualRealC();
                        virtualRealC.DeSerialize(reader);
                        Params.Add(virtualRealC);                        
                        break;
                    case eElementType.Par16BitC:
                        
                        Par16BitC par16BitC = new Par16BitC();
                        par16BitC.DeSerialize(reader);
                        Params.Add(par16BitC);                        
                        break;
                    case eElementType.BitPtr:

                        BitPtr bitPtr = new BitPtr();
                        bitPtr.DeSerialize(reader);
                        Params.Add(bitPtr);                        
                        break;
                    case eElementType.Raw32:

                         // Raw32 and Raw16 also go to Params, so a later Serialize writes them
                         // together with the other parameters, right after Groups.
                         Raw32 raw32 = new Raw32();
                         raw32.DeSerialize(reader);
                         Params.Add(raw32);                         
                        break;
                    case eElementType.Raw16:

                        Raw16 raw16 = new Raw16();
                        raw16.DeSerialize(reader);
                        Params.Add(raw16);                        
                        break;
                    
                    // Lists inside
                    case eElementType.List16:
                        // List16, List32 and ListFw all go to Lists in the order read.
                        List16 list16 = new List16();

                        list16.DeSerialize(reader);
                        Lists.Add(list16);                        
                        break;
                    case eElementType.List32:

                        List32 list32 = new List32();
                        list32.DeSerialize(reader);
                        Lists.Add(list32);                        
                        break;
                    case eElementType.ListFw:

                        ListFw listFw = new ListFw();
                        listFw.DeSerialize(reader);
                        Lists.Add(listFw);                        
                        break;
                    
                    // Hooks inside
                    case eElementType.Hook:
                        
                        // Hook and HookFw share the Hooks list.
                        Hook hook = new Hook();
                        hook.DeSerialize(reader);
                        Hooks.Add(hook);  
                        break;
                    case eElementType.HookFw:
                        
                        HookFw hookFw = new HookFw();
                        hookFw.DeSerialize(reader);
                        Hooks.Add(hookFw);                        
                        break;

                    // CScales inside
                    case eElementType.CScaleFloat:
                        
                        // All scale variants land in CScales in stream order. A later Serialize
                        // writes them after all Params, Lists and Hooks, wherever they appeared in
                        // the stream.
                        CScaleFloat FScale = new CScaleFloat();
                        FScale.DeSerialize(reader);
                        CScales.Add(FScale);
                        
                        break;
                    case eElementType.CScaleGenInt:
                        
                        CScaleGenInt GIScale = new CScaleGenInt();
                        GIScale.DeSerialize(reader);
                        CScales.Add(GIScale);                        
                        break;
                    case eElementType.CScaleGenInt16:
                        
                        CScaleGenInt16 GI16Scale = new CScaleGenInt16();
                        GI16Scale.DeSerialize(reader);
                        CScales.Add(GI16Scale);                        
                        break;
                    case eElementType.CScaleVirtReal32:
                        
                        CScaleVirtReal32 VR32Scale = new CScaleVirtReal32();
                        VR32Scale.DeSerialize(reader);
                        CScales.Add(VR32Scale);                        
                        break;
                    case eElementType.CScaleVirtRealBoth:
                        
                        CScaleVirtRealBoth VRScale = new CScaleVirtRealBoth();
                        VRScale.DeSerialize(reader);
                        CScales.Add(VRScale);                        
                        break;
                    case eElementType.CScaleFw:
                        
                        // CScaleFw is the only element here whose type is passed to its
                        // constructor. AddCScaleFw passes the same value.
                        CScaleFw FwScale = new CScaleFw(eElementType.CScaleFw);
                        FwScale.DeSerialize(reader);
                        CScales.Add(FwScale);                        
                        break;

                    // CLimits inside
                    case eElementType.CLimitFloat:                        

                        // The limit variants, including CLimitFw, go to CLimits, which Serialize
                        // writes after the scales.
                        CLimitFloat FLim = new CLimitFloat();
                        FLim.DeSerialize(reader);
                        CLimits.Add(FLim);                        
                        break;
                    case eElementType.CLimit32:
                        
                        CLimit32 Lim32 = new CLimit32();
                        Lim32.DeSerialize(reader);
                        CLimits.Add(Lim32);                        
                        break;
                    case eElementType.CLimit16:
                        
                        CLimit16 Lim16 = new CLimit16();
                        Lim16.DeSerialize(reader);
                        CLimits.Add(Lim16);                        
                        break;
                    case eElementType.CLimitFw:
                        
                        CLimitFw FwLim = new CLimitFw();
                        FwLim.DeSerialize(reader);
                        CLimits.Add(FwLim);                        
                        break;

                    // StringId and StringPtr share the default branch, so they stop parsing with
                    // an exception just like any unknown tag. Elements read before the throw stay
                    // in their lists, and fixedHeaderLength keeps the lengths already added.
                    case eElementType.StringId:
                    case eElementType.StringPtr:
                    default:
                        throw new Exception("Element type " + eElemType + " is not supported");
                }
                // One increment per element of any type, so the loop reads exactly ElemAmountTotal
                // elements, or none when the count is 0.
                startIdx++;   // number of counted elements
            }

            // ClientData is rebuilt from the parsed lists before base.DeSerialize continues with
            // the same reader, which by now is positioned right after the last element.
            Serialize();
            base.DeSerialize(reader);
        }

        /// <summary>
        /// node name for tree
        /// </summary>
        public override string NodeName
        {
            // Joins the section type's enum name with the text from Name. For a count of 3 and
            // ClientId 18 this is the type name followed by a tab and "ElmtAmnt: 3, ClientId: 18".
            get { return sectionType + Name(); }
        }
        /// <summary>
        /// node short info for tree
        /// </summary>
        public override string NodeInfo
        {
            // All of the section's detail is in NodeName, so the info text stays empty.
            get { return ""; }
        }

        /// <summary>
        /// service indentation string
        /// </summary>
        /// <returns></returns>
        private string Name()
        {
            // Shows the current ElemAmountTotal and ClientId. The leading tab separates them from
            // the section type in NodeName.
            return "\tElmtAmnt: " + ElemAmountTotal + ", ClientId: " + ClientId;
        }

        /// <summary>
        /// internal data initialization
        /// </summary>
        private void Serialize()
        {
            // i walks ClientData. Entry 0 holds the header, and element data starts at index 1.
            int i = 0;

            // A new array with fixedHeaderLength entries is made on every call. That length must
            // cover one header entry plus all element Data, otherwise the loops below throw
            // IndexOutOfRangeException. Entries left over stay 0.
            ClientData = new uint[fixedHeaderLength];

            // The header packs ElemAmountTotal into the low 16 bits and ClientId into the high 16
            // bits: a count of 3 with ClientId 0x12 gives 0x00120003.
            ClientData[i] = ElemAmountTotal;
            // i++ uses index 0 for this OR and only then moves to 1. The count written on the line
            // above is kept, and ClientId is merged into the same entry.
            ClientData[i++] |= (uint)ClientId << 16;

            // Element data is concatenated by category in a fixed order: Resets, Groups, Params,
            // Lists, Hooks, CScales, CLimits, then Readys. The order of Add calls does not matter,
            // and each element's Data is copied entry by entry.
            foreach (uint d in Resets.SelectMany(s => s.Data))
            {
                ClientData[i++] = d;
            }

            // Groups follow directly after all Reset data, with no separator or per-category
            // count, so the category boundaries are not marked in ClientData.
            foreach (uint d in Groups.SelectMany(g => g.Data))
            {
                ClientData[i++] = d;
            }

            // Params is a mixed list, so the different parameter types are written in the order
            // they were added or read.
            foreach (uint d in Params.SelectMany(p => p.Data))
            {
                ClientData[i++] = d;
            }

            foreach (uint d in Lists.SelectMany(l => l.Data))
            {
                ClientData[i++] = d;
            }

            foreach (uint d in Hooks.SelectMany(h => h.Data))
            {
                ClientData[i++] = d;
            }

            foreach (uint d in CScales.SelectMany(c => c.Data))
            {
                ClientData[i++] = d;
            }

            foreach (uint d in CLimits.SelectMany(cl => cl.Data))
            {
                ClientData[i++] = d;
            }

            // Readys always end the data, after every other category, matching their place in
            // GetNode.
            foreach (uint d in Readys.SelectMany(rd => rd.Data))
            {
                ClientData[i++] = d;
            }
        }        

        #region Managing section by element type creation and placement
                
        /// <summary>
        /// checker of section fullness
        /// </summary>
        /// <param name="dataLen"></param>
        /// <returns></returns>
        private bool SectionFullChecker(int dataLen)
        {
            // An element fits when its length is at most the room left below 497 entries. With
            // fixedHeaderLength at 490, a 7-entry element fits and brings it to 497, after which
            // any element of nonzero length is refused. The subtraction is done in int, so a
            // fixedHeaderLength above 497 gives negative room and refuses every element.
            if ((497 - fixedHeaderLength) >= dataLen)
            {
                // Both counters are updated here, before the caller stores the element. Every Add
                // method stores it right after a true result, which keeps the count, the list
                // contents and fixedHeaderLength in step.
                ElemAmountTotal++;   // number of all existing elements increment
                fixedHeaderLength += dataLen; // create rest part of UFF 58
                return true;
            }
            else
            {
                // Neither counter changes on refusal, so a refused call leaves the section as it
                // was, and it can still accept smaller elements later.
                return false;
            }
        }

        #region Special and Group Services
        /// <summary>
        /// for ResetElem addition
        /// </summary>
        /// <returns></returns>
        public eUffSecRetVal AddReset()
        {
            // The element is built before the check because its Data length decides whether it
            // fits. When the section is full, the element is simply dropped.
            ResetElem rEl = new ResetElem();

            // Every Add method follows this pattern: SectionFull means nothing changed, and Ok
            // means the element is now counted, sized into fixedHeaderLength and stored in its
            // list.
            if (SectionFullChecker(rEl.Data.Length) == false)
            {
                return eUffSecRetVal.SectionFull;
            }
            else
            {
                Resets.Add(rEl);
                return eUffSecRetVal.Ok;
            }
        }

        /// <summary>
        /// for ReadyElem 
        /// </summary>
        /// <returns></returns>
        public eUffSecRetVal AddReady()
        {
            // Readys end up last in ClientData even when they are added first.
            ReadyElem rEl = new ReadyElem();

            if (SectionFullChecker(rEl.Data.Length) == false)
            {
                return eUffSecRetVal.SectionFull;
            }
            else
            {
                Readys.Add(rEl);
                return eUffSecRetVal.Ok;
            }
        }
        
        /// <summary>
        /// for Group 
        /// </summary>
        /// <param name="parAmount"></param>
        /// <param name="groupIndex"></param>
        /// <param name="firstPar"></param>
        /// <param name="flags"></param>
        /// <returns></returns>
        public eUffSecRetVal AddGroup(ushort parAmount, ushort groupIndex, ushort firstPar, uint flags)
        {
            // The arguments go straight to the Group constructor, and the fit check uses the Data
            // length that construction produces.
            Group group =new Group(parAmount, groupIndex, firstPar, flags);
            
            if (SectionFullChecker(group.Data.Length) == false)
            {
                return eUffSecRetVal.SectionFull;
            }
            else
            {
                Groups.Add(group);
                return eUffSecRetVal.Ok;
            }
        }

        #region Databoards
        #region Lists addition
        /// <summary>
        /// for List16
        /// </summary>
        /// <param name="valueAmount"></param>
        /// <param name="parAmount"></param>
        /// <param name="values"></param>
        /// <param name="parIdx"></param>
        /// <returns></returns>
        public eUffSecRetVal AddList16(ushort valueAmount, ushort parAmount, ushort[] values, ushort[] parIdx)
        {
            // The value and index arrays are passed to List16 as given. How much room the element
            // takes, and so whether it fits, depends on what its constructor puts in Data.
            List16 list16 = new List16(valueAmount, parAmount, values, parIdx);
            if (SectionFullChecker(list16.Data.Length) == false)
            {
                return eUffSecRetVal.SectionFull;
            }
            else
            {
                Lists.Add(list16);
                return eUffSecRetVal.Ok;
            }
        }
        /// <summary>
        /// for List32
        /// </summary>
        /// <param name="valueAmount"></param>
        /// <param name="parAmount"></param>
        /// <param name="values"></param>
        /// <param name="parIdx"></param>
        /// <returns></returns>
        public eUffSecRetVal AddList32(ushort valueAmount, ushort parAmount, uint[] values, ushort[] parIdx)
        {
            // Same as AddList16, but the values are 32-bit, so the element's Data length, and with
            // it the room it needs, can differ for the same counts.
            List32 list32 = new List32(valueAmount, parAmount, values, parIdx);
            if (SectionFullChecker(list32.Data.Length) == false)
            {
                return eUffSecRetVal.SectionFull;
            }
            else
            {
                Lists.Add(list32);
                return eUffSecRetVal.Ok;
            }
        }
        #endregion

        #region CScales addition
        /// <summary>
        /// for CScaleFloat
        /// </summary>
        /// <param name="dispTypeUnit"></param>
        /// <param name="int2ExtMul32"></param>
        /// <param name="ext2IntMul32"></param>
        /// <param name="int2ExtMul16"></param>
        /// <param name="ext2IntMul16"></param>
        /// <param name="parAmount"></param>
        /// <param name="parIdx"></param>
        /// <returns></returns>
        public eUffSecRetVal AddCScaleFloat(ushort dispTypeUnit, uint int2ExtMul32, uint ext2IntMul32, uint int2ExtMul16,
            uint ext2IntMul16, ushort parAmount, ushort[] parIdx)
        {
            // The multiplier arguments go unchanged to CScaleFloat. On success the element joins
            // CScales, which Serialize writes after Params, Lists and Hooks.
            CScaleFloat cScaleFloat = new CScaleFloat(dispTypeUnit, int2ExtMul32, ext2IntMul32, int2ExtMul16, 
                ext2IntMul16, parAmount, parIdx);
            if (SectionFullChecker(cScaleFloat.Data.Length) == false)
            {
                return eUffSecRetVal.SectionFull;
            }
            else
            {
                CScales.Add(cScaleFloat);
                return eUffSecRetVal.Ok;
            }
        }
        /// <summary>
        /// for CScaleGenInt
        /// </summary>
        /// <param name="dispTypeUnit"></param>
        /// <param name="parAmount"></param>
        /// <param name="parIdx"></param>
        /// <returns></returns>
        public eUffSecRetVal AddCScaleGenInt(ushort dispTypeUnit, ushort parAmount, ushort[] parIdx)
        {
            // Only a display unit, a count and the parameter indices are taken here. The resulting
            // Data length is what the fit check compares against the remaining room.
            CScaleGenInt cScaleGenInt = new CScaleGenInt(dispTypeUnit, parAmount, parIdx);
            if (SectionFullChecker(cScaleGenInt.Data.Length) == false)
            {
                return eUffSecRetVal.SectionFull;
            }
            else
            {
                CScales.Add(cScaleGenInt);
                return eUffSecRetVal.Ok;
            }
        }
        /// <summary>
        /// for CScaleGenInt16
        /// </summary>
        /// <param name="dispTypeUnit"></param>
        /// <param name="parAmount"></param>
        /// <param name="parIdx"></param>
        /// <returns></returns>
        public eUffSecRetVal AddCScaleGenInt16(ushort dispTypeUnit, ushort parAmount, ushort[] parIdx)
        {
            // The 16-bit counterpart of AddCScaleGenInt. It takes the same arguments and is stored
            // in the same CScales list.
            CScaleGenInt16 cScaleGenInt16 = new CScaleGenInt16(dispTypeUnit, parAmount, parIdx);
            if (SectionFullChecker(cScaleGenInt16.Data.Length) == false)
            {
                return eUffSecRetVal.SectionFull;
            }
            else
            {
                CScales.Add(cScaleGenInt16);
                return eUffSecRetVal.Ok;
            }
        }
        /// <summary>
        /// for CScaleVirtReal32
        /// </summary>
        /// <param name="dispTypeUnit"></param>
        /// <param name="int2ExtMul32"></param>
        /// <param name="ext2IntDiv32"></param>
        /// <param name="parAmount"></param>
        /// <param name="parIdx"></param>
        /// <returns></returns>
        public eUffSecRetVal AddCScaleVirtReal32(ushort dispTypeUnit, uint int2ExtMul32, uint ext2IntDiv32,
            ushort parAmount, ushort[] parIdx)
        {
            // The multiplier and divider are passed in this order to CScaleVirtReal32, and the
            // element shares CScales with the other scale types.
            CScaleVirtReal32 cScaleVR32 = new CScaleVirtReal32(dispTypeUnit, int2ExtMul32, ext2IntDiv32, parAmount, parIdx);
            if (SectionFullChecker(cScaleVR32.Data.Length) == false)
            {
                return eUffSecRetVal.SectionFull;
            }
            else
            {
                CScales.Add(cScaleVR32);
                return eUffSecRetVal.Ok;
            }
        }
        /// <summary>
        /// for CScaleVirtRealBoth
        /// </summary>
        /// <param name="dispTypeUnit"></param>
        /// <param name="int2ExtMul32"></param>
        /// <param name="int2ExtDiv32"></param>
        /// <param name="int2ExtMul16"></param>
        /// <param name="int2ExtDiv16"></param>
        /// <param name="parAmount"></param>
        /// <param name="parIdx"></param>
        /// <returns></returns>
        public eUffSecRetVal AddCScaleVirtRealBoth(ushort dispTypeUnit, uint int2ExtMul32, uint int2ExtDiv32,
            uint int2ExtMul16, uint int2ExtDiv16, ushort parAmount, ushort[] parIdx)
        {
            // Takes 32-bit and 16-bit multiplier/divider pairs together, so it is a single element
            // covering both widths, stored once in CScales.
            CScaleVirtRealBoth cScaleVRBoth = new CScaleVirtRealBoth(dispTypeUnit, int2ExtMul32, int2ExtDiv32,
                int2ExtMul16, int2ExtDiv16, parAmount, parIdx);
            if (SectionFullChecker(cScaleVRBoth.Data.Length) == false)
            {
                return eUffSecRetVal.SectionFull;
            }
            else
            {
                CScales.Add(cScaleVRBoth);
                return eUffSecRetVal.Ok;
            }
        }
        #endregion

        #region CLimits addition
        /// <summary>
        /// for CLimitFloat
        /// </summary>
        /// <param name="parAmount"></param>
        /// <param name="min"></param>
        /// <param name="max"></param>
        /// <param name="parIdx"></param>
        /// <returns></returns>
        public eUffSecRetVal AddCLimitFloat(ushort parAmount, uint min, uint max, ushort[] parIdx)
        {
            // Stored in CLimits, so Serialize writes it after all scales and before the Readys.
            CLimitFloat cLimit = new CLimitFloat(parAmount, min, max, parIdx);
            if (SectionFullChecker(cLimit.Data.Length) == false)
            {
                return eUffSecRetVal.SectionFull;
            }
            else
            {
                CLimits.Add(cLimit);
                return eUffSecRetVal.Ok;
            }
        }
        /// <summary>
        /// for CLimit32
        /// </summary>
        /// <param name="parAmount"></param>
        /// <param name="min"></param>
        /// <param name="max"></param>
        /// <param name="parIdx"></param>
        /// <returns></returns>
        public eUffSecRetVal AddCLimit32(ushort parAmount, uint min, uint max, ushort[] parIdx)
        {
            // The arguments match AddCLimitFloat, but the element is a CLimit32, so its type tag
            // and stored form differ.
            CLimit32 cLimit = new CLimit32(parAmount, min, max, parIdx);
            if (SectionFullChecker(cLimit.Data.Length) == false)
            {
                return eUffSecRetVal.SectionFull;
            }
            else
            {
                CLimits.Add(cLimit);
                return eUffSecRetVal.Ok;
            }
        }
        /// <summary>
        /// for CLimit16
        /// </summary>
        /// <param name="min"></param>
        /// <param name="max"></param>
        /// <param name="parAmount"></param>
        /// <param name="parIdx"></param>
        /// <returns></returns>
        public eUffSecRetVal AddCLimit16(uint min, uint max, ushort parAmount, List<ushort> parIdx)
        {
            // Unlike the other Add methods, this one takes a List and copies it to an array with
            // List.ToArray. A null list throws NullReferenceException before the fit check, and
            // later changes to the caller's list do not reach the new element.
            CLimit16 cLimit = new CLimit16(min, max, parAmount, parIdx.ToArray());
            if (SectionFullChecker(cLimit.Data.Length) == false)
            {
                return eUffSecRetVal.SectionFull;
            }
            else
            {
                CLimits.Add(cLimit);
                return eUffSecRetVal.Ok;
            }
        }
        #endregion

        /// <summary>
        /// for Hook
        /// </summary>
        /// <param name="parAmount"></param>
        /// <param name="fwPreOffset"></param>
        /// <param name="fwPostOffsetTL"></param>
        /// <param name="fwPostOffsetBG"></param>
        /// <param name="parIdx"></param>
        /// <returns></returns>
        public eUffSecRetVal AddHook(ushort parAmount, uint fwPreOffset, uint fwPostOffsetTL,
            uint fwPostOffsetBG, ushort[] parIdx)
        {
            // Hooks holds both Hook and HookFw, so this and AddHookFw share one list and one place
            // in ClientData.
            Hook hook = new Hook(parAmount, fwPreOffset, fwPostOffsetTL, fwPostOffsetBG, parIdx);
            if (SectionFullChecker(hook.Data.Length) == false)
            {
                return eUffSecRetVal.SectionFull;
            }
            else
            {
                Hooks.Add(hook);
                return eUffSecRetVal.Ok;
            }
        }
        #endregion

        #region Params addition
        /// <summary>
        /// for VirtualReal
        /// </summary>
        /// <param name="intVarMemCr"></param>
        /// <param name="parIdx"></param>
        /// <param name="flags"></param>
        /// <param name="varOffset"></param>
        /// <param name="dispTypeUnit"></param>
        /// <param name="defaultVal"></param>
        /// <param name="min"></param>
        /// <param name="max"></param>
        /// <param name="int2ExtMul32"></param>
        /// <param name="int2ExtDiv32"></param>
        /// <returns></returns>
        public eUffSecRetVal AddVirtualReal(ushort intVarMemCr, ushort parIdx, uint flags, uint varOffset,
            ushort dispTypeUnit, uint defaultVal, uint min, uint max, uint int2ExtMul32, 
            uint int2ExtDiv32)
        {
            // VirtualReal goes into Params with every other parameter type. Each parameter Add
            // builds its element from the given fields and shares the same fit check; only the
            // concrete type, and so the Data length, differs.
            VirtualReal virtualReal = new VirtualReal(intVarMemCr, parIdx, flags, varOffset, dispTypeUnit,
                defaultVal, min, max, int2ExtMul32, int2ExtDiv32);
            if (SectionFullChecker(virtualReal.Data.Length) == false)
            {
                return eUffSecRetVal.SectionFull;
            }
            else
            {
                Params.Add(virtualReal);
                return eUffSecRetVal.Ok;
            }
        }
        /// <summary>
        /// for VirtualReal16
        /// </summary>
        /// <param name="intVarMemCr"></param>
        /// <param name="parIdx"></param>
        /// <param name="flags"></param>
        /// <param name="varOffset"></param>
        /// <param name="dispTypeUnit"></param>
        /// <param name="defaultVal"></param>
        /// <param name="min"></param>
        /// <param name="max"></param>
        /// <param name="int2ExtMul32"></param>
        /// <param name="int2ExtDiv32"></param>
        /// <param name="int2ExtMul16"></param>
        /// <param name="int2ExtDiv16"></param>
        /// <returns></returns>
        public eUffSecRetVal AddVirtualReal16(ushort intVarMemCr, ushort parIdx, uint flags, uint varOffset,
            ushort dispTypeUnit, uint defaultVal, uint min, uint max, uint int2ExtMul32, uint int2ExtDiv32,
            uint int2ExtMul16, uint int2ExtDiv16)
        {
            // Takes the 32-bit multiplier/divider pair plus a 16-bit pair, so a VirtualReal16 may
            // need more room than a VirtualReal built from the same other fields.
            VirtualReal16 virtualReal16 = new VirtualReal16(intVarMemCr, parIdx, flags, varOffset, dispTypeUnit,
                defaultVal, min, max, int2ExtMul32, int2ExtDiv32, int2ExtMul16, int2ExtDiv16);
            if (SectionFullChecker(virtualReal16.Data.Length) == false)
            {
                return eUffSecRetVal.SectionFull;
            }
            else
            {
                Params.Add(virtualReal16);
                return eUffSecRetVal.Ok;
            }
        }
        /// <summary>
        /// for VirtualRealC
        /// </summary>
        /// <param name="intVarMemCr"></param>
        /// <param name="parIdx"></param>
        /// <param name="flags"></param>
        /// <param name="varOffset"></param>
        /// <param name="defaultVal"></param>
        /// <returns></returns>
        public eUffSecRetVal AddVirtualRealC(ushort intVarMemCr, ushort parIdx, uint flags, uint varOffset, uint defaultVal)
        {
            // The C variants take only memory, index, flags, offset and a default, with no unit,
            // limits or scaling, so they are usually shorter than their full counterparts.
            VirtualRealC virtualRealC = new VirtualRealC(intVarMemCr, parIdx, flags, varOffset, defaultVal);
            if (SectionFullChecker(virtualRealC.Data.Length) == false)
            {
                return eUffSecRetVal.SectionFull;
            }
            else
            {
                Params.Add(virtualRealC);
                return eUffSecRetVal.Ok;
            }
        }
        /// <summary>
        /// for Genint
        /// </summary>
        /// <param name="intVarMemCr"></param>
        /// <param name="parIdx"></param>
        /// <param name="flags"></param>
        /// <param name="varOffset"></param>
        /// <param name="dispTypeUnit"></param>
        /// <param name="defaultVal"></param>
        /// <param name="min"></param>
        /// <param name="max"></param>
        /// <returns></returns>
        public eUffSecRetVal AddGenInt(ushort intVarMemCr, ushort parIdx, uint flags, uint varOffset, 
            ushort dispTypeUnit, uint defaultVal, uint min, uint max)
        {
            // GenInt takes 32-bit default, min and max values, unlike AddPar16Bit, which takes
            // 16-bit ones for the same roles.
            GenInt genInt = new GenInt(intVarMemCr, parIdx, flags, varOffset, dispTypeUnit, defaultVal, min, max);
            if (SectionFullChecker(genInt.Data.Length) == false)
            {
                return eUffSecRetVal.SectionFull;
            }
            else
            {
                Params.Add(genInt);
                return eUffSecRetVal.Ok;
            }
        }
        /// <summary>
        /// for GenIntC
        /// </summary>
        /// <param name="intVarMemCr"></param>
        /// <param name="parIdx"></param>
        /// <param name="flags"></param>
        /// <param name="varOffset"></param>
        /// <param name="defaultVal"></param>
        /// <returns></returns>
        public eUffSecRetVal AddGenIntC(ushort intVarMemCr, ushort parIdx, uint flags, uint varOffset,
            uint defaultVal)
        {
            // Stored in Params next to GenInt, with its own element type set by the GenIntC class.
            GenIntC genIntC = new GenIntC(intVarMemCr, parIdx, flags, varOffset, defaultVal);
            if (SectionFullChecker(genIntC.Data.Length) == false)
            {
                return eUffSecRetVal.SectionFull;
            }
            else
            {
                Params.Add(genIntC);
                return eUffSecRetVal.Ok;
            }
        }
        /// <summary>
        /// for packedBool
        /// </summary>
        /// <param name="intVarMemCr"></param>
        /// <param name="parIdx"></param>
        /// <param name="flags"></param>
        /// <param name="varOffset"></param>
        /// <param name="dispTypeUnit"></param>
        /// <param name="defaultVal"></param>
        /// <param name="activeBitMask"></param>
        /// <returns></returns>
        public eUffSecRetVal AddPackedBool(ushort intVarMemCr, ushort parIdx, uint flags, uint varOffset,
            ushort dispTypeUnit, ushort defaultVal, ushort activeBitMask)
        {
            // defaultVal and activeBitMask are 16-bit here, while most other parameter Adds take a
            // 32-bit default.
            PackedBool packedBool = new PackedBool(intVarMemCr, parIdx, flags, varOffset, dispTypeUnit,
                defaultVal, activeBitMask);
            if (SectionFullChecker(packedBool.Data.Length) == false)
            {
                return eUffSecRetVal.SectionFull;
            }
            else
            {
                Params.Add(packedBool);
                return eUffSecRetVal.Ok;
            }
        }
        /// <summary>
        /// for ValuePtr
        /// </summary>
        /// <param name="intVarMemCr"></param>
        /// <param name="parIdx"></param>
        /// <param name="flags"></param>
        /// <param name="varOffset"></param>
        /// <param name="defaultVal"></param>
        /// <returns></returns>
        public eUffSecRetVal AddValuePtr(ushort intVarMemCr, ushort parIdx, uint flags, uint varOffset,
            uint defaultVal)
        {
            // ValuePtr and BitPtr take the same arguments and differ only in the element type they
            // build.
            ValuePtr valuePtr = new ValuePtr(intVarMemCr, parIdx, flags, varOffset, defaultVal);
            if (SectionFullChecker(valuePtr.Data.Length) == false)
            {
                return eUffSecRetVal.SectionFull;
            }
            else
            {
                Params.Add(valuePtr);
                return eUffSecRetVal.Ok;
            }
        }
        /// <summary>
        /// for BitPtr
        /// </summary>
        /// <param name="intVarMemCr"></param>
        /// <param name="parIdx"></param>
        /// <param name="flags"></param>
        /// <param name="varOffset"></param>
        /// <param name="defaultVal"></param>
        /// <returns></returns>
        public eUffSecRetVal AddBitPtr(ushort intVarMemCr, ushort parIdx, uint flags, uint varOffset,
            uint defaultVal)
        {
            BitPtr bitPtr = new BitPtr(intVarMemCr, parIdx, flags, varOffset, defaultVal);
            if (SectionFullChecker(bitPtr.Data.Length) == false)
            {
                return eUffSecRetVal.SectionFull;
            }
            else
            {
                Params.Add(bitPtr);
                return eUffSecRetVal.Ok;
            }
        }
        /// <summary>
        /// for Raw32
        /// </summary>
        /// <param name="intVarMemCr"></param>
        /// <param name="parIdx"></param>
        /// <param name="flags"></param>
        /// <param name="varOffset"></param>
        /// <returns></returns>
        public eUffSecRetVal AddRaw32(ushort intVarMemCr, ushort parIdx, uint flags, uint varOffset)
        {
            // Raw32 and Raw16 take no default value, only memory, index, flags and offset.
            Raw32 raw32 = new Raw32(intVarMemCr, parIdx, flags, varOffset);
            if (SectionFullChecker(raw32.Data.Length) == false)
            {
                return eUffSecRetVal.SectionFull;
            }
            else
            {
                Params.Add(raw32);
                return eUffSecRetVal.Ok;
            }
        }
        /// <summary>
        /// for Raw16
        /// </summary>
        /// <param name="intVarMemCr"></param>
        /// <param name="parIdx"></param>
        /// <param name="flags"></param>
        /// <param name="varOffset"></param>
        /// <returns></returns>
        public eUffSecRetVal AddRaw16(ushort intVarMemCr, ushort parIdx, uint flags, uint varOffset)
        {
            Raw16 raw16 = new Raw16(intVarMemCr, parIdx, flags, varOffset);
            if (SectionFullChecker(raw16.Data.Length) == false)
            {
                return eUffSecRetVal.SectionFull;
            }
            else
            {
                Params.Add(raw16);
                return eUffSecRetVal.Ok;
            }
        }
        /// <summary>
        /// for FloatingPoint
        /// </summary>
        /// <param name="intVarMemCr"></param>
        /// <param name="parIdx"></param>
        /// <param name="flags"></param>
        /// <param name="varOffset"></param>
        /// <param name="dispTypeUnit"></param>
        /// <param name="defaultVal"></param>
        /// <param name="min"></param>
        /// <param name="max"></param>
        /// <param name="int2ExtMul32"></param>
        /// <param name="ext2IntMul32"></param>
        /// <param name="int2ExtMul16"></param>
        /// <param name="ext2IntMul16"></param>
        /// <returns></returns>
        public eUffSecRetVal AddFloatingPoint(ushort intVarMemCr, ushort parIdx, uint flags, uint varOffset,
            ushort dispTypeUnit, uint defaultVal, uint min, uint max, uint int2ExtMul32, uint ext2IntMul32,
            uint int2ExtMul16, uint ext2IntMul16)
        {
            // Takes two pairs of multipliers, one for 32-bit and one for 16-bit conversion, in the
            // same order that AddCScaleFloat uses.
            FloatingPoint floatingPoint = new FloatingPoint(intVarMemCr, parIdx, flags, varOffset, dispTypeUnit,
                defaultVal, min, max, int2ExtMul32, ext2IntMul32, int2ExtMul16, ext2IntMul16);
            if (SectionFullChecker(floatingPoint.Data.Length) == false)
            {
                return eUffSecRetVal.SectionFull;
            }
            else
            {
                Params.Add(floatingPoint);
                return eUffSecRetVal.Ok;
            }
        }

        /// <summary>
        /// for FLoatingPointC
        /// </summary>
        /// <param name="intVarMemCr"></param>
        /// <param name="parIdx"></param>
        /// <param name="flags"></param>
        /// <param name="varOffset"></param>
        /// <param name="defaultVal"></param>
        /// <returns></returns>
        public eUffSecRetVal AddFloatingPointC(ushort intVarMemCr, ushort parIdx, uint flags, uint varOffset,
            uint defaultVal)
        {
            // The short form of FloatingPoint, with only a default value and no limits or scaling.
            FloatingPointC floatingPointC = new FloatingPointC(intVarMemCr, parIdx, flags, varOffset, defaultVal);
            if (SectionFullChecker(floatingPointC.Data.Length) == false)
            {
                return eUffSecRetVal.SectionFull;
            }
            else
            {
                Params.Add(floatingPointC);
                return eUffSecRetVal.Ok;
            }
        }
        /// <summary>
        /// for Par16Bit
        /// </summary>
        /// <param name="intVarMemCr"></param>
        /// <param name="parIdx"></param>
        /// <param name="flags"></param>
        /// <param name="varOffset"></param>
        /// <param name="dispTypeUnit"></param>
        /// <param name="defaultVal"></param>
        /// <param name="min"></param>
        /// <param name="max"></param>
        /// <returns></returns>
        public eUffSecRetVal AddPar16Bit(ushort intVarMemCr, ushort parIdx, uint flags, uint varOffset,
            ushort dispTypeUnit, ushort defaultVal, ushort min, ushort max)
        {
            // Default, min and max are 16-bit here, matching the Par16Bit name.
            Par16Bit par16Bit = new Par16Bit(intVarMemCr, parIdx, flags, varOffset, dispTypeUnit, defaultVal, 
                min, max);
            if (SectionFullChecker(par16Bit.Data.Length) == false)
            {
                return eUffSecRetVal.SectionFull;
            }
            else
            {
                Params.Add(par16Bit);
                return eUffSecRetVal.Ok;
            }
        }
        /// <summary>
        /// for Par16BitC
        /// </summary>
        /// <param name="intVarMemCr"></param>
        /// <param name="parIdx"></param>
        /// <param name="flags"></param>
        /// <param name="varOffset"></param>
        /// <param name="defaultVal"></param>
        /// <returns></returns>
        public eUffSecRetVal AddPar16BitC(ushort intVarMemCr, ushort parIdx, uint flags, uint varOffset,
            ushort defaultVal)
        {
            // Only the default is 16-bit in this short form, while flags and offset stay 32-bit
            // like all other parameter Adds.
            Par16BitC par16BitC = new Par16BitC(intVarMemCr, parIdx, flags, varOffset, defaultVal);
            if (SectionFullChecker(par16BitC.Data.Length) == false)
            {
                return eUffSecRetVal.SectionFull;
            }
            else
            {
                Params.Add(par16BitC);
                return eUffSecRetVal.Ok;
            }
        }
        #endregion

        #region CLimitFw, CScaleFw, ListFw, HookFw addition
        /// <summary>
        /// for CLimitFw
        /// </summary>
        /// <param name="targets"></param>
        /// <param name="srcParIdx"></param>
        /// <param name="tgtParIdx"></param>
        /// <returns></returns>
        public eUffSecRetVal AddCLimitFw(ushort targets, ushort srcParIdx, ushort[] tgtParIdx)
        {
            // The forward variants take a target count, a source index and target indices.
            // CLimitFw joins the other limits in CLimits.
            CLimitFw CLimFw = new CLimitFw(targets, srcParIdx, tgtParIdx);

            if (SectionFullChecker(CLimFw.Data.Length) == false)
            {
                return eUffSecRetVal.SectionFull;
            }
            else
            {
                CLimits.Add(CLimFw);
                return eUffSecRetVal.Ok;
            }
        }
        /// <summary>
        /// for CScaleFw
        /// </summary>
        /// <param name="targets"></param>
        /// <param name="srcParIdx"></param>
        /// <param name="tgtParIdx"></param>
        /// <returns></returns>
        public eUffSecRetVal AddCScaleFw(ushort targets, ushort srcParIdx, ushort[] tgtParIdx)
        {
            // CScaleFw gets its element type explicitly, the same value DeSerialize uses when it
            // builds one.
            CScaleFw CScFw = new CScaleFw(targets, srcParIdx, tgtParIdx, eElementType.CScaleFw);

            if (SectionFullChecker(CScFw.Data.Length) == false)
            {
                return eUffSecRetVal.SectionFull;
            }
            else
            {
                CScales.Add(CScFw);
                return eUffSecRetVal.Ok;
            }
        }
        /// <summary>
        /// for ListFw
        /// </summary>
        /// <param name="targets"></param>
        /// <param name="srcParIdx"></param>
        /// <param name="tgtParIdx"></param>
        /// <returns></returns>
        public eUffSecRetVal AddListFw(ushort targets, ushort srcParIdx, ushort[] tgtParIdx)
        {
            // ListFw shares Lists with List16 and List32.
            ListFw listFw = new ListFw(targets, srcParIdx, tgtParIdx);

            if (SectionFullChecker(listFw.Data.Length) == false)
            {
                return eUffSecRetVal.SectionFull;
            }
            else
            {
                Lists.Add(listFw);
                return eUffSecRetVal.Ok;
            }
        }
        /// <summary>
        /// for HookFw
        /// </summary>
        /// <param name="targets"></param>
        /// <param name="srcParIdx"></param>
        /// <param name="tgtParIdx"></param>
        /// <returns></returns>
        public eUffSecRetVal AddHookFw(ushort targets, ushort srcParIdx, ushort[] tgtParIdx)
        {
            // HookFw shares Hooks with Hook.
            HookFw HkFw = new HookFw(targets, srcParIdx, tgtParIdx);

            if (SectionFullChecker(HkFw.Data.Length) == false)
            {
                return eUffSecRetVal.SectionFull;
            }
            else
            {
                Hooks.Add(HkFw);
                return eUffSecRetVal.Ok;
            }
        }
        #endregion
        
        #endregion

        /// <summary>
        /// returns single section pardef idx
        /// </summary>
        /// <param name="g"></param>
        /// <param name="p"></param>
        /// <returns></returns>
        public static ushort GetParIdx(byte g, byte p)
        {
            // The first byte goes to the high 8 bits and the second to the low 8: g 2 and p 5 give
            // 0x0205, which is 517. Since p is a byte it never carries into g's bits, so each pair
            // maps to its own value from 0 to 65535.
            return (ushort)((g << 8) + p);
        }

        #endregion
    }
}
