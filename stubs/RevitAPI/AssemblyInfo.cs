// Stand-in for the Revit API: lets the UI stand-in reach the document state it shares (active document, selection, views).
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("RevitAPIUI")]
