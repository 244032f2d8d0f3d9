// Stand-in for the FolderPickerLib library, which no registry serves: a folder picker that hands on
// to WPF's own OpenFolderDialog.
using Microsoft.Win32;

namespace FolderPickerLib
{
    public class FolderPickerDialog
    {
        public string SelectedPath { get; private set; }

        public bool? ShowDialog()
        {
            OpenFolderDialog dialog = new OpenFolderDialog();

            bool? result = dialog.ShowDialog();
            this.SelectedPath = dialog.FolderName;

            return result;
        }
    }
}
