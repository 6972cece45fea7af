namespace EasyButtons
{
    /// <summary>
    /// When an inspector button can be pressed. Nothing names a mode, so only the default is here.
    /// </summary>
    public enum ButtonMode
    {
        AlwaysEnabled
    }
}
