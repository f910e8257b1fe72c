using System.Runtime.CompilerServices;

// The UI tests check the selection and operation services of the library views, which are internal.
[assembly: InternalsVisibleTo("UI.Tests")]
// The main plugin (part 005) gives thumbnails through the internal IImageSourceProvider.
[assembly: InternalsVisibleTo("Braletor.RalreNix")]
