using System;

namespace UffTool
{
    /// <summary>
    /// Holds one fault in both a signed and an unsigned form; the Unsigned flag says which set of
    /// Id, Group and Parameter applies, but nothing here enforces that choice.
    /// </summary>
    public class FaultDataItem
    {
        /// <summary>
        /// Size of the object data in the file
        /// i.e. excluding the literal tags
        /// </summary>
        public const int Size = 2;

        /// <summary>
        /// Id of the fault
        /// </summary>
        private Int16 mId;
        /// <summary>
        /// Identifier of the fault
        /// used by other objects which point to this fault
        /// </summary>
        public Int16 Id
        {
            get { return mId; }
            set { mId = value; }
        }

        /// <summary>
        /// Group the fault belongs to (this useful for applications to group faults into categories)
        /// </summary>
        private Int16 mGroup;
        /// <summary>
        /// Fault group
        /// </summary>
        public Int16 Group
        {
            get { return mGroup; }
            set { mGroup = value; }
        }

        /// <summary>
        /// Parameter which identifies the fault to the application
        /// </summary>
        private Int16 mParameter;
        /// <summary>
        /// Get or set the parameter which identifies the fault
        /// </summary>
        public Int16 Parameter
        {
            get { return mParameter; }
            set { mParameter = value; }
        }

        /// <summary>
        /// Attribute to log for display regardless of the state of the display attribute
        /// True = Log during any opening if the fault is otherwise considered open
        /// False = do not log during display openings
        /// </summary>
        private bool mLogDisplayInfoAlways;
        /// <summary>
        /// Get or set whether to log regardless of the display status
        /// </summary>
        public bool LogDisplayInfoAlways
        {
            get { return mLogDisplayInfoAlways; }
            set { mLogDisplayInfoAlways = value; }
        }

        /// <summary>
        /// Unsigned attribute
        /// If False then the fault group and parameter are held in a signed format
        /// If True then the fault group and parameter are held in an unsigned format
        /// </summary>
        private bool mUnsigned;
        /// <summary>
        /// Get or set the value to indicate whether to treat the fault group and parameter numbers as signed or unsigned
        /// </summary>
        public bool Unsigned
        {
            // Changing this flag does not copy or convert values between the signed and unsigned
            // fields.
            get { return mUnsigned; }
            set { mUnsigned = value; }
        }

        /// <summary>
        /// Unsigned Fault ID value
        /// </summary>
        private UInt16 mUId;
        /// <summary>
        /// Get or set the value for the unsigned fault ID
        /// </summary>
        public UInt16 UId
        {
            // Setting UId leaves Id unchanged, and the reverse. No conversion is done, so a UId of
            // 40000 has no matching Int16 Id and the two copies can disagree.
            get { return mUId; }
            set { mUId = value; }
        }

        /// <summary>
        /// Unsigned value which represents the group which the fault belongs
        /// (this useful for applications to group faults into categories)
        /// </summary>
        private UInt16 mUGroup;
        /// <summary>
        /// Get or set the unsigned fault group value
        /// </summary>
        public UInt16 UGroup
        {
            // UGroup and Group are independent fields; each setter writes only its own value.
            get { return mUGroup; }
            set { mUGroup = value; }
        }

        /// <summary>
        /// Get or set the value of the unsigned attribute of the fault 
        /// Used to discriminate a fault for an application
        /// </summary>
        private UInt16 mUParameter;
        /// <summary>
        /// Parameter Unsigned value which identifies the fault to the application
        /// </summary>
        public UInt16 UParameter
        {
            // UParameter and Parameter are independent fields; each setter writes only its own
            // value.
            get { return mUParameter; }
            set { mUParameter = value; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public FaultDataItem()
        {
            // A new item starts in signed mode, with every Id, group and parameter field at zero.
            Unsigned = false;
        }
    }
}
