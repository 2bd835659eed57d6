/*
 * Reads and writes system parameters keyed by parameter type and code, and converts the stored
 * text to the requested type. The getters return default(T) when the row or its value is missing.
 * SetParameter updates the matching row or inserts a new one with Status "1", stamping the time
 * and user, then saves. Every method accepts systemCatalogId, but no lookup uses it.
 */
using System.Linq.Expressions;
using System.Security.Principal;

using Microsoft.AspNetCore.Http;

using Evrerel;

using MelsaZo.Models;

namespace MelsaZo.EF.Core;

/// <summary>
/// 参数管理
/// </summary>    
public class ParameterContext : IParameterContext
{
    private readonly ISystemDbContext _db;
    private readonly IHttpContextAccessor _context;

    public ParameterContext(ISystemDbContext db, IHttpContextAccessor httpContext )
    {
        _db = db;
        _context = httpContext;
    }

    /// <summary>
    /// If there is no HttpContext, this throws NullReferenceException. A null user id is stored as
    /// "".
    /// </summary>
    protected string UserId { get => _context.HttpContext.User.GetUserId() ?? ""; }

    public T? GetParameterDefaultValue<T>(string systemCatalogId, string parameterType, string parameterCode)
    {
        // Lookup matches only type and code, so rows with the same pair in different catalogs
        // can't be told apart.
        var parameter = _db.SystemParameters.FirstOrDefault(f => f.ParameterTypeID == parameterType && f.ParameterCode == parameterCode);
        if (parameter == null || parameter.DefaultValue == null)
            return default(T);
        // Convert.ChangeType uses the current culture and throws on text that does not convert,
        // e.g. "abc" to int. A Nullable<T> target converts to its underlying type.
        return (T)Convert.ChangeType(parameter.DefaultValue, Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T))!;
    }

    public string? GetParameterId(string systemCatalogId, string parameterType, string parameterCode)
    {
        return _db.SystemParameters.FirstOrDefault(f => f.ParameterTypeID == parameterType && f.ParameterCode == parameterCode)?.ID;
    }

    public T? GetParameterValue<T>(string systemCatalogId, string parameterType, string parameterCode)
    {
        var parameter = _db.SystemParameters.FirstOrDefault(f => f.ParameterTypeID == parameterType && f.ParameterCode == parameterCode);
        if (parameter == null || parameter.ParatmeterValue == null)
            return default(T);
        // For example, the text "42" with T = int? is converted to int 42, then cast to int?.
        return (T)Convert.ChangeType(parameter.ParatmeterValue, Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T))!;
    }

    /// <summary>
    /// An order of 0 leaves the existing OrderNumber unchanged.
    /// </summary>
    public void SetParameter<T>(string systemCatalogId, string parameterType, string code, T value, T defaultValue, int order = 0)
    {
        if (_db.SystemParameters.FirstOrDefault(f => f.ParameterTypeID == parameterType && f.ParameterCode == code) is Parameter entity)
        {
            // Values are stored with ToString, which uses the current culture. A double written
            // under one culture may fail to convert when read back under another.
            entity.ParatmeterValue = value?.ToString();
            entity.DefaultValue = defaultValue?.ToString();
            // A new row stores the order as given, including 0; only an update skips it.
            if (order != 0)
            {
                entity.OrderNumber = order;
            }
            entity.UpdateTime = DateTime.Now;
            entity.UpdateUser = UserId;
        }
        else
        {
            _db.Add(new Parameter()
            {
                ParameterTypeID = parameterType,
                ParameterCode = code,
                ParatmeterValue = value?.ToString(),
                DefaultValue = defaultValue?.ToString(),
                OrderNumber = order,
                Status = "1",
                CreateTime = DateTime.Now,
                CreateUser = UserId
            });
        }
        // Saving here means each call writes at once, and the tracked entity needs no explicit
        // Update.
        _db.SaveChanges();
    }

}
