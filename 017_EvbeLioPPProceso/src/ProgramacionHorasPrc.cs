/*
 * Manages hour programmings: a header record moves between numeric state codes, and each detail
 * row moves between execution states as its hours are accepted, rejected, executed in part or in
 * full, or reprogrammed to another employee. Each public method creates its own data objects over
 * the shared Motor and reloads the record by key. It then writes the new state, and some
 * transitions also queue emails built from stored templates or insert in-app notices. Detail
 * transitions also write rows of accepted or executed hours. ReprogramarHoras checks cargo type,
 * overlaps and the configured schedules, then creates a new detail through
 * ProgramacionHorasDetPrc. Beyond Motor, the class keeps one field, CodProgramacionDet, which
 * ReprogramarHoras sets to the code of the detail it creates.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EvbeLio.CL.BD;
using EvbeLio.CL.Modelo;
using EvbeLio.PP.BD;
using EvbeLio.PP.Modelo;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Configuration;
using System.Web;
using EVROLIN.HG.Proceso;
using EvbeLio.FM.Modelo;
using System.Data;
using System.Threading.Tasks;

namespace EvbeLio.PP.Proceso
{
    public class ProgramacionHorasPrc : EVROLIN.HG.Proceso.BasePrc
    {
        /// <summary>
        /// Holds the detail code that ReprogramarHoras looks up for the row it has just inserted.
        /// It stays 0 until that step runs, and each later call on the same instance overwrites it,
        /// so read it right after ReprogramarHoras returns true.
        /// </summary>
        public decimal CodProgramacionDet = 0;

        /// <summary>
        /// All data access goes through the Motor passed to the base class, and every BD and Prc
        /// object created below is built on that same Motor.
        /// </summary>
        public ProgramacionHorasPrc(EVROLIN.HG.BD.Motor MotorBD) : base(MotorBD)
        {
        }

        #region Métodos Adicionales

        /// <summary>
        /// Like the other Filtrar and Seleccionar wrappers below, this creates a
        /// ProgramacionHorasBD for a single call and disposes it before returning. The result is
        /// whatever the data layer returns, with no filtering or null handling added here.
        /// </summary>
        public List<ProgramacionHoras_MPP> Filtrar(ProgramacionHorasFiltro Modelo)
        {
            List<ProgramacionHoras_MPP> ModeloLista = null;
            using (var ProgramacionHorasBD = new ProgramacionHorasBD(Motor))
            {
                ModeloLista = ProgramacionHorasBD.Filtro(Modelo);
            }
            return ModeloLista;
        }

        public List<ProgramacionHoras_VPP> FiltrarVista(ProgramacionHorasFiltro Modelo)
        {
            List<ProgramacionHoras_VPP> ModeloLista = null;
            using (var ProgramacionHorasBD = new ProgramacionHorasBD(Motor))
            {
                ModeloLista = ProgramacionHorasBD.FiltroVista(Modelo);
            }
            return ModeloLista;
        }

        public List<ProgramacionHoras_VPP> FiltrarVistaHWeb(ProgramacionHorasFiltro Modelo)
        {
            List<ProgramacionHoras_VPP> ModeloLista = null;
            using (var ProgramacionHorasBD = new ProgramacionHorasBD(Motor))
            {
                ModeloLista = ProgramacionHorasBD.FiltroVistaHWeb(Modelo);
            }
            return ModeloLista;
        }

        /// <summary>
        /// The functionality and responsable codes go straight to ObtenerDatosFiltroEjecucion, and
        /// the result is a list of execution filter models rather than view rows.
        /// </summary>
        public List<ProgramacionHorasFiltroEjecucion> FiltrarVistaEjecucionEL(ProgramacionHorasDetFiltro Modelo, decimal CodFuncionalidad, decimal CodEmpleadoResponsable)
        {
            List<ProgramacionHorasFiltroEjecucion> ModeloLista = null;
            using (var ProgramacionHorasBD = new ProgramacionHorasBD(Motor))
            {
                ModeloLista = ProgramacionHorasBD.ObtenerDatosFiltroEjecucion(Modelo, CodFuncionalidad, CodEmpleadoResponsable);
            }
            return ModeloLista;
        }

        public ProgramacionHorasFiltro Seleccionar(ProgramacionHorasFiltro Modelo)
        {
            ProgramacionHorasFiltro ModeloRegistro;
            using (var ProgramacionHorasBD = new ProgramacionHorasBD(Motor))
            {
                ModeloRegistro = ProgramacionHorasBD.Seleccionar(Modelo);
            }
            return ModeloRegistro;
        }

        public ProgramacionHorasFiltro SeleccionarVista(ProgramacionHorasFiltro Modelo)
        {
            ProgramacionHorasFiltro ModeloRegistro;
            using (var ProgramacionHorasBD = new ProgramacionHorasBD(Motor))
            {
                ModeloRegistro = ProgramacionHorasBD.SeleccionarVista(Modelo);
            }
            return ModeloRegistro;
        }
        /// <summary>
        /// Takes a bare programming code instead of a filter model.
        /// </summary>
        public ProgramacionHorasFiltro SeleccionarVistaProceso(decimal CodProgramacion)
        {
            ProgramacionHorasFiltro ModeloRegistro;
            using (var ProgramacionHorasBD = new ProgramacionHorasBD(Motor))
            {
                ModeloRegistro = ProgramacionHorasBD.SeleccionarVistaProceso(CodProgramacion);
            }
            return ModeloRegistro;
        }

        public ProgramacionHorasFiltro SeleccionarVistaHWeb(ProgramacionHorasFiltro Modelo)
        {
            ProgramacionHorasFiltro ModeloRegistro;
            using (var ProgramacionHorasBD = new ProgramacionHorasBD(Motor))
            {
                ModeloRegistro = ProgramacionHorasBD.SeleccionarVistaHWeb(Modelo);
            }
            return ModeloRegistro;
        }

        /// <summary>
        /// ValidarInsertar runs before the data object is created, so a model that fails validation
        /// throws ApplicationException without touching the database.
        /// </summary>
        public void Insertar(ProgramacionHoras_MPP Model)
        {
            ValidarInsertar(Model);
            using (var ProgramacionHorasBD = new ProgramacionHorasBD(Motor))
            {
                ProgramacionHorasBD.Insertar(Model);
            }
        }

        /// <summary>
        /// Uses the same validation as Insertar. It returns the very object the caller passed in,
        /// not a reloaded copy.
        /// </summary>
        public ProgramacionHoras_MPP Actualizar(ProgramacionHoras_MPP Modelo)
        {
            ValidarInsertar(Modelo);
            using (var ProgramacionHorasBD = new ProgramacionHorasBD(Motor))
            {
                ProgramacionHorasBD.Actualizar(Modelo);
            }
            return Modelo;
        }

        /// <summary>
        /// ValidarEliminar runs first and reads CODPROGRAMACION.Value from the caller's model, so a
        /// model without a code throws InvalidOperationException before any lookup. A programming
        /// that still has detail rows throws ApplicationException, and one that is not found
        /// returns false.
        /// </summary>
        public bool Eliminar(ProgramacionHorasFiltro Modelo)
        {
            ValidarEliminar(Modelo);

            using (var ProgramacionHorasBD = new ProgramacionHorasBD(Motor))
            {
                // The stored record is reloaded, and the delete is then keyed only on its stored
                // code.
                Modelo = ProgramacionHorasBD.Seleccionar(Modelo);
                if (Modelo == null) return false;

                ProgramacionHorasBD.Eliminar(new ProgramacionHoras_MPP
                {
                    CODPROGRAMACION = Modelo.CODPROGRAMACION.Value
                });
                return true;
            }
        }

        /// <summary>
        /// Moves a programming to state 2 after checking that it has at least one detail row,
        /// stamps the report time and then awaits the alert. Returns false when the record is not
        /// found.
        /// </summary>
        public async Task<bool> Reportar(ProgramacionHorasFiltro Modelo)
        {
            using (var ProgramacionHorasBD = new ProgramacionHorasBD(Motor))
            {
                Modelo = ProgramacionHorasBD.Seleccionar(Modelo);
                if (Modelo == null) return false;

                using (var ProgramacionHorasDetBD = new ProgramacionHorasDetBD(Motor))
                {
                    // Detail rows are listed for the stored code. An empty list throws, so a
                    // programming with no employees can never reach state 2 through this method.
                    var detalles = ProgramacionHorasDetBD.Filtro(new ProgramacionHorasDet_MPP
                    {
                        CODPROGRAMACION = Modelo.CODPROGRAMACION.Value
                    });

                    if (detalles.Count == 0)
                    {
                        throw new ApplicationException("No se puede reportar la programación, no tiene empleados asignados.");
                    }
                }

                // The update rebuilds the header from the reloaded record, so the description,
                // dates and responsable keep their stored values while the state and times change.
                // A null stored start or end date passes through Convert.ToDateTime as
                // DateTime.MinValue.
                using (var bdProgramacionHoras = new ProgramacionHorasBD(Motor))
                {
                    bdProgramacionHoras.Actualizar(new ProgramacionHoras_MPP
                    {
                        CODPROGRAMACION = Modelo.CODPROGRAMACION.Value,
                        PROGRAMACION = Modelo.PROGRAMACION,
                        FECHAINI = Convert.ToDateTime(Modelo.FECHAINI),
                        FECHAFIN = Convert.ToDateTime(Modelo.FECHAFIN),
                        CODEMPLEADORESPONSABLE = Modelo.CODEMPLEADORESPONSABLE,
                        FECHAREPORTE = DateTime.Now,
                        FECHAULTIMAACTUALIZACION = DateTime.Now,
                        CODESTADOPROGRAMACIONHORAS = 2 //ESTADO REPORTADOS AL SISTEMA
                    });
                }
                // Runs only after the update call, so the alert text refers to a programming
                // already written as state 2.
                await CrearNotificacionHWebAsync(Modelo.CODPROGRAMACION.Value);
                return true;
            }
        }

        /// <summary>
        /// Builds an alert keyed "REPORTEPROGRAMACION" for the current entity. A notification is
        /// created only when both the alert definition and that entity's subscription exist;
        /// otherwise the method returns without notifying.
        /// </summary>
        private async Task CrearNotificacionHWebAsync(decimal CodProgramacion)
        {
            string CodConexion = Motor.Certificado.Entidad;
            string descripcionNotificacion = String.Format("La programación de horas {0} ha ingresado al sistema para su revisión", CodProgramacion);

            AlertaProcesar alertaProcesar = new AlertaProcesar
            {
                CodAlerta = "REPORTEPROGRAMACION",
                CodConexion = Motor.Certificado.Entidad
            };

            using (var alertaPrc = new AlertaPrc(Motor))
            {
                // Both lookups run on the same AlertaPrc instance before its ExisteAlerta and
                // ExisteSuscripcion flags are read, so the check must stay after these two calls.
                alertaProcesar.Alerta_MAH = alertaPrc.SeleccionarAlertaTL(alertaProcesar.CodAlerta);
                alertaProcesar.AlertaSuscripcion_MAH = alertaPrc.SeleccionarSuscripcionTL(alertaProcesar.CodConexion, alertaProcesar.CodAlerta);
                if (alertaPrc.ExisteAlerta && alertaPrc.ExisteSuscripcion)
                {
                    await alertaPrc.CrearNotificacionAlerta(Motor, alertaProcesar, descripcionNotificacion);
                }
            }
        }

        /// <summary>
        /// Moves the programming to state 5 without checking its current state or its details.
        /// Returns false only when the record is not found.
        /// </summary>
        public bool Anular(ProgramacionHorasFiltro Modelo)
        {
            using (var ProgramacionHorasBD = new ProgramacionHorasBD(Motor))
            {
                Modelo = ProgramacionHorasBD.Seleccionar(Modelo);
                if (Modelo == null) return false;

                using (var bdProgramacionHoras = new ProgramacionHorasBD(Motor))
                {
                    // The last-update column receives the stored report date rather than the
                    // current time. FinalizarxTotalidadHoras, EjecutarxTotalidadHoras and
                    // Notificar do the same.
                    bdProgramacionHoras.Actualizar(new ProgramacionHoras_MPP
                    {
                        CODPROGRAMACION = Modelo.CODPROGRAMACION.Value,
                        PROGRAMACION = Modelo.PROGRAMACION,
                        FECHAINI = Convert.ToDateTime(Modelo.FECHAINI),
                        FECHAFIN = Convert.ToDateTime(Modelo.FECHAFIN),
                        CODEMPLEADORESPONSABLE = Modelo.CODEMPLEADORESPONSABLE,
                        FECHAREPORTE = Convert.ToDateTime(Modelo.FECHAREPORTE),
                        FECHAULTIMAACTUALIZACION = Convert.ToDateTime(Modelo.FECHAREPORTE),
                        CODESTADOPROGRAMACIONHORAS = 5 //ESTADO ANULADOS
                    });
                }
                return true;
            }
        }

        /// <summary>
        /// Same shape as Anular, but it writes state 7.
        /// </summary>
        public bool FinalizarxTotalidadHoras(ProgramacionHorasFiltro Modelo)
        {
            using (var ProgramacionHorasBD = new ProgramacionHorasBD(Motor))
            {
                Modelo = ProgramacionHorasBD.Seleccionar(Modelo);
                if (Modelo == null) return false;

                using (var bdProgramacionHoras = new ProgramacionHorasBD(Motor))
                {
                    bdProgramacionHoras.Actualizar(new ProgramacionHoras_MPP
                    {
                        CODPROGRAMACION = Modelo.CODPROGRAMACION.Value,
                        PROGRAMACION = Modelo.PROGRAMACION,
                        FECHAINI = Convert.ToDateTime(Modelo.FECHAINI),
                        FECHAFIN = Convert.ToDateTime(Modelo.FECHAFIN),
                        CODEMPLEADORESPONSABLE = Modelo.CODEMPLEADORESPONSABLE,
                        FECHAREPORTE = Convert.ToDateTime(Modelo.FECHAREPORTE),
                        FECHAULTIMAACTUALIZACION = Convert.ToDateTime(Modelo.FECHAREPORTE),
                        CODESTADOPROGRAMACIONHORAS = 7
                    });
                }
                return true;
            }
        }

        /// <summary>
        /// Same shape as Anular, but it writes state 8.
        /// </summary>
        public bool EjecutarxTotalidadHoras(ProgramacionHorasFiltro Modelo)
        {
            using (var ProgramacionHorasBD = new ProgramacionHorasBD(Motor))
            {
                Modelo = ProgramacionHorasBD.Seleccionar(Modelo);
                if (Modelo == null) return false;

                using (var bdProgramacionHoras = new ProgramacionHorasBD(Motor))
                {
                    bdProgramacionHoras.Actualizar(new ProgramacionHoras_MPP
                    {
                        CODPROGRAMACION = Modelo.CODPROGRAMACION.Value,
                        PROGRAMACION = Modelo.PROGRAMACION,
                        FECHAINI = Convert.ToDateTime(Modelo.FECHAINI),
                        FECHAFIN = Convert.ToDateTime(Modelo.FECHAFIN),
                        CODEMPLEADORESPONSABLE = Modelo.CODEMPLEADORESPONSABLE,
                        FECHAREPORTE = Convert.ToDateTime(Modelo.FECHAREPORTE),
                        FECHAULTIMAACTUALIZACION = Convert.ToDateTime(Modelo.FECHAREPORTE),
                        CODESTADOPROGRAMACIONHORAS = 8
                    });
                }
                return true;
            }
        }

        /// <summary>
        /// Uses the HWeb select and update variants instead of Seleccionar and Actualizar. It
        /// writes state 3 with the current time as the last update, then sends notice 49 to the
        /// responsable.
        /// </summary>
        public bool Aprobar(ProgramacionHorasFiltro Modelo)
        {
            using (var ProgramacionHorasBD = new ProgramacionHorasBD(Motor))
            {
                Modelo = ProgramacionHorasBD.SeleccionarHWeb(Modelo);
                if (Modelo == null) return false;

                using (var bdProgramacionHoras = new ProgramacionHorasBD(Motor))
                {
                    bdProgramacionHoras.ActualizarHWeb(new ProgramacionHoras_MPP
                    {
                        CODPROGRAMACION = Modelo.CODPROGRAMACION.Value,
                        PROGRAMACION = Modelo.PROGRAMACION,
                        FECHAINI = Convert.ToDateTime(Modelo.FECHAINI),
                        FECHAFIN = Convert.ToDateTime(Modelo.FECHAFIN),
                        CODEMPLEADORESPONSABLE = Modelo.CODEMPLEADORESPONSABLE,
                        FECHAREPORTE = Convert.ToDateTime(Modelo.FECHAREPORTE),
                        FECHAULTIMAACTUALIZACION = DateTime.Now,
                        CODESTADOPROGRAMACIONHORAS = 3
                    });
                }
                // Runs after the update and blocks until the notice insert finishes. A reloaded
                // record with a null responsable throws at .Value here, after the update call has
                // already run.
                EnviarNotificacionAutorizacion(Modelo, "Aprobar");
                return true;
            }
        }

        /// <summary>
        /// Same as Aprobar, but it writes state 4 together with the rejection reason and date, and
        /// sends notice 50.
        /// </summary>
        public bool Rechazar(ProgramacionHorasFiltro Modelo)
        {
            // The reason is read before Modelo is replaced by the reloaded record, because the
            // update must carry the caller's text rather than whatever the stored row holds.
            string motivoRechazo = Modelo.MOTIVORECHAZO;
            using (var ProgramacionHorasBD = new ProgramacionHorasBD(Motor))
            {
                Modelo = ProgramacionHorasBD.SeleccionarHWeb(Modelo);
                if (Modelo == null) return false;

                using (var bdProgramacionHoras = new ProgramacionHorasBD(Motor))
                {
                    bdProgramacionHoras.ActualizarHWeb(new ProgramacionHoras_MPP
                    {
                        CODPROGRAMACION = Modelo.CODPROGRAMACION.Value,
                        PROGRAMACION = Modelo.PROGRAMACION,
                        FECHAINI = Convert.ToDateTime(Modelo.FECHAINI),
                        FECHAFIN = Convert.ToDateTime(Modelo.FECHAFIN),
                        CODEMPLEADORESPONSABLE = Modelo.CODEMPLEADORESPONSABLE,
                        FECHAREPORTE = Convert.ToDateTime(Modelo.FECHAREPORTE),
                        FECHAULTIMAACTUALIZACION = DateTime.Now,
                        CODESTADOPROGRAMACIONHORAS = 4,
                        MOTIVORECHAZO = motivoRechazo,
                        FECHARECHAZO = DateTime.Now
                    });
                }
                EnviarNotificacionAutorizacion(Modelo, "Rechazar");
                return true;
            }
        }


        /// <summary>
        /// Reads the appSetting "UrlBaseHumanoEL", and AppSettingsReader.GetValue throws
        /// InvalidOperationException when the key is missing. Trailing slashes are trimmed so the
        /// later "/Ingresar.aspx" gets exactly one: a base of "x/app/" becomes "x/app", which then
        /// yields "x/app/Ingresar.aspx".
        /// </summary>
        private string ObtenerUrlBase()
        {
            AppSettingsReader appSettingsReader = new AppSettingsReader();
            string urlWeb = (appSettingsReader.GetValue("UrlBaseHumanoEL", typeof(string))).ToString();
            return urlWeb.TrimEnd('/');
        }

        /// <summary>
        /// Stores one email for datosEnvio.EMAIL built from a stored template. A positive
        /// CODEMPLEADORESPONSABLE selects template PPPROGHRE, which fills in the responsable,
        /// programming, detail, state and time, and links to the programming list. Any other value
        /// selects PPPROGH, which fills in the employee name, links to the employee's own
        /// programmings and may add a time-limit sentence. Nothing is stored when the chosen body
        /// is blank.
        /// </summary>
        public void ProcesarEnvioCorreo(DatosEnvioCorreoProgramacion datosEnvio)
        {
            string sAsunto = "";
            string sCuerpo = "";
            string sFormato = "";
            using (CorreoPrc correoPrc = new CorreoPrc(Motor))
            {
                decimal codUsuario = decimal.Parse(Motor.Certificado.Usuario);
                string valorDato = Motor.LeerConfiguracion(6500, "N");
                string urlFullCertificate = "";
                // With setting 6500 = "S", the link is the host of setting 1300, when it holds
                // one, instead of the UrlBaseHumanoEL login page.
                if (valorDato.Equals("S"))
                {
                    string valorUrlCertificate = Motor.LeerConfiguracion(1300, "");

                    string[] urlfullCertificate = valorUrlCertificate.Split(';');

                    string urlactive_1 = urlfullCertificate[0];

                    string[] urlserver_1 = urlactive_1.Split('/');

                    urlFullCertificate = urlserver_1.Length > 2 ? urlserver_1[0] + "//" + urlserver_1[2] : ObtenerUrlBase() + "/Ingresar.aspx?Ent=" + Motor.Certificado.Entidad;


                }
                else
                {
                    // This base already opens the query string with "?Ent=", so ReturnUrl is
                    // appended with '&'; a bare host gets it with '?'.
                    urlFullCertificate = ObtenerUrlBase() + "/Ingresar.aspx?Ent=" + Motor.Certificado.Entidad;
                }



                // Notificar leaves CODEMPLEADORESPONSABLE unset and so takes the else branch.
                // RechazarHoras and EjecutarParcial fill it from the detail view and take this
                // branch whenever that code is positive.
                if (datosEnvio.CODEMPLEADORESPONSABLE > 0)
                {
                    // Subject, body and format are three separate reads from CORREOPLANTILLA_TH,
                    // each passing "" as the fallback argument to LeerEscalar. When the body comes
                    // back empty or blank, the check before the insert skips the email.
                    sAsunto = Motor.LeerEscalar("ASUNTO", "CORREOPLANTILLA_TH", "CODCORREOPLANTILLA = 'PPPROGHRE'", "").ToString();
                    sCuerpo = Motor.LeerEscalar("PLANTILLACUERPO", "CORREOPLANTILLA_TH", "CODCORREOPLANTILLA = 'PPPROGHRE'", "").ToString();
                    sFormato = Motor.LeerEscalar("FORMATO", "CORREOPLANTILLA_TH", "CODCORREOPLANTILLA = 'PPPROGHRE'", "").ToString();

                    sAsunto = sAsunto.Replace("<sCodEmpleado>", datosEnvio.CODEMPLEADO.ToString());

                    // String.Replace substitutes every occurrence of a placeholder, leaves the
                    // template unchanged when the placeholder is absent, and removes the
                    // placeholder when the new value is null, as with a missing name.
                    sCuerpo = sCuerpo.Replace("<sURL>", urlFullCertificate + (urlFullCertificate.Contains("?") ? "&" : "?") + "ReturnUrl=/Gestion/ProgramacionHoras/Filtro");
                    sCuerpo = sCuerpo.Replace("<sNombreEmpleado>", datosEnvio.EMPLEADO);
                    sCuerpo = sCuerpo.Replace("<sCodEmpleadoResponsable>", datosEnvio.CODEMPLEADORESPONSABLE.ToString());
                    sCuerpo = sCuerpo.Replace("<sNombreEmpleadoResponsable>", datosEnvio.EMPLEADORESPONSABLE);
                    sCuerpo = sCuerpo.Replace("<sCodProgramacion>", datosEnvio.CODPROGRAMACION.ToString());
                    sCuerpo = sCuerpo.Replace("<sCodProgramacionDet>", datosEnvio.CODPROGRAMACIONDET.ToString());
                    sCuerpo = sCuerpo.Replace("<sNombreEstado>", datosEnvio.ESTADOEJECUCIONHORA);
                    sCuerpo = sCuerpo.Replace("<sFechaHora>", datosEnvio.FECHACONFIRMACION);
                }
                else
                {
                    // Subject and body come from template PPPROGH. The only fields filled are the
                    // employee code, the link and the employee name, plus the optional limit
                    // sentence.
                    sAsunto = Motor.LeerEscalar("ASUNTO", "CORREOPLANTILLA_TH", "CODCORREOPLANTILLA = 'PPPROGH'", "").ToString();
                    sCuerpo = Motor.LeerEscalar("PLANTILLACUERPO", "CORREOPLANTILLA_TH", "CODCORREOPLANTILLA = 'PPPROGH'", "").ToString();
                    sFormato = Motor.LeerEscalar("FORMATO", "CORREOPLANTILLA_TH", "CODCORREOPLANTILLA = 'PPPROGH'", "").ToString();

                    sAsunto = sAsunto.Replace("<sCodEmpleado>", datosEnvio.CODEMPLEADO.ToString());
                    sCuerpo = sCuerpo.Replace("<sURL>", urlFullCertificate + (urlFullCertificate.Contains("?") ? "&" : "?") + "ReturnUrl=/Gestion/ProgramacionHorasDet/MiProgramacionHoras");
                    sCuerpo = sCuerpo.Replace("<sNombreEmpleado>", datosEnvio.EMPLEADO);


                    //Añadir leyenda cuando parámetro 6892 = S, parámetro 6894 = número de horas

                    sCuerpo = sCuerpo.Replace("<sLimiteHoras>", Motor.LeerConfiguracion(6892, "N").Equals("S") ? 
                                                                            "Cuenta con " + Motor.LeerConfiguracion(6894, "0") + " horas para dar respuesta de lo contrario seran rechazadas automáticamente." : 
                                                                            "");
                }

                // The email id is taken from the global "Correo" sequence only when a body exists,
                // so a skipped email consumes no sequence value.
                if (!string.IsNullOrWhiteSpace(sCuerpo))
                {
                    using (CorreoBD correoBD = new CorreoBD(Motor))
                    {
                        correoBD.InsertarCorreo((decimal)Motor.ValorSecuenciaGlobal("Correo"), datosEnvio.EMAIL, sAsunto, sCuerpo, sFormato);
                    }
                }
            }
        }
        /// <summary>
        /// Builds the link the same way as ProcesarEnvioCorreo but uses only template PPPROGHEJE.
        /// When CODEMPLEADORESPONSABLE is not positive, the body stays "" and no email is stored.
        /// NotificarResponsable is the caller in this class.
        /// </summary>
        public void ProcesarEnvioCorreoEjecucion(DatosEnvioCorreoProgramacion datosEnvio)
        {
            string sAsunto = "";
            string sCuerpo = "";
            string sFormato = "";
            using (CorreoPrc correoPrc = new CorreoPrc(Motor))
            {
                decimal codUsuario = decimal.Parse(Motor.Certificado.Usuario);
                string valorDato = Motor.LeerConfiguracion(6500, "N");
                string urlFullCertificate = "";
                if (valorDato.Equals("S"))
                {
                    string valorUrlCertificate = Motor.LeerConfiguracion(1300, "");

                    string[] urlfullCertificate = valorUrlCertificate.Split(';');

                    string urlactive_1 = urlfullCertificate[0];

                    string[] urlserver_1 = urlactive_1.Split('/');

                    urlFullCertificate = urlserver_1.Length > 2 ? urlserver_1[0] + "//" + urlserver_1[2] : ObtenerUrlBase() + "/Ingresar.aspx?Ent=" + Motor.Certificado.Entidad;


                }
                else
                {
                    urlFullCertificate = ObtenerUrlBase() + "/Ingresar.aspx?Ent=" + Motor.Certificado.Entidad;
                }

                // The placeholders are the same as in PPPROGHRE, so a shared template layout works
                // for both.
                if (datosEnvio.CODEMPLEADORESPONSABLE > 0)
                {
                    sAsunto = Motor.LeerEscalar("ASUNTO", "CORREOPLANTILLA_TH", "CODCORREOPLANTILLA = 'PPPROGHEJE'", "").ToString();
                    sCuerpo = Motor.LeerEscalar("PLANTILLACUERPO", "CORREOPLANTILLA_TH", "CODCORREOPLANTILLA = 'PPPROGHEJE'", "").ToString();
                    sFormato = Motor.LeerEscalar("FORMATO", "CORREOPLANTILLA_TH", "CODCORREOPLANTILLA = 'PPPROGHEJE'", "").ToString();

                    sAsunto = sAsunto.Replace("<sCodEmpleado>", datosEnvio.CODEMPLEADO.ToString());

                    sCuerpo = sCuerpo.Replace("<sURL>", urlFullCertificate + (urlFullCertificate.Contains("?") ? "&" : "?") + "ReturnUrl=/Gestion/ProgramacionHoras/Filtro");
                    sCuerpo = sCuerpo.Replace("<sNombreEmpleado>", datosEnvio.EMPLEADO);
                    sCuerpo = sCuerpo.Replace("<sCodEmpleadoResponsable>", datosEnvio.CODEMPLEADORESPONSABLE.ToString());
                    sCuerpo = sCuerpo.Replace("<sNombreEmpleadoResponsable>", datosEnvio.EMPLEADORESPONSABLE);
                    sCuerpo = sCuerpo.Replace("<sCodProgramacion>", datosEnvio.CODPROGRAMACION.ToString());
                    sCuerpo = sCuerpo.Replace("<sCodProgramacionDet>", datosEnvio.CODPROGRAMACIONDET.ToString());
                    sCuerpo = sCuerpo.Replace("<sNombreEstado>", datosEnvio.ESTADOEJECUCIONHORA);
                    sCuerpo = sCuerpo.Replace("<sFechaHora>", datosEnvio.FECHACONFIRMACION);
                }


                if (!string.IsNullOrWhiteSpace(sCuerpo))
                {
                    using (CorreoBD correoBD = new CorreoBD(Motor))
                    {
                        correoBD.InsertarCorreo((decimal)Motor.ValorSecuenciaGlobal("Correo"), datosEnvio.EMAIL, sAsunto, sCuerpo, sFormato);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the dependency code only for an employee who holds the cargo from setting 6480
        /// or who leads a work team; anyone else gets string.Empty. The team-leader query runs only
        /// when the cargo check is false, because || short-circuits.
        /// </summary>
        public string ObtenerDependenciaRector(decimal CodEmpleado)
        {
            if (ValidarCargoProgramacion(CodEmpleado.ToString()) || EsJefeEquipoTrabajo(CodEmpleado.ToString()))
            {
                using (var ProgramacionHorasBD = new ProgramacionHorasBD(Motor))
                {
                    return ProgramacionHorasBD.ObtenerCodDependenciaRector(CodEmpleado);
                }
            }
            else
                return string.Empty;
        }

        public EmpleadoVinculacionDetFiltro SeleccionarEmpleado(EmpleadoVinculacionDetFiltro Modelo)
        {
            EmpleadoVinculacionDetFiltro ModeloRegistro;
            using (var ProgramacionHorasBD = new ProgramacionHorasBD(Motor))
            {
                ModeloRegistro = ProgramacionHorasBD.SeleccionarEmpleado(Modelo);
            }
            return ModeloRegistro;
        }

        /// <summary>
        /// Looks up the employee by NUMVINCULACION instead of by employee code. ReprogramarHoras
        /// uses it to find the owner of the original detail.
        /// </summary>
        public EmpleadoVinculacionDetFiltro SeleccionarEmpleadoNumVinculacion(EmpleadoVinculacionDetFiltro Modelo)
        {
            EmpleadoVinculacionDetFiltro ModeloRegistro;
            using (var ProgramacionHorasBD = new ProgramacionHorasBD(Motor))
            {
                ModeloRegistro = ProgramacionHorasBD.SeleccionarEmpleadoNumVinculacion(Modelo);
            }
            return ModeloRegistro;
        }

        /// <summary>
        /// Reads the hour types linked to the scheme and loads the distribution rows for the year
        /// of FechaIni, with a fixed 0 as the third argument. It then sums CANTIDAD and SALDO per
        /// type and subtype. Only the year of FechaIni affects the result.
        /// </summary>
        public List<DistribucionBolsaHoras_VPP> SeleccionarListaDistribucion(string CodDependencia, DateTime FechaIni, decimal CodEsquema)
        {
            List<DistribucionBolsaHoras_VPP> ModeloRegistro = null;
            List<DistribucionBolsaHoras_VPP> listaSaldoAgrupado = new List<DistribucionBolsaHoras_VPP>();
            string tiposHoraAfectacion = "";
            using (var ProgramacionHorasBD = new ProgramacionHorasBD(Motor))
            {
                tiposHoraAfectacion = ProgramacionHorasBD.ObtenerTiposHorasXEsquema(CodEsquema);
                ModeloRegistro = ProgramacionHorasBD.SeleccionarListaDistribucion(CodDependencia, FechaIni.Year, 0, tiposHoraAfectacion);
            }

                // Rows that share type and subtype, both codes and names, collapse into one. For
                // example, two rows with CANTIDAD 10 and 6 and SALDO 4 and 2 become a single row
                // with 16 and 6. Because the names are part of the key, rows with the same codes
                // but different names stay separate.
                var consolidado = ModeloRegistro
                .GroupBy(x => new { x.CODTIPOHORA, x.CODSUBTIPOHORA, x.TIPOHORA, x.SUBTIPOHORA })
                .Select(x => new
                {
                    x.Key.CODTIPOHORA,
                    x.Key.CODSUBTIPOHORA,
                    x.Key.TIPOHORA,
                    x.Key.SUBTIPOHORA,
                    CANTIDAD = x.Sum(y => y.CANTIDAD),
                    SALDO = x.Sum(z => z.SALDO)
                });
            // Copies the grouped values back into view models so the method returns the same type
            // as the data layer. Columns outside the key and the two sums are left at their
            // defaults.
            foreach (var item in consolidado)
            {
                listaSaldoAgrupado.Add(new DistribucionBolsaHoras_VPP()
                {
                    CODTIPOHORA = item.CODTIPOHORA,
                    CODSUBTIPOHORA = item.CODSUBTIPOHORA,
                    TIPOHORA = item.TIPOHORA,
                    SUBTIPOHORA = item.SUBTIPOHORA,
                    CANTIDAD = item.CANTIDAD,
                    SALDO = item.SALDO
                });
            }
            return listaSaldoAgrupado;
        }
        #endregion 
        #region Validaciones

        /// <summary>
        /// Any detail row for the programming blocks deletion with ApplicationException.
        /// CODPROGRAMACION.Value is read here, so a model without a code throws
        /// InvalidOperationException instead.
        /// </summary>
        public void ValidarEliminar(ProgramacionHorasFiltro modelo)
        {
            var lista = new List<ProgramacionHorasDet_MPP>();
            using (var ProgramacionHorasDetPrc = new ProgramacionHorasDetPrc(Motor))
            {
                lista = ProgramacionHorasDetPrc.Filtrar(new ProgramacionHorasDet_MPP
                {
                    CODPROGRAMACION = modelo.CODPROGRAMACION.Value
                });
            }

            if (lista.Count() > 0) throw new ApplicationException("No se puede eliminar el registro, tiene detalles de horas relacionados.");
        }

        /// <summary>
        /// The checks run in order and the first failure throws: description, then missing dates,
        /// then DateTime.MinValue dates, then order. Equal dates pass, while a FECHAFIN on the 9th
        /// with a FECHAINI on the 10th fails the last check.
        /// </summary>
        public void ValidarInsertar(ProgramacionHoras_MPP ModeloGeneral)
        {
            if (string.IsNullOrWhiteSpace(ModeloGeneral.PROGRAMACION)) throw new ApplicationException("Debe ingresar la descripción de la programación.");
            if (ModeloGeneral.FECHAINI == null) throw new ApplicationException("Debe ingresar una fecha inicial.");
            if (ModeloGeneral.FECHAFIN == null) throw new ApplicationException("Debe ingresar una fecha final.");
            if (ModeloGeneral.FECHAINI.Equals(DateTime.MinValue)) throw new ApplicationException("Debe ingresar una fecha inicial válida.");
            if (ModeloGeneral.FECHAFIN.Equals(DateTime.MinValue)) throw new ApplicationException("Debe ingresar una fecha final válida.");
            if (ModeloGeneral.FECHAFIN < ModeloGeneral.FECHAINI) throw new ApplicationException("La fecha final no puede ser menor que la fecha inicial.");
        }

        public bool ValidarCargoProgramacion(string sCodEmpleado)
        {   //Cod del cargo requerido para programar horas
            // Setting 6480 is read with "0" as its fallback and passed as text, so the match
            // against the employee's cargo is decided entirely by the data layer.
            string valorCodCargo = Motor.LeerConfiguracion(6480, "0");
            bool valida = false;
            using (var ProgramacionHorasBD = new ProgramacionHorasBD(Motor))
            {
                valida = ProgramacionHorasBD.ValidarCargoProgramacion(sCodEmpleado, valorCodCargo);
            }
            return valida;
        }

        public bool EsJefeEquipoTrabajo(string sCodEmpleado)
        {
            using (var ProgramacionHorasBD = new ProgramacionHorasBD(Motor))
            {
                // Delegates the team-leader test to the data layer, which receives the code as
                // text.
                return ProgramacionHorasBD.ConsultaEsJefeEqupoTrabajo(sCodEmpleado);
            }
        }
        #endregion
        #region Notificaciones

        /// <summary>
        /// Aprobar and Rechazar wait for this method to finish. Any action other than "Aprobar" or
        /// "Rechazar" leaves notice code 0 and an empty state text.
        /// </summary>
        private void EnviarNotificacionAutorizacion(ProgramacionHorasFiltro Modelo, string accion)
        {
            // The state text, notice code and origin are chosen from the action before the
            // description is built.
            using (var prcNotificacion = new NotificacionPrc(Motor))
            {
                string estado = string.Empty;
                int codNotificacion = 0;
                string detOrigen = "";
                string url = "/Gestion/ProgramacionHoras/Filtro";

                switch (accion)
                {
                    case "Aprobar":
                        estado = "se ha aprobado.";
                        codNotificacion = 49;
                        detOrigen = "APROBACIONPROGRAMACIONHORAS";
                        break;
                    case "Rechazar":
                        estado = "se ha rechazado.";
                        codNotificacion = 50;
                        detOrigen = "RECHAZOPROGRAMACIONHORAS";
                        break;
                }

                // The description ends with the state phrase, so programming 12 approved reads
                // "...código 12 se ha aprobado."
                string Descripcion = String.Format("La programación de horas, código {0} {1}", Modelo.CODPROGRAMACION, estado);
                // Task.Run followed by GetAwaiter().GetResult() blocks the calling thread until
                // the insert completes and rethrows its exception unwrapped. The responsable is
                // both the first and second argument, and a null responsable throws at .Value.
                Task.Run(() => prcNotificacion.NotificacionInsertar(Modelo.CODEMPLEADORESPONSABLE.Value, Modelo.CODEMPLEADORESPONSABLE.Value, codNotificacion, 1, Descripcion, detOrigen, url)).GetAwaiter().GetResult();
            }
        }

        /// <summary>
        /// Sends notice 51 with the employee as both the first and second argument, linking to the
        /// employee's own programmings. Only Notificar calls it.
        /// </summary>
        private async Task EnviarNotificacionEmpleado(ProgramacionHorasFiltro Modelo)
        {
            using (var prcNotificacion = new NotificacionPrc(Motor))
            {
                int codNotificacion = 51;
                string url = "/Gestion/ProgramacionHorasDet/MiProgramacionHoras";
                string Descripcion = "tiene programación de horas aprobadas";
                await prcNotificacion.NotificacionInsertar(Modelo.CODEMPLEADO.Value, Modelo.CODEMPLEADO.Value, codNotificacion, 1, Descripcion, "NOTIFICACIONPROGHORAS", url);
            }
        }

        /// <summary>
        /// Sends notice 52 with the responsable as the first argument and the employee as the
        /// second, under origin NOTIFICACIONPROGHORASDET. Only NotificarResponsable calls it.
        /// </summary>
        private async Task EnviarNotificacionSuperior(ProgramacionHorasFiltro Modelo)
        {
            using (var prcNotificacion = new NotificacionPrc(Motor))
            {
                int codNotificacion = 52;
                string url = "/Gestion/ProgramacionHorasDet/MiProgramacionHoras";
                string Descripcion = "realizó la ejecucion de las horas aceptadas";
                await prcNotificacion.NotificacionInsertar(Modelo.CODEMPLEADORESPONSABLE.Value, Modelo.CODEMPLEADO.Value, codNotificacion, 1, Descripcion, "NOTIFICACIONPROGHORASDET", url);
            }
        }

        /// <summary>
        /// Writes state 6 with the notification time. Only when setting 6892 is "S" does it email
        /// and notify each employee returned for the programming; with any other value it returns
        /// true after the update alone.
        /// </summary>
        public async Task<bool> Notificar(ProgramacionHorasFiltro Modelo)
        {
            using (var ProgramacionHorasBD = new ProgramacionHorasBD(Motor))
            {
                Modelo = ProgramacionHorasBD.Seleccionar(Modelo);
                if (Modelo == null) return false;

                using (var bdProgramacionHoras = new ProgramacionHorasBD(Motor))
                {
                    // As in Anular, the last-update column takes the stored report date, while
                    // FECHANOTIFICACION takes the current time.
                    bdProgramacionHoras.Actualizar(new ProgramacionHoras_MPP
                    {
                        CODPROGRAMACION = Modelo.CODPROGRAMACION.Value,
                        PROGRAMACION = Modelo.PROGRAMACION,
                        FECHAINI = Convert.ToDateTime(Modelo.FECHAINI),
                        FECHAFIN = Convert.ToDateTime(Modelo.FECHAFIN),
                        CODEMPLEADORESPONSABLE = Modelo.CODEMPLEADORESPONSABLE,
                        FECHAREPORTE = Convert.ToDateTime(Modelo.FECHAREPORTE),
                        FECHAULTIMAACTUALIZACION = Convert.ToDateTime(Modelo.FECHAREPORTE),
                        CODESTADOPROGRAMACIONHORAS = 6, //ESTADO NOTIFICADOS AL COLABORADOR
                        FECHANOTIFICACION = DateTime.Now
                    });

                    if (Motor.LeerConfiguracion(6892, "N").Equals("S"))
                    {
                        List<CorreoEmpleado> correos = bdProgramacionHoras.ObtenerCorreosEmpleados(Modelo.CODPROGRAMACION.Value);
                        foreach (var item in correos)
                        {
                            // The blank-address check guards only the email. The in-app notice
                            // below goes to every listed employee, and each one is awaited before
                            // the next employee is handled.
                            if (!string.IsNullOrWhiteSpace(item.EMAIL)) ProcesarEnvioCorreo(new DatosEnvioCorreoProgramacion
                            {
                                CODEMPLEADO = item.CODEMPLEADO,
                                EMAIL = item.EMAIL,
                                EMPLEADO = item.EMPLEADO
                            });

                            await EnviarNotificacionEmpleado(new ProgramacionHorasFiltro
                            {
                                CODPROGRAMACION = Modelo.CODPROGRAMACION,
                                CODEMPLEADO = item.CODEMPLEADO,
                                CODEMPLEADORESPONSABLE = Modelo.CODEMPLEADORESPONSABLE
                            });
                        }
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// Finds the detail referred to by Modelo and returns false when it is not found. No state
        /// is written here: with setting 6892 "S" it emails and notifies each superior contact, and
        /// otherwise it returns true without sending anything.
        /// </summary>
        public async Task<bool> NotificarResponsable(ProgramacionHorasDet_VPP Modelo)
        {
            using (var ProgramacionHorasBD = new ProgramacionHorasBD(Motor))
            {
                // The reloaded record supplies the programming, detail, employee and responsable
                // used below, while the caller's Modelo supplies only the programming code given
                // to the notice.
                ProgramacionHorasFiltroDet ModeloIntermedio = ProgramacionHorasBD.SeleccionarNotificacionEjecucion(Modelo);
                if (ModeloIntermedio == null) return false;

                using (var bdProgramacionHoras = new ProgramacionHorasBD(Motor))
                {
                    if (Motor.LeerConfiguracion(6892, "N").Equals("S"))
                    {
                        List<CorreoEmpleado> correos = bdProgramacionHoras.ObtenerCorreosEmpleadosSuperior(ModeloIntermedio.CODPROGRAMACION.Value, ModeloIntermedio.CODEMPLEADO);
                        foreach (var item in correos)
                        {
                            // Each email carries the state text "Ejecutado" and today's date in
                            // short format. CODEMPLEADORESPONSABLE.Value throws if the reloaded
                            // responsable is null, and a positive value is needed for PPPROGHEJE
                            // to produce a body.
                            if (!string.IsNullOrWhiteSpace(item.EMAIL)) ProcesarEnvioCorreoEjecucion(new DatosEnvioCorreoProgramacion
                            {
                                CODEMPLEADO = item.CODEMPLEADO,
                                CODEMPLEADORESPONSABLE = ModeloIntermedio.CODEMPLEADORESPONSABLE.Value,
                                EMPLEADORESPONSABLE = ModeloIntermedio.EMPLEADORESPONSABLE,
                                CODPROGRAMACION = ModeloIntermedio.CODPROGRAMACION.Value,
                                CODPROGRAMACIONDET = ModeloIntermedio.CODPROGRAMACIONDET,
                                EMAIL = item.EMAIL,
                                EMPLEADO = item.EMPLEADO,
                                ESTADOEJECUCIONHORA = "Ejecutado",
                                FECHACONFIRMACION = DateTime.Now.ToShortDateString()
                            });
                            // Awaited once per listed contact, whether or not that contact had an
                            // email address.
                            await EnviarNotificacionSuperior(new ProgramacionHorasFiltro
                            {
                                CODPROGRAMACION = Modelo.CODPROGRAMACION,
                                CODEMPLEADO = item.CODEMPLEADO,
                                CODEMPLEADORESPONSABLE = ModeloIntermedio.CODEMPLEADORESPONSABLE
                            });
                        }
                    }
                }
                return true;
            }
        }

        #endregion

        #region Métodos FW
        /// <summary>
        /// Sets the detail to execution state 1 with the caller's confirmation and observation. It
        /// may also return the detail's hours to the distribution pool, then emails the
        /// responsable. Returns false when the detail row is not found.
        /// </summary>
        public bool RechazarHoras(ProgramacionHorasDetFiltro filtro)
        {
            using (var ProgramacionHorasDetBD = new ProgramacionHorasDetBD(Motor))
            {
                ProgramacionHorasDet_VPP ModeloVista = new ProgramacionHorasDet_VPP();
                var ModeloRegistro = ProgramacionHorasDetBD.Filtro(new ProgramacionHorasDet_MPP
                {
                    CODPROGRAMACION = (decimal)filtro.CODPROGRAMACION,
                    CODPROGRAMACIONDET = (decimal)filtro.CODPROGRAMACIONDET
                }).FirstOrDefault();
                if (ModeloRegistro == null) return false;

                using (var ProgramacionHorasDetBD2 = new ProgramacionHorasDetBD(Motor))
                {
                    // The view is read through a second data object to get the employee name and
                    // the responsable for the email. It is read before the update, so it reflects
                    // the row as it was before this rejection.
                    ModeloVista = ProgramacionHorasDetBD2.SeleccionarVista(new ProgramacionHorasDetFiltro()
                    {
                        CODPROGRAMACION = (decimal)filtro.CODPROGRAMACION,
                        CODPROGRAMACIONDET = (decimal)filtro.CODPROGRAMACIONDET
                    });
                }
                ModeloRegistro.CODESTADOEJECUCIONHORA = 1;
                ModeloRegistro.CONFIRMACIONREGISTRO = filtro.CONFIRMACIONREGISTRO;
                ModeloRegistro.FECHACONFIRMACION = DateTime.Now;
                ModeloRegistro.OBSERVACIONRECHAZO = filtro.OBSERVACION;
                // The state change is saved with false as the second argument, as in the other
                // detail transitions here; only ReprogramarHoras passes true.
                ProgramacionHorasDetBD.Actualizar(ModeloRegistro, false);
                 
                // Hours go back to the pool only when the detail was drawn from one and setting
                // 6895 is "S". The full HORAS of the detail is what is returned.
                if (ModeloRegistro.CODDISTRIBUCIOBOLSAHORA!=null)
                {
                    if (Motor.LeerConfiguracion(6895, "N").Equals("S"))
                    {
                        using (var sProgramacionHorasDetPrc = new ProgramacionHorasDetPrc(Motor))
                        {
                            sProgramacionHorasDetPrc.RetornarHorasBolsa(Convert.ToDecimal(ModeloRegistro.CODDISTRIBUCIOBOLSAHORA), ModeloRegistro.HORAS);
                        }
                    }
                }
                // The responsable's address and the state name are read after the update, so the
                // email names state 1. A blank address skips the email.
                string correoResponsable = Motor.LeerEscalar("EMAIL", "EMPLEADO_TPP", "CODEMPLEADO = " + ModeloVista.CODEMPLEADORESPONSABLE.ToString(), "").ToString();
                string estadoEjecucion = Motor.LeerEscalar("ESTADOEJECUCIONHORA", "ESTADOSEJECUCIONHORAS_TPP", "CODESTADOEJECUCIONHORA = " + ModeloRegistro.CODESTADOEJECUCIONHORA.ToString(), "").ToString();
                if (!string.IsNullOrWhiteSpace(correoResponsable))
                    ProcesarEnvioCorreo(new DatosEnvioCorreoProgramacion
                    {
                        CODEMPLEADO = ModeloVista.CODEMPLEADO,
                        EMPLEADO = ModeloVista.NOMBRE,
                        CODPROGRAMACION = ModeloVista.CODPROGRAMACION,
                        CODPROGRAMACIONDET = ModeloVista.CODPROGRAMACIONDET,
                        CODEMPLEADORESPONSABLE = ModeloVista.CODEMPLEADORESPONSABLE,
                        EMPLEADORESPONSABLE = ModeloVista.EMPLEADORESPONSABLE,
                        FECHACONFIRMACION = ModeloRegistro.FECHACONFIRMACION.ToString(),
                        ESTADOEJECUCIONHORA = estadoEjecucion,
                        EMAIL = correoResponsable
                    });
                return true;
            }
        }

        /// <summary>
        /// Records the detail's full HORAS and dates as accepted with REPROGRAMADO "N", then sets
        /// execution state 2. No email is sent, and the accepted row is inserted before the state
        /// update.
        /// </summary>
        public bool AceptarHoras(ProgramacionHorasDetFiltro filtro)
        {
            using (var ProgramacionHorasDetBD = new ProgramacionHorasDetBD(Motor))
            {
                var ModeloGeneral = ProgramacionHorasDetBD.Filtro(new ProgramacionHorasDet_MPP
                {
                    CODPROGRAMACION = (decimal)filtro.CODPROGRAMACION,
                    CODPROGRAMACIONDET = (decimal)filtro.CODPROGRAMACIONDET
                }).FirstOrDefault();
                if (ModeloGeneral == null) return false;

                using (var ProgHorasAceptadasBD = new ProgHorasAceptadasBD(Motor))
                {
                    //Guardar en Horas aceptadas
                    var ModeloHorasAceptadas = new ProgHorasAceptadas_MPP
                    {
                        CODPROGRAMACION = ModeloGeneral.CODPROGRAMACION,
                        CODPROGRAMACIONDET = ModeloGeneral.CODPROGRAMACIONDET,
                        NUMVINCULACION = ModeloGeneral.NUMVINCULACION,
                        VINCULACIONDET = ModeloGeneral.VINCULACIONDET,
                        FECHAHORAINI = Convert.ToDateTime(ModeloGeneral.FECHAHORAINI),
                        FECHAHORAFIN = Convert.ToDateTime(ModeloGeneral.FECHAHORAFIN),
                        FECHAREGISTRO = DateTime.Now,
                        HORASACEPTADAS = ModeloGeneral.HORAS,
                        REPROGRAMADO = "N"
                    };
                    ProgHorasAceptadasBD.Insertar(ModeloHorasAceptadas);
                }

                ModeloGeneral.CODESTADOEJECUCIONHORA = 2; //ESTADO ACEPTADO
                ModeloGeneral.CONFIRMACIONREGISTRO = filtro.CONFIRMACIONREGISTRO;
                ModeloGeneral.FECHACONFIRMACION = DateTime.Now;
                ProgramacionHorasDetBD.Actualizar(ModeloGeneral, false);

                return true;
            }
        }

        /// <summary>
        /// Like AceptarHoras, but it reads the row through FiltroEjecucion, writes an
        /// executed-hours row carrying the caller's observation, and sets execution state 4.
        /// </summary>
        public bool EjecutarConfirmacionHoras(ProgramacionHorasDetFiltro filtro)
        {
            using (var ProgramacionHorasDetBD = new ProgramacionHorasDetBD(Motor))
            {
                var ModeloGeneral = ProgramacionHorasDetBD.FiltroEjecucion(new ProgramacionHorasDet_MPP
                {
                    CODPROGRAMACION = (decimal)filtro.CODPROGRAMACION,
                    CODPROGRAMACIONDET = (decimal)filtro.CODPROGRAMACIONDET
                }).FirstOrDefault();
                if (ModeloGeneral == null) return false;

                using (var ProgHorasEjecutadasBD = new ProgHorasEjecutadasBD(Motor))
                {
                    //Guardar en Horas ejecutadas
                    var ModeloHorasEjecutadas = new ProgHorasEjecutadas_MPP
                    {
                        CODPROGRAMACION = ModeloGeneral.CODPROGRAMACION,
                        CODPROGRAMACIONDET = ModeloGeneral.CODPROGRAMACIONDET,
                        NUMVINCULACION = ModeloGeneral.NUMVINCULACION,
                        VINCULACIONDET = ModeloGeneral.VINCULACIONDET,
                        FECHAHORAINI = Convert.ToDateTime(ModeloGeneral.FECHAHORAINI),
                        FECHAHORAFIN = Convert.ToDateTime(ModeloGeneral.FECHAHORAFIN),
                        FECHAREGISTRO = DateTime.Now,
                        HORASEJECUTADAS = ModeloGeneral.HORAS,
                        REPROGRAMADO = "N",
                        OBSERVACIONES = filtro.OBSERVACION
                    };
                    ProgHorasEjecutadasBD.Insertar(ModeloHorasEjecutadas);
                }

                ModeloGeneral.CODESTADOEJECUCIONHORA = 4; //ESTADO EJECUTADO
                ModeloGeneral.CONFIRMACIONREGISTRO = filtro.CONFIRMACIONREGISTRO;
                ModeloGeneral.FECHACONFIRMACION = DateTime.Now;
                ProgramacionHorasDetBD.Actualizar(ModeloGeneral, false);

                return true;
            }
        }

        /// <summary>
        /// Sets execution state 5 and the confirmation without writing any accepted or executed
        /// row.
        /// </summary>
        public bool EjecutarFinalizacionHorasIndividual(ProgramacionHorasDetFiltro filtro)
        {
            using (var ProgramacionHorasDetBD = new ProgramacionHorasDetBD(Motor))
            {
                var ModeloGeneral = ProgramacionHorasDetBD.FiltroEjecucion(new ProgramacionHorasDet_MPP
                {
                    CODPROGRAMACION = (decimal)filtro.CODPROGRAMACION,
                    CODPROGRAMACIONDET = (decimal)filtro.CODPROGRAMACIONDET
                }).FirstOrDefault();
                if (ModeloGeneral == null) return false;

                ModeloGeneral.CODESTADOEJECUCIONHORA = 5; //ESTADO EJECUTADOS TOTALIDAD
                ModeloGeneral.CONFIRMACIONREGISTRO = filtro.CONFIRMACIONREGISTRO;
                ModeloGeneral.FECHACONFIRMACION = DateTime.Now;
                ProgramacionHorasDetBD.Actualizar(ModeloGeneral, false);

                return true;
            }
        }
        /// <summary>
        /// Accepts part of a detail's hours. It validates the interval and rejects overlaps, then
        /// stores the interval as accepted hours, sets execution state 3 and emails the
        /// responsable.
        /// </summary>
        public bool EjecutarParcial(ProgramacionHorasDetFiltro filtro)
        {
            ProgramacionHorasDet_VPP ModeloVista = new ProgramacionHorasDet_VPP();
            //validar horas
            using (var ProgramacionHorasDetBD = new ProgramacionHorasDetBD(Motor))
            {
                // Both null and DateTime.MinValue count as missing dates. HORAINI and HORAFIN are
                // checked separately from the date-times, and a value of 0 in either is rejected.
                if (filtro.FECHAHORAINI == null || filtro.FECHAHORAINI == DateTime.MinValue) throw new ApplicationException("La fecha inicial es obligatoria");
                if (filtro.FECHAHORAFIN == null || filtro.FECHAHORAFIN == DateTime.MinValue) throw new ApplicationException("La fecha final es obligatoria");
                if (filtro.HORAINI == 0) throw new ApplicationException("La hora inicial es obligatoria");
                if (filtro.HORAFIN == 0) throw new ApplicationException("La hora final es obligatoria");
                if (filtro.FECHAHORAFIN < filtro.FECHAHORAINI) throw new ApplicationException("La hora final debe ser mayor que la hora inicial");

                // For example, 08:00 to 11:30 gives 3.5 hours. The interval must not exceed HORAS
                // on its own. With 5 of 8 hours already accepted, 5 + 3.5 = 8.5 fails the second
                // check.
                TimeSpan intervaloConciliado = Convert.ToDateTime(filtro.FECHAHORAFIN) - Convert.ToDateTime(filtro.FECHAHORAINI);

                if (intervaloConciliado.TotalHours > (double)filtro.HORAS)
                    throw new ApplicationException("Las horas parciales registradas no deben ser mayores al total de horas asignadas");

                if (filtro.HORASACEPTADAS + (decimal)intervaloConciliado.TotalHours > filtro.HORAS)
                    throw new ApplicationException("Las horas parciales a registrar supera el total asignado");

                // The overlap checks use the caller's filter and run before the detail row is
                // looked up, so an overlap error can be raised even for a detail that does not
                // exist.
                using (var ProgramacionHorasDet = new ProgramacionHorasDetBD(Motor))
                {
                    if (ProgramacionHorasDet.ValidarCruceHorasProgramadas(filtro)) throw new ApplicationException("Ya existen registros programados que cruzan con las fechas y horas ingresadas.");
                    if (ProgramacionHorasDet.ValidarCruceHorasAceptadas(filtro)) throw new ApplicationException("Ya existen registros aceptados que cruzan con las fechas y horas ingresadas.");
                }

                var ModeloGeneral = ProgramacionHorasDetBD.Filtro(new ProgramacionHorasDet_MPP
                {
                    CODPROGRAMACION = (decimal)filtro.CODPROGRAMACION,
                    CODPROGRAMACIONDET = (decimal)filtro.CODPROGRAMACIONDET
                }).FirstOrDefault();
                if (ModeloGeneral == null) return false;

                using (var ProgramacionHorasDetBD2 = new ProgramacionHorasDetBD(Motor))
                {
                    ModeloVista = ProgramacionHorasDetBD2.SeleccionarVista(new ProgramacionHorasDetFiltro()
                    {
                        CODPROGRAMACION = (decimal)filtro.CODPROGRAMACION,
                        CODPROGRAMACIONDET = (decimal)filtro.CODPROGRAMACIONDET
                    });
                }
                // The accepted row takes its dates and hours from the caller's interval, not from
                // the detail's own schedule.
                using (var ProgHorasAceptadasBD = new ProgHorasAceptadasBD(Motor))
                {
                    //Guardar en Horas aceptadas
                    var ModeloHorasAceptadas = new ProgHorasAceptadas_MPP
                    {
                        CODPROGRAMACION = ModeloGeneral.CODPROGRAMACION,
                        CODPROGRAMACIONDET = ModeloGeneral.CODPROGRAMACIONDET,
                        NUMVINCULACION = ModeloGeneral.NUMVINCULACION,
                        VINCULACIONDET = ModeloGeneral.VINCULACIONDET,
                        FECHAHORAINI = Convert.ToDateTime(filtro.FECHAHORAINI),
                        FECHAHORAFIN = Convert.ToDateTime(filtro.FECHAHORAFIN),
                        FECHAREGISTRO = DateTime.Now,
                        HORASACEPTADAS = (decimal)intervaloConciliado.TotalHours,
                        OBSERVACIONES = filtro.OBSERVACION,
                        REPROGRAMADO = "N"
                    };
                    ProgHorasAceptadasBD.Insertar(ModeloHorasAceptadas);
                }

                ModeloGeneral.CODESTADOEJECUCIONHORA = 3; //ESTADO EJECUCION PARCIAL
                ModeloGeneral.CONFIRMACIONREGISTRO = filtro.CONFIRMACIONREGISTRO;
                ModeloGeneral.FECHACONFIRMACION = DateTime.Now;
                ProgramacionHorasDetBD.Actualizar(ModeloGeneral, false);

                // As in RechazarHoras, the address and state name are read after the update, so
                // the email names state 3.
                string correoResponsable = Motor.LeerEscalar("EMAIL", "EMPLEADO_TPP", "CODEMPLEADO = " + ModeloVista.CODEMPLEADORESPONSABLE.ToString(), "").ToString();
                string estadoEjecucion = Motor.LeerEscalar("ESTADOEJECUCIONHORA", "ESTADOSEJECUCIONHORAS_TPP", "CODESTADOEJECUCIONHORA = " + ModeloGeneral.CODESTADOEJECUCIONHORA.ToString(), "").ToString();

                if (!string.IsNullOrWhiteSpace(correoResponsable))
                    ProcesarEnvioCorreo(new DatosEnvioCorreoProgramacion
                    {
                        CODEMPLEADO = ModeloVista.CODEMPLEADO,
                        EMPLEADO = ModeloVista.NOMBRE,
                        CODPROGRAMACION = ModeloVista.CODPROGRAMACION,
                        CODPROGRAMACIONDET = ModeloVista.CODPROGRAMACIONDET,
                        CODEMPLEADORESPONSABLE = ModeloVista.CODEMPLEADORESPONSABLE,
                        EMPLEADORESPONSABLE = ModeloVista.EMPLEADORESPONSABLE,
                        FECHACONFIRMACION = ModeloGeneral.FECHACONFIRMACION.ToString(),
                        ESTADOEJECUCIONHORA = estadoEjecucion,
                        EMAIL = correoResponsable
                    });

                return true;
            }
        }

        //Reprogramar parcial en nuevas horas
        public bool ReprogramarHoras(ProgramacionHorasDetFiltro filtro)
        {

            // Moves rejected hours of a detail to another employee. After validation it inserts a
            // new detail through ProgramacionHorasDetPrc, records the interval as accepted with
            // REPROGRAMADO "S", and flags the original detail with ESREPROGRAMACION "S". The new
            // detail code ends up in CodProgramacionDet.
            using (var ProgramacionHorasDetBD = new ProgramacionHorasDetBD(Motor))
            using (var ProgramacionHorasDetPrc = new ProgramacionHorasDetPrc(Motor))
            {
                // The view supplies the original detail's HORASRECHAZADAS, NUMVINCULACION,
                // CODSUBTIPOHORA and CODDISTRIBUCIOBOLSAHORA. A missing view returns false before
                // any input is checked.
                var ModeloGeneral = ProgramacionHorasDetBD.SeleccionarVista(filtro);
                if (ModeloGeneral == null)
                {
                    return false;
                }

                if (filtro.CODEMPLEADOREPROGRAMADO.Equals(0)) throw new ApplicationException("El empleado para reprogramar es obligatorio");

                if (filtro.FECHAHORAINI == null || filtro.FECHAHORAINI == DateTime.MinValue) throw new ApplicationException("La fecha inicial es obligatoria");
                if (filtro.FECHAHORAFIN == null || filtro.FECHAHORAFIN == DateTime.MinValue) throw new ApplicationException("La fecha final es obligatoria");
                if (filtro.HORAINI == 0) throw new ApplicationException("La hora inicial es obligatoria");
                if (filtro.HORAFIN == 0) throw new ApplicationException("La hora final es obligatoria");
                if (filtro.FECHAHORAFIN < filtro.FECHAHORAINI) throw new ApplicationException("La hora final debe ser mayor que la hora inicial");
                TimeSpan intervaloConciliado = Convert.ToDateTime(filtro.FECHAHORAFIN) - Convert.ToDateTime(filtro.FECHAHORAINI);
                // The interval is capped by the detail's rejected hours. With 4 rejected hours,
                // 09:00 to 14:00 (5 hours) throws, while 09:00 to 13:00 passes.
                if (intervaloConciliado.TotalHours > (double)ModeloGeneral.HORASRECHAZADAS)
                    throw new ApplicationException("Las horas reprogramadas no deben ser mayores al total de horas rechazadas");

                // The target employee is looked up by employee code and the owner of the original
                // detail by NUMVINCULACION. Only the target is checked for null.
                EmpleadoVinculacionDetFiltro objEmpleadoReprogramado = SeleccionarEmpleado(new EmpleadoVinculacionDetFiltro()
                {
                    CODEMPLEADO = filtro.CODEMPLEADOREPROGRAMADO
                });

                EmpleadoVinculacionDetFiltro objEmpleadoReprogramante = SeleccionarEmpleadoNumVinculacion(new EmpleadoVinculacionDetFiltro()
                {
                    NUMVINCULACION = ModeloGeneral.NUMVINCULACION
                });

                if (objEmpleadoReprogramado == null) throw new ApplicationException("Empleado no encontrado.");

                // The filter is repointed at the target's vinculación before the overlap checks,
                // so those checks receive the target rather than the original owner.
                filtro.NUMVINCULACION = (decimal)objEmpleadoReprogramado.NUMVINCULACION;
                filtro.VINCULACIONDET = (decimal)objEmpleadoReprogramado.VINCULACIONDET;

                //VALIDAR TIPO CARGO ADMINISTRATIVO O DOCENTE

                string valorCodCargoTipoAdministrativo = Motor.LeerConfiguracion(6489, "0").ToString();
                // Settings 6489 and 6490 supply the two cargo-type codes compared by
                // ValidarCargoTipo, and both fall back to "0".
                string valorCodCargoTipoDocente = Motor.LeerConfiguracion(6490, "0").ToString();

                // The cargo types must match. If the owner matches the setting 6489 code, the
                // target must match it too, and the same holds for the setting 6490 code. An owner
                // matching neither code puts no constraint on the target here.
                if (ProgramacionHorasDetPrc.ValidarCargoTipo(valorCodCargoTipoAdministrativo, objEmpleadoReprogramante.CODCARGOTIPO.ToString()))
                {
                    if (!ProgramacionHorasDetPrc.ValidarCargoTipo(valorCodCargoTipoAdministrativo, objEmpleadoReprogramado.CODCARGOTIPO.ToString()))
                        throw new ApplicationException("El empleado a reprogramar no es administrativo.");
                }

                if (ProgramacionHorasDetPrc.ValidarCargoTipo(valorCodCargoTipoDocente, objEmpleadoReprogramante.CODCARGOTIPO.ToString()))
                {
                    if (!ProgramacionHorasDetPrc.ValidarCargoTipo(valorCodCargoTipoDocente, objEmpleadoReprogramado.CODCARGOTIPO.ToString()))
                        throw new ApplicationException("El empleado a reprogramar no es docente.");
                }

                //VALIDAR CRUCE DE HORAS

                if (ProgramacionHorasDetBD.ValidarCruceHorasProgramadas(filtro)) throw new ApplicationException("Ya existen registros programados que cruzan con las fechas y horas ingresadas.");
                if (ProgramacionHorasDetBD.ValidarCruceHorasAceptadas(filtro)) throw new ApplicationException("Ya existen registros aceptados que cruzan con las fechas y horas ingresadas.");

                //HORARIO NORMATIVO

                List<HorarioNormativo_MPP> listaHorarioNormativo = new List<HorarioNormativo_MPP>();
                // Both the normative schedule list and the jornada list are filtered by the
                // target's cargo type with ESTADO "A". An empty list throws.
                using (var HorarioNormativoPrc = new HorarioNormativoPrc(Motor))
                {
                    listaHorarioNormativo = HorarioNormativoPrc.Filtrar(new HorarioNormativoFiltro() { ESTADO = "A", CODCARGOTIPO = objEmpleadoReprogramado.CODCARGOTIPO.ToString() });
                    if (listaHorarioNormativo.Count() == 0) throw new ApplicationException("No existen registros parametrizados para horario normativo.");
                }

                //REALIZAR CALCULOS JORNADAS LABORALES, CARGA LABORAL, PROCESO GENERAL
                List<JornadaLaboral_MPP> listaJornadaLaboral = new List<JornadaLaboral_MPP>();
                using (var JornadaLaboralPrc = new JornadaLaboralPrc(Motor))
                {
                    listaJornadaLaboral = JornadaLaboralPrc.Filtrar(new JornadaLaboralFiltro() { ESTADO = "A", CODCARGOTIPO = objEmpleadoReprogramado.CODCARGOTIPO.ToString(), OcultarCarceles = "S" });
                    if (listaJornadaLaboral.Count() == 0) throw new ApplicationException("No existen registros parametrizados para jornada laboral.");
                }

                // The normative schedule needs entries for jornada types 1 and 2, and their start
                // times feed CalcularHoras below.
                HorarioNormativo_MPP modeloHorarioNormativoDiurno = listaHorarioNormativo.FirstOrDefault(x => x.CODTIPOJORNADA == 1);
                HorarioNormativo_MPP modeloHorarioNormativoNocturno = listaHorarioNormativo.FirstOrDefault(x => x.CODTIPOJORNADA == 2);

                if (modeloHorarioNormativoDiurno == null) throw new ApplicationException("No existen registros parametrizados para horario normativo diurno.");
                if (modeloHorarioNormativoNocturno == null) throw new ApplicationException("No existen registros parametrizados para horario normativo nocturno.");

                JornadaLaboral_MPP modeloJornadaLaboralSemanalDiurno = listaJornadaLaboral.Where(x => x.CODMEDIDATIEMPOPH == 1 && x.CODTIPOJORNADA == 1).FirstOrDefault();
                JornadaLaboral_MPP modeloJornadaLaboralSemanalNocturno = listaJornadaLaboral.Where(x => x.CODMEDIDATIEMPOPH == 1 && x.CODTIPOJORNADA == 2).FirstOrDefault();
                JornadaLaboral_MPP modeloJornadaLaboralMensualDiurno = listaJornadaLaboral.Where(x => x.CODMEDIDATIEMPOPH == 2 && x.CODTIPOJORNADA == 1).FirstOrDefault();
                JornadaLaboral_MPP modeloJornadaLaboralMensualNocturno = listaJornadaLaboral.Where(x => x.CODMEDIDATIEMPOPH == 2 && x.CODTIPOJORNADA == 2).FirstOrDefault();

                // Entries with medida 1 and medida 2 must each come as a type 1 and type 2 pair.
                // The medida 2 pair is checked only when the medida 1 pair is complete or entirely
                // absent, and a list with all four absent passes.
                if ((modeloJornadaLaboralSemanalDiurno != null && modeloJornadaLaboralSemanalNocturno == null) || (modeloJornadaLaboralSemanalDiurno == null && modeloJornadaLaboralSemanalNocturno != null))
                {
                    if (modeloJornadaLaboralSemanalDiurno == null) throw new ApplicationException("No existen registros parametrizados para jornada laboral semanal diurna.");
                    if (modeloJornadaLaboralSemanalNocturno == null) throw new ApplicationException("No existen registros parametrizados para jornda laboral semanal nocturna.");
                }
                else if ((modeloJornadaLaboralMensualDiurno != null && modeloJornadaLaboralMensualNocturno == null) || (modeloJornadaLaboralMensualDiurno == null && modeloJornadaLaboralMensualNocturno != null))
                {
                    if (modeloJornadaLaboralMensualDiurno == null) throw new ApplicationException("No existen registros parametrizados para jornada laboral mensual diurna.");
                    if (modeloJornadaLaboralMensualNocturno == null) throw new ApplicationException("No existen registros parametrizados para jornada laboral mensual nocturna.");
                }

                //Fase 3: Verificar dependencia jornada especial
                string valorJornadaEspecial = Motor.LeerConfiguracion(6491, "N");
                ValorGrupo_MCL modeloCarceles = new ValorGrupo_MCL();
                EmpleadoVinculacionDetFiltro modeloEmpleado = new EmpleadoVinculacionDetFiltro();

                // With setting 6491 "S", a group value found for the target's dependency or
                // encargo names a jornada whose record replaces the medida 1, type 2 entry. A
                // missing jornada throws.
                if (valorJornadaEspecial.Equals("S"))
                {
                    using (var ProgramacionHorasBD = new ProgramacionHorasBD(Motor))
                    using (var JornadaLaboralBD = new JornadaLaboralBD(Motor))
                    {
                        modeloCarceles = JornadaLaboralBD.ObtenerValorGrupoCarceles(objEmpleadoReprogramado.CODDEPENDENCIA, objEmpleadoReprogramado.CODENCARGO);
                        if (modeloCarceles != null)
                        {
                            JornadaLaboral_MPP modeloJornadaNocturnaCarceles = JornadaLaboralBD.Filtro(new JornadaLaboralFiltro() { CODJORNADALABORAL = modeloCarceles.VALOR }).FirstOrDefault();
                            if (modeloJornadaNocturnaCarceles == null) throw new ApplicationException("La jornda laboral nocturna cárceles CODJORNADALABORAL: " + modeloCarceles.VALOR.ToString() + " no existe");
                            modeloJornadaLaboralSemanalNocturno = modeloJornadaNocturnaCarceles;
                        }
                    }
                }

                //TIMESPAN jornada laboral diurna y nocturna
                TimeSpan iniJDiurna = new TimeSpan((int)modeloHorarioNormativoDiurno.HORAINI, (int)modeloHorarioNormativoDiurno.MININI, 0);
                TimeSpan finJDiurna = new TimeSpan((int)modeloHorarioNormativoDiurno.HORAFIN, (int)modeloHorarioNormativoDiurno.MINFIN, 0);
                TimeSpan iniJNocturna = new TimeSpan((int)modeloHorarioNormativoNocturno.HORAINI, (int)modeloHorarioNormativoNocturno.MININI, 0);
                TimeSpan finJNocturna = new TimeSpan((int)modeloHorarioNormativoNocturno.HORAFIN, (int)modeloHorarioNormativoNocturno.MINFIN, 0);

                //Calcular y distribuir horas
                List<ResultadoHoras> listaHorasDistribuidas = new List<ResultadoHoras>();
                // CalcularHoras receives the start and end dates, the times of day trimmed to
                // whole minutes, and the normative start times of types 1 and 2, and returns the
                // hours split per day. Only HorasDiurnas is read here.
                listaHorasDistribuidas = ProgramacionHorasDetPrc.CalcularHoras(Convert.ToDateTime(filtro.FECHAHORAINI).Date, Convert.ToDateTime(filtro.FECHAHORAFIN).Date, new TimeSpan(Convert.ToDateTime(filtro.FECHAHORAINI).Hour, Convert.ToDateTime(filtro.FECHAHORAINI).Minute, 0), new TimeSpan(Convert.ToDateTime(filtro.FECHAHORAFIN).Hour, Convert.ToDateTime(filtro.FECHAHORAFIN).Minute, 0), iniJDiurna, iniJNocturna);

                // modeloCarceles starts as a new object and stays non-null when setting 6491 is
                // not "S", so the inner setting test is what blocks the check. When the check
                // applies, any diurnal hour throws for an employee whose dependency or encargo
                // equals the group element.
                if (modeloCarceles != null)
                {
                    if (valorJornadaEspecial.Equals("S") && listaHorasDistribuidas.Sum(x => x.HorasDiurnas) > 0 && (objEmpleadoReprogramado.CODDEPENDENCIA == modeloCarceles.ELEMENTO || objEmpleadoReprogramado.CODENCARGO == modeloCarceles.ELEMENTO))
                        throw new ApplicationException("Empleado con dependencia jornada especial, no es posible registrar horas diurnas.");
                }

                //Guardar datos registro
                filtro.FECHAINICAL = Convert.ToDateTime(filtro.FECHAHORAINI);
                // The new detail copies the subtype and pool from the original and takes the
                // interval as HORAS. The ORIGEN fields keep the original programming and detail
                // codes.
                filtro.FECHAFINCAL = Convert.ToDateTime(filtro.FECHAHORAFIN);
                filtro.CODSUBTIPOHORA = ModeloGeneral.CODSUBTIPOHORA;
                filtro.CODDISTRIBUCIOBOLSAHORA = ModeloGeneral.CODDISTRIBUCIOBOLSAHORA;
                filtro.HORAS = (decimal)intervaloConciliado.TotalHours;
                filtro.CODPROGRAMACIONORIGEN = filtro.CODPROGRAMACION;
                filtro.CODPROGRAMACIONDETORIGEN = filtro.CODPROGRAMACIONDET;

                // The rector dependency is resolved for the current user, not for the target
                // employee. decimal.Parse throws FormatException when the user value is not
                // numeric.
                string dependenciaRector = ObtenerDependenciaRector(decimal.Parse(Motor.Certificado.Usuario));

                // The setting 6489 code is checked first, so a cargo type matching both codes
                // takes the InsertarHorasAdministrativo path. A cargo type matching neither code
                // throws.
                if (ProgramacionHorasDetPrc.ValidarCargoTipo(valorCodCargoTipoAdministrativo, objEmpleadoReprogramado.CODCARGOTIPO.ToString()))
                {
                    ProgramacionHorasDetPrc.InsertarHorasAdministrativo(filtro, true);
                }
                else if (ProgramacionHorasDetPrc.ValidarCargoTipo(valorCodCargoTipoDocente, objEmpleadoReprogramado.CODCARGOTIPO.ToString()))
                {
                    ProgramacionHorasDetPrc.InsertarHorasDocente(filtro, dependenciaRector, objEmpleadoReprogramado.CODCARGOTIPO.ToString(), true);
                }
                else
                {
                    throw new ApplicationException("Cargo tipo del empleado no parametrizado.");
                }

                // The new detail's code is looked up from the programming, the original detail
                // code and the target's NUMVINCULACION, and is kept in the class field for
                // callers.
                CodProgramacionDet = ProgramacionHorasDetPrc.ObtenerCodProgramacionDet(filtro.CODPROGRAMACION, filtro.CODPROGRAMACIONDET, (decimal)objEmpleadoReprogramado.NUMVINCULACION);


                // The accepted row points at the new detail and the target's vinculación, with the
                // interval's hours and REPROGRAMADO "S".
                using (var ProgHorasAceptadasBD = new ProgHorasAceptadasBD(Motor))
                {
                    //Guardar en Horas aceptadas
                    var ModeloHorasAceptadas = new ProgHorasAceptadas_MPP
                    {
                        CODPROGRAMACION = (decimal)filtro.CODPROGRAMACION,
                        CODPROGRAMACIONDET = CodProgramacionDet,
                        NUMVINCULACION = (decimal)objEmpleadoReprogramado.NUMVINCULACION,
                        VINCULACIONDET = (decimal)objEmpleadoReprogramado.VINCULACIONDET,
                        FECHAHORAINI = Convert.ToDateTime(filtro.FECHAHORAINI),
                        FECHAHORAFIN = Convert.ToDateTime(filtro.FECHAHORAFIN),
                        FECHAREGISTRO = DateTime.Now,
                        HORASACEPTADAS = (decimal)intervaloConciliado.TotalHours,
                        OBSERVACIONES = filtro.OBSERVACION,
                        REPROGRAMADO = "S"
                    };
                    ProgHorasAceptadasBD.Insertar(ModeloHorasAceptadas);
                }

                using (var ProgramacionHorasDetBD2 = new ProgramacionHorasDetBD(Motor))
                {
                    // Reloads the original detail with the caller's codes, since
                    // filtro.CODPROGRAMACIONDET still holds the original code, and marks it as
                    // reprogrammed. This is the only detail update in this class that passes true.
                    var ModeloRegistroHorasRechazadas = ProgramacionHorasDetBD2.Filtro(new ProgramacionHorasDet_MPP
                    {
                        CODPROGRAMACION = (decimal)filtro.CODPROGRAMACION,
                        CODPROGRAMACIONDET = (decimal)filtro.CODPROGRAMACIONDET
                    }).FirstOrDefault();

                    ModeloRegistroHorasRechazadas.ESREPROGRAMACION = "S";
                    ProgramacionHorasDetBD2.Actualizar(ModeloRegistroHorasRechazadas, true);
                }

                return true;
            }
        }

        #endregion
    }
}
