/*
 * Data contract holding one configuration string under the JSON key "configuration".
 */
using System.Runtime.Serialization;

namespace Braletor.JalneBex.Goujianwu.Services.Entities.Response
{
    [DataContract]
    public class RibbonCommand
    {
        
        [DataMember(Name = "configuration")]
        public string CommandConfig { get; set; }
    }
}
