/*
 * Safety-parameter variant of UffParFlag that differs only in its section type.
 */
namespace UffTool.UffSections
{
	public class UffSafetyParFlag : UffParFlag
	{
		public UffSafetyParFlag(FlagAttribute attribute, byte group = 0) : base(attribute, group)
		{
			sectionType = eUFFSectionType.UFFSEC_SAFETY_PARAM_FLAG;
		}
	}
}
