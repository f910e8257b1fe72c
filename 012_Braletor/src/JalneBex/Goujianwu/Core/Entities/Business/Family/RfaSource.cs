/*
 * Byte-sized origins of a family file; Upload is the default value 0.
 */
namespace Braletor.JalneBex.Goujianwu.Core.Entities.Business.Family
{
    public enum RfaSource : byte
    {
        Upload = 0,
        Collection = 1,
        Extraction = 2
    }
}
