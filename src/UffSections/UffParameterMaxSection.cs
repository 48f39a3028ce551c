/*
 * A parameter store section that differs only by its parameter-max section type.
 */
namespace UffTool.UffSections {
    public class UffParameterMaxSection : UffParameterStoreSection {
        public UffParameterMaxSection(byte function, byte uffSource) : base(function, uffSource) {
            // Assigned after the base constructor runs, so this type is kept.
            sectionType = eUFFSectionType.UFFSEC_PARAMETER_MAX;
        }
    }
}
