/*
 * The forms' menu bar: a WinForms main menu owned by the form's components.
 */
using System.ComponentModel;

namespace LibLevelEditor.UI
{
    public class MainMenu : System.Windows.Forms.MainMenu
    {
        public MainMenu(IContainer container) : base(container)
        {
        }
    }
}
