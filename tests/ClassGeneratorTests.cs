/*
 * Tests drive GeneratorWrapper and WmiRetriever against the System.Management stub, which answers
 * from the MOF file named by WMI_REPOSITORY. The generation tests write Win32_Part into a
 * temporary folder, read the file back and delete it, then check the C# and C++/CLI text for
 * mapped property types. The other tests check error messages, class-name matching and the lists
 * of class names.
 */
using System;
using System.IO;
using System.Management;
using Xunit;

namespace ClassGeneratorGUI.Tests
{
    /// <summary>
    /// Every test that sets WMI_REPOSITORY stands in this one class, so that no two run at once.
    /// </summary>
    public class ClassGeneratorTests
    {
        /// <summary>
        /// One fixed folder under the temp path is shared by every test; only the generated file is
        /// removed, never the folder.
        /// </summary>
        private readonly string m_Directory = Path.Combine(Path.GetTempPath(), "WmiEntities");

        /// <summary>
        /// xUnit builds a new instance for each test, so this resets WMI_REPOSITORY before every
        /// test, even after RetrieveAllClassesListsEveryClassSorted clears it.
        /// </summary>
        public ClassGeneratorTests()
        {
            Environment.SetEnvironmentVariable("WMI_REPOSITORY", Path.Combine(AppContext.BaseDirectory, "Classes.mof"));
        }

        private string Generate(string outputLanguage, string fileExtension)
        {
            new GeneratorWrapper().Generate(outputLanguage, "WmiEntities", "Win32_Part", m_Directory);

            // GeneratorWrapper joins the path with a backslash, as Windows wants.
            string fileName = m_Directory + @"\Win32_Part." + fileExtension;
            string code = File.ReadAllText(fileName);
            // Deleting here keeps a later test from reading a file left by an earlier one.
            File.Delete(fileName);

            return code;
        }

        [Fact]
        public void GenerateWritesCSharpClass()
        {
            string code = Generate("CSharp", "cs");

            Assert.Contains("namespace WmiEntities", code);
            Assert.Contains("public class Win32_Part", code);
            Assert.Contains("public string Name", code);
            // Checks that an array property keeps its element type, here ushort[].
            Assert.Contains("public ushort[] Codes", code);
            Assert.Contains("public System.DateTime Installed", code);
        }

        [Fact]
        public void GenerateWritesCppClass()
        {
            string code = Generate("Cpp", "cpp");

            Assert.Contains("namespace WmiEntities", code);
            Assert.Contains("public ref class Win32_Part", code);
            Assert.Contains("property System::String^ Name;", code);
            Assert.Contains("property System::UInt32 Status;", code);
            Assert.Contains("property array<System::UInt16>^ Codes;", code);
        }

        [Fact]
        public void GenerateThrowsOnUnknownLanguage()
        {
            // Assert.Throws demands exactly Exception, so a derived type such as
            // ManagementException would fail this test.
            Exception e = Assert.Throws<Exception>(() => new GeneratorWrapper().Generate("Java", "WmiEntities", "Win32_Part", m_Directory));

            Assert.Equal("Error - unknown output language: Java", e.Message);
        }

        [Fact]
        public void ObtainMetadataAnswersForKnownClassOnly()
        {
            WmiRetriever retriever = new WmiRetriever();
            ManagementObject metaInfo;
            string errorText;

            // The lowercase name is found because the stub looks classes up case-insensitively and
            // copies the definition's own name, so __CLASS returns "Win32_Part".
            Assert.True(retriever.ObtainMetadata("win32_part", out metaInfo, out errorText));
            Assert.Equal("Win32_Part", metaInfo["__CLASS"]);
            Assert.True(retriever.ObtainMetadata("Win32_Part", out errorText));

            // The "Not found" at the end of the expected text is the message of the stub's
            // ManagementException; the retriever adds its own prefix.
            Assert.False(retriever.ObtainMetadata("Win32_Missing", out metaInfo, out errorText));
            Assert.Null(metaInfo);
            Assert.Equal("Error retrieving WMI information: Not found", errorText);
            Assert.False(retriever.ObtainMetadata("Win32_Missing", out errorText));
        }

        [Fact]
        public void RetrieveAllClassesListsEveryClassSorted()
        {
            Assert.Equal(new[] { "Acme_Box", "CIM_Part", "Win32_Part" }, new WmiRetriever().RetrieveAllClasses());

            // With no repository file, the stub's Load throws "Invalid namespace", which the
            // retriever is expected to rethrow as a plain Exception with its own prefix.
            Environment.SetEnvironmentVariable("WMI_REPOSITORY", null);
            Exception e = Assert.Throws<Exception>(() => new WmiRetriever().RetrieveAllClasses());
            Assert.Equal("Unable to populate WMI classes due to exception Invalid namespace", e.Message);
        }

        [Fact]
        public void RetrieveAllClassesOldListsTopLevelClassesSorted()
        {
            // Win32_Part is expected here only in RetrieveAllClasses, not in this list of
            // top-level classes.
            Assert.Equal(new[] { "Acme_Box", "CIM_Part" }, new WmiRetriever().RetrieveAllClassesOld());
        }
    }
}
