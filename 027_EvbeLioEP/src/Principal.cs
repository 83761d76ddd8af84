/*
 * Runs a console worker that keeps polling two database queues, process states and requests, and
 * takes turns between them on each pass. It reserves pending entries under an owner tag and hands
 * each one to a handler. The handler comes either from an assembly and class named in
 * Configuracion or from a switch on the entry's type code. CrearCertificado must run first: it
 * builds the base Certificado from app settings and also fills the static type lists and interval
 * thresholds that the loop reads. After dispatch, each pass runs periodic jobs (mass reports,
 * memory release, alerts, mail, DUE loading, continuous processes) whose pass counters exceed
 * their thresholds, then sleeps five seconds. A background thread deletes *.tmp files from the
 * temp directory at startup and then at a configured hour every few days; ControlTempV2 schedules
 * the same cleanup with a Timer.
 */
using EVROLIN.HG.BD;
using EvbeLio.Rpt.Proceso;
using log4net;
using System;
using System.Configuration;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Net;
using System.Reflection;
using System.Threading;
using EVROLIN.HG.Proceso;
using EvbeLio.AH.Proceso;
using EvbeLio.ED.Proceso;
using EvbeLio.CL.Proceso;
using EvbeLio.EO.Proceso;
using EvbeLio.HG.Modelo;
using EVROLIN.HG.Comun;
using EvbeLio.ED.Modelo;
using Meldedex.Threading;
using EvbeLio.PP.Proceso;
using EvbeLio.FD.Proceso;
using EvbeLio.FM.Modelo;
using Newtonsoft.Json;
using EvbeLio.FM.Proceso;


namespace EvbeLio.EP
{
    /// <summary>
    /// Holds only static state, so Main, CrearCertificado and the periodic helpers share the fields
    /// below without passing them around.
    /// </summary>
    class Principal
    {
        /// <summary>
        /// Set in CrearCertificado from the MultiConexion setting. When true, each dispatched entry
        /// gets a Certificado built from connection data looked up for that entry instead of the
        /// base certificate.
        /// </summary>
        private static bool bMultiConexion = false; //-- Indica si utiliza una conexion para cada uno de los usuarios

        /// <summary>
        /// Type codes passed to ProcesoEstadoBD.ListaIniciales. An empty value stops the
        /// process-state queue from being polled, because the check before polling requires a
        /// non-empty list for the current queue.
        /// </summary>
        private static string sListaProcesoTipo = "";
        /// <summary>
        /// Same role as sListaProcesoTipo for the request queue queried through PeticionBD.
        /// </summary>
        private static string sListaPeticionTipo = "";
        /// <summary>
        /// Mail interval, counted in loop passes; 0 disables it. The counter must exceed the value,
        /// so 12 makes mail run on pass 13, 26, 39 and so on, that is every 13 passes.
        /// </summary>
        private static int iCorreoReloj = 0;
        /// <summary>
        /// Alert interval in loop passes, same rule as iCorreoReloj: 0 disables, N runs the job
        /// every N+1 passes.
        /// </summary>
        private static int iAlertaReloj = 0;
        /// <summary>
        /// Memory-release interval. Unlike the other thresholds it is tested as iContador modulo
        /// this value, so it follows the wrapping pass counter instead of its own counter.
        /// </summary>
        private static int iLiberarMemoriaReloj = 0;
        /// <summary>
        /// DUE loading interval in loop passes; 0 disables it, N runs GestionarDUE every N+1
        /// passes.
        /// </summary>
        private static int iGestionarDUE = 0;
        /// <summary>
        /// Mass-report interval in qualifying passes. Its counter only advances inside the polling
        /// branch, so passes where the pool was too busy or the queue had no types do not count.
        /// </summary>
        private static int iResportesMasivos = 0;
        /// <summary>
        /// Mass reports run when this is empty, whitespace or exactly "S". It stays empty when the
        /// setting cannot be read, so a missing key leaves the feature on.
        /// </summary>
        private static string sActivarReportesMasivos = string.Empty;
        /// <summary>
        /// Continuous-process interval in loop passes; 0 disables it, N runs ProcesoContinuo every
        /// N+1 passes.
        /// </summary>
        private static int procesoContinuoReloj = 0;

        /// <summary>
        /// Machine name, set in Main. It is the first part of the owner tag and is passed as the
        /// machine to per-entry certificates in multi-connection mode.
        /// </summary>
        private static string sHost; //solo para calcular cual equipo
        /// <summary>
        /// Keeps the Timer from ControlTempV2 referenced for the life of the process; a
        /// System.Threading.Timer with no live reference can be collected and stop firing.
        /// </summary>
        private static System.Threading.Timer _timerControlTemp;

        /// <summary>
        /// Schedules Controltemp with a Timer: the first run is today at HorasElimTemp o'clock, or
        /// DiasElimTemp days later if that hour has passed, and then it repeats every DiasElimTemp
        /// days. For example, at 10:00 with hour 3 and days 3, today's 03:00 is past, so the first
        /// run is at 03:00 three days later.
        /// </summary>
        private static void ControlTempV2()
        {
            try
            {
                AppSettingsReader reader = new AppSettingsReader();
                // AppSettingsReader.GetValue throws when a key is missing or cannot be converted
                // to int. The catch at the end then logs it and no timer is created.
                int hora = (int)reader.GetValue("HorasElimTemp", typeof(int));
                int dias = (int)reader.GetValue("DiasElimTemp", typeof(int));

                DateTime ahora = DateTime.Now;
                // An hour outside 0..23 makes this DateTime constructor throw, which also ends in
                // the logging catch without scheduling.
                DateTime proxima = new DateTime(ahora.Year, ahora.Month, ahora.Day, hora, 0, 0);
                // Only one interval is added. With DiasElimTemp of 0 or less the result can still
                // lie in the past; the negative due time then makes the Timer constructor throw,
                // and the catch logs it.
                if (ahora >= proxima) proxima = proxima.AddDays(dias);

                TimeSpan dueTime = proxima - ahora;          // espera inicial exacta
                TimeSpan period = TimeSpan.FromDays(dias);   // repetir cada N días

                // The callback runs on a thread-pool thread. Its own try/catch keeps an exception
                // from leaving the callback and only logs the message.
                _timerControlTemp = new System.Threading.Timer(_ =>
                {
                    try { Controltemp(); }
                    catch (Exception ex)
                    {
                        LogManager.GetLogger("EvbeLio").Info("[Controltemp] Error: " + ex.Message);
                    }
                }, null, dueTime, period);

                Console.WriteLine($"[Controltemp] Programado para {proxima}");
            }
            catch (Exception ex)
            {
                LogManager.GetLogger("EvbeLio").Info("[Controltemp] Error al programar: " + ex.Message);
            }
        }


        /// <summary>
        /// Casts whatever Xml.Deserializar returns to T. If the object is of another type the cast
        /// throws, and inside the dispatch try that lands in the catch that marks the entry as an
        /// error.
        /// </summary>
        private static T Deserialize<T>(string xml)
        {
            return (T)Xml.Deserializar(typeof(T), xml);
        }

        /// <summary>
        /// Queues the action on ManagedThreadPool and wraps it with console timing. It prints a
        /// start line with the worker thread id, and in finally an end line with elapsed seconds to
        /// two decimals, such as 12.3456 s printed as 12.35 s.
        /// </summary>
        private static void Encolar(Action action, string detalles)
        {
            // Once queued, the action runs after this method returns. Anything the lambda captured
            // must therefore stay valid after the dispatch loop has moved on to the next entry.
            ManagedThreadPool.QueueUserWorkItem(_ =>
            {
                int tid = Thread.CurrentThread.ManagedThreadId;
                var sw = Stopwatch.StartNew();
                Console.WriteLine($"\n[Inicio Proceso] {detalles} - {tid}");
                try
                {
                    action();
                }
                catch (Exception)
                {
                    Console.WriteLine($"\n[Fin Proceso] {detalles} - {tid} ex ");
                }
                finally
                {
                    sw.Stop();
                    Console.WriteLine($"\n[Fin Proceso] {detalles} - {tid}" +
                                          $" - Tiempo: ({sw.Elapsed.TotalSeconds:F2} s)");
                }
            });
        }

        /// <summary>
        /// Starts the temp-cleanup thread, builds the base certificate and Motor, and then runs the
        /// polling loop, which has no exit in the shown code. A failure while building the
        /// certificate returns before the loop and ends the application.
        /// </summary>
        static void Main(string[] args)
        {
            var log4 = LogManager.GetLogger("EvbeLio");

            log4.Info("Inicio aplicacion");

            // Sets the protocols allowed for outgoing ServicePointManager connections across the
            // whole process, before any Motor or processor opens one.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12 |
                                                   SecurityProtocolType.Tls11 |
                                                   SecurityProtocolType.Tls;

            // Hilo en segundo plano que ejecuta Controltemp cada N dias a una hora fija
            var _controltempThread = new Thread(() =>
            {
                // Runs one cleanup as soon as the thread starts, before any schedule is computed.
                // A failure is logged and the scheduler below still starts.
                try
                {
                    Console.WriteLine($"[Controltemp] Ejecutando al iniciar...");
                    Controltemp();
                }
                catch (Exception ex)
                {
                    log4.Info($"[Controltemp] Error al iniciar: {ex}");
                    Console.WriteLine($"[Controltemp] Error al iniciar: {ex}");
                }


                int HoraEjecucion;
                int DiasEntreEjecucion;
                try
                {
                    // A missing key falls back to "3". A non-numeric value makes int.Parse throw,
                    // and the catch then resets both values to 3, even one that had already been
                    // parsed.
                    HoraEjecucion = int.Parse(ConfigurationManager.AppSettings["HorasElimTemp"] ?? "3");
                    DiasEntreEjecucion = int.Parse(ConfigurationManager.AppSettings["DiasElimTemp"] ?? "3");
                }
                catch
                {
                    HoraEjecucion = 3; // por defecto 03:00
                    DiasEntreEjecucion = 3; // por defecto cada 3 días
                }

                // Clamps bad values: an hour outside 0..23 becomes 3, and a day count of 0 or less
                // becomes 1. A step of 0 days would keep the while loop in GetNextRun from ever
                // ending.
                if (HoraEjecucion < 0 || HoraEjecucion > 23) HoraEjecucion = 3;
                if (DiasEntreEjecucion <= 0) DiasEntreEjecucion = 1;

                // Starts at today's scheduled hour and steps forward by the day count until it
                // passes now. At 01:00 with hour 3, today's 03:00 is returned; at 10:15 with hour
                // 3 and 3 days, the result is 03:00 three days later.
                DateTime GetNextRun(DateTime now)
                {
                    // --- obtener la hora programada en la fecha de hoy
                    DateTime next = now.Date.AddHours(HoraEjecucion);

                    // --- mientras sea en el pasado, sumar los días de frecuencia
                    while (next <= now)
                        next = next.AddDays(DiasEntreEjecucion);

                    // --- retorna la próxima ejecución
                    return next;
                }

                // calcular próxima ejecución
                DateTime DateTimeProximaEjecucion = GetNextRun(DateTime.Now);

                // Runs for the life of the process. The thread is a background thread, so this
                // loop never keeps the application alive on its own.
                while (true)
                {
                    try
                    {
                        DateTime now = DateTime.Now;
                        // Recomputes from now when the stored target has already passed, for
                        // example after a run or a one-minute error pause that went beyond it.
                        if (DateTimeProximaEjecucion <= now) DateTimeProximaEjecucion = GetNextRun(now);

                        TimeSpan wait = DateTimeProximaEjecucion - now;
                        log4.Info($"[Controltemp] Esperando hasta {DateTimeProximaEjecucion:yyyy-MM-dd HH:mm:ss} (en {wait}).");
                        Console.WriteLine($"[Controltemp] Esperando hasta {DateTimeProximaEjecucion:yyyy-MM-dd HH:mm:ss} (en {wait}).");

                        // Sleeps only for a positive wait. A target already reached runs
                        // immediately.
                        if (wait > TimeSpan.Zero) Thread.Sleep(wait);

                        Console.WriteLine("[Controltemp] Ejecutando... - " + DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss"));
                        Controltemp();
                        // Advances from the scheduled time, not from when the run ended, so a slow
                        // cleanup does not push the hour later. If the run went past the new
                        // target, the check at the top of the loop recomputes it.
                        DateTimeProximaEjecucion = DateTimeProximaEjecucion.AddDays(DiasEntreEjecucion);
                    }
                    catch (Exception ex)
                    {
                        // Any exception in one cycle is logged with its full text, and the
                        // one-minute pause keeps the loop from spinning while the cause persists.
                        log4.Info($"[Controltemp] Error scheduler: {ex}");
                        // evitar loop muy rápido en caso de excepción
                        Thread.Sleep(TimeSpan.FromMinutes(1));
                    }
                }
            })
            {
                // As a background thread it does not keep the process running. When Main returns
                // after a failed startup the application can exit even though this loop never
                // ends.
                IsBackground = true
            };




            _controltempThread.Start();

            Console.WriteLine("HumanoEP - Ejecucion de procesos. Ejemplo Sistemas Ltda.");

            string sPropietario;
            Certificado certificado;
            Motor MotorBD;
            try
            {
                // Machine name plus ":" plus a random number from 0 to 99998 forms the owner tag,
                // for example "HOST1:4821". The tag is written on every reservation so that
                // ListaReservados returns the entries this instance marked.
                sHost = Environment.MachineName;

                sPropietario = sHost + ":" + new Random().Next(99999).ToString();
                Console.WriteLine("Propietario = " + sPropietario);

                // Must run before the loop: besides the base certificate it fills the static type
                // lists, the interval thresholds and bMultiConexion. A missing required setting or
                // a failed decryption ends up in the catch below and stops the application.
                certificado = CrearCertificado();
                MotorBD = new Motor(certificado);
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                Console.Error.WriteLine(ex.ToString());
                Console.WriteLine("Aplicacion no inicia correctamente");
                return;
            }


            // Process definitions keyed by type code. The loop looks up each entry's code here
            // before falling back to the built-in switch.
            Configuracion Config = new Configuracion();

            // Nothing in this method sets bSalir to true, so the loop below ends only with the
            // process.
            bool bSalir = false;
            int iContador = 0;
            int iReportesMasivos = 0;
            int iCorreo = 0;
            int iAlerta = 0;
            int iGestionarDue = 0;
            int procesoContinuoContador = 0;
            // True polls the process-state queue and false the request queue. It is flipped at the
            // end of each full pass, so each queue is polled every other pass, about every ten
            // seconds plus work time.
            bool bEstadoProceso = true;
            bool bEsMostrarTareas;
            // Declared outside the loop and reassigned by each using block. The catch after
            // dispatch uses whichever instance was assigned last to write the error state.
            ProcesoEstadoBD oProcesoEstadoBD = null;
            PeticionBD oPeticionBD = null;
            // Created lazily on the first mass-report run and then reused on later runs.
            ReporteMasivoPrc reporteMasivo = null;
            while (bSalir == false)
            {
                try
                {
                    string sProceso = "";

                    // Decides whether this pass prints verbose output, every 100th value of the
                    // counter. The counter is tested before the increment: it climbs to 10000, and
                    // the next increment to 10001 resets it to 1, so after the first pass it stays
                    // in 1..10000.
                    bEsMostrarTareas = (iContador % 100) == 0;
                    iContador++;
                    if(iContador > 10000) iContador = 1;

                    // Free pool slots at the start of the pass. Polling needs more than five, so
                    // with 20 maximum and 14 active there are 6 free, polling happens, and at most
                    // 6 entries are requested.
                    int iDisponibles = ManagedThreadPool.MaxThreads - ManagedThreadPool.ActiveThreads; //Semaphore disponible
                    const int MinDisponibilidad = 5;

                    if (bEsMostrarTareas) Console.WriteLine("HumanoEP - " + sPropietario + " - " + DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss"));

                    // Polling also needs a non-empty type list for the queue chosen on this pass.
                    // When either condition fails, sProceso stays "" and the pass goes straight to
                    // the idle output and periodic jobs.
                    if (iDisponibles > MinDisponibilidad &&
                        (bEstadoProceso ? sListaProcesoTipo != "" : sListaPeticionTipo != "")) //--Hay disponibilidad y tipos configurados
                    {
                        if (bEstadoProceso == true) //-- Reserva de ProcesoEstado --------------------------------------------------------------- 
                        {
                            // Reservation takes two steps with fresh data-access objects on the
                            // base MotorBD: ListaIniciales returns a comma-separated list of
                            // pending entries, and they are then reserved under the owner tag.
                            using (oProcesoEstadoBD = new ProcesoEstadoBD(MotorBD))
                                sProceso = oProcesoEstadoBD.ListaIniciales(iDisponibles, sListaProcesoTipo); //Busca los Iniciales de process_estado
                        }
                        else // -- Reserva de SolicitudPeticion -----------------------------------------------------------------------
                        {
                            using (oPeticionBD = new PeticionBD(MotorBD))
                                sProceso = oPeticionBD.ListaIniciales(iDisponibles, sListaPeticionTipo); //Busca los Iniciales de APP_PETICION
                        }
                        if(bEsMostrarTareas) Console.WriteLine(iContador.ToString() + " Prc=" + sProceso);
                        // After Reservar stamps the candidates with the owner tag, the list is
                        // read again with ListaReservados. The second list, not the first, decides
                        // what gets dispatched.
                        if (sProceso != "")    //--Bajar Iniciales a En Ejecucion y apuntar en Propietario
                        {
                            if (bEstadoProceso == true)
                            {
                                using (oProcesoEstadoBD = new ProcesoEstadoBD(MotorBD))
                                {
                                    oProcesoEstadoBD.Reservar(sProceso, sPropietario);
                                    sProceso = oProcesoEstadoBD.ListaReservados(iDisponibles, sListaProcesoTipo, sPropietario);
                                }
                            }
                            else
                            {
                                using (oPeticionBD = new PeticionBD(MotorBD))
                                {
                                    oPeticionBD.Reservar(sProceso, sPropietario);
                                    sProceso = oPeticionBD.ListaReservados(iDisponibles, sListaPeticionTipo, sPropietario);
                                }
                            }
                        }
                        if (sProceso != "")  //--Bajar Reservados a Procesar
                        {
                            Certificado oCertificadoTemp;
                            long Prc;
                            string ProcesoTipoDes;
                            string sUsuario = "";
                            // Each entry is "id-typeCode-user", optionally followed by "-ip". For
                            // example, "1532-LQ-user1" gives Prc 1532, type LQ, user user1 and an
                            // empty IP.
                            string[] aParam = sProceso.Split(',');   //Lista de procesos por procesar

                            for (var i = 0; i < aParam.Length; i++)  //--Poner en Ejecucion todos en la lista
                            {
                                oCertificadoTemp = null;
                                string sIP = "";

                                // This parsing runs outside the per-entry try. A malformed entry
                                // throws to the outer loop catch, which skips the remaining
                                // entries, the periodic jobs, the sleep and the queue toggle, so
                                // the next pass starts at once on the same queue.
                                Prc = long.Parse(aParam[i].Split('-')[0]);
                                ProcesoTipoDes = aParam[i].Split('-')[1];
                                sUsuario = aParam[i].Split('-')[2];
                                if (aParam[i].Split('-').Length > 3)
                                    sIP = aParam[i].Split('-')[3];




                                try
                                {
                                    // In multi-connection mode the entry's connection code is
                                    // looked up, its stored connection data loaded, and its
                                    // password decrypted with the same key string used for the
                                    // configured password. Provider and database type still come
                                    // from the base certificate.
                                    if (bMultiConexion)
                                    {
                                        string sClaveBD = "CLAVE_ENCRIPTACION";
                                        string sCodConexion;
                                        if (bEstadoProceso == true)
                                        {
                                            using (oProcesoEstadoBD = new ProcesoEstadoBD(MotorBD))
                                            {
                                                sCodConexion = oProcesoEstadoBD.CodConexion(Prc);
                                                oProcesoEstadoBD.InfoConexion(sCodConexion);
                                                oCertificadoTemp = new Certificado(oProcesoEstadoBD.UsuarioBD, SeguridadBD.Desencriptar(oProcesoEstadoBD.ClaveBD, sClaveBD), oProcesoEstadoBD.ConexionBD, certificado.ProveedorBD, certificado.TipoBD, sCodConexion, sHost, string.Empty, string.Empty);
                                            }
                                        }
                                        else
                                        {
                                            using (oPeticionBD = new PeticionBD(MotorBD))
                                            {
                                                sCodConexion = oPeticionBD.CodConexion(Prc);
                                                oPeticionBD.InfoConexion(sCodConexion);
                                                oCertificadoTemp = new Certificado(oPeticionBD.UsuarioBD, SeguridadBD.Desencriptar(oPeticionBD.ClaveBD, sClaveBD), oPeticionBD.ConexionBD, certificado.ProveedorBD, certificado.TipoBD, sCodConexion, sHost, string.Empty, string.Empty);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // In single-connection mode this is the same object as the
                                        // base certificate. The two assignments below therefore
                                        // also change the base certificate's user and IP to those
                                        // of the current entry.
                                        oCertificadoTemp = certificado;
                                    }
                                    // -- atributos de Certificado
                                    oCertificadoTemp.Usuario = sUsuario;
                                    oCertificadoTemp.UsuarioIP = sIP;

                                    // Takes a separate copy of the connection fields for queued
                                    // work. Later entries reassign oCertificadoTemp, and may
                                    // change the shared base object, but each job keeps the user
                                    // and IP it was dispatched with.
                                    Certificado certificadoHilo = new Certificado(oCertificadoTemp.UsuarioBD, oCertificadoTemp.ClaveBD, oCertificadoTemp.ConexionBD, oCertificadoTemp.ProveedorBD, oCertificadoTemp.TipoBD, oCertificadoTemp.Entidad, oCertificadoTemp.Maquina, oCertificadoTemp.UsuarioIP, oCertificadoTemp.UsuarioIPSalida, oCertificadoTemp.CodEmpresa);
                                    certificadoHilo.Usuario = sUsuario;
                                    certificadoHilo.UsuarioIP = sIP;

                                    try
                                    {
                                        // Motor2 serves the synchronous steps on this thread:
                                        // reading parameters, stamping the start date,
                                        // configured-class processes, the AO branch, and the
                                        // report factories in AP5, PR5 and GC. The queued jobs
                                        // otherwise build their own motorLocal.
                                        Motor Motor2 = new Motor(oCertificadoTemp);
                                        string sParamXML;

                                        if (bEstadoProceso == true) //---------------------------------------ProcesoEstado
                                        {
                                            using (oProcesoEstadoBD = new ProcesoEstadoBD(Motor2))
                                            {
                                                // Reads the payload and records the start before any
                                                // handler is chosen, so an entry whose dispatch
                                                // fails afterwards already has a start date. For
                                                // most types the payload is XML; AFM and PFM parse
                                                // it as JSON.
                                                sParamXML = oProcesoEstadoBD.ParamXML(Prc);
                                                oProcesoEstadoBD.ActualizarFechaIni(Prc);
                                            }
                                        }
                                        else //--------------------------------------------------------------SolicitudPeticion
                                        {
                                            using (oPeticionBD = new PeticionBD(Motor2))
                                            {
                                                sParamXML = oPeticionBD.ParamXML(Prc);
                                                oPeticionBD.ActualizarFechaIni(Prc);
                                            }
                                        }


                                        // A type code found in Configuracion.Procesos wins over
                                        // the built-in switch. The switch below runs only for
                                        // codes with no entry there.
                                        Proceso proceso = Config.Procesos[ProcesoTipoDes];
                                        if (proceso != null)
                                        {
                                            Console.WriteLine($"{sPropietario} Inicio Proceso = {aParam[i]}");

                                            // Loads the assembly named by Ensamblado plus ".dll",
                                            // then creates Clase through a constructor taking one
                                            // Motor, and casts it to IProceso. If the class is
                                            // missing, GetType returns null and
                                            // Activator.CreateInstance throws, which reaches the
                                            // catch that marks the entry as an error.
                                            Assembly NuevosProcesos = Assembly.LoadFrom(proceso.Ensamblado + ".dll");
                                            Type miType = NuevosProcesos.GetType(proceso.Clase);
                                            object[] oParam = new object[] { Motor2 };
                                            IProceso iReporte = (IProceso)Activator.CreateInstance(miType, oParam);
                                            // Inicializar runs synchronously here; only Ejecutar
                                            // is queued. It goes straight onto the pool without
                                            // Encolar's start and end lines or timing.
                                            iReporte.Inicializar(Prc, sParamXML);
                                            ManagedThreadPool.QueueUserWorkItem(iReporte.Ejecutar);


                                        }
                                        else //--No existe en Configuracion.Procesos
                                        {
                                            // Declared per entry inside the loop and captured by
                                            // the case lambdas, which set it on the worker thread.
                                            // codProcesoLocal copies Prc because Prc is declared
                                            // outside the for loop and would hold a later entry's
                                            // id by the time a queued job reads it.
                                            Motor motorLocal = null;
                                            long codProcesoLocal = Prc;

                                            // Label for Encolar's console lines: owner tag, type
                                            // code, the raw entry and the database user of the
                                            // job's certificate.
                                            string sProcesando = sPropietario + " - " + ProcesoTipoDes + " " + aParam[i] +
                                                                  " -  " + certificadoHilo.UsuarioBD;
                                            switch (ProcesoTipoDes)
                                            {
                                                // The parameters are deserialized on this thread, so
                                                // a bad payload is marked as an error before
                                                // anything is queued. The overload with an employee
                                                // range is used only when both bounds are above
                                                // zero; for example, Ini 100 and Fin 0 use the
                                                // overload without the range.
                                                case "LQ":
                                                    {
                                                        ParamEvaluador Param = Deserialize<ParamEvaluador>(sParamXML);

                                                        Encolar(() =>
                                                        {
                                                            motorLocal = new Motor(certificadoHilo);

                                                            using (LiquidadorPrc liquidador = new LiquidadorPrc(motorLocal))
                                                            {
                                                                if (Param.CodEmpleadoIni > 0 && Param.CodEmpleadoFin > 0)
                                                                    liquidador.IniciarLiquidarProceso(Param.Opcion, Param.Lista,
                                                                                            Param.CodNomina, Param.CodProcesoLiquidacionDet,
                                                                                            Param.IniciarEn, Param.Erroneos, Param.CodEmpleadoIni,
                                                                                            Param.CodEmpleadoFin, codProcesoLocal);
                                                                else
                                                                    liquidador.IniciarLiquidarProceso(Param.Opcion, Param.Lista,
                                                                                                        Param.CodNomina,
                                                                                                        Param.CodProcesoLiquidacionDet,
                                                                                                        Param.IniciarEn,
                                                                                                        Param.Erroneos,
                                                                                                        codProcesoLocal);
                                                                liquidador.Liquidar();
                                                            }
                                                        }, sProcesando);
                                                        break;
                                                    }
                                                // Costing: initialized with the entry id, the
                                                // costing code, the option and the list, then
                                                // LiquidarCosteo runs in the same queued job. The
                                                // two extra constructor arguments are null.
                                                case "CL":
                                                    {
                                                        ParamCosteoProceso paramCosteo = Deserialize<ParamCosteoProceso>(sParamXML);

                                                        Encolar(() =>
                                                        {
                                                            motorLocal = new Motor(certificadoHilo);

                                                            using (EvaluadorProPrc costeador = new EvaluadorProPrc(motorLocal, null,
                                                                null))
                                                            {
                                                                costeador.IniciarCosteoProceso(codProcesoLocal, paramCosteo.CodCosteoProceso,
                                                                    paramCosteo.Opcion, paramCosteo.Lista);
                                                                costeador.LiquidarCosteo();
                                                            }
                                                        }, sProcesando);
                                                        break;

                                                    }
                                                // Builds FiaPrc with the ten period and grouping
                                                // parameters from ParamFia and then calls Generar.
                                                case "FIA":
                                                    {
                                                        ParamFia param3 = Deserialize<ParamFia>(sParamXML);

                                                        Encolar(() =>
                                                        {
                                                            motorLocal = new Motor(certificadoHilo);

                                                            using (FiaPrc f = new FiaPrc(motorLocal))
                                                            {
                                                                f.IniciarFIA(codProcesoLocal, param3.Periodo, param3.Modo, param3.GrupoEsquema,
                                                                 param3.GrupoProcedencia, param3.BaseGrupo, param3.PeriodoProceso, param3.CodTipoPlanilla,
                                                                 param3.SecFormularioRef, param3.PlanillaAdicional);
                                                                f.Generar();
                                                            }
                                                        }, sProcesando);
                                                        break;
                                                    }
                                                // Initializes with the payroll code and
                                                // CorrerFrecuencia, then runs the confirmation in
                                                // the same job.
                                                case "CF":
                                                    {
                                                        ParamConfirmacion param4 = Deserialize<ParamConfirmacion>(sParamXML);

                                                        Encolar(() =>
                                                        {
                                                            motorLocal = new Motor(certificadoHilo);

                                                            using (var prcConfirmarNomina = new ConfirmarNominaPrc(motorLocal))
                                                            {
                                                                prcConfirmarNomina.InicializarConfirmacionNomina(codProcesoLocal,
                                                                    param4.CodNomina, param4.CorrerFrecuencia);
                                                                prcConfirmarNomina.EjecutarConfirmacion();
                                                            }
                                                        }, sProcesando);
                                                        break;
                                                    }
                                                // Same body as PR5. The report class comes from
                                                // namespace "EvbeLio.Rpt." plus Modulo (Modulo "HG"
                                                // gives "EvbeLio.Rpt.HG") and from Tipo. The report
                                                // receives Motor2, built on the dispatch thread,
                                                // while the factory itself uses motorLocal; AP3
                                                // differs by passing motorLocal.
                                                case "AP5":
                                                    {
                                                        ParamPeticion Param2 = Deserialize<ParamPeticion>(sParamXML);

                                                        Encolar(() =>
                                                        {
                                                            motorLocal = new Motor(certificadoHilo);

                                                            using (CrearObjetoReporte PrcMenu = new CrearObjetoReporte(motorLocal))
                                                            {
                                                                EVROLIN.HG.Proceso.IArchivosPLanos iReporte = PrcMenu.ObtenerInstanciaDinamica(("EvbeLio.Rpt." + Param2.Modulo), Param2.Tipo, Motor2);
                                                                // The nested ParamXML and CodPeticion inside
                                                                // ParamPeticion are passed on, not the outer payload
                                                                // or the entry id.
                                                                iReporte.Inicializar(Param2.ParamXML, Param2.CodPeticion, Param2.CterEspeciales, Param2.ArchivoBase);
                                                                iReporte.Ejecutar();
                                                            }
                                                        }, sProcesando);

                                                        break;
                                                    }
                                                // Same code path as AP5, including the use of Motor2
                                                // for the report instance.
                                                case "PR5":
                                                    {
                                                        ParamPeticion Param2 = Deserialize<ParamPeticion>(sParamXML);

                                                        Encolar(() =>
                                                        {
                                                            motorLocal = new Motor(certificadoHilo);

                                                            using (CrearObjetoReporte PrcMenu = new CrearObjetoReporte(motorLocal))
                                                            {
                                                                EVROLIN.HG.Proceso.IArchivosPLanos iReporte = PrcMenu.ObtenerInstanciaDinamica(("EvbeLio.Rpt." + Param2.Modulo), Param2.Tipo, Motor2);
                                                                iReporte.Inicializar(Param2.ParamXML, Param2.CodPeticion, Param2.CterEspeciales, Param2.ArchivoBase);
                                                                iReporte.Ejecutar();
                                                            }
                                                        }, sProcesando);

                                                        break;
                                                    }
                                                // The module is fixed to "EvbeLio.Rpt.HG", and the
                                                // factory is the gestor variant. It receives the
                                                // stored SQL text from ConsultaSQL.Data along with
                                                // the request code, special characters and base
                                                // file.
                                                case "GC":
                                                    {
                                                        ParamGestorConsulta ParamGC = Deserialize<ParamGestorConsulta>(sParamXML);

                                                        Encolar(() =>
                                                        {
                                                            motorLocal = new Motor(certificadoHilo);

                                                            using (CrearObjetoReporte PrcMenu = new CrearObjetoReporte(motorLocal))
                                                            {
                                                                EVROLIN.HG.Proceso.IArchivosPLanosGestorConsulta iReporte = PrcMenu.ObtenerInstanciaDinamicaGestor("EvbeLio.Rpt." + "HG", ParamGC.Tipo, Motor2);
                                                                iReporte.Inicializar(ParamGC.pCodPeticion, ParamGC.CterEspeciales, ParamGC.ArchivoBase, ParamGC.ConsultaSQL.Data);
                                                                iReporte.Ejecutar();
                                                            }
                                                        }, sProcesando);

                                                        break;
                                                    }
                                                // Imports the file identified by CodArchivo using
                                                // the separator, action, group, item and optional
                                                // XML parameters, all under this entry's id.
                                                case "IMP":
                                                    {
                                                        ParamImportar ParamImp = Deserialize<ParamImportar>(sParamXML);

                                                        Encolar(() =>
                                                        {
                                                            motorLocal = new Motor(certificadoHilo);

                                                            using (ImportarDatosPrc ImportarPrc = new ImportarDatosPrc(motorLocal))
                                                            {

                                                                ImportarPrc.Inicializar(ParamImp.CodArchivo, ParamImp.Separador,
                                                                    codProcesoLocal,
                                                                    ParamImp.Accion, ParamImp.CodProcesoGrupo,
                                                                    ParamImp.Item, ParamImp.ParamOpcionalesXML);

                                                                ImportarPrc.Ejecutar();
                                                            }
                                                        }, sProcesando);

                                                        break;
                                                    }
                                                // ATM and TTM share ParamTraslado and
                                                // TrasladoMasivoPrc but call different pairs:
                                                // Iniciar then Generar here, IniciarTraslados then
                                                // AplicarTraslados in TTM.
                                                case "ATM":
                                                    {
                                                        //--Aplicar Traslado Masivo
                                                        ParamTraslado paramTras = Deserialize<ParamTraslado>(sParamXML);

                                                        Encolar(() =>
                                                        {
                                                            motorLocal = new Motor(certificadoHilo);

                                                            using (var prcTrasladoMasivo = new TrasladoMasivoPrc(motorLocal))
                                                            {
                                                                prcTrasladoMasivo.Iniciar(paramTras.CodTrasladoMasivo);
                                                                prcTrasladoMasivo.Generar();
                                                            }
                                                        }, sProcesando);

                                                        break;

                                                    }

                                                // Second path on TrasladoMasivoPrc, keyed by the
                                                // same CodTrasladoMasivo, that applies the transfers
                                                // instead of generating them.
                                                case "TTM":
                                                    {
                                                        //--Traslado Masivo
                                                        ParamTraslado paramTras = Deserialize<ParamTraslado>(sParamXML);

                                                        Encolar(() =>
                                                        {
                                                            motorLocal = new Motor(certificadoHilo);

                                                            using (var prcTrasladoMasivo = new TrasladoMasivoPrc(motorLocal))
                                                            {
                                                                prcTrasladoMasivo.IniciarTraslados(paramTras.CodTrasladoMasivo);
                                                                prcTrasladoMasivo.AplicarTraslados();
                                                            }
                                                        }, sProcesando);
                                                        break;
                                                    }
                                                // Initializes with payroll, option and list under
                                                // this entry's id, then runs the deletion in the
                                                // same job.
                                                case "BL":
                                                    {
                                                        //--Borrar Liquidacion
                                                        ParamBorrarLiquidacion paramBL = Deserialize<ParamBorrarLiquidacion>(sParamXML);

                                                        Encolar(() =>
                                                        {
                                                            motorLocal = new Motor(certificadoHilo);

                                                            using (var prcBorrarLiquidacion = new BorrarLiquidacionPrc(motorLocal))
                                                            {
                                                                prcBorrarLiquidacion.InicializarBorrarLiquidacion(codProcesoLocal, paramBL.CodNomina, paramBL.Opcion, paramBL.Lista);
                                                                prcBorrarLiquidacion.EjecutarBorrarLiquidacion();
                                                            }
                                                        }, sProcesando);

                                                        break;
                                                    }
                                                // Only the period is passed from the parameters,
                                                // plus the entry id.
                                                case "GCO":
                                                    {
                                                        ParamCompensatorioProceso paramGCO = Deserialize<ParamCompensatorioProceso>(sParamXML);

                                                        Encolar(() =>
                                                        {
                                                            motorLocal = new Motor(certificadoHilo);

                                                            using (var prcCompensatorioProceso = new CompensatorioProcesoPrc(motorLocal))
                                                            {
                                                                prcCompensatorioProceso.Inicializar(codProcesoLocal, paramGCO.Periodo);
                                                                prcCompensatorioProceso.Ejecutar();
                                                            }
                                                        }, sProcesando);

                                                        break;
                                                    }
                                                // Passes the enjoyment type, liquidation date,
                                                // percentage and the three administrative-act fields
                                                // through unchanged.
                                                case "DCO":
                                                    {
                                                        ParamCompensatorioDisfrute paramDCO = Deserialize<ParamCompensatorioDisfrute>(sParamXML);

                                                        Encolar(() =>
                                                        {
                                                            motorLocal = new Motor(certificadoHilo);

                                                            using (var prcCompensatorioDisfrute = new CompensatorioDisfrutePrc(motorLocal))
                                                            {
                                                                prcCompensatorioDisfrute.Inicializar(codProcesoLocal, paramDCO.TipoDisfrute
                                                                    , paramDCO.FechaLiquidacion, paramDCO.Porcentaje
                                                                    , paramDCO.CodActoAdministrativo, paramDCO.ActoAdministrativoFecha
                                                                    , paramDCO.ActoAdministrativoNumero);
                                                                prcCompensatorioDisfrute.Ejecutar();
                                                            }
                                                        }, sProcesando);

                                                        break;
                                                    }
                                                // VC and VCR share VacacionesColectivasPrc. This
                                                // branch initializes with the vacation code, the
                                                // employee and the state, then calls Ejecutar.
                                                case "VC":
                                                    {
                                                        ParamVacacionesColectivas paramVC = Deserialize<ParamVacacionesColectivas>(sParamXML);

                                                        Encolar(() =>
                                                        {
                                                            motorLocal = new Motor(certificadoHilo);

                                                            using (var prcVacacionesColectivas = new VacacionesColectivasPrc(motorLocal))
                                                            {
                                                                prcVacacionesColectivas.Inicializar(codProcesoLocal
                                                                                                    , paramVC.CodVacacionesColectivas
                                                                                                    , paramVC.CodEmpleado
                                                                                                    , paramVC.Estado);
                                                                prcVacacionesColectivas.Ejecutar();
                                                            }
                                                        }, sProcesando);
                                                        break;
                                                    }
                                                // Reverse path: only the collective-vacation code is
                                                // needed, and Reversar runs after
                                                // InicializarReversar.
                                                case "VCR":
                                                    {
                                                        ParamVacacionesReversar paramVCR = Deserialize<ParamVacacionesReversar>(sParamXML);

                                                        Encolar(() =>
                                                        {
                                                            motorLocal = new Motor(certificadoHilo);

                                                            using (var prcVacacionesColectivas = new VacacionesColectivasPrc(motorLocal))
                                                            {
                                                                prcVacacionesColectivas.InicializarReversar(codProcesoLocal, paramVCR.CodVacacionesColectivas);
                                                                prcVacacionesColectivas.Reversar();
                                                            }
                                                        }, sProcesando);

                                                        break;
                                                    }
                                                // No deserialization here: the raw payload goes to
                                                // the processor together with the entry id.
                                                case "FD":
                                                    {
                                                        Encolar(() =>
                                                        {
                                                            motorLocal = new Motor(certificadoHilo);

                                                            using (var prcFirmaDigital = new FirmaDigitalGestionarPrc(motorLocal))
                                                            {
                                                                prcFirmaDigital.Inicializar(sParamXML,
                                                                    codProcesoLocal);
                                                                prcFirmaDigital.GestionarPeticion();
                                                            }
                                                        }, sProcesando);


                                                        break;
                                                    }
                                                // Runs on the dispatch thread with Motor2 and is not
                                                // queued, so the loop waits for it, and an exception
                                                // reaches the catch that marks the entry as an
                                                // error. Only InicializarRetiroAusencia is called in
                                                // this branch.
                                                case "AO":
                                                    {
                                                        // ---AusenciasOcurrencias
                                                        using (var prcCargoDepOcurrencias = new CargoDepOcurrenciaPrc(Motor2))
                                                        {
                                                            prcCargoDepOcurrencias.InicializarRetiroAusencia(sParamXML, codProcesoLocal);
                                                        }

                                                        break;
                                                    }
                                                // Configures the depuration with its code and
                                                // cut-off date, then calls EjecutarInicioProceso
                                                // with a null argument.
                                                case "DPI":
                                                    {
                                                        //--Depuracion de planta
                                                        ParamDepuracionProcesoInicio paramDPI = Deserialize<ParamDepuracionProcesoInicio>(sParamXML);

                                                        Encolar(() =>
                                                        {
                                                            motorLocal = new Motor(certificadoHilo);

                                                            using (var prcDepuracionPlanta = new DepuracionPlantaProcesoPrc(motorLocal))
                                                            {
                                                                prcDepuracionPlanta.ConfigurarInicioProceso(codProcesoLocal, paramDPI.CodDepuracionProceso, paramDPI.FechaCorte);
                                                                prcDepuracionPlanta.EjecutarInicioProceso(null);
                                                            }
                                                        }, sProcesando);

                                                        break;

                                                    }
                                                // Assigns the evaluation identified by CodEvaluacion
                                                // under this entry's id, then starts it.
                                                case "AED":
                                                    {
                                                        //--Asignar Evaluacion
                                                        ParamAsignacion paramAED = Deserialize<ParamAsignacion>(sParamXML);

                                                        Encolar(() =>
                                                        {
                                                            motorLocal =
                                                                new Motor(certificadoHilo);

                                                            using (var prcEvaluacion = new EvaluacionPrc(motorLocal))
                                                            {
                                                                prcEvaluacion.InicializarAsignacion(codProcesoLocal, paramAED.CodEvaluacion);
                                                                prcEvaluacion.IniciarEvaluacion();
                                                            }
                                                        }, sProcesando);

                                                        break;

                                                    }
                                                // Updates the evaluation for the listed employees
                                                // through EvaluacionEmpleado2Prc.
                                                case "EDAC":
                                                    {
                                                        ParamActualizacion paramEDAC = Deserialize<ParamActualizacion>(sParamXML);

                                                        Encolar(() =>
                                                        {
                                                            motorLocal =
                                                                new Motor(certificadoHilo);

                                                            using (var prcOperacion = new EvaluacionEmpleado2Prc(motorLocal))
                                                            {
                                                                prcOperacion.InicializarActualizacion(codProcesoLocal, paramEDAC.CodEvaluacion, paramEDAC.ListaEmpleados);
                                                                prcOperacion.ActualizarDocentesAnual();
                                                            }
                                                        }, sProcesando);

                                                        break;
                                                    }
                                                // Same processor class as EDAC, but takes the
                                                // evaluator path with dependency, evaluator, change
                                                // reason and change date.
                                                case "EDACE":
                                                    {
                                                        ParamActualizacionEvaluador paramEDACEV = Deserialize<ParamActualizacionEvaluador>(sParamXML);

                                                        Encolar(() =>
                                                        {
                                                            motorLocal =
                                                                new Motor(certificadoHilo);

                                                            using (var prcOperacion = new EvaluacionEmpleado2Prc(motorLocal))
                                                            {
                                                                prcOperacion.InicializarActualizacionEvaluador(codProcesoLocal, paramEDACEV.CodEvaluacion, paramEDACEV.CodDependencia, paramEDACEV.CodEvaluador, paramEDACEV.CodMotivoCambio, paramEDACEV.FechaCambio);
                                                                prcOperacion.EjecutarActualizacionEvaluador();
                                                            }
                                                        }, sProcesando);

                                                        break;
                                                    }
                                                // The raw payload goes to
                                                // EjecutarAlertaArchivoParametros, and
                                                // EjecutarAlertaArchivo then runs with a null
                                                // argument.
                                                case "ALE":
                                                    {
                                                        //--Alertas
                                                        Encolar(() =>
                                                        {
                                                            motorLocal = new Motor(certificadoHilo);

                                                            using (var prcOperacion = new AlertaPrc(motorLocal))
                                                            {
                                                                prcOperacion.EjecutarAlertaArchivoParametros(codProcesoLocal, sParamXML);
                                                                prcOperacion.EjecutarAlertaArchivo(null);
                                                            }
                                                        }, sProcesando);

                                                        break;
                                                    }
                                                // Replaces the current evaluator with the new one
                                                // for the given evaluation through
                                                // EvaluacionEmpleado3Prc.
                                                case "AMEG":
                                                    {
                                                        ParamActualizacionEvaluadorGerentes paramAMEG = Deserialize<ParamActualizacionEvaluadorGerentes>(sParamXML);

                                                        Encolar(() =>
                                                        {
                                                            motorLocal =
                                                                new Motor(certificadoHilo);

                                                            using (var prcOperacion = new EvaluacionEmpleado3Prc(motorLocal))
                                                            {
                                                                prcOperacion.InicializarActualizacionGerentes(codProcesoLocal, paramAMEG.CodEvaluacion, paramAMEG.CodEvaluadorActual, paramAMEG.CodEvaluadorNuevo);
                                                                prcOperacion.EjecutarActualizacionGerentes();
                                                            }
                                                        }, sProcesando);
                                                        break;
                                                    }
                                                // This type's payload is parsed as JSON with
                                                // Newtonsoft, not with the XML helper. A parse
                                                // failure here marks the entry as an error before
                                                // anything is queued.
                                                case "AFM":
                                                    {
                                                        //Deserializas el json de la petición FM
                                                        PeticionFM peticionFM = JsonConvert.DeserializeObject<PeticionFM>(sParamXML);

                                                        Encolar(() =>
                                                        {
                                                            motorLocal =
                                                                new Motor(certificadoHilo);

                                                            // The file processor is resolved by the class name
                                                            // in the request and initialized with the entry id,
                                                            // parameters, special characters and base file.
                                                            // GestionarInstanciaPrc and the resolved processor
                                                            // are not in using blocks here.
                                                            var gestor = new GestionarInstanciaPrc();

                                                            var proc = gestor.ObtenerInstanciaArchivo(peticionFM.Clase, motorLocal);

                                                            proc.Inicializar(codProcesoLocal, peticionFM.Parametros, peticionFM.CterEspeciales, peticionFM.ArchivoBase);
                                                            proc.Ejecutar();
                                                        }, sProcesando);
                                                        break;
                                                    }

                                                // JSON payload as in AFM, resolved through
                                                // ObtenerInstanciaProceso and initialized with only
                                                // the entry id and parameters.
                                                case "PFM":
                                                    {
                                                        //Deserializas el json del proceso FM
                                                        ProcesoFM procesoFM = JsonConvert.DeserializeObject<ProcesoFM>(sParamXML);

                                                        Encolar(() =>
                                                        {
                                                            motorLocal =
                                                                new Motor(certificadoHilo);

                                                            var gestor = new GestionarInstanciaPrc();

                                                            var proc = gestor.ObtenerInstanciaProceso(procesoFM.Clase, motorLocal);

                                                            proc.Inicializar(codProcesoLocal, procesoFM.Parametros);
                                                            proc.Ejecutar();
                                                        }, sProcesando);
                                                        break;
                                                    }

                                                // Unlike the other cases, the XML is deserialized
                                                // inside the queued job. A bad payload fails on the
                                                // worker thread, where Encolar swallows it, instead
                                                // of marking the entry as an error.
                                                case "ICAC":
                                                    {
                                                        Encolar(() =>
                                                        {
                                                            motorLocal =
                                                                new Motor(certificadoHilo);

                                                            using (var icacPrc = new EvbeLio.CL.Proceso.InteresesCesantiasPrc(motorLocal))
                                                            {
                                                                var parametros = (EvbeLio.CL.Modelo.IntCesAsignarParam)Xml.Deserializar(typeof(EvbeLio.CL.Modelo.IntCesAsignarParam), sParamXML);
                                                                icacPrc.IniciarAsignacion(codProcesoLocal, parametros);
                                                                icacPrc.Asignar();
                                                            }
                                                        }, sProcesando);
                                                        break;
                                                    }
                                                // Same as AP5, except that the report instance
                                                // receives motorLocal, built inside the queued job,
                                                // instead of Motor2.
                                                case "AP3":
                                                    {
                                                        ParamPeticion Param2 = Deserialize<ParamPeticion>(sParamXML);

                                                        Encolar(() =>
                                                        {
                                                            motorLocal = new Motor(certificadoHilo);

                                                            using (CrearObjetoReporte PrcMenu = new CrearObjetoReporte(motorLocal))
                                                            {
                                                                EVROLIN.HG.Proceso.IArchivosPLanos iReporte = PrcMenu.ObtenerInstanciaDinamica(("EvbeLio.Rpt." + Param2.Modulo), Param2.Tipo, motorLocal);
                                                                iReporte.Inicializar(Param2.ParamXML, Param2.CodPeticion, Param2.CterEspeciales, Param2.ArchivoBase);
                                                                iReporte.Ejecutar();
                                                            }
                                                        }, sProcesando);

                                                        break;
                                                    }
                                                // An unknown code is only printed. No state change
                                                // is written here, so the entry keeps the start date
                                                // stamped above.
                                                default:
                                                    {
                                                        Console.WriteLine("ProcesoTipo no implementado " + ProcesoTipoDes);
                                                        break;
                                                    }
                                            }

                                        }



                                        // Progress mark per dispatched entry: the pass counter and
                                        // the free-slot count measured at the start of the pass.
                                        Console.Write($"{iContador}td={iDisponibles} ");

                                    }
                                    catch (Exception ex)
                                    {
                                        // Catches failures while reading parameters, deserializing
                                        // on this thread, loading configured classes or running
                                        // AO. The full exception text is stored as the entry's
                                        // error: state "E" for process states,
                                        // enumPeticionEstado.Error for requests.
                                        UtilHG.EventoCatch(ex);
                                        if (bEstadoProceso == true)
                                            oProcesoEstadoBD.CambiarEstadoFinal(Prc, "E", ex.ToString(), 0);
                                        else
                                            oPeticionBD.CambiarEstado(Prc, enumPeticionEstado.Error, ex.ToString());

                                    }
                                }

                                catch (Exception ex)
                                {
                                    // Catches failures in building the per-entry certificate or in
                                    // the error write above. These are only logged, the loop moves
                                    // on to the next entry, and no state is written for this one.
                                    UtilHG.EventoCatch(ex);
                                    Console.Error.WriteLine(ex.ToString());
                                }
                            }
                        }

                        // Lives inside the polling branch, so mass reports advance only on passes
                        // that met the free-slot and type-list checks, for either queue.
                        if (string.IsNullOrWhiteSpace(sActivarReportesMasivos) || sActivarReportesMasivos.Equals("S"))
                        {
                            try
                            {
                                if (iResportesMasivos != 0)
                                {
                                    iReportesMasivos++;
                                    // With resportesMasivos 10, the counter reaches 11 on the
                                    // eleventh qualifying pass, resets to 0, and the automatic
                                    // reports run synchronously on the loop thread.
                                    if (iReportesMasivos > iResportesMasivos)
                                    {
                                        iReportesMasivos = 0;

                                        if (reporteMasivo == null)
                                            reporteMasivo = new ReporteMasivoPrc(MotorBD);
                                        reporteMasivo.EjecutarAutomaticos();
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                UtilHG.EventoCatch(ex);
                                Console.Error.WriteLine(ex.ToString());
                            }
                        }
                    }

                    // sProceso is also "" when polling was skipped, so a busy pool shows up the
                    // same way as an empty queue.
                    if (sProceso == "")
                    {
                        if(bEsMostrarTareas)
                            Console.WriteLine("En espera...");

                        else
                        {
                            Console.Write(".");
                        }
                    }

                    #region "Procesos adicionales"
                    //Estos procesos se ejecutan cada vez que se en el reloj adicional

                    if (iLiberarMemoriaReloj != 0)
                    {
                        // Uses the wrapping pass counter. A value that divides 10000 keeps the
                        // spacing even; with 3000, collections happen at 3000, 6000 and 9000, and
                        // after the reset to 1 the next one comes at 3000 again, 4000 passes
                        // later.
                        if (iContador % iLiberarMemoriaReloj == 0)
                        {
                            DateTime dt = DateTime.Now;
                            // Waiting for finalizers after the collection means the printed time
                            // covers both steps.
                            GC.Collect();
                            GC.WaitForPendingFinalizers();
                            TimeSpan diff = DateTime.Now - dt;
                            Console.Write("Memoria liberada, Tiempo Segundos={0} ", diff.TotalSeconds);
                        }
                    }

                    // The periodic jobs below run synchronously on the loop thread, one after
                    // another. A slow job delays the next poll by its full duration.
                    if (iAlertaReloj != 0)
                    {
                        iAlerta++;
                        if (iAlerta > iAlertaReloj)
                        {
                            iAlerta = 0;
                            EnviarProcesarAlertas(MotorBD);
                        }

                    }

                    if (iCorreoReloj != 0)
                    {
                        iCorreo++;
                        if (iCorreo > iCorreoReloj)
                        {
                            iCorreo = 0;
                            EnviarCorreo(MotorBD);
                        }

                    }
                    if (iGestionarDUE != 0)
                    {
                        iGestionarDue++;
                        if (iGestionarDue > iGestionarDUE)
                        {
                            iGestionarDue = 0;
                            GestionarDUE(MotorBD);
                        }
                    }

                    if (procesoContinuoReloj != 0)
                    {
                        procesoContinuoContador++;
                        if (procesoContinuoContador > procesoContinuoReloj)
                        {
                            procesoContinuoContador = 0;
                            ProcesoContinuo(MotorBD);
                        }
                    }

                    // Fixed five-second pause per pass, so intervals in passes convert roughly to
                    // seconds: a threshold of 11 runs a job about every 60 seconds plus the work
                    // time.
                    System.Threading.Thread.Sleep(5 * 1000);

                    // Switches queues for the next pass. The switch is skipped when a pass ends in
                    // the outer catch, so that queue is polled again.
                    bEstadoProceso = !bEstadoProceso;
                    #endregion //-"Procesos adicionales"
                }
                catch (Exception ex)
                {
                    // A failed pass is logged and the loop continues at once, without the
                    // five-second sleep.
                    UtilHG.EventoCatch(ex);
                    Console.Error.WriteLine(ex.ToString());
                }
            }
        }

        #region "Procesos especiales"

        /// <summary>
        /// Calls SolicitudProcesar and then Enviar. An exception in the first skips the sending
        /// step. An exception from the CorreoPrc constructor is outside this try and reaches the
        /// loop's outer catch.
        /// </summary>
        static void EnviarCorreo(Motor MotorBD)
        {
            using (CorreoPrc oCorreoPrc = new CorreoPrc(MotorBD))
            {
                try
                {
                    oCorreoPrc.SolicitudProcesar();
                    oCorreoPrc.Enviar();
                }
                catch (Exception ex)
                {
                    UtilHG.EventoCatch(ex);
                    Console.Error.WriteLine(ex.ToString());
                }
            }
        }

        /// <summary>
        /// Deletes files matching *.tmp directly in the current user's temp path;
        /// Directory.GetFiles with only a pattern does not search subfolders. A file that cannot be
        /// deleted, such as one in use, is logged and skipped. Both the startup thread and the
        /// ControlTempV2 timer call this method.
        /// </summary>
        public static void Controltemp()
        {
            var log4 = LogManager.GetLogger("EvbeLio");

            try
            {
                string rutaTemp = Path.GetTempPath();

                // If the temp path reported by the system does not exist, the method logs it and
                // returns without deleting anything.
                if (!Directory.Exists(rutaTemp))
                {
                    log4.Info("[Controltemp] Ruta temporal no existe: " + rutaTemp);
                    Console.WriteLine("[Controltemp] Ruta temporal no existe: " + rutaTemp);
                    return;
                }

                string[] archivosTemp = Directory.GetFiles(rutaTemp, "*.tmp");

                foreach (string archivo in archivosTemp)
                {
                    try
                    {
                        File.Delete(archivo);
                        Console.WriteLine("[Controltemp] Eliminado: " + archivo);
                    }
                    catch (Exception exFile)
                    {
                        log4.Info("[Controltemp] No se pudo eliminar " + archivo + ": " + exFile.Message);
                        Console.WriteLine("[Controltemp] No se pudo eliminar " + archivo + ": " + exFile.Message);
                    }
                }



            }
            catch (Exception ex)
            {
                // Errors outside the per-file loop, such as GetFiles failing, are logged here and
                // never leave the method.
                log4.Info($"[Controltemp] Error general: {ex}");
                Console.WriteLine($"[Controltemp] Error general: {ex}");
            }
        }

        /// <summary>
        /// Runs one ProcesarAlerta cycle on the shared MotorBD. Exceptions inside it are logged;
        /// one from the AlertaPrc constructor reaches the loop's outer catch.
        /// </summary>
        static void EnviarProcesarAlertas(Motor MotorBD)
        {
            using (AlertaPrc oAlertaPrc = new AlertaPrc(MotorBD))
            {
                try
                {
                    oAlertaPrc.ProcesarAlerta();
                }
                catch (Exception ex)
                {
                    UtilHG.EventoCatch(ex);
                    Console.Error.WriteLine(ex.ToString());
                }
            }

        }

        /// <summary>
        /// Each run only loads the intermediate table. Errors from that call are logged, and the
        /// loop goes on.
        /// </summary>
        private static void GestionarDUE(Motor MotorBD)
        {
            using (IntegracionDUEPrc prc = new IntegracionDUEPrc(MotorBD))
            {
                // Cargar en Tabla intermedia
                try
                {
                    prc.CargarTablaIntermedia();

                }
                catch (Exception ex)
                {
                    UtilHG.EventoCatch(ex);
                    Console.Error.WriteLine(ex.ToString());
                }
            }
        }


        /// <summary>
        /// Selects the continuous processes flagged "S" and runs each through EjecutarYActualizar
        /// on the shared MotorBD. Each entry has its own try, so one failure does not stop the
        /// rest; the outer try covers construction and the selection.
        /// </summary>
        private static void ProcesoContinuo(Motor MotorBD)
        {
            try
            {
                using (var prc = new ProcesoContinuoPrc(MotorBD))
                {
                    var procesos = prc.SeleccionarParaEjecutarLista("S");
                    foreach (var proceso in procesos)
                    {
                        try
                        {
                            // Validar ensamblado/clase
                            if (string.IsNullOrWhiteSpace(proceso.ENSAMBLADO) ||
                                string.IsNullOrWhiteSpace(proceso.CLASE))
                            {
                                // Entries with a blank assembly or class are skipped without
                                // logging.
                                continue;
                            }

                            // Ejecutar y actualizar en un solo paso
                            prc.EjecutarYActualizar(proceso.CODPROCESOCONTINUO,
                                                    proceso.ENSAMBLADO,
                                                    proceso.CLASE,
                                                    MotorBD);
                        }
                        catch (Exception ex)
                        {
                            // Wraps the error with the process code and keeps the original as the
                            // inner exception, so the log shows which entry failed.
                            var exProcesando = new Exception(
                                $"Error en proceso {proceso.CODPROCESOCONTINUO}: {ex.Message}", ex);
                            UtilHG.EventoCatch(exProcesando);
                            Console.Error.WriteLine(exProcesando.ToString());
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                Console.Error.WriteLine(ex.ToString());
            }
        }
        #endregion

        #region "Rutinas"
        /// <summary>
        /// Reads the required settings (connection string, user, password, database type and
        /// provider, MultiConexion and both type lists) without a catch. AppSettingsReader throws
        /// on a missing key, so a missing key stops startup. Each optional interval has an empty
        /// catch that keeps its default of 0 or empty.
        /// </summary>
        static Certificado CrearCertificado()
        {
            Certificado oCertificado;
            string sCadenaConexion, sUsuarioBD, sClaveBD;
            string MultiConexion = "";
            int iTipoBD, iProveedorBD;

            AppSettingsReader configurationAppSettings = new AppSettingsReader();

            // -- lectura de app.config
            sCadenaConexion = (configurationAppSettings.GetValue("CadenaConexion", typeof(string))).ToString();
            sUsuarioBD = (configurationAppSettings.GetValue("UsuarioBD", typeof(string))).ToString();
            sClaveBD = (configurationAppSettings.GetValue("ClaveBD", typeof(string))).ToString();
            // The configured password is stored encrypted and decrypted with a fixed key string;
            // the multi-connection path in Main uses the same key string for per-entry passwords.
            sClaveBD = SeguridadBD.Desencriptar(sClaveBD, "CLAVE_ENCRIPTACION");
            // GetValue already converts to int; the ToString and int.Parse round trip gives the
            // same number.
            iTipoBD = int.Parse((configurationAppSettings.GetValue("TipoBD", typeof(int))).ToString());
            iProveedorBD = int.Parse((configurationAppSettings.GetValue("ProveedorBD", typeof(int))).ToString());
            // The integers are cast to the two enums without checking that the values are defined.
            // The base certificate uses "humano" as entity and user and "localhost" as machine.
            oCertificado = new Certificado(sUsuarioBD, sClaveBD, sCadenaConexion, (EnumProveedorBD)iProveedorBD, (EnumTipoBD)iTipoBD, "humano", "localhost", string.Empty, string.Empty);
            oCertificado.Usuario = "humano";

            MultiConexion = (configurationAppSettings.GetValue("MultiConexion", typeof(string))).ToString();

            sListaProcesoTipo = (configurationAppSettings.GetValue("ListaProcesoTipo", typeof(string))).ToString();
            sListaPeticionTipo = (configurationAppSettings.GetValue("ListaPeticionTipo", typeof(string))).ToString();

            try
            {
                iCorreoReloj = (int)(configurationAppSettings.GetValue("CorreoReloj", typeof(int)));
            }
            catch { }
            try
            {
                sActivarReportesMasivos = (string)(configurationAppSettings.GetValue("ActivarReportesMasivos", typeof(string)));
            }
            catch { }
            try
            {
                // The key names here, such as "alertaReloj" and "resportesMasivos", are read
                // exactly as written, so the config file must use the same names.
                iAlertaReloj = (int)(configurationAppSettings.GetValue("alertaReloj", typeof(int)));
            }
            catch { }
            try
            {
                iGestionarDUE = (int)(configurationAppSettings.GetValue("GestionarDUEReloj", typeof(int)));
            }
            catch { }
            try
            {
                iLiberarMemoriaReloj = (int)(configurationAppSettings.GetValue("LiberarMemoriaReloj", typeof(int)));
            }
            catch { }
            try
            {
                iResportesMasivos = (int)(configurationAppSettings.GetValue("resportesMasivos", typeof(int)));
            }
            catch { }
            try
            {
                procesoContinuoReloj = (int)(configurationAppSettings.GetValue("ProcesoContinuoReloj", typeof(int)));
            }
            catch { }

            // Only the exact value "S" turns on multi-connection; "s", "Si" or an empty value
            // leave it off.
            bMultiConexion = MultiConexion == "S";

            return oCertificado;


        }

        /// <summary>
        /// Overrides date, time and decimal formats on the calling thread's culture, using only the
        /// settings that are present and not blank. The culture is cloned first so the changes go
        /// to a writable copy, and the copy then replaces the thread's culture. The decimal
        /// separator applies to both currency and number formats.
        /// </summary>
        static void VerificarFormatoCultura()
        {
            System.Globalization.CultureInfo cultureInfoBase = (System.Globalization.CultureInfo)System.Threading.Thread.CurrentThread.CurrentCulture.Clone();

            if (System.Configuration.ConfigurationManager.AppSettings["FormatoFechaCorto"] != null && !string.IsNullOrWhiteSpace(System.Configuration.ConfigurationManager.AppSettings["FormatoFechaCorto"].ToString()))
                cultureInfoBase.DateTimeFormat.ShortDatePattern = System.Configuration.ConfigurationManager.AppSettings["FormatoFechaCorto"].ToString();
            if (System.Configuration.ConfigurationManager.AppSettings["FormatoHoraCorto"] != null && !string.IsNullOrWhiteSpace(System.Configuration.ConfigurationManager.AppSettings["FormatoHoraCorto"].ToString()))
                cultureInfoBase.DateTimeFormat.ShortTimePattern = System.Configuration.ConfigurationManager.AppSettings["FormatoHoraCorto"].ToString();
            if (System.Configuration.ConfigurationManager.AppSettings["FormatoFechaSeparador"] != null && !string.IsNullOrWhiteSpace(System.Configuration.ConfigurationManager.AppSettings["FormatoFechaSeparador"].ToString()))
                cultureInfoBase.DateTimeFormat.DateSeparator = System.Configuration.ConfigurationManager.AppSettings["FormatoFechaSeparador"].ToString();
            if (System.Configuration.ConfigurationManager.AppSettings["FormatoDecimalSeparador"] != null && !string.IsNullOrWhiteSpace(System.Configuration.ConfigurationManager.AppSettings["FormatoDecimalSeparador"].ToString()))
            {   // Separador Decimal
                cultureInfoBase.NumberFormat.CurrencyDecimalSeparator = System.Configuration.ConfigurationManager.AppSettings["FormatoDecimalSeparador"].ToString();
                cultureInfoBase.NumberFormat.NumberDecimalSeparator = System.Configuration.ConfigurationManager.AppSettings["FormatoDecimalSeparador"].ToString();
            }
            System.Threading.Thread.CurrentThread.CurrentCulture = cultureInfoBase;
        }
        #endregion
    }
}
