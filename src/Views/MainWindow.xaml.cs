/*
 * Code-behind for the main window: it sizes the window to the screen, wires the title-bar buttons
 * and runs the device connection and its progress dialog. On load it tries USB first. A timeout
 * before any link is up moves on to each serial port in turn, then to TCP, and a TCP timeout ends
 * the attempt. The data handler and event-aggregator events open or close a progress dialog, while
 * a 50 ms timer reads channel item counts and the global load flags to move its bar. TryToConnect
 * adds three handlers to the current communication object, and the timeout handler or DisConnect
 * removes them before any new attempt.
 */
using BespokeFusion;
using BlankApp.CustomControl;
using BlankApp.Enums;
using BlankApp.Events;
using BlankApp.Link;
using BlankApp.ViewModels;
using BlankApp.Views;
using MaterialDesignThemes.Wpf;
using NLog;
using Prism.Commands;
using Prism.Events;
using Prism.Ioc;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using Telerik.Windows.Controls;

namespace BlankApp.Views
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// System.Threading timer that is created stopped (due time and period -1). Change(0, 50)
        /// starts a tick every 50 ms and Change(-1, -1) stops it. Its callback runs on a pool
        /// thread, so every bar update goes through the dispatcher.
        /// </summary>
        private Timer ProgressTimer;
        public HideViewModel HideModel { get; }
        /// <summary>
        /// Set true only by the init-finished handler and false again on a timeout while online or
        /// in DisConnect. It picks the progress formula and keeps a repeated init event from
        /// redoing the connect steps.
        /// </summary>
        private bool IsConnected = false;
        /// <summary>
        /// Serial ports not yet tried. CreateSerialPortCommunication takes and removes the first
        /// entry, so the list works as a queue. It is filled on load and again on each reconnect
        /// click.
        /// </summary>
        public List<string> PortNames { get; private set; }
        public MainWindow(IEventAggregator aggregator)
        {
            InitializeComponent();
            // 获取主显示器的分辨率
            double screenWidth = SystemParameters.PrimaryScreenWidth;
            double screenHeight = SystemParameters.PrimaryScreenHeight;

            // 计算窗口的最大大小
            double maxWidth = screenWidth * 0.7;
            double maxHeight = screenHeight * 0.7;

            // 宽高比
            double wHRatio = 2;

            // 设置窗口的大小
            double windowWidth = Math.Min(maxWidth, maxHeight * wHRatio);
            // Worked example for a 1920x1080 screen: the limits are 1344 by 756, width = min(1344,
            // 756*2=1512) = 1344 and height = min(756, 1344/2=672) = 672, which keeps a 2:1 window
            // inside the 70% box.
            double windowHeight = Math.Min(maxHeight, maxWidth / wHRatio);

            this.Width = windowWidth;
            this.Height = windowHeight;

            this.btnMin.Click += (s, e) =>
            {
                WindowState = WindowState.Minimized;
            };
            this.btnMax.Click += (s, e) =>
            {
                if (WindowState == WindowState.Maximized)
                {
                    WindowState = WindowState.Normal;
                }
                else
                {
                    WindowState = WindowState.Maximized;
                    // Caps the maximized size at the primary screen's maximized-window size. These
                    // caps stay set after the window goes back to Normal.
                    MaxHeight = SystemParameters.MaximizedPrimaryScreenHeight;
                    MaxWidth = SystemParameters.MaximizedPrimaryScreenWidth;
                }

            };
            this.btnClose.Click += (s, e) =>
            {
                // Ends the whole process, taking the communication object and timer threads with
                // it, not just this window.
                Environment.Exit(0);
            };
            this.Border.MouseMove += (s, e) =>
            {
                // DragMove throws unless the left button is down, so the drag starts only while it
                // is pressed.
                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    DragMove();
                }
            };
            // Used by FinishDownLoadPCDataToDevice to push the hidden data of each PC file.
            HideModel = App.DefaultContainer.Resolve<HideViewModel>();
            // The master volume sliders edit the settings page's volumes and run its
            // VolumeChangedCommand.
            Volumes.DataContext = App.DefaultContainer.Resolve<SettingViewModel>();
            Properties.Settings.Default.PropertyChanged += (sender, e) =>
            {
                // Only the connection label reacts to a language change. Other texts pick their
                // language when they are shown.
                if (e.PropertyName == "Lang")
                {
                    if (IsConnected)
                    {
                        ConnectText.Text = Common.NLogConfig.Lang == 0 ? "已连接" : "Link";
                    }
                    else
                    {
                        ConnectText.Text = Common.NLogConfig.Lang == 0 ? "未连接" : "UnLink";
                    }
                }
            };

            version.Text = Common.NLogConfig.Version;
            // FinishInitEvent is handled as "connection established". LoadFinishEvent ends a load
            // started through LoadingEvent.
            Common.DataHandler.FinishInitEvent += DataHandler_FinishInitEvent;
            Common.DataHandler.LoadFinishEvent += DataHandler_LoadFinishEvent;
            aggregator.GetEvent<LoadingEvent>().Subscribe(arg =>
            {
                var text = Common.NLogConfig.Lang == 0 ? "正在调用数据中，请稍等..." : "Fetching data, please wait...";
                // An argument of 1 means drop the link if it is online. Any other value opens the
                // loading dialog and starts the timer, which then reads whichever load flag is
                // set.
                if (arg == 1)
                {
                    if (CommunicationFactory.communication.IsOnline)
                    {
                        DisConnect();
                    }
                }
                else
                {
                    if (ProgressTimer != null)
                    {
                        ProgressTimer.Change(0, 50);
                    }
                    DialogHost.IsOpen = true;
                    DialogHost.DialogContent = new ProgressView(text);
                }

            });
            aggregator.GetEvent<UpdataDeviceEvent>().Subscribe(arg =>
            {
                // IsShow opens the download dialog and starts the timer. Otherwise the dialog
                // closes, the event's message goes to the snackbar and the timer stops.
                if (arg.IsShow)
                {
                    var msg = Common.NLogConfig.Lang == 0 ? "正在下载数据中，请稍等..." : "Downloading data, please wait...";
                    if (ProgressTimer != null)
                    {
                        ProgressTimer.Change(0, 50);
                    }
                    DialogHost.IsOpen = true;
                    DialogHost.DialogContent = new ProgressView(msg);
                }
                else
                {
                    var text = arg.Message;
                    DialogHost.IsOpen = false;
                    Snackbar.MessageQueue.Enqueue(text);
                    if (ProgressTimer != null)
                    {
                        ProgressTimer.Change(-1, -1);
                    }
                }
            });
            
            // Created stopped. Window_Loaded, the loading and download events and the reconnect
            // click start it.
            ProgressTimer = new Timer(ProgressTimerCallback, null, -1, -1);
            ConnectText.Text = Common.NLogConfig.Lang == 0 ? "未连接" : "UnLink";
        }
        #region---Function-----
        /// <summary>
        /// Makes sure an Image folder exists beside the executable, then shows wind.png from it. If
        /// the file is missing, MyImage is left as it is.
        /// </summary>
        private void LoadImage()
        {
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Image");
            if (!Directory.Exists(path))
            {
                DirectoryInfo dirInfo = new DirectoryInfo(path);
                dirInfo.Create();
            }
            string imagePath = Path.Combine(path, "wind.png");
            if (!File.Exists(imagePath))
            {
                return;
            }

            BitmapImage image = new BitmapImage();
            image.BeginInit();
            // An absolute file URI is needed because the path is built from the base directory.
            image.UriSource = new Uri(imagePath, UriKind.Absolute);
            image.EndInit();

            MyImage.Source = image;
        }
        #endregion

        #region--Event----
        /// <summary>
        /// Chooses the formula from the state. Before the link is up it counts items in every
        /// channel. After that, the first set flag wins, checked in the order IsLoadMode,
        /// IsLoadHideMode, IsLoadPC, IsLoadHidePC. With none set, no update is made. Errors thrown
        /// here, such as a missing channel key, are logged and the next tick tries again.
        /// </summary>
        private void ProgressTimerCallback(object state)
        {
            try
            {
                if (!IsConnected)
                {
                    double count = 0;
                    foreach (var item in Common.GlobalParameter.Instance.ChannelData)
                    {
                        count += item.Value.Count;
                    }
                    // Before the link is up, every channel counts toward the 3814 bytes of a full
                    // load. For example, 1907 items gives 50.
                    double progress = count / 3814 * 100;
                    // The value is computed on the timer thread and handed to the UI thread. The
                    // bar itself can only be touched there.
                    Application.Current.Dispatcher.BeginInvoke(() =>
                    {
                        // The dialog may have been closed or its content cleared between ticks, so
                        // the content is checked before it is used.
                        if (DialogHost.DialogContent != default)
                        {
                            (DialogHost.DialogContent as ProgressView).ProgressBar.Value = progress;
                        }

                    });
                }
                else
                {
                    if (Common.GlobalParameter.Instance.IsLoadMode)
                    {
                        double count = 0;
                        // Channels 0 to 25 (26 in all) count toward the 3208 bytes they hold. For
                        // example, 1604 items gives 50.
                        for (byte i = 0; i <= 25; i++)
                        {
                            // The byte loop index is cast straight to the channel enum, so these
                            // keys must exist in ChannelData.
                            count += Common.GlobalParameter.Instance.ChannelData[(AudioChannels)i].Count;
                        }
                        double progress = count / 3208 * 100;
                        Application.Current.Dispatcher.BeginInvoke(() =>
                        {
                            if (DialogHost.DialogContent != default)
                            {
                                (DialogHost.DialogContent as ProgressView).ProgressBar.Value = progress;
                            }

                        });
                    }
                    else if (Common.GlobalParameter.Instance.IsLoadHideMode)
                    {
                        double count = 0;
                        // Only channels 22 to 24 count here, 52 bytes each, toward 156 items. For
                        // example, 78 items gives 50.
                        for (byte i = 22; i <= 24; i++)
                        {
                            count += Common.GlobalParameter.Instance.ChannelData[(AudioChannels)i].Count;
                        }
                        double progress = count / 156 * 100;
                        Application.Current.Dispatcher.BeginInvoke(() =>
                        {
                            if (DialogHost.DialogContent != default)
                            {
                                (DialogHost.DialogContent as ProgressView).ProgressBar.Value = progress;
                            }

                        });
                    }
                    else if (Common.GlobalParameter.Instance.IsLoadPC)
                    {
                        // Each PC file is worth 26 steps. PcDownLoadProgres is the step within the
                        // current file and CurrentLoadPcNumber counts from 1. For example, with 2
                        // files, file 2 and step 13: (13 + 26) / 52 * 100 = 75.
                        var pro = (Common.GlobalParameter.Instance.PcDownLoadProgres + (Common.GlobalParameter.Instance.CurrentLoadPcNumber - 1) * 26f);
                        double progress = pro / (26f * Common.GlobalParameter.Instance.LoadPCNum) * 100;

                        Application.Current.Dispatcher.BeginInvoke(() =>
                        {
                            if (DialogHost.DialogContent != default)
                            {
                                (DialogHost.DialogContent as ProgressView).ProgressBar.Value = progress;
                            }

                        });
                    }
                    else if (Common.GlobalParameter.Instance.IsLoadHidePC)
                    {
                        // Each file is worth 3 steps: the counter is reset to 21 per file and then
                        // takes the channel byte of each hidden block sent, 22 to 24.
                        var pro = (Common.GlobalParameter.Instance.PcDownLoadProgres - 21d + (Common.GlobalParameter.Instance.CurrentLoadPcNumber - 1) * 3d);
                        // Example: 2 files, file 1, counter 23 gives (23 - 21 + 0) / 6 * 100 =
                        // 33.3, so two of the first file's three blocks are done.
                        double progress = pro / (3f * Common.GlobalParameter.Instance.LoadPCNum) * 100;

                        Application.Current.Dispatcher.BeginInvoke(() =>
                        {
                            if (DialogHost.DialogContent != default)
                            {
                                (DialogHost.DialogContent as ProgressView).ProgressBar.Value = progress;
                            }

                        });
                    }
                }
            }
            catch (Exception ex)
            {
                App.logger.Error(ex, "更新进度出错");
            }

        }
        /// <summary>
        /// Acts only while IsLoadMode is set. It records PanelLock as the data handler's current
        /// item, then sends a read-control command for it on the device settings channel. Clearing
        /// the flag before stopping the timer makes any late tick skip the load formula.
        /// </summary>
        private void DataHandler_LoadFinishEvent(object sender, EventArgs e)
        {
            if (Common.GlobalParameter.Instance.IsLoadMode)
            {
                var text = Common.NLogConfig.Lang == 0 ? "调用数据完成" : "Loading Data completed.";
                Common.DataHandler.systemEnums = SystemEnums.PanelLock;
                CommunicationFactory.communication.SendCommand(AudioChannels.DeviceSettings, SystemEnums.PanelLock, null, ReadWriteEnums.ReadCtl);
                Common.GlobalParameter.Instance.IsLoadMode = false;
                DialogHost.IsOpen = false;
                Snackbar.MessageQueue.Enqueue(text);
                if (ProgressTimer != null)
                {
                    ProgressTimer.Change(-1, -1);
                }
            }
        }
        /// <summary>
        /// Runs its steps only on the first init after a disconnect. It switches the icon and label
        /// to connected, starts the communication object's own timer and stops the progress timer.
        /// If the device reports PanelLock 1, the password overlay is shown and both the system and
        /// Main areas are disabled until Button_Click accepts the password.
        /// </summary>
        private void DataHandler_FinishInitEvent(object sender, EventArgs e)
        {
            if (!IsConnected)
            {
                App.logger.Info("连接成功");
                this.Link.Kind = PackIconKind.LanConnect;
                ConnectText.Text = Common.NLogConfig.Lang == 0 ? "已连接" : "Link";
                ConnectText.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#CED4E0"));
                DialogHost.IsOpen = false;
                var text = Common.NLogConfig.Lang == 0 ? "连接成功" : "Connect Success";
                Snackbar.MessageQueue.Enqueue(text);
                IsConnected = true;
                CommunicationFactory.communication.StartTimer();
                if (ProgressTimer != null)
                {
                    ProgressTimer.Change(-1, -1);
                }
                if (Common.GlobalParameter.Instance.PanelLock == 1)//软件启动的第一次，判断面板是否锁住
                {
                    ConfirmUserPassword.Visibility = Visibility.Visible;
                    this.system.IsEnabled = false;
                    this.Main.IsEnabled = false;
                }

                // The version label is replaced by one of two fixed strings chosen by IsShowPhase.
                version.Text = Common.GlobalParameter.Instance.IsShowPhase == 1 ? "VER10.6" : "VER10.5";
            }
        }
        #endregion

        #region--Window_loaded---
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Takes a snapshot of the serial ports before the first attempt, because the USB
            // fallback reads PortNames.
            LoadImage();
            PortNames = new List<string>();
            string[] ports = SerialPort.GetPortNames();
            foreach (string port in ports)
            {
                PortNames.Add(port);
            }
            // CreateHIDCommunication only queues its dialog-text update through BeginInvoke. That
            // update runs after this handler returns, when the ProgressView created below already
            // exists.
            CreateHIDCommunication();

            var text = Common.NLogConfig.Lang == 0 ? "USB正在连接中" : "The USB is currently connecting";
            if (ProgressTimer != null)
            {
                ProgressTimer.Change(0, 50);
            }
            DialogHost.IsOpen = true;
            DialogHost.DialogContent = new ProgressView(text);
            (DialogHost.DialogContent as ProgressView).ProgressBar.Value = 5;
        }
        #endregion

        #region---TextBox--
        private void TextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Marks the input handled, and so blocks it, when the typed text contains any
            // character other than 0-9.
            Regex re = new Regex("[^0-9]");
            e.Handled = re.IsMatch(e.Text);
        }
        #endregion

        #region --ConfirmButton---
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // A mismatch shows an error and leaves the overlay up with the controls disabled. A
            // match hides the overlay and enables both areas again.
            if (Password.Text != Common.GlobalParameter.Instance.PassWord)
            {
                var msg = Common.NLogConfig.Lang == 0 ? "当前密码不匹配" : "The current  password does not match.";
                var title = Common.NLogConfig.Lang == 0 ? "错误！！！" : "Error";
                MaterialMessageBox.ShowError(msg, title, false);
                return;
            }
            ConfirmUserPassword.Visibility = Visibility.Collapsed;
            this.system.IsEnabled = true;
            this.Main.IsEnabled = true;
        }

        #endregion

        #region---下载数据---
        /// <summary>
        /// Raised by the communication object after a PC file has been sent. The work moves to the
        /// UI thread because it changes the dialog and awaits the view model. It does anything only
        /// in hidden-PC mode.
        /// </summary>
        private void FinishDownLoadPCDataToDevice(object? sender, EventArgs e)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(async () =>
            {
                if (Common.GlobalParameter.Instance.IsLoadHidePC)
                {
                    // Resets the per-file counter to the base the hidden-PC progress formula
                    // subtracts, so each file's three steps start again from zero.
                    Common.GlobalParameter.Instance.PcDownLoadProgres = 21;
                    var result = await HideModel.UpAlldataFromPC();
                    // A result of -1 is taken as the end of all files. Any other result leaves the
                    // dialog open and the timer running for the next file.
                    if (result == -1)
                    {
                        var msg = Common.NLogConfig.Lang == 0 ? "下载隐藏PC数据完成" : "Downloading Data completed.";
                        Common.GlobalParameter.Instance.IsLoadHidePC = false;
                        DialogHost.IsOpen = false;
                        Snackbar.MessageQueue.Enqueue(msg);
                        if (ProgressTimer != null)
                        {
                            ProgressTimer.Change(-1, -1);
                        }
                    }
                }

            }));
        }

        /// <summary>
        /// 处理串口超时情况
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Communication_TimeOutEventHandler(object sender, TimeOutEventArgs e)
        {
            // Removes the three handlers TryToConnect added, so the next attempt starts from a
            // clean set of subscriptions.
            CommunicationFactory.communication.TimeOutEventHandler -= Communication_TimeOutEventHandler;
            CommunicationFactory.communication.DataHandleEventHandler -= Common.DataHandler.Communication_DataHandleEventHandler;
            CommunicationFactory.communication.FinishDownLoadPCDataToDeviceEvent -= FinishDownLoadPCDataToDevice;
            // IsOnline true means a working link was lost. Channel data is cleared and the window
            // shows disconnected with an error box. Otherwise this attempt never connected and the
            // fallback chain goes on.
            if (e.IsOnline == true)
            {
                Application.Current.Dispatcher.BeginInvoke(() =>
                {
                    foreach (var item in Common.GlobalParameter.Instance.ChannelData)
                    {
                        item.Value.Clear();
                    }
                    IsConnected = false;
                    this.Link.Kind = PackIconKind.LanDisconnect;
                    ConnectText.Text = Common.NLogConfig.Lang == 0 ? "未连接" : "UnLink";
                    DialogHost.IsOpen = false;
                    var text = Common.NLogConfig.Lang == 0 ? "连接失败" : "Connect Fail";
                    ConnectText.Foreground = new SolidColorBrush(Colors.Red);
                    Snackbar.MessageQueue.Enqueue(text);
                    var title = Common.NLogConfig.Lang == 0 ? "错误！" : "Error";
                    MaterialMessageBox.ShowError(text, title, false);
                });
            }
            else
            {
                // After USB fails, the next step is the first serial port, or the network if there
                // are no ports.
                if (e.Type == CommunicationType.Usb)
                {
                    CreateSerialPortCommunication();
                }
                else if (e.Type == CommunicationType.SerialPort)
                {
                    // Each serial timeout tries the next listed port. When the list is empty, it
                    // falls back to the network.
                    if (PortNames.Count > 0)
                    {
                        Application.Current.Dispatcher.BeginInvoke(() =>
                        {
                            var text = Common.NLogConfig.Lang == 0 ? "串口正在连接中" : "Serial port is currently connecting";
                            (DialogHost.DialogContent as ProgressView).Context.Text = text;
                            (DialogHost.DialogContent as ProgressView).ProgressBar.Value = 5;
                        });
                        CreateSerialPortCommunication();
                    }
                    else
                    {
                        CreateNetCommunication();
                    }
                }
                else if (e.Type == CommunicationType.Tcp)
                {
                    // TCP is the last option, so a failure here only closes the dialog and reports
                    // it.
                    Application.Current.Dispatcher.BeginInvoke(() =>
                    {
                        var text = Common.NLogConfig.Lang == 0 ? "连接失败" : "Connection failed.";
                        DialogHost.IsOpen = false;
                        Snackbar.MessageQueue.Enqueue(text);
                    });
                }

            }
        }
        private void CreateNetCommunication()
        {
            // Unlike the USB path, creating and connecting also run inside the dispatcher call
            // here, on the UI thread after the text update.
            Application.Current.Dispatcher.BeginInvoke(() =>
            {
                var text = Common.NLogConfig.Lang == 0 ? "网络正在连接中" : "The network is currently connecting";
                (DialogHost.DialogContent as ProgressView).Context.Text = text;
                (DialogHost.DialogContent as ProgressView).ProgressBar.Value = 5;
                CommunicationFactory.CreateCommunication(CommunicationType.Tcp, null);
                TryToConnect();
            });
        }
        private void CreateHIDCommunication()
        {
            Application.Current.Dispatcher.BeginInvoke(() =>
            {
                var text = Common.NLogConfig.Lang == 0 ? "USB正在连接中" : "The USB is currently connecting";
                (DialogHost.DialogContent as ProgressView).Context.Text = text;
                (DialogHost.DialogContent as ProgressView).ProgressBar.Value = 5;
            });
            // Creation and connect run on the calling thread, while the text update waits in the
            // dispatcher queue.
            CommunicationFactory.CreateCommunication(CommunicationType.Usb, null);
            TryToConnect();
        }
        private void CreateSerialPortCommunication()
        {
            // No ports left means go straight to the network attempt.
            if (PortNames.Count == 0)
            {
                CreateNetCommunication();
                return;
            }
            var portName = PortNames[0];
            // Removing the port used now means a later timeout moves on to the next one.
            PortNames.RemoveAt(0);
            CommunicationFactory.CreateCommunication(CommunicationType.SerialPort, portName);
            TryToConnect();
        }
        private void TryToConnect()
        {
            // Handlers are added to the object the factory just created, before Connect, so a
            // quick timeout or reply still reaches them. Each add must stay matched by the
            // removals in the timeout handler and DisConnect, or handlers would run more than
            // once.
            CommunicationFactory.communication.TimeOutEventHandler += Communication_TimeOutEventHandler;
            CommunicationFactory.communication.DataHandleEventHandler += Common.DataHandler.Communication_DataHandleEventHandler;
            CommunicationFactory.communication.FinishDownLoadPCDataToDeviceEvent += FinishDownLoadPCDataToDevice;
            CommunicationFactory.communication.Connect();
        }
        #endregion

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            // Closing the window also ends the process, as the close button does.
            Environment.Exit(0);
        }

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Enter:
                    // Enter only drops keyboard focus, so the focused control loses it.
                    Keyboard.ClearFocus();
                    break;
                // Q/A, W/S and E/D move the music, mic and Effect1 sliders up or down by 1, and
                // only while the value stays inside the slider's range.
                case Key.Q:
                    if (this.music.Value < this.music.Maximum)
                    {
                        this.music.Value = this.music.Value + 1;

                    }
                    break;
                case Key.A:
                    if (this.music.Value > this.music.Minimum)
                    {
                        this.music.Value = this.music.Value - 1;
                    }
                    break;
                case Key.W:
                    if (this.mic.Value < this.mic.Maximum)
                    {
                        this.mic.Value = this.mic.Value + 1;
                    }
                    break;
                case Key.S:
                    if (this.mic.Value > this.mic.Minimum)
                    {
                        this.mic.Value = this.mic.Value - 1;
                    }
                    break;
                case Key.E:
                    if (this.Effect1.Value < this.Effect1.Maximum)
                    {
                        this.Effect1.Value = this.Effect1.Value + 1;
                    }
                    break;
                case Key.D:
                    if (this.Effect1.Value > this.Effect1.Minimum)
                    {
                        this.Effect1.Value = this.Effect1.Value - 1;
                    }
                    break;
                default:
                    break;
            }
        }

        private void ConnectText_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // When offline, a click starts the full chain again: it opens the dialog, refills the
            // port list from the system and begins with USB. When online, it disconnects.
            if (!CommunicationFactory.communication.IsOnline)
            {
                var text = Common.NLogConfig.Lang == 0 ? "USB正在连接中" : "The USB is currently connecting";
                if (ProgressTimer != null)
                {
                    ProgressTimer.Change(0, 50);
                }
                DialogHost.IsOpen = true;
                DialogHost.DialogContent = new ProgressView(text);
                (DialogHost.DialogContent as ProgressView).ProgressBar.Value = 5;
                PortNames.Clear();

                string[] ports = SerialPort.GetPortNames();
                foreach (string port in ports)
                {
                    PortNames.Add(port);
                }
                CreateHIDCommunication();
            }
            else
            {
                DisConnect();
            }
        }
        private void DisConnect()
        {
            // The handlers are removed before Close, so nothing Close raises reaches the timeout
            // fallback or the data handler.
            CommunicationFactory.communication.TimeOutEventHandler -= Communication_TimeOutEventHandler;
            CommunicationFactory.communication.DataHandleEventHandler -= Common.DataHandler.Communication_DataHandleEventHandler;
            CommunicationFactory.communication.FinishDownLoadPCDataToDeviceEvent -= FinishDownLoadPCDataToDevice;
            CommunicationFactory.communication.Close();
            // Clears every channel's data so the next connection's progress counts start from
            // zero.
            foreach (var item in Common.GlobalParameter.Instance.ChannelData)
            {
                item.Value.Clear();
            }
            IsConnected = false;
            this.Link.Kind = PackIconKind.LanDisconnect;
            ConnectText.Text = Common.NLogConfig.Lang == 0 ? "未连接" : "UnLink";
            DialogHost.IsOpen = false;
            var text = Common.NLogConfig.Lang == 0 ? "连接断开" : "Connect Fail";
            ConnectText.Foreground = new SolidColorBrush(Colors.Red);
            Snackbar.MessageQueue.Enqueue(text);

        }
    }
}
