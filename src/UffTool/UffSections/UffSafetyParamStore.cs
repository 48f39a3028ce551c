namespace UffTool.UffSections
{
    public class UffSafetyParamStoreSection : UffParameterStoreSection
    {

    }
}
