namespace UffTool.UffSections
{
	public class UffSafetyParFlag : UffParFlag
	{
		public UffSafetyParFlag(FlagAttribute attribute) : base(attribute)
		{
			sectionType = eUFFSectionType.UFFSEC_SAFETY_PARAM_FLAG;
		}
	}
}
