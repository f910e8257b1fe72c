using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("AddIn.Tests")]
