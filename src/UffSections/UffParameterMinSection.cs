/*
 * A parameter store section that differs only by its parameter-min section type.
 */
namespace UffTool.UffSections {
    public class UffParameterMinSection : UffParameterStoreSection {
        public UffParameterMinSection(byte function, byte uffSource) : base(function, uffSource) {
            // Assigned after the base constructor runs, so this type is kept.
            sectionType = eUFFSectionType.UFFSEC_PARAMETER_MIN;
        }
    }
}
