namespace EvbeLio.PP.API
{
    /// <summary>
    /// Wraps a single string for requests that carry just one value.
    /// </summary>
    public class SimpleModel
    {
        public string Cadena { get; set; }
    }
}
