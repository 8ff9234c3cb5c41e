using RenveRex.Model.General.Database;
using Microsoft.Identity.Client;
using System;

namespace RenveRex.ADF.Model
{
    /// <summary>
    /// Plugs MSAL cache persistence into a DatabaseADF field. The static DataSource is the last one
    /// set; a cache enabled with its own ds keeps reading and writing that one.
    /// </summary>
    public class TokenCacheHelper
    {
        public static DatabaseADF DataSource;

        public static void BeforeAccessNotification(TokenCacheNotificationArgs args)
        {
            BeforeAccessNotification(args, DataSource);
        }

        private static void BeforeAccessNotification(TokenCacheNotificationArgs args, DatabaseADF dataSource)
        {
            try
            {
                if(dataSource != null)
                    args.TokenCache.DeserializeMsalV3(dataSource.BCAccessTokenCache);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                Console.ReadLine();
            }
        }

        public static void AfterAccessNotification(TokenCacheNotificationArgs args)
        {
            AfterAccessNotification(args, DataSource);
        }

        private static void AfterAccessNotification(TokenCacheNotificationArgs args, DatabaseADF dataSource)
        {
            // if the access operation resulted in a cache update
            if (args.HasStateChanged)
            {
                // The serialized cache is kept in GetAccessToken.tempTokenCache even when no
                // DataSource is set. Nothing is saved unless the cache changed.
                GetAccessToken.tempTokenCache = args.TokenCache.SerializeMsalV3();
                if (dataSource != null)
                    dataSource.BCAccessTokenCache = args.TokenCache.SerializeMsalV3();
                
            }
        }

        /// <summary>
        /// Initializes the token cache serialization before the AcquireToken calls.
        /// </summary>
        /// <param name="tokenCache">Instance of the cache to be serialized</param>
        public static void EnableSerialization(ITokenCache tokenCache, DatabaseADF ds = null)
        {
            // A null ds keeps whichever DataSource an earlier call set.
            if(ds == null)
            {
                tokenCache.SetBeforeAccess(BeforeAccessNotification);
                tokenCache.SetAfterAccess(AfterAccessNotification);
                return;
            }
            DataSource = ds;
            tokenCache.SetBeforeAccess(args => BeforeAccessNotification(args, ds));
            tokenCache.SetAfterAccess(args => AfterAccessNotification(args, ds));
        }
    }
}
