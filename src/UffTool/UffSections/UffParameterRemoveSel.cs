namespace UffTool.UffSections {
    using System.Runtime.CompilerServices;

    public class UffParameterRemoveSel : UffParameterStoreSection {
    }
}
