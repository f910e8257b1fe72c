/*
 * Registered or virtual user, numbered 0 and 1 by declaration order.
 */
namespace Braletor.Goujianwu.Services.Entities
{
    enum ResponseUserType
    {
        Registered,
        Virtual
    }
}
