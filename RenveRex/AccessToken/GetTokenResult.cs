/*
 * Carries either a token or an error from GetAccessToken's methods: on success IsError is false
 * and ErrorMessage null; on failure the token is null.
 */
namespace RenveRex.AccessToken
{
  public class GetTokenResult
  {
    #region Public Properties

    public string ErrorMessage { get; set; }

    public bool IsError { get; set; }

    public string AccessToken { get; set; }

    #endregion

    #region Constructors

    public GetTokenResult(string AccessToken, bool IsError, string ErrorMessage)
    {
      this.AccessToken = AccessToken;
      this.IsError = IsError;
      this.ErrorMessage = ErrorMessage;
    }

    #endregion
  }
}
