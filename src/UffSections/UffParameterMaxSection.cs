namespace UffTool.UffSections {
    using System.Runtime.CompilerServices;

    public class UffParameterMaxSection : UffParameterStoreSection {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public UffParameterMaxSection(byte function, byte uffSource) : base(function, uffSource) {
            sectionType = eUFFSectionType.UFFSEC_PARAMETER_MAX;
        }
    }
}
