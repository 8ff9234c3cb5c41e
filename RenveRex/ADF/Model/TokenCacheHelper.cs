using RenveRex.Model.General.Database;
using Microsoft.Identity.Client;
using System;

namespace RenveRex.ADF.Model
{
    /// <summary>
    /// Plugs MSAL cache persistence into a DatabaseADF field. The static DataSource is shared by
    /// every cache enabled here.
    /// </summary>
    public class TokenCacheHelper
    {
        public static DatabaseADF DataSource;

        public static void BeforeAccessNotification(TokenCacheNotificationArgs args)
        {
            try
            {
                if(DataSource != null)
                    args.TokenCache.DeserializeMsalV3(DataSource.BCAccessTokenCache);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                Console.ReadLine();
            }
        }

        public static void AfterAccessNotification(TokenCacheNotificationArgs args)
        {
            // if the access operation resulted in a cache update
            if (args.HasStateChanged)
            {
                // The serialized cache is kept in GetAccessToken.tempTokenCache even when no
                // DataSource is set. Nothing is saved unless the cache changed.
                GetAccessToken.tempTokenCache = args.TokenCache.SerializeMsalV3();
                if (DataSource != null)
                    DataSource.BCAccessTokenCache = args.TokenCache.SerializeMsalV3();
                
            }
        }

        /// <summary>
        /// Initializes the token cache serialization before the AcquireToken calls.
        /// </summary>
        /// <param name="tokenCache">Instance of the cache to be serialized</param>
        public static void EnableSerialization(ITokenCache tokenCache, DatabaseADF ds = null)
        {
            // A null ds keeps whichever DataSource an earlier call set.
            if(ds != null)
                DataSource = ds;

            tokenCache.SetBeforeAccess(BeforeAccessNotification);
            tokenCache.SetAfterAccess(AfterAccessNotification);
        }
    }
}
