/*
 * Abstraction over a tray icon: its image, balloon tips, and disposal of the underlying icon.
 */
using Hardcodet.Wpf.TaskbarNotification;
using System;
using System.Drawing;

namespace cyroRel.Sync.Services;

public interface INotifyService : IDisposable
{
    Icon Icon { get; set; }

    void ShowBalloonTip(string title, string message, BalloonIcon symbol);
}
