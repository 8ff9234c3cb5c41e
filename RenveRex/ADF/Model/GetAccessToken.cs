/*
 * Gets OAuth access tokens through MSAL for the Business Central API, plus one method for the
 * Azure management endpoint, by interactive sign-in, client secret, silent reuse of a cached
 * account, or a fixed username and password. Each method builds a fresh public or confidential
 * client application for the given client ID and tenant, hooks its user token cache to
 * TokenCacheHelper serialization, and then requests a token. Most methods return a GetTokenResult
 * holding either the token or an error flag with message; Init(DatabaseADF, nint) returns a bare
 * string instead. Some methods record the latest token, client ID and tenant ID in the shared
 * static fields, GetTokenWithSecret writes the token onto the DatabaseADF, and the RefreshToken
 * methods only return it. Exceptions are caught and turned into error results that join the inner
 * and outer exception messages.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using System.Security.Policy;
using System.Windows.Forms;
using Microsoft.Azure.Management.Fluent;
using Microsoft.Identity.Client;
using RenveRex.Model.General.Database;
using RenveRex.AccessToken;
using System.IO;


namespace RenveRex.ADF.Model
{
    /// <summary>
    /// Stateless apart from the static fields below, so every method can be called without an
    /// instance and all callers in the process share those fields.
    /// </summary>
    public class GetAccessToken
    {
        /// <summary>
        /// Written only after a successful sign-in by Init (both overloads), InitRoboticTests and
        /// InitRoboticTestsAzure, so a failed call leaves the previous token in place; the last
        /// successful caller wins.
        /// </summary>
        public static string tempAccessToken = null;
        /// <summary>
        /// Kept next to tempAccessToken so code that reads the token can tell which app
        /// registration and tenant produced it; empty until the first successful sign-in.
        /// </summary>
        public static string tempBCClientID = string.Empty;
        public static string tempBCTenantID = string.Empty;
        /// <summary>
        /// Filled only by AfterAccessNotification with the serialized cache bytes; null until that
        /// runs.
        /// </summary>
        public static byte[] tempTokenCache = null;

        /// <summary>
        /// Interactive sign-in for the given app registration and tenant, with no parent window. On
        /// success the token is also stored in the static fields; on failure a result with the
        /// error flag set and the joined messages is returned.
        /// </summary>
        public static async Task<GetTokenResult> Init(string AppRegistrationClientId, string BCTenantId)
        {
            // ".default" asks for every permission already granted to the app registration on the
            // Business Central API, instead of naming individual scopes.
            string[] scopes = new string[] { "https://api.businesscentral.dynamics.com/.default" };

            try
            {
                // The third argument to WithAuthority turns on authority validation; the redirect
                // URI is the standard native-client address used by desktop apps.
                IPublicClientApplication clientApp = PublicClientApplicationBuilder
                                            .Create(AppRegistrationClientId)
                                            .WithAuthority(AzureCloudInstance.AzurePublic, BCTenantId, true)
                                            .WithRedirectUri("https://login.microsoftonline.com/common/oauth2/nativeclient")
                                            .Build();

                // The cache is hooked up before any token call so that whatever TokenCacheHelper
                // loads or saves is in place when MSAL first touches it.
                TokenCacheHelper.EnableSerialization(clientApp.UserTokenCache);

                // Prompt.SelectAccount shows the account picker even if an account is already
                // cached, so this path always involves the user.
                var authResult = await clientApp.AcquireTokenInteractive(scopes)
                    .WithPrompt(Prompt.SelectAccount)
                    .ExecuteAsync();

                //Returns
                tempAccessToken = authResult.AccessToken;   //Latest known access token
                tempBCClientID = AppRegistrationClientId;   //Latest used BC App Registration clientID - support multiple dev envs
                tempBCTenantID = BCTenantId; //Latest used tenant ID

                return new GetTokenResult(authResult.AccessToken, false, null);
            }
            catch (Exception ex)
            {
                var errorString = string.Empty;
                // The inner message comes first and the outer is appended with no separator: inner
                // "A" and outer "B" give "AB"; with no inner exception the result is just "B".
                if (ex.InnerException != null && !String.IsNullOrEmpty(ex.InnerException.Message))
                    errorString = ex.InnerException.Message;
                if (!String.IsNullOrEmpty(ex.Message))
                    errorString += ex.Message;

                return new GetTokenResult(null, true, errorString);
            }
        }

        /// <summary>
        /// Convenience overload that takes the client ID, tenant and secret from ds and passes ds
        /// along so the token gets written back onto it.
        /// </summary>
        public static async Task<GetTokenResult> GetTokenWithSecret(DatabaseADF ds)
        {
            return await GetTokenWithSecret(ds.AppRegistrationClientId, ds.BCTenantId, ds.AppRegistrationClientSecret, ds);
        }

        /// <summary>
        /// Client-credentials flow: the token is issued to the app registration itself using its
        /// secret, with no user and no prompt. The token goes onto ds.BCAccessToken, not into the
        /// static fields.
        /// </summary>
        public static async Task<GetTokenResult> GetTokenWithSecret(string AppRegistrationClientId, string BCTenantId, string AppRegistrationSecretKey, DatabaseADF ds)
        {
            // Client credentials only accept the ".default" form of scope, which is what is passed
            // here.
            string[] scopes = new string[] { "https://api.businesscentral.dynamics.com/.default" };

            try
            {
                IConfidentialClientApplication clientApp = ConfidentialClientApplicationBuilder
                                            .Create(AppRegistrationClientId)
                                            .WithClientSecret(AppRegistrationSecretKey)
                                            .WithAuthority(AzureCloudInstance.AzurePublic, BCTenantId, true)
                                            .WithRedirectUri("https://login.microsoftonline.com/common/oauth2/nativeclient")
                                            .Build();

                TokenCacheHelper.EnableSerialization(clientApp.UserTokenCache);

                // .Result blocks until MSAL answers; if it throws, the exception surfaces wrapped
                // in an AggregateException, so in the catch below the MSAL error appears as
                // InnerException and its text comes before the aggregate's message.
                var authResult = clientApp.AcquireTokenForClient(scopes).ExecuteAsync().Result;

                // Stored on the passed object so later requests made with ds can use the token
                // without calling here again.
                ds.BCAccessToken = authResult.AccessToken;

                return new GetTokenResult(authResult.AccessToken, false, null);
            }
            catch (Exception ex)
            {
                var errorString = string.Empty;
                if (ex.InnerException != null && !String.IsNullOrEmpty(ex.InnerException.Message))
                    errorString = ex.InnerException.Message;
                if (!String.IsNullOrEmpty(ex.Message))
                    errorString += ex.Message;

                return new GetTokenResult(null, true, errorString);
            }
        }

        /// <summary>
        /// Serializes the whole cache in MSAL v3 format and keeps the bytes in tempTokenCache,
        /// replacing any earlier copy.
        /// </summary>
        private static void AfterAccessNotification(TokenCacheNotificationArgs args)
        {
            tempTokenCache = args.TokenCache.SerializeMsalV3();
        }

        /// <summary>
        /// Non-interactive sign-in: if the cache already holds an account, a silent request is made
        /// for the first one; otherwise a fixed account and password are used. A failed silent
        /// request returns an error and does not fall back to the password path.
        /// </summary>
        public static async Task<GetTokenResult> InitRoboticTests(string AppRegistrationClientId, string BCTenantId)
        {
            string[] scopes = new string[] { "https://api.businesscentral.dynamics.com/.default" };
            // No redirect URI is set, since neither the silent nor the username/password flow
            // opens a browser.
            IPublicClientApplication clientApp = PublicClientApplicationBuilder
                                         .Create(AppRegistrationClientId)
                                         .WithAuthority(AzureCloudInstance.AzurePublic, BCTenantId, true)
                                         .Build();
            TokenCacheHelper.EnableSerialization(clientApp.UserTokenCache);
            // Accounts come from whatever TokenCacheHelper restored into the user cache; an empty
            // list sends control to the password branch.
            var accounts = await clientApp.GetAccountsAsync();

            if (accounts.Any())
            {
                try
                {
                    // With several cached accounts only the first is tried.
                    AuthenticationResult authResult = await clientApp.AcquireTokenSilent(scopes, accounts.FirstOrDefault())
                        .ExecuteAsync();

                    tempAccessToken = authResult.AccessToken;
                    tempBCClientID = AppRegistrationClientId;
                    tempBCTenantID = BCTenantId;

                    return new GetTokenResult(authResult.AccessToken, false, null);
                }
                catch (Exception ex)
                {
                    var errorString = string.Empty;
                    if (ex.InnerException != null && !String.IsNullOrEmpty(ex.InnerException.Message))
                        errorString = ex.InnerException.Message;
                    if (!String.IsNullOrEmpty(ex.Message))
                        errorString += ex.Message;

                    return new GetTokenResult(null, true, errorString);
                }
            }
            else
            {
                try
                {
                    // The username/password call used here takes the password as a SecureString,
                    // so it is built one character at a time.
                    System.Security.SecureString securePassword = new System.Security.SecureString();
                    foreach (char c in "<ROBOTIC_TESTS_PASSWORD>")
                        securePassword.AppendChar(c);

                    AuthenticationResult authResult = await clientApp.AcquireTokenByUsernamePassword(
                                                                                                     scopes,
                                                                                                     "robotic.tests@tenant.example",
                                                                                                     securePassword)
                        .ExecuteAsync();

                    tempAccessToken = authResult.AccessToken;
                    tempBCClientID = AppRegistrationClientId;
                    tempBCTenantID = BCTenantId;

                    return new GetTokenResult(authResult.AccessToken, false, null);
                }
                catch (Exception ex)
                {
                    var errorString = string.Empty;
                    if (ex.InnerException != null && !String.IsNullOrEmpty(ex.InnerException.Message))
                        errorString = ex.InnerException.Message;
                    if (!String.IsNullOrEmpty(ex.Message))
                        errorString += ex.Message;

                    return new GetTokenResult(null, true, errorString);
                }
            }
        }

        /// <summary>
        /// Same flow as InitRoboticTests but for the Azure management endpoint, not Business
        /// Central. It still writes tempAccessToken and the client and tenant fields, so after it
        /// succeeds the shared token is no longer a Business Central token.
        /// </summary>
        public static async Task<GetTokenResult> InitRoboticTestsAzure(string AppRegistrationClientId, string BCTenantId)
        {
            // This scope names the Azure management resource, so the token cannot be used against
            // the Business Central API.
            string[] scopes = new string[] { "https://management.core.windows.net/" };
            IPublicClientApplication clientApp = PublicClientApplicationBuilder
                                         .Create(AppRegistrationClientId)
                                         .WithAuthority(AzureCloudInstance.AzurePublic, BCTenantId, true)
                                         .Build();
            TokenCacheHelper.EnableSerialization(clientApp.UserTokenCache);
            // The cache is shared through TokenCacheHelper, so an account cached by a Business
            // Central sign-in can be picked here and used for a silent request for this scope.
            var accounts = await clientApp.GetAccountsAsync();

            if (accounts.Any())
            {
                try
                {
                    AuthenticationResult authResult = await clientApp.AcquireTokenSilent(scopes, accounts.FirstOrDefault())
                        .ExecuteAsync();

                    tempAccessToken = authResult.AccessToken;
                    tempBCClientID = AppRegistrationClientId;
                    tempBCTenantID = BCTenantId;

                    return new GetTokenResult(authResult.AccessToken, false, null);
                }
                catch (Exception ex)
                {
                    var errorString = string.Empty;
                    if (ex.InnerException != null && !String.IsNullOrEmpty(ex.InnerException.Message))
                        errorString = ex.InnerException.Message;
                    if (!String.IsNullOrEmpty(ex.Message))
                        errorString += ex.Message;

                    return new GetTokenResult(null, true, errorString);
                }
            }
            else
            {
                try
                {
                    System.Security.SecureString securePassword = new System.Security.SecureString();
                    foreach (char c in "<AZURE_TESTS_PASSWORD>")
                        securePassword.AppendChar(c);

                    AuthenticationResult authResult = await clientApp.AcquireTokenByUsernamePassword(
                                                                                                     scopes,
                                                                                                     "azure.tests@tenant.example",
                                                                                                     securePassword)
                        .ExecuteAsync();

                    tempAccessToken = authResult.AccessToken;
                    tempBCClientID = AppRegistrationClientId;
                    tempBCTenantID = BCTenantId;

                    return new GetTokenResult(authResult.AccessToken, false, null);
                }
                catch (Exception ex)
                {
                    var errorString = string.Empty;
                    if (ex.InnerException != null && !String.IsNullOrEmpty(ex.InnerException.Message))
                        errorString = ex.InnerException.Message;
                    if (!String.IsNullOrEmpty(ex.Message))
                        errorString += ex.Message;

                    return new GetTokenResult(null, true, errorString);
                }

            }
        }

        /// <summary>
        /// Interactive sign-in using the settings in ds, with the login dialog parented to the
        /// given window handle. The same string carries either the access token or the joined error
        /// text, and callers must tell them apart by content.
        /// </summary>
        public static async Task<string> Init(DatabaseADF ds, nint window)
        {
            string[] scopes = new string[] { "https://api.businesscentral.dynamics.com/.default" };

            try
            {
                IPublicClientApplication clientApp = PublicClientApplicationBuilder
                                            .Create(ds.AppRegistrationClientId)
                                            .WithAuthority(AzureCloudInstance.AzurePublic, ds.BCTenantId, true)
                                            .WithRedirectUri("https://login.microsoftonline.com/common/oauth2/nativeclient")
                                            .Build();

                TokenCacheHelper.EnableSerialization(clientApp.UserTokenCache);

                var authResult = await clientApp.AcquireTokenInteractive(scopes)
                    .WithPrompt(Prompt.SelectAccount)
                    .WithParentActivityOrWindow(window)
                    .ExecuteAsync();

                // Unlike GetTokenWithSecret, the token is not written onto ds, only into the
                // static fields.
                tempAccessToken = authResult.AccessToken;
                tempBCClientID = ds.AppRegistrationClientId;
                tempBCTenantID = ds.BCTenantId;

                return authResult.AccessToken;
            }
            catch (Exception ex)
            {
                var errorString = string.Empty;
                if (ex.InnerException != null && !String.IsNullOrEmpty(ex.InnerException.Message))
                    errorString = ex.InnerException.Message;
                if (!String.IsNullOrEmpty(ex.Message))
                    errorString += ex.Message;

                return errorString;
            }
        }

        /// <summary>
        /// Tries a silent token for the first cached account, and on any failure falls back to
        /// interactive sign-in parented to the window. The cache is bound to ds through the
        /// two-argument EnableSerialization, and the static fields are not touched.
        /// </summary>
        public static async Task<GetTokenResult> RefreshToken(DatabaseADF ds, nint window)
        {
            //Assing inital value as null
            AuthenticationResult authResult = null;
            string[] scopes = new string[] { "https://api.businesscentral.dynamics.com/.default" };

            try
            {
                //Check if there is a token in CACHE
                IPublicClientApplication clientApp = PublicClientApplicationBuilder
                                            .Create(ds.AppRegistrationClientId)
                                            .WithAuthority(AzureCloudInstance.AzurePublic, ds.BCTenantId, true)
                                            .WithRedirectUri("https://login.microsoftonline.com/common/oauth2/nativeclient")
                                            .Build();

                TokenCacheHelper.EnableSerialization(clientApp.UserTokenCache, ds);

                // With an empty cache FirstOrDefault returns null; MSAL then rejects the silent
                // call, which sends control to the interactive fallback instead of failing
                // outright.
                var accounts = clientApp.GetAccountsAsync().Result;
                var firstAccount = accounts.FirstOrDefault();

                try
                {
                    // Any exception from the silent call, whatever its cause, leads to the
                    // interactive attempt below.
                    authResult = clientApp.AcquireTokenSilent(scopes, firstAccount).ExecuteAsync().Result;
                    return new GetTokenResult(authResult.AccessToken, false, null);
                }
                catch
                {
                    try
                    {
                        authResult = await clientApp.AcquireTokenInteractive(scopes)
                        .WithPrompt(Prompt.SelectAccount)
                        .WithParentActivityOrWindow(window)
                        .ExecuteAsync();
                        return new GetTokenResult(authResult.AccessToken, false, null);
                    }
                    catch (Exception ex2)
                    {
                        // Only the message is carried over, so in the outer catch InnerException
                        // is null and the error string is just the interactive failure's message.
                        throw new Exception(ex2.Message);
                    }
                }
            }
            catch (Exception ex)
            {
                var errorString = string.Empty;
                if (ex.InnerException != null && !String.IsNullOrEmpty(ex.InnerException.Message))
                    errorString = ex.InnerException.Message;
                if (!String.IsNullOrEmpty(ex.Message))
                    errorString += ex.Message;

                return new GetTokenResult(null, true, errorString);
            }
        }

        /// <summary>
        /// Same as the window overload, except the interactive fallback opens with no parent
        /// window.
        /// </summary>
        public static async Task<GetTokenResult> RefreshToken(DatabaseADF ds)
        {
            AuthenticationResult authResult = null;
            string[] scopes = new string[] { "https://api.businesscentral.dynamics.com/.default" };

            try
            {
                //Check if there is a token in CACHE
                IPublicClientApplication clientApp = PublicClientApplicationBuilder
                                            .Create(ds.AppRegistrationClientId)
                                            .WithAuthority(AzureCloudInstance.AzurePublic, ds.BCTenantId, true)
                                            .WithRedirectUri("https://login.microsoftonline.com/common/oauth2/nativeclient")
                                            .Build();

                // The ds overload binds the serialized cache to this DatabaseADF, so a later call
                // with the same ds can find the account signed in here.
                TokenCacheHelper.EnableSerialization(clientApp.UserTokenCache, ds);

                var accounts = clientApp.GetAccountsAsync().Result;
                var firstAccount = accounts.FirstOrDefault();

                try
                {
                    authResult = clientApp.AcquireTokenSilent(scopes, firstAccount).ExecuteAsync().Result;
                    return new GetTokenResult(authResult.AccessToken, false, null);
                }
                catch
                {
                    try
                    {
                        // Reached only after the silent request fails; the picker is shown because
                        // of Prompt.SelectAccount.
                        authResult = await clientApp.AcquireTokenInteractive(scopes)
                        .WithPrompt(Prompt.SelectAccount)
                        .ExecuteAsync();
                        return new GetTokenResult(authResult.AccessToken, false, null);
                    }
                    catch (Exception ex2)
                    {
                        throw new Exception(ex2.Message);
                    }
                }
            }
            catch (Exception ex)
            {
                var errorString = string.Empty;
                if (ex.InnerException != null && !String.IsNullOrEmpty(ex.InnerException.Message))
                    errorString = ex.InnerException.Message;
                if (!String.IsNullOrEmpty(ex.Message))
                    errorString += ex.Message;

                return new GetTokenResult(null, true, errorString);
            }
        }

        /// <summary>
        /// Combines the ds-bound cache of RefreshToken with the silent-or-password flow of
        /// InitRoboticTests, so no user prompt ever appears. It neither stores the token on ds nor
        /// updates the static fields; the token exists only in the returned result.
        /// </summary>
        public static async Task<GetTokenResult> RefreshTokenRoboticTests(DatabaseADF ds)
        {
            string[] scopes = new string[] { "https://api.businesscentral.dynamics.com/.default" };

            IPublicClientApplication clientApp = PublicClientApplicationBuilder
                                         .Create(ds.AppRegistrationClientId)
                                         .WithAuthority(AzureCloudInstance.AzurePublic, ds.BCTenantId, true)
                                         .Build();
            TokenCacheHelper.EnableSerialization(clientApp.UserTokenCache, ds);
            // An account cached by an earlier successful call with the same ds lets the silent
            // branch run without the password.
            var accounts = await clientApp.GetAccountsAsync();

            if (accounts.Any())
            {
                try
                {

                    // A failed silent request returns an error here and does not retry with the
                    // password.
                    AuthenticationResult authResult = await clientApp.AcquireTokenSilent(scopes, accounts.FirstOrDefault())
                        .ExecuteAsync();


                    return new GetTokenResult(authResult.AccessToken, false, null);
                }
                catch (Exception ex)
                {
                    var errorString = string.Empty;
                    if (ex.InnerException != null && !String.IsNullOrEmpty(ex.InnerException.Message))
                        errorString = ex.InnerException.Message;
                    if (!String.IsNullOrEmpty(ex.Message))
                        errorString += ex.Message;

                    return new GetTokenResult(null, true, errorString);
                }
            }
            else
            {
                try
                {
                    // Same SecureString construction as in InitRoboticTests, but with this
                    // method's own password value.
                    System.Security.SecureString securePassword = new System.Security.SecureString();
                    foreach (char c in "<ROBOTIC_TESTS_REFRESH_PASSWORD>")
                        securePassword.AppendChar(c);


                    AuthenticationResult authResult = await clientApp.AcquireTokenByUsernamePassword(
                                                                                                     scopes,
                                                                                                     "robotic.tests@tenant.example",
                                                                                                     securePassword)
                        .ExecuteAsync();

                    // Success is reported without recording client or tenant IDs, so callers must
                    // track them through ds.
                    return new GetTokenResult(authResult.AccessToken, false, null);
                }
                catch (Exception ex)
                {
                    var errorString = string.Empty;
                    if (ex.InnerException != null && !String.IsNullOrEmpty(ex.InnerException.Message))
                        errorString = ex.InnerException.Message;
                    if (!String.IsNullOrEmpty(ex.Message))
                        errorString += ex.Message;

                    return new GetTokenResult(null, true, errorString);
                }
            }
        }
    }
}
