/*
 * Root Xamarin.Forms page; its constructor only loads the XAML-defined layout.
 */
using System.ComponentModel;
using Xamarin.Forms;

namespace SyviTor
{
    [DesignTimeVisible(true)]
    public partial class MainPage : ContentPage
    {
        public MainPage()
        {
            InitializeComponent();
        }
    }
}
