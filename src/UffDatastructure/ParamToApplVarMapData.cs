namespace UffTool
{
    /// <summary>
    /// Data holder class of the 54 128 UFF section
    /// Application parameter to application variable mapping section
    /// </summary>
    public class ParamToApplVarMapData
    {
        /// <summary>
        /// Serialized size in bytes defined by the object 
        /// Note - doesn't take any Uff marker tags into account
        /// </summary>
        public const int Size = 4;

        /// <summary>
        /// The group number of the application parameter this record is associated with
        /// The variable refered to in VarAreaIndex and VarOffset form an association between this parameter
        /// and the variable it represents
        /// </summary>
        private ushort mGroup;

        /// <summary>
        /// Get or set group number
        /// </summary>
        public ushort Group { get { return mGroup; } set { mGroup = value; } }

        /// <summary>
        /// The application parameter this record is associated with with respect to group
        /// The variable refered to in VarAreaIndex and VarOffset form an association between this parameter
        /// and the variable it represents
        /// </summary>
        private ushort mParameter;

        /// <summary>
        /// Get or set parameter number
        /// </summary>
        public ushort Parameter { get { return mParameter; } set { mParameter = value; } }

        /// <summary>
        /// The size of the variable this application parameter is associated to
        /// Can be any of the data types it [variable] can hold. e.g. 1 UINT DINT 
        /// </summary>
        private ushort mVarSize;

        /// <summary>
        /// Get or set variable size
        /// </summary>
        public ushort VarSize { get { return mVarSize; } set { mVarSize = value; } }

        /// <summary>
        /// Area index of the variable this application parameter is associated to
        /// Not used for general applications. Applications must be capable of searching through areas to determine the
        /// variables location
        /// </summary>
        private ushort mVarAreaIndex;

        /// <summary>
        /// Get or set variable area index
        /// </summary>
        public ushort VarAreaIndex { get { return mVarAreaIndex; } set { mVarAreaIndex = value; } }

        /// <summary>
        /// Offset inside the variable area of the variable this application parameter is associated to
        /// Applications must be capable of searching through areas to determine the variables location
        /// </summary>
        private int mVarOffset;

        /// <summary>
        /// Get or set variable offset address
        /// </summary>
        public int VarOffset { get { return mVarOffset; } set { mVarOffset = value; } }

        /// <summary>
        /// The application variable task ID for the parameter mapping
        /// </summary>
        private ushort mApplTaskId;

        /// <summary>
        /// Get or set the application task id
        /// </summary>
        public ushort ApplTaskId { get { return mApplTaskId; } set { mApplTaskId = value; } }

        /// <summary>
        /// Defines the direction of variable mapping
        /// </summary>
        private MapDirection mMapDir;

        /// <summary>
        /// Direction property, can be Write parameter to local varialbe or Read from local variable
        /// </summary>
        public MapDirection MapDirection { get { return mMapDir; } set { mMapDir = value; } }

        /// <summary>
        /// Mapping type, can be stored in process as part of parameter update or user triggerred etc. 
        /// </summary>
        private MapType mMapType;

        /// <summary>
        /// Get or set the mapping type
        /// </summary>
        public MapType MapType { get { return mMapType; } set { mMapType = value; } }

        /// <summary>
        /// For boolean variables this defines the controlling bit in the variable memory to be fetched
        /// STANDARD = -1
        /// STATUS_BIT_ALWAYS_0 = -2
        /// STATUS_BIT_ALWAYS_1 = -3
        /// n >=0 STATUS_BIT_IN_VAR = n
        /// </summary>
        private int mBitNumber;

        /// <summary>
        /// Get or set the bit number within the 32 bit variable
        /// </summary>
        public int BitNumber { get { return mBitNumber; } set { mBitNumber = value; } }


        /// <summary>
        /// Constructor
        /// </summary>
        public ParamToApplVarMapData() { }
    } // Class ParamToApplVarMapData
} // Namespace
