/*
 * Rebuilds and stores a snapshot of an employee's personal, labor and contract data for one
 * benefit ("prestación"), which is classed as Pension, Auxilio or OT. Entry points take a benefit
 * code or a process code and resolve it to a benefit. The benefit is then classified and its
 * current state is checked against a comma-separated list of allowed states read from
 * configuration. If the state is allowed, a PrestacionInfo_MPE is assembled from several helper
 * process classes and written through the update for that benefit type. The public "Recargar…X…"
 * wrappers catch any failure and record it as a benefit error instead of rethrowing. All work
 * shares the Motor given to the constructor; the PrestacionInfoBD field lives as long as the
 * instance, while other helpers are created and disposed per call.
 */
using EVROLIN.HG.BD;
using EvbeLio.PE.BD;
using EvbeLio.PE.Modelo;
using EvbeLio.PP.BD;
using EvbeLio.PP.Modelo;
using EvbeLio.PP.Proceso;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.HG.Modelo;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.PE.PEParticular;
using FendaNo.Modelo.Pensionado;
using Auxilio_MPE = EvbeLio.PE.Modelo.Auxilio_MPE;
using SituacionLaboral_MPE = EvbeLio.PE.Modelo.SituacionLaboral_MPE;
using VinculacionDet_MPP = EvbeLio.PP.Modelo.VinculacionDet_MPP;
using PrestacionOT_VPE = EvbeLio.PE.Modelo.PrestacionOT_VPE;

namespace EvbeLio.PE.Proceso
{
    /// <summary>
    /// Disposable process class; dispose it so the owned PrestacionInfoBD is released.
    /// </summary>
    public class PrestacionInfoPrc : BasePrc
    {
        /// <summary>
        /// Data access shared by most lookups and by the three updates; it is created with the same
        /// Motor as the base class.
        /// </summary>
        private PrestacionInfoBD _prestacionBD;

        public PrestacionInfoPrc(Motor MotorBD) : base(MotorBD)
        {
            _prestacionBD = new PrestacionInfoBD(this.Motor);
        }

        /// <summary>
        /// The BD object is disposed only on explicit disposal, but the reference is cleared in
        /// both paths before the base class releases its own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _prestacionBD.Dispose();
            }
            _prestacionBD = null;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Realiza Recarga de datos
        /// </summary>
        public void RecargarPrestacionInfo(decimal codPrestacion)
        {
            //obtenemos la prestacion
            Prestacion_MPE prestacion = SeleccionarPrestacion(codPrestacion) ?? throw new ApplicationException("No se encontró prestación para realizar el proceso");

            //obtenemos el tipo de prestacion
            string tipoPrestacion = ObtenerTipoPrestacion(prestacion.CODPRESTACION);
            // An empty type means none of the three type predicates matched this benefit.
            if (string.IsNullOrWhiteSpace(tipoPrestacion)) { throw new ApplicationException("No se pudo determinar el tipo de prestación."); }

            //Obtenemos el estado de la prestacion en el motor
            decimal estadoPrestacion = ObtenerEstadoPrestacion(prestacion.CODPRESTACION, tipoPrestacion);

            //Validamos si el estado de la prestacion se encuentra en las marcas de motorbd
            string resultadoValidacion = ValidarAccionXTipoPrestacion(codPrestacion, tipoPrestacion, estadoPrestacion);

            //Se devuelve si no debe continuar el proceso, es decir el estado de la prestacion no se encuentra dentro de las marcas
            if (resultadoValidacion != "S") { return; }

            //Cargamos la informacion de la recarga PrestacionInfo
            PrestacionInfo_MPE modelo = CargarPrestacionInfo(prestacion.CODEMPLEADO, tipoPrestacion) ?? throw new ApplicationException("No se encontró información para realizar el proceso");

            //Calculo de edad en caso de auxilio
            if (tipoPrestacion == "Auxilio")
            {
                // For an Auxilio, the age set by CargarPrestacionInfo (measured to the death date
                // or today) is replaced by the age at the event.
                Auxilio_MPE auxilio = PrestacionAuxilio(prestacion.CODPRESTACION);
                // The occurrence date wins and the ruling date is the fallback. If both are null,
                // CalcularEdad measures the age to the current date.
                DateTime? FechaEvento = auxilio.FECHAOCURRENCIAEVENTO ?? auxilio.FECHADICTAMEN ?? null;

                // This must run after CargarPrestacionInfo, which supplies FECHANACIMIENTO and
                // would otherwise overwrite EDAD.
                modelo.EDAD = CalcularEdad(modelo.FECHANACIMIENTO, FechaEvento);
            }

            //Asignamos codigo de prestacion
            modelo.CODPRESTACION = prestacion.CODPRESTACION;

            //Actualizamos Prestacion_Info en las diferentes tablas de acuerdo al tipo de prestacion
            ActualizarPrestacionInfo(modelo, tipoPrestacion);
        }

        /// <summary>
        /// Re carga prestacion de auxilio
        /// </summary>
        /// <param name="codPrestacion"></param>
        public void RecargarPrestacionInfoXCodProcesoAux(decimal codPrestacion)
        {
            // No process lookup happens here, so errors are logged under the benefit code itself.
            decimal codProceso = codPrestacion;
            try
            {
                // A state outside the configured list returns without error, so nothing is logged
                // in that case.
                RecargarPrestacionInfo(codPrestacion);
            }
            catch (Exception ex)
            {
                // Every exception, including those from the lookups and the update, is swallowed
                // here and persisted as a benefit error, so the caller never sees a failure.
                using (var _prestacionPrc = new PrestacionPrc(Motor))
                {
                    string mensajeException = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                    // The label identifies which entry point failed; the OT wrappers share one
                    // label.
                    _prestacionPrc.InsertarPrestacionError(codProceso, "RecargaPrestacionInfoAuxilio", mensajeException);
                }
            }
        }

        /// <summary>
        /// Re carga prestacion de OT
        /// </summary>
        /// <param name="codProceso"></param>
        public void RecargarPrestacionInfoXCodProcesoOT(decimal codProceso)
        {
            try
            {
                // Resolving the process to a benefit is inside the try, so a failed lookup is
                // logged as well, under the process code.
                decimal codPrestacion = SeleccionarProcesoPrestacionOT(codProceso);
                RecargarPrestacionInfo(codPrestacion);
            }
            catch (Exception ex)
            {
                using (var _prestacionPrc = new PrestacionPrc(Motor))
                {
                    string mensajeException = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                    // The error is keyed by the process code, not the resolved benefit code.
                    _prestacionPrc.InsertarPrestacionError(codProceso, "RecargaPrestacionInfoOT", mensajeException);
                }
            }
        }

        /// <summary>
        /// Re carga prestacion de OT
        /// </summary>
        /// <param name="codPrestacion"></param>
        public void RecargarPrestacionInfoXCodPrestacionOT(decimal codPrestacion)
        {
            // The same as the Auxilio wrapper: the benefit code doubles as the key for the error
            // log.
            decimal codProceso = codPrestacion;
            try
            {
                RecargarPrestacionInfo(codPrestacion);
            }
            catch (Exception ex)
            {
                using (var _prestacionPrc = new PrestacionPrc(Motor))
                {
                    string mensajeException = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                    _prestacionPrc.InsertarPrestacionError(codProceso, "RecargaPrestacionInfoOT", mensajeException);
                }
            }
        }

        /// <summary>
        /// Re carga prestacion de pension
        /// </summary>
        /// <param name="codProceso"></param>
        public void RecargarPrestacionInfoXCodProcesoPension(decimal codProceso)
        {
            try
            {
                // Pension processes are resolved to their benefit code the same way as OT, and the
                // error is logged under the process code.
                decimal codPrestacion = SeleccionarProcesoPrestacionPension(codProceso);
                RecargarPrestacionInfo(codPrestacion);
            }
            catch (Exception ex)
            {
                using (var _prestacionPrc = new PrestacionPrc(Motor))
                {
                    string mensajeException = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                    _prestacionPrc.InsertarPrestacionError(codProceso, "RecargaPrestacionInfoPension", mensajeException);
                }
            }
        }


        /// <summary>
        /// Maps an OT process code to its benefit code through the BD layer.
        /// </summary>
        public decimal SeleccionarProcesoPrestacionOT(decimal codProceso)
        {
            return _prestacionBD.CodPrestacionOT(codProceso);
        }

        /// <summary>
        /// Maps a pension process code to its benefit code through the BD layer.
        /// </summary>
        public decimal SeleccionarProcesoPrestacionPension(decimal codProceso)
        {
            return _prestacionBD.CodPrestacionPension(codProceso);
        }

        /// <summary>
        /// Returns "S" only when the benefit state appears in the configured list for its type, and
        /// "N" otherwise. The list is read with "0" as the second argument, split on commas, and
        /// each entry that fails decimal.TryParse becomes 0. For example, "3,5,x" gives [3, 5, 0],
        /// so state 5 passes and state 0 would also match.
        /// </summary>
        private string ValidarAccionXTipoPrestacion(decimal codPrestacion, string tipoPrestacion, decimal estadoPrestacion)
        {
            //Diccionario de constantes de tipo de prestacion con su respectiva llave en datos basico
            var mapeoTipoPrestacion = new Dictionary<string, string>
            {
                { "Pension", "RPIVAL_AXTP_PEN" },
                { "Auxilio", "RPIVAL_AXTP_AUX" },
                { "OT", "RPIVAL_AXTP_OT" }
            };
            string configuracionBDName;
            // The type strings must match those from ObtenerTipoPrestacion exactly, including
            // case. Any other value leaves the key empty and throws below.
            configuracionBDName = mapeoTipoPrestacion.TryGetValue(tipoPrestacion, out var nombre) ? nombre : string.Empty;

            //Se verifica si la constante no pertenece al diccionario de prestaciones
            if (string.IsNullOrWhiteSpace(configuracionBDName)) { throw new ApplicationException("Tipo de prestación desconocido: " + tipoPrestacion); }

            //Convierte datos bd en [array]
            List<decimal> configuracionesDecimal = Motor.LeerConfiguracion2(configuracionBDName, "0")
                .Split(',')
                .Select(x => decimal.TryParse(x, out var verificar) ? verificar : decimal.Zero)
                .ToList();

            //Valida si el estado de la prestacion pertenece al listado de valores configurados en datos basicos, para saber si ejecuta la recarga
            if (configuracionesDecimal.Contains(estadoPrestacion)) { return "S"; } else { return "N"; }
        }

        /// <summary>
        /// Recopilacion de datos Prestacion_Info
        /// </summary>
        /// <param name="codEmpleado"></param>
        /// <param name="tipoPrestacion"></param>
        /// <returns></returns>
        public PrestacionInfo_MPE CargarPrestacionInfo(decimal codEmpleado, string tipoPrestacion)
        {
            // A new model is always returned. Missing source data surfaces as exceptions from the
            // helpers, not as a null result.
            var prestacionInfo = new PrestacionInfo_MPE();

            //Datos Empleado
            var empleado = DatosEmpleado(codEmpleado);
            // The employee code from the loaded record is used, not the argument, for the next
            // lookups.
            var situacionLaboral = ObtenerSituacionLaboralEmpleado(empleado.CODEMPLEADO);
            var vinculacion = ObtenerVinculacion(empleado.CODEMPLEADO);
            // This depends on the vinculacion chosen above, the one with the latest company entry
            // date.
            var vinculacionDet = ObtenerVinculacionDet(vinculacion.NUMVINCULACION);

            //Datos Empleado
            prestacionInfo.CODEMPLEADO = empleado.CODEMPLEADO;
            // Each name part is passed through FormatoTexto before storing. The unformatted parts
            // are not kept.
            prestacionInfo.NOMBRE1 = FormatoTexto_M.FormatoTexto(empleado.NOMBRE1);
            prestacionInfo.NOMBRE2 = FormatoTexto_M.FormatoTexto(empleado.NOMBRE2);
            prestacionInfo.APELLIDO1 = FormatoTexto_M.FormatoTexto(empleado.APELLIDO1);
            prestacionInfo.APELLIDO2 = FormatoTexto_M.FormatoTexto(empleado.APELLIDO2);
            prestacionInfo.CODTIPODOCUMENTO = empleado.CODTIPODOCUMENTO;
            prestacionInfo.NUMDOCUMENTO = empleado.NUMDOCUMENTO;
            prestacionInfo.FECHANACIMIENTO = empleado.FECHANACIMIENTO;
            // This is set only when a confirmed withdrawal has the standard cause checked in
            // FechaDeceso; otherwise it is null.
            prestacionInfo.FECHADECESO = FechaDeceso(empleado.CODEMPLEADO);
            // A null death date makes this the current age. Auxilio callers overwrite it
            // afterwards.
            prestacionInfo.EDAD = CalcularEdad(prestacionInfo.FECHANACIMIENTO, prestacionInfo.FECHADECESO);
            prestacionInfo.DIRECCION = empleado.DIRECCION;
            prestacionInfo.CODCIUDADRESIDENCIA = empleado.CODCIUDADRESIDENCIA;
            prestacionInfo.EMAIL = empleado.EMAIL;
            prestacionInfo.TELEFONO = empleado.TELEFONO;

            //Datos situacion Laboral
            prestacionInfo.CODREGIMENCESANTIA = situacionLaboral.CODREGIMENCESANTIA;
            prestacionInfo.REGIMENCESANTIA = situacionLaboral.REGIMENCESANTIA;
            // The raw regime code is kept here so that the homologated value below can differ from
            // it.
            prestacionInfo.CODREGIMENPENSIONBASE = situacionLaboral.CODREGIMENPENSIONES;
            // Homologation is applied only when a regime code exists; a null passes through as
            // null.
            prestacionInfo.CODREGIMENPENSION = situacionLaboral.CODREGIMENPENSIONES.HasValue ? HomologarRegimen(situacionLaboral.CODREGIMENPENSIONES.Value, tipoPrestacion): situacionLaboral.CODREGIMENPENSIONES;
            prestacionInfo.REGIMENPENSION = situacionLaboral.REGIMENPENSIONES;
            prestacionInfo.CODCARGOEMPRESA = situacionLaboral.CODCARGOEMPRESA;
            prestacionInfo.CARGOEMPRESA = situacionLaboral.CARGOEMPRESA;
            prestacionInfo.CODCARGONIVEL = situacionLaboral.CODCARGONIVEL;
            prestacionInfo.CARGONIVEL = situacionLaboral.CARGONIVEL;
            prestacionInfo.CODDEPENDENCIA = situacionLaboral.CODDEPENDENCIA;
            prestacionInfo.DEPENDENCIA = situacionLaboral.DEPENDENCIA;
            prestacionInfo.CODCIUDADUBICACIONLABORAL = situacionLaboral.CODCIUDAD;
            prestacionInfo.CODREGIMENCESANTIASFG = situacionLaboral.CODREGIMENCESANTIASFG;
            prestacionInfo.REGIMENCESANTIASFG = situacionLaboral.REGIMENCESANTIASFG;

            //Datos vinculacion
            prestacionInfo.NUMVINCULACION = vinculacion.NUMVINCULACION;
            // The possession date comes from the vinculacion header, not from the detail record.
            prestacionInfo.FECHAPOSESION = vinculacion.POSESIONFECHA;

            //Datos vinculacionDet
            prestacionInfo.VINCULACIONDET = vinculacionDet.VINCULACIONDET;
            prestacionInfo.CODVINCULACIONTIPO = vinculacionDet.CODVINCULACIONTIPO;
            prestacionInfo.CODNIVELCONTRATACION = vinculacionDet.CODNIVELCONTRATACION;

            // CODPRESTACION is left unset here; RecargarPrestacionInfo assigns it before the
            // update.
            return prestacionInfo;
        }

        /// <summary>
        /// This may return null; RecargarPrestacionInfo turns that into an exception.
        /// </summary>
        public Prestacion_MPE SeleccionarPrestacion(decimal codPrestacion)
        {
            return _prestacionBD.SeleccionarPrestacion(codPrestacion);
        }

        /// <summary>
        /// Reads back the stored snapshot for a benefit from the BD layer.
        /// </summary>
        public PrestacionInfo_MPE SeleccionarPrestacionInfo(decimal codPrestacion)
        {
            return _prestacionBD.SeleccionarPrestacionInfo(codPrestacion);
        }
        /// <summary>
        /// Throws instead of returning null, so callers can use the result directly.
        /// </summary>
        public Empleado_MPP DatosEmpleado(decimal codEmpleado)
        {
            Empleado_MPP empleado = _prestacionBD.DatosEmpleado(codEmpleado);
            return empleado ?? throw new ApplicationException("No se encontró información personal necesaria para realizar el proceso");
        }

        /// <summary>
        /// Throws instead of returning null when there is no teacher data for the vinculacion.
        /// </summary>
        public Docente_MPP DatosDocente(decimal numVinculacion)
        {
            Docente_MPP docente = _prestacionBD.DatosDocente(numVinculacion);
            return docente ?? throw new ApplicationException("No se encontró información docente necesaria para realizar el proceso");
        }

        /// <summary>
        /// Returns the withdrawal date as the death date only when the date is present, the
        /// withdrawal is confirmed with 'S', and the standard cause code is 6. Otherwise it returns
        /// null.
        /// </summary>
        public DateTime? FechaDeceso(decimal codEmpleado)
        {
            using (var _prestacionXmlPrc = new ProcesoPrestacionPrc(Motor))
            {
                var tupleVinculacionCausaRetiro = _prestacionXmlPrc.TupleVinculacionCausaRetiro(codEmpleado);

                // The null-conditional on Item2 lets a missing cause record fail the check instead
                // of throwing.
                if (tupleVinculacionCausaRetiro.Item1.RETIROFECHA != null
                    && tupleVinculacionCausaRetiro.Item1.RETIROCONFIRMADO == 'S'
                    && tupleVinculacionCausaRetiro.Item2?.CODCAUSARETIROESTANDAR == 6)
                {
                    var dateTime = (DateTime)tupleVinculacionCausaRetiro.Item1.RETIROFECHA;
                    return dateTime;
                }
                return null;
            }
        }

        /// <summary>
        /// Bridges nullable dates to the string overload by formatting both with the current
        /// culture's short date pattern. A null birth date gives null, and a null comparison date
        /// becomes an empty string, meaning "now".
        /// </summary>
        private decimal? CalcularEdad(DateTime? fechaNacimiento, DateTime? fechaComparar)
        {
            // The same culture pattern is used to write the strings here and is assumed to parse
            // back in Fecha.ParseFecha.
            var formato = CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern;

            if (fechaNacimiento != null)
            {
                var fechaVidaNac = ((DateTime)fechaNacimiento).ToString(formato);
                var fechaComparare = fechaComparar != null ? ((DateTime)fechaComparar).ToString(formato) : string.Empty;
                var calculoEdad = CalcularEdad(fechaVidaNac, fechaComparare);
                // The string overload returns a whole number of years, so the decimal has no
                // fraction.
                return decimal.Parse(calculoEdad);
            }
            return null;
        }

        /// <summary>
        /// Returns completed years between two date strings, or "" when either non-empty date is
        /// not valid by Validar.EsFecha.
        /// </summary>
        public string CalcularEdad(string fechaNacimiento, string fechaComparar = "")
        {
            if (!Validar.EsFecha(fechaNacimiento)) { return ""; }

            DateTime fechaN = Fecha.ParseFecha(fechaNacimiento);
            DateTime fechaC;

            if (string.IsNullOrWhiteSpace(fechaComparar))
            {
                // An empty comparison date means the age is measured to the current moment.
                fechaC = DateTime.Now;
            }
            else
            {
                if (!Validar.EsFecha(fechaComparar)) { return ""; }
                fechaC = Fecha.ParseFecha(fechaComparar);
            }

            // Both dates are checked against now after parsing, so future dates throw, not just
            // compute a negative age.
            if (fechaN > DateTime.Now) { throw new ApplicationException("Las fechas no pueden ser mayores a la fecha actual"); }
            if (fechaC > DateTime.Now) { throw new ApplicationException("Las fechas no pueden ser mayores a la fecha actual"); }
            // A birth date after the comparison date throws. Equal dates give age 0.
            if (fechaN > fechaC) { throw new ApplicationException("La fecha de nacimiento no puede ser mayor"); }

            // Starts from the difference in calendar years.
            int edad = fechaC.Year - fechaN.Year;
            // Subtracts one if the birthday has not yet come in the comparison year. For example,
            // birth month 8 day 15 and comparison 24 years later at month 8 day 14 gives 24 − 1 =
            // 23.
            if (fechaN.Month > fechaC.Month || (fechaN.Month == fechaC.Month && fechaN.Day > fechaC.Day)) { edad--; }

            return edad.ToString();
        }

        /// <summary>
        /// Returns the labor situation or throws; it never returns null.
        /// </summary>
        public SituacionLaboral_MPE ObtenerSituacionLaboralEmpleado(decimal codEmpleado)
        {
            using (var _prestacionXmlPrc = new ValidacionInformacionPrc(Motor))
            {
                // The flag is true only when the SITLAB_NUEMET setting reads "S" ("S" is also
                // passed as the second argument), and it is forwarded unchanged to the lookup.
                bool nuevaEmet = Motor.LeerConfiguracion2("SITLAB_NUEMET", "S") == "S";
                SituacionLaboral_MPE situacionLaboral_MPE = _prestacionXmlPrc.ObtenerSituacionLaboralEmpleado(codEmpleado, nuevaEmet);

                return situacionLaboral_MPE ?? throw new ApplicationException("No se encontró información laboral necesaria para realizar el proceso");
            }
        }

        /// <summary>
        /// Picks the pair of setting names (on/off switch, alias table) for the benefit type and
        /// delegates to RegimenPensionHomologo.
        /// </summary>
        public decimal HomologarRegimen(decimal codRegimenPensiones, string tipoPrestacion)
        {
            // Mapeo de tipo de prestación a configuración
            var mapeoHomologacion = new Dictionary<string, (string Encendido, string Homologo)>
            {
                { "Pension", ("HOMO_REG_PEN", "HOMOREGPEN") },
                { "Auxilio", ("HOMO_REG_AUX", "HOMOREGAUX") },
                { "OT", ("HOMO_REG_OT", "HOMOREGOT") }
            };

            string encendidoConfiguracion, homologoConfiguracion;
            // Obtiene la configuración correspondiente al tipo de prestación de manera segura
            if (!mapeoHomologacion.TryGetValue(tipoPrestacion, out var configuracion))
            {
                // An unknown type passes empty setting names on to RegimenPensionHomologo.
                encendidoConfiguracion = "";
                homologoConfiguracion = "";
            }
            else
            {
                (encendidoConfiguracion, homologoConfiguracion) = configuracion;
            }

            // Ejecuta la homologación con la configuración obtenida
            return RegimenPensionHomologo(codRegimenPensiones, encendidoConfiguracion, homologoConfiguracion);
        }


        /// <summary>
        /// Each predicate calls the BD layer. FirstOrDefault stops at the first one that returns
        /// true, so later checks are skipped once a type matches.
        /// </summary>
        public string ObtenerTipoPrestacion(decimal codPrestacion)
        {
            //Diccionario con la validacion de cada tipo de prestacion y su nombre (pension,auxilio,OT)
            var tipoPrestacion = new Dictionary<Func<decimal, bool>, string>
            {
                { _prestacionBD.EsPension, "Pension" },
                { _prestacionBD.EsAuxilio, "Auxilio"},
                { _prestacionBD.EsOT, "OT" }
            };

            // With no match, FirstOrDefault yields a default pair whose Value is null, which
            // becomes an empty string.
            var tipo = tipoPrestacion.FirstOrDefault(x => x.Key(codPrestacion)).Value ?? string.Empty;
            return tipo;
        }


        /// <summary>
        /// Dispatches to the state query for the type. An unrecognised type yields 0 without
        /// querying.
        /// </summary>
        public decimal ObtenerEstadoPrestacion(decimal codPrestacion, string tipoPrestacion)
        {
            var mapeoTipoPrestacion = new Dictionary<string, Func<decimal, decimal>>
            {
                { "Pension", _prestacionBD.EstadoPension },
                { "Auxilio", _prestacionBD.EstadoAuxilio },
                { "OT", _prestacionBD.EstadoOT }
            };
            return mapeoTipoPrestacion.TryGetValue(tipoPrestacion, out var estado) ? estado(codPrestacion) : default;
        }

        /// <summary>
        /// Returns the code unchanged unless the switch setting reads exactly "S". When it does,
        /// the alias table is searched by the code's string form.
        /// </summary>
        public decimal RegimenPensionHomologo(decimal codRegimenPensiones, string encendidoConfig, string homologoConfig)
        {
            string obtenerConfigHomologo = Motor.LeerConfiguracion2(encendidoConfig, "N");
            // "N" is passed as the second argument of the switch read.
            if (obtenerConfigHomologo != "S")
            {
                return codRegimenPensiones;
            }
            else
            {
                //Se consulta el homologo ya sea para retiro o para pension.
                string codigoHomologado = Motor.LeerAliasNumero(homologoConfig, codRegimenPensiones.ToString(), "");
                // A blank alias keeps the original code. Otherwise the alias text is converted to
                // decimal; for example, with the switch at "S" and an alias "7" for code 12, the
                // result is 7.
                if (!String.IsNullOrWhiteSpace(codigoHomologado)) { return Convert.ToDecimal(codigoHomologado); } else { return codRegimenPensiones; }
            }
        }


        /// <summary>
        /// Picks the vinculacion with the latest company entry date. A null list throws the
        /// configured PENOVIN message; an empty list returns null.
        /// </summary>
        public EvbeLio.PP.Modelo.Vinculacion_MPP ObtenerVinculacion(decimal codEmpleado)
        {
            using (var _prestacionXmlPrc = new VinculacionPrc(Motor))
            {
                List<EvbeLio.PP.Modelo.Vinculacion_MPP> vinculaciones = _prestacionXmlPrc.SeleccionarVinculacionLista(codEmpleado) ?? throw new ApplicationException(PrestacionPrc.ObtenerMensaje(Motor, "PENOVIN"));

                // Sorting is descending, so FirstOrDefault takes the newest entry.
                return vinculaciones.OrderByDescending(x => x.FECHAINGRESOEMPRESA).FirstOrDefault();
            }
        }


        /// <summary>
        /// Returns a detail record that has a start date and TIPOREG 1, 2 or 4. It prefers the
        /// newest record of type 1 or 2 and falls back to the newest of type 4.
        /// </summary>
        public VinculacionDet_MPP ObtenerVinculacionDet(decimal numVinculacion)
        {
            using (var _vinculacionDetBD = new VinculacionDetBD(Motor))
            {
                // These are the only record types considered; every other TIPOREG is ignored.
                var tipoReg = new List<decimal> { 1, 2, 4 };
                List<VinculacionDet_MPP> docentes = _vinculacionDetBD.SeleccionarVinculacionDetLista(numVinculacion);

                // Throws the configured PENOVINDET message when the list is null or holds no
                // qualifying record, so the selection below always finds a record.
                if (docentes == null || !docentes.Any(x => x.FECHAINI != null && tipoReg.Contains(x.TIPOREG)))
                {
                    throw new ApplicationException(PrestacionPrc.ObtenerMensaje(Motor, "PENOVINDET"));
                }

                // Keeps only qualifying records, ordered by start date with the newest first.
                docentes = docentes.Where(x => x.FECHAINI != null && tipoReg.Contains(x.TIPOREG))
                               .OrderByDescending(x => x.FECHAINI).ToList();

                // A type 1 or 2 record wins even if a type 4 record is newer. For example, with a
                // newest type 4 and an older type 1, the type 1 is returned.
                var docente = docentes.FirstOrDefault(x => x.TIPOREG == 1 || x.TIPOREG == 2);

                if (docente == null)
                {
                    // Reached only when every qualifying record is type 4.
                    docente = docentes.FirstOrDefault(x => x.TIPOREG == 4);
                }

                return docente;
            }
        }

        /// <summary>
        /// Routes the completed model to the update for its type, using the same type strings as
        /// ObtenerTipoPrestacion.
        /// </summary>
        public void ActualizarPrestacionInfo(PrestacionInfo_MPE modelo, string tipoPrestacion)
        {
            switch (tipoPrestacion)
            {
                case "Pension":
                    ActualizarPrestacionInfoPen(modelo);
                    break;

                case "Auxilio":
                    ActualizarPrestacionInfoAux(modelo);
                    break;

                case "OT":
                    ActualizarPrestacionInfoOT(modelo);
                    break;

                // Any other type string throws instead of silently skipping the write.
                default:
                    throw new ApplicationException("Tipo prestación no definida para actualizar");
            }
        }

        /// <summary>
        /// Actualiza Prestacion_Info_MPE en Auxilio
        /// </summary>
        /// <param name="modelo">Modelo para acutalizar</param>
        private void ActualizarPrestacionInfoAux(PrestacionInfo_MPE modelo)
        {
            // Null name parts concatenate as empty strings, leaving adjacent spaces in the text
            // before it goes through FormatoTexto.
            string textoConcatenado = FormatoTexto_M.FormatoTexto(modelo.NOMBRE1 + " " + modelo.NOMBRE2 + " " + modelo.APELLIDO1 + " " + modelo.APELLIDO2);
            _prestacionBD.ActualizarPrestacionInfoAux(modelo, textoConcatenado);
        }

        /// <summary>
        /// Actualiza Prestacion_Info_MPE en Pension
        /// </summary>
        /// <param name="modelo">Modelo para acutalizar</param>

        private void ActualizarPrestacionInfoPen(PrestacionInfo_MPE modelo)
        {
            // Builds the full name the same way as the Auxilio update, then writes the pension
            // record.
            string textoConcatenado = FormatoTexto_M.FormatoTexto(modelo.NOMBRE1 + " " + modelo.NOMBRE2 + " " + modelo.APELLIDO1 + " " + modelo.APELLIDO2);
            _prestacionBD.ActualizarPrestacionInfoPen(modelo, textoConcatenado);
        }

        /// <summary>
        /// Actualiza Prestacion_Info_MPE en OT
        /// </summary>
        /// <param name="modelo">Modelo para actualizar</param>
        private void ActualizarPrestacionInfoOT(PrestacionInfo_MPE modelo)
        {
            using (var _prestacionXOTPrc = new PrestacionOTPrc(Motor))
            {
                // OT needs an extra lookup: the benefit's OT record supplies its type code, which
                // is translated to a type text passed to the update.
                PrestacionOT_VPE prestacionOT = _prestacionXOTPrc.SeleccionarPrestacionOT(modelo.CODPRESTACION);
                // The resulting type text is passed to the BD update together with the model and
                // the full name.
                string tipoPrestacion = _prestacionXOTPrc.TipoPresXCodTipoPrestacion(prestacionOT.CODTIPOPRESTACION);

                string textoConcatenado = FormatoTexto_M.FormatoTexto(modelo.NOMBRE1 + " " + modelo.NOMBRE2 + " " + modelo.APELLIDO1 + " " + modelo.APELLIDO2);
                _prestacionBD.ActualizarPrestacionInfoOT(modelo, textoConcatenado, tipoPrestacion);
            }
        }


        /// <summary>
        /// Loads the Auxilio record through a per-call AuxiliosPrc that is disposed before
        /// returning.
        /// </summary>
        public Auxilio_MPE PrestacionAuxilio(decimal codPrestacion)
        {
            using (var _auxiliosPrc = new AuxiliosPrc(Motor))
            {
                return _auxiliosPrc.SeleccionarAuxilio(codPrestacion);
            }
        }
        /// <summary>
        /// Thin passthroughs to the BD state queries; ObtenerEstadoPrestacion calls the BD methods
        /// directly, not these.
        /// </summary>
        public decimal EstadoAuxilio(decimal codPrestacion)
        {
            return _prestacionBD.EstadoAuxilio(codPrestacion);
        }

        public decimal EstadoPension(decimal codPrestacion)
        {
            return _prestacionBD.EstadoPension(codPrestacion);
        }

        public decimal EstadoOT(decimal codPrestacion)
        {
            return _prestacionBD.EstadoOT(codPrestacion);
        }
    }
}
