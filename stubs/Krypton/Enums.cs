// Stand-in for the Krypton toolkit's enums: only the members the EvveRen controls use.
namespace ComponentFactory.Krypton.Toolkit
{
    /// <summary>
    /// Text style of a KryptonLabel.
    /// </summary>
    public enum LabelStyle
    {
        NormalControl,
        ItalicControl
    }

    /// <summary>
    /// Alignment of text or image relative to its owner.
    /// </summary>
    public enum PaletteRelativeAlign
    {
        Near,
        Center,
        Far
    }

    /// <summary>
    /// Enabled state of a button spec.
    /// </summary>
    public enum ButtonEnabled
    {
        True,
        False
    }
}
