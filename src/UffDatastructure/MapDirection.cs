namespace UffTool
{
    /// <summary>
    /// Direction of a parameter to application variable mapping (1 bit).
    /// </summary>
    public enum MapDirection
    {
        /// <summary>Write the parameter to the local variable</summary>
        WriteToVariable = 0,
        /// <summary>Read the parameter from the local variable</summary>
        ReadFromVariable = 1
    }

    /// <summary>
    /// Type of a parameter to application variable mapping (2 bits).
    /// </summary>
    public enum MapType
    {
        /// <summary>Mapped in process as part of the parameter update</summary>
        ParameterUpdate = 0,
        /// <summary>Mapped when the user triggers it</summary>
        UserTriggered = 1
    }
}
