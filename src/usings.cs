global using System;
global using System.Collections.Concurrent;
global using System.Collections.Generic;
global using System.ComponentModel;
global using System.Configuration;
global using System.Diagnostics;
global using System.IO;
global using System.IO.Ports;
global using System.Linq;
global using System.Net;
global using System.Reflection;
global using System.Text;
global using System.Text.Encodings.Web;
global using System.Text.Json;
global using System.Text.RegularExpressions;
global using System.Threading;
global using Telerik.Windows.Controls;

global using BlankApp.Attribute;
global using BlankApp.Common;
global using BlankApp.Enums;
global using BlankApp.Link;
global using BlankApp.Model.Base;
global using BlankApp.Service;

global using MaterialDesignThemes.Wpf;

global using NAudio.CoreAudioApi;
global using NAudio.Dsp;
global using NAudio.MediaFoundation;
global using NAudio.Wasapi;
global using NAudio.Wave;

global using NLog;

global using Prism.DryIoc;
global using Prism.Events;
global using Prism.Ioc;
global using Prism.Mvvm;

global using TouchSocket.Core;
global using TouchSocket.Sockets;
