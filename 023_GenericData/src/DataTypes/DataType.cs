namespace GenericData.DataTypes
{
    /// <summary>
    /// Kind of amount a category holds: one amount, a list of amounts, or denomination rows.
    /// </summary>
    public enum DataType
    {
        Single,
        List,
        Denom
    }
}
