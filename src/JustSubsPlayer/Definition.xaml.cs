/*
 * User control that builds its XAML-declared content through InitializeComponent when constructed.
 */
using System.Windows;
using System.Windows.Controls;

namespace JustSubsPlayer
{
    public partial class Definition : UserControl
    {
        public Definition()
        {
            InitializeComponent();
        }

        private void Button1_Click(object sender, RoutedEventArgs e)
        {

        }
    }
}
