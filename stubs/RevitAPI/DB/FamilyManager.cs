// Stand-in for the Revit API: a family document's types and parameters, and shared parameter definitions read from their text file.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Autodesk.Revit.DB
{
    /// <summary>Keeps the family's parameters and types; each type keeps the values set while it is current.</summary>
    public class FamilyManager
    {
        private readonly List<FamilyParameter> parameters = new List<FamilyParameter>();

        internal FamilyManager()
        {
        }

        public FamilyTypeSet Types { get; } = new FamilyTypeSet();
        public FamilyType CurrentType { get; set; }

        public FamilyParameter get_Parameter(string name) => parameters.FirstOrDefault(p => p.Definition.Name == name);

        /// <summary>
        /// The parameter group argument is ignored here, where Revit places the new parameter in
        /// that group.
        /// </summary>
        public FamilyParameter AddParameter(ExternalDefinition familyDefinition, BuiltInParameterGroup parameterGroup, bool isInstance)
        {
            if (get_Parameter(familyDefinition.Name) != null)
            {
                throw new Exceptions.InvalidOperationException("A parameter named " + familyDefinition.Name + " already exists.");
            }
            var parameter = new FamilyParameter(familyDefinition, isInstance);
            parameters.Add(parameter);
            return parameter;
        }

        public void RemoveParameter(FamilyParameter familyParameter)
        {
            parameters.Remove(familyParameter);
            foreach (FamilyType type in Types) type.Values.Remove(familyParameter);
        }

        public FamilyType NewType(string typeName)
        {
            if (Types.Names.Contains(typeName)) throw new Exceptions.InvalidOperationException("A type named " + typeName + " already exists.");
            var type = new FamilyType(typeName);
            Types.Items.Add(type);
            return CurrentType = type;
        }

        /// <summary>
        /// Any parameter takes a string value here with no check of its storage type, where Revit
        /// throws for a parameter that does not store strings.
        /// </summary>
        public void Set(FamilyParameter familyParameter, string value)
        {
            if (CurrentType == null) throw new Exceptions.InvalidOperationException("The family has no current type.");
            CurrentType.Values[familyParameter] = value;
        }
    }

    public class FamilyParameter
    {
        internal FamilyParameter(Definition definition, bool isInstance)
        {
            Definition = definition;
            IsInstance = isInstance;
        }

        public Definition Definition { get; }
        public bool IsInstance { get; }
    }

    public class FamilyType
    {
        internal FamilyType(string name)
        {
            Name = name;
        }

        public string Name { get; }
        internal Dictionary<FamilyParameter, object> Values { get; } = new Dictionary<FamilyParameter, object>();

        public string AsString(FamilyParameter familyParameter) => Values.TryGetValue(familyParameter, out var value) ? value as string : null;
    }

    public class FamilyTypeSet : IEnumerable
    {
        internal FamilyTypeSet()
        {
        }

        internal List<FamilyType> Items { get; } = new List<FamilyType>();
        internal IEnumerable<string> Names => Items.Select(t => t.Name);
        public int Size => Items.Count;
        public FamilyTypeSetIterator ForwardIterator() => new FamilyTypeSetIterator(Items);
        public IEnumerator GetEnumerator() => ForwardIterator();
    }

    public class FamilyTypeSetIterator : IEnumerator
    {
        private readonly List<FamilyType> items;
        private int index = -1;

        internal FamilyTypeSetIterator(List<FamilyType> items)
        {
            this.items = items;
        }

        public object Current => index >= 0 && index < items.Count ? items[index] : null;
        public bool MoveNext() => ++index < items.Count;
        public void Reset() => index = -1;
    }

    public enum BuiltInParameterGroup
    {
        PG_IDENTITY_DATA,
    }

    public class Definition
    {
        internal Definition(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    public class ExternalDefinition : Definition
    {
        internal ExternalDefinition(string name, Guid guid) : base(name)
        {
            GUID = guid;
        }

        public Guid GUID { get; }
    }

    /// <summary>The groups and parameters of a shared parameter file (its GROUP and PARAM lines).</summary>
    public class DefinitionFile
    {
        private DefinitionFile()
        {
        }

        public DefinitionGroups Groups { get; } = new DefinitionGroups();

        internal static DefinitionFile Read(string path)
        {
            if (string.IsNullOrEmpty(path) || !File.Exists(path)) return null;
            var file = new DefinitionFile();
            var groupsById = new Dictionary<string, DefinitionGroup>();
            foreach (var fields in File.ReadAllLines(path).Select(line => line.Split('\t')))
            {
                if (fields[0] == "GROUP" && fields.Length >= 3)
                {
                    file.Groups.Items.Add(groupsById[fields[1]] = new DefinitionGroup(fields[2]));
                }
                else if (fields[0] == "PARAM" && fields.Length >= 6 && groupsById.TryGetValue(fields[5], out var group)
                         && Guid.TryParse(fields[1], out var guid))
                {
                    // Only the GUID, name and group of a PARAM line are kept and its data type
                    // column is dropped, so these definitions carry no parameter type, unlike
                    // Revit's.
                    group.Definitions.Items.Add(new ExternalDefinition(fields[2], guid));
                }
            }
            return file;
        }
    }

    public class DefinitionGroups
    {
        internal DefinitionGroups()
        {
        }

        internal List<DefinitionGroup> Items { get; } = new List<DefinitionGroup>();
        public DefinitionGroup this[string name] => Items.FirstOrDefault(g => g.Name == name);
    }

    public class DefinitionGroup
    {
        internal DefinitionGroup(string name)
        {
            Name = name;
        }

        public string Name { get; }
        public Definitions Definitions { get; } = new Definitions();
    }

    public class Definitions
    {
        internal Definitions()
        {
        }

        internal List<Definition> Items { get; } = new List<Definition>();
        public Definition this[string name] => Items.FirstOrDefault(d => d.Name == name);
    }
}
