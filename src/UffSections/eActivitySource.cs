namespace UffTool.UffSections
{
	/// <summary>
	/// Source of the activity a restore report tells of.
	/// </summary>
	public enum eActivitySource : byte
	{
		/// <summary>Notices</summary>
		Notices = 0,
		/// <summary>Application</summary>
		Application = 1,
		/// <summary>ParameterHandling</summary>
		ParameterHandling = 2,
		/// <summary>UFF BufferReservation</summary>
		UFF_BufferReservation = 3,
		/// <summary>EFFS STD FileOperations</summary>
		EFFS_STD_FileOperations = 4,
		/// <summary>InhibitOperation</summary>
		InhibitOperation = 5,
		/// <summary>VersionChecking</summary>
		VersionChecking = 6,
		/// <summary>FileParsing</summary>
		FileParsing = 7,
		/// <summary>RestoreStateChange</summary>
		RestoreStateChange = 8,
		/// <summary>ControlMarks</summary>
		ControlMarks = 9,
		/// <summary>SAVEIMM ParameterSummary</summary>
		SAVEIMM_ParameterSummary = 10,
		/// <summary>InitialisationAfterBoot</summary>
		InitialisationAfterBoot = 11,
		/// <summary>WaitingForHostOperation</summary>
		WaitingForHostOperation = 12,
		/// <summary>Timeout</summary>
		Timeout = 13
	}

	/// <summary>
	/// Details of a Notices activity.
	/// </summary>
	public enum eNoticesActivityDetails : byte
	{
	}

	/// <summary>
	/// Details of a Application activity.
	/// </summary>
	public enum eApplicationActivityDetails : byte
	{
	}

	/// <summary>
	/// Details of a ParameterHandling activity.
	/// </summary>
	public enum eParameterHandlingActivityDetails : byte
	{
	}

	/// <summary>
	/// Details of a UFF BufferReservation activity.
	/// </summary>
	public enum eUFF_BufferReservationActivityDetails : byte
	{
	}

	/// <summary>
	/// Details of a EFFS STD FileOperations activity.
	/// </summary>
	public enum eEFFS_STD_FileOperationsActivityDetails : byte
	{
	}

	/// <summary>
	/// Details of a InhibitOperation activity.
	/// </summary>
	public enum eInhibitOperationActivityDetails : byte
	{
	}

	/// <summary>
	/// Details of a VersionChecking activity.
	/// </summary>
	public enum eVersionCheckingActivityDetails : byte
	{
	}

	/// <summary>
	/// Details of a FileParsing activity.
	/// </summary>
	public enum eFileParsingActivityDetails : byte
	{
	}

	/// <summary>
	/// Details of a RestoreStateChange activity.
	/// </summary>
	public enum eRestoreStateChangeActivityDetails : byte
	{
	}

	/// <summary>
	/// Details of a SAVEIMM ParameterSummary activity.
	/// </summary>
	public enum eSAVEIMM_ParameterSummaryActivityDetails : byte
	{
	}

	/// <summary>
	/// Details of a InitialisationAfterBoot activity.
	/// </summary>
	public enum eInitialisationAfterBootActivityDetails : byte
	{
	}

	/// <summary>
	/// Details of a WaitingForHostOperation activity.
	/// </summary>
	public enum eWaitingForHostOperationActivityDetails : byte
	{
	}

	/// <summary>
	/// Details of a Timeout activity.
	/// </summary>
	public enum eTimeoutActivityDetails : byte
	{
	}
}
