/*
 * Holds a token string plus MSAL's serialized token cache bytes.
 */
namespace RenveRex.AccessToken
{
  public class BI4AccessToken
  {
    public string AccessToken { get; set; }

    public byte[] AccessTokenCache { get; set; }
  }
}
