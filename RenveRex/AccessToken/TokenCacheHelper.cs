using Microsoft.Identity.Client;

namespace RenveRex.AccessToken
{
  public class TokenCacheHelper
  {
    /// <summary>
    /// The last enabled cache object; clients enabled with a cache object keep reading and writing their own.
    /// </summary>
    public static BI4AccessToken BI4AccessToken;

    public static void BeforeAccessNotification(TokenCacheNotificationArgs args)
    {
      BeforeAccessNotification(args, BI4AccessToken);
    }

    private static void BeforeAccessNotification(TokenCacheNotificationArgs args, BI4AccessToken accessToken)
    {
      try
      {
        // With no cache object set, the cache starts empty for this access.
        if (accessToken != null)
          args.TokenCache.DeserializeMsalV3(accessToken.AccessTokenCache);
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
      AfterAccessNotification(args, BI4AccessToken);
    }

    private static void AfterAccessNotification(TokenCacheNotificationArgs args, BI4AccessToken accessToken)
    {
      // if the access operation resulted in a cache update
      if (args.HasStateChanged)
      {
        // Writes back only on change, so the caller's bytes keep the latest serialized state.
        if (accessToken != null)
          accessToken.AccessTokenCache = args.TokenCache.SerializeMsalV3();
      }
    }

    public static void EnableSerialization(ITokenCache tokenCache, BI4AccessToken accessToken)
    {
      // A null argument keeps the previously set cache object instead of clearing it; a cache
      // enabled with a cache object reads and writes that object only.
      if (accessToken == null)
      {
        tokenCache.SetBeforeAccess(BeforeAccessNotification);
        tokenCache.SetAfterAccess(AfterAccessNotification);
        return;
      }
      BI4AccessToken = accessToken;
      tokenCache.SetBeforeAccess(args => BeforeAccessNotification(args, accessToken));
      tokenCache.SetAfterAccess(args => AfterAccessNotification(args, accessToken));
    }
  }
}
