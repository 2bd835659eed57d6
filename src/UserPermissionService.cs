/*
 * Computes a user's rights on a page as bit flags, combined from group grants and direct user
 * grants. Each source is loaded once per catalog and user into a dictionary that maps menu code to
 * combined flags, and is held in memory under a shared cancellation token. GetPagePermission ORs
 * the two lookups. ResetCache expires every cached dictionary, and ClearCaches drops both
 * dictionaries for a given catalog and user.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Primitives;
using Evrerel;
using System.Threading;
using Evrerel.Permissions;
namespace MelsaZo.EF.Core
{
    public class UserPermissionService : IUserPermissionService, ICacheClearable
    {
        public UserPermissionService(IPermissionDbContext db, IMemoryCache memoryCache)
        {
            _db = db;
            _cache = memoryCache;
        }

        /// <summary>
        /// This is static, so one reset expires the permission caches built by every instance.
        /// </summary>
        static CancellationTokenSource _resetCacheToken = new CancellationTokenSource();
        private readonly IPermissionDbContext _db;
        private readonly IMemoryCache _cache;
        public int GetPagePermission(string systemCatalogId, string userId, string pageCode)
        {
            if (ValidComputer(systemCatalogId, pageCode))
            {
                // For example, group flags 3 and user flags 4 give 7; a page missing from both
                // gives None.
                return GetGroupPermission(systemCatalogId, userId, pageCode)
                         | GetUserPermission(systemCatalogId, userId, pageCode);
            }
            return (int)OperationType.None;
        }
        private Dictionary<string, int> GetGroupPermissions(string systemCatalogId, string userId)
        {
            // Cached for a day under GP.catalog.user, for example GP.c1.u1.
            var key = $"GP.{systemCatalogId}.{userId}";
            return _cache.GetOrCreate(key, entry =>
            {
                entry.SetSlidingExpiration(TimeSpan.FromDays(1));
                entry.AddExpirationToken(new CancellationChangeToken(_resetCacheToken.Token));
                // get permissions
                var result = from u in _db.SystemGroupUsers
                             join g in _db.SystemGroupPermissions on u.SystemGroupId equals g.SystemGroupId
                             join m in _db.Menus on g.LeftMenuId equals m.ID
                             where u.UserId == userId && m.SystemCatalogId == systemCatalogId
                             select new { m.Code, g.Permission };

                // Rows are fetched and then grouped in memory. A menu granted by several groups
                // gets the OR of their flags, for example 1 and 4 give 5. Each code appears once,
                // so ToDictionary cannot meet a duplicate.
                return result.AsEnumerable().GroupBy(f => f.Code, f => f.Permission)
                     .Select(s => new { Code = s.Key, Permission = s.Aggregate((permission, nextPermission) => permission | nextPermission) })
                     .ToDictionary(k => k.Code, v => (int)v.Permission);
            });
        }
        private Dictionary<string, int> GetUserPermissions(string systemCatalogId, string userId)
        {
            // Same shape as the group lookup, but keyed UP.catalog.user and built only from rows
            // granted to the user directly.
            var key = $"UP.{systemCatalogId}.{userId}";
            return _cache.GetOrCreate(key, entry =>
            {
                entry.SetSlidingExpiration(TimeSpan.FromDays(1));
                entry.AddExpirationToken(new CancellationChangeToken(_resetCacheToken.Token));
                var result = from p in _db.UserOpPermissions
                             join m in _db.Menus on p.LeftMenuId equals m.ID
                             where p.UserId == userId && m.SystemCatalogId == systemCatalogId
                             select new { m.Code, p.Permission };
                // get permissions
                return result.AsEnumerable().GroupBy(f => f.Code, f => f.Permission)
                     .Select(s => new { Code = s.Key, Permission = s.Aggregate((permission, nextPermission) => permission | nextPermission) })
                     .ToDictionary(k => k.Code, v => (int)v.Permission);
            });
        }
        private int GetGroupPermission(string systemCatalogId, string userId, string pageCode)
        {
            var permissions = GetGroupPermissions(systemCatalogId, userId);
            // A page missing from the dictionary yields None, meaning no rights.
            return permissions.TryGetValue(pageCode, out int permission) ? permission : (int)OperationType.None;
        }
        private int GetUserPermission(string systemCatalogId, string userId, string pageCode)
        {
            var permissions = GetUserPermissions(systemCatalogId, userId);
            // A page with no direct grant yields None.
            return permissions.TryGetValue(pageCode, out int permission) ? permission : (int)OperationType.None;
        }
        private bool ValidComputer(string systemCatalogId, string pageCode)
        {
            return true;
        }
        public void ResetCache()
        {
            // Cancelling the old token drops every entry created with it; a new source serves
            // entries created afterwards.
            if (_resetCacheToken != null && !_resetCacheToken.IsCancellationRequested && _resetCacheToken.Token.CanBeCanceled)
            {
                _resetCacheToken.Cancel();
                _resetCacheToken.Dispose();
            }
            _resetCacheToken = new CancellationTokenSource();
        }

        public void ClearCaches(params string[] keys)
        {
            if (keys.Length > 0)
            {
                // Each key must be catalog.user, for example c1.u1; it removes both that user's
                // group and direct dictionaries.
                foreach (var key in keys)
                {
                    _cache.Remove($"UP.{key}");
                    _cache.Remove($"GP.{key}");
                }
            }
        }
    }
}
