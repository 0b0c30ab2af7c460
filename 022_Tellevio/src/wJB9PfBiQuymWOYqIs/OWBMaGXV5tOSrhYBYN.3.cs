/*
 * Wraps a lazily opened CPCVKuLIWMlFMnTl8G connection, built from a config path and index, so that
 * requests get one reconnect-and-retry and its error events are re-raised to subscribers. A second
 * wrapper owns one BMi6FV47gJ0X8Ixdpi started on a port, forwards its data events to a callback
 * delegate and keeps exception text on that object for later reading. UGGj9TyLMy5iCwZGiE carries a
 * reply payload together with a kY8O2GgUwYRokbXwhE. The outer class builds identifier strings from
 * records returned by DWAVFtRE6TYeXcfdJq queries and from a native buffer, caching results in
 * static fields behind flags that are set before the work starts, so a failed first run is not
 * repeated.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;

namespace wJB9PfBiQuymWOYqIs
{
    internal partial class OWBMaGXV5tOSrhYBYN : LicenseProvider
    {
        /// <summary>
        /// Owns at most one connection in piper; every path that sees a send fail closes it and
        /// sets piper to null, so the next call opens a new one with the stored settings.
        /// </summary>
        internal class VXJPxnbQTwyk7ykB8o : IDisposable
        {
            /// <summary>
            /// The two values passed to RhI6LN47re each time a connection is opened or reopened.
            /// </summary>
            string config_file = null;
            int pipe_index = -1;
            /// <summary>
            /// Null means no connection is held; the request methods create one on demand.
            /// </summary>
            CPCVKuLIWMlFMnTl8G piper = null;
            /// <summary>
            /// Raised by do_OnPipeError with this wrapper as sender, so subscribers never see the
            /// inner connection object.
            /// </summary>
            public event EventHandler<UGGj9TyLMy5iCwZGiE> vA7VU16vt3;
            /// <summary>
            /// Makes Dispose close the connection only on its first call.
            /// </summary>
            bool disposed = false;

            /// <summary>
            /// Only stores the settings; no connection is opened until R3oH0DLhXA or the first
            /// request.
            /// </summary>
            public VXJPxnbQTwyk7ykB8o(string f, int p)
            {
                XrqtK1aQWex0cK0yTR.DFL0aj9BD2oyJI69yw.SLV0fFIsptsZtjvFft17();
                config_file = f;
                pipe_index = p;
                this.piper = null;
            }

            /// <summary>
            /// Sends arg and lastError through crQ6rpFqDm and returns the payload bytes of the
            /// reply. It makes up to two attempts: the first uses the current connection (opening
            /// it if piper is null), and if that send throws, the connection is closed and a fresh
            /// one is opened for a second try. Null comes back when an open throws, when the reply
            /// object is null, or when both sends throw; in the last case piper is cleared before
            /// returning.
            /// </summary>
            public byte[] OkfHCoOnPU(byte[] arg, int lastError)
            {
                UGGj9TyLMy5iCwZGiE response;
                // The error handler is attached only after RhI6LN47re returns, so an open that
                // throws leaves no subscription behind.
                if (piper == null)
                {
                    piper = new CPCVKuLIWMlFMnTl8G();
                    
                    try
                    {
                        piper.RhI6LN47re(config_file, pipe_index);
                    }
                    catch 
                    {
                        // A failed open ends the call at once; no second open is tried here.
                        return null;
                    }

                    piper.YfE63Y1JMj +=
                        new EventHandler<UGGj9TyLMy5iCwZGiE>(
                              do_OnPipeError);
                }
                if (piper != null)
                {
                    try 
                    {
                        response =
                            piper.crQ6rpFqDm(arg, lastError);
                        // A null reply counts as no answer rather than a failure: the connection
                        // is kept and no retry happens.
                        if (response == null)
                        {
                            return null;
                        }
                        return response.VPiV4XilZS();
                    }
                    catch 
                    {
                        // Errors while closing a broken connection are ignored; clearing piper is
                        // what sends control into the reopen block below.
                        try
                        {
                            piper.p8t6lIW90Y();
                        }
                        catch
                        {
                        }
                        piper = null;
                    }
                }
                // Reached after the first send threw and piper was cleared; this is the single
                // retry on a new connection.
                if (piper == null)
                {
                    piper = new CPCVKuLIWMlFMnTl8G();
                    try
                    {
                        piper.RhI6LN47re(config_file, pipe_index);
                    }
                    catch 
                    {
                        return null;
                    }

                    piper.YfE63Y1JMj +=
                        new EventHandler<UGGj9TyLMy5iCwZGiE>(
                              do_OnPipeError);
                    try
                    {
                        response =
                            piper.crQ6rpFqDm(arg, lastError);
                        if (response == null)
                        {
                            return null;
                        }
                        return response.VPiV4XilZS();
                    }
                    catch 
                    {
                    }
                }
                // Reached only when the retry send threw; closing and clearing here means the next
                // call starts from a fresh open.
                if (piper != null)
                {
                    try
                    {
                        piper.p8t6lIW90Y();
                    }
                    catch
                    {

                    }
                    piper = null;
                }
                return null;
            }

            /// <summary>
            /// Relays connection errors; the null check avoids an exception when nobody subscribed
            /// to vA7VU16vt3.
            /// </summary>
            private void do_OnPipeError(object sender, UGGj9TyLMy5iCwZGiE e)
            {
                if (vA7VU16vt3 != null)
                {
                    vA7VU16vt3(this, e);
                }
            }

            /// <summary>
            /// Opens the connection ahead of the first request. Unlike the request methods it
            /// stores the value returned by RhI6LN47re as piper, and piper is assigned only after
            /// that call returns, so an open that throws leaves it null. All exceptions are
            /// swallowed.
            /// </summary>
            public void R3oH0DLhXA()
            {
                if (piper == null)
                {
                    try
                    {
                        piper = 
                            new CPCVKuLIWMlFMnTl8G().RhI6LN47re(config_file, pipe_index);
                            piper.YfE63Y1JMj +=
                        new EventHandler<UGGj9TyLMy5iCwZGiE>(
                              do_OnPipeError);
                    }
                    catch { }
                }
            }

            /// <summary>
            /// Sends an integer code via qq76hIsqwG on the current connection only; it never opens
            /// or retries and returns null when there is no connection or the call throws.
            /// </summary>
            private UGGj9TyLMy5iCwZGiE RequestByCode(int param)
            {
                if (piper != null)
                {
                    try
                    {
                        return piper.qq76hIsqwG(param);
                    }
                    catch
                    {

                    }
                }
                return null;
            }

            /// <summary>
            /// Single send with no open or retry; unlike OkfHCoOnPU it returns the reply object
            /// itself, and a thrown send leaves piper as it was.
            /// </summary>
            private UGGj9TyLMy5iCwZGiE SendRequest(byte[] arg, int lastError)
            {
                if (piper != null)
                {
                    try
                    {
                        return piper.crQ6rpFqDm(arg, lastError);
                    }
                    catch
                    {

                    }
                }
                return null;
            }

            /// <summary>
            /// Closes and forgets the connection; with piper already null it does nothing, and
            /// close errors are ignored.
            /// </summary>
            public void MiGHsOhSWh()
            {
                if (piper != null)
                {
                    try
                    {
                        piper.p8t6lIW90Y();
                    }
                    catch { }
                    piper = null;
                }
            }

            /// <summary>
            /// Same open, send, reopen and retry sequence as OkfHCoOnPU, but sends through
            /// JpA6xwbe7t, which gives no reply. Returns true as soon as a send returns without
            /// throwing, false when an open throws or both sends throw.
            /// </summary>
            public bool P7KHD6EIil(byte[] arg)
            {
                if (piper == null)
                {
                    piper = new CPCVKuLIWMlFMnTl8G();

                    try
                    {
                        piper.RhI6LN47re(config_file, pipe_index);
                    }
                    catch
                    {
                        return false;
                    }

                    piper.YfE63Y1JMj +=
                        new EventHandler<UGGj9TyLMy5iCwZGiE>(
                              do_OnPipeError);
                }

                if (piper != null)
                {
                    try
                    {
                        piper.JpA6xwbe7t(arg);
                        return true;
                    }
                    catch
                    {
                        try
                        {
                            piper.p8t6lIW90Y();
                        }
                        catch
                        {
                        }
                        piper = null;
                    }
                }

                // Second attempt on a new connection after the first send threw.
                if (piper == null)
                {
                    piper = new CPCVKuLIWMlFMnTl8G();
                    try
                    {
                        piper.RhI6LN47re(config_file, pipe_index);
                    }
                    catch
                    {
                        return false;
                    }
                    piper.YfE63Y1JMj +=
                        new EventHandler<UGGj9TyLMy5iCwZGiE>(
                              do_OnPipeError);
                    try
                    {
                        piper.JpA6xwbe7t(arg);
                        return true;
                    }
                    catch { }
                }

                // Both sends failed: close and clear so the next call reopens.
                if (piper != null)
                {
                    try
                    {
                        piper.p8t6lIW90Y();
                    }
                    catch
                    {

                    }
                    piper = null;
                }

                return false;
            }

            /// <summary>
            /// The disposing flag is not consulted; both paths just close the connection once. Any
            /// exception, including from closing, is swallowed, and disposed is set only when the
            /// close block finishes.
            /// </summary>
            protected virtual void Dispose(bool disposing)
            {
                try
                {
                    if (!this.disposed)
                    {
                        if (piper != null)
                        {
                            try
                            {

                                piper.p8t6lIW90Y();
                            }
                            catch { }
                            this.piper = null;
                        }
                        this.disposed = true;
                    }
                }
                catch
                {

                }
            }

            public void Dispose()
            {
                Dispose(true);
            }
        }

        /// <summary>
        /// Owns at most one BMi6FV47gJ0X8Ixdpi in account, started by psqV69RjnL and released by
        /// QKJVBWYKeS or Dispose; its t5JXNnuqXR events reach _CallbackComposer through
        /// OnAccountData.
        /// </summary>
        internal class IBbGTgNwF3oUqiOenH : IDisposable
        {
            private BMi6FV47gJ0X8Ixdpi account = null;
            private bool _CollectionComposer;
            /// <summary>
            /// Public delegate called for each event; an exception it throws is swallowed in
            /// OnAccountData and does not reach the event source.
            /// </summary>
            public Action<UGGj9TyLMy5iCwZGiE> _CallbackComposer;
            bool disposed;
            /// <summary>
            /// Reads a port number from the last colon-separated piece, cut at its first slash. For
            /// "host:8080/path" the pieces are "host" and "8080/path", giving "8080" and then 8080.
            /// Input with no usable number, such as "host" or "host:/", falls into the catch and
            /// yields 0; a null string throws, because Length is read before the try.
            /// </summary>
            public static int YyvVHu4frH(string HostName)
            {
                if (HostName.Length == 0)
                {
                    return 0;
                }

                try
                {
                    string[] parts = HostName.Split(
                    new char[] { ':' },
                    StringSplitOptions.RemoveEmptyEntries);

                    return Convert.ToInt32(
                        parts[parts.Length - 1].Split(
                        new char[] { '/' },
                        StringSplitOptions.RemoveEmptyEntries)[0]);
                }
                catch
                {
                    return 0;
                }
            }

            /// <summary>
            /// Returns the last slash-separated piece of the text before the first colon. When the
            /// lower-cased input starts with the given prefix, exactly ten characters are dropped
            /// first, whatever the prefix length. Without the prefix, "a/b/host:80/x" becomes
            /// "a/b/host" and then "host". Any exception gives an empty string.
            /// </summary>
            public static string KD0VVHLyf4(string url)
            {
                if (url.Length == 0)
                {
                    return string.Empty;
                }

                try
                {
                    if (url.ToLower().StartsWith(
                       VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(10380)))
                    {
                        url = url.Substring(10);
                    }

                    string[] parts =
                        url.Split(
                        new char[] { ':' },
                        StringSplitOptions.RemoveEmptyEntries)[0].Split(
                    new char[] { '/' },
                        StringSplitOptions.RemoveEmptyEntries);

                    return parts[parts.Length - 1];
                }
                catch
                {
                    return string.Empty;
                }
            }

            /// <summary>
            /// Any existing instance is released first, so at most one stays started. The new one
            /// is started on the port with true, then subscribed. On failure the exception text is
            /// stored on the new instance, which stays in account so FXhVSfsm6P can return it; if
            /// the constructor itself threw, account is null and that text is lost.
            /// </summary>
            public bool psqV69RjnL(int port)
            {
                if (account != null)
                {
                    QKJVBWYKeS();
                }
                try
                {
                    account = new BMi6FV47gJ0X8Ixdpi();
                    account.rMM60e87D6(port, true);
                    account.t5JXNnuqXR += new EventHandler<UGGj9TyLMy5iCwZGiE>(OnAccountData);
                    return true;
                }
                catch (Exception ex)
                {
                    if (account != null)
                    {
                        account.m_RoleComposer = ex.ToString();
                    }
                    return false;
                }
            }

            /// <summary>
            /// Last exception text recorded on the current instance, or an empty string when there
            /// is none.
            /// </summary>
            public string FXhVSfsm6P()
            {
                if (account != null)
                {
                    return account.m_RoleComposer;
                }
                return string.Empty;
            }

            /// <summary>
            /// Calls DOb6sAnb8v with false and keeps the subscription and the instance, unlike
            /// QKJVBWYKeS, which passes true and drops both. With account null the thrown exception
            /// is caught and nothing is recorded.
            /// </summary>
            public void cq9VXORp7F()
            {

                try
                {
                    account.DOb6sAnb8v(false);
                }
                catch (Exception ex)
                {
                    if (account != null)
                    {
                        account.m_RoleComposer = ex.ToString();
                    }
                }
            }

            /// <summary>
            /// Unsubscribes before calling DOb6sAnb8v(true), so no callback arrives while the
            /// instance is torn down. Each step has its own try, so a failure in one still lets the
            /// next run, and account ends up null either way. Removing a newly created delegate
            /// works because delegate equality compares target and method.
            /// </summary>
            public void QKJVBWYKeS()
            {
                if (account == null)
                {
                    return;
                }
                try
                {
                    account.t5JXNnuqXR -= new EventHandler<UGGj9TyLMy5iCwZGiE>(OnAccountData);
                }
                catch (Exception ex)
                {
                    if (account != null)
                    {
                        account.m_RoleComposer = ex.ToString();
                    }
                }
                try
                {
                    account.DOb6sAnb8v(true);
                }
                catch (Exception ex)
                {
                    if (account != null)
                    {
                        account.m_RoleComposer = ex.ToString();
                    }
                }
                account = null;
            }

            /// <summary>
            /// Returns zqrXGfYhWx from the current instance, or 0 when account is null or the call
            /// throws.
            /// </summary>
            public int beJVbvE9My()
            {
                try
                {
                    return account.zqrXGfYhWx();
                }
                catch
                {
                }
                return 0;
            }

            void OnAccountData(object sender, UGGj9TyLMy5iCwZGiE e)
            {
                try
                {
                    if (_CallbackComposer != null)
                    {
                        _CallbackComposer(e);
                    }
                }
                catch
                {
                }
            }

            /// <summary>
            /// Releases the instance once through QKJVBWYKeS; disposing is ignored and exceptions
            /// are swallowed.
            /// </summary>
            protected virtual void Dispose(bool disposing)
            {
                try
                {
                    if (!this.disposed)
                    {
                        QKJVBWYKeS();
                        this.disposed = true;
                    }
                }
                catch
                {

                }
            }

            public void Dispose()
            {
                Dispose(true);
            }

            public IBbGTgNwF3oUqiOenH()
            {
                XrqtK1aQWex0cK0yTR.DFL0aj9BD2oyJI69yw.SLV0fFIsptsZtjvFft17();
            }
        }

        /// <summary>
        /// Pairs a reply payload with a kY8O2GgUwYRokbXwhE. The payload array reference is stored
        /// as given at construction; SetData is private and only the constructor calls it.
        /// WNEVLU4tCJ hands bytes to the paired object and does not change the payload.
        /// </summary>
        internal class UGGj9TyLMy5iCwZGiE
        {
            private kY8O2GgUwYRokbXwhE m_FactoryComposer;
            private byte[] m_WorkerComposer;
            internal UGGj9TyLMy5iCwZGiE(byte[] r, kY8O2GgUwYRokbXwhE k)
            {
                XrqtK1aQWex0cK0yTR.DFL0aj9BD2oyJI69yw.SLV0fFIsptsZtjvFft17();
                SetData(r);
                m_FactoryComposer = k;
            }

            /// <summary>
            /// Returns the stored array itself, so a caller that writes into it changes what later
            /// callers see.
            /// </summary>
            public byte[] VPiV4XilZS()
            {
                return m_WorkerComposer;
            }

            private void SetData(byte[] r)
            {
                m_WorkerComposer = r;
            }

            /// <summary>
            /// Forwards r to Qjj6UMiqwc on the paired object; a null pairing would throw here.
            /// </summary>
            public void WNEVLU4tCJ(byte[] r)
            {
                m_FactoryComposer.Qjj6UMiqwc(r);
            }

            public kY8O2GgUwYRokbXwhE YRXVkpKwe4()
            {
                return m_FactoryComposer;
            }
        }

        internal partial class fgLUy01NmaTeUUS3oB
        {
            private PiNlgZljfE4yEOrFJq m_WriterComposer;
            private List<kY8O2GgUwYRokbXwhE> m_RuleComposer;
            private List<kY8O2GgUwYRokbXwhE> mapComposer;
            private BMi6FV47gJ0X8Ixdpi m_ModelComposer;
            private Thread _DispatcherComposer;
            private bool _PrototypeComposer;
            private System.Net.IPAddress m_UtilsComposer;
            private int m_StatusComposer;
            private int _InfoComposer;
            /// <summary>
            /// Count of m_RuleComposer; throws if the list has not been created.
            /// </summary>
            public int RevVYQoILq()
            {
                return m_RuleComposer.Count;
            }

            /// <summary>
            /// Hands out the live list rather than a snapshot, so later changes to m_RuleComposer
            /// show through to callers.
            /// </summary>
            public IEnumerable<kY8O2GgUwYRokbXwhE> b03VcxaC2q()
            {
                return m_RuleComposer;
            }
        }

        private uint _Policy = 1;

        public OWBMaGXV5tOSrhYBYN()
        {
        }

        /// <summary>
        /// Runs its enumeration only once: helperComposer is set before any work, so later calls
        /// return m_AttributeComposer as left by the first run, which is an empty string when
        /// nothing matched or an exception stopped the run. Two passes read the same records with
        /// different property keys; the first fills m_AttributeComposer, the second fills
        /// codeComposer, and both add keys to m_InstanceComposer. Only the first pass decides the
        /// return value.
        /// </summary>
        private static string OQwGu0e3yj()
        {
            if (helperComposer)
            {
                return m_AttributeComposer;
            }
            helperComposer = true;
            m_AttributeComposer = ""; 
            bool adapterLoaded = false;
            bool codeLoaded = false;
            try
            {
                DWAVFtRE6TYeXcfdJq adapterClass = new DWAVFtRE6TYeXcfdJq(
VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(9860));
                DvBbypcVpxiOkLsNA8 adapterEngineer = adapterClass.TZw21JEm8n();
                DWAVFtRE6TYeXcfdJq codeClass = new DWAVFtRE6TYeXcfdJq(
VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(9994));
                DvBbypcVpxiOkLsNA8 codeEngineer = codeClass.TZw21JEm8n();

                ArrayList adapters = new ArrayList();
                Dictionary<string, string> devieIdValue = new Dictionary<string, string>();
                Hashtable virtualMacs = new Hashtable();

                // A record qualifies when its id property and status property are both present and
                // the status equals neither excluded value; the later tests only mark it as not
                // valid, and it is still collected.
                foreach (pUjarH3628ucsRw6N3 adapter in adapterEngineer)
                {
                    if (adapter[VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(9922)] != null &&
                        adapter[VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(9942)] != null &&
                        adapter[VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(9942)].ToString() !=
VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(9972) &&
                        adapter[VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(9942)].ToString() !=
VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(9982))
                    {
                        bool validNetCard = true;

                        // A record is marked not valid when its name property equals a given
                        // value, or when its upper-cased name contains either of two substrings.
                        if (adapter[VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(10074)] != null
&& adapter[VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(10074)].ToString() ==
VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(10096))
                        {
                            validNetCard = false;
                        }

                        if (validNetCard && adapter[VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(10074)] != null)
                        {
                            String name = adapter[VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(10074)].ToString().ToUpper();
                            if (name.IndexOf(
VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(10130)) >= 0 || name.IndexOf(
VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(10154)) >= 0)
                            {
                                validNetCard = false;
                            }
                        }

                        // Every qualifying id is listed, but an id gets an entry in devieIdValue
                        // only when its value property is non-empty after trimming; ids marked not
                        // valid also go into virtualMacs.
                        adapters.Add(adapter[VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(9922)].ToString());
                        if (adapter[VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(9286)] != null &&
                            adapter[VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(9286)].ToString().Trim().Length > 0)
                        {
                            devieIdValue[adapter[VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(9922)].ToString()] =
                                adapter[VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(9286)].ToString().Trim();
                            if (!validNetCard)
                            {
                                // Hashtable.Add throws on a key already present, so a repeated id
                                // here ends both passes through the outer catch.
                                virtualMacs.Add(
                                    adapter[VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(9922)].ToString(),
                                    adapter[VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(9922)].ToString());
                            }
                        }
                    }
                }

                // Matches each listed id against the second query's records; for every match that
                // has a stored value, a key is built from it.
                foreach (String deviceID in adapters)
                {
                    foreach (pUjarH3628ucsRw6N3 code in codeEngineer)
                    {
                        if (code[VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(10064)] != null)
                        {
                            String codeDevieId = code[VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(10064)].ToString();
                            if (codeDevieId == deviceID && devieIdValue.ContainsKey(codeDevieId))
                            {
                                // The value's UTF-16 bytes pass through xUvBH0yf5; bytes 3 and 11
                                // of the result, each formatted with the same format string, are
                                // joined into the key. A result shorter than 12 bytes throws and
                                // ends the run through the outer catch.
                                byte[] deviceValue = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.xUvBH0yf5(
                                    System.Text.Encoding.Unicode.GetBytes(devieIdValue[codeDevieId]));
                                String blockOne = deviceValue[3].ToString(
VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(8722));
                                blockOne += deviceValue[11].ToString(
VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(8722));
                                m_InstanceComposer.Add(blockOne, blockOne);

                                // The first matched id not in virtualMacs supplies
                                // m_AttributeComposer; order follows the adapters list, which is
                                // the enumeration order.
                                if (!adapterLoaded && !virtualMacs.ContainsKey(codeDevieId))
                                {
                                    adapterLoaded = true;
                                    m_AttributeComposer = devieIdValue[codeDevieId];
                                }
                            }
                        }
                    }
                }

                {
                    // Second pass with the same rules and the same excluded values but a different
                    // set of property keys. Its keys are checked with ContainsKey before adding,
                    // and its first match not in virtualMacsV2 goes to codeComposer instead.
                    ArrayList adaptersV2 = new ArrayList();
                    {
                        Dictionary<string, string> devieIdValueV2 = new Dictionary<string, string>();
                        {
                            Hashtable virtualMacsV2 = new Hashtable();
                            foreach (pUjarH3628ucsRw6N3 adapter in adapterEngineer)
                            {
                                if (adapter[VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(10176)] != null &&
                                    adapter[VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(10206)] != null &&
                                    adapter[VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(10206)].ToString()
                                        != VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(9972) &&
                                    adapter[VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(10206)].ToString()
                                        != VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(9982))
                                {
                                    bool validNetCard = true;

                                    if (adapter[VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(10246)] != null
                                        && adapter[VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(10246)].ToString() ==
VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(10096))
                                    {
                                        validNetCard = false;
                                    }

                                    if (validNetCard && adapter[VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA
(10246)] != null)
                                    {
                                        String name = adapter[VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(10246)
].ToString().ToUpper();
                                        if (name.IndexOf(
VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(10130)) >= 0 || name.IndexOf(
VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(10154)) >= 0)
                                        {
                                            validNetCard = false;
                                        }
                                    }

                                    adaptersV2.Add(adapter[VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(10176)]
.ToString());
                                    if (adapter[VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(10278)] != null &&
                                        adapter[VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(10278)].ToString()
                                            .Trim().Length > 0)
                                    {
                                        devieIdValueV2[adapter[VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(10176)
].ToString()] =
                                            adapter[VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(10278)].ToString()
.Trim();
                                        if (!validNetCard)
                                        {
                                            virtualMacsV2.Add(
                                                adapter[VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(10176)].ToString
(),
                                                adapter[VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(10176)
].ToString());
                                        }
                                    }
                                }
                            }

                            foreach (String deviceID in adaptersV2)
                            {
                                foreach (pUjarH3628ucsRw6N3 code in codeEngineer)
                                {
                                    if (code[VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(10316)] != null)
                                    {
                                        String codeDevieId = code[VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(10316)].ToString();
                                        if (codeDevieId == deviceID && devieIdValueV2.ContainsKey(codeDevieId))
                                        {
                                            byte[] deviceValue = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.xUvBH0yf5(
                                                System.Text.Encoding.Unicode.GetBytes(devieIdValueV2[codeDevieId]));
                                            String blockOne = deviceValue[3].ToString(
VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(8722));
                                            blockOne += deviceValue[11].ToString(
VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(8722));
                                            if (!m_InstanceComposer.ContainsKey(blockOne))
                                            {
                                                m_InstanceComposer.Add(blockOne, blockOne);
                                            }

                                            if (!codeLoaded && !virtualMacsV2.ContainsKey(codeDevieId))
                                            {
                                                codeLoaded = true;
                                                codeComposer = devieIdValueV2[codeDevieId];
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
            }

            // Only a first-pass match produces a non-empty return, even when the second pass set
            // codeComposer.
            if (adapterLoaded)
            {
                return m_AttributeComposer;
            }

            return "";
        }

        /// <summary>
        /// Makes sure the enumeration has run, then prefers the second-pass value and falls back to
        /// the first-pass one, which may be empty.
        /// </summary>
        private static string HbeGPPrqjt()
        {
            OQwGu0e3yj();
            if (string.IsNullOrEmpty(codeComposer))
            {
                return m_AttributeComposer;
            }
            return codeComposer;
        }

        /// <summary>
        /// Computes the value once, guarded by exporterComposer, which is set before the work, so
        /// later calls return m_ContainerComposer unchanged. The query is built with the same
        /// argument as the adapter query in OQwGu0e3yj.
        /// </summary>
        private static string YVGGFfpGUa()
        {
            if (!exporterComposer)
            {
                exporterComposer = true;
                try
                {
                    string hardDisk = string.Empty;

                    DWAVFtRE6TYeXcfdJq managementClass = new DWAVFtRE6TYeXcfdJq(
VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(9860));
                    foreach (pUjarH3628ucsRw6N3 disk in managementClass.TZw21JEm8n())
                    {
                        try
                        {
                            // Reads records until one yields a usable value: a value containing
                            // the marker substring, or one whose status equals either excluded
                            // value, is cleared so the loop moves on, and the first value left
                            // non-empty ends the loop. A record that throws is skipped.
                            if (hardDisk == string.Empty && disk.Properties[
VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(10336)] != null &&
                                disk.Properties[
VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(10336)].elY2BvAKVN() != null)
                            {
                                hardDisk = disk.Properties[VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(10336)].elY2BvAKVN().ToString();
                                if (hardDisk.Length > 0 && hardDisk.IndexOf(
VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(10362)) >= 0)
                                {
                                    hardDisk = "";
                                }

                                if (disk.Properties[
VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(9942)] != null &&
                                    disk.Properties[
VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(9942)].elY2BvAKVN() != null)
                                {
                                    if (disk.Properties[
VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(9942)].elY2BvAKVN().ToString() ==
VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(9972))
                                    {
                                        hardDisk = "";
                                    }

                                    if (disk.Properties[
VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(9942)].elY2BvAKVN().ToString() ==
VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(9982))
                                    {
                                        hardDisk = "";
                                    }
                                }

                                if (hardDisk.Length == 0)
                                {
                                    hardDisk = string.Empty;
                                }
                                else { break; }
                            }
                        }
                        catch
                        {
                        }
                    }

                    if (hardDisk == string.Empty)
                    {
                        hardDisk = "";
                    }
                    
                    m_ContainerComposer = hardDisk;

                    // Keeps only the text after the last backslash, so "A\B\C123" becomes "C123";
                    // a value with no backslash is kept whole.
                    if (m_ContainerComposer.Length > 0)
                    {
                        string[] parts = m_ContainerComposer.Split(
                        new char[] { '\\' });
                        m_ContainerComposer = parts[parts.Length - 1];
                    }
                }
                catch
                {
                    m_ContainerComposer = "";
                }
            }

            return m_ContainerComposer;
        }

        /// <summary>
        /// Not cached: each call allocates a buffer of one structure's size and calls Gr0GRAQlg0
        /// with that size by reference. When the call returns 111, the buffer is resized to the
        /// size written back and the call is made once more. On 0, only the first structure is
        /// read, and its first _SerializerDatabase bytes of _FilterDatabase are formatted and
        /// joined, so a count of 6 yields six formatted bytes in a row. Any other result, or an
        /// exception, gives an empty string.
        /// </summary>
        internal static string KDnG3fOg0S()
        {
            string result = string.Empty;

            try
            {
                long AdapterInfoSize = Marshal.SizeOf(typeof(aPKBUPo4WxLYDJ4XCc));
                IntPtr pArray = Marshal.AllocHGlobal(new IntPtr(AdapterInfoSize));
                int getAdapterInfoResponse = Gr0GRAQlg0(pArray, ref AdapterInfoSize);

                if (getAdapterInfoResponse == 111)
                {
                    pArray = Marshal.ReAllocHGlobal(pArray, new IntPtr(AdapterInfoSize));
                    getAdapterInfoResponse = Gr0GRAQlg0(pArray, ref AdapterInfoSize);
                }

                if (getAdapterInfoResponse == 0)
                {
                    aPKBUPo4WxLYDJ4XCc AdapterInfo = (aPKBUPo4WxLYDJ4XCc)Marshal.PtrToStructure(pArray, typeof(aPKBUPo4WxLYDJ4XCc));

                    for (int i = 0; i < (long)AdapterInfo._SerializerDatabase; i++)
                    {
                        result += AdapterInfo._FilterDatabase[i].ToString(
VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(8722));
                    }

                    Marshal.FreeHGlobal(pArray);
                }
                else
                {
                    Marshal.FreeHGlobal(pArray);
                }
            }
            catch
            {
            }

            if (result == string.Empty)
            {
                result = "";
            }

            return result;
        }
    }
}
