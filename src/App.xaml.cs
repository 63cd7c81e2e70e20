using System.Windows;

namespace ELREREX
{
    public partial class App : Application
    {
    }
}
