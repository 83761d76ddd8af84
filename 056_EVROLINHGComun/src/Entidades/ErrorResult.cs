/*
 * Wraps an array of ErrorMessage entries that are reported together.
 */
namespace EVROLIN.HG.Comun.Entidades
{
    public class ErrorResult
    {
        public ErrorMessage[] errors { get; set; }
    }
}
