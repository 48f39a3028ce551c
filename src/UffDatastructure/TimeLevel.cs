namespace UffTool
{
    /// <summary>
    /// Class to contain a time level data item
    /// </summary>
    public class TimeLevel
    {
        /// <summary>
        /// Size of the object data in the file
        /// i.e. excluding the literal tags
        /// </summary>
        public const int MySize = 2;

        /// <summary>
        /// Time level identifier
        /// Set for display
        /// </summary>
        private uint mId;
        /// <summary>
        /// Get or set the time level identifier.
        /// Must be unique for each time level immediate
        /// </summary>
        public uint Id { get { return mId; } internal set { mId = value; } }

        /// <summary>
        /// Time interval in seconds
        /// Set For file gen
        /// Store for file read
        /// </summary>
        private uint mInterval;
        /// <summary>
        /// Get or set the time level interval
        /// Not used in current solution
        /// </summary>
        public uint Interval { get { return mInterval; } internal set { mInterval = value; } }

        /// <summary>
        /// Opening identifier
        /// </summary>
        private uint mOpeningId;
        /// <summary>
        /// Get or set the Opening identifier related to this time level
        /// </summary>
        public uint OpeningId { get { return mOpeningId; } internal set { mOpeningId = value; } }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="id">Time level identifier</param>
        /// <param name="length">Time interval in seconds. Not used in current solution.</param>
        /// <param name="opening">Opening identifier</param>
        public TimeLevel(uint id, uint length, uint opening)
        {
            // The setters are internal, so outside this assembly a time level is fixed once
            // constructed.
            Id = id;
            // The constructor's length argument is stored as Interval, in seconds.
            Interval = length;
            // OpeningId links this time level to an opening by its identifier.
            OpeningId = opening;
        }
    }
}
