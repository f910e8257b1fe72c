/*
 * An abstract command base that adds nothing and has no type attribute, so the factory never
 * builds it.
 */
namespace Braletor.RalreNix.Commands.Dynamic
{
    internal abstract class GoujianwuInputCommand : GoujianwuUICommand
    {
    }
}
