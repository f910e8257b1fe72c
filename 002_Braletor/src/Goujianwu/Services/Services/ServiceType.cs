/*
 * Eleven service kinds, passed as the argument to ServiceTypeAttribute.
 */
namespace Braletor.Goujianwu.Services.Services
{
    internal enum ServiceType
    { Category, Feedback, Go, MachineInfo, RfaInfo, RfaDownload, RfaList, RfaListCategory, RfaProperty, RfaTypes, Upgrade }
}
