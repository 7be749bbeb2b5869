/*
 * Lists two edit modes, design and code.
 */
namespace XemlInteractiveDesigner
{
  internal enum EditMode
  {
    /// <summary>
    /// Value zero, so a default EditMode is DesignMode.
    /// </summary>
    DesignMode,
    CodeMode,
  }
}
