using System;
using System.Threading.Tasks;

namespace Braletor.Goujianwu.Tools.Interfaces
{
    public interface IInputValidator
    {
        /// <summary>
        /// Item1 tells whether the input is valid, Item2 is the message to show when it is not.
        /// </summary>
        Task<Tuple<bool, string>> Validate();
    }
}
