/*
 * Logger contract with an initialisation call and three levels for writing objects.
 */
namespace Braletor.Goujianwu.Revit.Addin.Logger
{
    internal interface ILogger
    {
        void Debug(object o);

        void Error(object o);

        void Info(object o);

        void Init();
    }
}
