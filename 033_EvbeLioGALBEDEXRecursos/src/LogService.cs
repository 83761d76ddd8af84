/*
 * Sends exceptions to log4net at five levels through one static logger for this class, logging
 * each exception's message with the exception itself.
 */
using System;
using System.Reflection;
using log4net;
using EvbeLio.GALBEDEX.Interfaces;

namespace EvbeLio.GALBEDEX.Recursos
{
    public class LogService : ILogService
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// The null-conditional lets a null exception log a null message instead of throwing here.
        /// </summary>
        public void Error(Exception ex) => Log.Error(ex?.Message, ex);
        public void Debug(Exception ex) => Log.Debug(ex?.Message, ex);
        public void Fatal(Exception ex) => Log.Fatal(ex?.Message, ex);
        public void Info(Exception ex) => Log.Info(ex?.Message, ex);
        public void Warn(Exception ex) => Log.Warn(ex?.Message, ex);
    }
} 
