namespace Xeml.Visualization.Controls
{
    /// <summary>
    /// The look of the drawing areas of the XemlViewer and the MultiTimeLineScale: each style
    /// has its background picture (BackgroundRes) and the colour the shapes are drawn in.
    /// </summary>
    public enum DrawAreaStyle
    {
        GreenMetal,
        BlueMetal,
        SilverMetal
    }
}
