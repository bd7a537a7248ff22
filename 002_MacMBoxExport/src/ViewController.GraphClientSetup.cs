/*
 * Builds the Microsoft Graph clients for the source and target sides through Aspose.Email's
 * GraphClient. Both methods take the tenant, client id and client secret from ConstantsDll and
 * store the token provider and client back into ConstantsDll static fields for use elsewhere. Each
 * resets iAsyncThreadRet to 0 and returns 0 on success, or 1 after logging an error. Neither
 * contains an await, so each runs to completion synchronously when called.
 */
using System;
using System.Security.Cryptography;
using IO = System.IO;
using System.Net.Mail;
using System.Threading.Tasks;
using AppKit;
using Foundation;
using CoreGraphics;
using RemoteCertificateValidationCallback = System.Net.Security.RemoteCertificateValidationCallback;
using Microsoft.Graph;
using Microsoft.Identity.Client;

using System.Security.Cryptography.X509Certificates;

using System.Net.Security;

using MailBee.ImapMail;
using MailBee.Mime;
using MailBee;

using Aspose.Email;
using Aspose.Email.Clients.Imap;
using Aspose.Email.Clients.Exchange.WebService;
using Aspose.Email.Clients.Graph;
using Aspose.Words;
using Aspose.Email.Clients.Exchange;


namespace MacMBoxExport
{
	public partial class ViewController : NSViewController
	{
		#region timerEvents
		public delegate void RefreshNode ();
                public delegate void UpdateTab4Status ();
		#endregion

		#region CreateGraphSourceClient
		/// <summary>
		/// Fills ConstantsDll.EML, tokenProvider and client for the source side; it returns 1 only
		/// when building the token provider or the client throws.
		/// </summary>
		async Task<int> CreateGraphSourceClient()
		{
			try
			{
				try
				{
					ConstantsDll.EML = Tab1SourceEmail;
				}
				catch
				{
				}

				AccessParameters ap = new AccessParameters
				{
					TenantId = ConstantsDll.DT,
					ClientId = ConstantsDll.DC,
					ClientSecret = ConstantsDll.TC,
					UserId = "",
				};
				
                                                          
                                ConstantsDll.iAsyncThreadRet = 0;
				ConstantsDll.tokenProvider = new GraphTokenProvider(ap);
				ConstantsDll.client = GraphClient.GetClient(ConstantsDll.tokenProvider, ap.TenantId);
				try
				{
					ConstantsDll.client.Resource = ResourceType.Users;
					ConstantsDll.client.ResourceId = "";
					// Trial call that lists folders for the Users resource; its exceptions are
					// swallowed, so a failure here still returns 0.
					ConstantsDll.client.ListFolders();
				}
				catch
				{
					
				}
			}
			catch (Exception ex)
			{
				// The exception text is formatted through the ConstantsDll.TWELVE pattern before
				// it is logged.
				var message = string.Format(ConstantsDll.TWELVE, ex);
				LogDll.WriteErrorLog(" " + message + " in VC.T1EL1.01");
				return 1;
			}
		
			return 0;
		}
		#endregion
		#region CreateGraphTargetClient
		/// <summary>
		/// Target-side counterpart of CreateGraphSourceClient. It fills EMLTAR, tokenProviderTar and clientTar
		/// instead and uses the same 0/1 return codes.
		/// </summary>
		async Task<int> CreateGraphTargetClient()
		{
			try
			{
				try
				{
					ConstantsDll.EMLTAR = EWSEmail;
				}
				catch
				{
				}

				AccessParameters ap = new AccessParameters
				{
					TenantId = ConstantsDll.DT,
					ClientId = ConstantsDll.DC,
					ClientSecret = ConstantsDll.TC,
					UserId = "",
				};


				ConstantsDll.iAsyncThreadRet = 0;
				ConstantsDll.tokenProviderTar = new GraphTokenProviderTar(ap);
				ConstantsDll.clientTar = GraphClient.GetClient(ConstantsDll.tokenProviderTar, ap.TenantId);
				try
				{
					ConstantsDll.clientTar.Resource = ResourceType.Users;
					ConstantsDll.clientTar.ResourceId = "";
					ConstantsDll.clientTar.ListFolders();
				}
				catch
				{

				}
			}
			catch (Exception ex)
			{
				var message = string.Format(ConstantsDll.TWELVE, ex);
				LogDll.WriteErrorLog(" " + message + " in VC.T1EL1.01");
				return 1;
			}

			return 0;
		}
		#endregion
		/// <summary>
		/// Delegate shapes that take a directory, two root strings, a ref long the callee may
		/// update, and a Node; the MailBee variant adds a delimiter.
		/// </summary>
		public delegate void getDir (string dir, string root, string superRoot, ref long Pid, Node nn);
		public delegate void getSubDir(string dir, string root, string superRoot, ref long Pid, Node nn);
		public delegate void getSubDirMailBee (string dir, string root, string superRoot, ref long Pid, Node nn, string delimiter);

	}
}
