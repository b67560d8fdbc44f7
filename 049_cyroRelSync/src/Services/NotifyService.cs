/*
 * Wraps a TaskbarIcon and forwards icon, balloon-tip and dispose calls to it; disposing the
 * service disposes the wrapped icon.
 */
using Hardcodet.Wpf.TaskbarNotification;
using System;
using System.Drawing;

namespace cyroRel.Sync.Services;

public class NotifyService : INotifyService, IDisposable
{
    private TaskbarIcon _notifyIcon;

    public Icon Icon
    {
        // Only the getter allows a null icon; the other members require one.
        get => _notifyIcon?.Icon;
        set => _notifyIcon.Icon = value;
    }

    public NotifyService(TaskbarIcon notifyIcon) => _notifyIcon = notifyIcon;

    public void Dispose() => _notifyIcon.Dispose();

    public void ShowBalloonTip(string title, string message, BalloonIcon symbol) => _notifyIcon.ShowBalloonTip(title, message, symbol);
}
