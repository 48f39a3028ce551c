namespace UffTool.Sections
{
    public class UffSafetyParCreate : UffParCreate
    {
    }
}
