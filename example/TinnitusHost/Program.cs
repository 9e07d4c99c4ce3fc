// The short host example: plays the suite's main program for the tinnitus test, on the host and audiometer stand-ins.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Common.Data.Aud.Audiometry;
using Common.Interfaces.Enums;
using Common.SelviTixUiElements.Module.ViewModels.Aud.Audiometry.Audiogram;
using Modules.AudBaseModule.ViewModels;
using Modules.AudModule.Tinnitus.ViewModels;
using Testa.Devices;
using Testa.Main;

namespace TinnitusHost
{
    public static class Program
    {
        /// <summary>
        /// Keys missing from this map are left unhandled, so the window still gets them.
        /// </summary>
        private static readonly Dictionary<Key, Commands> s_keyCommands = new Dictionary<Key, Commands>
        {
            { Key.Left, Commands.Left },
            { Key.Right, Commands.Right },
            { Key.Up, Commands.Up },
            { Key.Down, Commands.Down },
            { Key.Space, Commands.Play },
            { Key.PageUp, Commands.PlayOn },
            { Key.PageDown, Commands.PlayOff },
            { Key.S, Commands.Store },
            { Key.N, Commands.New }
        };

        [STAThread]
        public static void Main()
        {
            var moduleController = new ModuleController();
            // Added before the controller is handed to the tinnitus test view model.
            moduleController.Sessions.Add(new Session(ModuleId.Audiometry));

            var audiometry = new AudiometryTestViewModel();
            audiometry.AudiogramCurveViewModels.Add(new AudiogramCurveViewModel(Earside.Left,
                new AudiogramPoint(250, 10), new AudiogramPoint(1000, 15), new AudiogramPoint(4000, 40), new AudiogramPoint(8000, 55)));
            // The right ear sits 5 to 10 above the left at each of the same four frequencies.
            audiometry.AudiogramCurveViewModels.Add(new AudiogramCurveViewModel(Earside.Right,
                new AudiogramPoint(250, 15), new AudiogramPoint(1000, 20), new AudiogramPoint(4000, 50), new AudiogramPoint(8000, 65)));
            var audViewModel = new BaseAudViewModel(new AudiometerDevice("Audiometer", "0001"));
            // The audiometry test is reached through the base view model, which the tinnitus test
            // receives.
            audViewModel.Tests.Add(audiometry);

            var test = new TinnitusTestViewModel(moduleController, audViewModel);
            // Called with null before Activate.
            test.UpdateDataSet(null);
            test.Activate();

            // The View is added last and fills the rest, because DockPanel's LastChildFill
            // defaults to true.
            var sidePanel = test.ActiveSidePanel.Content;
            DockPanel.SetDock(sidePanel, Dock.Left);
            var content = new DockPanel();
            content.Children.Add(sidePanel);
            content.Children.Add(test.View);

            var window = new Window { Title = "Tinnitus test", Width = 1000, Height = 700, Content = content };
            window.KeyDown += (sender, e) =>
            {
                if (s_keyCommands.TryGetValue(e.Key, out var command))
                {
                    // The return value of CommandExecuter decides whether the key counts as
                    // handled. IsRepeat is passed on for keys that are held down.
                    e.Handled = test.CommandExecuter(command, e.IsRepeat);
                }
            };
            window.Closed += (sender, e) => test.Deactivate(true);
            // Run blocks until the window closes, and WPF needs the STAThread on Main.
            new Application().Run(window);
        }
    }
}
