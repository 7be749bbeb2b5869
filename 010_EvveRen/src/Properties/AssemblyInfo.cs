using System.Runtime.CompilerServices;

// DataMappingCtrl.OnSelectedObservationPointChanged is internal: the designer's main window hands
// it the timeline's observation-point selection, and the tests do so too.
[assembly: InternalsVisibleTo("XemlInteractiveDesigner")]
[assembly: InternalsVisibleTo("Xeml.Tests")]
