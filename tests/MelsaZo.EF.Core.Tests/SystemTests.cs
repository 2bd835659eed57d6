/*
 * Checks the company, system, parameter and user habit services without a licence. It covers
 * company filtering, catalog and tenant defaults, parameter insert then update with type
 * conversion, and user values kept only for Preference parameters.
 */
using Evrerel;
using MelsaZo.Models;

namespace MelsaZo.EF.Core.Tests;

public class SystemTests
{
    [Fact]
    public void WithoutALicenceOnlyCompaniesWithAnEmptyCodeAreValid()
    {
        using var host = new TestHost();
        // With no licence, the test expects only c1, whose Code is empty, to be valid.
        host.Seed(new Company { ID = "c1", Code = "" }, new Company { ID = "c2", Code = "ACME" });

        var companies = host.Get<ICompanyContext>().GetValidCompanies().ToList();

        Assert.Equal("", Assert.Single(companies).Code);
    }

    [Fact]
    public void SystemCatalogComesFromTheOptionsAndTheCatalogTable()
    {
        using var host = new TestHost();
        host.Seed(new SystemCatalog { ID = "sys", Name = "Back office" });
        var system = host.Get<ISystemContext>();

        Assert.Equal("sys", system.GetDefaultSystemCatalogId());
        // The TestHost's default registration sets TenantId to "tenant".
        Assert.Equal("tenant", system.GetDefaultTenantId());
        Assert.Equal("Back office", system.GetSystemName("sys"));
        // A catalog id with no row gives a null name.
        Assert.Null(system.GetSystemName("nowhere"));
    }

    [Fact]
    public void SetParameterInsertsThenUpdatesAndValuesConvertToTheAskedType()
    {
        using var host = new TestHost();
        var parameters = host.Get<IParameterContext>();

        // The value 10 is stored as the text "10", with alice as its creator.
        parameters.SetParameter("sys", "Limit", "rows", 10, 5);
        var row = host.Db.SystemParameters.Single();
        Assert.Equal("10", row.ParatmeterValue);
        Assert.Equal("alice", row.CreateUser);
        Assert.Equal(row.ID, parameters.GetParameterId("sys", "Limit", "rows"));

        parameters.SetParameter("sys", "Limit", "rows", 20, 0, 3);
        // This call gives no order, yet OrderNumber is still expected to be 3, so an order of 0
        // leaves the stored order unchanged.
        parameters.SetParameter("sys", "Limit", "rows", 30, 5);
        row = host.Db.SystemParameters.Single();
        Assert.Equal(3, row.OrderNumber);
        Assert.Equal("alice", row.UpdateUser);
        Assert.Equal(30, parameters.GetParameterValue<int>("sys", "Limit", "rows"));
        // The default is 5 from the last call, converted from its stored text back to int.
        Assert.Equal(5, parameters.GetParameterDefaultValue<int>("sys", "Limit", "rows"));

        // A missing parameter gives default(T): 0 for int, and null for string and for the id.
        Assert.Equal(0, parameters.GetParameterValue<int>("sys", "Limit", "missing"));
        Assert.Null(parameters.GetParameterDefaultValue<string>("sys", "Limit", "missing"));
        Assert.Null(parameters.GetParameterId("sys", "Limit", "missing"));
    }

    [Fact]
    public void UserHabitsAreKeptPerUserForPreferenceParameters()
    {
        using var host = new TestHost();
        // The habit row is expected to take this OrderNumber of 2.
        host.Seed(new Parameter { ParameterTypeID = "Preference", ParameterCode = "theme", OrderNumber = 2 });
        var habits = host.Get<IUserHabitContext>();

        habits.SetValue("sys", "alice", "theme", "dark");
        // The second call updates the same row; UserHabits.Single confirms that.
        habits.SetValue("sys", "alice", "theme", "light");

        Assert.Equal("light", habits.GetValue<string>("sys", "alice", "theme"));
        Assert.Null(habits.GetValue<string>("sys", "bob", "theme"));
        Assert.Equal(2, host.Db.UserHabits.Single().OrderNumber);
        // font is not a Preference parameter, so reading or writing it throws. A null value also
        // throws.
        Assert.ThrowsAny<Exception>(() => habits.GetValue<string>("sys", "alice", "font"));
        Assert.ThrowsAny<Exception>(() => habits.SetValue("sys", "alice", "font", "serif"));
        Assert.ThrowsAny<Exception>(() => habits.SetValue<string?>("sys", "alice", "theme", null));
    }
}
