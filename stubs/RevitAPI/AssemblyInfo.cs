// Stand-in for the Revit API: lets the UI stand-in (and the Revit tests) reach the document state it shares (active document, selection, views).
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("RevitAPIUI")]
// The Revit tests build their documents (levels, curve types, curves, family symbols) as Revit users would have drawn them.
[assembly: InternalsVisibleTo("Revit.Tests")]
