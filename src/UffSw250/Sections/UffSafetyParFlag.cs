namespace UffTool.UffSections
{
	public class UffSafetyParFlag : UffParFlag
	{
	}
}
