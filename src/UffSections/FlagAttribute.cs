namespace UffTool.UffSections
{
    /// <summary>
    /// Attribute of a flag section: up to 63 a group attribute, above a parameter attribute.
    /// </summary>
    public enum FlagAttribute : byte
    {
        /// <summary>Unset the group's hidden menu flag</summary>
        group_unset_hd_menu = 0
    }
}
