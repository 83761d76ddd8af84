/*
 * Runs a diagnostic pass over the application's setup and returns it as a list of result rows,
 * each with a type, identifier, value, description, error and sort key. CargarValidacionGeneral
 * loads the rows to check and obtains the GENERAL and GALBEDEX connections into fields. It then
 * runs the private validators in a fixed order: configuration keys in all three databases,
 * synonyms, appSettings keys, API calls and other probes. Validators record failures in rows
 * instead of throwing, and stamp each row with the shared _orden counter so the final sort groups
 * results by section. The class also sends a test email and queues a background synonym-validation
 * process.
 */
using EvbeLio.FM.BD;
using EvbeLio.FM.Modelo;
using EvbeLio.HG.Modelo;
using EvbeLio.PE.Modelo;
using EvbeLio.PE.Proceso;
using EvbeLio.PP.Proceso;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Proceso.ClienteHttp;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using AsignarPagoPrestacionResponse = FendaNo.Modelo.PE.TO.AsignarPagoPrestacionResponse_TO;

namespace EvbeLio.FM.Proceso
{
    /// <summary>
    /// Clase de proceso de la ValidacionGeneral
    /// </summary>
    public class ValidacionGeneralPrc : BasePrc
    {
        /// <summary>
        /// Variable con el objeto de base de datos de la ValidacionGeneral
        /// </summary>
        private ValidacionGeneralBD _validacionGeneralBD;
        /// <summary>
        /// Set only by CargarValidacionGeneral; ValidacionConfiguraciones and ValidacionSinonimos
        /// read their Certificado and database, so they depend on that call having succeeded first.
        /// </summary>
        private Motor _motorGeneral;
        private Motor _motorGALBEDEX;
        /// <summary>
        /// Section counter: each validator step increments it and stamps its rows with the new
        /// value, so sorting by Orden groups results in the order the steps ran. It lives on the
        /// instance and is never reset, so a second call on the same object keeps counting upward,
        /// which still sorts correctly.
        /// </summary>
        private int _orden = 0;

        /// <summary>
        /// Constructor de la clase
        /// </summary>
        /// <param name="MotorBD">Objeto que maneja la logica de base de datos</param>
        public ValidacionGeneralPrc(Motor MotorBD)
            : base(MotorBD)
        {
            // This object talks to the PARTICULAR database of the constructor's Motor and is
            // shared by the loading, querying and insert methods. The other two databases get
            // short-lived ValidacionGeneralBD objects inside using blocks.
            _validacionGeneralBD = new ValidacionGeneralBD(this.Motor);
        }

        /// <summary>
        /// Ejeuta la liberación de los recursos administrados de la instancia actual de la clase
        /// </summary>
        /// <param name="disposing">Indica si los recursos administrados deben liberarse</param>
        protected override void Dispose(bool disposing)
        {
            // Managed resources are released only when called from Dispose, but the field is
            // cleared on both paths before the base class releases its own.
            if (disposing)
            {
                this._validacionGeneralBD.Dispose();
            }

            this._validacionGeneralBD = null;

            base.Dispose(disposing);
        }

        public ValidacionGeneral_M CargarValidacionGeneral()
        {
            // The permission check comes before any database read.
            this.Motor.Seguridad.Permiso("ValidacionGeneral", "E");

            ValidacionGeneral_M modelo = new ValidacionGeneral_M();
            // The loaded rows are templates: their Tipo and Identificador decide which validator
            // fills them in, and validators write Valor, Descripcion, Error and Orden back into
            // the same objects.
            modelo.ValidacionGeneralItemLista = this._validacionGeneralBD.CargarValidacionGeneralItemLista(null, new List<string>() { "CAMPOSAFILIACION" });

            try
            {
                // Both connections must exist before the validators run, since the configuration
                // and synonym checks dereference them.
                this._motorGeneral = PensionadoPrc.ObtenerMotorGeneral(this.Motor);
                this._motorGALBEDEX = PensionadoPrc.ObtenerMotorGALBEDEX(this.Motor);
            }
            catch (Exception ex)
            {
                string mensaje = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                // If either connection cannot be obtained, the loaded rows are discarded and the
                // result is a single GENERAL error row; no validator runs.
                modelo.ValidacionGeneralItemLista = new List<ValidacionGeneralItem_M>()
                {
                    new ValidacionGeneralItem_M()
                    {
                        Tipo = "GENERAL",
                        Error = mensaje,
                        Orden = this._orden,
                    }
                };

                return modelo;
            }
            // Call order fixes the Orden values. On a fresh instance the configuration passes take
            // 1 to 6 (three databases each), synonyms 7 to 9, appSettings 10, API 11 and the other
            // probes 12 to 14.
            this.ValidacionConfiguraciones(modelo, false);
            this.ValidacionConfiguraciones(modelo, true);
            this.ValidacionSinonimos(modelo);
            this.ValidacionWebConfig(modelo);
            this.ValidacionAPI(modelo);
            this.ValidacionOtros(modelo);

            // OrderBy is a stable sort, so rows sharing an Orden keep the order in which they were
            // loaded or added.
            modelo.ValidacionGeneralItemLista = modelo.ValidacionGeneralItemLista.OrderBy(x => x.Orden).ToList();

            return modelo;
        }

        /// <summary>
        /// Fills configuration rows whose Identificador starts with PARTICULAR., GENERAL. or
        /// GALBEDEX.; the prefix picks the database. The flag chooses both the row type to match
        /// and which loader, CargarConfiguraciones or CargarConfiguraciones2, reads the values.
        /// </summary>
        private void ValidacionConfiguraciones(ValidacionGeneral_M modelo, bool esConfiguracion2)
        {
            string tipo = esConfiguracion2 ? "CONFIGURACION2" : "CONFIGURACION";
            var particular = "PARTICULAR.";
            var general = "GENERAL.";
            var galbedex = "GALBEDEX.";

            // Each connection is paired with the Identificador prefix that routes a row to it, for
            // example "GENERAL.X" is looked up in the GENERAL database.
            Dictionary<Motor, string> motorLista = new Dictionary<Motor, string>
            {
                { this.Motor, particular },
                { this._motorGeneral, general },
                { this._motorGALBEDEX, galbedex }
            };

            foreach (var motorItem in motorLista)
            {
                // Advanced once per database even when that database has no rows and is skipped,
                // so Orden values stay aligned across runs.
                this._orden++;
                try
                {
                    using (var bd = new ValidacionGeneralBD(motorItem.Key))
                    {
                        // Matching is an exact Tipo comparison, so rows already renamed at the end
                        // of the inner loop, such as "CONFIGURACION GENERAL", are not picked up
                        // again.
                        var configuracionLista = modelo.ValidacionGeneralItemLista.Where(x => x.Tipo == tipo && x.Identificador.StartsWith(motorItem.Value));
                        if (configuracionLista == null || !configuracionLista.Any())
                        {
                            // No rows for this prefix means the database is not opened or queried
                            // at all.
                            continue;
                        };

                        Dictionary<string, Tuple<string, string>> configuracion;
                        // The prefix is stripped to get the stored key, e.g. "GALBEDEX.RUTA" becomes
                        // "RUTA". Replace removes every occurrence, not only the leading one.
                        IEnumerable<string> coleccionLista = configuracionLista.Select(x => x.Identificador.Replace(motorItem.Value, ""));
                        // All keys for one database are fetched in a single call, then matched row
                        // by row below.
                        if (esConfiguracion2)
                            configuracion = bd.CargarConfiguraciones2(coleccionLista);
                        else
                            configuracion = bd.CargarConfiguraciones(coleccionLista);

                        foreach (var item in configuracionLista)
                        {
                            try
                            {
                                // The lookup uses the stripped key; Item1 of the found tuple
                                // becomes the value and Item2 the description.
                                if (configuracion.Any(x => x.Key == item.Identificador.Replace(motorItem.Value, "")))
                                {
                                    var config = configuracion.FirstOrDefault(x => x.Key == item.Identificador.Replace(motorItem.Value, ""));
                                    item.Valor = config.Value.Item1;
                                    item.Descripcion = config.Value.Item2;
                                }
                                else
                                {
                                    // A key absent from the returned dictionary is reported on its
                                    // own row while the other rows still get their values.
                                    item.Error = "No se encontró la configuración";
                                }
                            }
                            catch (Exception ex)
                            {
                                // A failure on one row is recorded on that row only and the loop
                                // continues with the next.
                                string mensaje = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                                item.Error = mensaje;
                            }

                            // The type is rewritten with the prefix minus its dot, for example
                            // "CONFIGURACION GALBEDEX", so results show which database answered.
                            // This runs after success and failure alike.
                            item.Tipo = $"{tipo} {motorItem.Value.Replace(".", "")}";
                            item.Orden = this._orden;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // A failure opening the database or loading its keys adds one error row for
                    // that database; rows already processed keep what they were given.
                    string mensaje = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                    modelo.ValidacionGeneralItemLista.Add(new ValidacionGeneralItem_M()
                    {
                        Tipo = $"{tipo} {motorItem.Value.Replace(".", "")}",
                        Error = mensaje,
                        Orden = this._orden,
                    });
                }
            }
        }

        /// <summary>
        /// Adds rows rather than filling loaded ones: for each database, every synonym returned by
        /// CargarSinonimoRevisarLista becomes a "Posible error" row, or a single informational row
        /// if none come back.
        /// </summary>
        private void ValidacionSinonimos(ValidacionGeneral_M modelo)
        {
            // Each database is checked against the schema users of the others: PARTICULAR against
            // GENERAL and GALBEDEX, and GENERAL and GALBEDEX against each other.
            Dictionary<Motor, Tuple<string, IEnumerable<string>>> motorLista = new Dictionary<Motor, Tuple<string, IEnumerable<string>>>
            {
                { this.Motor, new Tuple<string, IEnumerable<string>>("PARTICULAR", new List<string> { _motorGeneral.Certificado.UsuarioBD, _motorGALBEDEX.Certificado.UsuarioBD } ) },
                { this._motorGeneral, new Tuple<string, IEnumerable<string>>("GENERAL", new List<string> { _motorGALBEDEX.Certificado.UsuarioBD } ) },
                { this._motorGALBEDEX, new Tuple<string, IEnumerable<string>>("GALBEDEX", new List<string> { _motorGeneral.Certificado.UsuarioBD } ) }
            };

            foreach (var item in motorLista)
            {
                this._orden++;
                try
                {
                    using (var bd = new ValidacionGeneralBD(item.Key))
                    {
                        // Each returned entry supplies the synonym name as Key and a tuple with
                        // the owning schema and table name.
                        var sinonimos = bd.CargarSinonimoRevisarLista(item.Value.Item2);
                        if (sinonimos.Any())
                        {
                            modelo.ValidacionGeneralItemLista.AddRange(sinonimos.Select(x => new ValidacionGeneralItem_M
                            {
                                Tipo = $"SINONIMO ({item.Value.Item1})",
                                Identificador = x.Key,
                                Descripcion = $"TABLE_OWNER: {x.Value.Item1}. TABLE_NAME: {x.Value.Item2}",
                                Error = "Posible error",
                                Orden = this._orden,
                            }));
                        }
                        else
                        {
                            // The no-findings row has no Error, so it reads as a pass.
                            modelo.ValidacionGeneralItemLista.Add(new ValidacionGeneralItem_M
                            {
                                Tipo = $"SINONIMO ({item.Value.Item1})",
                                Descripcion = "No se encontraron errores potenciales",
                                Orden = this._orden,
                            });
                        }
                    }
                }
                catch (Exception ex)
                {
                    string mensaje = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                    modelo.ValidacionGeneralItemLista.Add(new ValidacionGeneralItem_M
                    {
                        Tipo = $"SINONIMO ({item.Value.Item1})",
                        Error = mensaje,
                        Orden = this._orden,
                    });
                }
            }
        }

        /// <summary>
        /// Fills WEBCONFIG rows from appSettings, using Identificador as the key. The whole section
        /// shares one Orden value.
        /// </summary>
        private void ValidacionWebConfig(ValidacionGeneral_M modelo)
        {
            this._orden++;
            try
            {
                if (modelo.ValidacionGeneralItemLista.Exists(x => x.Tipo == "WEBCONFIG") == false)
                {
                    // The counter has already advanced, so a run without WEBCONFIG rows still
                    // leaves a gap in Orden.
                    return;
                }

                foreach (var item in modelo.ValidacionGeneralItemLista.Where(x => x.Tipo == "WEBCONFIG"))
                {
                    try
                    {
                        item.Valor = ConfigurationManager.AppSettings[item.Identificador];
                        // A missing key yields null, which the whitespace test reports as
                        // unconfigured; a present value sets Error to an empty string rather than
                        // leaving it untouched.
                        item.Error = string.IsNullOrWhiteSpace(item.Valor) ? "La llave no esta configurada" : "";
                    }
                    catch (Exception ex)
                    {
                        string mensaje = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                        item.Error = mensaje;
                    }
                    item.Orden = this._orden;
                }
            }
            catch (Exception ex)
            {
                string mensaje = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                modelo.ValidacionGeneralItemLista.Add(new ValidacionGeneralItem_M()
                {
                    Tipo = "WEBCONFIG",
                    Error = mensaje,
                    Orden = this._orden,
                });
            }
        }

        /// <summary>
        /// Calls each API row's endpoint and marks it "Ok" on success. Every probe method signals
        /// failure by throwing, which lands the message in the row's Error.
        /// </summary>
        private void ValidacionAPI(ValidacionGeneral_M modelo)
        {
            this._orden++;
            try
            {
                if (modelo.ValidacionGeneralItemLista.Exists(x => x.Tipo == "API") == false)
                {
                    return;
                }

                foreach (var item in modelo.ValidacionGeneralItemLista.Where(x => x.Tipo == "API"))
                {
                    try
                    {
                        // The prefix selects the client: "PE:" goes to ProbarApiGALBEDEX, "FM:" to
                        // ProbarApiFM and "GALBEDEX:" to ProbarApiDorlenex. Anything else is requested
                        // as a full URL.
                        if (item.Identificador.StartsWith("PE:"))
                            this.ProbarApiGALBEDEX(item.Identificador.Replace("PE:", ""));
                        else if (item.Identificador.StartsWith("FM:"))
                            this.ProbarApiFM(item.Identificador.Replace("FM:", ""));
                        else if (item.Identificador.StartsWith("GALBEDEX:"))
                            ProbarApiDorlenex(item.Identificador.Replace("GALBEDEX:", ""));
                        else
                            ProbarApiPersonalizada(item.Identificador);

                        // Reached only if the probe returned without throwing.
                        item.Valor = "Ok";
                    }
                    catch (Exception ex)
                    {
                        string mensaje = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                        item.Error = mensaje;
                    }

                    item.Orden = this._orden;
                }
            }
            catch (Exception ex)
            {
                string mensaje = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                modelo.ValidacionGeneralItemLista.Add(new ValidacionGeneralItem_M()
                {
                    Tipo = "API",
                    Error = mensaje,
                    Orden = this._orden,
                });
            }
        }

        /// <summary>
        /// Runs three probes that each add their own row, identified by the subtype key, which
        /// appears in the Tipo as "OTROS (key)".
        /// </summary>
        private void ValidacionOtros(ValidacionGeneral_M modelo)
        {
            var motorLista = new Dictionary<string, Action<ValidacionGeneral_M, string>>
            {
                { "ENTIDAD USAR API", this.ValidacionOtrosUsarApi },
                { "QUERY ADO.NET", this.ValidacionOtrosQueryADONET },
                { "QUERY EF", this.ValidacionOtrosQueryEF }
            };

            foreach (var item in motorLista)
            {
                try
                {
                    // Incremented inside the loop so each probe gets its own Orden, which its
                    // catch block reuses for the error row.
                    this._orden++;
                    item.Value(modelo, item.Key);
                }
                catch (Exception ex)
                {
                    string mensaje = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                    modelo.ValidacionGeneralItemLista.Add(new ValidacionGeneralItem_M
                    {
                        Tipo = $"OTROS ({item.Key})",
                        Error = mensaje,
                        Orden = this._orden,
                    });
                }
            }
        }

        /// <summary>
        /// Reads, from the PARTICULAR database, the entities configured to use the API and reports
        /// them in one row, one line per entity joined with CRLF. Finding none is recorded as an
        /// error.
        /// </summary>
        private void ValidacionOtrosUsarApi(ValidacionGeneral_M modelo, string subTipo)
        {
            var entidadLista = this._validacionGeneralBD.CargarEntidadUsarApi();

            if (entidadLista != null && entidadLista.Any())
            {
                var lista = new List<string>();
                foreach (var entidad in entidadLista)
                    lista.Add($"CODENTIDAD: {entidad.CODENTIDAD}. ENTIDAD: {entidad.ENTIDAD}. CODCONEXION: {entidad.CODCONEXION}");

                modelo.ValidacionGeneralItemLista.Add(new ValidacionGeneralItem_M
                {
                    Tipo = $"OTROS ({subTipo})",
                    Descripcion = string.Join("\r\n", lista),
                    Orden = this._orden,
                });
            }
            else
            {
                modelo.ValidacionGeneralItemLista.Add(new ValidacionGeneralItem_M
                {
                    Tipo = $"OTROS ({subTipo})",
                    Error = "Ninguna entidad esta configurada para usar API",
                    Orden = this._orden,
                });
            }
        }

        /// <summary>
        /// Runs one configuration read through the ADO.NET path; the returned value is ignored, and
        /// the "Ok" row is added only if the call did not throw. An exception propagates to
        /// ValidacionOtros, which records it.
        /// </summary>
        private void ValidacionOtrosQueryADONET(ValidacionGeneral_M modelo, string subTipo)
        {
            this.Motor.LeerConfiguracion2("ABC123", "");

            modelo.ValidacionGeneralItemLista.Add(new ValidacionGeneralItem_M
            {
                Tipo = $"OTROS ({subTipo})",
                Valor = "Ok",
                Orden = this._orden,
            });
        }

        /// <summary>
        /// Same check as ValidacionOtrosQueryADONET with the same arguments, but through the EF
        /// read method, so the two rows compare both data-access paths.
        /// </summary>
        private void ValidacionOtrosQueryEF(ValidacionGeneral_M modelo, string subTipo)
        {
            this.Motor.LeerConfiguracion2EF("ABC123", "");

            modelo.ValidacionGeneralItemLista.Add(new ValidacionGeneralItem_M
            {
                Tipo = $"OTROS ({subTipo})",
                Valor = "Ok",
                Orden = this._orden,
            });
        }

        /// <summary>
        /// Sends a test email to the given address by inserting a mail row and immediately sending
        /// it.
        /// </summary>
        public void ValidarEnvioCorreo(string email)
        {
            this.Motor.Seguridad.Permiso("ValidacionGeneral", "E");

            using (CorreoPrc correoPrc = new CorreoPrc(this.Motor))
            {
                string asunto = $"Correo de prueba";

                using (CorreoBD correoBD = new CorreoBD(this.Motor))
                {
                    // The row id comes from the global "Correo" sequence; the send below finds the
                    // row again as the highest sequence stored for this address.
                    correoBD.InsertarCorreo((decimal)this.Motor.ValorSecuenciaGlobal("Correo"), email, "Humano: Validacion General Correo", asunto, "T");
                    correoPrc.Enviar(correoPrc.ObtenerMaximaSecuenciaCorreo(email));
                    // CorreoPrc reports send failures through MensajeError instead of throwing, so
                    // the message is turned into an exception here.
                    if (!string.IsNullOrWhiteSpace(correoPrc.MensajeError))
                        throw new ApplicationException(correoPrc.MensajeError);
                }
            }
        }

        /// <summary>
        /// Queues the synonym validation as a background PFM process instead of running it, and
        /// returns the new process code in modelo.CodProceso. ConsultarProceso reads a process by
        /// that code and ConsultarValidarSinonimos reads stored errors of type VALIDAR_SINONIMO.
        /// </summary>
        public void ValidarSinonimos(ValidarSinonimos_M modelo)
        {
            this.Motor.Seguridad.Permiso("ValidacionGeneral", "E");

            EvbeLio.PP.Modelo.Entidad_MH entidad;
            using (PrestacionEconomicaPrc prestacionEconomicaPrc = new PrestacionEconomicaPrc(this.Motor))
            {
                var entidadBDLista = prestacionEconomicaPrc.SeleccionarEntidadLista();
                // The current entity is the one whose CODCONEXION equals the connection's
                // certificate entity; without it there is no CODENTIDAD to send, so the request
                // stops.
                entidad = entidadBDLista.FirstOrDefault(x => x.CODCONEXION == this.Motor.Certificado.Entidad);
                if (entidad == null)
                    throw new ApplicationException("No se ha configurado la entidad actual. Consulte con su proveedor");
            }

            string generalEntidad;
            // A GENERAL or GALBEDEX connection that cannot be obtained is passed as an empty string
            // instead of aborting the request.
            try
            {
                var motorGeneral = PensionadoPrc.ObtenerMotorGeneral(this.Motor);
                generalEntidad = motorGeneral.Certificado.Entidad;
            }
            catch
            {
                generalEntidad = "";
            }

            string galbedexEntidad;
            try
            {
                var motorGalbedex = PensionadoPrc.ObtenerMotorGALBEDEX(this.Motor);
                galbedexEntidad = motorGalbedex.Certificado.Entidad;
            }
            catch
            {
                galbedexEntidad = "";
            }

            var parametroLista = new List<ProcesoFMParametro>()
            {
                new ProcesoFMParametro()
                {
                    // Parameters are positional: entity code, GENERAL entity, GALBEDEX entity,
                    // then the caller's filter. "#0" formats the decimal without decimals, for
                    // example 7 becomes "7".
                    Posicion = 0,
                    Tipo = "N",
                    Valor = entidad.CODENTIDAD.ToString("#0")
                },
                new ProcesoFMParametro()
                {
                    Posicion = 1,
                    Tipo = "C",
                    Valor = generalEntidad
                },
                new ProcesoFMParametro()
                {
                    Posicion = 2,
                    Tipo = "C",
                    Valor = galbedexEntidad
                },
                new ProcesoFMParametro()
                {
                    Posicion = 3,
                    Tipo = "C",
                    Valor = modelo.FiltroCadena
                }
            };

            var procesoFM = new ProcesoFM()
            {
                Parametros = parametroLista,
                Clase = "ValidarSinonimosPrc"
            };

            // PARAMXML carries the JSON of procesoFM, which holds the class name and its
            // parameters. PROCESO reads, for example, "ArchivoGALBEDEX(7)".
            Proceso_MH procesoPFM = new Proceso_MH
            {
                PROCESO = string.Format("ArchivoGALBEDEX({0:#0})", entidad.CODENTIDAD),
                PARAMXML = Newtonsoft.Json.JsonConvert.SerializeObject(procesoFM),

            };

            // The process is queued here; no result is available yet.
            modelo.CodProceso = this.InsertarPFM(procesoPFM);
        }

        public void ConsultarValidarSinonimos(ValidarSinonimos_M modelo)
        {
            modelo.ErrorLista = this._validacionGeneralBD.ConsultarValidacionGeneralErrorXTipo("VALIDAR_SINONIMO");
        }

        public Proceso_MH ConsultarProceso(decimal codProceso)
        {
            return this._validacionGeneralBD.ConsultarProceso(codProceso);
        }

        /// <summary>
        /// Stamps the standard fields of a new background process and stores it, returning the
        /// generated code. It overwrites any values the caller set for these fields: type PFM,
        /// state "I" with description "Iniciado", 0 percent, owner "ND", both timestamps from the
        /// local clock, and user and connection taken from the certificate.
        /// </summary>
        public decimal InsertarPFM(Proceso_MH Proceso)
        {
            Proceso.PROCESOTIPO = "PFM";
            Proceso.USUARIO = Motor.Certificado.Usuario;
            Proceso.FECHA = DateTime.Now;
            Proceso.ESTADO = "I";
            Proceso.ESTADODESCRIPCION = "Iniciado";
            Proceso.ESTADOFECHA = DateTime.Now;
            Proceso.PORC = 0;
            Proceso.PROPIETARIO = "ND";
            Proceso.CODCONEXION = this.Motor.Certificado.Entidad;

            return this._validacionGeneralBD.InsertarPFM(Proceso);
        }

        /// <summary>
        /// Probes an endpoint of the prestaciones API using the connection of the first entity
        /// marked USARAPI = "S". Success requires a response whose Mensaje is exactly "Ok"; a null
        /// response or Mensaje is reported as "Mensaje vacio".
        /// </summary>
        private void ProbarApiGALBEDEX(string url)
        {

            using (PrestacionEconomicaPrc prestacionEconomicaPrc = new PrestacionEconomicaPrc(Motor))
            {
                var entidadBDLista = prestacionEconomicaPrc.SeleccionarEntidadLista();
                var entidad = entidadBDLista.FirstOrDefault(x => x.USARAPI == "S");
                if (entidad == null)
                    throw new ApplicationException("No se encontró entidad para usar API");

                var conexion = prestacionEconomicaPrc.SeleccionarConexion(entidad.CODCONEXION);
                var response = prestacionEconomicaPrc.ClienteHttpPrestaciones<AsignarPagoPrestacionResponse, string>(url, "", conexion);
                if (response?.Mensaje != "Ok")
                    throw new ApplicationException(response?.Mensaje ?? "Mensaje vacio");
            }
        }

        /// <summary>
        /// Probes a path on the FM API, whose base address comes from the ApiFMUrl appSetting.
        /// Success requires Mensaje to be exactly "Ok".
        /// </summary>
        private void ProbarApiFM(string url)
        {
            var conexion = ClienteApiGALBEDEX.ConexionApi(this.Motor);
            if (conexion == null)
                throw new ApplicationException("No se encontró conexión para usar API");

            var apiFMUrl = ConfigurationManager.AppSettings["ApiFMUrl"];
            AsignarPagoPrestacionResponse response = null;
            // The async call runs on a thread-pool thread and the caller blocks until it finishes;
            // GetResult rethrows the original exception instead of wrapping it in an
            // AggregateException.
            Task.Run(async () =>
            {
                response = await ClienteApiGALBEDEX.ConsumirApiFM<AsignarPagoPrestacionResponse, string>(this.Motor, conexion, MetodosHttpEnum.Post, "", apiFMUrl, url);
            }).GetAwaiter().GetResult();

            if (response?.Mensaje != "Ok")
                throw new ApplicationException(response?.Mensaje ?? "Mensaje vacio");
        }

        /// <summary>
        /// Posts to a path on the API whose base address comes from the ApiGALBEDEXUrl appSetting,
        /// and needs no Motor. Same "Ok" rule as the other probes.
        /// </summary>
        internal static void ProbarApiDorlenex(string url)
        {
            var apiDorlenexUrl = ConfigurationManager.AppSettings["ApiGALBEDEXUrl"];
            AsignarPagoPrestacionResponse response = null;
            Task.Run(async () =>
            {
                response = await ClienteApiGALBEDEX.ConsumirApi<AsignarPagoPrestacionResponse, string>(MetodosHttpEnum.Post, "", apiDorlenexUrl, url);
            }).GetAwaiter().GetResult();

            if (response?.Mensaje != "Ok")
                throw new ApplicationException(response?.Mensaje ?? "Mensaje vacio");
        }

        /// <summary>
        /// Requests the full URL with GET. Any non-success status code throws through
        /// EnsureSuccessStatusCode; the response body is not read. The client is created and
        /// disposed per call.
        /// </summary>
        internal static void ProbarApiPersonalizada(string url)
        {
            Task.Run(async () =>
            {
                using (var client = new System.Net.Http.HttpClient())
                {
                    var response = await client.GetAsync(url);
                    response.EnsureSuccessStatusCode();
                }
            }).GetAwaiter().GetResult();
        }
    }
}
