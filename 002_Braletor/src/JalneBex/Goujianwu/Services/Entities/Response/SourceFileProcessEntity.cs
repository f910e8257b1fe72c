/*
 * Pairs a nullable source file id with its ProcessStatus.
 */
using System.Runtime.Serialization;

namespace Braletor.JalneBex.Goujianwu.Services.Entities.Response
{
    [DataContract]
    public class SourceFileProcessEntity
    {
        [DataMember(Name = "sourceFileId")]
        public long? SourceFileId { get; set; }
        [DataMember(Name = "status")]
        public ProcessStatus Status { get; set; }
    }

    /// <summary>
    /// Values are explicit and not sequential (Failed -1, Success 99), so the sbyte base is needed
    /// for the negative value.
    /// </summary>
    public enum ProcessStatus : sbyte { Prepare = 0, Processing = 1, Success = 99, Failed = -1 }
}
