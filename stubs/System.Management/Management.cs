// Stand-in for the Windows WMI service, which runs only on Windows: the members of System.Management
// that the program and the generator call, answered from the MOF file named by the environment
// variable WMI_REPOSITORY, read on each call. It holds no handle, so Dispose releases nothing. Only the
// tests compile it; the program uses the real package.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace System.Management
{
    public enum CimType
    {
        None = 0, SInt16 = 2, SInt32 = 3, Real32 = 4, Real64 = 5, String = 8, Boolean = 11, Object = 13,
        SInt8 = 16, UInt8 = 17, UInt16 = 18, UInt32 = 19, SInt64 = 20, UInt64 = 21, DateTime = 101,
        Reference = 102, Char16 = 103
    }

    public class ManagementException : Exception
    {
        public ManagementException(string message) : base(message)
        {
        }
    }

    public class ManagementPath
    {
        internal readonly string Path;

        public ManagementPath(string path)
        {
            this.Path = path;
        }
    }

    public class ManagementScope
    {
    }

    public class EnumerationOptions
    {
        public bool EnumerateDeep { get; set; }
    }

    public class PropertyData
    {
        internal PropertyData(string name, CimType type, bool isArray)
        {
            this.Name = name;
            this.Type = type;
            this.IsArray = isArray;
        }

        public string Name { get; }

        public CimType Type { get; }

        public bool IsArray { get; }
    }

    public class ManagementObjectCollection : IEnumerable, IDisposable
    {
        private readonly IEnumerable m_Objects;

        internal ManagementObjectCollection(IEnumerable objects)
        {
            this.m_Objects = objects;
        }

        public IEnumerator GetEnumerator()
        {
            return this.m_Objects.GetEnumerator();
        }

        public void Dispose()
        {
        }
    }

    public class ManagementObject : IDisposable
    {
        internal string ClassName;

        internal string SuperclassName;

        public List<PropertyData> Properties { get; internal set; }

        /// <summary>
        /// Only the system property __CLASS is answered; as in WMI, names are case-insensitive.
        /// </summary>
        public object this[string propertyName]
        {
            get
            {
                if (!string.Equals(propertyName, "__CLASS", StringComparison.OrdinalIgnoreCase))
                {
                    throw new ManagementException("Not found");
                }

                return this.ClassName;
            }
        }

        public void Dispose()
        {
        }
    }

    public class ManagementClass : ManagementObject
    {
        private readonly ManagementPath m_Path;

        internal ManagementClass(string className, string superclassName, List<PropertyData> properties)
        {
            this.ClassName = className;
            this.SuperclassName = superclassName;
            this.Properties = properties;
        }

        public ManagementClass(ManagementPath path)
        {
            this.m_Path = path;
        }

        /// <summary>
        /// "Win32_Process" names a class; "\\localhost\root\CIMV2" a namespace, which gives null.
        /// </summary>
        private string PathClassName
        {
            get { return this.m_Path.Path.Contains('\\') ? null : this.m_Path.Path; }
        }

        public void Get()
        {
            ManagementClass definition;

            if (this.PathClassName == null || !Repository.Load().TryGetValue(this.PathClassName, out definition))
            {
                throw new ManagementException("Not found");
            }

            this.ClassName = definition.ClassName;
            this.SuperclassName = definition.SuperclassName;
            this.Properties = definition.Properties;
        }

        /// <summary>
        /// The direct subclasses of the class, or with EnumerateDeep all that derive from it; for a
        /// namespace, the classes with no superclass, or with EnumerateDeep every class.
        /// </summary>
        public ManagementObjectCollection GetSubclasses(EnumerationOptions options)
        {
            Dictionary<string, ManagementClass> classes = Repository.Load();
            string parent = this.PathClassName;

            Func<ManagementClass, bool> derives = null;
            derives = c => string.Equals(c.SuperclassName, parent, StringComparison.OrdinalIgnoreCase)
                || (options.EnumerateDeep && c.SuperclassName != null && (parent == null || derives(classes[c.SuperclassName])));

            return new ManagementObjectCollection(classes.Values.Where(derives).ToList());
        }
    }

    public class ManagementObjectSearcher : IDisposable
    {
        private readonly string m_Query;

        public ManagementObjectSearcher(string queryString)
        {
            this.m_Query = queryString;
        }

        /// <summary>
        /// Only "select * from meta_class", every class of the repository, is known.
        /// </summary>
        public ManagementObjectCollection Get()
        {
            if (!Regex.IsMatch(this.m_Query, @"^\s*select\s+\*\s+from\s+meta_class\s*$", RegexOptions.IgnoreCase))
            {
                throw new ManagementException("Invalid query");
            }

            return new ManagementObjectCollection(Repository.Load().Values.ToList());
        }

        public void Dispose()
        {
        }
    }

    internal static class Repository
    {
        /// <summary>
        /// Reads every "class Name [: Super] { type Name; type Name[]; ... };" of the MOF file, by
        /// name, case-insensitive. Qualifiers in [ ] and methods are passed over; a subclass gets the
        /// properties of its superclass first.
        /// </summary>
        internal static Dictionary<string, ManagementClass> Load()
        {
            string fileName = Environment.GetEnvironmentVariable("WMI_REPOSITORY");

            if (fileName == null || !File.Exists(fileName))
            {
                throw new ManagementException("Invalid namespace");
            }

            // Qualifier lists hold a letter or a quote; array brackets hold at most a size.
            string mof = Regex.Replace(File.ReadAllText(fileName), @"\[[^\]]*[^\]\s\d][^\]]*\]", " ");
            Dictionary<string, ManagementClass> classes = new Dictionary<string, ManagementClass>(StringComparer.OrdinalIgnoreCase);

            foreach (Match c in Regex.Matches(mof, @"\bclass\s+(\w+)\s*(?::\s*(\w+))?\s*\{([^}]*)\}"))
            {
                string superclassName = c.Groups[2].Success ? c.Groups[2].Value : null;
                List<PropertyData> properties = new List<PropertyData>();

                if (superclassName != null)
                {
                    properties.AddRange(classes[superclassName].Properties);
                }

                foreach (Match p in Regex.Matches(c.Groups[3].Value, @"(\w+)\s+(\w+)\s*(\[\s*\d*\s*\])?\s*;"))
                {
                    string typeName = p.Groups[1].Value;
                    CimType type = typeName.Equals("ref", StringComparison.OrdinalIgnoreCase) ? CimType.Reference : Enum.Parse<CimType>(typeName, true);

                    properties.Add(new PropertyData(p.Groups[2].Value, type, p.Groups[3].Success));
                }

                classes[c.Groups[1].Value] = new ManagementClass(c.Groups[1].Value, superclassName, properties);
            }

            return classes;
        }
    }
}
