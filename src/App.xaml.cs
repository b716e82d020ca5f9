using System;
using System.Text;
using System.Windows;
using BlankApp.Dialog;
using BlankApp.DialogViewModels;
using BlankApp.ViewModels;
using BlankApp.Views;

namespace BlankApp
{
    /// <summary>
    /// Starts the program: reads the system settings, loads the language, registers the services
    /// and the view models that must be one instance, and shows MainWindow, whose view model
    /// builds the menu.
    /// </summary>
    public partial class App : PrismApplication
    {
        /// <summary>
        /// The container, for the views and view models that resolve from it.
        /// </summary>
        public static IContainerProvider DefaultContainer { get; private set; }

        protected override void OnStartup(StartupEventArgs e)
        {
            // The device handshake encodes GB2312.
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            NLogConfig.ReadUserConfig();
            UpdateLanguage();
            // The pages' view models read communication.IsOnline as soon as their bindings load,
            // before MainWindow's device search creates the link: until then, an offline USB link.
            CommunicationFactory.CreateCommunication(CommunicationType.Usb, null);
            base.OnStartup(e);
        }

        protected override void RegisterTypes(IContainerRegistry containerRegistry)
        {
            DefaultContainer = Container;
            containerRegistry.RegisterSingleton<ISoundCaptureSerive, SoundCaptureSerive>();
            containerRegistry.RegisterSingleton<MainViewModel>();
            containerRegistry.RegisterSingleton<HideViewModel>();
            containerRegistry.RegisterSingleton<SettingViewModel>();
            containerRegistry.RegisterDialog<ShowHidDialog, ShowHidDialogViewModel>("ShowHidDialog");
        }

        protected override Window CreateShell()
        {
            return Container.Resolve<MainWindow>();
        }

        protected override void OnInitialized()
        {
            (MainWindow.DataContext as IConfigureService)?.Configure();
            base.OnInitialized();
        }

        /// <summary>
        /// Loads the language dictionary of NLogConfig.Lang (0 Chinese, 1 English) in place of the
        /// current one.
        /// </summary>
        public static void UpdateLanguage()
        {
            var language = new ResourceDictionary
            {
                Source = new Uri(NLogConfig.Lang == 0 ? "Language/zh-CN.xaml" : "Language/en-US.xaml", UriKind.Relative)
            };
            Current.Resources.MergedDictionaries.Clear();
            Current.Resources.MergedDictionaries.Add(language);
        }
    }
}
