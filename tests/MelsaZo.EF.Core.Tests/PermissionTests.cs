/*
 * Checks rights, menus and their caching against one seeded set of group and personal grants.
 * Group grants and personal grants are ORed for pages in the asked catalog. HasPermission requires
 * every requested bit. Left menus are the displayed ones on which the user has some right.
 */
using Evrerel;
using Evrerel.Permissions;
using MelsaZo.Menu;
using MelsaZo.Models;

namespace MelsaZo.EF.Core.Tests;

public class PermissionTests
{
    /// <summary>
    /// Alice is in group g1. The group grants View on orders (m1) and on hidden (m2). Alice
    /// personally has Edit on orders and View on stock (m4), which belongs to catalog "other".
    /// Nobody has a right on reports (m3).
    /// </summary>
    private static TestHost HostWithGrants()
    {
        var host = new TestHost();
        host.Seed(
            new LeftMenu { ID = "m1", SystemCatalogId = "sys", Code = "orders", IsDisplay = true },
            new LeftMenu { ID = "m2", SystemCatalogId = "sys", Code = "hidden", IsDisplay = false },
            new LeftMenu { ID = "m3", SystemCatalogId = "sys", Code = "reports", IsDisplay = true },
            new LeftMenu { ID = "m4", SystemCatalogId = "other", Code = "stock", IsDisplay = true },
            new SystemGroupUser { ID = "gu1", SystemGroupId = "g1", UserId = "alice" },
            new SystemGroupPermission { ID = "gp1", SystemGroupId = "g1", LeftMenuId = "m1", Permission = OperationType.View },
            new SystemGroupPermission { ID = "gp2", SystemGroupId = "g1", LeftMenuId = "m2", Permission = OperationType.View },
            new UserOpPermission { ID = "up1", UserId = "alice", LeftMenuId = "m1", Permission = OperationType.Edit },
            new UserOpPermission { ID = "up2", UserId = "alice", LeftMenuId = "m4", Permission = OperationType.View });
        return host;
    }

    [Fact]
    public void PagePermissionOrsGroupAndPersonalGrantsOfOneCatalog()
    {
        using var host = HostWithGrants();
        var permissions = host.Get<IUserPermissionService>();

        // Group View(1) | personal Edit(4) = 5.
        Assert.Equal((int)(OperationType.View | OperationType.Edit), permissions.GetPagePermission("sys", "alice", "orders"));
        // stock belongs to "other", so its personal View does not count in "sys".
        Assert.Equal(0, permissions.GetPagePermission("sys", "alice", "stock"));
        // bob has no group and no personal grants.
        Assert.Equal(0, permissions.GetPagePermission("sys", "bob", "orders"));
    }

    [Fact]
    public void NewGrantsShowAfterClearCachesOrResetCache()
    {
        using var host = HostWithGrants();
        var permissions = host.Get<IUserPermissionService>();
        // The cast only works because the same service also implements ICacheClearable.
        var clearable = (ICacheClearable)permissions;
        Assert.Equal(0, permissions.GetPagePermission("sys", "alice", "reports"));

        host.Seed(new UserOpPermission { ID = "up3", UserId = "alice", LeftMenuId = "m3", Permission = OperationType.Add });
        // The new grant stays unseen because alice's rights in "sys" are still cached.
        Assert.Equal(0, permissions.GetPagePermission("sys", "alice", "reports"));
        // The cache key is the catalog and the user joined by a dot.
        clearable.ClearCaches("sys.alice");
        Assert.Equal((int)OperationType.Add, permissions.GetPagePermission("sys", "alice", "reports"));

        host.Seed(new SystemGroupPermission { ID = "gp3", SystemGroupId = "g1", LeftMenuId = "m3", Permission = OperationType.Delete });
        clearable.ResetCache();
        // Add(2) | Delete(8) = 10, so both the personal grant and the group grant show after the
        // full reset.
        Assert.Equal((int)(OperationType.Add | OperationType.Delete), permissions.GetPagePermission("sys", "alice", "reports"));
    }

    [Fact]
    public void HasPermissionChecksTheSignedInUserInTheSelectedCatalog()
    {
        using var host = HostWithGrants();
        var page = host.Get<IPagePermission>();

        Assert.True(page.HasPermission("orders", OperationType.View | OperationType.Edit));
        // View|Delete is 9, and 5 & 9 = 1, which is not 9, so the result is false.
        Assert.False(page.HasPermission("orders", OperationType.View | OperationType.Delete));
        // The selected catalog is the default "sys", so the stock grant in "other" does not apply.
        Assert.False(page.HasPermission("stock", OperationType.View));
    }

    [Fact]
    public void MenusAreTheDisplayedOnesOnWhichTheUserHasARight()
    {
        using var host = HostWithGrants();
        // These rows are seeded before the first GetTopMenus call, because AbstractMenuService
        // caches the list under "Menu.Top".
        host.Seed(new TopMenu { ID = "t1", IsDisplay = true }, new TopMenu { ID = "t2", IsDisplay = false });
        var menus = host.Get<IMenuService>();

        Assert.Equal("t1", Assert.Single(menus.GetTopMenus()).ID);
        // hidden has a View right but is not displayed, and reports has no right, so only orders
        // is left.
        Assert.Equal("orders", Assert.Single(menus.GetLeftMenus("sys", "alice")).Code);
        // In catalog "other", alice's personal View grant on stock makes that menu show.
        Assert.Equal("stock", Assert.Single(menus.GetLeftMenus("other", "alice")).Code);
    }
}
