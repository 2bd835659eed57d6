/*
 * Contract for system parameters found by catalog, type and code, whose text values are converted
 * to the type asked for.
 */
namespace Evrerel;

public interface IParameterContext
{
    T? GetParameterDefaultValue<T>(string systemCatalogId, string parameterType, string parameterCode);

    string? GetParameterId(string systemCatalogId, string parameterType, string parameterCode);

    T? GetParameterValue<T>(string systemCatalogId, string parameterType, string parameterCode);

    void SetParameter<T>(string systemCatalogId, string parameterType, string code, T value, T defaultValue, int order = 0);
}
