/*
 * Reads and writes a UFF stream as a header section followed by a flat run of sections, and
 * rebuilds the nesting of IF/IF_END pairs into a tree while reading. On read, a fixed prefix (a
 * CRC, a word that must be zero, and the header size) comes first. Then the header section
 * deserializes and supplies the section count and its own CRC. GenerateSectionTreeRec then creates
 * each section from its type code and lets it read itself. CRC mismatches are either reported
 * through a ref flag or thrown, depending on the overload. On write, a new header is built from
 * the sum of the sections' counts and written ahead of them; Sections is the shared state that
 * both paths use.
 */
using System.Collections.Generic;
using System.IO;

namespace UffTool.UffSections
{
    /// <summary>
    /// Container for UFF sections
    /// </summary>
    public class UffContainer
    {
        /// <summary>
        /// List of sections contained within the UFF container
        /// </summary>
        internal List<UFFBase> Sections;
        /// <summary>
        /// Header section of the container
        /// being generated when serialized
        /// In the UFF container only the CRC and empty fields are transfered
        /// </summary>
        internal UffHeaderSection Header;

        /// <summary>
        /// Constructor for the UffContainer
        /// </summary>
        public UffContainer()
        {
            // Starts empty so AddUffSection and Serialize work before any DeSerialize; the id
            // reset below is a static call, so it affects every UffIfSection in the process, not
            // just this container.
            Sections = new List<UFFBase>();
            //Restart IfSectionId, so new calculates for the serialization can be started
            UffIfSection.ResetSectionId();
        }

        /// <summary>
        /// the list of the sections is returned in a COPY of the List and not in reference.
        /// Use this if you want to avoid modification of the list that are modifying the sections
        /// permanently
        /// </summary>
        public List<UFFBase> SectionList
        {
            get
            {
                // Only the list is new: the section objects inside are the same instances, so
                // adding or removing through the copy leaves the container alone, but changing a
                // section through it does not.
                List<UFFBase> list = new List<UFFBase>();
                list.AddRange(Sections);
                return list;
            }
        }
        /// <summary>
        /// add a section to the UffSection list
        /// a visibility set section is inserted at the beginning of the list
        /// </summary>
        /// <param name="section"></param>
        public void AddUffSection(UFFBase section)
        {
            //special case for visibility sections: always the first sections, 
            //otherwise the loaded UFF will not be accessible by all parameters
            if (section.SectionType == eUFFSectionType.UFFSEC_PAR_VISIBILITY_SET)
            {
                // Inserting at index 0 reverses the order of several visibility sets: adding A
                // then B gives [B, A, ...].
                Sections.Insert(0, section);
            }
            else
            {
                Sections.Add(section);
            }
        }


        /// <summary>
        /// desirilaize a given stream
        /// </summary>
        /// <param name="str">stream</param>
        /// <param name="crcError">is there a crc verify error</param>
        /// <returns>processed section list</returns>
        public List<UFFBase> DeSerialize(Stream str, ref bool crcError)
        {
            BinaryReader br = new BinaryReader(str);

            // The prefix is a CRC, a reserved word that must be zero, and the header size, in that
            // order; any other second word aborts with a generic exception after 8 bytes have been
            // consumed.
            uint crc = br.ReadUInt32();
            if (br.ReadUInt32() != 0)
            {
                throw new System.Exception("UffContainer: read error!");
            }
            int hdr_size = br.ReadInt32();
            Header = new UffHeaderSection();
            // The size from the prefix is stored on the header before the header reads the rest of
            // its own data from the stream.
            Header.HdrSectionSize = hdr_size;

            this.Header.DeSerialize(br);

            // The count includes the header itself, which is why the tree builder starts its loop
            // at 1.
            int count = (int)this.Header.SectionCountInFile;

            // The prefix CRC is compared with the one the header read; the builder below can only
            // set the flag to true, never clear it, so a header mismatch survives to the caller.
            crcError = (crc != this.Header.Crc);
            // Replaces Sections entirely, dropping anything added earlier with AddUffSection.
            this.Sections = GenerateSectionTreeRec(count, br, ref crcError);

            // Returns the same list Sections holds, not a copy as SectionList does.
            return this.Sections;
        }
        /// <summary>
        /// desirilaize a given stream
        /// </summary>
        /// <param name="str">stream</param>
        /// <param name="noUncompress"></param>
        /// <returns>processed section list</returns>
        /// <exception cref="InvalidDataException">a section's CRC does not match</exception>
        public List<UFFBase> DeSerialize(Stream str, bool noUncompress = false)
        {
            // Unlike the ref overload, this one passes noUncompress on and turns any CRC mismatch
            // into an exception instead of a flag.
            BinaryReader br = new BinaryReader(str);
            bool crcFailed = false;
            uint crc = br.ReadUInt32();
            if (br.ReadUInt32() != 0)
            {
                throw new System.Exception("UffContainer: read error!");
            }
            int hdr_size = br.ReadInt32();
            Header = new UffHeaderSection();
            Header.HdrSectionSize = hdr_size;

            this.Header.DeSerialize(br);

            int count = (int)this.Header.SectionCountInFile;
            crcFailed = (crc != this.Header.Crc);
            this.Sections = GenerateSectionTreeRec(count, br, ref crcFailed, noUncompress);
            // The check runs after Sections and Header have been replaced, so on this exception
            // the container still holds the parsed data.
            if (crcFailed)
            {
                throw new InvalidDataException("UffContainer: CRC error!");
            }

            return this.Sections;
        }


        /// <summary>
        /// get the header section
        /// </summary>
        /// <returns>Header section</returns>
        public UffTreeNode GetHeaderSectionNode()
        {
            // Header is assigned only in DeSerialize and Serialize, so one of them must have run
            // before this call.
            return Header.GetNode();
        }
        /// <summary>
        /// build a section tree using a recursive method
        /// </summary>
        /// <param name="size">number of sections in file</param>
        /// <param name="reader">file reader</param>
        /// <param name="crcError">is there a crc verify error</param>
        /// <param name="noUncompress">ignore compressed parameters</param>
        /// <returns></returns>
        private static List<UFFBase> GenerateSectionTreeRec(int size, BinaryReader reader, ref bool crcError, bool noUncompress = false)
        {

            // Despite the name, nesting is handled iteratively: list is the list currently being
            // filled, stack holds the open IF sections, and children keeps the top-level list
            // while inside them.
            uint crc = 0;

            List<UFFBase> list = new List<UFFBase>();

            List<UFFBase> children = null;
            Stack<UffIfSection> stack = new Stack<UffIfSection>();

            UFFBase newSection = null;
            // note: it is assumed that if statements are not
            // nested inside crypt sections
            bool nonUffDataCompressed = false;

            // index starts at 1 because the first section is always
            // the header section and therfore already processed at this point
            for (int i = 1; i < size; i++)
            {
                // Every section starts with a CRC, a type code and a size; the size goes into a
                // static field, so it is overwritten per section and shared by all readers.
                crc = reader.ReadUInt32();

                eUFFSectionType type = (eUFFSectionType)reader.ReadInt32();
                UFFBase.sectionSize = reader.ReadUInt32();
                switch (type)
                {
                    case eUFFSectionType.UFFSEC_UFF_VERSION:
                        newSection = new UffVersion();
                        break;

                    case eUFFSectionType.UFFSEC_ABS_MEMORY:
                        newSection = new UffAbsMemory();
                        break;

                    case eUFFSectionType.UFFSEC_START_CRYPT:
                        newSection = new UffTool.Sections.UffStartCrypt();
                        break;
                    case eUFFSectionType.UFFSEC_END_CRYPT:
                        newSection = new UffTool.Sections.UffEndCrypt();
                        break;
                    case eUFFSectionType.UFFSEC_IF:
                        UffIfSection ifsec = new UffIfSection();
                        // The IF section reads its body here and skips the common tail, so the CRC
                        // just read is neither stored on it nor compared.
                        ifsec.DeSerialize(reader);

                        list.Add(ifsec);

                        if (stack.Count == 0)
                        {
                            // Saves a copy of the top-level list only when the outermost IF opens.
                            // For A, IF1, B, IF_END, C: list=[A,IF1] and children=[A,IF1]; B goes
                            // into IF1's sub-sections; IF_END restores children; C yields
                            // [A,IF1,C].
                            children = new List<UFFBase>(list);
                        }

                        // Following sections are appended to the IF's own sub-section list until
                        // the matching IF_END.
                        list = ifsec.GetSubSections();

                        stack.Push(ifsec);
                        continue;
                    case eUFFSectionType.UFFSEC_IF_END:
                        // An IF_END with no open IF means the stream is out of order.
                        if (stack.Count == 0)
                        {
                            throw new System.Exception("Corrupted file");
                        }
                        UffIfSection sec = stack.Pop();
                        // Its id comes from the stream, and it must equal the id of the IF being
                        // closed; a mismatch means IF/IF_END pairs are crossed.
                        UffIfEndSection endSection = new UffIfEndSection(0);
                        endSection.DeSerialize(reader);

                        if (sec.IfSectionId != endSection.IfSectionId)
                        {
                            throw new System.Exception("Corrupted file");
                        }
                        // When nested, filling goes back to the enclosing IF's sub-sections.
                        if (stack.Count > 0)
                        {
                            list = stack.Peek().GetSubSections();
                            continue;
                        }
                        // Leaving the outermost IF resumes filling the saved top-level list; the
                        // IF_END object itself is not put in any list.
                        list = children;

                        continue;


                    case eUFFSectionType.UFFSEC_PARAMETER_STORE:
                        newSection = new UffParameterStoreSection(0, 0);
                        break;
                    case eUFFSectionType.UFFSEC_PARAMETER_MAX:
                        newSection = new UffParameterMaxSection(0, 0);
                        break;
                    case eUFFSectionType.UFFSEC_PARAMETER_MIN:
                        newSection = new UffParameterMinSection(0, 0);
                        break;
                    case eUFFSectionType.UFFSEC_PARAMETER_REMOVE_SEL:
                        newSection = new UffParameterRemoveSel(0, 0);
                        break;
                    case eUFFSectionType.UFFSEC_PARAMETER_ATTRIBUTE:
                        newSection = new UffSetParameterAttribute(SetParAttributeType.GroupHideProdDiff, 0, 0);
                        break;
                    case eUFFSectionType.UFFSEC_PAR_GROUP_CREATE:
                        newSection = new UffParGroupCreate(0, 0, 0, false, 0);
                        break;
                    case eUFFSectionType.UFFSEC_PARAMETER_DISCLIST:
                        newSection = new UffParameterDisclist(0, 0, eEntryType.Type_uint32, 0);
                        break;
                    case eUFFSectionType.UFFSEC_PARAMETER_DISCLIST_SHARED:
                        newSection = new UffParameterDiscListShared();
                        break;
                    case eUFFSectionType.UFFSEC_PAR_FLAG:
                        newSection = new UffParFlag(FlagAttribute.group_unset_hd_menu);
                        break;
                    case eUFFSectionType.UFFSEC_PAR_CREATE:
                        newSection = new UffTool.Sections.UffParCreate(0);
                        break;
                    case eUFFSectionType.UFFSEC_PAR_PRECREATE:
                        newSection = new UffParPreCreate(0);
                        break;
                    case eUFFSectionType.UFFSEC_PAR_LIST_REMOVE:
                        newSection = new UffParListRemove(false);
                        break;
                    case eUFFSectionType.UFFSEC_VERSION_INTERFACE_CHECK:
                        newSection = new UffVersionInterfaceCheck();
                        break;
                    case eUFFSectionType.UFFSEC_VERSION_INTERFACE_DATA:
                        // This section receives the size read from this section's prefix.
                        newSection = new UffVersionInterfaceData(UFFBase.sectionSize);
                        break;
                    case eUFFSectionType.UFFSEC_FA_TIMELEVELS:
                        newSection = new UffFATimeLevels();
                        break;
                    case eUFFSectionType.UFFSEC_APPL_TIMELEVELS:
                        newSection = new UffApplTimeLevels();
                        break;
                    case eUFFSectionType.UFFSEC_SAFETY_PARAM_VERSION:
                        newSection = new UffSafetyParamVersion(0, new System.DateTime(0), 0, "");
                        break;
                    case eUFFSectionType.UFFSEC_FDATA_ITEMS:
                        newSection = new UffFDataItems();
                        break;

                    case eUFFSectionType.UFFSEC_UFFEND_AND_GET_NONUFFDATA_FILEPOINTER:
                        // Passes the compression flag seen in an earlier NONUFFDATA_INFO section
                        // together with the caller's noUncompress choice.
                        newSection = new UffEndAndNonUffData(nonUffDataCompressed, noUncompress);
                        break;

                    case eUFFSectionType.UFFSEC_NONUFFDATA_INFO:
                        newSection = new UffNonUffDataInfo();
                        break;
                    case eUFFSectionType.UFFSEC_GENERIC_CONTAINER:
                        newSection = new UffGenericDataContainer();
                        break;



                    case eUFFSectionType.UFFSEC_SAFETY_PARAM_STORE:
                        newSection = new UffSafetyParamStoreSection(0, 0);
                        break;

                    case eUFFSectionType.UFFSEC_SAFETY_PARAM_FLAG:
                        newSection = new UffSafetyParFlag(FlagAttribute.group_unset_hd_menu);
                        break;

                    case eUFFSectionType.UFFSEC_SAFETY_PARAM_CREATE:
                        newSection = new UffTool.Sections.UffSafetyParCreate(0);
                        break;

                    case eUFFSectionType.UFFSEC_PAR_TO_APPLVAR_MAPPING:
                        newSection = new UffParToApplVarMapping();
                        break;

                    case eUFFSectionType.UFFSEC_APPL_CODE:
                        newSection = new UffApplCode(0, 0, 0, 0, new int[1]);
                        break;

                    case eUFFSectionType.UFFSEC_APPL_LIB_DATA:
                        newSection = new UffApplLibData();
                        break;

                    case eUFFSectionType.UFFSEC_APPL_EVNT_CREATE:
                        newSection = new UffApplEvntCreate(0);
                        break;

                    case eUFFSectionType.UFFSEC_APPL_INFO:
                        newSection = new UffAppInfo(ApplType.normal, 0, 0);
                        break;
                    case eUFFSectionType.UFFSEC_IF_BREAK_EXECUTION:
                        newSection = new UffIfBreakExecution(0, 0, CompFunc.EQUAL, 0);
                        break;
                    case eUFFSectionType.UFFSEC_BREAK_EXECUTION:
                        newSection = new UffBreakSection();
                        break;
                    case eUFFSectionType.UFFSEC_RESTORE_REPORT:
                        newSection = new UffRestoreReport();
                        break;
                    case eUFFSectionType.UFFSEC_PAR_VISIBILITY_SET:
                        newSection = new UffParVisibilitySet(UffParVisibilitySet.FileLevel.FirmwareFile, UffParVisibilitySet.FileApplicationType.MacroFile);
                        break;
                    case eUFFSectionType.UFFSEC_PARAMFILE_PAGE:
                        newSection = new UffParamFilePage();
                        break;
                    default:
                        // An unknown type code aborts the whole read; the size field is not used
                        // to skip the section.
                        throw new System.NotImplementedException("UFFContainer::GenerateTree  SectionType " + type + " not implemented yet.");

                }
                // The CRC is set before the section reads itself and compared afterwards, so the
                // flag is raised only if DeSerialize leaves a different value in Crc.
                newSection.Crc = crc;
                newSection.DeSerialize(reader);
                list.Add(newSection);

                if (type == eUFFSectionType.UFFSEC_NONUFFDATA_INFO)
                {
                    // The cast holds because the type code selected UffNonUffDataInfo above; the
                    // flag applies to sections read after this one.
                    nonUffDataCompressed = ((UffNonUffDataInfo)newSection).NonUffDataCompressed;
                }

                if (newSection.Crc != crc)
                {
                    crcError = true;
                }
            }

            return list;
        }

        /// <summary>
        /// serialize the UffContainer to a stream
        /// </summary>
        /// <param name="str">stream</param>
        public void Serialize(Stream str)
        {
            // The header counts as one section. For example, three sections each reporting a
            // SectionCount of 1 give a total of 4.
            uint totalSectionCount = 1; //header section counts as 1
            foreach (UFFBase sec in this.Sections)
            {
                totalSectionCount += sec.SectionCount;
            }
            // A new header is built on each call, replacing any header read by DeSerialize.
            this.Header = new UffHeaderSection(totalSectionCount);

            BinaryWriter bw = new BinaryWriter(str);
            
            // The header is written first, then the sections in list order, so visibility sets
            // placed at the front by AddUffSection are written before all others.
            this.Header.Serialize(bw);

            foreach (UFFBase sec in this.Sections)
            {
                sec.Serialize(bw);
            }
        }



    }
}
