namespace UffTool.UffSections
{
    /// <summary>
    /// Section types of a UFF file, as written in the second word of every section.
    /// </summary>
    public enum eUFFSectionType
    {
        /// <summary>File header, always the first section</summary>
        UFFSEC_UFF_HEADER = 0,
        /// <summary>UFF version</summary>
        UFFSEC_UFF_VERSION = 1,
        /// <summary>Start of an IF block</summary>
        UFFSEC_IF = 2,
        /// <summary>End of an IF block</summary>
        UFFSEC_IF_END = 3,
        /// <summary>Break execution if a parameter comparison holds</summary>
        UFFSEC_IF_BREAK_EXECUTION = 4,
        /// <summary>Break execution</summary>
        UFFSEC_BREAK_EXECUTION = 5,
        /// <summary>Start of an encrypted area</summary>
        UFFSEC_START_CRYPT = 6,
        /// <summary>End of an encrypted area</summary>
        UFFSEC_END_CRYPT = 7,
        /// <summary>Parameter definitions</summary>
        UFFSEC_PAR_CREATE = 8,
        /// <summary>Parameter definition sizes</summary>
        UFFSEC_PAR_PRECREATE = 9,
        /// <summary>Parameter groups</summary>
        UFFSEC_PAR_GROUP_CREATE = 10,
        /// <summary>Version interface check</summary>
        UFFSEC_VERSION_INTERFACE_CHECK = 11,
        /// <summary>Parameter flags</summary>
        UFFSEC_PAR_FLAG = 12,
        /// <summary>Parameter list removal</summary>
        UFFSEC_PAR_LIST_REMOVE = 13,
        /// <summary>Parameter visibility set</summary>
        UFFSEC_PAR_VISIBILITY_SET = 14,
        /// <summary>Parameter to application variable mapping</summary>
        UFFSEC_PAR_TO_APPLVAR_MAPPING = 15,
        /// <summary>Parameter maximum values</summary>
        UFFSEC_PARAMETER_MAX = 16,
        /// <summary>Parameter minimum values</summary>
        UFFSEC_PARAMETER_MIN = 17,
        /// <summary>Parameter selection removal</summary>
        UFFSEC_PARAMETER_REMOVE_SEL = 18,
        /// <summary>Parameter attributes</summary>
        UFFSEC_PARAMETER_ATTRIBUTE = 19,
        /// <summary>Parameter discrete list</summary>
        UFFSEC_PARAMETER_DISCLIST = 20,
        /// <summary>Shared parameter discrete list</summary>
        UFFSEC_PARAMETER_DISCLIST_SHARED = 21,
        /// <summary>Parameter file page</summary>
        UFFSEC_PARAMFILE_PAGE = 22,
        /// <summary>Safety parameter definitions</summary>
        UFFSEC_SAFETY_PARAM_CREATE = 23,
        /// <summary>Safety parameter values</summary>
        UFFSEC_SAFETY_PARAM_STORE = 24,
        /// <summary>Safety parameter flags</summary>
        UFFSEC_SAFETY_PARAM_FLAG = 25,
        /// <summary>Safety parameter version</summary>
        UFFSEC_SAFETY_PARAM_VERSION = 26,
        /// <summary>Application info</summary>
        UFFSEC_APPL_INFO = 27,
        /// <summary>Application code</summary>
        UFFSEC_APPL_CODE = 28,
        /// <summary>Application libraries</summary>
        UFFSEC_APPL_LIB_DATA = 29,
        /// <summary>Application events</summary>
        UFFSEC_APPL_EVNT_CREATE = 30,
        /// <summary>Application time levels</summary>
        UFFSEC_APPL_TIMELEVELS = 31,
        /// <summary>Fault analysis time levels</summary>
        UFFSEC_FA_TIMELEVELS = 32,
        /// <summary>Fault data items</summary>
        UFFSEC_FDATA_ITEMS = 33,
        /// <summary>Absolute memory</summary>
        UFFSEC_ABS_MEMORY = 34,
        /// <summary>Restore report</summary>
        UFFSEC_RESTORE_REPORT = 35,
        /// <summary>Generic data container</summary>
        UFFSEC_GENERIC_CONTAINER = 36,
        /// <summary>Non-UFF data info</summary>
        UFFSEC_NONUFFDATA_INFO = 37,
        /// <summary>End of the UFF data, followed by the non-UFF data</summary>
        UFFSEC_UFFEND_AND_GET_NONUFFDATA_FILEPOINTER = 38,
        /// <summary>Parameter values</summary>
        UFFSEC_PARAMETER_STORE = 2006,
        /// <summary>Version interface data</summary>
        UFFSEC_VERSION_INTERFACE_DATA = 2412
    }

    /// <summary>
    /// Result of adding data to a section.
    /// </summary>
    public enum eUffSecRetVal
    {
        /// <summary>Added</summary>
        Ok,
        /// <summary>Not added, the section has no room left</summary>
        SectionFull,
        /// <summary>Undefined error</summary>
        Undefined_Error,
        /// <summary>Not added, the flag section is of the other kind</summary>
        incorrect_flag_section_type
    }
}
