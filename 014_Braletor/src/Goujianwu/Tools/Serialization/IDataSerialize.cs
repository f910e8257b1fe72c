/*
 * Contract for turning objects into strings and strings into typed instances.
 */
namespace Braletor.Goujianwu.Tools.Serialization
{
    public interface IDataSerialize
    {
        T Deserialize<T>(string @string);
        string Serialize(object obj);
    }
}
