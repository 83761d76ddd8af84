/*
 * Paging input whose defaults are an empty search text, page 1 and 20 items per page.
 */
namespace EvbeLio.PP.API
{
    public class QueryParams
    {
        public string Q { get; set; } = "";
        public int Page { get; set; } = 1;
        public int PageSize { get; set; } = 20;
    }
}
