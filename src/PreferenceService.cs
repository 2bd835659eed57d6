/*
 * Reads and writes per-user preferences for the current request's user and caches each value in
 * memory. A read builds a cache key from the user and code; on a miss it merges the catalog's
 * default parameter with the user's stored habit. A write stores the habit and overwrites the
 * cache entry. The active system catalog is kept per user in the same cache. Every entry is tied
 * to one shared cancellation token, so ResetCache can expire them all at once.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Primitives;
using System;
using System.Security.Principal;
using System.Threading;
using Evrerel;

namespace MelsaZo.EF.Core
{
    public class PreferenceService : IPreferenceService, ICacheClearable
    {
        public PreferenceService(IHttpContextAccessor context,
            IParameterContext parameterService,
            ISystemContext systemService,
             IUserHabitContext userHabitService,
            ILicenseService licenseService,
            IMemoryCache memoryCache
            )
        {
            _httpContext = context;
            _parameter = parameterService;
            _cache = memoryCache;
            _system = systemService;
            _userHabit = userHabitService;
            _licenseService = licenseService;
            // The fields above must be set before this call, since SystemCatalogId reads the
            // cache, the system context and the current user.
            _licenseService.Load(SystemCatalogId);
        }
        private readonly IHttpContextAccessor _httpContext;
        private readonly IParameterContext _parameter;
        private readonly ISystemContext _system;
        private readonly IMemoryCache _cache;
        private readonly IUserHabitContext _userHabit;
        private readonly ILicenseService _licenseService;
        protected IPrincipal User
        {
            get
            {
                return _httpContext.HttpContext.User;
            }

        }


        public string UserId
        {
            get
            {
                return User.GetUserId();

            }
        }

        const string LANGUAGE_KEY = "lang";
        const string THEME_KEY = "theme";
        const string RECEIVE_EMAIL_KEY = "receive_email";
        const string RECEIVE_WECHAT_KEY = "receive_wechat";
        const string PARAMETER_TYPE = "Preference";

        /// <summary>
        /// This is static, so every instance shares one token; cancelling it expires all preference
        /// and catalog entries created with it.
        /// </summary>
        static CancellationTokenSource _resetCacheToken = new CancellationTokenSource();

        public string GetPreferenceValue(string code, string userId)
        {
            // For user u1 and code lang the key is Preference.u1.lang.
            var key = $"{PARAMETER_TYPE}.{userId}.{code}";
            return _cache.GetOrCreate(key, entry =>
            {
                entry.SetSlidingExpiration(TimeSpan.FromHours(1));
                entry.AddExpirationToken(new CancellationChangeToken(_resetCacheToken.Token));
                // Both lookups use the current request user's catalog, even when userId names
                // another user.
                string defaultValue = _parameter.GetParameterDefaultValue<string>(this.SystemCatalogId, PARAMETER_TYPE, code);
                string userValue = _userHabit.GetValue<string>(this.SystemCatalogId, userId, code);
                // A stored user value wins; the parameter default is used only when the user has
                // none.
                return userValue ?? defaultValue;
            });

        }
        public string GetPreferenceValue(string code)
        {

            return GetPreferenceValue(code, UserId);
        }



        public void SetPreferenceValue(string code, string value, string userId)
        {
            _userHabit.SetValue<string>(this.SystemCatalogId, userId, code, value);
            var key = $"{PARAMETER_TYPE}.{userId}.{code}";
            // Overwrites the cached value with the same expiry rules as a read, so the next read
            // returns it without a store lookup.
            _cache.Set(key, value, new MemoryCacheEntryOptions { SlidingExpiration = TimeSpan.FromHours(1), ExpirationTokens = { new CancellationChangeToken(_resetCacheToken.Token) } });
        }
        public void SetPreferenceValue(string code, string value)
        {
            SetPreferenceValue(code, value, UserId);
        }

        public void ResetCache()
        {
            if (_resetCacheToken != null && !_resetCacheToken.IsCancellationRequested && _resetCacheToken.Token.CanBeCanceled)
            {
                // Cancelling expires every entry registered with the old token; a fresh source is
                // then made so later entries can be reset again.
                _resetCacheToken.Cancel();
                _resetCacheToken.Dispose();
            }
            _resetCacheToken = new CancellationTokenSource();
        }

        public void ClearCaches(params string[] keys)
        {
            // Each key must be userId.code, for example u1.lang, to match the keys built by
            // GetPreferenceValue.
            if (keys.Length > 0)
            {
                foreach (var key in keys)
                {
                    _cache.Remove($"{PARAMETER_TYPE}.{key}");
                }
            }
        }


        public string Language
        {
            get
            {
                // Falls back to en when neither a user value nor a default exists.
                return GetPreferenceValue(LANGUAGE_KEY) ?? "en";
            }
            set
            {
                SetPreferenceValue(LANGUAGE_KEY, value);
            }
        }
        public string Theme
        {
            get
            {
                return GetPreferenceValue(THEME_KEY) ?? "en";
            }
            set
            {
                SetPreferenceValue(THEME_KEY, value);
            }
        }

        public bool ReceiveEmail
        {
            get
            {
                // bool.Parse throws on null or on text other than true or false in any letter
                // case; the setter writes True or False, which parse back.
                return bool.Parse(GetPreferenceValue(RECEIVE_EMAIL_KEY));
            }
            set
            {
                SetPreferenceValue(RECEIVE_EMAIL_KEY, value.ToString());
            }
        }
        public bool ReceiveWeChat
        {
            get
            {
                return bool.Parse(GetPreferenceValue(RECEIVE_WECHAT_KEY));

            }
            set
            {
                SetPreferenceValue(RECEIVE_WECHAT_KEY, value.ToString());
            }
        }
        public string SystemCatalogId
        {
            get
            {
                var key = $"System.CatalogId_{UserId}";
                return _cache.GetOrCreate(key, entry =>
                {
                    entry.SetSlidingExpiration(TimeSpan.FromDays(1));
                    entry.AddExpirationToken(new CancellationChangeToken(_resetCacheToken.Token));
                    // On a miss the configured default catalog is used and cached for a day.
                    return _system.GetDefaultSystemCatalogId();
                });
            }
            set
            {
                var key = $"System.CatalogId_{UserId}";
                if (value != null)
                {
                    // Loads the license for the newly chosen catalog before it is cached.
                    _licenseService.Load(value);
                    _cache.Set(key, value, new MemoryCacheEntryOptions { SlidingExpiration = TimeSpan.FromDays(1), ExpirationTokens = { new CancellationChangeToken(_resetCacheToken.Token) } });
                }
                else
                {
                    // Removing the entry makes the next read fall back to the configured default
                    // catalog.
                    _cache.Remove(key);
                }
            }
        }
    }
}
