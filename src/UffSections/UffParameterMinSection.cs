namespace UffTool.UffSections {
    using System.Runtime.CompilerServices;

    public class UffParameterMinSection : UffParameterStoreSection {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public UffParameterMinSection(byte function, byte uffSource) : base(function, uffSource) {
            sectionType = eUFFSectionType.UFFSEC_PARAMETER_MIN;
        }
    }
}
