using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Threading;
using RSA = System.Security.Cryptography.RSA;
using System.Reflection;
using System.Net.Sockets;
using System.Net.NetworkInformation;
using Microsoft.Win32;
using System.Runtime.Loader;
using System.Xml;
using System.Diagnostics;
using System.Xml.Serialization;
using static Helpers.AesAlgorithmFactory;
namespace Licensing
{
	internal partial class AccountLicenseProvider : LicenseProvider
	{
		internal partial class ProviderRegistry
		{
			/// <summary>
			/// The registry dictionary exists before any static member of the class is used.
			/// </summary>
			static ProviderRegistry()
			{
				_RegWriter = new Dictionary<string, AccountLicenseProvider.ProviderRegistry>();
			}
		}
		/// <summary>
		/// Shared progress for the limit watchers: m_PageWriter is how many have reached a limit,
		/// m_BroadcasterWriter how many are needed when visitorTag is set.
		/// </summary>
		internal class UsageCounters
		{
			internal int m_BroadcasterWriter;
			internal int m_PageWriter;
		}
		private class ExpiryWatchdog
		{
			internal static AccountLicenseProvider.ExpiryWatchdog paramsWriter;
			internal System.Threading.Timer m_OrderWriter;
			internal AccountLicenseProvider.UsageCounters helperWriter;
			private bool _GlobalWriter;
			private AccountLicenseProvider.DateStampParser _VisitorWriter;
			private Assembly m_DatabaseWriter;
			public ExpiryWatchdog(AccountLicenseProvider.DateStampParser settings, System.Reflection.Assembly assembly)
			{
				m_DatabaseWriter = assembly;
				_VisitorWriter = settings;
			}
			public void ReleaseTimer()
			{
				if (m_OrderWriter != null)
				{
					m_OrderWriter.Dispose();
				}
				paramsWriter = null;
			}
			internal void CheckExpiry(object state)
			{
				// Disposing first makes this a one-shot check. Reaching this callback is itself
				// the limit, so no date or count is tested here.
				try
				{
					m_OrderWriter.Dispose();
				}
				catch
				{
				}
				// The flag makes this watcher add to m_PageWriter at most once, however often the
				// callback runs.
				if (!_GlobalWriter)
				{
					helperWriter.m_PageWriter++;
					_GlobalWriter = true;
				}
				try
				{
					// m_PageWriter counts the watchers that have reached their limit. With
					// visitorTag set, action waits until that count reaches m_BroadcasterWriter;
					// otherwise one is enough. Example: if watchers share counters and
					// m_BroadcasterWriter is 2, an expired date alone does nothing until a second
					// watcher also hits its limit.
					if ((_VisitorWriter.visitorTag && helperWriter.m_BroadcasterWriter <= helperWriter.m_PageWriter) || (!_VisitorWriter.visitorTag && helperWriter.m_PageWriter > 0))
					{
						if (_VisitorWriter != null && _VisitorWriter.infoTag)
						{
							// The status is set and stored before any notice or termination, so
							// the expired state is recorded even if the process ends while the
							// notice is open.
							IntelliLock.Licensing.EvaluationMonitor.AwakeAccount().PublishRule(IntelliLock.Licensing.LicenseStatus.NotLicensed);
						}
						else
						{
							IntelliLock.Licensing.EvaluationMonitor.AwakeAccount().PublishRule(IntelliLock.Licensing.LicenseStatus.TimeExpired);
						}
						if (IntelliLock.Licensing.EvaluationMonitor.AwakeAccount().MoveRule() == IntelliLock.Licensing.LicenseLocation.HDD)
						{
							IntelliLock.Licensing.EvaluationMonitor.AwakeAccount().CustomizeRule(IntelliLock.Licensing.EvaluationMonitor.AwakeAccount().CreateRule());
						}
						if (IntelliLock.Licensing.EvaluationMonitor.AwakeAccount().MoveRule() == IntelliLock.Licensing.LicenseLocation.ExternalAssembly)
						{
							IntelliLock.Licensing.EvaluationMonitor.AwakeAccount().ResolveRule(IntelliLock.Licensing.EvaluationMonitor.AwakeAccount().CreateRule());
						}
						if (_VisitorWriter.m_RuleWriter)
						{
							if (_VisitorWriter._ServerTag)
							{
								if (_IndexerAccount)
								{
									// Started before ShowMessage, so the process ends after
									// _SpecificationAccount ms whether or not the notice has
									// returned.
									AccountLicenseProvider.DelayedNotifier._RoleWriter = new System.Threading.Timer(new TimerCallback(new AccountLicenseProvider.DelayedNotifier().OnReminder), null, _SpecificationAccount, 30000);
								}
								try
								{
									// EnableWindow is a Windows call. The check and the empty
									// catch keep other platforms and a missing main window from
									// stopping the shutdown steps.
									if (System.Runtime.InteropServices.RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
									{
										EnableWindow(Process.GetCurrentProcess().MainWindowHandle, false);
									}
								}
								catch
								{
								}
							}
							ShowMessage(_VisitorWriter.m_RegistryWriter);
						}
						// Raised before termination so handlers run while the process is still
						// alive.
						IntelliLock.Licensing.EvaluationMonitor.LicenseExpiredCall();
						if (_VisitorWriter._ServerTag)
						{
							try
							{
								// Ends the process at once with exit code 1. Managed cleanup such
								// as finally blocks and finalizers does not run.
								TerminateProcess(GetCurrentProcess(), 1);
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
		private class DelayedNotifier
		{
			internal static System.Threading.Timer _RoleWriter;
			/// <summary>
			/// Disposes on its first call, so despite the 30000 ms period the reminder fires only
			/// once.
			/// </summary>
			internal void OnReminder(object state)
			{
				_RoleWriter.Dispose();
				try
				{
					TerminateProcess(GetCurrentProcess(), 1);
				}
				catch
				{
				}
			}
		}
		internal class TrialDateWatcher
		{
			internal static AccountLicenseProvider.TrialDateWatcher serverWriter;
			internal System.Threading.Timer _IteratorWriter;
			internal AccountLicenseProvider.UsageCounters m_DescriptorWriter;
			private bool procWriter;
			private AccountLicenseProvider.DateStampParser ruleResolver;
			internal AccountLicenseProvider.LicenseData m_AccountResolver;
			private Type m_StructResolver;
			private byte[] tagResolver;
			private byte[] setterResolver;
			private string m_WriterResolver;
			private string m_ResolverResolver;
			public TrialDateWatcher(AccountLicenseProvider.DateStampParser settings, AccountLicenseProvider.LicenseData licenseData, System.Type storeType, byte[] firstData, byte[] secondData, string firstLocation, string secondLocation)
			{
				tagResolver = new byte[0];
				setterResolver = new byte[0];
				m_WriterResolver = string.Empty;
				m_ResolverResolver = string.Empty;
				ruleResolver = settings;
				m_AccountResolver = licenseData;
				m_StructResolver = storeType;
				tagResolver = firstData;
				setterResolver = secondData;
				m_WriterResolver = firstLocation;
				m_ResolverResolver = secondLocation;
			}
			/// <summary>
			/// The timer is created after construction, hence the null test. Clearing the static
			/// reference lets a new instance take its place.
			/// </summary>
			public void ReleaseTimer()
			{
				if (_IteratorWriter != null)
				{
					_IteratorWriter.Dispose();
				}
				serverWriter = null;
			}
			internal void CheckTrialDate(object state)
			{
				// All three checks that take this lock update the stored licence data under it, so
				// their read-modify-store steps do not interleave.
				lock (_QueueAccount)
				{
					// _TestTag only moves forward. If the clock is set back, it keeps the latest
					// time seen, and that value is what the end date is compared against.
					if (DateTime.Compare(DateTime.Now, m_AccountResolver._TestTag) >= 0)
					{
						m_AccountResolver._TestTag = DateTime.Now;
						// Both storage locations get the same data.
						UpdateStoredValue(ref m_AccountResolver, m_StructResolver, m_WriterResolver);
						UpdateStoredValue(ref m_AccountResolver, m_StructResolver, m_ResolverResolver);
					}
					// Reached at or after the end date itself.
					if (m_AccountResolver._TestTag >= ruleResolver._ValueTag)
					{
						// Counted once per instance. The timer keeps firing while the shared
						// threshold is unmet, so without the flag each tick would add again.
						if (!procWriter)
						{
							m_DescriptorWriter.m_PageWriter++;
							procWriter = true;
						}
						if ((ruleResolver.visitorTag && m_DescriptorWriter.m_BroadcasterWriter <= m_DescriptorWriter.m_PageWriter) || (!ruleResolver.visitorTag && m_DescriptorWriter.m_PageWriter > 0))
						{
							try
							{
							if (ruleResolver != null && ruleResolver.infoTag)
							{
								IntelliLock.Licensing.EvaluationMonitor.AwakeAccount().PublishRule(IntelliLock.Licensing.LicenseStatus.NotLicensed);
							}
							else
							{
								IntelliLock.Licensing.EvaluationMonitor.AwakeAccount().PublishRule(IntelliLock.Licensing.LicenseStatus.TimeExpired);
							}
							if (IntelliLock.Licensing.EvaluationMonitor.AwakeAccount().MoveRule() == IntelliLock.Licensing.LicenseLocation.HDD)
							{
								IntelliLock.Licensing.EvaluationMonitor.AwakeAccount().CustomizeRule(IntelliLock.Licensing.EvaluationMonitor.AwakeAccount().CreateRule());
							}
							if (IntelliLock.Licensing.EvaluationMonitor.AwakeAccount().MoveRule() == IntelliLock.Licensing.LicenseLocation.ExternalAssembly)
							{
								IntelliLock.Licensing.EvaluationMonitor.AwakeAccount().ResolveRule(IntelliLock.Licensing.EvaluationMonitor.AwakeAccount().CreateRule());
							}
							// Stopped before the notice so no further ticks run during or after
							// it.
							_IteratorWriter.Dispose();
							if (ruleResolver.procTag)
							{
								string message = ruleResolver._CandidateWriter;
								// The placeholder tokens in the configured text are replaced with
								// the end date and the current time.
								message = message.Replace(RegistryKeys._RulesTag, ruleResolver._ValueTag.ToString());
								message = message.Replace(RegistryKeys._ImporterTag, DateTime.Now.ToString());
								if (ruleResolver._ServerTag)
								{
									if (_IndexerAccount)
									{
										AccountLicenseProvider.DelayedNotifier._RoleWriter = new System.Threading.Timer(new TimerCallback(new AccountLicenseProvider.DelayedNotifier().OnReminder), null, _SpecificationAccount, 30000);
									}
									try
									{
										if (System.Runtime.InteropServices.RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
										{
											EnableWindow(Process.GetCurrentProcess().MainWindowHandle, false);
										}
									}
									catch
									{
									}
								}
								ShowMessage(message);
							}
							IntelliLock.Licensing.EvaluationMonitor.LicenseExpiredCall();
							if (ruleResolver._ServerTag)
							{
								try
								{
									TerminateProcess(GetCurrentProcess(), 1);
								}
								catch
								{
								}
							}
							return;
							}
							catch
							{
								return;
							}
						}
					}
				}
			}
		}
		internal class TrialDayCounter
		{
			internal static AccountLicenseProvider.TrialDayCounter m_CodeResolver;
			internal System.Threading.Timer attrResolver;
			private AccountLicenseProvider.DateStampParser candidateResolver;
			internal AccountLicenseProvider.LicenseData m_RepositoryResolver;
			internal AccountLicenseProvider.UsageCounters comparatorResolver;
			private bool eventResolver;
			private Type interpreterResolver;
			private byte[] _RegistryResolver;
			private byte[] _DispatcherResolver;
			private string m_FieldResolver;
			private string m_SchemaResolver;
			public TrialDayCounter(AccountLicenseProvider.DateStampParser settings, AccountLicenseProvider.LicenseData licenseData, System.Type storeType, byte[] firstData, byte[] secondData, string firstLocation, string secondLocation)
			{
				_RegistryResolver = new byte[0];
				_DispatcherResolver = new byte[0];
				m_FieldResolver = string.Empty;
				m_SchemaResolver = string.Empty;
				candidateResolver = settings;
				m_RepositoryResolver = licenseData;
				interpreterResolver = storeType;
				_RegistryResolver = firstData;
				_DispatcherResolver = secondData;
				m_FieldResolver = firstLocation;
				m_SchemaResolver = secondLocation;
			}
			public void ReleaseTimer()
			{
				if (attrResolver != null)
				{
					attrResolver.Dispose();
				}
				m_CodeResolver = null;
			}
			internal void CheckDayCount(object state)
			{
				lock (_QueueAccount)
				{
					// Only runs when at least one whole day separates now from _ItemTag, since
					// Days truncates (1 day 23 h gives 1). Math.Abs makes a clock set back by a
					// day or more also enter this block.
					if (m_RepositoryResolver._FacadeTag != (m_RepositoryResolver._FacadeTag + Math.Abs(DateTime.Now.Subtract(m_RepositoryResolver._ItemTag).Days)))
					{
						System.DateTime now = DateTime.Now;
						// With the clock ahead, _ItemTag moves forward by the whole days added,
						// not to now, so leftover hours carry into the next check. Example:
						// _ItemTag Mon 08:00 and now Wed 14:00 add 2 days and leave _ItemTag at
						// Wed 08:00.
						if (DateTime.Now.CompareTo(m_RepositoryResolver._ItemTag) > 0)
						{
							int daysPassed = Math.Abs(DateTime.Now.Subtract(m_RepositoryResolver._ItemTag).Days);
							m_RepositoryResolver._FacadeTag += daysPassed;
							if (daysPassed > 0)
							{
								m_RepositoryResolver._ItemTag = m_RepositoryResolver._ItemTag.AddDays(daysPassed);
							}
						}
						else
						{
							// With the clock behind _ItemTag, the anchor is reset to now and no
							// days are added or removed.
							m_RepositoryResolver._ItemTag = now;
						}
						// The new day count goes to the evaluation monitor before it is stored.
						IntelliLock.Licensing.EvaluationMonitor.AwakeAccount().DefineRule(m_RepositoryResolver._FacadeTag);
						UpdateStoredValue(ref m_RepositoryResolver, interpreterResolver, m_FieldResolver);
						UpdateStoredValue(ref m_RepositoryResolver, interpreterResolver, m_SchemaResolver);
					}
					// Strictly greater, so the last allowed day still runs. With _SingletonTag 30,
					// the limit is reached when _FacadeTag becomes 31.
					if (m_RepositoryResolver._FacadeTag > candidateResolver._SingletonTag)
					{
						if (!eventResolver)
						{
							comparatorResolver.m_PageWriter++;
							eventResolver = true;
						}
						if ((candidateResolver.visitorTag && comparatorResolver.m_BroadcasterWriter <= comparatorResolver.m_PageWriter) || (!candidateResolver.visitorTag && comparatorResolver.m_PageWriter > 0))
						{
							try
							{
							if (candidateResolver != null && candidateResolver.infoTag)
							{
								IntelliLock.Licensing.EvaluationMonitor.AwakeAccount().PublishRule(IntelliLock.Licensing.LicenseStatus.NotLicensed);
							}
							else
							{
								IntelliLock.Licensing.EvaluationMonitor.AwakeAccount().PublishRule(IntelliLock.Licensing.LicenseStatus.TimeExpired);
							}
							if (IntelliLock.Licensing.EvaluationMonitor.AwakeAccount().MoveRule() == IntelliLock.Licensing.LicenseLocation.HDD)
							{
								IntelliLock.Licensing.EvaluationMonitor.AwakeAccount().CustomizeRule(IntelliLock.Licensing.EvaluationMonitor.AwakeAccount().CreateRule());
							}
							if (IntelliLock.Licensing.EvaluationMonitor.AwakeAccount().MoveRule() == IntelliLock.Licensing.LicenseLocation.ExternalAssembly)
							{
								IntelliLock.Licensing.EvaluationMonitor.AwakeAccount().ResolveRule(IntelliLock.Licensing.EvaluationMonitor.AwakeAccount().CreateRule());
							}
							attrResolver.Dispose();
							if (candidateResolver.descriptorTag)
							{
								// Clamped so the text never shows a negative count. _SingletonTag
								// 30 with _FacadeTag 31 gives -1, shown as 0.
								int daysLeft = candidateResolver._SingletonTag - m_RepositoryResolver._FacadeTag;
								if (daysLeft < 0)
								{
									daysLeft = 0;
								}
								string message = candidateResolver.attrWriter;
								message = message.Replace(RegistryKeys.issuerTag, m_RepositoryResolver._FacadeTag.ToString());
								message = message.Replace(RegistryKeys.bridgeTag, candidateResolver._SingletonTag.ToString());
								message = message.Replace(RegistryKeys.m_MessageTag, daysLeft.ToString());
								if (candidateResolver._ServerTag)
								{
									if (_IndexerAccount)
									{
										AccountLicenseProvider.DelayedNotifier._RoleWriter = new System.Threading.Timer(new TimerCallback(new AccountLicenseProvider.DelayedNotifier().OnReminder), null, _SpecificationAccount, 30000);
									}
									try
									{
										if (System.Runtime.InteropServices.RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
										{
											EnableWindow(Process.GetCurrentProcess().MainWindowHandle, false);
										}
									}
									catch
									{
									}
								}
								ShowMessage(message);
							}
							IntelliLock.Licensing.EvaluationMonitor.LicenseExpiredCall();
							if (candidateResolver._ServerTag)
							{
								try
								{
									TerminateProcess(GetCurrentProcess(), 1);
								}
								catch
								{
								}
							}
							return;
							}
							catch
							{
								return;
							}
						}
					}
				}
			}
		}
		internal class InvocationLimitChecker
		{
			internal static AccountLicenseProvider.InvocationLimitChecker containerResolver;
			internal System.Threading.Timer m_ManagerResolver;
			private AccountLicenseProvider.DateStampParser _CallbackResolver;
			internal AccountLicenseProvider.LicenseData _CustomerResolver;
			internal AccountLicenseProvider.UsageCounters m_QueueResolver;
			private bool m_DecoratorResolver;
			private Type _FactoryResolver;
			private byte[] m_ProxyResolver;
			private byte[] proccesorResolver;
			private string m_ReaderResolver;
			private string tokenResolver;
			public void ReleaseTimer()
			{
				if (m_ManagerResolver != null)
				{
					m_ManagerResolver.Dispose();
				}
				containerResolver = null;
			}
			public InvocationLimitChecker(AccountLicenseProvider.DateStampParser settings, AccountLicenseProvider.LicenseData licenseData, System.Type storeType, byte[] firstData, byte[] secondData, string firstLocation, string secondLocation)
			{
				m_ProxyResolver = new byte[0];
				proccesorResolver = new byte[0];
				m_ReaderResolver = string.Empty;
				tokenResolver = string.Empty;
				_CallbackResolver = settings;
				_CustomerResolver = licenseData;
				_FactoryResolver = storeType;
				m_ProxyResolver = firstData;
				proccesorResolver = secondData;
				m_ReaderResolver = firstLocation;
				tokenResolver = secondLocation;
			}
			internal void CountInvocation(object state)
			{
				lock (_QueueAccount)
				{
					// Every callback counts one use, and the count is stored before the limit
					// test. With paramsTag 10, the tenth counted call reaches the limit.
					_CustomerResolver._InvocationTag++;
					IntelliLock.Licensing.EvaluationMonitor.AwakeAccount().RemoveAccount(_CustomerResolver._InvocationTag);
					UpdateStoredValue(ref _CustomerResolver, _FactoryResolver, m_ReaderResolver);
					UpdateStoredValue(ref _CustomerResolver, _FactoryResolver, tokenResolver);
					if (_CustomerResolver._InvocationTag >= _CallbackResolver.paramsTag)
					{
						if (!m_DecoratorResolver)
						{
							m_QueueResolver.m_PageWriter++;
							m_DecoratorResolver = true;
						}
						if ((_CallbackResolver.visitorTag && m_QueueResolver.m_BroadcasterWriter <= m_QueueResolver.m_PageWriter) || (!_CallbackResolver.visitorTag && m_QueueResolver.m_PageWriter > 0))
						{
							if (_CallbackResolver != null && _CallbackResolver.infoTag)
							{
								IntelliLock.Licensing.EvaluationMonitor.AwakeAccount().PublishRule(IntelliLock.Licensing.LicenseStatus.NotLicensed);
							}
							else
							{
								IntelliLock.Licensing.EvaluationMonitor.AwakeAccount().PublishRule(IntelliLock.Licensing.LicenseStatus.TimeExpired);
							}
							if (IntelliLock.Licensing.EvaluationMonitor.AwakeAccount().MoveRule() == IntelliLock.Licensing.LicenseLocation.HDD)
							{
								IntelliLock.Licensing.EvaluationMonitor.AwakeAccount().CustomizeRule(IntelliLock.Licensing.EvaluationMonitor.AwakeAccount().CreateRule());
							}
							if (IntelliLock.Licensing.EvaluationMonitor.AwakeAccount().MoveRule() == IntelliLock.Licensing.LicenseLocation.ExternalAssembly)
							{
								IntelliLock.Licensing.EvaluationMonitor.AwakeAccount().ResolveRule(IntelliLock.Licensing.EvaluationMonitor.AwakeAccount().CreateRule());
							}
							m_ManagerResolver.Dispose();
							if (_CallbackResolver.m_TagWriter)
							{
								// Clamped to zero. paramsTag 10 with 12 counted uses gives -2,
								// shown as 0.
								int remainings = _CallbackResolver.paramsTag - _CustomerResolver._InvocationTag;
								if (remainings < 0)
								{
									remainings = 0;
								}
								string message = _CallbackResolver.interpreterWriter;
								message = message.Replace(RegistryKeys._PolicyTag, _CustomerResolver._InvocationTag.ToString());
								message = message.Replace(RegistryKeys.m_PoolTag, _CallbackResolver.paramsTag.ToString());
								message = message.Replace(RegistryKeys.publisherTag, remainings.ToString());
								if (_CallbackResolver._ServerTag)
								{
									if (_IndexerAccount)
									{
										AccountLicenseProvider.DelayedNotifier._RoleWriter = new System.Threading.Timer(new TimerCallback(new AccountLicenseProvider.DelayedNotifier().OnReminder), null, _SpecificationAccount, 30000);
									}
									try
									{
										if (System.Runtime.InteropServices.RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
										{
											EnableWindow(Process.GetCurrentProcess().MainWindowHandle, false);
										}
									}
									catch
									{
									}
								}
								ShowMessage(message);
							}
							IntelliLock.Licensing.EvaluationMonitor.LicenseExpiredCall();
							if (_CallbackResolver._ServerTag)
							{
								try
								{
									TerminateProcess(GetCurrentProcess(), 1);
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
		[LicenseProviderAttribute(typeof(AccountLicenseProvider))]
		private class LicenseValidator2
		{
			private
 void ValidateLicense()
			{
				// LicenseManager.Validate throws LicenseException when the provider grants no
				// valid licence.
				System.ComponentModel.LicenseManager.Validate(typeof(AccountLicenseProvider));
			}
		}
		internal class ProviderLicense : License
		{
			private object _ProductResolver;
			private string m_ObjectResolver;
			internal object m_GetterResolver;
			public ProviderLicense(object product, string licenseKey)
			{
				_ProductResolver = product;
				m_ObjectResolver = licenseKey;
			}
			public override string LicenseKey
			{
				get { return m_ObjectResolver; }
			}
			/// <summary>
			/// Nothing is held, so there is nothing to release.
			/// </summary>
			public override void Dispose()
			{
			}
		}
		internal partial class LicenseFactory : RSA
		{
			private const int templateResolver = 1;
			private const int m_TaskResolver = 2;
			internal static byte[] _ExporterResolver = null;
			internal int watcherResolver;
			internal AccountLicenseProvider.BigNumber listenerResolver;
			internal AccountLicenseProvider.BigNumber m_TokenizerResolver;
			internal AccountLicenseProvider.BigNumber workerResolver;
			internal AccountLicenseProvider.BigNumber m_PrinterResolver;
			internal AccountLicenseProvider.BigNumber valResolver;
			internal AccountLicenseProvider.BigNumber m_CreatorResolver;
			internal AccountLicenseProvider.BigNumber indexerResolver;
			internal AccountLicenseProvider.BigNumber _SpecificationResolver;
			public LicenseFactory()
			{
				// The size is kept in bytes. 256 bytes matches a 2048-bit key.
				watcherResolver = 256;
			}
			public LicenseFactory(int keySize)
			{
				// Converts bits to bytes, for example 2048 / 8 = 256.
				watcherResolver = keySize / 8;
			}
			public override void FromXmlString(string xmlString)
			{
				XmlTextReader reader = new XmlTextReader(new StringReader(xmlString));
				// Rejects input that carries a DTD instead of processing it.
				reader.DtdProcessing = DtdProcessing.Prohibit;
				// All parameters are cleared first, so values from an earlier import never survive
				// when an element is absent.
				listenerResolver = m_TokenizerResolver = workerResolver = m_PrinterResolver = valResolver = m_CreatorResolver = indexerResolver = _SpecificationResolver = null;
				while (true)
				{
					switch (reader.MoveToContent())
					{
						// MoveToContent returns None only at the end of the input.
						case XmlNodeType.None:
							return;
						case XmlNodeType.Element:
							string elementName = reader.Name;
							if (ReadBigNumber(reader, elementName, DecryptString(11476), ref listenerResolver)) continue;
							if (ReadBigNumber(reader, elementName, DecryptString(11494), ref m_TokenizerResolver)) continue;
							if (ReadBigNumber(reader, elementName, DecryptString(11514), ref workerResolver)) continue;
							if (ReadBigNumber(reader, elementName, DecryptString(11520), ref m_PrinterResolver)) continue;
							if (ReadBigNumber(reader, elementName, DecryptString(11526), ref valResolver)) continue;
							if (ReadBigNumber(reader, elementName, DecryptString(11534), ref m_CreatorResolver)) continue;
							if (ReadBigNumber(reader, elementName, DecryptString(11542), ref indexerResolver)) continue;
							if (ReadBigNumber(reader, elementName, DecryptString(2668), ref _SpecificationResolver)) continue;
							// Unrecognised elements have their text skipped, so unknown fields are
							// ignored.
							reader.ReadString();
							break;
						case XmlNodeType.EndElement:
							reader.ReadEndElement();
							break;
						default:
							// Any other node type, such as stray text at top level, rejects the
							// whole document.
							throw new ArgumentException();
					}
				}
			}
		}
	}
}
