using System;
using Nokia.FiRe.Authentication;

namespace Nokia.CareSuite.Applications.ApplicationLauncher.SignIn
{
    /// <summary>
    /// Provides data for the event raised when a credential verification has completed.
    /// </summary>
    internal sealed class VerifyCredentialCompletedEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the VerifyCredentialCompletedEventArgs class.
        /// </summary>
        /// <param name="verificationSucceded">Whether the credential was accepted.</param>
        /// <param name="errorMessage">The message to show when it was not.</param>
        /// <param name="credential">The credential that was verified.</param>
        /// <param name="authenticationData">What the sign-in service answered; null on failure. Not kept: no caller reads it.</param>
        public VerifyCredentialCompletedEventArgs(bool verificationSucceded, string errorMessage, Nokia.Api.Credentials.UserCredential credential, AuthenticationData authenticationData)
        {
            this.VerificationSucceded = verificationSucceded;
            this.ErrorMessage = errorMessage;
            this.Credential = credential;
        }

        /// <summary>
        /// Gets a value indicating whether the credential was accepted.
        /// </summary>
        public bool VerificationSucceded { get; private set; }

        /// <summary>
        /// Gets the message to show when the credential was not accepted.
        /// </summary>
        public string ErrorMessage { get; private set; }

        /// <summary>
        /// Gets the credential that was verified.
        /// </summary>
        public Nokia.Api.Credentials.UserCredential Credential { get; private set; }
    }
}
