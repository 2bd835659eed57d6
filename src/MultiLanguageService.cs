/*
 * Serves translated strings from the MultiLanguages table and stores new ones, limited to the
 * languages the current license grants. Licensed languages come from the license service, and the
 * code "**" grants all of them. Supported languages are the active "LanguageType" rows in
 * SystemParameters. The valid list is the supported languages that the license also names.
 */
using System.Collections.Generic;
using System.Linq;

namespace MelsaZo.EF.Core
{
	/// <summary>
	/// 多语言服务
	/// </summary>
	public class MultiLanguageService : Evrerel.IMultiLanguageService
	{

		private readonly ISystemDbContext _db;
		private readonly Evrerel.IPreferenceService _preference;
		private readonly Evrerel.ILicenseService _licenseService;

		/// <summary>
		/// 多语言服务构造函数
		/// </summary>
		/// <param name="db"></param>
		/// <returns></returns>
		public MultiLanguageService(ISystemDbContext db
			, Evrerel.IPreferenceService preferenceService
            , Evrerel.ILicenseService licenseService)
		{
			_preference = preferenceService;
			_db = db;
            _licenseService = licenseService;
        }

        /// <summary>
        /// Falls back to an empty array when the service, the license or its language list is null,
        /// so the checks below never see null.
        /// </summary>
        protected string[] LicensedLanguages => _licenseService?.CurrentLicense?.LicensedLanguages ?? new string[] { };
        protected bool LicensedAllLanguage { get => LicensedLanguages.Contains("**"); }

        /// <summary>
        /// 获取多语言资源
        /// </summary>
        /// <param name="lang"></param>
        public IDictionary<string, string> GetMultiLanguages(string lang)
		{
            // A null or unlicensed language falls back to zh-CN, whether or not the license lists
            // it. For example, with licensed {"en-US"} a request for "fr-FR" returns the zh-CN
            // strings.
            if (null == lang) { lang = "zh-CN"; }
            if (!LicensedAllLanguage && !LicensedLanguages.Contains(lang)) { lang = "zh-CN"; }

            // ToDictionary throws if two rows share a Code in the chosen language.
            return _db.MultiLanguages.Where(f => f.Language == lang).ToDictionary(k => k.Code, v => v.Value);

		}

		/// <summary>
		/// 获取支持的语言列表
		/// </summary>
		/// <returns></returns>
		public IDictionary<string, string> GetSupportLanguages()
		{
			return _db.SystemParameters.Where(f => f.ParameterTypeID == "LanguageType" && f.Status == "1").ToDictionary(k => k.ParameterCode, v => v.ParatmeterValue);
		}

        /// <summary>
        /// 获取有效的语言列表
        /// </summary>
        /// <returns></returns>
        public IEnumerable<string> GetValidLanguages()
        {
            if (LicensedAllLanguage)
                return GetSupportLanguages().Select(f => f.Key);

            // Keeps the supported codes that the license names. For example, supported {zh-CN,
            // en-US} and licensed {en-US, ja-JP} give only en-US.
            return GetSupportLanguages().Where(f => LicensedLanguages.Contains(f.Key)).Select(f => f.Key);
		}

	
		/// <summary>
		/// 获取指定code的值
		/// </summary>
		/// <param name="lang"></param>
		/// <param name="code"></param>
		/// <returns></returns>
		public string GetValue(string lang, string code)
		{
			return _db.MultiLanguages.FirstOrDefault(f => f.Language == lang && f.Code == code)?.Value;
		}

		/// <summary>
		/// 设置值
		/// </summary>
		/// <param name="lang"></param>
		/// <param name="code"></param>
		/// <param name="value"></param>
		public void SetValue(string lang, string code, string value)
		{
			// Adds a new row on every call without looking for an existing language and code pair,
			// and saves at once.
			_db.Add(new Models.MultiLanguage
			{
				Language = lang,
				Code = code,
				Value = value,
				CreateUser = _preference.UserId,
                CreateTime = System.DateTime.Now,
			});

			_db.SaveChanges();
		}

	}
}
