namespace TranslationTool.Enums
{
    /// <summary>
    /// The designer verticals: Type(0), Application(1), Behavior(2), Runtime(3)
    /// </summary>
    public enum VerticalType
    {
        Type = 0,
        Application = 1,
        Behavior = 2,
        Runtime = 3
    }
}
