namespace EvreTix.Core.Base
{
    /// <summary>
    /// Paging of a list query; Page is 1-based.
    /// </summary>
    public class PagedQueryRequest
    {
        public int Page { get; set; } = 1;
        public int Size { get; set; } = 10;
    }
}
