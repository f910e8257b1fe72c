/*
 * Default IFeedback whose Feedback only writes the module, type, desktop version and field-based
 * JSON of the content to the console. GetServiceId returns a fixed GUID. The DefaultImplementation
 * attribute ties the class to IFeedback.
 */
using System;
using Braletor.JalneBex.Goujianwu.Core.DependencyInjection;
using Braletor.JalneBex.Goujianwu.Services.Interfaces;
using Braletor.JalneBex.Goujianwu.Tools.Serialization;
namespace Braletor.JalneBex.Goujianwu.Services.Common
    {
    [DefaultImplementation(typeof(IFeedback))]
    class DefaultFeedback : IFeedback
    {
        public void Feedback(FeedbackModule module, FeedbackType type, string desktopVersion, object content) { Console.WriteLine($"Feedback using default implementation:{module}-{type}-{desktopVersion}-{JsonSerializer.GetSerializer(JsonSerializeType.FieldBase).Serialize(content)}"); }
        public Guid GetServiceId() { return new Guid("E8545C76-46B3-497D-A52B-8172D0C66F2C"); }
        }
    }
