namespace UffTool.UffSections {
    using System.Runtime.CompilerServices;

    public class UffParameterRemoveSel : UffParameterStoreSection {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public UffParameterRemoveSel(byte function, byte uffSource) : base(function, uffSource) {
            sectionType = eUFFSectionType.UFFSEC_PARAMETER_REMOVE_SEL;
        }
    }
}
