/*
 * Contract for turning any Exception into a message string.
 */
using System;

namespace EvbeLio.GALBEDEX.Interfaces
{
    public interface IExceptionHandler
    {
        string GetMessage(Exception ex);
    }
}
