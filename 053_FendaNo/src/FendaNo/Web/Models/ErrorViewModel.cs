/*
 * Carries a request id for the error view, shown only when it is non-empty.
 */
namespace FendaNo.Web.Models;

public class ErrorViewModel
{
    public string? RequestId { get; set; }

    public bool ShowRequestId => !string.IsNullOrEmpty(RequestId);
}
