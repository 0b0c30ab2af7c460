/*
 * Timer callbacks here enforce an evaluation licence and end it once enough limits have run out.
 * Three watchers each track one limit: a fixed end date, a count of elapsed days, or a count of
 * timer ticks. The watchers update a shared LicensePayload under SyncRoot and save it to two
 * locations. Each watcher, and ExpiryCheckState, adds its own expiry to a shared EvaluationState
 * only once. When the required number of checks has expired, the callback marks the current
 * licence expired, may show a message and disable the main window, may start a kill timer, raises
 * LicenseExpiredCall and may terminate the process. Alongside are a validator marked with
 * LicenseProviderAttribute, a key-holding License and an RSA subclass that loads key parts into
 * BigNumber fields.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Threading;
using System.Xml;
using EvaluationMonitor = IntelliLock.Licensing.EvaluationMonitor;
using LicenseLocation = IntelliLock.Licensing.LicenseLocation;
using LicenseStatus = IntelliLock.Licensing.LicenseStatus;

namespace Licensing
{
  internal partial class CachedLicenseProvider : LicenseProvider
  {
    private partial class ExpiryCheckState
    {
      /// <summary>
      /// Runs as a callback with no limit of its own to measure: once invoked it counts as expired
      /// and goes straight to the shared expiry decision.
      /// </summary>
      internal void CheckExpiry(object state)
      {
        // Any exception from disposing _BridgeListener is ignored, so a failure there cannot stop
        // the expiry handling below.
        try
        {
          this._BridgeListener.Dispose();
        }
        catch
        {
        }
        // The flag makes this instance add to the shared ExpiredCount at most once, however many
        // times the callback fires.
        if (!this.strategyListener)
        {
          ++this.algoListener.ExpiredCount;
          this.strategyListener = true;
        }
        try
        {
          // With RequireAllChecks, action waits until ExpiredCount reaches RequiredCount; for
          // example, RequiredCount 3 with two checks expired gives 3 <= 2, false, so nothing
          // happens until a third check expires. Without it, one expired check is enough.
          if (this.m_PredicateListener.RequireAllChecks && this.algoListener.RequiredCount <= this.algoListener.ExpiredCount || !this.m_PredicateListener.RequireAllChecks && this.algoListener.ExpiredCount > 0)
          {
            if (this.m_PredicateListener != null && this.m_PredicateListener.IsRenewal)
              EvaluationMonitor.CurrentLicense.LicenseStatus = LicenseStatus.ExpiredDemo_Renewal;
            else
              EvaluationMonitor.CurrentLicense.LicenseStatus = LicenseStatus.ExpiredDemo;
            // The new status is copied into the field for the location the licence was loaded
            // from, so the HDD and external-assembly statuses stay in step with the overall one.
            if (EvaluationMonitor.CurrentLicense.LicenseLocation == LicenseLocation.HDD)
              EvaluationMonitor.CurrentLicense.LicenseStatus_HDD = EvaluationMonitor.CurrentLicense.LicenseStatus;
            if (EvaluationMonitor.CurrentLicense.LicenseLocation == LicenseLocation.ExternalAssembly)
              EvaluationMonitor.CurrentLicense.LicenseStatus_ExternalAssembly = EvaluationMonitor.CurrentLicense.LicenseStatus;
            if (this.m_PredicateListener.ShowExpiredMessage)
            {
              if (this.m_PredicateListener.CloseOnExpiry)
              {
                // The kill timer is started before the message, so termination after KillDelay
                // milliseconds, retried every 30000 ms, does not depend on the message call
                // returning.
                if (CachedLicenseProvider.KillAfterMessage)
                  CachedLicenseProvider.ExpiryWatcher.KillTimer = new Timer(new TimerCallback(new CachedLicenseProvider.ExpiryWatcher().OnReminderElapsed), null, CachedLicenseProvider.KillDelay, 30000);
                try
                {
                  // EnableWindow is only attempted on Windows and, with a false argument, disables
                  // input to the main window; failures, such as a process without a main window
                  // handle, are ignored.
                  if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                    CachedLicenseProvider.EnableWindow(Process.GetCurrentProcess().MainWindowHandle, false);
                }
                catch
                {
                }
              }
              CachedLicenseProvider.ShowMessage(this.m_PredicateListener.ExpiredMessage);
            }
            // The expiry notification is raised after any message and before the process is
            // terminated.
            EvaluationMonitor.LicenseExpiredCall();
            if (this.m_PredicateListener.CloseOnExpiry)
            {
              try
              {
                // Ends the current process with exit code 1; any exception is ignored so the
                // callback itself never throws from here.
                CachedLicenseProvider.TerminateProcess(CachedLicenseProvider.GetCurrentProcess(), 1);
              }
              catch
              {
              }
            }
          }
        }
        catch
        {
        }
      }
    }

    /// <summary>
    /// Holds the delayed-kill behaviour started by the expiry handlers when KillAfterMessage is
    /// set.
    /// </summary>
    private class ExpiryWatcher
    {
      /// <summary>
      /// Static, so only the most recently created kill timer is referenced; each expiry handler
      /// that starts one overwrites this field.
      /// </summary>
      internal static Timer KillTimer;

      /// <summary>
      /// Disposes the shared timer first so it does not keep firing, then terminates the process
      /// with exit code 1.
      /// </summary>
      internal void OnReminderElapsed(object state)
      {
        CachedLicenseProvider.ExpiryWatcher.KillTimer.Dispose();
        try
        {
          CachedLicenseProvider.TerminateProcess(CachedLicenseProvider.GetCurrentProcess(), 1);
        }
        catch
        {
        }
      }
    }

    /// <summary>
    /// Enforces a fixed expiration date, comparing the stored last check date against the
    /// configured ExpirationDate on each timer tick.
    /// </summary>
    internal class DaysRemainingWatcher
    {
      /// <summary>
      /// The single active instance; Stop clears it.
      /// </summary>
      internal static CachedLicenseProvider.DaysRemainingWatcher Current;
      internal Timer checkTimer;
      /// <summary>
      /// Shared with the other watchers so their expired checks add to one count.
      /// </summary>
      internal CachedLicenseProvider.EvaluationState evaluationState;
      /// <summary>
      /// Set once this watcher has added its expiry to evaluationState, so repeated ticks do not
      /// count it again.
      /// </summary>
      private bool counted;
      private CachedLicenseProvider.DateStringParser settings;
      internal CachedLicenseProvider.LicensePayload payload;
      private Type payloadType;
      private byte[] firstData;
      private byte[] secondData;
      private string firstLocation;
      private string secondLocation;

      /// <summary>
      /// The empty defaults are overwritten at once by the arguments, so a null passed in is stored
      /// as null.
      /// </summary>
      public DaysRemainingWatcher(
        CachedLicenseProvider.DateStringParser settings,
        CachedLicenseProvider.LicensePayload payload,
        Type payloadType,
        byte[] firstData,
        byte[] secondData,
        string firstLocation,
        string secondLocation)
      {
        this.firstData = new byte[0];
        this.secondData = new byte[0];
        this.firstLocation = string.Empty;
        this.secondLocation = string.Empty;
        this.settings = settings;
        this.payload = payload;
        this.payloadType = payloadType;
        this.firstData = firstData;
        this.secondData = secondData;
        this.firstLocation = firstLocation;
        this.secondLocation = secondLocation;
      }

      /// <summary>
      /// Safe to call before checkTimer is assigned; in every case Current is cleared.
      /// </summary>
      public void Stop()
      {
        if (this.checkTimer != null)
          this.checkTimer.Dispose();
        CachedLicenseProvider.DaysRemainingWatcher.Current = null;
      }

      /// <summary>
      /// Holds SyncRoot for the whole check so the watchers never update and save the shared
      /// payload at the same time.
      /// </summary>
      internal void CheckElapsedTime(object state)
      {
        lock (CachedLicenseProvider.SyncRoot)
        {
          // LastCheckDate only moves forward: if the clock is set back (stored day 10, clock at
          // day 5) nothing is saved, and the check below still uses day 10.
          if (DateTime.Compare(DateTime.Now, this.payload.LastCheckDate) >= 0)
          {
            this.payload.LastCheckDate = DateTime.Now;
            CachedLicenseProvider.SavePayload(ref this.payload, this.payloadType, this.firstLocation);
            CachedLicenseProvider.SavePayload(ref this.payload, this.payloadType, this.secondLocation);
          }
          // The test uses the stored LastCheckDate rather than DateTime.Now, so a clock set back
          // does not bring the licence back to life.
          if (this.payload.LastCheckDate >= this.settings.ExpirationDate)
          {
            if (!this.counted)
            {
              ++this.evaluationState.ExpiredCount;
              this.counted = true;
            }
            // Same rule as elsewhere: all RequiredCount checks must have expired when
            // RequireAllChecks is set, otherwise any single one triggers expiry.
            if (this.settings.RequireAllChecks && this.evaluationState.RequiredCount <= this.evaluationState.ExpiredCount || !this.settings.RequireAllChecks && this.evaluationState.ExpiredCount > 0)
            {
              try
              {
                if (this.settings != null && this.settings.IsRenewal)
                  EvaluationMonitor.CurrentLicense.LicenseStatus = LicenseStatus.ExpiredDemo_Renewal;
                else
                  EvaluationMonitor.CurrentLicense.LicenseStatus = LicenseStatus.ExpiredDemo;
                if (EvaluationMonitor.CurrentLicense.LicenseLocation == LicenseLocation.HDD)
                  EvaluationMonitor.CurrentLicense.LicenseStatus_HDD = EvaluationMonitor.CurrentLicense.LicenseStatus;
                if (EvaluationMonitor.CurrentLicense.LicenseLocation == LicenseLocation.ExternalAssembly)
                  EvaluationMonitor.CurrentLicense.LicenseStatus_ExternalAssembly = EvaluationMonitor.CurrentLicense.LicenseStatus;
                // Stops this watcher's timer so it schedules no further checks once the licence is
                // marked expired.
                this.checkTimer.Dispose();
                if (this.settings.ShowDateExpiredMessage)
                {
                  string message = this.settings.DateExpiredMessage;
                  // The placeholders are replaced with the expiration date and the current time,
                  // both formatted by DateTime.ToString in the current culture.
                  message = message.Replace(CachedLicenseProvider.LicenseKeys.ExpirationDatePlaceholder, this.settings.ExpirationDate.ToString());
                  message = message.Replace(CachedLicenseProvider.LicenseKeys.CurrentDatePlaceholder, DateTime.Now.ToString());
                  if (this.settings.CloseOnExpiry)
                  {
                    if (CachedLicenseProvider.KillAfterMessage)
                      CachedLicenseProvider.ExpiryWatcher.KillTimer = new Timer(new TimerCallback(new CachedLicenseProvider.ExpiryWatcher().OnReminderElapsed), null, CachedLicenseProvider.KillDelay, 30000);
                    try
                    {
                      if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                        CachedLicenseProvider.EnableWindow(Process.GetCurrentProcess().MainWindowHandle, false);
                    }
                    catch
                    {
                    }
                  }
                  CachedLicenseProvider.ShowMessage(message);
                }
                EvaluationMonitor.LicenseExpiredCall();
                if (this.settings.CloseOnExpiry)
                {
                  try
                  {
                    CachedLicenseProvider.TerminateProcess(CachedLicenseProvider.GetCurrentProcess(), 1);
                  }
                  catch
                  {
                  }
                }
              }
              catch
              {
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Counts whole days of use in the payload and expires once that count passes ExpirationDays.
    /// </summary>
    internal class ElapsedDaysWatcher
    {
      internal static CachedLicenseProvider.ElapsedDaysWatcher Current;
      internal Timer checkTimer;
      private CachedLicenseProvider.DateStringParser settings;
      internal CachedLicenseProvider.LicensePayload payload;
      internal CachedLicenseProvider.EvaluationState evaluationState;
      /// <summary>
      /// Ensures this watcher adds to the shared ExpiredCount only once.
      /// </summary>
      private bool counted;
      private Type payloadType;
      private byte[] firstData;
      private byte[] secondData;
      private string firstLocation;
      private string secondLocation;

      /// <summary>
      /// Arguments replace the empty defaults, so nulls passed in stay null.
      /// </summary>
      public ElapsedDaysWatcher(
        CachedLicenseProvider.DateStringParser settings,
        CachedLicenseProvider.LicensePayload payload,
        Type payloadType,
        byte[] firstData,
        byte[] secondData,
        string firstLocation,
        string secondLocation)
      {
        this.firstData = new byte[0];
        this.secondData = new byte[0];
        this.firstLocation = string.Empty;
        this.secondLocation = string.Empty;
        this.settings = settings;
        this.payload = payload;
        this.payloadType = payloadType;
        this.firstData = firstData;
        this.secondData = secondData;
        this.firstLocation = firstLocation;
        this.secondLocation = secondLocation;
      }

      /// <summary>
      /// Disposes the timer if one was set and clears the static Current reference.
      /// </summary>
      public void Stop()
      {
        if (this.checkTimer != null)
          this.checkTimer.Dispose();
        CachedLicenseProvider.ElapsedDaysWatcher.Current = null;
      }

      /// <summary>
      /// All reads and writes of the payload happen under SyncRoot, which the other watchers also
      /// take.
      /// </summary>
      internal void CheckElapsedDays(object state)
      {
        lock (CachedLicenseProvider.SyncRoot)
        {
          // True only when at least one whole day separates now from LastDayDate, in either
          // direction, since only then does the added absolute day count differ from zero.
          if (this.payload.ElapsedDays != this.payload.ElapsedDays + Math.Abs(DateTime.Now.Subtract(this.payload.LastDayDate).Days))
          {
            DateTime now = DateTime.Now;
            // Clock moved forward: for example, LastDayDate day 1 08:00 and now day 3 09:00 give
            // num 2, so ElapsedDays grows by 2 and LastDayDate becomes day 3 08:00. The leftover
            // hour is kept for the next tick.
            if (DateTime.Now.CompareTo(this.payload.LastDayDate) > 0)
            {
              int num = Math.Abs(DateTime.Now.Subtract(this.payload.LastDayDate).Days);
              this.payload.ElapsedDays += num;
              if (num > 0)
                this.payload.LastDayDate = this.payload.LastDayDate.AddDays(num);
            }
            else
              this.payload.LastDayDate = now;
            // Publishes the new count on the current licence before both copies of the payload are
            // saved.
            EvaluationMonitor.CurrentLicense.ExpirationDays_Current = this.payload.ElapsedDays;
            CachedLicenseProvider.SavePayload(ref this.payload, this.payloadType, this.firstLocation);
            CachedLicenseProvider.SavePayload(ref this.payload, this.payloadType, this.secondLocation);
          }
          // Strictly greater: with ExpirationDays 30, expiry begins when ElapsedDays reaches 31.
          if (this.payload.ElapsedDays > this.settings.ExpirationDays)
          {
            if (!this.counted)
            {
              ++this.evaluationState.ExpiredCount;
              this.counted = true;
            }
            if (this.settings.RequireAllChecks && this.evaluationState.RequiredCount <= this.evaluationState.ExpiredCount || !this.settings.RequireAllChecks && this.evaluationState.ExpiredCount > 0)
            {
              try
              {
                if (this.settings != null && this.settings.IsRenewal)
                  EvaluationMonitor.CurrentLicense.LicenseStatus = LicenseStatus.ExpiredDemo_Renewal;
                else
                  EvaluationMonitor.CurrentLicense.LicenseStatus = LicenseStatus.ExpiredDemo;
                if (EvaluationMonitor.CurrentLicense.LicenseLocation == LicenseLocation.HDD)
                  EvaluationMonitor.CurrentLicense.LicenseStatus_HDD = EvaluationMonitor.CurrentLicense.LicenseStatus;
                if (EvaluationMonitor.CurrentLicense.LicenseLocation == LicenseLocation.ExternalAssembly)
                  EvaluationMonitor.CurrentLicense.LicenseStatus_ExternalAssembly = EvaluationMonitor.CurrentLicense.LicenseStatus;
                this.checkTimer.Dispose();
                if (this.settings.ShowDaysExpiredMessage)
                {
                  // Remaining days are clamped at zero; at this point ElapsedDays already exceeds
                  // the limit, so 30 - 31 = -1 is shown as 0.
                  int num = this.settings.ExpirationDays - this.payload.ElapsedDays;
                  if (num < 0)
                    num = 0;
                  string message = this.settings.DaysExpiredMessage;
                  // Fills the elapsed-days, limit and remaining-days placeholders in the
                  // configured message.
                  message = message.Replace(CachedLicenseProvider.LicenseKeys.ElapsedDaysPlaceholder, this.payload.ElapsedDays.ToString());
                  message = message.Replace(CachedLicenseProvider.LicenseKeys.ExpirationDaysPlaceholder, this.settings.ExpirationDays.ToString());
                  message = message.Replace(CachedLicenseProvider.LicenseKeys.RemainingDaysPlaceholder, num.ToString());
                  if (this.settings.CloseOnExpiry)
                  {
                    if (CachedLicenseProvider.KillAfterMessage)
                      CachedLicenseProvider.ExpiryWatcher.KillTimer = new Timer(new TimerCallback(new CachedLicenseProvider.ExpiryWatcher().OnReminderElapsed), null, CachedLicenseProvider.KillDelay, 30000);
                    try
                    {
                      if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                        CachedLicenseProvider.EnableWindow(Process.GetCurrentProcess().MainWindowHandle, false);
                    }
                    catch
                    {
                    }
                  }
                  CachedLicenseProvider.ShowMessage(message);
                }
                EvaluationMonitor.LicenseExpiredCall();
                if (this.settings.CloseOnExpiry)
                {
                  try
                  {
                    CachedLicenseProvider.TerminateProcess(CachedLicenseProvider.GetCurrentProcess(), 1);
                  }
                  catch
                  {
                  }
                }
              }
              catch
              {
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Counts timer ticks as global usage time; one tick adds one unit, so the unit is whatever
    /// period the timer is given.
    /// </summary>
    internal class GlobalTimeWatcher
    {
      internal static CachedLicenseProvider.GlobalTimeWatcher Current;
      internal Timer checkTimer;
      private CachedLicenseProvider.DateStringParser settings;
      internal CachedLicenseProvider.LicensePayload payload;
      internal CachedLicenseProvider.EvaluationState evaluationState;
      /// <summary>
      /// Guards against counting this watcher's expiry into evaluationState more than once.
      /// </summary>
      private bool counted;
      private Type payloadType;
      private byte[] firstData;
      private byte[] secondData;
      private string firstLocation;
      private string secondLocation;

      /// <summary>
      /// Disposes the timer if present and clears Current.
      /// </summary>
      public void Stop()
      {
        if (this.checkTimer != null)
          this.checkTimer.Dispose();
        CachedLicenseProvider.GlobalTimeWatcher.Current = null;
      }

      /// <summary>
      /// Parameters overwrite the empty defaults, null included.
      /// </summary>
      public GlobalTimeWatcher(
        CachedLicenseProvider.DateStringParser settings,
        CachedLicenseProvider.LicensePayload payload,
        Type payloadType,
        byte[] firstData,
        byte[] secondData,
        string firstLocation,
        string secondLocation)
      {
        this.firstData = new byte[0];
        this.secondData = new byte[0];
        this.firstLocation = string.Empty;
        this.secondLocation = string.Empty;
        this.settings = settings;
        this.payload = payload;
        this.payloadType = payloadType;
        this.firstData = firstData;
        this.secondData = secondData;
        this.firstLocation = firstLocation;
        this.secondLocation = secondLocation;
      }

      /// <summary>
      /// Every tick adds one to the elapsed total and saves both payload copies, so usage persists
      /// tick by tick.
      /// </summary>
      internal void OnTick(object state)
      {
        lock (CachedLicenseProvider.SyncRoot)
        {
          ++this.payload.GlobalTimeElapsed;
          EvaluationMonitor.CurrentLicense.GlobalTime_Current = this.payload.GlobalTimeElapsed;
          CachedLicenseProvider.SavePayload(ref this.payload, this.payloadType, this.firstLocation);
          CachedLicenseProvider.SavePayload(ref this.payload, this.payloadType, this.secondLocation);
          // Uses >=, unlike the elapsed-days check: with a limit of 60, expiry begins on the tick
          // that reaches 60.
          if (this.payload.GlobalTimeElapsed >= this.settings.GlobalTimeLimit)
          {
            if (!this.counted)
            {
              ++this.evaluationState.ExpiredCount;
              this.counted = true;
            }
            if (this.settings.RequireAllChecks && this.evaluationState.RequiredCount <= this.evaluationState.ExpiredCount || !this.settings.RequireAllChecks && this.evaluationState.ExpiredCount > 0)
            {
              if (this.settings != null && this.settings.IsRenewal)
                EvaluationMonitor.CurrentLicense.LicenseStatus = LicenseStatus.ExpiredDemo_Renewal;
              else
                EvaluationMonitor.CurrentLicense.LicenseStatus = LicenseStatus.ExpiredDemo;
              if (EvaluationMonitor.CurrentLicense.LicenseLocation == LicenseLocation.HDD)
                EvaluationMonitor.CurrentLicense.LicenseStatus_HDD = EvaluationMonitor.CurrentLicense.LicenseStatus;
              if (EvaluationMonitor.CurrentLicense.LicenseLocation == LicenseLocation.ExternalAssembly)
                EvaluationMonitor.CurrentLicense.LicenseStatus_ExternalAssembly = EvaluationMonitor.CurrentLicense.LicenseStatus;
              this.checkTimer.Dispose();
              if (this.settings.ShowGlobalTimeExpiredMessage)
              {
                // Clamped at zero; at the exact limit the remaining value is 0 - 0, and anything
                // past it also shows 0.
                int num = this.settings.GlobalTimeLimit - this.payload.GlobalTimeElapsed;
                if (num < 0)
                  num = 0;
                string message = this.settings.GlobalTimeExpiredMessage;
                message = message.Replace(CachedLicenseProvider.LicenseKeys.GlobalTimeElapsedPlaceholder, this.payload.GlobalTimeElapsed.ToString());
                message = message.Replace(CachedLicenseProvider.LicenseKeys.GlobalTimeLimitPlaceholder, this.settings.GlobalTimeLimit.ToString());
                message = message.Replace(CachedLicenseProvider.LicenseKeys.GlobalTimeRemainingPlaceholder, num.ToString());
                if (this.settings.CloseOnExpiry)
                {
                  if (CachedLicenseProvider.KillAfterMessage)
                    CachedLicenseProvider.ExpiryWatcher.KillTimer = new Timer(new TimerCallback(new CachedLicenseProvider.ExpiryWatcher().OnReminderElapsed), null, CachedLicenseProvider.KillDelay, 30000);
                  try
                  {
                    if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                      CachedLicenseProvider.EnableWindow(Process.GetCurrentProcess().MainWindowHandle, false);
                  }
                  catch
                  {
                  }
                }
                CachedLicenseProvider.ShowMessage(message);
              }
              EvaluationMonitor.LicenseExpiredCall();
              if (this.settings.CloseOnExpiry)
              {
                try
                {
                  CachedLicenseProvider.TerminateProcess(CachedLicenseProvider.GetCurrentProcess(), 1);
                }
                catch
                {
                }
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// The attribute names CachedLicenseProvider as the LicenseProvider for this type under the
    /// System.ComponentModel licensing model.
    /// </summary>
    [LicenseProvider(typeof (CachedLicenseProvider))]
    private class LicenseValidator
    {
      /// <summary>
      /// LicenseManager.Validate throws a LicenseException when no valid licence can be granted for
      /// the given type.
      /// </summary>
      private void ValidateLicense()
      {
        LicenseManager.Validate(typeof (CachedLicenseProvider));
      }
    }

    /// <summary>
    /// A minimal License that carries a key string and an owner object, plus a free-form Tag.
    /// </summary>
    internal class PendingLicense : License
    {
      private object m_Owner;
      private string m_Key;
      internal object Tag;

      public PendingLicense(object owner, string key)
      {
        this.m_Owner = owner;
        this.m_Key = key;
      }

      public override string LicenseKey
      {
        get
        {
          return this.m_Key;
        }
      }

      /// <summary>
      /// Does nothing, because this licence holds no resources to release.
      /// </summary>
      public override void Dispose()
      {
      }
    }

    internal partial class RsaVerifier : RSA
    {
      /// <summary>
      /// PublicOnly and IncludePrivate are int constants.
      /// </summary>
      private const int PublicOnly = 1;
      private const int IncludePrivate = 2;
      /// <summary>
      /// Static key bytes shared by all instances.
      /// </summary>
      internal static byte[] s_KeyBlob;
      /// <summary>
      /// Key size kept in bytes, not bits.
      /// </summary>
      internal int keySizeBytes;
      internal CachedLicenseProvider.BigNumber _modulus;
      internal CachedLicenseProvider.BigNumber _exponent;
      internal CachedLicenseProvider.BigNumber _p;
      internal CachedLicenseProvider.BigNumber _q;
      internal CachedLicenseProvider.BigNumber _dp;
      internal CachedLicenseProvider.BigNumber _dq;
      internal CachedLicenseProvider.BigNumber _inverseQ;
      internal CachedLicenseProvider.BigNumber _d;

      /// <summary>
      /// Defaults to 256 bytes, a 2048-bit key.
      /// </summary>
      public RsaVerifier()
      {
        this.keySizeBytes = 256;
      }

      /// <summary>
      /// Converts bits to bytes by integer division: 1024 bits gives 128; sizes that are not
      /// multiples of 8 are rounded down.
      /// </summary>
      public RsaVerifier(int keySizeBits)
      {
        this.keySizeBytes = keySizeBits / 8;
      }

      /// <summary>
      /// Reads each key part from XML into a BigNumber field by element name.
      /// </summary>
      public override void FromXmlString(string xml)
      {
        XmlTextReader xmlTextReader = new XmlTextReader(new StringReader(xml));
        // Prohibiting DTD processing makes the reader throw on a document containing a DTD instead
        // of processing it.
        xmlTextReader.DtdProcessing = DtdProcessing.Prohibit;
        this._d = null;
        // Every part is reset first, so any part missing from the XML ends up null rather than
        // keeping a value from an earlier key.
        this._modulus = this._exponent = this._p = this._q = this._dp = this._dq = this._inverseQ = null;
        while (true)
        {
          // MoveToContent skips whitespace, comments and processing instructions; reaching the end
          // of input, XmlNodeType.None, ends the loop.
          switch (xmlTextReader.MoveToContent())
          {
            case XmlNodeType.None:
              return;
            case XmlNodeType.Element:
              string name = xmlTextReader.Name;
              // The element name is checked against each part's name in turn, stopping at the
              // first ReadParameter call that returns true.
              if (this.ReadParameter(xmlTextReader, name, ResourceStrings.StringLookup.Get(11056), ref this._modulus) || this.ReadParameter(xmlTextReader, name, ResourceStrings.StringLookup.Get(11074), ref this._exponent) || this.ReadParameter(xmlTextReader, name, ResourceStrings.StringLookup.Get(11094), ref this._p) || this.ReadParameter(xmlTextReader, name, ResourceStrings.StringLookup.Get(11100), ref this._q) || this.ReadParameter(xmlTextReader, name, ResourceStrings.StringLookup.Get(11106), ref this._dp) || this.ReadParameter(xmlTextReader, name, ResourceStrings.StringLookup.Get(11114), ref this._dq) || this.ReadParameter(xmlTextReader, name, ResourceStrings.StringLookup.Get(11122), ref this._inverseQ) || this.ReadParameter(xmlTextReader, name, ResourceStrings.StringLookup.Get(2248), ref this._d))
                continue;
              // An element matching no known part has its text read and discarded so the reader
              // moves past it.
              xmlTextReader.ReadString();
              continue;
            case XmlNodeType.EndElement:
              xmlTextReader.ReadEndElement();
              continue;
            // Any other node type, such as text outside an element, rejects the whole input with
            // ArgumentException.
            default:
              throw new ArgumentException();
          }
        }
      }

      /// <summary>
      /// Modulus and Exponent are always wrapped; each private part is only wrapped when present,
      /// so a public-only RSAParameters leaves them null.
      /// </summary>
      public override void ImportParameters(RSAParameters parameters)
      {
        this._modulus = new CachedLicenseProvider.BigNumber(parameters.Modulus);
        this._exponent = new CachedLicenseProvider.BigNumber(parameters.Exponent);
        this._p = parameters.P != null ? new CachedLicenseProvider.BigNumber(parameters.P) : null;
        this._q = parameters.Q != null ? new CachedLicenseProvider.BigNumber(parameters.Q) : null;
        this._dp = parameters.DP != null ? new CachedLicenseProvider.BigNumber(parameters.DP) : null;
        this._dq = parameters.DQ != null ? new CachedLicenseProvider.BigNumber(parameters.DQ) : null;
        this._inverseQ = parameters.InverseQ != null ? new CachedLicenseProvider.BigNumber(parameters.InverseQ) : null;
        this._d = parameters.D != null ? new CachedLicenseProvider.BigNumber(parameters.D) : null;
      }

      /// <summary>
      /// Passing true requires every private part to have been loaded, since GetBytes is called on
      /// each without a null check.
      /// </summary>
      public override RSAParameters ExportParameters(bool includePrivateParameters)
      {
        return new RSAParameters()
        {
          Modulus = this._modulus.GetBytes(),
          Exponent = this._exponent.GetBytes(),
          P = includePrivateParameters ? this._p.GetBytes() : null,
          Q = includePrivateParameters ? this._q.GetBytes() : null,
          DP = includePrivateParameters ? this._dp.GetBytes() : null,
          DQ = includePrivateParameters ? this._dq.GetBytes() : null,
          InverseQ = includePrivateParameters ? this._inverseQ.GetBytes() : null,
          D = includePrivateParameters ? this._d.GetBytes() : null
        };
      }
    }
  }
}
