/*
 * Opens an authenticated IMAP session for the source mailbox with the MailBee client, trying a
 * short sequence of connection attempts chosen by the selected source kind. Each attempt connects
 * to a host and port and logs in with the given credentials. On success it sets the shared
 * sourceLoginFlag field and returns at once, leaving the live client in the caller's ref variable.
 * A failed or throwing attempt is logged through LogDll, and a local retry flag decides whether
 * the next attempt runs, using a fixed host, the host with a substring removed, or a host taken
 * from the email address. When no attempt succeeds, a common exit sets the flag and returns a
 * status code, while errors outside the per-attempt handlers go to an outer handler that logs and
 * returns its own code.
 */
using A;
using MailBee.ImapMail;
using System;

namespace MacMBoxExport
{
	public partial class AttachmentExporter
	{
		/// <summary>
		/// The incoming objMailBee value is never read; it is overwritten before use, and on return
		/// it holds whichever Imap instance this method created last. Both the return value and
		/// sourceLoginFlag come from the constant tables, so their meanings are fixed there.
		/// </summary>
		public int Tab1NextThread_LoginForLib1(ref global::MailBee.ImapMail.Imap objMailBee, string Tab1SourceEmail, string Tab1SourcePass, string Tab1SourceHost, string Tab1SourcePort, string selectedSource)
		{
			// The outer guard catches failures outside the per-attempt try blocks, most directly
			// the port parsing just below.
			try
			{
				// The initial lookup is overwritten at once. int.Parse throws for a null,
				// non-numeric or out-of-range port string, such as "abc" or "99999999999" (above
				// Int32.MaxValue), which sends control to the outer catch.
				int port = IntLiterals.Get(5341);
				port = int.Parse(Tab1SourcePort);
				// Every branch reassigns retry before first reading it, so this starting value is
				// never used to gate an attempt.
				bool retry = (byte)IntLiterals.Get(5345) != 0;
				// The final else branch does not create its own client for its first attempt, so
				// it relies on this instance; the other branches replace it again.
				objMailBee = new global::MailBee.ImapMail.Imap();
				// Source kinds are matched by exact, case-sensitive string equality against
				// looked-up names, and a value that matches none falls to the final else branch.
				if (selectedSource == Literals.Get(11077))
				{
					try
					{
						objMailBee = new global::MailBee.ImapMail.Imap();
						// The first attempt for this kind uses the host and port supplied by the
						// caller.
						if (objMailBee.Connect(Tab1SourceHost, port))
						{
							if (objMailBee.Login(Tab1SourceEmail, Tab1SourcePass))
							{
								// On success the connected, logged-in client stays in objMailBee
								// for the caller.
								sourceLoginFlag = IntLiterals.Get(5349) != 0;
								return IntLiterals.Get(5353);
							}
							// Disconnecting after a rejected login frees the same instance to
							// connect again in the next attempt.
							objMailBee.Disconnect();
							retry = (byte)IntLiterals.Get(5357) != 0;
						}
						else
						{
							retry = (byte)IntLiterals.Get(5361) != 0;
						}
					}
					catch (Exception ex)
					{
						// The log entry places the formatted exception between a common prefix and
						// a suffix unique to this attempt, so the log shows which step failed.
						string text = string.Format(Literals.Get(2688), ex);
						LogDll.WriteErrorLog(string.Concat(Literals.Get(2729), text, Literals.Get(11108)));
						retry = (byte)IntLiterals.Get(5365) != 0;
						// The disconnect after an exception is best-effort; its own failure is
						// swallowed so the fallback attempts can still run.
						try
						{
							objMailBee.Disconnect();
						}
						catch
						{
						}
					}
					// The second attempt reuses the same client instance, connecting to a fixed
					// host from the string table with the parsed port.
					if (retry)
					{
						try
						{
							retry = (byte)IntLiterals.Get(5369) != 0;
							if (objMailBee.Connect(Literals.Get(11151), port))
							{
								if (objMailBee.Login(Tab1SourceEmail, Tab1SourcePass))
								{
									sourceLoginFlag = IntLiterals.Get(5373) != 0;
									return IntLiterals.Get(5377);
								}
								objMailBee.Disconnect();
								retry = (byte)IntLiterals.Get(5381) != 0;
							}
							else
							{
								retry = (byte)IntLiterals.Get(5385) != 0;
							}
						}
						catch (Exception ex)
						{
							string text = string.Format(Literals.Get(2688), ex);
							LogDll.WriteErrorLog(string.Concat(Literals.Get(2729), text, Literals.Get(11214)));
							retry = (byte)IntLiterals.Get(5389) != 0;
						}
					}
					// The third attempt uses the same instance and another fixed host. It runs
					// only if the previous attempt left retry set.
					if (retry)
					{
						try
						{
							retry = (byte)IntLiterals.Get(5393) != 0;
							if (objMailBee.Connect(Literals.Get(11257), port))
							{
								if (objMailBee.Login(Tab1SourceEmail, Tab1SourcePass))
								{
									sourceLoginFlag = IntLiterals.Get(5397) != 0;
									return IntLiterals.Get(5401);
								}
								objMailBee.Disconnect();
								retry = (byte)IntLiterals.Get(5405) != 0;
							}
							else
							{
								retry = (byte)IntLiterals.Get(5409) != 0;
							}
						}
						catch (Exception ex)
						{
							string text = string.Format(Literals.Get(2688), ex);
							LogDll.WriteErrorLog(string.Concat(Literals.Get(2729), text, Literals.Get(11320)));
							retry = (byte)IntLiterals.Get(5413) != 0;
						}
					}
				}
				else if (selectedSource == Literals.Get(11363))
				{
					try
					{
						// The second kind follows the same three-step pattern. Unlike the first
						// kind, its first-attempt catch does not disconnect before the fallbacks
						// reuse the instance.
						objMailBee = new global::MailBee.ImapMail.Imap();
						if (objMailBee.Connect(Tab1SourceHost, port))
						{
							if (objMailBee.Login(Tab1SourceEmail, Tab1SourcePass))
							{
								sourceLoginFlag = IntLiterals.Get(5417) != 0;
								return IntLiterals.Get(5421);
							}
							objMailBee.Disconnect();
							retry = (byte)IntLiterals.Get(5425) != 0;
						}
						else
						{
							retry = (byte)IntLiterals.Get(5429) != 0;
						}
					}
					catch (Exception ex)
					{
						string text = string.Format(Literals.Get(2688), ex);
						LogDll.WriteErrorLog(string.Concat(Literals.Get(2729), text, Literals.Get(11378)));
						retry = (byte)IntLiterals.Get(5433) != 0;
					}
					if (retry)
					{
						try
						{
							retry = (byte)IntLiterals.Get(5437) != 0;
							if (objMailBee.Connect(Literals.Get(11421), port))
							{
								if (objMailBee.Login(Tab1SourceEmail, Tab1SourcePass))
								{
									sourceLoginFlag = IntLiterals.Get(5441) != 0;
									return IntLiterals.Get(5445);
								}
								objMailBee.Disconnect();
								retry = (byte)IntLiterals.Get(5449) != 0;
							}
							else
							{
								retry = (byte)IntLiterals.Get(5453) != 0;
							}
						}
						catch (Exception ex)
						{
							string text = string.Format(Literals.Get(2688), ex);
							LogDll.WriteErrorLog(string.Concat(Literals.Get(2729), text, Literals.Get(11478)));
							retry = (byte)IntLiterals.Get(5457) != 0;
						}
					}
					if (retry)
					{
						try
						{
							retry = (byte)IntLiterals.Get(5461) != 0;
							if (objMailBee.Connect(Literals.Get(11521), port))
							{
								if (objMailBee.Login(Tab1SourceEmail, Tab1SourcePass))
								{
									sourceLoginFlag = IntLiterals.Get(5465) != 0;
									return IntLiterals.Get(5469);
								}
								objMailBee.Disconnect();
								retry = (byte)IntLiterals.Get(5473) != 0;
							}
							else
							{
								retry = (byte)IntLiterals.Get(5477) != 0;
							}
						}
						catch (Exception ex)
						{
							string text = string.Format(Literals.Get(2688), ex);
							LogDll.WriteErrorLog(string.Concat(Literals.Get(2729), text, Literals.Get(11574)));
							retry = (byte)IntLiterals.Get(5481) != 0;
						}
					}
				}
				else if (selectedSource == Literals.Get(11617))
				{
					try
					{
						// The third kind tries the supplied host first, then the host with a fixed
						// substring stripped, then a host derived from the email address.
						objMailBee = new global::MailBee.ImapMail.Imap();
						if (objMailBee.Connect(Tab1SourceHost, port))
						{
							if (objMailBee.Login(Tab1SourceEmail, Tab1SourcePass))
							{
								sourceLoginFlag = IntLiterals.Get(5485) != 0;
								return IntLiterals.Get(5489);
							}
							objMailBee.Disconnect();
							retry = (byte)IntLiterals.Get(5493) != 0;
						}
						else
						{
							retry = (byte)IntLiterals.Get(5497) != 0;
						}
					}
					catch (Exception ex)
					{
						string text = string.Format(Literals.Get(2688), ex);
						LogDll.WriteErrorLog(string.Concat(Literals.Get(2729), text, Literals.Get(11644)));
						retry = (byte)IntLiterals.Get(5501) != 0;
					}
					if (retry)
					{
						try
						{
							retry = (byte)IntLiterals.Get(5505) != 0;
							string host = Tab1SourceHost;
							// string.Replace removes every occurrence of the looked-up substring,
							// not just a leading one. If it does not occur, the same host is
							// simply tried again.
							host = host.Replace(Literals.Get(11687), "");
							if (objMailBee.Connect(host, port))
							{
								if (objMailBee.Login(Tab1SourceEmail, Tab1SourcePass))
								{
									sourceLoginFlag = IntLiterals.Get(5509) != 0;
									return IntLiterals.Get(5513);
								}
								objMailBee.Disconnect();
								retry = (byte)IntLiterals.Get(5517) != 0;
							}
							else
							{
								retry = (byte)IntLiterals.Get(5521) != 0;
							}
						}
						catch (Exception ex)
						{
							string text = string.Format(Literals.Get(2688), ex);
							LogDll.WriteErrorLog(string.Concat(Literals.Get(2729), text, Literals.Get(11698)));
							retry = (byte)IntLiterals.Get(5525) != 0;
						}
					}
					if (retry)
					{
						try
						{
							retry = (byte)IntLiterals.Get(5529) != 0;
							string host = Tab1SourceHost;
							// If the IndexOf result equals the looked-up comparison value, the
							// supplied host is kept. Otherwise the host becomes the email text
							// after the found position plus the table offset.
							int atIndex = Tab1SourceEmail.IndexOf(Literals.Get(9066));
							if (atIndex != IntLiterals.Get(5533))
							{
								// For example, with the separator at index 5 and an offset of 1,
								// Substring(6) keeps everything from the seventh character onward.
								host = Tab1SourceEmail.Substring(atIndex + IntLiterals.Get(5537));
							}
							if (objMailBee.Connect(host, port))
							{
								if (objMailBee.Login(Tab1SourceEmail, Tab1SourcePass))
								{
									sourceLoginFlag = IntLiterals.Get(5541) != 0;
									return IntLiterals.Get(5545);
								}
								objMailBee.Disconnect();
								retry = (byte)IntLiterals.Get(5549) != 0;
							}
							else
							{
								retry = (byte)IntLiterals.Get(5553) != 0;
							}
						}
						catch (Exception ex)
						{
							string text = string.Format(Literals.Get(2688), ex);
							LogDll.WriteErrorLog(string.Concat(Literals.Get(2729), text, Literals.Get(11741)));
							retry = (byte)IntLiterals.Get(5557) != 0;
						}
					}
				}
				else if (selectedSource == Literals.Get(11784))
				{
					try
					{
						// The fourth kind has the same shape as the second, with two different
						// fixed fallback hosts.
						objMailBee = new global::MailBee.ImapMail.Imap();
						if (objMailBee.Connect(Tab1SourceHost, port))
						{
							if (objMailBee.Login(Tab1SourceEmail, Tab1SourcePass))
							{
								sourceLoginFlag = IntLiterals.Get(5561) != 0;
								return IntLiterals.Get(5565);
							}
							objMailBee.Disconnect();
							retry = (byte)IntLiterals.Get(5569) != 0;
						}
						else
						{
							retry = (byte)IntLiterals.Get(5573) != 0;
						}
					}
					catch (Exception ex)
					{
						string text = string.Format(Literals.Get(2688), ex);
						LogDll.WriteErrorLog(string.Concat(Literals.Get(2729), text, Literals.Get(11803)));
						retry = (byte)IntLiterals.Get(5577) != 0;
					}
					if (retry)
					{
						try
						{
							retry = (byte)IntLiterals.Get(5581) != 0;
							if (objMailBee.Connect(Literals.Get(11846), port))
							{
								if (objMailBee.Login(Tab1SourceEmail, Tab1SourcePass))
								{
									sourceLoginFlag = IntLiterals.Get(5585) != 0;
									return IntLiterals.Get(5589);
								}
								objMailBee.Disconnect();
								retry = (byte)IntLiterals.Get(5593) != 0;
							}
							else
							{
								retry = (byte)IntLiterals.Get(5597) != 0;
							}
						}
						catch (Exception ex)
						{
							string text = string.Format(Literals.Get(2688), ex);
							LogDll.WriteErrorLog(string.Concat(Literals.Get(2729), text, Literals.Get(11903)));
							retry = (byte)IntLiterals.Get(5601) != 0;
						}
					}
					if (retry)
					{
						try
						{
							retry = (byte)IntLiterals.Get(5605) != 0;
							if (objMailBee.Connect(Literals.Get(11948), port))
							{
								if (objMailBee.Login(Tab1SourceEmail, Tab1SourcePass))
								{
									sourceLoginFlag = IntLiterals.Get(5609) != 0;
									return IntLiterals.Get(5613);
								}
								objMailBee.Disconnect();
								retry = (byte)IntLiterals.Get(5617) != 0;
							}
							else
							{
								retry = (byte)IntLiterals.Get(5621) != 0;
							}
						}
						catch (Exception ex)
						{
							string text = string.Format(Literals.Get(2688), ex);
							LogDll.WriteErrorLog(string.Concat(Literals.Get(2729), text, Literals.Get(12005)));
							retry = (byte)IntLiterals.Get(5625) != 0;
						}
					}
				}
				else if (selectedSource == Literals.Get(12050) || selectedSource == Literals.Get(12069) || selectedSource == Literals.Get(12086) || selectedSource == Literals.Get(12105) || selectedSource == Literals.Get(12128) || selectedSource == Literals.Get(12147) || selectedSource == Literals.Get(12168) || selectedSource == Literals.Get(12195) || selectedSource == Literals.Get(12230) || selectedSource == Literals.Get(12271) || selectedSource == Literals.Get(12296) || selectedSource == Literals.Get(12309) || selectedSource == Literals.Get(12332))
				{
					try
					{
						// These kinds share four attempts, each on a new Imap instance. The order
						// is the supplied host and port, the supplied host with a constant port,
						// the host with the substring stripped, and a host taken from the email
						// address.
						objMailBee = new global::MailBee.ImapMail.Imap();
						if (objMailBee.Connect(Tab1SourceHost, port))
						{
							if (objMailBee.Login(Tab1SourceEmail, Tab1SourcePass))
							{
								sourceLoginFlag = IntLiterals.Get(5629) != 0;
								return IntLiterals.Get(5633);
							}
							objMailBee.Disconnect();
							retry = (byte)IntLiterals.Get(5637) != 0;
						}
						else
						{
							retry = (byte)IntLiterals.Get(5641) != 0;
						}
					}
					catch (Exception ex)
					{
						string text = string.Format(Literals.Get(2688), ex);
						LogDll.WriteErrorLog(string.Concat(Literals.Get(2729), text, Literals.Get(12367)));
						retry = (byte)IntLiterals.Get(5645) != 0;
						// On an exception the client is disconnected and disposed, which is why
						// each later attempt here constructs a new instance before connecting.
						try
						{
							objMailBee.Disconnect();
							objMailBee.Dispose();
						}
						catch
						{
						}
					}
					if (retry)
					{
						try
						{
							objMailBee = new global::MailBee.ImapMail.Imap();
							// This is the only attempt in the method that ignores the parsed port
							// and uses a constant port from the table, so it differs from the
							// first attempt in port alone.
							if (objMailBee.Connect(Tab1SourceHost, IntLiterals.Get(5649)))
							{
								if (objMailBee.Login(Tab1SourceEmail, Tab1SourcePass))
								{
									sourceLoginFlag = IntLiterals.Get(5653) != 0;
									return IntLiterals.Get(5657);
								}
								objMailBee.Disconnect();
								retry = (byte)IntLiterals.Get(5661) != 0;
							}
							else
							{
								retry = (byte)IntLiterals.Get(5665) != 0;
							}
						}
						catch (Exception ex)
						{
							string text = string.Format(Literals.Get(2688), ex);
							LogDll.WriteErrorLog(string.Concat(Literals.Get(2729), text, Literals.Get(12412)));
							retry = (byte)IntLiterals.Get(5669) != 0;
							try
							{
								objMailBee.Disconnect();
								objMailBee.Dispose();
							}
							catch
							{
							}
						}
					}
					if (retry)
					{
						try
						{
							retry = (byte)IntLiterals.Get(5673) != 0;
							// A new instance is needed because the previous attempt's catch may
							// have disposed its client.
							objMailBee = new global::MailBee.ImapMail.Imap();
							string host = Tab1SourceHost;
							host = host.Replace(Literals.Get(11687), "");
							if (objMailBee.Connect(host, port))
							{
								if (objMailBee.Login(Tab1SourceEmail, Tab1SourcePass))
								{
									sourceLoginFlag = IntLiterals.Get(5677) != 0;
									return IntLiterals.Get(5681);
								}
								objMailBee.Disconnect();
								retry = (byte)IntLiterals.Get(5685) != 0;
							}
							else
							{
								retry = (byte)IntLiterals.Get(5689) != 0;
							}
						}
						catch (Exception ex)
						{
							string text = string.Format(Literals.Get(2688), ex);
							LogDll.WriteErrorLog(string.Concat(Literals.Get(2729), text, Literals.Get(12463)));
							retry = (byte)IntLiterals.Get(5693) != 0;
							try
							{
								objMailBee.Disconnect();
								objMailBee.Dispose();
							}
							catch
							{
							}
						}
					}
					if (retry)
					{
						try
						{
							retry = (byte)IntLiterals.Get(5697) != 0;
							// The host is derived from the email exactly as in the third kind, but
							// on a new client.
							objMailBee = new global::MailBee.ImapMail.Imap();
							string host = Tab1SourceHost;
							int atIndex = Tab1SourceEmail.IndexOf(Literals.Get(9066));
							if (atIndex != IntLiterals.Get(5701))
							{
								host = Tab1SourceEmail.Substring(atIndex + IntLiterals.Get(5705));
							}
							if (objMailBee.Connect(host, port))
							{
								if (objMailBee.Login(Tab1SourceEmail, Tab1SourcePass))
								{
									sourceLoginFlag = IntLiterals.Get(5709) != 0;
									return IntLiterals.Get(5713);
								}
								objMailBee.Disconnect();
								retry = (byte)IntLiterals.Get(5717) != 0;
							}
							else
							{
								retry = (byte)IntLiterals.Get(5721) != 0;
							}
						}
						catch (Exception ex)
						{
							string text = string.Format(Literals.Get(2688), ex);
							LogDll.WriteErrorLog(string.Concat(Literals.Get(2729), text, Literals.Get(12508)));
							retry = (byte)IntLiterals.Get(5725) != 0;
							try
							{
								objMailBee.Disconnect();
								objMailBee.Dispose();
							}
							catch
							{
							}
						}
					}
				}
				else
				{
					try
					{
						// This branch covers any unmatched source kind and reuses the client
						// created before the branch test.
						retry = (byte)IntLiterals.Get(5729) != 0;
						if (objMailBee.Connect(Tab1SourceHost, port))
						{
							if (objMailBee.Login(Tab1SourceEmail, Tab1SourcePass))
							{
								sourceLoginFlag = IntLiterals.Get(5733) != 0;
								return IntLiterals.Get(5737);
							}
							objMailBee.Disconnect();
							retry = (byte)IntLiterals.Get(5741) != 0;
						}
						else
						{
							retry = (byte)IntLiterals.Get(5745) != 0;
						}
					}
					catch (Exception ex)
					{
						string text = string.Format(Literals.Get(2688), ex);
						LogDll.WriteErrorLog(string.Concat(Literals.Get(2729), text, Literals.Get(12551)));
						// The user-name fallback runs only from this catch. It happens when the
						// first attempt throws, not when Connect or Login simply returns false.
						string userName = "";
						try
						{
							objMailBee.Disconnect();
							objMailBee.Dispose();
						}
						catch
						{
						}
						// The nested try keeps a failure in the fallback from reaching the outer
						// handler; such a failure is logged here and control continues to the
						// common exit.
						try
						{
							int atIndex = Tab1SourceEmail.IndexOf(Literals.Get(9066));
							if (atIndex != IntLiterals.Get(5749))
							{
								// userName is a slice of the email whose length is the separator's
								// index and whose start comes from the table. For example, with
								// the separator at index 4 and a start of 0, Substring(0, 4) takes
								// the first four characters.
								userName = Tab1SourceEmail.Substring(IntLiterals.Get(5753), atIndex);
								objMailBee = new global::MailBee.ImapMail.Imap();
								objMailBee.Disconnect();
								retry = (byte)IntLiterals.Get(5757) != 0;
								if (objMailBee.Connect(Tab1SourceHost, port))
								{
									// The login uses the shortened user name instead of the full
									// email, against the supplied host and port.
									if (objMailBee.Login(userName, Tab1SourcePass))
									{
										sourceLoginFlag = IntLiterals.Get(5761) != 0;
										return IntLiterals.Get(5765);
									}
									try
									{
										objMailBee.Disconnect();
									}
									catch
									{
									}
									retry = (byte)IntLiterals.Get(5769) != 0;
								}
								else
								{
									retry = (byte)IntLiterals.Get(5773) != 0;
								}
							}
						}
						catch (Exception ex2)
						{
							string text2 = string.Format(Literals.Get(2688), ex2);
							LogDll.WriteErrorLog(string.Concat(Literals.Get(2729), text2, Literals.Get(12592)));
						}
					}
				}
				// The common exit is reached when no attempt returned: every fallback failed or
				// was skipped because retry was not set. objMailBee still holds the last client,
				// which may be disconnected or disposed.
				sourceLoginFlag = IntLiterals.Get(5777) != 0;
				return IntLiterals.Get(5781);
			}
			catch (Exception ex)
			{
				// Unlike the common exit, this handler leaves sourceLoginFlag untouched, so the
				// flag keeps whatever value it had before the call.
				string text = string.Format(Literals.Get(2688), ex);
				LogDll.WriteErrorLog(string.Concat(Literals.Get(2729), text, Literals.Get(12637)));
				return IntLiterals.Get(5785);
			}
		}
	}
}
