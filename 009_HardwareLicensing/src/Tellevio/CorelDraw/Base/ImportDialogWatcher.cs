/*
 * Resolves the host application's process id once through late-bound member lookups, then runs a
 * background loop that enumerates top-level windows. Each window is filtered by process,
 * visibility and class name, and each candidate's children are counted into a fresh
 * ChildWindowState before a click is posted. The stop flag is written by Dispose and read by the
 * loop, and the answered count changes only on the watcher thread. If resolving the process fails,
 * no thread is started and Dispose has nothing to join.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using log4net;
using Microsoft.CSharp.RuntimeBinder;

namespace Tellevio.CorelDraw.Base;

/// <summary>
/// Keeps the import dialog of the hosting application from blocking an unattended run.
///
/// A background thread polls the top-level windows of the application's process about
/// six times a second. A visible dialog whose children are exactly one combo box, one
/// edit field and a default push button gets that button clicked (BM_CLICK).
/// Dialogs of other processes, and dialogs of any other shape, are left alone.
/// </summary>
public sealed class ImportDialogWatcher : IDisposable
{
    private static readonly ILog m_Log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
    private readonly int m_ProcessId;
    private readonly Thread m_Thread;
    /// <summary>
    /// Volatile so the watcher thread sees the value Dispose writes; the loop checks it once per
    /// pass, so stopping can take up to one sleep interval plus a pass.
    /// </summary>
    private volatile bool m_Stop;

    /// <summary>
    /// Backing field for Answered, written only by the watcher thread, once per posted click.
    /// </summary>
    private int _answered;
    /// <summary>Dialogs answered so far.</summary>
    public int Answered { get => _answered; private set => _answered = value; }

    // GWL_STYLE low nibble == BS_DEFPUSHBUTTON: the default push button of the dialog.
    private const int GWL_STYLE = -16;
    /// <summary>
    /// The button type lives in the low four bits of the style, so the check masks with 15: a style
    /// of 0x50010001 gives 1 and matches, while 0x50010000 gives 0 (an ordinary push button) and
    /// does not.
    /// </summary>
    private const int BS_DEFPUSHBUTTON = 1;
    private const int BM_CLICK = 0x00F5;

    public ImportDialogWatcher(object corelApp)
    {
        int processId = 0;
        try
        {
            // Each call site is built once and kept in static fields shared by all instances; ??=
            // skips creation when an earlier instance already built it.
            CallSiteCache.ConvertToLongSite ??= CallSite<Func<CallSite, object, long>>.Create(Binder.Convert(CSharpBinderFlags.ConvertExplicit, typeof(long), typeof(ImportDialogWatcher)));
            CallSiteCache.WindowHandleSite ??= MemberSite(StringResources.StringTable.GetString(1450));
            CallSiteCache.AppMemberSite ??= MemberSite(StringResources.StringTable.GetString(1466));

            // Two chained member reads on the passed object, then an explicit conversion to long,
            // give a window handle that is used only to find its owning process.
            object app = CallSiteCache.AppMemberSite.Target(CallSiteCache.AppMemberSite, corelApp);
            object window = CallSiteCache.WindowHandleSite.Target(CallSiteCache.WindowHandleSite, app);
            long handle = CallSiteCache.ConvertToLongSite.Target(CallSiteCache.ConvertToLongSite, window);
            // The id of the process that created that window becomes the only filter tying dialogs
            // to the host.
            GetWindowThreadProcessId(new global::System.IntPtr(handle), out processId);
        }
        catch (Exception ex)
        {
            m_Log.Warn(StringResources.StringTable.GetString(1488) + ex.Message);
            // Returning here leaves m_Thread null and m_ProcessId zero, so nothing is watched and
            // the null-conditional Join in Dispose does nothing.
            return;
        }

        m_ProcessId = processId;
        // Background so a still-running watcher does not keep the process alive at exit.
        m_Thread = new Thread(Watch) { IsBackground = true, Name = StringResources.StringTable.GetString(1618) };
        m_Thread.Start();
    }

    /// <summary>
    /// Builds a dynamic get-member call site for one receiver argument, the same shape as reading a
    /// property on a dynamic value.
    /// </summary>
    private static CallSite<Func<CallSite, object, object>> MemberSite(string name)
    {
        return CallSite<Func<CallSite, object, object>>.Create(Binder.GetMember(CSharpBinderFlags.None, name, typeof(ImportDialogWatcher),
            new[] { CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null) }));
    }

    private void Watch()
    {
        while (!m_Stop)
        {
            // Exceptions from one pass are logged at debug level and swallowed, so a failing
            // enumeration does not end the thread.
            try { AnswerOpenDialogs(); }
            catch (Exception ex) { m_Log.Debug(StringResources.StringTable.GetString(1684) + ex.Message); }

            // 150 ms between passes gives roughly six to seven passes a second, plus the time
            // spent inside each pass.
            Thread.Sleep(150);
        }
    }

    private void AnswerOpenDialogs()
    {
        EnumWindows(OnTopLevelWindow, global::System.IntPtr.Zero);
    }

    /// <summary>
    /// Collects counts for one top-level window while EnumChildWindows walks it; that call also
    /// visits nested descendants, so those count too.
    /// </summary>
    private sealed class ChildWindowState
    {
        public int combos;
        public int edits;
        public global::System.IntPtr ButtonHandle;
        internal bool OnChildWindow(global::System.IntPtr child, global::System.IntPtr __)
        {
            var className = ClassOf(child);
            // If several children qualify as default buttons, the last one visited is kept.
            if (className == StringResources.StringTable.GetString(2148)) combos++;
            else if (className == StringResources.StringTable.GetString(2168)) edits++;
            else if (className == StringResources.StringTable.GetString(2180) && (GetWindowLong(child, GWL_STYLE) & 15) == BS_DEFPUSHBUTTON) ButtonHandle = child;
            // Returning true continues the enumeration with the next child.
            return true;
        }
    }

    private static class CallSiteCache
    {
        public static CallSite<Func<CallSite, object, object>> AppMemberSite;
        public static CallSite<Func<CallSite, object, object>> WindowHandleSite;
        public static CallSite<Func<CallSite, object, long>> ConvertToLongSite;
    }

    /// <summary>
    /// Called by EnumWindows for every top-level window on the desktop, not only the host's; the
    /// process check comes first so other windows are skipped cheaply.
    /// </summary>
    private bool OnTopLevelWindow(nint hwnd, nint l)
    {
        ChildWindowState state = new();
        GetWindowThreadProcessId(hwnd, out int windowProcessId);
        if (windowProcessId != m_ProcessId || !IsWindowVisible(hwnd) || ClassOf(hwnd) != StringResources.StringTable.GetString(1734)) return true;

        state.combos = 0; state.edits = 0; state.ButtonHandle = global::System.IntPtr.Zero;
        EnumChildWindows(hwnd, state.OnChildWindow, global::System.IntPtr.Zero);

        // Requires exactly one combo and one edit, so a dialog with two edits, or with no default
        // button, is left open.
        if (state.combos == 1 && state.edits == 1 && state.ButtonHandle != global::System.IntPtr.Zero)
        {
            // PostMessage queues BM_CLICK and returns without waiting, so the count below records
            // a posted click, not a closed dialog.
            PostMessage(state.ButtonHandle, BM_CLICK, global::System.IntPtr.Zero, global::System.IntPtr.Zero);
            Answered++;
            m_Log.Info(StringResources.StringTable.GetString(1750) + TextOf(hwnd) + StringResources.StringTable.GetString(1790));
            // Sleeping here holds up the rest of this enumeration, which gives the posted click
            // time to be processed before other windows are examined.
            Thread.Sleep(300);
        }

        return true;
    }

    /// <summary>
    /// Class names longer than the 64-character buffer come back truncated and would then fail the
    /// equality checks; TextOf has a 256-character limit.
    /// </summary>
    private static string ClassOf(nint hwnd) { var b = new StringBuilder(64); GetClassName(hwnd, b, b.Capacity); return b.ToString(); }
    private static string TextOf(nint hwnd) { var b = new StringBuilder(256); GetWindowText(hwnd, b, b.Capacity); return b.ToString(); }

    /// <summary>
    /// Sets the stop flag and waits at most two seconds; if the thread is still inside a pass or
    /// sleep, Dispose returns anyway and the thread stops at its next check.
    /// </summary>
    public void Dispose() { m_Stop = true; m_Thread?.Join(2000); }

    private delegate bool EnumProc(global::System.IntPtr hWnd, global::System.IntPtr lParam);

    [global::System.Runtime.InteropServices.DllImport("user32.dll")]
    private static extern bool EnumWindows(EnumProc callback, global::System.IntPtr lParam);

    [global::System.Runtime.InteropServices.DllImport("user32.dll")]
    private static extern bool EnumChildWindows(global::System.IntPtr parent, EnumProc callback, global::System.IntPtr lParam);

    [global::System.Runtime.InteropServices.DllImport("user32.dll")]
    private static extern int GetWindowThreadProcessId(global::System.IntPtr hwnd, out int processId);

    [global::System.Runtime.InteropServices.DllImport("user32.dll")]
    private static extern bool IsWindowVisible(global::System.IntPtr hwnd);

    [global::System.Runtime.InteropServices.DllImport("user32.dll")]
    private static extern int GetWindowLong(global::System.IntPtr hwnd, int index);

    [global::System.Runtime.InteropServices.DllImport("user32.dll", CharSet = global::System.Runtime.InteropServices.CharSet.Unicode)]
    private static extern int GetClassName(global::System.IntPtr hwnd, StringBuilder text, int max);

    [global::System.Runtime.InteropServices.DllImport("user32.dll", CharSet = global::System.Runtime.InteropServices.CharSet.Unicode)]
    private static extern int GetWindowText(global::System.IntPtr hwnd, StringBuilder text, int max);

    [global::System.Runtime.InteropServices.DllImport("user32.dll")]
    private static extern bool PostMessage(global::System.IntPtr hwnd, int msg, global::System.IntPtr wParam, global::System.IntPtr lParam);
}
