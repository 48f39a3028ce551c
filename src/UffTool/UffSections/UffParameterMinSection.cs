namespace UffTool.UffSections {
    using System.Runtime.CompilerServices;

    public class UffParameterMinSection : UffParameterStoreSection {
    }
}
