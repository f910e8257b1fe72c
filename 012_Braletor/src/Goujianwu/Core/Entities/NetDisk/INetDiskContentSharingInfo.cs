/*
 * Result of sharing net-disk content: the sharing URL and when it expires.
 */
using System;

namespace Braletor.Goujianwu.Core.Entities.NetDisk
{
    public interface INetDiskContentSharingInfo
    {
        DateTime ExpirationTime { get; }

        string SharingUrl { get; }
    }
}
