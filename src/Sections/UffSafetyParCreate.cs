/*
 * Reuses UffParCreate unchanged, only tagging the section as UFFSEC_SAFETY_PARAM_CREATE.
 */
namespace UffTool.Sections
{
    public class UffSafetyParCreate : UffParCreate
    {
        public UffSafetyParCreate(ushort clientId) : base(clientId)
        {
            // Runs after the base constructor, so it overrides any section type set there.
            sectionType = UffTool.UffSections.eUFFSectionType.UFFSEC_SAFETY_PARAM_CREATE;
        }
    }
}
