/*
 * Loads server configurations from the file path given at construction, exposes them with their
 * default, and checks a user's credentials against the chosen server. VerifyCredential builds
 * access properties from the credential and the proxy helper's current selection, calls the
 * authentication client on the calling thread, and reports the result through the
 * VerifyCredentialCompleted event rather than a return value. Exception types not caught in
 * VerifyCredential reach the caller, and no event is raised for them.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Security.Authentication;
using System.Net;
using Nokia.CareSuite.Applications.ApplicationLauncher.Application;
using Nokia.FiRe.Authentication;
using Nokia.FiRe.Repository;
using Nokia.FiRe.Repository.Exceptions;
using Nokia.CareSuite.Applications.ApplicationLauncher.Properties;
using Nokia.Api.Credentials;

namespace Nokia.CareSuite.Applications.ApplicationLauncher.SignIn
{
	/// <summary>
	///     		Represents the signin view-model.
	/// 		
	/// </summary>
	internal sealed class SignInModel : ISignInModel
	{
		private readonly ServerConfigurations serverConfigurations;
		private readonly IProxyHelper proxyHelper;
		private readonly string configurationFilePath;

		/// <summary>
		///     		Initializes a new object.
		/// 		
		/// </summary>
		/// <param name="proxyHelper"> The proxy helper object.</param>
		/// <param name="configurationFilePath"> The configuration File Path</param>
		/// <exception cref="ArgumentNullException">proxyHelper is null</exception>
		public SignInModel(IProxyHelper proxyHelper, string configurationFilePath)
		{
			// Only proxyHelper is checked here; configurationFilePath is stored as given and is
			// first used when LoadServerConfigurations runs.
			if (proxyHelper == null)
			{
				throw new ArgumentNullException("proxyHelper");
			}

			this.proxyHelper = proxyHelper;
			this.configurationFilePath = configurationFilePath;
			this.serverConfigurations = new ServerConfigurations(new Nokia.FiRe.Repository.ServerConfigurations(), new SystemHelper());
		}

		/// <summary>
		///    		Verify credential completed event.
		/// 	
		/// </summary>
		public event EventHandler<VerifyCredentialCompletedEventArgs> VerifyCredentialCompleted;

		/// <summary>
		///   		Gets server configuration items.
		/// 	
		/// </summary>
		public ReadOnlyCollection<ServerConfiguration> GetServerConfigurations()
		{
			return this.serverConfigurations.GetServerConfigurations();
		}

		/// <summary>
		///   		Gets default server configuration.
		/// 	
		/// </summary>
		public ServerConfiguration GetDefaultServerConfiguration()
		{
			return this.serverConfigurations.DefaultServerConfiguration;
		}

		/// <summary>
		///    		Loads server configurations.
		/// 	
		/// </summary>
		public void LoadServerConfigurations()
		{
			this.serverConfigurations.LoadFromFile(this.configurationFilePath);
		}

		/// <summary>
		/// 		Verify credential 
		/// </summary>
		/// <param name="userCredential">The user credential.</param>
		public void VerifyCredential(UserCredential userCredential)
		{
			// The proxy is looked up from the helper's selected proxy on every call, so a change
			// of selection takes effect on the next verification.
			var serverAccessProperties = new ServerAccessProperties
			{
				Password = userCredential.Password,
				Proxy = this.proxyHelper.GetWebProxy(this.proxyHelper.SelectedProxy.Proxy),
				ServerConfiguration = userCredential.ServerConfiguration,
				UserName = userCredential.UserName
			};

			try
			{
				// GetAuthenticationData is called synchronously, so this method blocks until it
				// returns or throws, and the event handlers run on the same thread.
				var client = new AuthenticationClient(serverAccessProperties, 10000);
				AuthenticationData authenticationData = client.GetAuthenticationData();

				// Success carries an empty message and the authentication data; every failure
				// branch below passes null data instead.
				this.OnVerifyCredentialCompleted(new VerifyCredentialCompletedEventArgs(true, string.Empty, userCredential, authenticationData));
			}
			catch (WebException)
			{
				// Network errors and InvalidOperationException both map to the same network error
				// message.
				this.OnVerifyCredentialCompleted(new VerifyCredentialCompletedEventArgs(false, Resources.SignIn_ErrorMessage_ErrorOccuredWhileAccessingNetwork, userCredential, null));
			}
			catch (MaintenanceBreakException exception)
			{
				string maintenanceBreakTimeSpan = string.Empty;
				// The time span is filled in only while the maintenance end is still in the
				// future; for example, an end of 14:00 UTC checked at 13:00 UTC adds start and
				// end, while a past end leaves the span empty in the outer message.
				if (exception.MaintenanceEndUtc > DateTime.UtcNow)
				{
					maintenanceBreakTimeSpan = string.Format(
						CultureInfo.InvariantCulture,
						Resources.SignIn_ErrorMessage_MaintenanceBreakTimeSpan,
						exception.MaintenanceStartUtc,
						exception.MaintenanceEndUtc);
				}

				string message = string.Format(
					CultureInfo.InvariantCulture,
					Resources.SignIn_ErrorMessage_MaintenanceBreak,
					maintenanceBreakTimeSpan);

				this.OnVerifyCredentialCompleted(new VerifyCredentialCompletedEventArgs(false, message, userCredential, null));
			}
			catch (AuthenticationException)
			{
				// AuthenticationException and UnauthorizedAccessException both map to the
				// incorrect-credential message.
				this.OnVerifyCredentialCompleted(new VerifyCredentialCompletedEventArgs(false, Resources.SignIn_ErrorMessage_IncorrectCredential, userCredential, null));
			}
			catch (UnauthorizedAccessException)
			{
				this.OnVerifyCredentialCompleted(new VerifyCredentialCompletedEventArgs(false, Resources.SignIn_ErrorMessage_IncorrectCredential, userCredential, null));
			}
			catch (InvalidOperationException)
			{
				this.OnVerifyCredentialCompleted(new VerifyCredentialCompletedEventArgs(false, Resources.SignIn_ErrorMessage_ErrorOccuredWhileAccessingNetwork, userCredential, null));
			}
		}

		/// <summary>
		///     		Raises the VerifyCredentialCompleted event.
		/// 		
		/// </summary>
		/// <param name="args"> An object containing the event data.</param>
		private void OnVerifyCredentialCompleted(VerifyCredentialCompletedEventArgs args)
		{
			// Copying the delegate to a local before the null check keeps a subscriber detaching
			// between the check and the call from causing a null invocation.
			EventHandler<VerifyCredentialCompletedEventArgs> handler = this.VerifyCredentialCompleted;

			if (handler != null)
			{
				handler(this, args);
			}
		}
	}
}
