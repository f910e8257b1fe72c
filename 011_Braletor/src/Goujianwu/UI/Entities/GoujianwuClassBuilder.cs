/*
 * Builds a CodeDOM model of one public class inside one namespace and renders it as C# source. The
 * constructor links the class into the namespace and the namespace into the compile unit, so
 * members and imports added later appear in the output. The chainable methods add imports, class
 * attributes and public properties backed by private fields. Build renders the current state with
 * C-style bracing, which puts braces on their own lines, and it can be called again after further
 * additions.
 */
#region

using System;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

#endregion

namespace Braletor.Goujianwu.UI.Entities
{
    public class GoujianwuClassBuilder
    {
        public GoujianwuClassBuilder(string nameSpace, string className)
        {
            TargetUnit = new CodeCompileUnit();
            TargetNamespace = new CodeNamespace(nameSpace);
            TargetClass = new CodeTypeDeclaration(className)
            {
                IsClass = true,
                TypeAttributes = TypeAttributes.Public
            };
            TargetNamespace.Types.Add(TargetClass);
            TargetUnit.Namespaces.Add(TargetNamespace);
        }

        private CodeTypeDeclaration TargetClass { get; }

        private CodeNamespace TargetNamespace { get; }

        private CodeCompileUnit TargetUnit { get; }

        /// <summary>
        /// Each dictionary entry becomes a named argument with a string literal, so {"Name", "X"}
        /// yields Name = "X", and the attribute's named members must accept strings.
        /// </summary>
        public GoujianwuClassBuilder AddClassAttribute<T>(IDictionary<string, string> values) where T : Attribute
        {
            if (TargetClass.CustomAttributes == null)
            {
                TargetClass.CustomAttributes = new CodeAttributeDeclarationCollection();
            }
            var attr = new CodeAttributeDeclaration(new CodeTypeReference(typeof(T)));
            values.ToList().ForEach(kp => attr.Arguments.Add(new CodeAttributeArgument(kp.Key, new CodePrimitiveExpression(kp.Value))));
            TargetClass.CustomAttributes.Add(attr);
            return this;
        }

        /// <summary>
        /// Unlike the other adders, this returns void and cannot be chained. Names are not checked,
        /// so adding the same field twice emits two members with that name.
        /// </summary>
        public void AddField(string fieldName, Type type)
        {
            var fieldDeclaration = new CodeMemberField
            {
                Attributes = MemberAttributes.Private,
                Name = fieldName,
                Type = new CodeTypeReference(type)
            };
            TargetClass.Members.Add(fieldDeclaration);
        }

        public GoujianwuClassBuilder AddImport(string import)
        {
            TargetNamespace.Imports.Add(new CodeNamespaceImport(import));
            return this;
        }

        /// <summary>
        /// This follows the same argument rules as AddClassAttribute, but it targets one property.
        /// </summary>
        private void AddPropertyAttribute<T>(CodeMemberProperty property, IDictionary<string, string> values) where T : Attribute
        {
            if (property.CustomAttributes == null)
            {
                property.CustomAttributes = new CodeAttributeDeclarationCollection();
            }
            var attr = new CodeAttributeDeclaration(new CodeTypeReference(typeof(T)));
            values.ToList().ForEach(kp => attr.Arguments.Add(new CodeAttributeArgument(kp.Key, new CodePrimitiveExpression(kp.Value))));
            property.CustomAttributes.Add(attr);
        }

        /// <summary>
        /// This creates the backing field through AddField, then a public property whose getter
        /// returns this.fieldName and whose setter assigns value to it. The property is tagged with
        /// TAttribute built from the given values. For example, ("Title", "_title", typeof(string),
        /// …) yields a private string _title and a public Title that wraps it.
        /// </summary>
        public GoujianwuClassBuilder AddSimpleProperty<TAttribute>(string propertyName, string fieldName, Type type, IDictionary<string, string> values) where TAttribute : Attribute
        {
            AddField(fieldName, type);
            var valueExpression = new CodeFieldReferenceExpression(new CodeThisReferenceExpression(), fieldName);
            var property = new CodeMemberProperty
                           {
                               Attributes = MemberAttributes.Public,
                               Name = propertyName,
                               Type = new CodeTypeReference(type),
                               HasSet = true,
                               HasGet = true,
                               GetStatements =
                               {
                                   new CodeMethodReturnStatement(new CodeFieldReferenceExpression(new CodeThisReferenceExpression(), fieldName))
                               },
                               SetStatements =
                               {
                                   new CodeAssignStatement(valueExpression, new CodePropertySetValueReferenceExpression())
                               }
                           };
            AddPropertyAttribute<TAttribute>(property, values);
            TargetClass.Members.Add(property);
            return this;
        }

        public void Build(System.IO.TextWriter writer)
        {
            // "CSharp" selects the C# code generator.
            var provider = CodeDomProvider.CreateProvider("CSharp");
            var codeGeneratorOptions = new CodeGeneratorOptions
                                       {
                                           BracingStyle = "C"
                                       };
            // The caller owns the writer; it is written to but not flushed or closed here.
            provider.GenerateCodeFromCompileUnit(TargetUnit, writer, codeGeneratorOptions);
        }
    }
}
