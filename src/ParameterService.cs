/*
 * Reads and writes system parameter rows, each found by its parameter type and code. Reads convert
 * the stored value or default value string to the requested type. Writes insert a row or update
 * the matched one, then save immediately. The user recorded on writes comes from the current HTTP
 * request.
 */
using Microsoft.AspNetCore.Http;
using System;
using Evrerel;
using MelsaZo.Models;
using MelsaZo.EF.Core;
using System.Linq;

namespace MelsaZo.EF.Core
{
    /// <summary>
    /// 系统参数服务
    /// </summary>
    public class ParameterService : Evrerel.IParameterService
    {

        private readonly ISystemDbContext _db;
        private readonly IHttpContextAccessor _context;

        /// <summary>
        /// 系统参数服务构造函数
        /// </summary>
        /// <param name="db"></param>
         /// <param name="httpContext"></param>
        /// <returns></returns>
        public ParameterService(ISystemDbContext db, IHttpContextAccessor httpContext)
        {
            _db = db;
            _context = httpContext;
        }

        /// <summary>
        /// Read on every access from the current request's user, so it needs an HttpContext. A null
        /// user ID becomes the empty string.
        /// </summary>
        protected string UserId { get => _context.HttpContext.User.GetUserId()??""; }
      
        /// <summary>
        /// 获取系统参数默认值
        /// </summary>
        /// <typeparam name="T">数据类型</typeparam>
        /// <param name="systemCatalogId">系统目录ID</param>
        /// <param name="parameterType">系统参数类型</param>
        /// <param name="parameterCode">系统参数编码</param>
        /// <returns></returns>
        public T GetParameterDefaultValue<T>
            (string systemCatalogId, string parameterType, string parameterCode)
        {
            // systemCatalogId takes no part in the lookup. If several rows match the type and
            // code, FirstOrDefault picks one with no ordering given.
            var parameter = _db.SystemParameters.FirstOrDefault(f =>
                      f.ParameterTypeID == parameterType
                      && f.ParameterCode == parameterCode);

            // Nullable types convert to their underlying type. For T = int? and a stored "5",
            // ChangeType yields 5 as int, which the cast then wraps as int?. Text that cannot
            // convert, such as "abc" for int, makes ChangeType throw.
            if (null == parameter || null == parameter.DefaultValue)
            {
                // A missing row or a null default gives default(T), so a value type gets its zero
                // value, such as 0 for int.
                return default(T);
            }
            else
                return (T)Convert.ChangeType(parameter.DefaultValue, Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T));
        }

    


        /// <summary>
        /// Returns the ID of the row matching the type and code, or null when none matches.
        /// systemCatalogId is not used.
        /// </summary>
        public string GetParameterId(string systemCatalogId, string parameterType, string parameterCode)
        {
            return _db.SystemParameters.FirstOrDefault(f =>
                f.ParameterTypeID == parameterType
                && f.ParameterCode == parameterCode)?.ID;
        }

        


        /// <summary>
        /// 获取参数值
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="systemCatalogId">系统目录ID</param>
        /// <param name="parameterType">系统参数类型</param>
        /// <param name="parameterCode">系统参数编码</param>
        /// <returns></returns>
        public T GetParameterValue<T>
            (string systemCatalogId, string parameterType, string parameterCode)
        {

            var parameter = _db.SystemParameters.FirstOrDefault(f =>
                      f.ParameterTypeID == parameterType
                      && f.ParameterCode == parameterCode);

            // Uses the same lookup and conversion as GetParameterDefaultValue, but on the current
            // value rather than the default.
            if (null == parameter || null == parameter.ParatmeterValue)
            {
                return default(T);
            }
            else
                return (T)Convert.ChangeType(parameter.ParatmeterValue, Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T));
        }



        /// <summary>
        /// 设置系统参数
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="systemCatalogId"></param>
        /// <param name="parameterType"></param>
        /// <param name="code"></param>
        /// <param name="value"></param>
        /// <param name="defaultValue"></param>
        /// <param name="order"></param>
        public void SetParameter<T>
            (string systemCatalogId, string parameterType, string code, T value, T defaultValue, int order = 0)
        {

            // systemCatalogId is not used; the row is keyed by type and code only.
            var parameter = _db.SystemParameters.FirstOrDefault(f => f.ParameterTypeID == parameterType && f.ParameterCode == code);
            // With no match, an active row is inserted with Status "1", the status that
            // MultiLanguageService filters on for LanguageType rows. Values are stored through
            // ToString, so a null value or default is stored as null.
            if (null == parameter)
            {
                _db.Add(new Models.Parameter
                {
                    ParameterTypeID = parameterType,
                    ParameterCode = code,
                    ParatmeterValue = value?.ToString(),
                    DefaultValue = defaultValue?.ToString(),
                    OrderNumber = order,
                    Status = "1",
                    CreateTime = DateTime.Now,
                    CreateUser = UserId,
                });
            }
            else
            {
                // Both the value and the default are overwritten, so passing null clears them.
                parameter.ParatmeterValue = value?.ToString();
                parameter.DefaultValue = defaultValue?.ToString();
                // An order of 0 keeps the existing OrderNumber, so 0 cannot be stored through this
                // method.
                if (order != 0)
                {
                    parameter.OrderNumber = order;
                }

                // Update stamps are set only on this path, and the insert path sets only the
                // create stamps.
                parameter.UpdateTime = DateTime.Now;
                parameter.UpdateUser = UserId;
            }

            // One SaveChanges covers both paths, so the change is written before the method
            // returns.
            _db.SaveChanges();
        }
    }
}
