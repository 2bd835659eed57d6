/*
 * A company row, whose Code is matched against the licensed companies.
 */
using Evrerel;

namespace MelsaZo.Models;

public class Company : ICompanyEntity
{
    public string ID { get; set; } = "";

    public string Code { get; set; } = "";
}
