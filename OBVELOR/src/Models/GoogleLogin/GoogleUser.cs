/*
 * Plain data holder for Google account details; every property is nullable and starts null.
 */
namespace OBVELOR.Models.GoogleLogin;

public class GoogleUser
{
    public string? Id { get; set; }
    public string? FirstName { get; set; }
    public string? LastName { get; set; }
    public string? Name { get; set; }
    public string? Email { get; set; }
    public string? FullName { get; set; }
    public string? UserName { get; set; }
}
