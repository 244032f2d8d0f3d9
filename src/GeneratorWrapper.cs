/*
 * Generates one source file for a WMI class: Generate sets the target language and namespace on a
 * WmiFileGenerator, builds the output path, reads the class metadata through WmiRetriever and
 * passes it to the generator.
 */
using System;

using System.Management;
using LinqToWmi.ProtoGenerator;

namespace ClassGeneratorGUI
{
    public class GeneratorWrapper
    {
        /// <summary>
        /// Maps the language name to an extension by exact, case-sensitive comparison against
        /// CSharp, VB and Cpp.
        /// </summary>
        private string GetFileExtension(string outputLanguage)
        {
            string fileExtension = string.Empty;

            if (outputLanguage == "CSharp")
            {
                fileExtension = "cs";
            }
            else if (outputLanguage == "VB")
            {
                fileExtension = "vb";
            }
            else if (outputLanguage == "Cpp")
            {
                fileExtension = "cpp";
            }
            else
            {
                throw new Exception("Error - unknown output language: " + outputLanguage);
            }

            return fileExtension;
        }

        public bool Generate(string outputLanguage, string classNamespace, string wmiClass, string directory)
        {
            string sFileName;
            WmiFileGenerator wfg = new WmiFileGenerator();

            WmiRetriever wmiRetriever = new WmiRetriever();

            ManagementObject objMetaData;
            
            string errorText;

            wfg.OutputLanguage = outputLanguage;
            wfg.Namespace = classNamespace;

            // For example, directory C:\temp, class Win32_Process and CSharp give
            // C:\temp\Win32_Process.cs; an unsupported language throws here, before any metadata
            // is read.
            sFileName = directory + @"\" + wmiClass + "." + this.GetFileExtension(outputLanguage);

            wmiRetriever.ObtainMetadata(wmiClass, out objMetaData, out errorText);
            wfg.GenerateFile(objMetaData, wmiClass, sFileName);

            return true;
        }
    }
}
