/*
 * Logs exceptions through one static log4net logger for this class, with the message as log text
 * and the exception attached.
 */
using System;
using System.Reflection;
using log4net;
using EvbeLio.PP.Interfaces;

namespace EvbeLio.PP.Recursos
{
    public class LogService : ILogService
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public void Error(Exception ex) => Log.Error(ex?.Message, ex);
    }
}
