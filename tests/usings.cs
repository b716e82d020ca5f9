global using System;
global using System.Collections.Generic;
global using System.IO;
global using System.Linq;
global using System.Text;
global using System.Text.Json;
global using System.Threading;

global using BlankApp.Attribute;
global using BlankApp.Common;
global using BlankApp.Enums;
global using BlankApp.Model.Base;

global using Prism.Events;
global using Prism.Mvvm;

global using Xunit;
global using System.Threading.Tasks;
global using BlankApp.Events;
global using BlankApp.Link;
global using NLog;
