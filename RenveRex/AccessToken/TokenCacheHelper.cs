using Microsoft.Identity.Client;

namespace RenveRex.AccessToken
{
  public class TokenCacheHelper
  {
    /// <summary>
    /// Shared across all clients, so the last enabled cache object receives every cache write.
    /// </summary>
    public static BI4AccessToken BI4AccessToken;

    public static void BeforeAccessNotification(TokenCacheNotificationArgs args)
    {
      try
      {
        // With no cache object set, the cache starts empty for this access.
        if (BI4AccessToken != null)
          args.TokenCache.DeserializeMsalV3(BI4AccessToken.AccessTokenCache);
      }
      catch (System.Exception ex)
      {
        // Blocks waiting for console input, so a load failure stalls the calling thread.
        System.Console.WriteLine(ex.Message);
        System.Console.ReadLine();
      }
    }

    public static void AfterAccessNotification(TokenCacheNotificationArgs args)
    {
      // if the access operation resulted in a cache update
      if (args.HasStateChanged)
      {
        // Writes back only on change, so the caller's bytes keep the latest serialized state.
        if (BI4AccessToken != null)
          BI4AccessToken.AccessTokenCache = args.TokenCache.SerializeMsalV3();
      }
    }

    public static void EnableSerialization(ITokenCache tokenCache, BI4AccessToken accessToken)
    {
      // A null argument keeps the previously set cache object instead of clearing it.
      if (accessToken != null)
        BI4AccessToken = accessToken;
      tokenCache.SetBeforeAccess(BeforeAccessNotification);
      tokenCache.SetAfterAccess(AfterAccessNotification);
    }
  }
}
