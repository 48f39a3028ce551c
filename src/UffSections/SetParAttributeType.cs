namespace UffTool.UffSections
{
    /// <summary>
    /// Attribute of a set parameter attribute section: below 8 a group attribute, from 8 on a parameter attribute.
    /// </summary>
    public enum SetParAttributeType : byte
    {
        /// <summary>Hide the group for product differences</summary>
        GroupHideProdDiff = 0
    }
}
