/*
 * Provides support operations for inspecting and repairing one prestación económica. These cover a
 * summary lookup, a field-by-field comparison against the DUE database, reloading its history,
 * forcing a new state and moving its process to another step. Every method opens its Prc helpers
 * on the class's Motor inside using blocks, so nothing is held between calls. CompararDatos alone
 * builds a second Motor for DUE from configuration. It feeds both engines through
 * ObtenerListaValores and ObjectToDictionary, so both sides come out as lists of string
 * dictionaries keyed by the same property names.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.FM.Modelo;
using EvbeLio.PE.Modelo;
using EvbeLio.PE.Proceso;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Reflection;
using EstadoPrestacion_MPE = FendaNo.Modelo.PE.EstadoPrestacion_MPE;
using ProcesoAccion_MPE = FendaNo.Modelo.Particular.PE.ProcesoAccion_MPE;
using ProcesoPaso_MPE = FendaNo.Modelo.PE.ProcesoPaso_MPE;
using EstadoPaso_MPE = FendaNo.Modelo.PE.TO.EstadoPaso_MPE_TO;
using PrestacionEconomica_MPE = FendaNo.Modelo.PE.PrestacionEconomica_MPE;
using TipoPrestacion_MPE = FendaNo.Modelo.PE.TipoPrestacion_MPE;
using EnumEstadoPaso = EvbeLio.PE.Modelo.EnumEstadoPaso;
using ValidacionInformacionPrc = EvbeLio.PE.Proceso.ValidacionInformacionPrc;

namespace EvbeLio.FM.Proceso
{
    public class RecrearPrc : BasePrc
    {
        public RecrearPrc(Motor MotorBD) : base(MotorBD)
        {
        }

        /// <summary>
        /// Builds a display summary for one prestación. An unknown code throws ApplicationException
        /// before anything else is read, and PasoActual stays null when there are no process rows.
        /// </summary>
        public Recrear_M BuscarPrestacion(decimal codPrestacionEconomica)
        {
            var result = new Recrear_M();
            result.CodPrestacionEconomica = codPrestacionEconomica;

            PrestacionEconomica_MPE prestacionEconomica;
            PrestacionInformacion_MPE prestacionInformacion;
            TipoPrestacion_MPE tipoPrestacion;
            EstadoPrestacion_MPE estadoPrestacion;

            using (PrestacionEconomicaPrc PrestacionEconomicaPrc = new PrestacionEconomicaPrc(Motor))
            {
                using (ProcesoPrestacionPrc ProcesoPrestacionPrc = new ProcesoPrestacionPrc(Motor))
                {
                    prestacionEconomica = PrestacionEconomicaPrc.Seleccionar(codPrestacionEconomica);
                    if (prestacionEconomica == null) throw new ApplicationException(string.Format("No existe la prestación con código {0}", codPrestacionEconomica));

                    prestacionInformacion = PrestacionEconomicaPrc.SeleccionarPrestacionInformacion(codPrestacionEconomica);
                    tipoPrestacion = PrestacionEconomicaPrc.SeleccionarTipoPrestacion(prestacionEconomica.CODTIPOPRESTACION);
                    estadoPrestacion = PrestacionEconomicaPrc.SeleccionarEstadoPrestacion(prestacionEconomica.CODESTADOPRESTACION);
                    var procesoPrestacionList = ProcesoPrestacionPrc.SeleccionarProcesoPrestacion(codPrestacionEconomica);

                    // Type and state are shown as code and name joined by a colon; code 4 with
                    // name X gives "4: X".
                    result.TipoPrestacion = string.Format("{0}: {1}", tipoPrestacion.CODTIPOPRESTACION, tipoPrestacion.TIPOPRESTACION);
                    result.EstadoPrestacion = string.Format("{0}: {1}", estadoPrestacion.CODESTADOPRESTACION, estadoPrestacion.ESTADOPRESTACION);

                    // The "#0" format drops the decimal part, so an employee code stored as 1234.0
                    // prints as "1234".
                    result.CodEmpleado = prestacionInformacion.CODEMPLEADO.ToString("#0");
                    result.Empleado = prestacionInformacion.NOMBRES + " " + prestacionInformacion.APELLIDOS;

                    // Missing dates stay null through the ?. operator instead of throwing. The
                    // short date pattern follows the current culture.
                    result.FechaSolicitud = prestacionEconomica.FECHASOLICITUD?.ToShortDateString();
                    result.FechaRadicado = prestacionEconomica.FECHANURF?.ToShortDateString();
                    result.NumeroRadicado = prestacionEconomica.NUMERONURF;

                    if (procesoPrestacionList != null && procesoPrestacionList.Any())
                    {
                        // The last row after ordering by CODPRESTACIONECONOMICA is taken as the
                        // current step. Its CODPROCESOPASO is then looked up among the steps for
                        // the prestación's type and procedure.
                        var pasoActual = procesoPrestacionList.OrderBy(x => x.CODPRESTACIONECONOMICA).LastOrDefault();
                        var pasoTipoPrestacion = ProcesoPrestacionPrc.SeleccionarProcesoPasos(prestacionEconomica.CODTIPOPRESTACION, prestacionEconomica.CODTIPOTRAMITE);
                        // Null when the step list is null or no step has that code.
                        result.PasoActual = pasoTipoPrestacion?.FirstOrDefault(x => x.CODPROCESOPASO == pasoActual.CODPROCESOPASO)?.PROCESOPASO;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Retorna la coparacion entre la Historia original y la copia.
        /// </summary>
        /// <param name="compararDatos"></param>
        public void CompararDatos(CompararDatos_M compararDatos)
        {
            compararDatos.Original = new List<Dictionary<string, string>>();
            compararDatos.Copia = new List<Dictionary<string, string>>();

            if (string.IsNullOrWhiteSpace(compararDatos.Objeto)) return;

            // Se obtiene la valor de la historia original.
            compararDatos.Original = ObtenerListaValores(compararDatos.Objeto, compararDatos.CodPrestacionEconomica, Motor);

            // Se obtiene la historia de pensionado que ya fue migrada por el ETL en la base de datos DUE.
            AppSettingsReader configurationAppSettings = new AppSettingsReader();
            // The "DUE" connection string comes from connectionStrings. The user and the encrypted
            // key come from appSettings, and the key is decrypted with the fixed password held in
            // clavePassword.
            string CadenaConexion = ConfigurationManager.ConnectionStrings["DUE"].ConnectionString;
            string Usuario = configurationAppSettings.GetValue("UsuarioBDDUE", typeof(System.String)).ToString();
            string clavePassword = "CLAVE_DESENCRIPTACION";
            string clave = SeguridadBD.Desencriptar(configurationAppSettings.GetValue("ClaveBDDUE", typeof(string)).ToString(), clavePassword);
            int tipoBD = 3; //EnumTipoBD.SqlServer;
            int proveedor = 3; //EnumProveedorBD.SqlServer_Ado;
            // A first certificate and Motor are built from the configured values.
            // Seguridad.Conexion then resolves the connection for the current entity and can
            // rewrite each of its ref arguments.
            Certificado certificado = new Certificado(Usuario, clave, CadenaConexion, (EnumProveedorBD)proveedor, (EnumTipoBD)tipoBD, Motor.Certificado.Entidad);
            Motor motorDUE = new Motor(certificado);
            string menmsajeError = Motor.Seguridad.Conexion(Motor.Certificado.Entidad, ref CadenaConexion, ref Usuario, ref clave, ref tipoBD, ref proveedor);
            // Any non-empty message aborts the comparison, after Original has already been filled.
            if (menmsajeError != "") throw new ApplicationException("No fue posible resolver la conexión configurada");
            // The key returned by Conexion is decrypted again with the same password, and the
            // certificate is reconfigured with the resolved values. Only the Motor rebuilt from
            // that certificate reads the copy.
            clave = SeguridadBD.Desencriptar(clave, clavePassword);
            certificado.Reconfigurar(Usuario, clave, CadenaConexion, (EnumProveedorBD)proveedor, (EnumTipoBD)tipoBD, 1);
            motorDUE = new Motor(certificado);

            compararDatos.Copia = ObtenerListaValores(compararDatos.Objeto, compararDatos.CodPrestacionEconomica, motorDUE);
        }

        /// <summary>
        /// Maps a table name to the matching Prc query on the given engine. Single-record queries
        /// add one dictionary, and list queries add one per row in the order returned. Any other
        /// name throws ApplicationException.
        /// </summary>
        private List<Dictionary<string, string>> ObtenerListaValores(string objeto, decimal codPrestacionEconomica, Motor motor)
        {
            var result = new List<Dictionary<string, string>>();
            switch (objeto)
            {
                case "PRESTACIONECONOMICA_TPE":
                    using (PrestacionEconomicaPrc PrestacionEconomicaPrc = new PrestacionEconomicaPrc(motor))
                    {
                        var modelo = PrestacionEconomicaPrc.Seleccionar(codPrestacionEconomica);
                        result.Add(ObjectToDictionary(modelo));
                    }
                    break;
                case "PROCESOPRESTACION_TPE":
                    using (ProcesoPrestacionPrc ProcesoPrestacionPrc = new ProcesoPrestacionPrc(motor))
                    {
                        var modelos = ProcesoPrestacionPrc.SeleccionarProcesoPrestacion(codPrestacionEconomica);
                        foreach (var modelo in modelos) result.Add(ObjectToDictionary(modelo));
                    }
                    break;
                case "INFOBANCARIASOLICITUD_TPE":
                    using (SolicitudPrestacionCesantiasPrc SolicitudPrestacionCesantiasPrc = new SolicitudPrestacionCesantiasPrc(motor))
                    {
                        var modelos = SolicitudPrestacionCesantiasPrc.ObtenerInformacionBancariaSolicitud(codPrestacionEconomica);
                        foreach (var modelo in modelos) result.Add(ObjectToDictionary(modelo));
                    }
                    break;
                case "INFORMACIONVIVIENDA_TPE":
                    using (SolicitudPrestacionCesantiasPrc SolicitudPrestacionCesantiasPrc = new SolicitudPrestacionCesantiasPrc(motor))
                    {
                        var modelo = SolicitudPrestacionCesantiasPrc.ObtenerInformacionVivienda(codPrestacionEconomica);
                        result.Add(ObjectToDictionary(modelo));
                    }
                    break;
                case "INFOBANCARIATERCERO_TPE":
                    using (SolicitudPrestacionCesantiasPrc SolicitudPrestacionCesantiasPrc = new SolicitudPrestacionCesantiasPrc(motor))
                    {
                        var modelo = SolicitudPrestacionCesantiasPrc.ObtenerInformacionFinancieraTercero(codPrestacionEconomica);
                        result.Add(ObjectToDictionary(modelo));
                    }
                    break;
                case "BENEFICIARIOSOLICITUD_TPE":
                    using (SolicitudPrestacionCesantiasPrc SolicitudPrestacionCesantiasPrc = new SolicitudPrestacionCesantiasPrc(motor))
                    {
                        var modelos = SolicitudPrestacionCesantiasPrc.CargarBeneficiariosEducacion(codPrestacionEconomica);
                        foreach (var modelo in modelos) result.Add(ObjectToDictionary(modelo));
                    }
                    break;
                case "PRESTACIONDOCUMENTO_TPE":
                    using (SolicitudPrestacionCesantiasPrc SolicitudPrestacionCesantiasPrc = new SolicitudPrestacionCesantiasPrc(motor))
                    {
                        var modelos = SolicitudPrestacionCesantiasPrc.SeleccionarPrestacionDocumentoLista(codPrestacionEconomica);
                        foreach (var modelo in modelos) result.Add(ObjectToDictionary(modelo));
                    }
                    break;
                case "RESPUESTAPRESTACION_TPE":
                    using (PrestacionActoPrc PrestacionActoPrc = new PrestacionActoPrc(motor))
                    {
                        var modelo = PrestacionActoPrc.SeleccionarRespuesta(codPrestacionEconomica);
                        result.Add(ObjectToDictionary(modelo));
                    }
                    break;
                case "PRESTACIONACTO_TPE":
                    using (PrestacionActoPrc PrestacionActoPrc = new PrestacionActoPrc(motor))
                    {
                        var modelos = PrestacionActoPrc.SeleccionarLista(codPrestacionEconomica);
                        foreach (var modelo in modelos) result.Add(ObjectToDictionary(modelo));
                    }
                    break;
                default:
                    throw new ApplicationException("Objeto on soportado. Objeto: " + objeto);
            }
            return result;
        }

        /// <summary>
        /// Turns every public property into a string. A value whose text parses as a date becomes a
        /// short date; otherwise one that parses as a decimal is formatted with "#0"; otherwise its
        /// own text is kept. Null becomes an empty string.
        /// </summary>
        private Dictionary<string, string> ObjectToDictionary(object obj)
        {
            var result = new Dictionary<string, string>();
            foreach (PropertyInfo propiedad in obj.GetType().GetProperties())
            {
                var nombre = propiedad.Name;
                var valor = obj.GetType().GetProperty(nombre).GetValue(obj, null);

                if (valor != null)
                {
                    DateTime dt;
                    // Dates are tried before numbers, and both parses use the current culture. A
                    // date-time keeps only its date part, and "#0" rounds away any fraction, so
                    // 1234.6 becomes "1235" when its text is not also read as a date.
                    if (DateTime.TryParse(valor.ToString(), out dt)) result.Add(nombre, dt.ToShortDateString());
                    else
                    {
                        decimal dec;
                        if (decimal.TryParse(valor.ToString(), out dec)) result.Add(nombre, dec.ToString("#0"));
                        else result.Add(nombre, valor.ToString());
                    }
                }
                else result.Add(nombre, string.Empty);
            }
            return result;
        }

        /// <summary>
        /// Only CodPrestacionEconomica is read from the model; RecargarHistoria does the reload
        /// itself.
        /// </summary>
        public void RecrearHistoria(RecrearHistoria_M modelo)
        {
            //Se recrea la historia
            using (EvbeLio.PE.Proceso.ValidacionInformacionPrc ValidacionInformacionPrc = new EvbeLio.PE.Proceso.ValidacionInformacionPrc(Motor))
            {
                ValidacionInformacionPrc.RecargarHistoria(modelo.CodPrestacionEconomica);
            }
        }

        public List<EstadoPrestacion_MPE> SeleccionarEstadoPrestacionLista()
        {
            // The helper is disposed only after the full state list has been returned from inside
            // the using block.
            using (PrestacionEconomicaPrc PrestacionEconomicaPrc = new PrestacionEconomicaPrc(Motor))
            {
                return PrestacionEconomicaPrc.SeleccionarEstadoPrestacionLista();
            }
        }

        public void RecrearEstado(RecrearEstado_M modelo)
        {
            // The destination must pass Validar.EsNumero and differ from the current state after
            // conversion to decimal. With current state 5, "5" is rejected, while "7" updates the
            // prestación to state 7.
            if (!Validar.EsNumero(modelo.CodEstadoPrestacionDestino)) throw new ApplicationException("El valor del código de estado destino no es válido. Valor: " + modelo.CodEstadoPrestacionDestino);
            if (modelo.CodEstadoPrestacion == Convert.ToDecimal(modelo.CodEstadoPrestacionDestino)) throw new ApplicationException("El estado destino debe ser diferente al estado actual");
            using (PrestacionEconomicaPrc PrestacionEconomicaPrc = new PrestacionEconomicaPrc(Motor))
            {
                PrestacionEconomicaPrc.ActualizarEstado(modelo.CodPrestacionEconomica, Convert.ToDecimal(modelo.CodEstadoPrestacionDestino));
            }
        }

        public List<Tuple<ProcesoAccion_MPE, ProcesoPaso_MPE, EstadoPrestacion_MPE, EstadoPaso_MPE>> SeleccionarProcesoPasoLista(decimal codPasoActual)
        {
            // Returns, for the given current step, the tuples of action, step, prestación state
            // and step state produced by SeleccionarProcesoAccion.
            using (ProcesoPrestacionPrc ProcesoPrestacionPrc = new ProcesoPrestacionPrc(Motor))
            {
                return ProcesoPrestacionPrc.SeleccionarProcesoAccion(codPasoActual);
            }
        }

        public void RecrearProceso(RecrearProceso_M modelo)
        {
            // Moves the process to a new step state. Only CODPRESTACIONECONOMICA is set on the
            // model sent to TransaccionSiguientePaso.
            if (!Validar.EsNumero(modelo.CodEstadoPasoDestino)) throw new ApplicationException("El valor del código del estado paso destino no es válido. Valor: " + modelo.CodEstadoPasoDestino);
            using (PrestacionEconomicaPrc PrestacionEconomicaPrc = new PrestacionEconomicaPrc(Motor))
            {
                PrestacionEconomica_MPE modeloPre = new PrestacionEconomica_MPE() { CODPRESTACIONECONOMICA = modelo.CodPrestacionEconomica };
                // The destination is converted to decimal and then truncated to int before the
                // enum cast, so a value such as "3.9" that passes the check becomes 3. The last
                // argument is always true.
                PrestacionEconomicaPrc.TransaccionSiguientePaso(modeloPre, modelo.CodProcesoPrestacionActual, (EnumEstadoPaso)(int)Convert.ToDecimal(modelo.CodEstadoPasoDestino), true);
            }
        }
    }
}
