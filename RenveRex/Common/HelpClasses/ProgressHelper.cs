/*
 * Hands out one shared progress view for the application. SetMainProgress can install an existing
 * view; otherwise GetMainProgress creates one lazily under a lock. Every call rebinds the pause
 * and cancel buttons to the commands passed in, or clears them when none are given.
 */
using System;
using System.Windows;
using RenveRex.Common.View.ModalView;
using RenveRex.Model.Interface;
using RenveRex.Utility;
using RenveRex.Utility.LoggerService;

namespace RenveRex.Common.HelpClasses
{
    public class ProgressHelper
    {
        private static object syncRoot = new Object();
        private static volatile ProgressView2 progress2Instance;

        private static LoggerService logger;

        public static void SetMainProgress(ProgressView2 uc)
        {
            progress2Instance = uc;
        }

        public static IProgressView GetMainProgress(DelegateCommand cancelCommand = null, DelegateCommand pauseCommand = null)
        {
            if (progress2Instance == null)
            {
                lock (syncRoot)
                {
                    // The second null check inside the lock stops two threads from both creating a
                    // view. SetProperties runs only when the view was null on entry, so a view
                    // installed through SetMainProgress never receives it.
                    if (progress2Instance == null)
                        progress2Instance = new ProgressView2();

                    progress2Instance.SetProperties(
                        cancelCommand,
                        pauseCommand, logger
                        );
                }
            }

            progress2Instance.pauseBtn.Command = pauseCommand;
            progress2Instance.cancelBtn.Command = cancelCommand;

            return progress2Instance;
        }

        public static void CloseProgress()
        {
            progress2Instance.IsClosed = true;
        }
    }
}
