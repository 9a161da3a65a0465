namespace GooglePlayGames
{
    using System;
    using GooglePlayGames.BasicApi;

    /// <summary>
    /// Represents a client for fetching authentication tokens from the Google
    /// Play Games service.
    /// </summary>
    internal interface TokenClient
    {
        /// <summary>
        /// Returns the email of the authenticated user.
        /// </summary>
        /// <returns>The email of the authenticated user.</returns>
        string GetEmail();

        /// <summary>
        /// Asynchronously retrieves the email of the authenticated user.
        /// If successful, the status will be
        /// <see cref="CommonStatusCodes.Success" /> and the email will be
        /// non-<code>null</code>.
        /// Otherwise, the status will be <see cref="CommonStatusCodes.AuthApiInvalidCredentials" /> if we need
        /// extra scopes, <see cref="CommonStatusCodes.InternalError" />
        /// if a generic error occurred, <see cref="CommonStatusCodes.SignInRequired" />
        /// if the user is not logged in and the email will be a <code>null</code>.
        /// </summary>
        void GetEmail(Action<CommonStatusCodes, string> callback);

        /// <summary>
        /// Returns the access token for the authenticated user.
        /// </summary>
        string GetAccessToken();

        /// <summary>
        /// Retrieves the ID token for the authenticated user asynchronously.  If
        /// the ID token is successfully retrieved, then this callback will be invoked
        /// with a string which represents the ID token.
        /// </summary>
        /// <param name="serverClientId">The server's OAuth 2.0 Client ID.</param>
        /// <param name="idTokenCallback">The Action to invoke when the ID token is
        /// available.
        /// </param>
        void GetIdToken(string serverClientId, Action<string> idTokenCallback);


        /// <summary>
        /// Sets the explanation to be displayed to the user. The explanation will be displayed
        /// if it is needed to request a scope (when using the scope API)
        /// </summary>
        void SetRationale(String rationale);
    }
}
