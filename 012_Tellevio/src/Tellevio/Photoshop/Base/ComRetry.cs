using System;
using System.Threading;
using log4net;

namespace Tellevio.Photoshop.Base;

/// <summary>
/// Retries a Photoshop COM call while Photoshop is busy. A busy Photoshop turns
/// incoming COM calls away with
/// <c>RPC_E_CALL_REJECTED</c> (0x80010001) or <c>RPC_E_SERVERCALL_RETRYLATER</c>
/// (0x8001010A). This is a transient condition, retrying after a short pause normally succeeds.
/// </summary>
public static class ComRetry
{
    private static readonly ILog Log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

    // RPC_E_CALL_REJECTED / RPC_E_SERVERCALL_RETRYLATER
    private const int RPC_E_CALL_REJECTED = unchecked((int)0x80010001);

    private const int RPC_E_SERVERCALL_RETRYLATER = unchecked((int)0x8001010A);

    /// <summary>
    /// Maximum total wait time: attempts x <see cref="DelayMs"/> = 10 s.
    /// </summary>
    public const int Attempts = 40;

    public const int DelayMs = 250;

    /// <summary>
    /// Runs the Photoshop COM call and retries while Photoshop is busy.
    /// </summary>
    /// <typeparam name="T">The type of the return value.</typeparam>
    /// <param name="call">The single call to Photoshop, e.g. <c>() =&gt; _pisApplication.ActiveDocument</c>.</param>
    public static T Run<T>(Func<T> call)
    {
        var attempt = 1;
        while (true)
        {
            try
            {
                // When the filter is false (another HRESULT, another exception type, or the last
                // attempt) the exception leaves unchanged. That gives at most 40 calls with 39
                // pauses of 250 ms.
                return call();
            }
            catch (System.Runtime.InteropServices.COMException ex)
                  when (IsBusy(ex.HResult) && attempt < Attempts)
            {
                // Logged only on the first busy reply, so a long wait writes one line.
                if (attempt == 1)
                {
                    // Integer division: 40 * 250 / 1000 = 10.
                    Log.Info($"Photoshop is busy (0x{ex.HResult:X8}), retrying for up to {Attempts * DelayMs / 1000} s.");
                }

                Thread.Sleep(DelayMs);
            }

            // Reached only after a caught busy reply.
            attempt++;
        }
    }

    /// <summary>
    /// True for a busy Photoshop. Everything else is rethrown unchanged.
    /// This keeps genuine COM errors visible.
    /// </summary>
    private static bool IsBusy(int hResult)
    {
        return hResult == RPC_E_CALL_REJECTED || hResult == RPC_E_SERVERCALL_RETRYLATER;
    }
}
