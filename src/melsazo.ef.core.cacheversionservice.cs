/*
 * Keeps one integer version per code in the CacheVersions table, so callers can compare versions
 * to see when data tied to a code has changed. Reading returns 0 for an unknown code. Adding and
 * upgrading share the same body: they raise an existing row by one, stamping the time and the
 * current user, or insert the code at version 1, then save at once.
 */
using System.Security.Principal;

using Microsoft.AspNetCore.Http;

using Evrerel;

namespace MelsaZo.EF.Core;

/// <summary>
/// 缓存管理
/// </summary>
public class CacheVersionService : ICacheVersionService
{
    private readonly ISystemDbContext _db;
    private readonly IHttpContextAccessor _context;
    /// <summary>
    /// This is null outside a request, because HttpContext is then null.
    /// </summary>
    protected IPrincipal? User { get { return _context?.HttpContext?.User; } }
    public CacheVersionService(ISystemDbContext db, IHttpContextAccessor context)
    {
        this._db = db;
        _context = context;
    }

    /// <summary>
    /// 获取当前缓存标识符
    /// </summary>
    /// <param name="code"></param>
    /// <returns></returns>
    public int GetCacheVersion(string code)
    {
        // The fallback of 0 lets callers treat a code that was never versioned as the starting
        // value.
        return _db.CacheVersions.FirstOrDefault(f => f.Code == code)?.Version ?? 0;
    }

    public IEnumerable<CacheVersion> GetCacheVersions()
    {
        // Each enumeration of the result runs the query again and loads every row.
        return _db.CacheVersions.AsEnumerable();
    }


    /// <summary>
    /// 新建一个缓存标识符
    /// </summary>
    /// <param name="code"></param>
    public void AddCacheVersion(string code)
    {
        if (_db.CacheVersions.FirstOrDefault(f => f.Code == code) is CacheVersion model)
        {
            // For example, a row at version 3 becomes 4. The row is tracked, so SaveChanges below
            // writes it without a separate Add.
            model.Version = model.Version + 1;
            model.UpdateTime = DateTimeOffset.Now;
            model.UpdateUser = User.GetUserId();
        }
        else
        {
            _db.Add(new CacheVersion() { Code = code, Version = 1, CreateUser = User.GetUserId() });
        }
        _db.SaveChanges();
    }


    public void UpgradeCacheVersion(string code)
    {
        if (_db.CacheVersions.FirstOrDefault(f => f.Code == code) is CacheVersion model)
        {
            model.Version = model.Version + 1;
            model.UpdateTime = DateTimeOffset.Now;
            model.UpdateUser = User.GetUserId();
        }
        else
        {
            _db.Add(new CacheVersion() { Code = code, Version = 1, CreateUser = User.GetUserId() });
        }
        _db.SaveChanges();

    }
}
