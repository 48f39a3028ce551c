namespace UffTool.UffSections {
    using System.Runtime.CompilerServices;

    public class UffParameterMaxSection : UffParameterStoreSection {
    }
}
