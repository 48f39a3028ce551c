/*
 * Turns a restore report header's source, detail and outcome codes into readable text. ToString
 * joins three lines and leaves DataCount out. getActivityDetails uses the activity source to pick
 * how the detail byte is read: as fixed text, as a per-source enum name or as the raw number.
 */
using System;

namespace UffTool.UffSections
{
	public class RestoreReportHeader
	{
		public eActivitySource ActivitySource { get; set; }

		public byte ActivityDetails { get; set; }

		public byte ActivityOutcome { get; set; }

		public byte DataCount { get; set; }

		public override string ToString()
		{
			return "Activity source: " + this.ActivitySource + Environment.NewLine +
				"Activity details: " + this.getActivityDetails() + Environment.NewLine +
				"Activity outcome: " + this.getActivityOutcome();
		}

		/// <summary>
		/// If a cast value matches no enum member, Enum.ToString returns the number itself, so
		/// undefined detail codes still print as digits.
		/// </summary>
		private string getActivityDetails()
		{
			switch (this.ActivitySource)
			{
			case eActivitySource.Notices:
				return ((eNoticesActivityDetails)this.ActivityDetails).ToString();
			case eActivitySource.Application:
				// Codes 0 and 1 get fixed text here instead of the enum name, and other values go
				// through the enum.
				switch (this.ActivityDetails)
				{
				case 0:
					return "Reset by flash header parameter";
				case 1:
					return "VIPER mode";
				default:
					return ((eApplicationActivityDetails)this.ActivityDetails).ToString();
				}
			case eActivitySource.ParameterHandling:
				switch (this.ActivityDetails)
				{
				case 0:
					return "Erase implicit";
				case 1:
					return "Permission granted";
				default:
					return ((eParameterHandlingActivityDetails)this.ActivityDetails).ToString();
				}
			case eActivitySource.UFF_BufferReservation:
				// Only codes 0 to 3 are cast to the enum, so a code of 7 prints as "7".
				if (this.ActivityDetails <= 3)
				{
					return ((eUFF_BufferReservationActivityDetails)this.ActivityDetails).ToString();
				}
				return this.ActivityDetails.ToString();
			case eActivitySource.EFFS_STD_FileOperations:
				if (this.ActivityDetails <= 4)
				{
					return ((eEFFS_STD_FileOperationsActivityDetails)this.ActivityDetails).ToString();
				}
				return this.ActivityDetails.ToString();
			case eActivitySource.InhibitOperation:
				return ((eInhibitOperationActivityDetails)this.ActivityDetails).ToString();
			case eActivitySource.VersionChecking:
				// 0 and 1 have fixed text, and any other value falls through to the enum cast.
				if (this.ActivityDetails == 0)
				{
					return "Version fields accepted";
				}
				if (this.ActivityDetails != 1)
				{
					return ((eVersionCheckingActivityDetails)this.ActivityDetails).ToString();
				}
				return "Different version fields";
			case eActivitySource.FileParsing:
				return ((eFileParsingActivityDetails)this.ActivityDetails).ToString();
			case eActivitySource.RestoreStateChange:
				if (this.ActivityDetails == 0)
				{
					return "Stopped";
				}
				if (this.ActivityDetails != 1)
				{
					return ((eRestoreStateChangeActivityDetails)this.ActivityDetails).ToString();
				}
				return "In Progress";
			// Control marks have no named details and always print the raw number.
			case eActivitySource.ControlMarks:
				return this.ActivityDetails.ToString();
			case eActivitySource.SAVEIMM_ParameterSummary:
				if (this.ActivityDetails == 0)
				{
					return "disabled";
				}
				if (this.ActivityDetails != 1)
				{
					return ((eSAVEIMM_ParameterSummaryActivityDetails)this.ActivityDetails).ToString();
				}
				return "enabled";
			case eActivitySource.InitialisationAfterBoot:
				return ((eInitialisationAfterBootActivityDetails)this.ActivityDetails).ToString();
			case eActivitySource.WaitingForHostOperation:
				return ((eWaitingForHostOperationActivityDetails)this.ActivityDetails).ToString();
			case eActivitySource.Timeout:
				return ((eTimeoutActivityDetails)this.ActivityDetails).ToString();
			}
			// Sources not listed above also print the raw detail number.
			return this.ActivityDetails.ToString();
		}

		private string getActivityOutcome()
		{
			// Zero means the activity was not aborted. Any other value is shown, so 5 gives "Yes,
			// aborted with Outcome = 5".
			if (this.ActivityOutcome == 0)
			{
				return "No";
			}
			return "Yes, aborted with Outcome = " + this.ActivityOutcome;
		}
	}
}
