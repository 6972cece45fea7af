namespace EasyButtons
{
    /// <summary>
    /// When an inspector button can be pressed. The first value is the default.
    /// </summary>
    public enum ButtonMode
    {
        AlwaysEnabled,
        EnabledInPlayMode,
        DisabledInPlayMode
    }
}
