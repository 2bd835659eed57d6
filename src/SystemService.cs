/*
 * Gives the configured default system catalog ID and looks up a catalog's name by its ID. The
 * default ID comes from SystemOption, read once when the service is built.
 */
using Microsoft.Extensions.Options;
using System.Linq;
using MelsaZo.Models;


namespace MelsaZo.EF.Core
{
    /// <summary>
    /// 系统服务
    /// </summary>
    public class SystemService : Evrerel.ISystemService
    {
        private readonly SystemOption _options;
        private readonly ISystemDbContext _db;

        /// <summary>
        /// 系统服务构造函数
        /// </summary>
        /// <param name="options"></param>
        /// <returns></returns>
        public SystemService(IOptions<SystemOption> options, ISystemDbContext db)
        {
            // The options value is captured once in this field, and every later
            // GetDefaultSystemCatalogId call returns the captured setting.
            _options = options.Value;
            _db = db;
        }

        /// <summary>
        /// 获取系统默认空间ID
        /// </summary>
        /// <returns></returns>
        public string GetDefaultSystemCatalogId()
        {
            return _options.SystemCatalogId;
        }

        /// <summary>
        /// 根据systemCatalogId获取对应系统名称
        /// </summary>
        /// <param name="catalogId"></param>
        /// <returns></returns>
        public string GetSystemName(string catalogId)
        {
            // Returns null when no catalog has the given ID.
            return _db.SystemCatalogs.FirstOrDefault(f => f.ID == catalogId)?.Name;
        }
    }
}
