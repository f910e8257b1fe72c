/*
 * Byte-backed enum with values Upload 0, Collection 1, Extraction 2.
 */
namespace Braletor.JalneBex.Goujianwu.Services.Entities.Response
{
    public enum RfaSource : byte { Upload, Collection, Extraction }
}
