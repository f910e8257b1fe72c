/*
 * Turns JSON config text into command objects. One shared instance is created when the class is
 * first used. At that point it scans the executing assembly for GoujianwuUICommand types that
 * carry the command attribute and maps each lowercased type name to its class. CreateCommand
 * parses the JSON into an ExpandoObject and reads its "type" and "command" members. ParseCommand
 * then finds the class, creates it, and passes the "command" object to Initialize. For example,
 * {"type":"Navigate","command":{"url":"..."}} looks up "navigate" and returns an initialized
 * GoujianwuNavigationCommand.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Reflection;
using System.Web.Script.Serialization;

namespace Braletor.RalreNix.Commands.Dynamic
{
    internal class GoujianwuUICommandFactory
    {
        private JavaScriptSerializer Serializer { get; } = new JavaScriptSerializer();

        private IDictionary<string, Type> ValidTypes { get; }

        private GoujianwuUICommandFactory()
        {
            // Attributes are read with inherit set to false, so a subclass needs its own attribute
            // to be registered. If two classes share a lowercased name, ToDictionary throws and
            // the factory cannot be built.
            ValidTypes = (from type in Assembly.GetExecutingAssembly().GetTypes()
                          where typeof(GoujianwuUICommand).IsAssignableFrom(type)
                          select new Tuple<Type, GoujianwuCommandAttribute>(type, type.GetCustomAttributes(typeof(GoujianwuCommandAttribute), false).Cast<GoujianwuCommandAttribute>().FirstOrDefault())
                into tuple
                          where tuple.Item2 != null
                          select tuple).ToDictionary(tuple => tuple.Item2.CommandType.ToLower(), tuple => tuple.Item1);
        }

        public object GetObject(string json)
        {
            dynamic list = new ExpandoObject();
            IDictionary<string, dynamic> listAsDict = list;

            // JavaScriptSerializer returns a dictionary only for a JSON object. Top-level arrays
            // or plain values fail at this cast.
            var deserializedAsDict = (IDictionary<string, object>)Serializer.DeserializeObject(json);

            foreach (var pair in deserializedAsDict)
            {
                listAsDict.Add(pair.Key, pair.Value);
            }

            return list;
        }

        internal GoujianwuUICommand CreateCommand(string jsonConfig)
        {
            dynamic obj = GetObject(jsonConfig);
            // Reading a member that the ExpandoObject lacks throws a runtime binder exception.
            // Both "command" and "type" must therefore be present.
            object commandObject = obj.command;
            string type = obj.type;

            return ParseCommand(type, commandObject);
        }

        private GoujianwuUICommand ParseCommand(string type, object commandObject)
        {
            // A null type throws here. A name that is not registered returns null instead.
            var trueType = type.ToLower();
            if (!ValidTypes.ContainsKey(trueType))
            {
                return null;
            }

            // Activator needs a public parameterless constructor. The "is" check rejects anything
            // that does not derive from GoujianwuUICommand.
            if (Activator.CreateInstance(ValidTypes[trueType]) is GoujianwuUICommand commandInstance)
            {
                commandInstance.Initialize(commandObject);
                return commandInstance;
            }

            return null;
        }

        internal static GoujianwuUICommandFactory Factory { get; } = new GoujianwuUICommandFactory();
    }
}
