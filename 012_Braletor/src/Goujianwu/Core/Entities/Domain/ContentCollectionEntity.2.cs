using Braletor.Goujianwu.Core.Entities;

namespace Braletor.Goujianwu.Core.Entities.Domain
{
}
