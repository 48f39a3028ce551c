/*
 * Behaves as the base parameter store section but tags itself with the safety store section type.
 */
namespace UffTool.UffSections
{
    public class UffSafetyParamStoreSection : UffParameterStoreSection
    {
        public UffSafetyParamStoreSection(byte function, byte uffSource) : base(function, uffSource)
        {
            sectionType = eUFFSectionType.UFFSEC_SAFETY_PARAM_STORE;
        }

    }
}
