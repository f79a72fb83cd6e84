/*
 * A content view whose constructor only loads its XAML-defined layout through InitializeComponent
 * and adds no behavior of its own.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using PlatformConfiguration = Xamarin.Forms.PlatformConfiguration;
using PlatformConfigAndroid = Xamarin.Forms.PlatformConfiguration.AndroidSpecific;

namespace SyviTor.CustomControls
{
    public partial class Loader : ContentView
    {
        public Loader()
        {
            InitializeComponent();
        }
    }
}
