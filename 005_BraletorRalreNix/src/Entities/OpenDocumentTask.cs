/*
 * Public Revit task whose only added property is a document file path.
 */
using Braletor.Goujianwu.Revit.Entities;

namespace Braletor.RalreNix.Entities
{
  public  class OpenDocumentTask:RevitTask
    {
      public string DocumentFilePath { get; set; }
    }
}
