/*
 * Code-behind of a page whose content comes entirely from its XAML.
 */
using System.Windows.Controls;

namespace ELREREX.Forms.Simulation
{
    public partial class Index : Page
    {
        public Index()
        {
            InitializeComponent();
        }
    }
}
