/*
 * Contract for the top menus and for the left menus that a user holds rights on.
 */
namespace MelsaZo.Menu;

public interface IMenuService
{
    IList<TopMenu> GetTopMenus();

    IList<LeftMenu> GetLeftMenus(string systemCatalogId, string userId);
}
