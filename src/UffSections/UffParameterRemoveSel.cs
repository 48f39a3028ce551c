/*
 * A parameter store section that differs only by its remove-sel section type.
 */
namespace UffTool.UffSections {
    public class UffParameterRemoveSel : UffParameterStoreSection {
        public UffParameterRemoveSel(byte function, byte uffSource) : base(function, uffSource) {
            // Assigned after the base constructor runs, so this type is kept.
            sectionType = eUFFSectionType.UFFSEC_PARAMETER_REMOVE_SEL;
        }
    }
}
