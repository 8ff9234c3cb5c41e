/*
 * Gets access tokens from Microsoft sign-in in three ways: an interactive MSAL sign-in for Graph's
 * default scope, a silent attempt for the first cached account that falls back to interactive
 * sign-in, and an ADAL client-secret request for a server resource. The MSAL paths attach the
 * caller's BI4AccessToken to the client's user token cache through TokenCacheHelper, so its bytes
 * are loaded before each cache access and written back after a change. Exceptions are turned into
 * a GetTokenResult with IsError set. Only the four-argument constructor sets the secret and server
 * name that GetTokenWithSecretKey needs.
 */
using System;
using Microsoft.Identity.Client;
using Microsoft.IdentityModel.Clients.ActiveDirectory;
using System.Linq;
using System.Threading.Tasks;

namespace RenveRex.AccessToken
{
  public class GetAccessToken
  {
    #region Private variables

    private string _appRegistrationClientID;
    private string _tenantID;
    private string _secretKey;
    private string _ssasUrl;

    #endregion

    #region Constructors

    public GetAccessToken(string ClientID, string TenantID)
    {
      _appRegistrationClientID = ClientID;
      _tenantID = TenantID;
    }

    public GetAccessToken(string ClientID, string TenantID, string SecretKey, string ssasUrl)
    {
      _appRegistrationClientID = ClientID;
      _tenantID = TenantID;
      _secretKey = SecretKey;
      _ssasUrl = ssasUrl;
    }


    #endregion

    #region Public methods

    /// <summary>
    /// Shows the account picker on every call, even when the cache already holds an account.
    /// </summary>
    public async Task<GetTokenResult> GetToken(BI4AccessToken accessToken)
    {
      
      // The .default scope requests the Graph permissions already granted to the app registration.
      string[] scopes = new string[] { "https://graph.microsoft.com/.default" };
      Microsoft.Identity.Client.AuthenticationResult authResult;

      try
      {
        
          IPublicClientApplication clientApp = PublicClientApplicationBuilder.Create(_appRegistrationClientID)
                                                  .WithAuthority(AzureCloudInstance.AzurePublic, _tenantID, true)
                                                  .WithRedirectUri("https://login.microsoftonline.com/common/oauth2/nativeclient")
                                                  .Build();

          // Must run before the token request so the cache hooks read from and write to
          // accessToken; a null accessToken falls back to the object most recently enabled.
          TokenCacheHelper.EnableSerialization(clientApp.UserTokenCache, accessToken);

          authResult = await clientApp.AcquireTokenInteractive(scopes)
                .WithPrompt(Prompt.SelectAccount)
                .ExecuteAsync();

        return new GetTokenResult(authResult.AccessToken, false, null);

      }
      catch (Exception ex)
      {
        
        // The inner message comes first and the outer one is appended with no separator, so inner
        // "timeout" and outer "failed" give "timeoutfailed".
        string error = string.Empty;
        if(ex.InnerException != null && !string.IsNullOrEmpty(ex.InnerException.Message))
          error = ex.InnerException.Message;
        if (!string.IsNullOrEmpty(ex.Message))
          error += ex.Message;

        return new GetTokenResult(null, true, error);
      }
    }

    /// <summary>
    /// Unlike GetToken, this requests only User.Read and prompts only when the silent attempt
    /// fails.
    /// </summary>
    public async Task<GetTokenResult> RefreshToken(BI4AccessToken accessToken)
    {
      Microsoft.Identity.Client.AuthenticationResult authResult = null;

      string[] scopes = new string[] { "https://graph.microsoft.com/User.Read" };

      try
      {
        IPublicClientApplication clientApp = PublicClientApplicationBuilder.Create(_appRegistrationClientID)
                                                .WithAuthority(AzureCloudInstance.AzurePublic, _tenantID, true)
                                                .WithRedirectUri("https://login.microsoftonline.com/common/oauth2/nativeclient")
                                                .Build();

        TokenCacheHelper.EnableSerialization(clientApp.UserTokenCache, accessToken);

        // With an empty cache FirstOrDefault gives null, and the silent request then fails into
        // the interactive fallback.
        var accounts = clientApp.GetAccountsAsync().Result;

        var firstAccount = accounts.FirstOrDefault();

        try
        {
          // Any failure here is swallowed, and the user is prompted instead.
          authResult = clientApp.AcquireTokenSilent(scopes, firstAccount).ExecuteAsync().Result;

            return new GetTokenResult(authResult.AccessToken, false, null);
        }
        catch
        {
          try
          {
                authResult = await clientApp.AcquireTokenInteractive(scopes)
                    .WithPrompt(Prompt.SelectAccount)
                    .ExecuteAsync();

              return new GetTokenResult(authResult.AccessToken, false, null);
          }
          catch (Exception ex)
          {
            // Only the message is kept, so the outer handler finds no inner exception and reports
            // just this text.
            throw new Exception(ex.Message);
          }
        }
      }
      catch (Exception ex)
      {
        string error = string.Empty;
        if (ex.InnerException != null && !string.IsNullOrEmpty(ex.InnerException.Message))
          error = ex.InnerException.Message;
        if (!string.IsNullOrEmpty(ex.Message))
          error += ex.Message;

        return new GetTokenResult(null, true, error);
      }

    }

    /// <summary>
    /// Client-credential flow: no user signs in, and the token is issued to the app for the server
    /// resource.
    /// </summary>
    public async Task<GetTokenResult> GetTokenWithSecretKey(BI4AccessToken accessToken)
    {
      try
      {
        // A scheme already present in _ssasUrl would be doubled here.
        var resourceUrl = "https://" + _ssasUrl;
        var authority = "https://login.microsoftonline.com/" + _tenantID;

        var authContext = new AuthenticationContext(authority);
        var clientCred = new ClientCredential(_appRegistrationClientID, _secretKey);
        var authenticationResult = await authContext.AcquireTokenAsync(resourceUrl, clientCred);
        return new GetTokenResult(authenticationResult.AccessToken, false, null);
      }
      catch(Exception ex)
      {
        string error = string.Empty;
        if (ex.InnerException != null && !string.IsNullOrEmpty(ex.InnerException.Message))
          error = ex.InnerException.Message;
        if (!string.IsNullOrEmpty(ex.Message))
          error += ex.Message;

        return new GetTokenResult(null, true, error);
      }
    }

    #endregion
  }
}
