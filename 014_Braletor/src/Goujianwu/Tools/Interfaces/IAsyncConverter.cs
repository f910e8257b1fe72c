using System.Threading.Tasks;

namespace Braletor.Goujianwu.Tools.Interfaces
{
    public interface IAsyncConverter<TSource, TTarget>
    {
        Task<TTarget> ConvertAsync(TSource source);

        Task<TSource> ConvertBackAsync(TTarget target);
    }
}
