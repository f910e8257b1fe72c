/*
 * Mutable state of one downgrade job: owner, local file path, source and target versions, status,
 * creation time and a polling index.
 */
using System;

namespace Braletor.Goujianwu.Core.Interfaces.Model
{
    public interface IDowngradeData:IModel
    {
        DateTime CreateTime { get; set; }

        string LocalFilePath { get; set; }

        int PollingIndex { get; set; }

        int? SourceVersion { get; set; }

        DowngradeStatus Status { get; set; }

        int? TargetVersion { get; set; }

        Tools.Basic.EntityId UserId { get; set; }
    }
}
