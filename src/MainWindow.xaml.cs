using System;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.Windows;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Text;
using System.Management;

namespace ClassGeneratorGUI
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        private WmiRetriever m_Retriever = new WmiRetriever();

        public MainWindow()
        {
            InitializeComponent();

            //from the language combobox create a 'language' observable collection
            //with the three languages that we support - these will be used as a
            //datacontext to the language combobox

            ObservableCollection<string> languages = new ObservableCollection<string>();
            // These strings must match the names GetFileExtension in GeneratorWrapper accepts, or
            // generation throws.
            languages.Add("CSharp");
            languages.Add("VB");
            languages.Add("Cpp");

            languageBox.DataContext = languages;

            //Set the selected item to be CSharp
            languageBox.SelectedValue = "CSharp";
            
            //Set the current directory to be local c\temp
            this.generationDirectory.Text = @"C:\temp";

            //Set the namespace to use a default namespace which everyone will see
            this.namespaceTextBox.Text = "WmiEntities";

            // If the class list cannot be loaded, the reason is shown and the window still opens
            // with an empty list.
            try
            {
                foreach (string s in this.m_Retriever.RetrieveAllClasses())
                {
                    this.classesListBox.Items.Add(s);
                }
            }
            catch (Exception ex)
            { 
                MessageBox.Show(ex.Message);
            }
            
        }

        private void directoryBrowseButton_Click(object sender, RoutedEventArgs e)
        {

            var dialog = new FolderPickerLib.FolderPickerDialog();

            bool? result = dialog.ShowDialog();

            if (result == true)
            {
                this.generationDirectory.Text = dialog.SelectedPath;
            }
        }

        /// <summary>
        /// Classes are processed one at a time and all results are collected into a single summary
        /// message.
        /// </summary>
        private void generateCodeButton_Click(object sender, RoutedEventArgs e)
        {
            string wmiClass = null;
            int numberWmiClasses;

            //Obtain from the UI the list of classes we're required to generate code for,
            //as well as the number of classes to generate

            System.Collections.IList objectList = this.classesListBox.SelectedItems;

            // The list allows extended selection, so several classes can be generated in one
            // click.
            numberWmiClasses = objectList.Count;

            if (numberWmiClasses == 0)
            {
                MessageBox.Show("No WMI classes have been selected for generation.");
                return;
            }

            string errorString;
            //Initialize the generator wrapper
            GeneratorWrapper gw = new GeneratorWrapper();

            StringBuilder sb = new StringBuilder();

            //Loop through all the classes, and use the metadata retrieval as a filter as to whether we want
            //to generate code for them or not

            for (int x = 0; x < numberWmiClasses; x++)
            {
                // Items were added as strings from RetrieveAllClasses, so the cast holds.
                wmiClass = (string)objectList[x];

                // A class whose metadata cannot be read is reported and skipped, so the remaining
                // classes are still processed.
                if (!m_Retriever.ObtainMetadata(wmiClass, out errorString))
                {
                    sb.AppendLine("Generation of " + wmiClass + " failed due to metadata retrieval error");
                    continue;
                }

                // Generate reads the metadata again itself; a class whose generation throws, for
                // example into a missing directory, is reported and the others are still processed.
                try
                {
                    gw.Generate(this.languageBox.Text, this.namespaceTextBox.Text, wmiClass, this.generationDirectory.Text);
                    sb.AppendLine("Generation of " + wmiClass + " succeeded.");
                }
                catch (Exception ex)
                {
                    sb.AppendLine("Generation of " + wmiClass + " failed: " + ex.Message);
                }

            }

            MessageBox.Show(sb.ToString());
        }
    }

}
