// Stand-in for the LinqToWmi.ProtoGenerator library, which no registry serves: writes a class with
// one property for each property of a WMI class, in C# or VB through CodeDom, or in C++/CLI.
using System;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.IO;
using System.Management;

namespace LinqToWmi.ProtoGenerator
{
    public class WmiFileGenerator
    {
        /// <summary>
        /// "CSharp", "VB" or "Cpp".
        /// </summary>
        public string OutputLanguage { get; set; }

        public string Namespace { get; set; }

        public void GenerateFile(ManagementObject metaInfo, string className, string fileName)
        {
            using (StreamWriter writer = new StreamWriter(fileName))
            {
                if (this.OutputLanguage == "Cpp")
                {
                    // .NET has no CodeDom provider for C++, so C++/CLI is written directly.
                    writer.WriteLine("namespace " + this.Namespace);
                    writer.WriteLine("{");
                    writer.WriteLine("    public ref class " + className);
                    writer.WriteLine("    {");
                    writer.WriteLine("    public:");
                    foreach (PropertyData property in metaInfo.Properties)
                    {
                        writer.WriteLine("        property " + GetCppTypeName(GetPropertyType(property)) + " " + property.Name + ";");
                    }
                    writer.WriteLine("    };");
                    writer.WriteLine("}");
                    return;
                }

                CodeTypeDeclaration wmiClass = new CodeTypeDeclaration(className);

                foreach (PropertyData property in metaInfo.Properties)
                {
                    CodeTypeReference propertyType = new CodeTypeReference(GetPropertyType(property));
                    CodeFieldReferenceExpression field = new CodeFieldReferenceExpression(new CodeThisReferenceExpression(), "m_" + property.Name);

                    CodeMemberProperty member = new CodeMemberProperty();
                    member.Name = property.Name;
                    member.Type = propertyType;
                    member.Attributes = MemberAttributes.Public | MemberAttributes.Final;
                    member.GetStatements.Add(new CodeMethodReturnStatement(field));
                    member.SetStatements.Add(new CodeAssignStatement(field, new CodePropertySetValueReferenceExpression()));

                    wmiClass.Members.Add(new CodeMemberField(propertyType, field.FieldName));
                    wmiClass.Members.Add(member);
                }

                CodeNamespace classNamespace = new CodeNamespace(this.Namespace);
                classNamespace.Types.Add(wmiClass);

                CodeDomProvider.CreateProvider(this.OutputLanguage).GenerateCodeFromNamespace(classNamespace, writer, new CodeGeneratorOptions());
            }
        }

        private static Type GetPropertyType(PropertyData property)
        {
            Type type = property.Type switch
            {
                CimType.String => typeof(string),
                CimType.Boolean => typeof(bool),
                CimType.SInt8 => typeof(sbyte),
                CimType.UInt8 => typeof(byte),
                CimType.SInt16 => typeof(short),
                CimType.UInt16 => typeof(ushort),
                CimType.SInt32 => typeof(int),
                CimType.UInt32 => typeof(uint),
                CimType.SInt64 => typeof(long),
                CimType.UInt64 => typeof(ulong),
                CimType.Real32 => typeof(float),
                CimType.Real64 => typeof(double),
                CimType.Char16 => typeof(char),
                CimType.DateTime => typeof(DateTime),
                _ => typeof(object)
            };

            return property.IsArray ? type.MakeArrayType() : type;
        }

        /// <summary>
        /// For example uint gives "System::UInt32", string "System::String^" and ushort[]
        /// "array&lt;System::UInt16&gt;^".
        /// </summary>
        private static string GetCppTypeName(Type type)
        {
            if (type.IsArray)
            {
                return "array<" + GetCppTypeName(type.GetElementType()) + ">^";
            }

            return "System::" + type.Name + (type.IsValueType ? "" : "^");
        }
    }
}
