/*
 * Validates and stores employee engagement (Vinculacion) records, between callers and the
 * VinculacionBD data layer. Insertar and the two Actualizar overloads run chains of
 * ApplicationException checks, many switched by configuration values read from Motor, before
 * writing the row. After the write they handle follow-up work: retention copies, occurrence
 * history, characteristic occurrences and the GALBEDEX plant novelty. Import paths parse
 * dd/MM/yyyy text, validate it through ValidacionesDesdeArchivo or Validar, check the schedule
 * through ValidarCronograma, then call Insertar or Actualizar. The bdVinculacion field lives until
 * Dispose, while most methods open short-lived BD objects in using blocks.
 */
using System;
using System.Collections.Generic;
using System.Data;
using EVROLIN.HG.Comun;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EvbeLio.PP.BD;
using EvbeLio.PP.Modelo;
using AppSettingsReader = System.Configuration.AppSettingsReader;
using System.Linq;
using EvbeLio.CL.BD;
using EvbeLio.EO.Proceso;
using EOBD = EvbeLio.EO.BD;
using EvbeLio.EO.Modelo;
using EvbeLio.FM.BD;
using EvbeLio.FM.Modelo;
using UtilGEBD = EvbeLio.GE.BD.UtilGEBD;
using EvbeLio.CL.Proceso;
using Docente_MPP = FendaNo.Modelo.PP.TO.Docente_MPP_TO;
using ClasesGeneralesBD = EvbeLio.PP.BD.ClasesGeneralesBD;

using Empleado_MPP = FendaNo.Modelo.Particular.FM.Empleado_MPP;
namespace EvbeLio.PP.Proceso
{
    /// <summary>
    /// Every BD and Prc object created here is built on Motor, the engine passed to the base
    /// constructor. Motor also reads the numbered configuration values that switch rules on and
    /// off, and it runs the transaction in the transactional Actualizar. Validation failures are
    /// always signalled by throwing ApplicationException with a Spanish user message. Callers are
    /// expected to show that message or, on the import paths, prefix it with the employee code.
    /// </summary>
    public class VinculacionPrc : BasePrc
    {
        /// <summary>
        /// Created in the constructor and released in Dispose. Seleccionar and
        /// ValidarCamposObligatoriosPosesion call Seleccionar on it and then read its DataSource,
        /// so those two calls must stay paired on this same object. The transactional Actualizar
        /// and VinculacionesActivas declare locals with the same name, which hide this field inside
        /// those methods.
        /// </summary>
        private VinculacionBD bdVinculacion;
        /// <summary>
        /// Null until InsertarNombramientoDesdeArchivo meets an imported row with a retirement
        /// cause. Each such row assigns a new SeguridadBD here, which is then used to read the LDAP
        /// activation setting.
        /// </summary>
        private SeguridadBD oSeguridad;
        /// <summary>
        /// Security setting number passed to SeguridadBD.LeerConfiguracionSeguridad. Only when it
        /// reads "S" does an imported retirement update the employee's LDAP user.
        /// </summary>
        public const int C_ACTIVACION_LDAP = 27;
        /// <summary>
        /// Bit flag tested against the options returned by ObtenerOpcionesContinuidadMotivo.
        /// Example: options 3 (binary 11) AND 1 gives 1, so the continuity company code and name
        /// become mandatory; options 2 AND 1 gives 0, so they stay optional.
        /// </summary>
        private const int T_REF_EMPRESACONTINUIDAD = 1;
        /// <summary>
        /// Key passed to UtilHGBD.EsObligatorio in ValidacionesDesdeArchivo. When it is required,
        /// an imported row with a retirement cause must carry a valid retirement act code, act date
        /// and act number.
        /// </summary>
        private const string sCodObligatorioActoAdm = "PPViDNovedad";
        private AppSettingsReader configurationAppSettings;
        /// <summary>
        /// EsObligatorio key that makes the nomination date and act code mandatory on import; the
        /// nomination number is also required unless the state is "4".
        /// </summary>
        private const string sCodObligatorioActoAdmNombramiento = "PPVinNombramien";
        /// <summary>
        /// EsObligatorio key for the posesion act. It makes the posesion date and act code
        /// mandatory on import, and the posesion number mandatory unless the state is "4".
        /// </summary>
        private const string sCodObligatorioActoAdmPosesion = "PPVinPosesion";
        /// <summary>
        /// EsObligatorio key for the retirement act. It is used by Validar for single retirements
        /// and by ValidacionesDesdeArchivo for imported nominations that carry a retirement cause.
        /// </summary>
        private const string sCodObligatorioActoAdmRetiro = "PPVinRetiro";

        /// <summary>
        /// Lazy cache of PensionadoPrc.EsEsquemaPensionado; null means not yet read. The first
        /// import call that needs it fills it, and it then holds for the life of this instance.
        /// When true, the crossed-dates check is skipped and new engagement numbers come from
        /// PensionadoPrc.ObtenerNumVinculacionNueva instead of the employee-code rule.
        /// </summary>
        private bool? _esEsquemaPensionados = null;

        /// <summary>
        /// Constructor de la clase VinculacionPrc
        /// </summary>
        /// <param name="MotorBD"></param>
        public VinculacionPrc(Motor MotorBD)
            : base(MotorBD)
        {
            // Shares the Motor given to the base class. It is reused by several methods across
            // calls, while methods that need a scoped helper build their own VinculacionBD in a
            // using block.
            bdVinculacion = new VinculacionBD(MotorBD);
        }

        /// <summary>
        /// Retorna los registros de Vinculacion 
        /// </summary>
        /// <param name="Modelo">Modelo con los filtros para la consulta</param>
        /// <returns>Lista con los registros de Vinculacion</returns>
        public List<Vinculacion_E> Filtrar(Vinculacion_MPP Modelo)
        {
            List<Vinculacion_E> lista = null;

            // A fresh VinculacionBD is used instead of the field, so the query object is released
            // when the call returns. The list is whatever Filtro produces for the filters in
            // Modelo.
            using (VinculacionBD bd = new VinculacionBD(Motor))
            {
                lista = bd.Filtro(Modelo);
            }

            return lista;
        }

        /// <summary>
        /// Función que libera los recursos utilizados por la clase
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // Managed resources are released only on the disposing path, but the field is cleared
            // on both paths before base.Dispose runs. Any method that uses the field after
            // disposal therefore finds it null.
            if (disposing)
            {
                bdVinculacion.Dispose();
            }
            bdVinculacion = null;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Método para agregar un registro a Vinculacion_T
        /// </summary>
        /// <param name="CodEmpleado"> </param>
        /// <param name="NumVinculacion"> </param>
        /// <param name="FechaIngresoNomina"> </param>
        /// <param name="FechaIngresoEmpresa"> </param>
        /// <param name="CodVinculacionCategoria"> </param>
        /// <param name="CodVinculacionEstado"> </param>
        /// <param name="CodVacacionesMetodo"> </param>
        /// <param name="CodCalendario"> </param>
        /// <param name="NombramientoCodActoAdmin"> </param>
        /// <param name="NombramientoFecha"> </param>
        /// <param name="NombramientoNumero"> </param>
        /// <param name="PosesionCodActoAdministrativo"> </param>
        /// <param name="PosesionFecha"> </param>
        /// <param name="PosesionNumero"> </param>
        /// <param name="Continuidad"> </param>
        /// <param name="ContinuidadEmpresa"> </param>
        /// <param name="ContinuidadFecha"> </param>
        /// <param name="RetiroFecha"> </param>
        /// <param name="RetiroFechaLiq"> </param>
        /// <param name="RetiroCodActoAdministrativo"> </param>
        /// <param name="RetiroFechaActoAdministrativo"> </param>
        /// <param name="RetiroNumeroActoAdministrativo"> </param>
        /// <param name="CodCausaRetiro"> </param>
        /// <param name="FechaCreacion"> </param>
        /// <param name="Usuario"> </param>
        /// <param name="Origen"> </param>
        /// <param name="DetOrigen"> </param>
        /// <param name="DetOrigen2"> </param>
        /// <param name="RetiroConfirmado"> </param>
        /// <param name="CodContinuidadMotivo"> </param>
        /// <param name="CodEmpresaContinuidad"> </param>
        /// <param name="CodEmpresaTraslado"> </param>
        /// <param name="RetiroDesligar"> </param>
        /// <param name="FechaPreescripcion"> </param>
        /// <param name="FechaEjecutoria"> </param>
        /// <param name="ProcesoIncremento"> </param>
        /// <param name="FechaFallecimiento"> </param>
        /// <param name="CodActoAdminRevoc"> </param>
        /// <param name="FechaActoAdminRevoc"> </param>
        /// <param name="ActoAdminNumeroRevoc"> </param>
        public void Insertar
        (
                decimal CodEmpleado,
                decimal NumVinculacion,
                DateTime FechaIngresoNomina,
                DateTime FechaIngresoEmpresa,
                decimal CodVinculacionCategoria,
                decimal CodVinculacionEstado,
                decimal CodVacacionesMetodo,
                decimal CodCalendario,
                object NombramientoCodActoAdmin,
                object NombramientoFecha,
                object NombramientoNumero,
                object PosesionCodActoAdministrativo,
                object PosesionFecha,
                object PosesionNumero,
                string Continuidad,
                object ContinuidadEmpresa,
                object ContinuidadFecha,
                object RetiroFecha,
                object RetiroFechaLiq,
                object RetiroCodActoAdministrativo,
                object RetiroFechaActoAdministrativo,
                object RetiroNumeroActoAdministrativo,
                object CodCausaRetiro,
                DateTime FechaCreacion,
                string Usuario,
                decimal Origen,
                object DetOrigen,
                object DetOrigen2,
                object RetiroConfirmado,
                object CodContinuidadMotivo,
                object CodEmpresaContinuidad,
                object CodEmpresaTraslado,
                string RetiroDesligar,
                object FechaPreescripcion,
                object FechaEjecutoria,
                object ProcesoIncremento,
                object FechaFallecimiento,
                object CodActoAdminRevoc,
                object FechaActoAdminRevoc,
                object ActoAdminNumeroRevoc

        )
        {
            DateTime dtFnacimiento;
            // All checks before the insert share one ClasesGeneralesBD. Any failed rule throws
            // ApplicationException, and because bdVinculacion.Insertar runs only after this block,
            // a rejected engagement writes nothing.
            using (ClasesGeneralesBD ClasesGenerales = new ClasesGeneralesBD(Motor))
            {
                // The duplicate-category rule applies only when configuration 133 reads C_SI and
                // the new engagement has state 1. The && chain short-circuits, so the category
                // lookup, and the RetiroConfirmado.ToString() call inside it, run only when the
                // configuration test passes.
                if (Motor.LeerConfiguracion(133, "N") == Constantes.C_SI && ClasesGenerales.ExisteVinculacionxCategoria(CodEmpleado, CodVinculacionCategoria, NumVinculacion, FechaIngresoEmpresa, RetiroFecha, RetiroConfirmado.ToString()) && CodVinculacionEstado == 1)
                    throw new ApplicationException("Ya existe una Vinculacion activa con esta categoria");
                if (!ClasesGenerales.ValidarEmpleado(CodEmpleado))
                    throw new ApplicationException("El codigo del Empleado no existe");
                // Nómina entry may equal but not precede company entry. Example: company entry on
                // day 15 of a month and nómina entry on day 10 of that month is rejected; both on
                // day 15 passes.
                if (FechaIngresoNomina < FechaIngresoEmpresa)
                    throw new ApplicationException("La Fecha Ingreso a Nomina no puede ser menor que la Fecha Ingreso a Empresa");
                // VerificarFechaRetiroExistente returns text; any non-empty result means another
                // engagement already covers FechaIngresoEmpresa and the insert is refused.
                if (bdVinculacion.VerificarFechaRetiroExistente(CodEmpleado, FechaIngresoEmpresa) != "")
                    throw new ApplicationException("Existe una vinculación activa para esta fecha, verifique la información.");
               
                //VALIDACIONES RETIRO DE LA VINCULACION
                if (CodCausaRetiro != System.DBNull.Value)
                {
                    // Here a retirement cause alone makes both retirement dates mandatory;
                    // RetiroConfirmado is not consulted, unlike the update paths, which apply
                    // these rules only to confirmed retirements.
                    if (RetiroFecha == System.DBNull.Value)
                        throw new ApplicationException("Se requiere Fecha de Retiro");
                    if (RetiroFechaLiq == System.DBNull.Value)
                        throw new ApplicationException("Se requiere Fecha de Retiro liquidacion");
                    // The overlap between entry and retirement is checked only for DocenTemp
                    // origin. The cast relies on RetiroFecha holding a boxed DateTime, which the
                    // previous line has already required to be present.
                    if (Origen == (decimal)OpcionesOrigen.DocenTemp && ClasesGenerales.ExisteVinculacionCruze(CodEmpleado, NumVinculacion, FechaIngresoEmpresa, (DateTime)RetiroFecha))
                        throw new ApplicationException("Ya existe una Vinculacion entre Fecha Ingreso Empresa y Fecha Retiro");
                }
                dtFnacimiento = (DateTime)ClasesGenerales.ObtenerFechaNacimiento(CodEmpleado);

                // Minimum age comes from configuration 129, parsed as an int. Example: with 18, an
                // employee born on 15 May who enters on 14 May eighteen years later is rejected,
                // because birth plus 18 years falls one day after entry. Entry on 15 May passes,
                // since the comparison is strictly greater.
                if (dtFnacimiento.AddYears(int.Parse(Motor.LeerConfiguracion(129, "18"))) > FechaIngresoEmpresa)
                    throw new ApplicationException("No tiene edad Minima para Ingresar a  la Empresa");

                // Last pre-insert rule: FechaIngresoEmpresa must not fall inside an existing
                // engagement reported by ExisteVinculacionCruzeActiva for this employee and
                // number.
                if (bdVinculacion.ExisteVinculacionCruzeActiva(CodEmpleado, NumVinculacion, FechaIngresoEmpresa))
                    throw new ApplicationException("Existe una vinculacion con retiro confirmado que contiene la Fecha Ingreso Empresa");
            }


            // Date-order checks run after the first ClasesGeneralesBD is disposed, through the
            // overload that opens its own. They only bite when both PosesionFecha and
            // NombramientoFecha are present.
            ValidarFechasVinculacion(CodEmpleado, FechaIngresoNomina, FechaIngresoEmpresa, NombramientoFecha, PosesionFecha, RetiroFechaActoAdministrativo);

            // With configuration 9107 set, a confirmed retirement is handed to the
            // characteristic-occurrence process before the engagement row is stored.
            if (Motor.LeerConfiguracion(9107, "N").Equals(Constantes.C_SI))
                GestionarOcurrenciaCaracteristica(RetiroConfirmado, RetiroFecha, CodEmpleado, NumVinculacion);

            // No transaction is started in this method. Whether the characteristic work, this
            // insert and the retention copy below succeed or fail together depends on any
            // transaction the caller already has open on Motor.
            bdVinculacion.Insertar
            (
                CodEmpleado,
                NumVinculacion,
                FechaIngresoNomina,
                FechaIngresoEmpresa,
                CodVinculacionCategoria,
                CodVinculacionEstado,
                CodVacacionesMetodo,
                CodCalendario,
                NombramientoCodActoAdmin,
                NombramientoFecha,
                NombramientoNumero,
                PosesionCodActoAdministrativo,
                PosesionFecha,
                PosesionNumero,
                Continuidad,
                ContinuidadEmpresa,
                ContinuidadFecha,
                RetiroFecha,
                RetiroFechaLiq,
                RetiroCodActoAdministrativo,
                RetiroFechaActoAdministrativo,
                RetiroNumeroActoAdministrativo,
                CodCausaRetiro,
                FechaCreacion,
                Usuario,
                Origen,
                DetOrigen,
                DetOrigen2,
                RetiroConfirmado,
                CodContinuidadMotivo,
                CodEmpresaContinuidad,
                CodEmpresaTraslado,
                RetiroDesligar,
                FechaPreescripcion == DBNull.Value ? DBNull.Value : FechaPreescripcion,
                FechaEjecutoria == DBNull.Value ? DBNull.Value : FechaEjecutoria,
                ProcesoIncremento,
                FechaFallecimiento,
                CodActoAdminRevoc,
                FechaActoAdminRevoc,
                ActoAdminNumeroRevoc
            );
            
            // After the insert, a retention value already recorded for the employee in the same
            // half-year is copied onto the new engagement number.
            using (ConfirmacionNominaBD bd = new ConfirmacionNominaBD(Motor))
            {
                DateTime dtFechaInicio, dtFechaFin;
                // The half-year is chosen by the month of FechaIngresoEmpresa. Example: month 3
                // gives 1 January to 30 June of that year; month 9 gives 1 July to 31 December.
                if (FechaIngresoEmpresa.Month >= 1 && FechaIngresoEmpresa.Month <= 6)
                {
                    dtFechaInicio = new DateTime(FechaIngresoEmpresa.Year, 1, 1);
                    dtFechaFin = new DateTime(FechaIngresoEmpresa.Year, 6, 30);
                }
                else
                {
                    dtFechaInicio = new DateTime(FechaIngresoEmpresa.Year, 7, 1);
                    dtFechaFin = new DateTime(FechaIngresoEmpresa.Year, 12, 31);
                }

                // The copy happens only when ExisteVinculacionesEnPeriodo counts at least one
                // engagement in that half and a retention value exists for it. Then the latest
                // value from ObtenerUltimoValorRetencionEmpleadoPeriodo is inserted with the
                // half's start and end dates.
                if (bdVinculacion.ExisteVinculacionesEnPeriodo(CodEmpleado, dtFechaInicio, dtFechaFin) > 0)
                {
                    if (bd.ExisteValorRetencionEmpleadoPeriodo(CodEmpleado, dtFechaInicio, dtFechaFin))
                    {
                        decimal er = bd.ObtenerUltimoValorRetencionEmpleadoPeriodo(CodEmpleado, dtFechaInicio, dtFechaFin);
                        bd.InsertarReteFuente(NumVinculacion, dtFechaInicio, dtFechaFin, er);
                    }
                }
            }
        }


        /// <summary>
        ///Retorna los registros de la tabla Vinculacion_T
        /// </summary>
        /// <param name="CodEmpleado">Código del Empleado</param>
        public List<Vinculacion_MPP> SeleccionarVinculacionLista(decimal CodEmpleado, bool validarMetodoVacaciones = false)
        {
            // validarMetodoVacaciones is forwarded unchanged; the scoped VinculacionBD is disposed
            // as the return leaves the using block.
            using (VinculacionBD bd = new VinculacionBD(Motor))
            {
                return bd.SeleccionarVinculacionLista(CodEmpleado, validarMetodoVacaciones);
            }
        }

        /// <summary>
        /// Retorna la ultima fecha registrada en afiliacion para la entidad, empleado y num vinculacion
        /// </summary>
        /// <param name="codEntidad">codigo de la entidad</param>
        /// <param name="codEmpleado">Codigo del empleado</param>
        /// <param name="numVinculacion">Numero de vinculacion</param>
        /// <returns>AfiliacionFondo_MFM del filtrar</returns>
        public AfiliacionFondo_MFM TraerFechaAfiliacionFondo(decimal codEntidad, decimal codEmpleado, decimal numVinculacion)
        {
            // Read-only lookup through a scoped VinculacionBD; the result is whatever
            // TraerFechaAfiliacionFondo builds for the entity, employee and engagement.
            using (VinculacionBD bd = new VinculacionBD(Motor))
            {
                return bd.TraerFechaAfiliacionFondo(codEntidad, codEmpleado, numVinculacion);
            }
        }
        /// <summary>
        /// Agrega o elemina la afiliacion a un Fondo a la novedad contratacion
        /// </summary>
        /// <param name="codEntidad">Codigo del fondo</param>
        /// <param name="codEmpleado">Codigo del empleado</param>
        /// <param name="numVinculacion">Numero de vinculacion</param>
        /// <param name="fechaAfiliacion">Fecha de Ingreso del Empleado</param>
        public void AgregarAfiliacionFondo(decimal codEntidad, decimal codEmpleado, decimal numVinculacion, DateTime fechaAfiliacion)
        {
            // Delegates the whole change to VinculacionBD.AgregarAfiliacionFondo with a scoped
            // instance; no validation is done at this level.
            using (VinculacionBD bdVinc = new VinculacionBD(Motor))
            {
                bdVinc.AgregarAfiliacionFondo(codEntidad, codEmpleado, numVinculacion, fechaAfiliacion);
            }
        }

        /// <summary>
        /// Retorna el valor true o false si la fecha de ingreso a la nomina cumple con las condiciones del cronograma
        /// </summary>
        /// <param name="dOrigen">Origen de la ocurrencia</param>
        /// <param name="oRetiroFecha">Retiro fecha</param>
        /// <param name="oRetiroConfirmado">Confirmación</param>
        /// <param name="dCodVinculacionEstado">Código Estado</param>
        /// <param name="FechaEntrada"> </param>
        /// <param name="sModo"> </param>
        /// <param name="codMetodoVacaciones">Código del método de vacaciones</param>
        /// <param name="dtFLiquidacion"> </param>
        /// <param name="bValidaCronograma"> </param>
        public void ValidarCronograma(decimal dOrigen, object oRetiroFecha, object oRetiroConfirmado, decimal dCodVinculacionEstado, DateTime FechaEntrada, string sModo, decimal codMetodoVacaciones, out DateTime dtFLiquidacion, out bool bValidaCronograma)
        {
            // A retirement date that arrives as dd/MM/yyyy text is turned into a DateTime, but
            // only when it is not null, RetiroConfirmado is not DBNull and the text passes
            // ConvertirFechaValidar. Otherwise oRetiroFecha keeps its original form.
            // InsertarNombramientoDesdeArchivo passes raw text this way.
            if (oRetiroFecha != null && oRetiroConfirmado != DBNull.Value && oRetiroFecha.GetType() == typeof(string) && ConvertirFechaValidar(oRetiroFecha.ToString()))
            {
                oRetiroFecha = ConvertirFecha(oRetiroFecha.ToString());
            }
            // bValida stays false unless VerificarCronograma passes, or the entry date reaches the
            // day after the vacation frequency's end.
            bool bValida = false;
            DateTime dtFLi = DateTime.MinValue;
            try
            {
                // VerificarCronograma reports a closed schedule by throwing ApplicationException.
                // Success sets both outputs directly: valid, with FechaEntrada as the liquidation
                // date. Exceptions of other types are not caught and leave this method.
                VerificarCronograma(dOrigen, oRetiroFecha, oRetiroConfirmado, dCodVinculacionEstado, FechaEntrada, codMetodoVacaciones);
                bValida = true;
                dtFLiquidacion = FechaEntrada;
            }
            catch (ApplicationException apEx)
            {
                // In update mode, with or without a retirement date, the cutoff is the day after
                // FechaFinFrecuencia for the vacation method. Example: frequency ending on the
                // 31st gives the 1st of the next month as the cutoff. An entry on the 5th is
                // accepted and returned as is; an entry on the 20th of the earlier month is
                // rejected, and the 1st is returned.
                if (sModo != null && sModo.Equals(Constantes.C_UPDATE))
                {
                    if (oRetiroFecha != DBNull.Value)
                    {
                        dtFLi = bdVinculacion.FechaFinFrecuencia(codMetodoVacaciones).AddDays(1);
                        if (FechaEntrada >= dtFLi)
                        {
                            bValida = true;
                            dtFLiquidacion = FechaEntrada;
                        }
                        else
                            dtFLiquidacion = dtFLi;
                    }
                    else if (oRetiroFecha == DBNull.Value)
                    {
                        dtFLi = bdVinculacion.FechaFinFrecuencia(codMetodoVacaciones).AddDays(1);
                        if (FechaEntrada >= dtFLi)
                        {
                            bValida = true;
                            dtFLiquidacion = FechaEntrada;
                        }
                        else
                            dtFLiquidacion = dtFLi;
                    }
                    else
                        dtFLiquidacion = FechaEntrada;

                }
                else if (apEx.Message != "")
                {
                    // Outside update mode the same cutoff applies, provided the schedule exception
                    // carried a non-empty message. An empty message leaves FechaEntrada as the
                    // output with the result still false.
                    dtFLi = bdVinculacion.FechaFinFrecuencia(codMetodoVacaciones).AddDays(1);

                    if (FechaEntrada >= dtFLi)
                    {
                        bValida = true;
                        dtFLiquidacion = FechaEntrada;
                    }
                    else
                        dtFLiquidacion = dtFLi;
                }
                else
                    dtFLiquidacion = FechaEntrada;
            }
            // Callers treat false as a blocked date and use dtFLiquidacion as the earliest
            // acceptable date; InsertarNombramientoDesdeArchivo and InsertarRetiroDesdeArchivo put
            // it in their error text.
            bValidaCronograma = bValida;
        }

        /// <summary>
        /// Signals a closed schedule by exception so that ValidarCronograma can compute a cutoff.
        /// DocenTemp origin returns before any lookup, so that origin is never blocked here.
        /// </summary>
        private void VerificarCronograma(decimal Origen, object RetiroFecha, object RetiroConfirmado, decimal Estado, DateTime dtFechaIngresoNomina, decimal codMetodoVacaciones)
        {
            string cambiarFechaIniCronograma = Constantes.C_NO;

            using (UtilHGBD bdUtil = new UtilHGBD(Motor))
            {
                if (Origen == (decimal)OpcionesOrigen.DocenTemp) return;
                DateTime dtFechaInicio;

                using (VinculacionDetBD bdVinculacionesDet = new VinculacionDetBD(Motor))
                {
                    DateTime FechaIniFrecuencia = bdVinculacion.FechaIniFrecuencia(codMetodoVacaciones);
                    // First day of the month after the frequency start. Example: a frequency
                    // starting on the 17th of March gives 1 April.
                    dtFechaInicio = new DateTime(FechaIniFrecuencia.Year, FechaIniFrecuencia.Month, 1);
                    dtFechaInicio = dtFechaInicio.AddMonths(1);//primer dia del mes siguiente   
                }

                    // The schedule is always looked up for the IngresoNominaPlanta novelty,
                    // whatever origin or state the caller passed. A false ObtenerEstado becomes an
                    // ApplicationException carrying the schedule's own message.
                    EstadoCronograma Es = bdUtil.CronogramaNovedad(enumNovedadTipo.IngresoNominaPlanta);
                    if (!Es.ObtenerEstado()) throw new ApplicationException(Es.ObtenerMensaje().ToString());
            }
        }

        /// <summary>
        /// Reads through Motor directly rather than through a BD class. NumVinculacion is formatted
        /// by Motor.Sql.Numero before being placed in the SQL text.
        /// </summary>
        public decimal VinculacionDetActual(decimal NumVinculacion)
        {
            string sql = "";
            sql = "SELECT VinculacionDet FROM VinculacionDet_TPP " +
                  "WHERE NumVinculacion = " + Motor.Sql.Numero(NumVinculacion) + " AND TipoReg = 2";
            // The query reads the TipoReg 2 detail and falls back to 0 when no row exists.
            return Convert.ToDecimal(Motor.LeerEscalar(sql, 0));
        }

        /// <summary>
        /// Método para actualizar un registro de Vinculacion_T
        /// </summary>        
        /// <param name="CodEmpleado"> </param>
        /// <param name="NumVinculacion"> </param>
        /// <param name="FechaIngresoNomina"> </param>
        /// <param name="FechaIngresoEmpresa"> </param>
        /// <param name="CodVinculacionCategoria"> </param>
        /// <param name="CodVinculacionEstado"> </param>
        /// <param name="CodVacacionesMetodo"> </param>
        /// <param name="CodCalendario"> </param>
        /// <param name="NombramientoCodActoAdmin"> </param>
        /// <param name="NombramientoFecha"> </param>
        /// <param name="NombramientoNumero"> </param>
        /// <param name="PosesionCodActoAdministrativo"> </param>
        /// <param name="PosesionFecha"> </param>
        /// <param name="PosesionNumero"> </param>
        /// <param name="Continuidad"> </param>
        /// <param name="ContinuidadEmpresa"> </param>
        /// <param name="ContinuidadFecha"> </param>
        /// <param name="RetiroFecha"> </param>
        /// <param name="RetiroFechaLiq"> </param>
        /// <param name="RetiroCodActoAdministrativo"> </param>
        /// <param name="RetiroFechaActoAdministrativo"> </param>
        /// <param name="RetiroNumeroActoAdministrativo"> </param>
        /// <param name="CodCausaRetiro"> </param>
        /// <param name="Usuario"> </param>
        /// <param name="RetiroConfirmado"> </param>
        /// <param name="CodContinuidadMotivo"> </param>
        /// <param name="CodEmpresaContinuidad"> </param>
        /// <param name="CodEmpresaTraslado"> </param>
        /// <param name="RetiroDesligar"> </param>
        /// <param name="FechaPreescripcion"> </param>
        /// <param name="FechaEjecutoria"> </param>
        /// <param name="oProcesoIncremento"> </param>
        /// <param name="FechaFallecimiento"> </param>
        /// <param name="CodActoAdminRevoc"> </param>
        /// <param name="FechaActoAdminRevoc"> </param>
        /// <param name="ActoAdminNumeroRevoc"> </param>
        public void Actualizar
        (

                decimal CodEmpleado,
                decimal NumVinculacion,
                DateTime FechaIngresoNomina,
                DateTime FechaIngresoEmpresa,
                decimal CodVinculacionCategoria,
                decimal CodVinculacionEstado,
                decimal CodVacacionesMetodo,
                decimal CodCalendario,
                object NombramientoCodActoAdmin,
                object NombramientoFecha,
                object NombramientoNumero,
                object PosesionCodActoAdministrativo,
                object PosesionFecha,
                object PosesionNumero,
                string Continuidad,
                object ContinuidadEmpresa,
                object ContinuidadFecha,
                object RetiroFecha,
                object RetiroFechaLiq,
                object RetiroCodActoAdministrativo,
                object RetiroFechaActoAdministrativo,
                object RetiroNumeroActoAdministrativo,
                object CodCausaRetiro,
                string Usuario,
                object RetiroConfirmado,
                object CodContinuidadMotivo,
                object CodEmpresaContinuidad,
                object CodEmpresaTraslado,
                string RetiroDesligar,
                object FechaPreescripcion,
                object FechaEjecutoria,
                object oProcesoIncremento,
                object FechaFallecimiento,
                object CodActoAdminRevoc,
                object FechaActoAdminRevoc,
                object ActoAdminNumeroRevoc
        )
        {
            // Configuration 6380 picks the path. When it is C_SI, the work goes to the
            // transactional overload with reportarAHosvital set to true, after the characteristic
            // step below. Otherwise the checks run here without BeginTransaction and without the
            // GALBEDEX novelty step.
            if (Motor.LeerConfiguracion(6380, Constantes.C_NO) == Constantes.C_SI)
            {
                if (Motor.LeerConfiguracion(9107, "N").Equals(Constantes.C_SI))
                {
                    // The characteristic step runs before the transactional overload opens its
                    // transaction. When no retirement date is given, EliminarCaracteristica also
                    // removes continuity occurrences for the engagement.
                    GestionarOcurrenciaCaracteristica(RetiroConfirmado, RetiroFecha, CodEmpleado, NumVinculacion);
                    if (RetiroFecha == DBNull.Value)
                        EliminarCaracteristica(CodEmpleado, NumVinculacion);
                }

                // Arguments are passed in the same order, with true inserted as reportarAHosvital
                // just before FechaPreescripcion.
                Actualizar(CodEmpleado, NumVinculacion, FechaIngresoNomina, FechaIngresoEmpresa, CodVinculacionCategoria, CodVinculacionEstado, CodVacacionesMetodo, CodCalendario, NombramientoCodActoAdmin, NombramientoFecha, NombramientoNumero, PosesionCodActoAdministrativo, PosesionFecha, PosesionNumero, Continuidad, ContinuidadEmpresa, ContinuidadFecha, RetiroFecha, RetiroFechaLiq, RetiroCodActoAdministrativo, RetiroFechaActoAdministrativo, RetiroNumeroActoAdministrativo, CodCausaRetiro, Usuario, RetiroConfirmado, CodContinuidadMotivo, CodEmpresaContinuidad, CodEmpresaTraslado, RetiroDesligar,
                    true, FechaPreescripcion,FechaEjecutoria, oProcesoIncremento, FechaFallecimiento, CodActoAdminRevoc, FechaActoAdminRevoc, ActoAdminNumeroRevoc);
            }
            else
            {
                object dFecha;
                decimal dOrigen, vinculacionDetActual;

                // Most checks on this path also appear in the transactional overload. A rule
                // changed in one is not picked up by the other, and the two already differ in age
                // calculation, history call and notification steps.
                using (ClasesGeneralesBD bdClasesGenerales = new ClasesGeneralesBD(Motor))
                {

                    if (Motor.LeerConfiguracion(133, "N") == Constantes.C_SI && bdClasesGenerales.ExisteVinculacionxCategoria(CodEmpleado, CodVinculacionCategoria, NumVinculacion, FechaIngresoEmpresa, RetiroFecha, RetiroConfirmado.ToString()) && CodVinculacionEstado == 1)
                        throw new ApplicationException("Ya existe una Vinculacion activa con esta categoria");

                    // Origin is read from the stored engagement rather than passed in; it decides
                    // the DocenTemp exemptions further down.
                    dOrigen = bdClasesGenerales.ObtenerOrigenVinculacion(NumVinculacion);

                    // VALIDACIONES RETIRO DE LA VINCULACION

                    bool bCausaRetiro = false;
                    // Retirement rules run only when a cause is given and RetiroConfirmado's text
                    // equals C_SI. bCausaRetiro records that fact. Any other combination goes to
                    // the vacation-clearing branch instead.
                    if (CodCausaRetiro != System.DBNull.Value && RetiroConfirmado.ToString() == Constantes.C_SI)
                    {
                        bCausaRetiro = true;
                        if (RetiroFecha == System.DBNull.Value)
                            throw new ApplicationException("Se requiere Fecha de Retiro");
                        if (RetiroFechaLiq == System.DBNull.Value)
                            throw new ApplicationException("Se requiere Fecha de Retiro liquidacion");
                        // Both dates are compared as text re-parsed with DateTime.Parse, so they
                        // follow the current culture. Example: liquidation on day 10 and
                        // retirement on day 15 of a month is rejected; the same day passes. The
                        // casts that follow require the boxed values to be DateTime.
                        if (DateTime.Parse(RetiroFechaLiq.ToString()) < DateTime.Parse(RetiroFecha.ToString()))
                            throw new ApplicationException("La Fecha Retiro Liq no puede ser menor que la Fecha Retiro");
                        if ((DateTime)RetiroFecha < FechaIngresoEmpresa)
                            throw new ApplicationException("La Fecha de Retiro no puede ser menor a la Fecha de Ingreso a Empresa");
                        if (dOrigen == (decimal)OpcionesOrigen.DocenTemp && bdClasesGenerales.ExisteVinculacionCruze(CodEmpleado, NumVinculacion, FechaIngresoEmpresa, (DateTime)RetiroFecha))
                            throw new ApplicationException("Ya existe una Vinculacion entre Fecha Ingreso Empresa y Fecha Retiro");
                        vinculacionDetActual = bdClasesGenerales.VinculacionDetActual(NumVinculacion);
                        // Configuration 6140 is a comma-separated list of retirement cause codes
                        // compared as text. Causes in the list skip the incapacity and replacement
                        // checks below. Example: "12,15" gives ["12","15"], so cause 15 skips
                        // them. The "0" passed with the key gives ["0"].
                        String Ausenciasretiro = Motor.LeerConfiguracion(6140, "0").ToString();
                        List<string> listaAusenciasRetiro = new List<string>(Ausenciasretiro.Split(','));
                    
                        // Retirement cannot precede the latest taken-vacation date. DBNull means
                        // no vacations were found and skips the check.
                        dFecha = bdClasesGenerales.ObtenerMaxFechaVacaionesTomadas(NumVinculacion);
                        if (dFecha != DBNull.Value)
                            if ((DateTime)RetiroFecha < (DateTime)dFecha)
                                throw new ApplicationException("No se puede ingresar Retiro en esta fecha. El Funcionario se encuentra en vacaciones");

                        if (!listaAusenciasRetiro.Contains(CodCausaRetiro.ToString()))
                        {
                            if (RetiroFecha != DBNull.Value)
                            {
                                // Configuration 6381 chooses between two incapacity rules. With
                                // "S", ObtenerMaximaAusencia's result as text is used, and "0"
                                // means no absence. Otherwise ExisteIncapasidadEnFechaRetiro
                                // decides whether the retirement date falls in an incapacity.
                                if (Motor.LeerConfiguracion(6381, "N") == "S")
                                {
                                    string fecha = "";

                                    using (VinculacionBD bd = new VinculacionBD(Motor))
                                    {
                                        fecha = bd.ObtenerMaximaAusencia(NumVinculacion).ToString();
                                    }

                                    if (!fecha.Equals("0"))
                                    {
                                        // Retirement must come strictly after the last absence
                                        // date. When it does, EnviarCorreoRetIncap is still called
                                        // with both dates.
                                        if ((DateTime)RetiroFecha <= DateTime.Parse(fecha))
                                            throw new ApplicationException("La Fecha de Retiro NO puede ser menor o igual a la última incapacidad registrada");

                                        bdVinculacion.EnviarCorreoRetIncap(CodEmpleado.ToString(), (DateTime)RetiroFecha, DateTime.Parse(fecha));
                                    }
                                }
                                else
                                {
                                    if (bdClasesGenerales.ExisteIncapasidadEnFechaRetiro(NumVinculacion, (DateTime)RetiroFecha))
                                        throw new ApplicationException("No se puede ingresar Retiro en esta fecha. El Funcionario se encuentra incapacitado");
                                }

                                // With configuration 6423 set, any result other than "0" from
                                // ValidarVinculacionReemplazo is passed to
                                // EnviarCorreoNotcasosPlanta. This step raises no
                                // ApplicationException of its own.
                                if (Motor.LeerConfiguracion(6423, "N") == "S")
                                {
                                    string validarVinculacion = "";
                                    using (VinculacionBD bd = new VinculacionBD(Motor))
                                    {
                                        validarVinculacion = bd.ValidarVinculacionReemplazo(NumVinculacion).ToString();
                                    }
                                    
                                    if (!validarVinculacion.Equals("0"))
                                    {
                                        bdVinculacion.EnviarCorreoNotcasosPlanta(CodEmpleado.ToString(), (DateTime)RetiroFecha, validarVinculacion);
                                    }
                                }
                            }

                        }
                        
                    }
                    else if (ValidarRetiroNumVinculacion(NumVinculacion)) { 
                        // When ValidarRetiroNumVinculacion holds and both cause and confirmation
                        // are DBNull, taken vacations for the engagement are removed through
                        // BorrarVacacionesLiqDef.
                        if (CodCausaRetiro == System.DBNull.Value && RetiroConfirmado == System.DBNull.Value) { 
                        BorrarVacacionesLiqDef(NumVinculacion);
                        }
                    }

                    // MarcarLiquidacionBase runs on every update through this path, before the
                    // date-order checks. Because this path opens no transaction, a later date
                    // error does not undo the mark here.
                    bdClasesGenerales.MarcarLiquidacionBase(NumVinculacion);
                    ValidarFechasVinculacion(CodEmpleado, FechaIngresoNomina, FechaIngresoEmpresa, NombramientoFecha, PosesionFecha, RetiroFechaActoAdministrativo);

                    // Occurrence history is managed only with configuration 6020 set and a
                    // non-DocenTemp origin. This path calls Gestionar, while the transactional
                    // overload calls GestionarSinTransaccion.
                    if (Motor.LeerConfiguracion(6020, Constantes.C_NO).Equals(Constantes.C_SI) && !dOrigen.Equals((decimal)OpcionesOrigen.DocenTemp))
                    {
                        using (OcurrenciaHistoriaPrc prcHistorial = new OcurrenciaHistoriaPrc(Motor))
                        {
                            prcHistorial.Gestionar(NumVinculacion, RetiroFecha);
                        }
                    }

                    // On this path both the schema lookup and the maternity checks sit behind
                    // configuration 6424. The transactional overload computes EsGalbedex whatever
                    // 6424 says, because its novelty step needs it.
                    if (Motor.LeerConfiguracion(6424, "N") == "S")
                    {
                        // The stored engagement is read before the update, so vinc holds the
                        // previous retirement date and confirmation, not the incoming ones.
                        Vinculacion_MPP vinc = SeleccionarModelo(NumVinculacion);
                        String EsGalbedex = "0";
                        using (EvbeLio.PP.BD.VinculacionDetBD bdVincDet = new EvbeLio.PP.BD.VinculacionDetBD(Motor))
                        {
                            List<VinculacionDet_MPP> lsVincDetEmplea = bdVincDet.SeleccionarModeloPorCodEmpleado(CodEmpleado);
                            if (lsVincDetEmplea != null && lsVincDetEmplea.Any())
                            {
                                // Picks the most recent dated detail of this engagement: details
                                // without FECHAINI are dropped, the rest are ordered ascending and
                                // the last is taken. With none left, the schema code is 0.
                                var ultimaFecha = lsVincDetEmplea.Where(x => x.NUMVINCULACION == NumVinculacion && x.FECHAINI.HasValue).OrderBy(x => x.FECHAINI).LastOrDefault();
                                decimal codEsquemaRetiro = ultimaFecha != null ? ultimaFecha.CODESQUEMA : 0;
                                // EsGalbedex becomes "1" only when the schema appears under the
                                // IXDEDOR_DESQU alias. A missing entry yields the "0" default.
                                EsGalbedex = Motor.LeerEscalar("SELECT " + Motor.Sql.ConvNumber("1") + " FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = '" + "IXDEDOR_DESQU" + "' AND CODENTRADA = " + Motor.Sql.Numero(codEsquemaRetiro), "0").ToString();
                            }
                        }
                        // Maternity rules apply when the stored engagement has no retirement date
                        // or its confirmation is not 'S', and the schema lookup returned "1".
                        if ((vinc.RETIROFECHA == null || vinc.RETIROCONFIRMADO != 'S') && EsGalbedex == "1")
                        {
                            Empleado_MPP empleado = new Empleado_MPP();
                            using (EmpleadoPrc empleadoPrc = new EmpleadoPrc(Motor))
                            {
                                empleado = empleadoPrc.SeleccionarModelo(CodEmpleado);
                            }
                            // Age comes from Fecha.Age as text, and the part before the first '/'
                            // is parsed as years. This path measures age up to DateTime.Now, while
                            // the transactional overload uses EdadXDocente against today's date.
                            string edadTexto = EVROLIN.HG.Comun.Fecha.Age(empleado.FECHANACIMIENTO, DateTime.Now);
                            string[] partesEdad = edadTexto.Split('/');
                            int edadMatMaxima = 55;

                            // A missing alias entry yields "-1". For the cause code, that means no
                            // real cause matches. For the age limit, the 55-year default is kept.
                            string causalMaterno = Motor.LeerEscalar("SELECT CODSALIDA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = " + Motor.Sql.Cadena("CONTMOTEX") + " AND CODENTRADA = " + Motor.Sql.Cadena("MAT"), "-1").ToString();
                            string edadMaterna = Motor.LeerEscalar("SELECT CODSALIDA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = " + Motor.Sql.Cadena("EDADMAXMATERNAS") + " AND CODENTRADA = " + Motor.Sql.Cadena("EDAD"), "-1").ToString();
                            edadMatMaxima = edadMaterna != "-1" ? int.Parse(edadMaterna) : 55;
                            // Any SEXO value containing "M" is refused for the maternity cause.
                            // Example: limit 55 and age text starting "56/" gives 56 > 55 and is
                            // rejected; exactly 55 passes.
                            if (CodCausaRetiro.ToString() == causalMaterno && empleado.SEXO.Contains("M"))
                                throw new ApplicationException("La causal de retiro Concurso Maternidad solo es permitida para sexo Femenino");
                            if (CodCausaRetiro.ToString() == causalMaterno && int.Parse(partesEdad[0]) > edadMatMaxima)
                                throw new ApplicationException(string.Format("La edad máxima para la causal de retiro Concurso Maternidad es {0} años", edadMatMaxima));
                        }
                    }
                    // The characteristic step runs after every check has passed and just before
                    // the row is written. A blank retirement date again triggers
                    // EliminarCaracteristica.
                    if (Motor.LeerConfiguracion(9107, "N").Equals(Constantes.C_SI))
                    {
                        GestionarOcurrenciaCaracteristica(RetiroConfirmado, RetiroFecha, CodEmpleado, NumVinculacion);
                        if (RetiroFecha == DBNull.Value)
                            EliminarCaracteristica(CodEmpleado, NumVinculacion);
                    }
                    
                    // The row is written only after all checks above pass. The reset step that
                    // follows depends on the new CodVinculacionEstado.
                    bdVinculacion.Actualizar
                    (
                        CodEmpleado,
                        NumVinculacion,
                        FechaIngresoNomina,
                        FechaIngresoEmpresa,
                        CodVinculacionCategoria,
                        CodVinculacionEstado,
                        CodVacacionesMetodo,
                        CodCalendario,
                        NombramientoCodActoAdmin,
                        NombramientoFecha,
                        NombramientoNumero,
                        PosesionCodActoAdministrativo,
                        PosesionFecha,
                        PosesionNumero,
                        Continuidad,
                        ContinuidadEmpresa,
                        ContinuidadFecha,
                        RetiroFecha,
                        RetiroFechaLiq,
                        RetiroCodActoAdministrativo,
                        RetiroFechaActoAdministrativo,
                        RetiroNumeroActoAdministrativo,
                        CodCausaRetiro,
                        Usuario,
                        RetiroConfirmado,
                        CodContinuidadMotivo,
                        CodEmpresaContinuidad,
                        CodEmpresaTraslado,
                        RetiroDesligar,
                        FechaPreescripcion,
                        FechaEjecutoria,
                        oProcesoIncremento,
                        FechaFallecimiento,
                        CodActoAdminRevoc,
                        FechaActoAdminRevoc,
                        ActoAdminNumeroRevoc
                    );

                    // States listed in configuration 6910 (comma-separated, compared as text)
                    // trigger a detail reset. The latest existing detail is rewritten with its own
                    // FECHAINI for both dates, falling back to FechaIngresoEmpresa when it is
                    // null, with 1 as the last argument.
                    String[] EstadosReintegrados = Motor.LeerConfiguracion(6910, "0").Split(',');
                    if (EstadosReintegrados.Contains(CodVinculacionEstado.ToString()))
                    {
                        using (VinculacionDetBD bdVinculacionDet = new VinculacionDetBD(Motor))
                        {
                            VinculacionDet_MPP vincDet = new VinculacionDet_MPP();
                            vincDet = bdVinculacionDet.SeleccionarUltimaVincDetExistente(NumVinculacion);

                            bdVinculacionDet.ActualizarRegistro(NumVinculacion, vincDet.VINCULACIONDET, vincDet.FECHAINI ?? FechaIngresoEmpresa, vincDet.FECHAINI ?? FechaIngresoEmpresa, 1);
                            if (Motor.LeerConfiguracion(6020, Constantes.C_NO).Equals(Constantes.C_SI))
                            {
                                using (OcurrenciaHistoriaPrc prcOcurr = new OcurrenciaHistoriaPrc(Motor))
                                {
                                    // The occurrence state is derived from the detail's hiring
                                    // level through ObtenerEstadoOcurrencia. Here the date falls
                                    // back to FechaIngresoNomina, whereas the transactional
                                    // overload falls back to FechaIngresoEmpresa.
                                    prcOcurr.ActualizarEstadoOcurrencia(NumVinculacion, vincDet.FECHAINI ?? FechaIngresoNomina, ObtenerEstadoOcurrencia(vincDet.CODNIVELCONTRATACION));
                                }
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Acts only for a confirmed retirement: RetiroConfirmado not DBNull and equal to C_SI. The
        /// retirement date goes through Convert.ToDateTime, so a confirmed retirement needs a
        /// convertible date. When EsProyectado already reports the occurrence for that date and
        /// engagement, nothing is done.
        /// </summary>
        public void GestionarOcurrenciaCaracteristica(object RetiroConfirmado, object RetiroFecha, decimal CodEmpleado, decimal NumVinculacion)
        {
            if (RetiroConfirmado != DBNull.Value && RetiroConfirmado.ToString() == Constantes.C_SI)
            {
                using (EOProceso.CaracteristicaOcurrenciaPrc odiscapacitado = new EOProceso.CaracteristicaOcurrenciaPrc(Motor))
                {
                    if (!odiscapacitado.EsProyectado(Convert.ToDateTime(RetiroFecha), NumVinculacion))
                        odiscapacitado.GestionarCaracterisricaOcurrencia(Convert.ToDateTime(RetiroFecha), CodEmpleado, NumVinculacion, null, true, null, false, null, true);
                }
            }
        }

        /// <summary>
        /// Removes continuity characteristic occurrences in two independent steps. The first is for
        /// this employee when RetiroConfirmado(CodEmpleado) is true. The second is for the titular
        /// of the first occurrence whose NUMVINCULACIONENCARGADA is this engagement.
        /// DefinitcaContinuidad's tuple is read as (CODOCURRENCIA, CODCARACTERISTICAOCURRENCIA,
        /// start date), and Item2 of 0 or less means there is nothing to delete.
        /// </summary>
        public void EliminarCaracteristica(decimal CodEmpleado, decimal Numvinculacion)
        {
            decimal codOcurrencia = 0;
            using (EOProceso.CaracteristicaOcurrenciaPrc odiscapacitado = new EOProceso.CaracteristicaOcurrenciaPrc(Motor))
            {

                CaracteristicaOcurrencia_E discapacitado = new CaracteristicaOcurrencia_E();
                discapacitado = odiscapacitado.Filtrar(new CaracteristicaOcurrencia_MEO { NUMVINCULACIONENCARGADA = Numvinculacion }).FirstOrDefault();

                if (odiscapacitado.RetiroConfirmado(CodEmpleado))
                {
                    var GetContinuidad = odiscapacitado.DefinitcaContinuidad(CodEmpleado);
                    if (GetContinuidad.Item2 > 0)
                        odiscapacitado.EliminarContinuidad(new CaracteristicaOcurrencia_MEO { CODEMPLEADOTITULAR = CodEmpleado, FECHAINICIAL = Convert.ToDateTime(GetContinuidad.Item3), CODOCURRENCIA = GetContinuidad.Item1, CODCARACTERISTICAOCURRENCIA = GetContinuidad.Item2 });
                }

                if (discapacitado != null && discapacitado.CODEMPLEADOTITULAR > 0)
                {
                    var GetContinuidad = odiscapacitado.DefinitcaContinuidad(discapacitado.CODEMPLEADOTITULAR);
                    if (GetContinuidad.Item2 > 0)
                        odiscapacitado.EliminarContinuidad(new CaracteristicaOcurrencia_MEO { CODEMPLEADOTITULAR = discapacitado.CODEMPLEADOENCARGADO, FECHAINICIAL = Convert.ToDateTime(GetContinuidad.Item3), CODOCURRENCIA = GetContinuidad.Item1, CODCARACTERISTICAOCURRENCIA = GetContinuidad.Item2 });
                }
            }
        }


        /// <summary>
        /// Transaccion
        /// </summary>
        /// <param name="CodEmpleado"></param>
        /// <param name="NumVinculacion"></param>
        /// <param name="FechaIngresoNomina"></param>
        /// <param name="FechaIngresoEmpresa"></param>
        /// <param name="CodVinculacionCategoria"></param>
        /// <param name="CodVinculacionEstado"></param>
        /// <param name="CodVacacionesMetodo"></param>
        /// <param name="CodCalendario"></param>
        /// <param name="NombramientoCodActoAdmin"></param>
        /// <param name="NombramientoFecha"></param>
        /// <param name="NombramientoNumero"></param>
        /// <param name="PosesionCodActoAdministrativo"></param>
        /// <param name="PosesionFecha"></param>
        /// <param name="PosesionNumero"></param>
        /// <param name="Continuidad"></param>
        /// <param name="ContinuidadEmpresa"></param>
        /// <param name="ContinuidadFecha"></param>
        /// <param name="RetiroFecha"></param>
        /// <param name="RetiroFechaLiq"></param>
        /// <param name="RetiroCodActoAdministrativo"></param>
        /// <param name="RetiroFechaActoAdministrativo"></param>
        /// <param name="RetiroNumeroActoAdministrativo"></param>
        /// <param name="CodCausaRetiro"></param>
        /// <param name="Usuario"></param>
        /// <param name="RetiroConfirmado"></param>
        /// <param name="CodContinuidadMotivo"></param>
        /// <param name="CodEmpresaContinuidad"></param>
        /// <param name="CodEmpresaTraslado"></param>
        /// <param name="RetiroDesligar"></param>
        /// <param name="reportarAHosvital"> </param>
        /// <param name="oProcesoIncremento"></param>
        /// <param name="FechaFallecimiento"></param>
        /// <param name="CodActoAdminRevoc"></param>
        /// <param name="FechaActoAdminRevoc"></param>
        /// <param name="ActoAdminNumeroRevoc"></param>
        public void Actualizar
        (
                decimal CodEmpleado,
                decimal NumVinculacion,
                DateTime FechaIngresoNomina,
                DateTime FechaIngresoEmpresa,
                decimal CodVinculacionCategoria,
                decimal CodVinculacionEstado,
                decimal CodVacacionesMetodo,
                decimal CodCalendario,
                object NombramientoCodActoAdmin,
                object NombramientoFecha,
                object NombramientoNumero,
                object PosesionCodActoAdministrativo,
                object PosesionFecha,
                object PosesionNumero,
                string Continuidad,
                object ContinuidadEmpresa,
                object ContinuidadFecha,
                object RetiroFecha,
                object RetiroFechaLiq,
                object RetiroCodActoAdministrativo,
                object RetiroFechaActoAdministrativo,
                object RetiroNumeroActoAdministrativo,
                object CodCausaRetiro,
                string Usuario,
                object RetiroConfirmado,
                object CodContinuidadMotivo,
                object CodEmpresaContinuidad,
                object CodEmpresaTraslado,
                string RetiroDesligar,
                bool reportarAHosvital,
                object FechaPreeinscripcion,
                object FechaEjecutoria,
                object ProcesoIncremento,
                object FechaFallecimiento,
                object CodActoAdminRevoc,
                object FechaActoAdminRevoc,
                object ActoAdminNumeroRevoc
        )
        {


            object dFecha;
            decimal dOrigen, vinculacionDetActual;

            // All six helpers are created before BeginTransaction on the same Motor. They are
            // disposed in reverse order after commit or rollback. The local bdVinculacion hides
            // the class field for the whole method.
            using (ClasesGeneralesBD bdClasesGenerales = new ClasesGeneralesBD(Motor))
            using (VinculacionBD bdVinculacion = new VinculacionBD(Motor))
            using (VacacionesTomadas2Prc prcVacaciones = new VacacionesTomadas2Prc(Motor))
            using (NovVinculacionBD bdNovVinculacion = new NovVinculacionBD(Motor))
            using (UtilHGBD bdUtilHG = new UtilHGBD(Motor))
            using (OcurrenciaHistoriaPrc prcHistorial = new OcurrenciaHistoriaPrc(Motor))
            {

                try
                {

                    // Everything from here to CommitTransaction is one unit. Any exception rolls
                    // back while a transaction is still active and is rethrown unchanged, so
                    // callers see the original ApplicationException message.
                    Motor.BeginTransaction();

                    // Same duplicate-category rule as Insertar, now inside the transaction:
                    // configuration 133 at C_SI and state 1.
                    if (Motor.LeerConfiguracion(133, "N") == Constantes.C_SI && bdClasesGenerales.ExisteVinculacionxCategoria(CodEmpleado, CodVinculacionCategoria, NumVinculacion, FechaIngresoEmpresa, RetiroFecha, RetiroConfirmado.ToString()) && CodVinculacionEstado == 1)
                        throw new ApplicationException("Ya existe una Vinculacion activa con esta categoria");
                    dOrigen = bdClasesGenerales.ObtenerOrigenVinculacion(NumVinculacion);

                    bool bCausaRetiro = false;
                    // Same retirement rules as the non-transactional path, for a cause with
                    // confirmation C_SI. bCausaRetiro set here later also gates the GALBEDEX
                    // novelty at the end of the method.
                    if (CodCausaRetiro != System.DBNull.Value && RetiroConfirmado.ToString() == Constantes.C_SI)
                    {
                       

                        bCausaRetiro = true;
                        if (RetiroFecha == System.DBNull.Value)
                            throw new ApplicationException("Se requiere Fecha de Retiro");
                        if (RetiroFechaLiq == System.DBNull.Value)
                            throw new ApplicationException("Se requiere Fecha de Retiro liquidacion");
                        if (DateTime.Parse(RetiroFechaLiq.ToString()) < DateTime.Parse(RetiroFecha.ToString()))
                            throw new ApplicationException("La Fecha Retiro Liq no puede ser menor que la Fecha Retiro");
                        if ((DateTime)RetiroFecha < FechaIngresoEmpresa)
                            throw new ApplicationException("La Fecha de Retiro no puede ser menor a la Fecha de Ingreso a Empresa");
                        if (dOrigen == (decimal)OpcionesOrigen.DocenTemp && bdClasesGenerales.ExisteVinculacionCruze(CodEmpleado, NumVinculacion, FechaIngresoEmpresa, (DateTime)RetiroFecha))
                            throw new ApplicationException("Ya existe una Vinculacion entre Fecha Ingreso Empresa y Fecha Retiro");
                        vinculacionDetActual = bdClasesGenerales.VinculacionDetActual(NumVinculacion);
                        // Causes in configuration 6140 skip the incapacity checks. This path has
                        // no replacement-engagement notification, unlike the non-transactional
                        // one.
                        String Ausenciasretiro = Motor.LeerConfiguracion(6140, "0").ToString();
                        List<string> listaAusenciasRetiro = new List<string>(Ausenciasretiro.Split(','));

                        dFecha = bdClasesGenerales.ObtenerMaxFechaVacaionesTomadas(NumVinculacion);
                        if (dFecha != DBNull.Value)
                            if ((DateTime)RetiroFecha < (DateTime)dFecha)
                                throw new ApplicationException("No se puede ingresar Retiro en esta fecha. El Funcionario se encuentra en vacaciones");

                        if (!listaAusenciasRetiro.Contains(CodCausaRetiro.ToString()))
                            {
                            if (RetiroFecha != DBNull.Value)
                            {
                                if (Motor.LeerConfiguracion(6381, "N") == "S")
                                {
                                    string fecha = "";

                                    // Uses the method-scoped VinculacionBD opened for this
                                    // transaction rather than a new instance; "0" again means no
                                    // absence was found.
                                    fecha = bdVinculacion.ObtenerMaximaAusencia(NumVinculacion).ToString();


                                    if (!fecha.Equals("0"))
                                    {
                                        if ((DateTime)RetiroFecha <= DateTime.Parse(fecha))
                                            throw new ApplicationException("La Fecha de Retiro NO puede ser menor o igual a la última incapacidad registrada");

                                        bdVinculacion.EnviarCorreoRetIncap(CodEmpleado.ToString(), (DateTime)RetiroFecha, DateTime.Parse(fecha));
                                    }
                                }
                                else
                                {
                                    if (bdClasesGenerales.ExisteIncapasidadEnFechaRetiro(NumVinculacion, (DateTime)RetiroFecha))
                                        throw new ApplicationException("No se puede ingresar Retiro en esta fecha. El Funcionario se encuentra incapacitado");
                                }  
                            }                     
                        }
                    
                }
                    else
                    {
                        // Uses the overload that takes the open VinculacionBD. The vacation delete
                        // runs with the NovVinculacionBD and UtilHGBD created for this
                        // transaction.
                        if (ValidarRetiroNumVinculacion(bdVinculacion, NumVinculacion))
                        {
                            if (CodCausaRetiro == System.DBNull.Value && RetiroConfirmado == System.DBNull.Value)
                            {
                                BorrarVacacionesLiqDef(prcVacaciones, bdNovVinculacion, bdUtilHG, NumVinculacion);
                            }
                        }

                    }

                        // Runs inside the transaction, so a date-order failure in the next call
                        // rolls the liquidation-base mark back with everything else.
                        bdClasesGenerales.MarcarLiquidacionBase(NumVinculacion);
                        ValidarFechasVinculacion(bdClasesGenerales, CodEmpleado, FechaIngresoNomina, FechaIngresoEmpresa, NombramientoFecha, PosesionFecha, RetiroFechaActoAdministrativo);

                    if (Motor.LeerConfiguracion(6020, Constantes.C_NO).Equals(Constantes.C_SI) && !dOrigen.Equals((decimal)OpcionesOrigen.DocenTemp))
                    {
                        // GestionarSinTransaccion is called here, inside the open transaction,
                        // instead of Gestionar.
                        prcHistorial.GestionarSinTransaccion(NumVinculacion, RetiroFecha);

                    }

                    Vinculacion_MPP vinc = SeleccionarModelo(NumVinculacion);
                    // EsGalbedex is computed whatever configuration 6424 says, because the novelty
                    // step at the end also depends on it.
                    string EsGalbedex = "0";
                    using (EvbeLio.PP.BD.VinculacionDetBD bdVincDet = new EvbeLio.PP.BD.VinculacionDetBD(Motor))
                    {
                        List<VinculacionDet_MPP> lsVincDetEmplea = bdVincDet.SeleccionarModeloPorCodEmpleado(CodEmpleado);
                        if (lsVincDetEmplea != null && lsVincDetEmplea.Any())
                        {
                            var ultimaFecha = lsVincDetEmplea.Where(x => x.NUMVINCULACION == NumVinculacion && x.FECHAINI.HasValue).OrderBy(x => x.FECHAINI).LastOrDefault();
                            decimal codEsquemaRetiro = ultimaFecha!=null ? ultimaFecha.CODESQUEMA : 0;
                            EsGalbedex = Motor.LeerEscalar("SELECT " + Motor.Sql.ConvNumber("1") + " FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = '" + "IXDEDOR_DESQU" + "' AND CODENTRADA = " + Motor.Sql.Numero(codEsquemaRetiro), "0").ToString();
                        }
                    }
                    if (Motor.LeerConfiguracion(6424, "N") == "S")
                    {
                        // Maternity checks run when the schema flag is "1" and it is not the case
                        // that RetiroFecha is DBNull with bCausaRetiro set. The retirement checks
                        // above already throw for that combination.
                        if (!(RetiroFecha == DBNull.Value && bCausaRetiro) && EsGalbedex == "1")
                        {
                            Empleado_MPP empleado = new Empleado_MPP();
                            using (EmpleadoPrc empleadoPrc = new EmpleadoPrc(Motor))
                            {
                                empleado = empleadoPrc.SeleccionarModelo(CodEmpleado);
                            }
                            int edadMaterno;
                            // Age in whole years at today's date via EdadXDocente, instead of the
                            // Fecha.Age text used on the other path.
                            edadMaterno = EdadXDocente(empleado.FECHANACIMIENTO);
                            int edadMatMaxima = 55;

                            string causalMaterno = Motor.LeerEscalar("SELECT CODSALIDA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = " + Motor.Sql.Cadena("CONTMOTEX") + " AND CODENTRADA = " + Motor.Sql.Cadena("MAT"), "-1").ToString();
                            string edadMaterna = Motor.LeerEscalar("SELECT CODSALIDA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = " + Motor.Sql.Cadena("EDADMAXMATERNAS") + " AND CODENTRADA = " + Motor.Sql.Cadena("EDAD"), "-1").ToString();
                            edadMatMaxima = edadMaterna != "-1" ? int.Parse(edadMaterna) : 55;
                            if (CodCausaRetiro.ToString() == causalMaterno && empleado.SEXO.Contains("M"))
                                throw new ApplicationException("La causal de retiro Concurso Maternidad solo es permitida para sexo Femenino");
                            if (CodCausaRetiro.ToString() == causalMaterno && edadMaterno > edadMatMaxima)
                                throw new ApplicationException(string.Format("La edad máxima para la causal de retiro Concurso Maternidad es {0} años", edadMatMaxima));
                        }
                    }

                    bdVinculacion.Actualizar
                    (
                            CodEmpleado,
                            NumVinculacion,
                            FechaIngresoNomina,
                            FechaIngresoEmpresa,
                            CodVinculacionCategoria,
                            CodVinculacionEstado,
                            CodVacacionesMetodo,
                            CodCalendario,
                            NombramientoCodActoAdmin,
                            NombramientoFecha,
                            NombramientoNumero,
                            PosesionCodActoAdministrativo,
                            PosesionFecha,
                            PosesionNumero,
                            Continuidad,
                            ContinuidadEmpresa,
                            ContinuidadFecha,
                            RetiroFecha,
                            RetiroFechaLiq,
                            RetiroCodActoAdministrativo,
                            RetiroFechaActoAdministrativo,
                            RetiroNumeroActoAdministrativo,
                            CodCausaRetiro,
                            Usuario,
                            RetiroConfirmado,
                            CodContinuidadMotivo,
                            CodEmpresaContinuidad,
                            CodEmpresaTraslado,
                            RetiroDesligar,
                            FechaPreeinscripcion,
                            FechaEjecutoria,
                            ProcesoIncremento,
                            FechaFallecimiento,
                            CodActoAdminRevoc,
                            FechaActoAdminRevoc,
                            ActoAdminNumeroRevoc
                    );

                    // Same state-reset rule as the non-transactional path, now inside the
                    // transaction, so a failure here also undoes the row update.
                    String[] arrVincEstados = Motor.LeerConfiguracion(6910, "0").Split(',');
                    if (arrVincEstados.Contains(CodVinculacionEstado.ToString()))
                    {
                        using (VinculacionDetBD bdVinculacionDet = new VinculacionDetBD(Motor))
                        {
                            VinculacionDet_MPP vincDet = new VinculacionDet_MPP();
                            vincDet = bdVinculacionDet.SeleccionarUltimaVincDetExistente(NumVinculacion);

                            bdVinculacionDet.ActualizarRegistro(NumVinculacion, vincDet.VINCULACIONDET, vincDet.FECHAINI ?? FechaIngresoEmpresa, vincDet.FECHAINI ?? FechaIngresoEmpresa, 1);
                            if (Motor.LeerConfiguracion(6020, Constantes.C_NO).Equals(Constantes.C_SI))
                            {
                                using (OcurrenciaHistoriaPrc prcOcurr = new OcurrenciaHistoriaPrc(Motor))
                                {
                                    prcOcurr.ActualizarEstadoOcurrencia(NumVinculacion, vincDet.FECHAINI ?? FechaIngresoEmpresa, ObtenerEstadoOcurrencia(vincDet.CODNIVELCONTRATACION));
                                }
                            }
                        }
                    }
                    // The GALBEDEX plant novelty is produced only for a confirmed retirement on an
                    // engagement in state 1, and only when called with reportarAHosvital and
                    // configuration 6380 is yes.
                    if (reportarAHosvital && Motor.LeerConfiguracion(6380, Constantes.C_NO) == Constantes.C_SI
                        && bCausaRetiro && CodVinculacionEstado == 1)
                    {
                        // The EXCINSERTRET alias holds a comma-separated list of retirement causes
                        // that never produce the novelty. Each piece goes through decimal.Parse. A
                        // missing entry ("-1") parses to -1 and excludes no real cause. An empty
                        // or non-numeric piece throws FormatException, which rolls back the whole
                        // update.
                        string exceptoinsert = Motor.LeerEscalar("SELECT CODSALIDA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = " + Motor.Sql.Cadena("EXCINSERTRET") + " AND CODENTRADA = " + Motor.Sql.Cadena(Constantes.C_SI), "-1").ToString();
                        decimal[] exetoinsertRetiro = exceptoinsert.Split(',').Select(decimal.Parse).ToArray();
                        // The cast requires the boxed cause to be a decimal. bCausaRetiro
                        // guarantees it is not DBNull at this point.
                        if (!(RetiroFecha == DBNull.Value && bCausaRetiro) && EsGalbedex == "1" && !exetoinsertRetiro.Contains((decimal)CodCausaRetiro))
                        {
                            // The novelty carries zero for the novelty and situation codes and the
                            // retirement date as FechaIni. ProcesarNovedadPlanta receives the
                            // cause with the flags true, false and false.
                            NovedadPlanta modelo = new NovedadPlanta { CodEmpleado = CodEmpleado, NumVinculacion = NumVinculacion, CodVinculacionNovedad = 0, CodSituacionLaboral = 0, FechaIni = DateTime.Parse(RetiroFecha.ToString()) };
                            using (NovedadGalbedexPrc prcGalbedex = new NovedadGalbedexPrc(Motor))
                            {
                                prcGalbedex.ProcesarNovedadPlanta(modelo, true, (decimal)CodCausaRetiro, false, false);
                            }
                        }
                    }

                    // The commit comes last, so a failure in the GALBEDEX step undoes the engagement
                    // update as well.
                    Motor.CommitTransaction();

                }
                catch
                {

                    // Rollback is attempted only while Motor still reports an active transaction.
                    // The bare throw keeps the original exception and its stack trace.
                    if (Motor.TransaccionActiva)
                        Motor.RollbackTransaction();

                    throw;
                }
            }
        }

        /// <summary>
        /// Opens its own VinculacionBD for the check; used by the non-transactional Actualizar.
        /// </summary>
        private bool ValidarRetiroNumVinculacion(decimal NumVinculacion)
        {
            using (VinculacionBD bdVinc = new VinculacionBD(Motor))
            {
                return bdVinc.ValidarRetiroXVinculacion(NumVinculacion);
            }
        }

        /// <summary>
        /// Same check on a VinculacionBD the caller already holds, so the transactional update does
        /// not open another.
        /// </summary>
        private bool ValidarRetiroNumVinculacion(VinculacionBD bdVinculacion, decimal NumVinculacion)
        {
            return bdVinculacion.ValidarRetiroXVinculacion(NumVinculacion);
        }


        /// <summary>
        /// Método para eliminar un registro de Vinculacion_T
        /// </summary>
        /// <param name="NumVinculacion">Número de Vinculación</param>
        public void Borrar
        (
            decimal NumVinculacion
        )
        {
            decimal dOrigen;

            using (ClasesGeneralesBD bdClasesGenerales = new ClasesGeneralesBD(Motor))
            {
                dOrigen = bdClasesGenerales.ObtenerOrigenVinculacion(NumVinculacion);
            }
            // Deletion is refused with ApplicationException while ExistenDetalles reports detail
            // rows. The details must be removed before the engagement can go.
            if (!bdVinculacion.ExistenDetalles(NumVinculacion))
            {
                bdVinculacion.Borrar(NumVinculacion);
            }
            else
            {
                //existen detalles
                throw new System.ApplicationException(@"No se puede eliminar este registro. posee detalles de Vinculacion");

            }
        }

        /// <summary>
        /// Retorna los registros de la tabla Vinculacion_T
        /// </summary>
        /// <param name="NumVinculacion">Número de Vinculación</param>
        public VinculacionDs.Vinculacion_TPPDataTable Seleccionar
        (
            decimal NumVinculacion
        )
        {
            //Leer detalle de registro
            bdVinculacion.Seleccionar(NumVinculacion);
            // bdVinculacion.Seleccionar fills DataSource, which is cast to the typed table. Any
            // count other than exactly one row, including zero, throws, so callers can read
            // Rows[0] without checking the count.
            VinculacionDs.Vinculacion_TPPDataTable dtTable = (VinculacionDs.Vinculacion_TPPDataTable)bdVinculacion.DataSource;

            if (dtTable.Rows.Count != 1)
                throw new System.ApplicationException(@"No se puede editar. Registros leidos=" + dtTable.Rows.Count);

            return dtTable;
        }

        /// <summary>
        /// Método para retornar el modelo Vinculacion_MPP
        /// </summary>
        /// <param name="NumVinculacion">Número de Vinculación</param>
        /// <returns></returns>
        public Vinculacion_MPP SeleccionarModelo(decimal NumVinculacion)
        {
            // Passes 0 as the second argument. Both Actualizar overloads call this before writing,
            // so it returns the stored state.
            using (VinculacionBD bdVacacionesTomadas = new VinculacionBD(Motor))
            {
                return bdVacacionesTomadas.SeleccionarModelo(NumVinculacion, 0);
            }
        }

        /// <summary>
        /// Retorna la cantidad de vinculaciones activas que tiene un empleado
        /// </summary>
        /// <param name="codEmpleado"></param>
        /// <returns></returns>
        public decimal VinculacionesActivas(decimal codEmpleado)
        {
            // The scoped local hides the bdVinculacion field; the count is whatever
            // VinculacionesActivas returns for the employee.
            using (VinculacionBD bdVinculacion = new VinculacionBD(Motor))
            {
                return bdVinculacion.VinculacionesActivas(codEmpleado);
            }
        }

        /// <summary>
        /// Método para retornar el modelo Docente_MPP
        /// </summary>
        /// <param name="NumVinculacion">Número de Vinculación</param>
        /// <returns>Modelo Vinculacion_MPP</returns>
        public Docente_MPP SeleccionarInfoDocente(decimal NumVinculacion)
        {
            // Scoped lookup of the teaching data for one engagement, returned as the Docente_MPP
            // alias type.
            using (VinculacionBD bdVacacionesTomadas = new VinculacionBD(Motor))
            {
                return bdVacacionesTomadas.SeleccionarInfoDocente(NumVinculacion);
            }
        }

        /// <summary>
        /// Realiza validaciones de fecha de ingreso Empresa, nombramiento y posesion
        /// </summary>
        /// <param name="CodEmpleado">Codigo del Empleado</param>
        /// <param name="FechaIngresoNomina">Fecha de Ingreso a Nomina</param>
        /// <param name="FechaIngresoEmpresa">Fecha de Ingreso a Empresa</param>
        /// <param name="NombramientoFecha">Fecha de Nombramiento</param>
        /// <param name="PosesionFecha">Fecha de Posesion</param>
        /// <param name="RetiroFechaActoAdministrativo">Fecha Acto Administrativo</param>
        public void ValidarFechasVinculacion(decimal CodEmpleado, DateTime FechaIngresoNomina, DateTime FechaIngresoEmpresa,
                                    object NombramientoFecha, object PosesionFecha, object RetiroFechaActoAdministrativo)
        {
            // Checks run only when both PosesionFecha and NombramientoFecha are given; with either
            // one DBNull the method returns without any check. Required order: nombramiento, then
            // posesion, then company entry, then nómina entry. A retirement act date, when
            // present, must not precede the nombramiento.
            using (ClasesGeneralesBD bd = new ClasesGeneralesBD(Motor))
            {
            
                if (PosesionFecha != DBNull.Value)
                {
                    if (NombramientoFecha != DBNull.Value)
                    {
                        // FECHA_POSMENOR is read by name with LeerConfiguracion2. Any value other
                        // than "S" turns off only the posesion-before-nombramiento rule. Example:
                        // nombramiento on day 10 and posesion on day 5 is rejected under "S" and
                        // accepted otherwise; the other ordering rules still apply.
                        bool validar = Motor.LeerConfiguracion2("FECHA_POSMENOR", "S") == "S" ? true : false;
                        if (((DateTime)PosesionFecha) < ((DateTime)NombramientoFecha) && validar)
                            throw new ApplicationException("Fecha Posesion menor a la Fecha de Nombramiento");
                        if (FechaIngresoEmpresa < (DateTime)PosesionFecha)
                            throw new ApplicationException("Fecha Ingreso Empresa menor a la Fecha de Posesion");
                        if (FechaIngresoNomina < FechaIngresoEmpresa)
                            throw new ApplicationException("Fecha Ingreso Nomina menor a la Fecha de Ingreso Empresa");

                        if (RetiroFechaActoAdministrativo != DBNull.Value)
                        {
                            if (((DateTime)RetiroFechaActoAdministrativo) < ((DateTime)NombramientoFecha))
                                throw new ApplicationException(" La Fecha acto admvo retiro no puede ser menor a la Fecha de Nombramiento");
                        }
                    }

                }
            }
        }
       
        /// <summary>
        /// Realiza validaciones de fecha de ingreso Empresa, nombramiento y posesion
        /// </summary>
        /// <param name="bdClasesGenerales">Conexion Objeto ClasesGeneralesBD</param>
        /// <param name="CodEmpleado">Codigo del Empleado</param>
        /// <param name="FechaIngresoNomina">Fecha de Ingreso a Nomina</param>
        /// <param name="FechaIngresoEmpresa">Fecha de Ingreso a Empresa</param>
        /// <param name="NombramientoFecha">Fecha de Nombramiento</param>
        /// <param name="PosesionFecha">Fecha de Posesion</param>
        /// <param name="RetiroFechaActoAdministrativo">Fecha Acto Administrativo</param>
        public void ValidarFechasVinculacion(ClasesGeneralesBD bdClasesGenerales, decimal CodEmpleado, DateTime FechaIngresoNomina, DateTime FechaIngresoEmpresa,
                                    object NombramientoFecha, object PosesionFecha, object RetiroFechaActoAdministrativo)
        {
            
            // Same rules as the other overload. This form takes the ClasesGeneralesBD already
            // opened by the transactional Actualizar instead of opening one.
            if (PosesionFecha != DBNull.Value)
            {
                if (NombramientoFecha != DBNull.Value)
                {
                    bool validar = Motor.LeerConfiguracion2("FECHA_POSMENOR", "S") == "S" ? true : false;
                    if (((DateTime)PosesionFecha) < ((DateTime)NombramientoFecha) && validar)
                        throw new ApplicationException("Fecha Posesion menor a la Fecha de Nombramiento");
                    if (FechaIngresoEmpresa < (DateTime)PosesionFecha)
                        throw new ApplicationException("Fecha Ingreso Empresa menor a la Fecha de Posesion");
                    if (FechaIngresoNomina < FechaIngresoEmpresa)
                        throw new ApplicationException("Fecha Ingreso Nomina menor a la Fecha de Ingreso Empresa");
                    if (RetiroFechaActoAdministrativo != DBNull.Value)
                    {
                        if (((DateTime)RetiroFechaActoAdministrativo) < ((DateTime)NombramientoFecha))
                            throw new ApplicationException(" La Fecha acto admvo retiro no puede ser menor a la Fecha de Nombramiento");
                    }
                }

            }
            
        }

        /// <summary>
        /// Realiza validaciones a la fecha de retiro Liquidacion
        /// </summary>
        /// <param name="NumVinculacion"></param>
        /// <param name="FechaRetiroLiq"></param>
        /// <returns></returns>
        public bool validarRetiroFechaIniFrecuencia(string NumVinculacion, DateTime FechaRetiroLiq)
        {
            // Pass-through on the long-lived field. The engagement number is sent as text together
            // with the liquidation date.
            return bdVinculacion.validarRetiroFechaIniFrecuencia(NumVinculacion, FechaRetiroLiq);
        }

        /// <summary>
        /// Validar Datos obligatorios del Modelo
        /// </summary>
        /// <param name="oCodEmpleado"></param>
        /// <param name="oCodCausaRetiro"></param>
        /// <param name="oRetiroFecha"></param>
        /// <param name="oRetiroFechaLiq"></param>
        /// <param name="oRetiroCodActoAdmin"></param>
        /// <param name="oRetiroNumActoAdmin"></param>
        /// <param name="oRetiroFechaActoAdmin"></param>
        /// <param name="oRetiroConfirmado"></param>
        /// <param name="oRetiroDesligar"></param>
        private void Validar(object oCodEmpleado, object oCodCausaRetiro, object oRetiroFecha, object oRetiroFechaLiq,
                            object oRetiroCodActoAdmin, object oRetiroNumActoAdmin, object oRetiroFechaActoAdmin,
                             object oRetiroConfirmado, object oRetiroDesligar, bool EsRetiro)
        {
            // Checks one retirement row for InsertarRetiroDesdeArchivo and prefixes messages with
            // the employee code. The Validar.Numero, Fecha and Texto helpers return whether the
            // value converted and give the result through out, so each if tests conversion
            // success.
            using (ClasesGeneralesBD bdClasesGenerales = new ClasesGeneralesBD(Motor))
            {
                decimal? dNumero;
                dNumero = null;

                // The employee code must convert first; its converted value prefixes every later
                // message and feeds the final ValidaEmpleado check.
                if (!EVROLIN.HG.Comun.Validar.Numero(oCodEmpleado, out dNumero))
                    throw new System.ApplicationException(@" El Código del Empleado no es válido");

                decimal? CodCausaRetiro;
                CodCausaRetiro = null;
                DateTime? dFecha;
                dFecha = null;
                DateTime? dtFechaLiq;
                dtFechaLiq = null;
                // Retirement details are checked only when the cause converts to a number. With
                // EsRetiro true, a missing or non-numeric cause is itself rejected in the else
                // branch.
                if (EVROLIN.HG.Comun.Validar.Numero(oCodCausaRetiro, out CodCausaRetiro))
                {


                    //Datos adicionales Retiro   

                    using (VinculacionBD bdVinculacion = new VinculacionBD(Motor))
                    {
                        if (!bdVinculacion.ValidaCausaRetiro(CodCausaRetiro.ToString()))
                            throw new System.ApplicationException(dNumero.ToString() + " - La Causa Retiro no es válida");

                        if (!EVROLIN.HG.Comun.Validar.Fecha(oRetiroFecha, out dFecha))
                            throw new System.ApplicationException(dNumero.ToString() + " - La Fecha Retiro no es válida");

                        // A missing or invalid liquidation date is tolerated unless configuration
                        // 6095 equals C_NO, compared ignoring case. When 6095 is C_SI,
                        // InsertarRetiroDesdeArchivo later derives the date itself.
                        if (!EVROLIN.HG.Comun.Validar.Fecha(oRetiroFechaLiq, out dtFechaLiq))
                            if (string.Compare(Motor.LeerConfiguracion(6095, Constantes.C_NO), Constantes.C_NO, true) == 0)
                                throw new System.ApplicationException(dNumero.ToString() + " - La Fecha Retiro Liquidación no es válida");


                        bool bEsObligatorioRetiro = false;
                        using (UtilHGBD odbUtil = new UtilHGBD(Motor))
                        {
                            bEsObligatorioRetiro = odbUtil.EsObligatorio(sCodObligatorioActoAdmRetiro);
                        }
                        decimal? CodRetiroCodActoAdmin = null;
                        EVROLIN.HG.Comun.Validar.Numero(oRetiroCodActoAdmin, out CodRetiroCodActoAdmin);
                        // When the retirement act is required, the act code and the act date must
                        // both convert, or the row is rejected.
                        if (bEsObligatorioRetiro)
                        {
                            if (CodRetiroCodActoAdmin == null)
                                throw new System.ApplicationException(dNumero.ToString() + " - El Código de Acto Administrativo de retiro no es válido");
                            string sRetiroNumActoAdmin = null;
                            if (EVROLIN.HG.Comun.Validar.Texto(oRetiroNumActoAdmin, out sRetiroNumActoAdmin) && sRetiroNumActoAdmin == null)
                                throw new System.ApplicationException(dNumero.ToString() + " - El Número Acto Administrativo de Retiro no es válido");

                            DateTime? dRetiroFechaActoAdmin = null;
                            if (!EVROLIN.HG.Comun.Validar.Fecha(oRetiroFechaActoAdmin, out dRetiroFechaActoAdmin))
                                throw new System.ApplicationException(dNumero.ToString() + " - La Fecha Acto Administrativo de retiro no es válida");                                                        
                        }

                        // A supplied act code is checked with ValidaActoAministrativo even when
                        // the act is not required.
                        if (CodRetiroCodActoAdmin != null)
                            if (!bdVinculacion.ValidaActoAministrativo(CodRetiroCodActoAdmin.ToString()))
                                throw new System.ApplicationException(dNumero.ToString() + " - El Código de Acto Administrativo de retiro no es válido");

                    }

                  

                    // Valida Confirmado
                    string sCodCausaRetiro = null;
                    // Confirmation and desligar flags must equal C_SI or C_NO, ignoring case. A
                    // null or unconvertible value matches neither comparison and throws.
                    EVROLIN.HG.Comun.Validar.Texto(oRetiroConfirmado, out sCodCausaRetiro);
                    if (string.Compare(sCodCausaRetiro, Constantes.C_SI, true) != 0 &&
                        string.Compare(sCodCausaRetiro, Constantes.C_NO, true) != 0)
                        throw new System.ApplicationException(dNumero.ToString() + " - Valor de Retiro confirmado no válido");

                    string sRetiroDesligar = null;
                    EVROLIN.HG.Comun.Validar.Texto(oRetiroDesligar, out sRetiroDesligar);
                    if (string.Compare(sRetiroDesligar, Constantes.C_SI, true) != 0 &&
                        string.Compare(sRetiroDesligar, Constantes.C_NO, true) != 0)
                        throw new System.ApplicationException(dNumero.ToString() + " - Valor de Retiro Desligar no válido");
                }
                else
                    if (EsRetiro)
                        throw new ApplicationException(dNumero.ToString() + " - La Causa Retiro no es válida");


                //Datos adicionales
                if (String.IsNullOrWhiteSpace(bdClasesGenerales.ValidaEmpleado(dNumero.Value)))
                    throw new System.ApplicationException(dNumero.ToString() + " - El Empleado no existe");

            }
        }


        /// <summary>
        /// Validaciones para importacion desde archivo
        /// </summary>
        private void ValidacionesDesdeArchivo(string sCodEmpleado, string sFechaIngresoNomina,  string sFechaIngresoEmpresa,
                                 string sNombramientoFecha, string sNombramientoCodActoAdmin, string sPosesionFecha, string sPosesionCodActoAdministrativo,
                                 string sContinuidadFecha, string sRetiroFecha, string sRetiroCodActoAdministrativo, string sCodCausaRetiro,
                                 string sRetiroFechaLiq, string sRetiroFechaActoAdministrativo, string sCodContinuidadMotivo,
                                 string sCodEmpresaContinuidad, string sEmpresaContinuidad,
                                 string sNombramientoNumero, string sPosesionNumero, string sCodVinculacionEstado, string sRetiroNumeroActoAdministrativo,
                                 string sContinuidad, string sNoConfirmado, string sDesligar,
                                 string sCodVinculacionCategoria, string sCodMetodoVacaciones, string sCodCalendario, string FechaEjecutoria, string FechaPrescripcion,string MetodoIncremento)
        {

            // Validates one imported nomination row given as text; most messages start with the
            // employee code. Dates use ConvertirFecha or ConvertirFechaValidar (fixed dd/MM/yyyy
            // positions), except the nómina and liquidation dates. Those two arrive as short-date
            // text produced by ValidarFechasOcurrencia and are read with Fecha.ParseFecha.
            UtilHGBD odbUtil = new UtilHGBD(Motor);

            // Whether the nomination, posesion and retirement acts are required is read once,
            // before any row check.
            bool bEsObligatorioNombramiento = odbUtil.EsObligatorio(sCodObligatorioActoAdmNombramiento);
            bool bEsObligatorioPosesion = odbUtil.EsObligatorio(sCodObligatorioActoAdmPosesion);
            bool bEsObligatorioRetiro = odbUtil.EsObligatorio(sCodObligatorioActoAdmRetiro);

            using (ClasesGeneralesBD bdClasesGenerales = new ClasesGeneralesBD(Motor))
            {
                if (sCodEmpleado == "" || !EVROLIN.HG.Comun.Validar.EsNumero(sCodEmpleado))
                    throw new System.ApplicationException("El Código del Empleado no es válido");
                if (sFechaIngresoNomina == "" || EVROLIN.HG.Comun.Fecha.ParseFecha(sFechaIngresoNomina).ToString() == "")
                    throw new System.ApplicationException(sCodEmpleado + " - La Fecha Ingreso Nómina no es válida");
                if (sFechaIngresoEmpresa == "" || !ConvertirFechaValidar(sFechaIngresoEmpresa))
                    throw new System.ApplicationException(sCodEmpleado + " - La Fecha Ingreso Empresa no es válida");
                if (EVROLIN.HG.Comun.Fecha.ParseFecha(sFechaIngresoNomina) < ConvertirFecha(sFechaIngresoEmpresa))
                    throw new System.ApplicationException(sCodEmpleado + " - La Fecha Ingreso a Nomina no puede ser menor que la Fecha Ingreso a Empresa");

                // A blank nomination date is refused only when the act is required. A non-blank
                // one must parse as dd/MM/yyyy.
                if (sNombramientoFecha != "" || bEsObligatorioNombramiento)                                
                    if (!ConvertirFechaValidar(sNombramientoFecha))
                        throw new System.ApplicationException(sCodEmpleado + " - La Fecha de Nombramiento no es válida");
                if (sNombramientoCodActoAdmin == "" && bEsObligatorioNombramiento)
                    throw new System.ApplicationException(sCodEmpleado + " - El Acto Administrativo de Nombramiento no es válido");

                // The posesion date must parse when given, when the act is required, or when
                // configuration 6536 is "S".
                if (sPosesionFecha != "" || bEsObligatorioPosesion || Motor.LeerConfiguracion(6536, "N").Equals("S"))
                    
                    if (!ConvertirFechaValidar(sPosesionFecha))
                        throw new System.ApplicationException(sCodEmpleado + " - La Fecha de Posesion no es válida");
                if (sPosesionCodActoAdministrativo == "" && bEsObligatorioPosesion)
                    throw new System.ApplicationException(sCodEmpleado + " - El Acto Administrativo  de Posesion es invalido");

                if (sContinuidadFecha != "" && !ConvertirFechaValidar(sContinuidadFecha))
                    throw new System.ApplicationException(sCodEmpleado + " - La Fecha de Continuidad no es válida");


                if (sCodEmpleado != "" && bdClasesGenerales.ValidaEmpleado(decimal.Parse(sCodEmpleado)) == "")
                    throw new System.ApplicationException(sCodEmpleado + " - El Empleado no existe");

                //Datos adicionales
                if (sContinuidad == "")
                    sContinuidad = Constantes.C_NO;
                else
                {
                    // A blank continuity flag becomes C_NO and skips this whole block. The
                    // retirement-cause and desligar checks inside it therefore run only when the
                    // flag was supplied as C_SI or C_NO.
                    if (sContinuidad != Constantes.C_SI && sContinuidad != Constantes.C_NO)
                        throw new System.ApplicationException(sCodEmpleado + " - Opcion para Continuidad no valida");

                    if (sCodCausaRetiro != "")
                    {
                        using (VinculacionBD bdVinculacion = new VinculacionBD(Motor))
                        {

                            if (!bdVinculacion.ValidaCausaRetiro(sCodCausaRetiro))
                                throw new System.ApplicationException(sCodEmpleado + " - Opcion para Causa Retiro NO valida");

                            if (sNoConfirmado != "" && sNoConfirmado != Constantes.C_SI && sNoConfirmado != Constantes.C_NO)
                                throw new System.ApplicationException(sCodEmpleado + " - Opcion para Retiro confirmado NO valida");

                            if (sRetiroFecha == "" && !ConvertirFechaValidar(sRetiroFecha))
                                throw new System.ApplicationException(sCodEmpleado + " - Fecha Retiro Obligatoria porque tiene una Causa de Retiro");
                            if (sRetiroFechaLiq == "" && EVROLIN.HG.Comun.Fecha.ParseFecha(sRetiroFechaLiq).ToString() == "")
                                throw new System.ApplicationException(sCodEmpleado + " - Fecha Retiro Liquidacion Obligatoria porque tiene una Causa de Retiro");

                            // With the generic act key required, a retirement cause needs an act
                            // code that passes ValidaActoAministrativo and a non-blank act number.
                            // The act date must parse when given, or when the retirement act is
                            // required.
                            if (odbUtil.EsObligatorio(sCodObligatorioActoAdm))
                            {
                                if (sRetiroCodActoAdministrativo == "")
                                    throw new System.ApplicationException(sCodEmpleado + " - El Codigo de Acto Administrativo NO es valido");
                                if (!bdVinculacion.ValidaActoAministrativo(sRetiroCodActoAdministrativo))
                                    throw new System.ApplicationException(sCodEmpleado + " - Opcion para Acto Administrativo Retiro NO valida");
                                if (sRetiroFechaActoAdministrativo != ""|| (bEsObligatorioRetiro && sCodCausaRetiro != ""))                                    
                                    if (!ConvertirFechaValidar(sRetiroFechaActoAdministrativo))                                    
                                        throw new System.ApplicationException(sCodEmpleado + " - Fecha Retiro Acto Administrativo Obligatoria porque tiene una Causa de Retiro");
                                if (sRetiroNumeroActoAdministrativo == "")
                                    throw new System.ApplicationException(sCodEmpleado + " - Numero Acto Administrativo Retiro Obligatorio porque tiene una Causa de Retiro");

                            }


                        }
                    }
                    else
                    {
                        // Without a retirement cause, desligar must be C_SI or C_NO;
                        // InsertarNombramientoDesdeArchivo always passes C_NO.
                        if (sDesligar != Constantes.C_SI && sDesligar != Constantes.C_NO)
                            throw new System.ApplicationException(sCodEmpleado + " - Opcion para Desligar no existe");


                        if (sContinuidad == Constantes.C_SI)
                        {
                            using (VinculacionBD bdVinculacion = new VinculacionBD(Motor))
                            {
                                if (sContinuidadFecha == "")
                                    throw new System.ApplicationException("El campo Continuidad Fecha es obligatorio");
                                if (sCodContinuidadMotivo == "")
                                    throw new System.ApplicationException("El campos Continuidad Motivo es obligatorio");
                                if (!bdVinculacion.ValidaContinuidadMotivo(sCodContinuidadMotivo))
                                    throw new System.ApplicationException("Opcion NO valida para Continuidad Motivo");

                                int Opciones = bdClasesGenerales.ObtenerOpcionesContinuidadMotivo(decimal.Parse(sCodContinuidadMotivo));
                                if ((Opciones & T_REF_EMPRESACONTINUIDAD) == T_REF_EMPRESACONTINUIDAD)
                                {
                                    if (sCodEmpresaContinuidad == "")
                                        throw new System.ApplicationException("El campo CodEmpresa de continuidad es obligatorio");
                                    if (sEmpresaContinuidad == "")
                                        throw new System.ApplicationException("La Empresa Continuidad no existe");
                                }
                            }
                        }
                    }
                }
                // A C_NO continuity flag forbids any continuity data. A stray motive, company
                // code, company name or date is rejected rather than ignored.
                if (sContinuidad == Constantes.C_NO)
                {
                    if ((sCodContinuidadMotivo != "" || sCodEmpresaContinuidad != "" || sEmpresaContinuidad != "") || sContinuidadFecha != "")
                    {
                        throw new System.ApplicationException(sCodEmpleado + " - Campo continuidad no valido, debe ser S");
                    }
                }

                using(EvbeLio.GE.BD.UtilGEBD gebd = new UtilGEBD(Motor))
                {
                    // An ObtenerEstadoEmpleado result of 2 stops the import with the basic-data
                    // message.
                    if(gebd.ObtenerEstadoEmpleado(decimal.Parse(sCodEmpleado)) == 2)
                    {
                        throw new System.ApplicationException("No existen datos basicos activos para el empleado");
                    }
                }

                using (VinculacionBD bdVinculacion = new VinculacionBD(Motor))
                {
                    // Catalog codes are validated only when supplied; blank vacation method,
                    // category and act codes pass here.
                    if (sCodMetodoVacaciones != "" && !bdVinculacion.ValidaVacacionesMetodoVin(sCodMetodoVacaciones))
                        throw new System.ApplicationException(sCodEmpleado + " - Opcion para Metodo Vacaciones NO valida");
                    if (sCodVinculacionCategoria != "" && !bdVinculacion.ValidaCategoriaVinculacion(sCodVinculacionCategoria))
                        throw new System.ApplicationException(sCodEmpleado + " - Opcion para Categoria Vinculacion NO valida");
                    if (sPosesionCodActoAdministrativo != "" && !bdVinculacion.ValidaActoAministrativo(sPosesionCodActoAdministrativo))
                        throw new System.ApplicationException(sCodEmpleado + " - Opcion para Posesion Acto Administrativo NO valida");
                    if (sNombramientoCodActoAdmin != "" && !bdVinculacion.ValidaActoAministrativo(sNombramientoCodActoAdmin))
                        throw new System.ApplicationException(sCodEmpleado + " - Opcion para Nombramiento Acto Administrativo NO valida");
                }

                if (sFechaIngresoEmpresa != "" && sRetiroFecha != "")
                {
                    // Compared as parsed dates. Example: entry on day 15 and retirement on day 10
                    // of the same month is rejected.
                    if (ConvertirFecha(sRetiroFecha) < ConvertirFecha(sFechaIngresoEmpresa))
                        throw new System.ApplicationException(sCodEmpleado + " - La Fecha de Retiro no puede ser menor a la Fecha de Ingreso a Empresa");
                }

                // Reads the pensioner-schema flag only on first use and keeps it in the field for
                // later rows.
                if (!_esEsquemaPensionados.HasValue)
                    _esEsquemaPensionados = PensionadoPrc.EsEsquemaPensionado(Motor);

                // The crossed-dates check applies only outside the pensioner schema and when
                // configuration 133 is C_NO, compared ignoring case. A retirement date that does
                // not parse is passed as null.
                if (!_esEsquemaPensionados.Value && string.Compare(Motor.LeerConfiguracion(133, "N"), Constantes.C_NO, true) == 0 &&
                    bdClasesGenerales.ExisteVinculacionFechasCruzadas(System.Convert.ToDecimal(sCodEmpleado), ConvertirFecha(sFechaIngresoEmpresa), ConvertirFechaValidar(sRetiroFecha) == false ? (DateTime?)null : ConvertirFecha(sRetiroFecha), "I", ""))
                        throw new System.ApplicationException("Las fechas se cruzan con vinculación anterior.");

                //Numero nombramiento 
                if (((sNombramientoNumero == "_" || sNombramientoNumero == "-") || sNombramientoNumero == "") && bEsObligatorioNombramiento && sCodVinculacionEstado != "4")
                    throw new System.ApplicationException(sCodEmpleado + " - Numero de Nombramiento NO valido");


                // With entry, retirement and liquidation dates all present, the liquidation date
                // must not precede either of the other two. Otherwise a non-blank nomination
                // number is matched against the PP/VIN/NUMACTOADMVO pattern. Any pattern failure
                // is replaced by one message listing the allowed characters.
                if (sFechaIngresoEmpresa != "" && sRetiroFecha != "" && sRetiroFechaLiq != "")
                {
                    if (EVROLIN.HG.Comun.Fecha.ParseFecha(sRetiroFechaLiq) < ConvertirFecha(sFechaIngresoEmpresa))
                        throw new System.ApplicationException(sCodEmpleado + " - La Fecha Retiro Liquidacion no puede ser menor a la Fecha de Ingreso a Empresa");

                    if (EVROLIN.HG.Comun.Fecha.ParseFecha(sRetiroFechaLiq) < ConvertirFecha(sRetiroFecha))
                        throw new System.ApplicationException(sCodEmpleado + " - La Fecha Retiro Liquidacion no puede ser menor a la Fecha de Retiro");
                }
                else
                {
                    if (sNombramientoNumero != "")
                    {
                        using (UtilHGPrc utilHGPrc = new UtilHGPrc(Motor))
                        {
                            try { utilHGPrc.PatronValidar(UtilHGPrc.CrearCodClavePatron("PP", "VIN", "NUMACTOADMVO", ""), sNombramientoNumero); }
                            catch { throw new System.ApplicationException(sCodEmpleado + " - Numero de Nombramiento NO valido, caracteres permitidos alfanumericos y los siguientes simbolos( - _ )"); }
                        }
                    }
                }

                //Numero de Posesion
                if (((sPosesionNumero == "_" || sPosesionNumero == "-") || sPosesionNumero == "") && bEsObligatorioPosesion && sCodVinculacionEstado != "4")
                    throw new System.ApplicationException(sCodEmpleado + " - Numero de Posesion NO valido");

                // Posesion numbers use the same pattern key as the other act numbers, and the
                // catch replaces whatever the pattern check threw.
                if (sPosesionNumero != "")
                {
                    using (UtilHGPrc utilHGPrc = new UtilHGPrc(Motor))
                    {
                        try { utilHGPrc.PatronValidar(UtilHGPrc.CrearCodClavePatron("PP", "VIN", "NUMACTOADMVO", ""), sPosesionNumero); }
                        catch { throw new System.ApplicationException(sCodEmpleado + " - Numero de Posesion NO valido, caracteres permitidos alfanumericos y los siguientes simbolos(- _ )"); }
                    }
                }

                // Nomination and posesion number rules exempt state "4", and
                // InsertarNombramientoDesdeArchivo always passes "4". This retirement rule has no
                // such exemption: a blank, "_" or "-" number fails whenever the retirement act is
                // required and a cause is given.
                if (((sRetiroNumeroActoAdministrativo == "_" || sRetiroNumeroActoAdministrativo == "-") || sRetiroNumeroActoAdministrativo == "") && bEsObligatorioRetiro && sCodCausaRetiro != "")
                    throw new System.ApplicationException(sCodEmpleado + " - Numero de Acto Administrativo NO valido");

                if (sRetiroNumeroActoAdministrativo != "")
                {
                    using (UtilHGPrc utilHGPrc = new UtilHGPrc(Motor))
                    {
                        try { utilHGPrc.PatronValidar(UtilHGPrc.CrearCodClavePatron("PP", "VIN", "NUMACTOADMVO", ""), sRetiroNumeroActoAdministrativo); }
                        catch { throw new System.ApplicationException(sCodEmpleado + " - Numero de Acto Administrativo NO valido, caracteres permitidos alfanumericos y los siguientes simbolos( -  _ )"); }
                    }
                }
            }

            // FechaIngresoEmpresa must not already belong to an earlier engagement of the
            // employee. It is checked in C_INSERT mode and sent as short-date text.
            using (VinculacionBD bdVinculacion = new VinculacionBD(Motor))
            {
                bool existeVinculacionFechaIngresoEmpresaAnterior = bdVinculacion.ValidarFechaIngresoEmpresa(decimal.Parse(sCodEmpleado), ConvertirFecha(sFechaIngresoEmpresa).ToShortDateString(), Constantes.C_INSERT);

                if (existeVinculacionFechaIngresoEmpresaAnterior)
                    throw new System.ApplicationException(sCodEmpleado + " - Fecha ingreso empresa ya existe en una vinculacion anterior para este empleado");
            }

            // The duplicate nómina-date rule runs unless configuration 6182 holds something other
            // than C_SI, compared ignoring case; C_SI is also the value passed with the key.
            if (string.Compare(Motor.LeerConfiguracion(6182, Constantes.C_SI), Constantes.C_SI, true) == 0)
            {
                using (VinculacionBD bdVinculacion = new VinculacionBD(Motor))
                {
                    bool existeVinculacionFechaIngresoNominaAnterior = bdVinculacion.ValidarFechaIngresoNomina(decimal.Parse(sCodEmpleado), EVROLIN.HG.Comun.Fecha.ParseFecha(sFechaIngresoNomina).ToShortDateString(), Constantes.C_INSERT);

                    if (existeVinculacionFechaIngresoNominaAnterior)
                        throw new System.ApplicationException(sCodEmpleado + " - Fecha ingreso nomina ya existe en una vinculacion anterior para este empleado");
                }
            }

            // The calendar code is mandatory and numeric, and ObtenerCodCalendario on the
            // long-lived field must confirm that it exists.
            if (sCodCalendario == "")
                    throw new System.ApplicationException("El Código del calendario es obligatorio");
                if (!EVROLIN.HG.Comun.Validar.EsNumero(sCodCalendario))
                    throw new System.ApplicationException("El Código del calendario debe ser numerico");
                if (!bdVinculacion.ObtenerCodCalendario(Convert.ToDecimal( sCodCalendario)))
                    throw new System.ApplicationException("El Código del calendario no existe");

            if (Motor.LeerConfiguracion(6537, "N").Equals("S"))
            {
                if (FechaPrescripcion != "")
                {
                    if (!EVROLIN.HG.Comun.Validar.EsFecha(FechaPrescripcion))
                        throw new System.ApplicationException("La Fecha Prescripcion no es válida");
                }
                if (FechaEjecutoria != "")
                {
                    if (!EVROLIN.HG.Comun.Validar.EsFecha(FechaEjecutoria))
                        throw new System.ApplicationException("La Fecha Ejecutoria no es válida");
                }
                if (MetodoIncremento != "")
                {
                    if (MetodoIncremento != "M" && MetodoIncremento != "E" && MetodoIncremento != "I")
                        throw new System.ApplicationException("El Metodo de incremento no es válido");
                }
            }
        }

        /// <summary>
        /// Valida la fecha entrada con la fecha de inicio de frecuencia
        /// </summary>
        /// <param name="OrigenDatos">Origen de la ocurrencia '1 modal,2 archivo,0 web</param>
        /// <param name="CodEmpleado">Código del Empleado</param>
        /// <param name="codMetodoVacaciones">Código del método de vacaciones</param>
        /// <param name="FechaEntrada">Fecha de Ingreso a Nómina de Planta</param>
        /// <param name="Modo">Modo de transacción</param>
        /// <param name="Origen">Origen de Vinculación</param>
        /// <param name="Confirmado">Confirmación</param>
        /// <param name="RetiroFecha">Fecha de Retiro</param>
        /// <param name="CodEstado">Código Estado</param>
        /// <param name="FechaSalida">Fecha de Salida</param>
        /// <param name="NumVinculacion">Número de vinculación</param>
        public void ValidarFechasOcurrencia(decimal OrigenDatos, decimal CodEmpleado, decimal codMetodoVacaciones, string FechaEntrada, string Modo, decimal Origen, object Confirmado, object RetiroFecha, decimal CodEstado, ref string FechaSalida, decimal NumVinculacion = 0)
        {
            // Returns through FechaSalida the earliest acceptable date: FechaEntrada raised to the
            // frequency start, then replaced by ValidarCronograma's date when the schedule rejects
            // it. Example: frequency from the 1st to the 30th of a month. An entry on the 20th of
            // the previous month is raised to the 1st; if the schedule is closed, the day after
            // the 30th becomes the result.
            DateTime dtFecha = bdVinculacion.FechaIniFrecuencia(codMetodoVacaciones);
            DateTime FechaLiq = dtFecha;
            // OrigenDatos 1 parses the text with Fecha.ParseFecha. Any other value uses the
            // fixed-position ConvertirFecha, so those callers must send dd/MM/yyyy.
            if (OrigenDatos == 1)
            {
                if (EVROLIN.HG.Comun.Fecha.ParseFecha(FechaEntrada) < dtFecha)
                    FechaLiq = dtFecha;
                else
                    FechaLiq = EVROLIN.HG.Comun.Fecha.ParseFecha(FechaEntrada);
            }
            else
            {
                if (ConvertirFecha(FechaEntrada) < dtFecha)
                    FechaLiq = dtFecha;
                else
                    FechaLiq = ConvertirFecha(FechaEntrada);
            }

            
                using (VinculacionBD bdVinculacion = new VinculacionBD(Motor))
                {

                    using (VinculacionPrc prcVinculacion = new VinculacionPrc(Motor))
                    {
                        DateTime fLiquidacion; bool bValidaCronograma;
                        // The schedule check goes through a second VinculacionPrc on the same
                        // Motor, with the raised date as the entry date.
                        prcVinculacion.ValidarCronograma(Origen, RetiroFecha, Confirmado, CodEstado, FechaLiq, Modo, codMetodoVacaciones,
                            out fLiquidacion, out bValidaCronograma);

                        if (!bValidaCronograma)
                            FechaLiq = fLiquidacion;

                    }

                }
            
            FechaSalida = FechaLiq.ToShortDateString();
            if (FechaSalida == "")
                throw new System.ApplicationException("Error al calcular la fecha necesaria.");
        }

        /// <summary>
        /// Valida la fecha entrada con la fecha de inicio de frecuencia
        /// </summary>
        /// <param name="CodEmpleado">Código del Empleado</param>
        /// <param name="NumVinculacion">Número de Vinculación</param>
        /// <param name="CodMetodoVacaciones">Código Método Vacaciones</param>
        /// <param name="CodEstado">Código Estado</param>
        /// <param name="Origen">Origen</param>
        /// <param name="Modo">Modo de Operación</param>
        /// <param name="FechaEntrada">Fecha de Ingreso a Nómina de Planta</param>
        /// <param name="FechaSalida">Fecha de Salida</param>
        public void ValidarFechasOcurrenciaConfirmar(decimal CodEmpleado, decimal NumVinculacion, decimal CodMetodoVacaciones, decimal CodEstado, decimal Origen, string Modo, DateTime FechaEntrada, ref string FechaSalida)
        {
            bool bValida = false;
            DateTime dtFLiquidacion = DateTime.MinValue;
            // Same raise-to-frequency-start rule as ValidarFechasOcurrencia, but on a DateTime and
            // with DBNull for both retirement arguments. In update mode the no-retirement branch
            // of ValidarCronograma therefore sets the cutoff.
            DateTime dtFecha = bdVinculacion.FechaIniFrecuencia(CodMetodoVacaciones);
            DateTime dtFechaFin = bdVinculacion.FechaFinFrecuencia(CodMetodoVacaciones);

            if (FechaEntrada < dtFecha)
                dtFLiquidacion = dtFecha;
            else
                dtFLiquidacion = FechaEntrada;


            using (VinculacionBD bdVinculacion = new VinculacionBD(Motor))
            {

                using (VinculacionPrc prcVinculacion = new VinculacionPrc(Motor))
                {
                    DateTime fLiquidacion; bool bValidaCronograma;
                    prcVinculacion.ValidarCronograma(Origen, DBNull.Value, DBNull.Value, CodEstado, dtFLiquidacion, Modo, CodMetodoVacaciones,
                        out fLiquidacion, out bValidaCronograma);

                    if (!bValidaCronograma)
                        dtFLiquidacion = fLiquidacion;

                }

            }
            FechaSalida = dtFLiquidacion.ToShortDateString(); 
            if (FechaSalida == "")
                throw new System.ApplicationException("Error al calcular la fecha necesaria.");
        }

        /// <summary>
        /// Inserta Nombramiento desde archivo
        /// </summary>
        /// <param name="sCodEmpleado">Código del Empleado</param>
        /// <param name="sFechaIngresoEmpresa">Fecha de Ingreso a Empresa</param>
        /// <param name="sNombramientoFecha">Fecha de Nombramiento</param>
        /// <param name="sNombramientoCodActoAdmin">Cód. Acto Administrativo Nombramiento</param>
        /// <param name="sPosesionFecha">Fecha de Posesión</param>
        /// <param name="sPosesionCodActoAdministrativo">Cód. Acto Administrativo Posesión</param>
        /// <param name="sContinuidadFecha">Fecha de Continuidad</param>
        /// <param name="sRetiroFecha">Fecha de Retiro</param>
        /// <param name="sRetiroCodActoAdministrativo">Cód.Acto Administrativo Retiro</param>
        /// <param name="sCodCausaRetiro">Cód. Causa Retiro</param>
        /// <param name="sRetiroFechaActoAdministrativo">Fecha Acto Administrativo Retiro</param>
        /// <param name="sCodContinuidadMotivo">Cód. Motivo Continuidad</param>
        /// <param name="sCodEmpresaContinuidad">Cód. Empresa Continuidad</param>
        /// <param name="sEmpresaContinuidad">Empresa Continuidad</param>
        /// <param name="sNombramientoNumero">Número Nombramiento</param>
        /// <param name="sPosesionNumero">Número Posesión</param>
        /// <param name="sRetiroNumeroActoAdministrativo">Número Acto Administrativo Retiro</param>
        /// <param name="sContinuidad">Continuidad</param>
        /// <param name="sNoConfirmado">No Confirmado</param>
        /// <param name="sCodVinculacionCategoria">Cód. Vinculación Categoría</param>
        /// <param name="sCodMetodoVacaciones">Cód. Metodo Vacaciones</param>
        /// <param name="sCodCalendario">Cód. Calendario</param>
        public void InsertarNombramientoDesdeArchivo(string sCodEmpleado, string sFechaIngresoEmpresa, string sNombramientoFecha,
                                 string sNombramientoCodActoAdmin, string sPosesionFecha, string sPosesionCodActoAdministrativo,
                                 string sContinuidadFecha, string sRetiroFecha, string sRetiroCodActoAdministrativo, string sCodCausaRetiro,
                                 string sRetiroFechaActoAdministrativo, string sCodContinuidadMotivo,
                                 string sCodEmpresaContinuidad, string sEmpresaContinuidad,
                                 string sNombramientoNumero, string sPosesionNumero, string sRetiroNumeroActoAdministrativo,
                                 string sContinuidad, string sNoConfirmado,
                                 string sCodVinculacionCategoria, string sCodMetodoVacaciones, string sCodCalendario, object sFechaPreeinscripcion, object FechaEjecutoria, object ProcesoIncremento,
                                 object CodActoAdminRevoc, object FechaActoAdminRevoc, object ActoAdminNumeroRevoc)
        {
            decimal dNumVinculacion;

            string sFechaIni = "";
            string sFechaLiqRetiro = "";

            object oNombramientoFecha, oNombramientoCodActoAdmin, oPosesionCodActoAdmin, oPosesionFecha, oContinuidadFecha,
                    oContinuidadEmpresa, oContinuidadMotivo, oRetiroFecha, oRetiroFechaLiq, oRetiroCodActoAdmin,
                    oRetiroFechaActoAdmin, oCodCausaRetiro, oNombramientoNumero,
                    oPosesionNumero, oRetiroNumActoAdmin, oCodEmpresaContinuidad, oFechaActoAdminRevoc, oCodActoAdminRevoc,oActoAdminNumeroRevoc;
            object oRetiroConfirmado;

            // With configuration 6424 set, an active entity found by ContinuidadConCesantiasApi
            // that carries a retirement date stops the import. The message asks for the continuity
            // data to be entered in the form instead.
            if (Motor.LeerConfiguracion(6424, "N") == "S" && !string.IsNullOrWhiteSpace(sCodEmpleado) && !string.IsNullOrWhiteSpace(sFechaIngresoEmpresa))
            {
                using (ValidarContinuidadPrc prcContinuidad = new ValidarContinuidadPrc(Motor))
                {
                    EmpleadoEntidadActiva entidadActiva = prcContinuidad.ContinuidadConCesantiasApi(Convert.ToDecimal(sCodEmpleado), EVROLIN.HG.Comun.Fecha.ParseFecha(sFechaIngresoEmpresa), false);
                    if (entidadActiva != null && entidadActiva.RETIROFECHA.HasValue)
                        throw new System.ApplicationException("El empleado presenta sin solución de continuidad en la entidad " + entidadActiva.ENTIDAD + ", debe ingresar la información de continuidad en el formulario");
                }
            }

            if (!_esEsquemaPensionados.HasValue)
                _esEsquemaPensionados = PensionadoPrc.EsEsquemaPensionado(Motor);

            using (VinculacionPrc prcVinculacion = new VinculacionPrc(Motor))
            {

                // First pass: the header is validated, a provisional engagement number is built
                // and the nómina date is computed and checked against the schedule, all before any
                // field is converted.
                ValidarDatosEncabezado(sCodEmpleado);
                // New engagement number: the employee code alone when CalculaNumVinculacion
                // returns 0, otherwise the code with that value appended as text. Example:
                // employee 4521 with result 2 gives 45212; with result 0 it stays 4521.
                if (bdVinculacion.CalculaNumVinculacion(decimal.Parse(sCodEmpleado)) == 0)
                    dNumVinculacion = decimal.Parse(sCodEmpleado);
                else
                    dNumVinculacion = decimal.Parse(sCodEmpleado + bdVinculacion.CalculaNumVinculacion(decimal.Parse(sCodEmpleado)).ToString());

                object oRetiroFecha2;



                // A given retirement date must parse as dd/MM/yyyy. oRetiroFecha2 feeds both
                // ValidarFechasOcurrencia calls, and a blank date becomes DBNull.
                if (sRetiroFecha != "")
                {

                    if (ConvertirFechaValidar(sRetiroFecha))
                        oRetiroFecha2 = ConvertirFecha(sRetiroFecha);
                    else
                        throw new System.ApplicationException(sCodEmpleado + " - La Fecha Retiro NO es valida");
                }
                else
                    oRetiroFecha2 = DBNull.Value;


                // The nómina date is derived, not taken from the imported row.
                // ValidarFechasOcurrencia starts from FechaIngresoEmpresa and returns the adjusted
                // date in sFechaIni.
                ValidarFechasOcurrencia((decimal)OpcionesOrigenDatos.Archivo, decimal.Parse(sCodEmpleado), decimal.Parse(sCodMetodoVacaciones), sFechaIngresoEmpresa, Constantes.C_INSERT,
                                        (decimal)OpcionesOrigen.OLimpieza, sNoConfirmado == "S" ? true : false, oRetiroFecha2, dNumVinculacion, ref sFechaIni);

                // The duplicate nómina-date rule is checked against the computed sFechaIni, not
                // against company entry.
                if (string.Compare(Motor.LeerConfiguracion(6182, Constantes.C_SI), Constantes.C_SI, true) == 0)
                {
                    bool bExisteVin = bdVinculacion.ValidarFechaIngresoNomina(decimal.Parse(sCodEmpleado), sFechaIni, Constantes.C_INSERT);

                    if (bExisteVin)
                        throw new System.ApplicationException("Fecha ingreso nomina ya existe en una vinculacion anterior para este empleado");
                }

                DateTime dtFLiquidacion;
                bool bValidaCronograma;

                // A closed schedule for the computed nómina date aborts the import with the
                // earliest acceptable date in the message. A null Modo sends ValidarCronograma
                // down its non-update branch.
                prcVinculacion.ValidarCronograma((decimal)OpcionesOrigen.OLimpieza, sRetiroFecha, sNoConfirmado,
                                                    dNumVinculacion, EVROLIN.HG.Comun.Fecha.ParseFecha(sFechaIni), null/*Modo*/,
                                                    decimal.Parse(sCodMetodoVacaciones), out dtFLiquidacion, out bValidaCronograma);

                if (!bValidaCronograma)
                {
                    throw new System.ApplicationException("No hay un cronograma vigente para este tipo de novedad. Fecha ingreso nomina invalida. Debe ingresar una fecha igual o mayor a " + dtFLiquidacion.ToShortDateString());
                }

                // With a retirement date, its liquidation date is computed the same way into
                // sFechaLiqRetiro, which later becomes oRetiroFechaLiq.
                if (sRetiroFecha != "")
                    ValidarFechasOcurrencia((decimal)OpcionesOrigenDatos.Archivo, decimal.Parse(sCodEmpleado), decimal.Parse(sCodMetodoVacaciones), sRetiroFecha, Constantes.C_INSERT,
                                        (decimal)OpcionesOrigen.OLimpieza, sNoConfirmado == Constantes.C_SI ? true : false, oRetiroFecha2, dNumVinculacion, ref sFechaLiqRetiro);

            }

            String sDesligar;
            sDesligar = Constantes.C_NO;

            // Validation receives the computed nómina and liquidation dates, state "4" and C_NO
            // for desligar. FechaEjecutoria and sFechaPreeinscripcion fill the ejecutoria and
            // prescripción positions in that order.
            ValidacionesDesdeArchivo(sCodEmpleado, sFechaIni, sFechaIngresoEmpresa,
                                     sNombramientoFecha, sNombramientoCodActoAdmin, sPosesionFecha, sPosesionCodActoAdministrativo,
                                     sContinuidadFecha, sRetiroFecha, sRetiroCodActoAdministrativo, sCodCausaRetiro,
                                     sFechaLiqRetiro, sRetiroFechaActoAdministrativo, sCodContinuidadMotivo,
                                     sCodEmpresaContinuidad, sEmpresaContinuidad,
                                     sNombramientoNumero, sPosesionNumero, "4", sRetiroNumeroActoAdministrativo,
                                     sContinuidad, sNoConfirmado, sDesligar,
                                     sCodVinculacionCategoria, sCodMetodoVacaciones, sCodCalendario, FechaEjecutoria.ToString(), sFechaPreeinscripcion.ToString(), ProcesoIncremento.ToString());

            // Each blank text field becomes DBNull. Codes are parsed with decimal.Parse and dates
            // with ConvertirFecha, while numbers and continuity company fields stay as text.
            if (sNombramientoCodActoAdmin != "")
                oNombramientoCodActoAdmin = decimal.Parse(sNombramientoCodActoAdmin);
            else
                oNombramientoCodActoAdmin = DBNull.Value;

            if (sNombramientoFecha != "")
                oNombramientoFecha = ConvertirFecha(sNombramientoFecha);
            else
                oNombramientoFecha = DBNull.Value;

            if (sPosesionCodActoAdministrativo != "")
                oPosesionCodActoAdmin = decimal.Parse(sPosesionCodActoAdministrativo);
            else
                oPosesionCodActoAdmin = DBNull.Value;

            if (sPosesionFecha != "")
                oPosesionFecha = ConvertirFecha(sPosesionFecha);
            else
                oPosesionFecha = DBNull.Value;

            if (sContinuidadFecha != "")
                oContinuidadFecha = ConvertirFecha(sContinuidadFecha);
            else
                oContinuidadFecha = DBNull.Value;

            if (sEmpresaContinuidad != "")
                oContinuidadEmpresa = sEmpresaContinuidad;
            else
                oContinuidadEmpresa = DBNull.Value;

            if (sCodContinuidadMotivo != "")
                oContinuidadMotivo = decimal.Parse(sCodContinuidadMotivo);
            else
                oContinuidadMotivo = DBNull.Value;

            if (sCodEmpresaContinuidad != "")
                oCodEmpresaContinuidad = sCodEmpresaContinuidad;
            else
                oCodEmpresaContinuidad = DBNull.Value;

            object oCodEmpresaTraslado = DBNull.Value;

            if (sRetiroFecha != "")
                oRetiroFecha = ConvertirFecha(sRetiroFecha);
            else
                oRetiroFecha = DBNull.Value;

            // The liquidation date is the computed short-date text, so it is read with
            // Fecha.ParseFecha rather than the fixed-position parser.
            if (sFechaLiqRetiro != "")
                oRetiroFechaLiq = EVROLIN.HG.Comun.Fecha.ParseFecha(sFechaLiqRetiro);
            else
                oRetiroFechaLiq = DBNull.Value;

            if (sRetiroCodActoAdministrativo != "")
                oRetiroCodActoAdmin = decimal.Parse(sRetiroCodActoAdministrativo);
            else
                oRetiroCodActoAdmin = DBNull.Value;

            if (sRetiroFechaActoAdministrativo != "")
                oRetiroFechaActoAdmin = ConvertirFecha(sRetiroFechaActoAdministrativo);
            else
                oRetiroFechaActoAdmin = DBNull.Value;

            if (sCodCausaRetiro != "")
                oCodCausaRetiro = decimal.Parse(sCodCausaRetiro);
            else
                oCodCausaRetiro = DBNull.Value;

            if (sNombramientoNumero != "")
                oNombramientoNumero = sNombramientoNumero;
            else
                oNombramientoNumero = DBNull.Value;

            if (sPosesionNumero != "")
                oPosesionNumero = sPosesionNumero;
            else
                oPosesionNumero = DBNull.Value;

            if (sRetiroNumeroActoAdministrativo != "")
                oRetiroNumActoAdmin = sRetiroNumeroActoAdministrativo;
            else
                oRetiroNumActoAdmin = DBNull.Value;

            // The confirmation flag is kept only when there is a retirement cause; without one it
            // is forced to DBNull.
            oRetiroConfirmado = sNoConfirmado;
            if (oCodCausaRetiro == DBNull.Value)
                oRetiroConfirmado = DBNull.Value;

            // Revocation fields count as blank by their ToString text. A blank field becomes
            // DBNull; the date is parsed with Fecha.ParseFecha and the others are passed as
            // received.
            if (!string.IsNullOrWhiteSpace(FechaActoAdminRevoc.ToString()))
                oFechaActoAdminRevoc = EVROLIN.HG.Comun.Fecha.ParseFecha(FechaActoAdminRevoc.ToString());
            else
                oFechaActoAdminRevoc = DBNull.Value;

            if (!string.IsNullOrWhiteSpace(CodActoAdminRevoc.ToString()))
                oCodActoAdminRevoc = CodActoAdminRevoc;
            else
                oCodActoAdminRevoc = DBNull.Value;

            if (!string.IsNullOrWhiteSpace(ActoAdminNumeroRevoc.ToString()))
                oActoAdminNumeroRevoc = ActoAdminNumeroRevoc;
            else
                oActoAdminNumeroRevoc = DBNull.Value;

            // The category must be numeric before it is parsed for the insert.
            if (!EVROLIN.HG.Comun.Validar.EsNumero(sCodVinculacionCategoria))
                throw new System.ApplicationException("CodVinculacionCategoria no valida.");
            
            // Called for the employee before anything is written.
            Motor.Seguridad.PermisoEmpleado(decimal.Parse(sCodEmpleado));

            using (VinculacionPrc prcVinculacion = new VinculacionPrc(Motor))
            using (VinculacionBD bdVinculacion = new VinculacionBD(Motor))
            {
                // The engagement number is computed again here. For the pensioner schema it comes
                // from PensionadoPrc.ObtenerNumVinculacionNueva instead. This value, not the
                // first-pass one, is stored.
                if (!_esEsquemaPensionados.Value)
                {
                    if (bdVinculacion.CalculaNumVinculacion(decimal.Parse(sCodEmpleado)) == 0)
                        dNumVinculacion = decimal.Parse(sCodEmpleado);
                    else
                        dNumVinculacion = decimal.Parse(sCodEmpleado + bdVinculacion.CalculaNumVinculacion(decimal.Parse(sCodEmpleado)).ToString());
                }else
                {
                    dNumVinculacion = PensionadoPrc.ObtenerNumVinculacionNueva(Motor, Convert.ToDecimal(sCodEmpleado));
                }

                // Imported nominations are stored with origin 13 and, below, state 4.
                decimal CodOrigen = decimal.Parse("13");
                if (sContinuidad == "") sContinuidad = Constantes.C_NO;

                // The increment value is stored only when configuration 6537 is "S"; otherwise
                // DBNull is sent.
                var octVincIncremento = Motor.LeerConfiguracion(6537, "N").Equals("S")?
                    ((ProcesoIncremento.Equals(DBNull.Value)) ? DBNull.Value : ProcesoIncremento) : DBNull.Value;

                // The row goes through the full Insertar rule chain, with DateTime.Now as creation
                // time and the certificate's user. A rule failure there stops the import before
                // the LDAP step.
                prcVinculacion.Insertar(decimal.Parse(sCodEmpleado), dNumVinculacion, EVROLIN.HG.Comun.Fecha.ParseFecha(sFechaIni), ConvertirFecha(sFechaIngresoEmpresa),
                                decimal.Parse(sCodVinculacionCategoria), decimal.Parse("4"), decimal.Parse(sCodMetodoVacaciones),
                                decimal.Parse(sCodCalendario),
                                oNombramientoCodActoAdmin, oNombramientoFecha, oNombramientoNumero, oPosesionCodActoAdmin, oPosesionFecha, oPosesionNumero,
                                sContinuidad, oContinuidadEmpresa, oContinuidadFecha, oRetiroFecha, oRetiroFechaLiq, oRetiroCodActoAdmin, oRetiroFechaActoAdmin, oRetiroNumActoAdmin,
                                oCodCausaRetiro, DateTime.Now, Motor.Certificado.Usuario, CodOrigen, DBNull.Value,
                                DBNull.Value, oRetiroConfirmado,
                                oContinuidadMotivo, oCodEmpresaContinuidad, oCodEmpresaTraslado,
                                sDesligar, sFechaPreeinscripcion, FechaEjecutoria, octVincIncremento,
                                DBNull.Value, oCodActoAdminRevoc, oFechaActoAdminRevoc, oActoAdminNumeroRevoc);

                if (sCodCausaRetiro != "")
                {
                    oSeguridad = new SeguridadBD(Motor);
                    // The employee's directory user is set to inactive whenever the imported row
                    // carries a retirement cause and security setting C_ACTIVACION_LDAP is yes.
                    // This happens only after prcVinculacion.Insertar has stored the row.
                    if (oSeguridad.LeerConfiguracionSeguridad(C_ACTIVACION_LDAP, Constantes.C_NO).Equals("S"))
                    {
                        string userName = "";
                        string IdUserLDAP = "";
                        string sTipoID = "";
                        using (EmpleadoBD bdEmpleado = new EmpleadoBD(Motor))
                        {
                            // The LDAP user id and document type come from EmpleadoBD.
                            // ActualizaUsuarioLDAP receives DBNull for the three middle arguments
                            // and the Inactivo option.
                            IdUserLDAP = bdEmpleado.IdUsuarioLDAP(Convert.ToDecimal(sCodEmpleado));
                            sTipoID = bdEmpleado.TipoDocEmpleado(Convert.ToDecimal(sCodEmpleado));
                        }

                        using (CargarUsuarioLdapPrc prcCargaLdap = new CargarUsuarioLdapPrc(Motor))
                        {
                            userName = prcCargaLdap.ActualizaUsuarioLDAP(
                                IdUserLDAP,
                                DBNull.Value,
                                DBNull.Value,
                                DBNull.Value,
                                sTipoID,
                                (decimal)OpcionesUSRLDAP.Inactivo);
                        }
                    }

                }


                if (sCodCausaRetiro == "Traslado a Secretaria" && sRetiroFecha != "" && sNoConfirmado != Constantes.C_NO)
                {
                    decimal dCodEmpleado = Convert.ToDecimal(sCodEmpleado);
                    using (VinculacionDetBD bdVinculacionDet = new VinculacionDetBD(Motor))
                    {
                        var fecha = sRetiroFecha;
                        bdVinculacionDet.ActualizarFecha(dCodEmpleado, fecha);
                    }

                }

            }

        }

        /// <summary>
        /// Inserta Retiro desde archivo
        /// </summary>
        /// <param name="oCodEmpleado"></param>
        /// <param name="oCodCausaRetiro"></param>
        /// <param name="oRetiroFecha"></param>
        /// <param name="oRetiroFechaLiq"></param>
        /// <param name="oRetiroCodActoAdmin"></param>
        /// <param name="oRetiroFechaActoAdmin"></param>
        /// <param name="oRetiroNumActoAdmin"></param>
        /// <param name="oRetiroConfirmado"></param>
        /// <param name="oRetiroDesligar"></param>
        /// <param name="oFechaPreescripcion"></param>
        /// <param name="oProcesoIncremento"></param>
        /// <param name="oFechaEjecutoria"></param>
        public void InsertarRetiroDesdeArchivo(object oCodEmpleado, object oCodCausaRetiro, object oRetiroFecha, object oRetiroFechaLiq,
                                 object oRetiroCodActoAdmin, object oRetiroFechaActoAdmin, object oRetiroNumActoAdmin,
                                 object oRetiroConfirmado, object oRetiroDesligar, object oFechaPreescripcion, object oProcesoIncremento, object oFechaEjecutoria)
        {

            // Validar runs with EsRetiro true, so a missing or non-numeric cause is rejected
            // before any engagement lookup.
            Validar(oCodEmpleado, oCodCausaRetiro, oRetiroFecha, oRetiroFechaLiq, oRetiroCodActoAdmin, oRetiroNumActoAdmin,
                oRetiroFechaActoAdmin, oRetiroConfirmado, oRetiroDesligar, true);

            decimal? dCodEmpleado;
            dCodEmpleado = null;
            decimal dNumVinculacion;
            dNumVinculacion = 0;
            DateTime? dtRetiroFechaLiq;
            dtRetiroFechaLiq = null;
            DateTime? dtRetiroFecha;
            dtRetiroFecha = null;

            // Values have already passed Validar, so these conversions only extract the typed
            // employee code and dates.
            EVROLIN.HG.Comun.Validar.Numero(oCodEmpleado, out dCodEmpleado);
            EVROLIN.HG.Comun.Validar.Fecha(oRetiroFecha, out dtRetiroFecha);
            EVROLIN.HG.Comun.Validar.Fecha(oRetiroFechaLiq, out dtRetiroFechaLiq);
            using (VinculacionBD bdVinculacion = new VinculacionBD(Motor))
            {

                // Finds the single engagement to retire. With one active engagement it is taken
                // directly. With several, configuration 6009 narrows the count, and any result
                // other than one throws with the employee code. Example: two active, narrowed to
                // one, retires that one. With none active, the final error is raised.
                decimal iCont = bdVinculacion.VinculacionesActivas(dCodEmpleado.Value);

                if (iCont == 1)
                    dNumVinculacion = bdVinculacion.ObtieneVinculacionActual(dCodEmpleado.Value);
                else
                    if (iCont > 1)
                    {
                        string sSoloEjecutivo = Motor.LeerConfiguracion(6009, "1");
                        iCont = bdVinculacion.VinculacionesActivas(dCodEmpleado.Value, sSoloEjecutivo);

                        if (iCont == 1)
                            dNumVinculacion = bdVinculacion.ObtieneVinculacionActual(dCodEmpleado.Value, sSoloEjecutivo);
                        else
                            throw new System.ApplicationException(dCodEmpleado + " - No se puede aplicar el retiro a este empleado, ya que cuenta con más de una vinculación activa.");
                    }

                if (iCont > 0)
                {
                    // Seleccionar guarantees exactly one row, so Rows[0] is the engagement being
                    // retired.
                    VinculacionDs.Vinculacion_TPPDataTable oVin = Seleccionar(dNumVinculacion);
                    VinculacionDs.Vinculacion_TPPRow Fila1 = (VinculacionDs.Vinculacion_TPPRow)oVin.Rows[0];
                    bool bValidaCronograma;
                    DateTime dtFLiquidacion = DateTime.MinValue;

                    // With configuration 6095 at C_SI, the liquidation date from the imported row
                    // is replaced by one recalculated from the retirement date.
                    if (string.Compare(Motor.LeerConfiguracion(6095, Constantes.C_NO), Constantes.C_SI, true) == 0)
                    {
                        string sFechaCalculada = "";
                        ValidarFechasOcurrencia(1, (decimal)dCodEmpleado, 
                            Fila1.CodVacacionesMetodo, dtRetiroFecha.Value.ToShortDateString(),
                                Constantes.C_UPDATE, !Fila1.IsOrigenNull() ? Fila1.Origen : (decimal)OpcionesOrigen.OLimpieza, 
                                DBNull.Value, dtRetiroFecha, Fila1.CodVinculacionEstado, 
                                ref sFechaCalculada, dNumVinculacion);
                        EVROLIN.HG.Comun.Validar.Fecha(sFechaCalculada, out dtRetiroFechaLiq);
                    }

                     // dtRetiroFechaLiq must hold a value here, either from the imported row or
                     // from the recalculation above; otherwise .Value throws.
                     ValidarCronograma(!Fila1.IsOrigenNull() ? Fila1.Origen : (decimal)OpcionesOrigen.OLimpieza, 
                         oRetiroFecha, oRetiroConfirmado, Fila1.CodVinculacionEstado,
                        dtRetiroFechaLiq.Value, Constantes.C_UPDATE, Fila1.CodVacacionesMetodo, out  dtFLiquidacion, out  bValidaCronograma);


                    if (!bValidaCronograma)
                        throw new System.ApplicationException(dCodEmpleado + " - No hay un cronograma vigente para este tipo de novedad. Fecha ingreso nomina invalida. Debe ingresar una fecha igual o mayor a " + dtFLiquidacion.ToShortDateString());

                    try
                    {
                        // Only the retirement fields come from the imported row; every other
                        // column is copied from the stored row, with null columns passed as
                        // DBNull. The 36-argument Actualizar is used, so configuration 6380
                        // decides whether the transactional path runs.
                        Actualizar(dCodEmpleado.Value, dNumVinculacion, Fila1.FechaIngresoNomina, Fila1.FechaIngresoEmpresa,
                                      Fila1.CodVinculacionCategoria, Fila1.CodVinculacionEstado, Fila1.CodVacacionesMetodo, Fila1.CodCalendario,
                                      Fila1.IsNombramientoCodActoAdminNull() ? DBNull.Value : (object)Fila1.NombramientoCodActoAdmin,
                                      Fila1.IsNombramientoFechaNull() ? DBNull.Value : (object)Fila1.NombramientoFecha,
                                      Fila1.IsNombramientoNumeroNull() ? DBNull.Value : (object)Fila1.NombramientoNumero,
                                      Fila1.IsPosesionCodActoAdministrativoNull() ? DBNull.Value : (object)Fila1.PosesionCodActoAdministrativo,
                                      Fila1.IsPosesionFechaNull() ? DBNull.Value : (object)Fila1.PosesionFecha,
                                      Fila1.IsPosesionNumeroNull() ? DBNull.Value : (object)Fila1.PosesionNumero,
                                      Fila1.Continuidad,
                                      Fila1.IsContinuidadEmpresaNull() ? DBNull.Value : (object)Fila1.ContinuidadEmpresa,
                                      Fila1.IsContinuidadFechaNull() ? DBNull.Value : (object)Fila1.ContinuidadFecha,
                                      dtRetiroFecha,
                                      dtRetiroFechaLiq,
                                      oRetiroCodActoAdmin,
                                      oRetiroFechaActoAdmin,
                                      oRetiroNumActoAdmin, oCodCausaRetiro,
                                      Motor.Certificado.Usuario, oRetiroConfirmado, Fila1.IsCodContinuidadMotivoNull() ? DBNull.Value : (object)Fila1.CodContinuidadMotivo,
                                      Fila1.IsCodEmpresaContinuidadNull() ? DBNull.Value : (object)Fila1.CodEmpresaContinuidad,
                                      Fila1.IsCodEmpresaTrasladoNull() ? DBNull.Value : (object)Fila1.CodEmpresaTraslado,
                                      oRetiroDesligar.ToString(), oFechaPreescripcion, oFechaEjecutoria,
                                      oProcesoIncremento, DBNull.Value,
                                      Fila1.IsCodActoAdmTipoRevocNull() ? DBNull.Value : (object)Fila1.CodActoAdmTipoRevoc,
                                      Fila1.IsFechactoAdminRevoNull() ? DBNull.Value : (object)Fila1.FechactoAdminRevo,
                                      Fila1.IsActoAdminNumeroRevoNull() ? DBNull.Value : (object)Fila1.ActoAdminNumeroRevo);
                    }
                    catch (System.ApplicationException ex)
                    {
                        // Messages get the employee prefix once: an ApplicationException already
                        // starting with the code is rethrown, others are wrapped. Example:
                        // employee 4521 and "Se requiere Fecha de Retiro" becomes "4521 - Se
                        // requiere Fecha de Retiro". Other exception types pass through unchanged.
                        if (!ex.Message.StartsWith(dCodEmpleado.ToString()))
                            throw new System.ApplicationException(dCodEmpleado + " - " + ex.Message);
                        else
                            throw ex;
                    }
                }
                else
                    throw new System.ApplicationException(dCodEmpleado + " - No se encontró una Vinculación válida para realizar el retiro");
            }

        }

        public void ValidarDatosEncabezado(string CodEmpleado)
        {
            // The employee code must be non-empty and numeric before any decimal.Parse on it.
            if (CodEmpleado == "" || !EVROLIN.HG.Comun.Validar.EsNumero(CodEmpleado))
                throw new System.ApplicationException(@"El Código del Empleado no es válido");
        }

        /// <summary>
        /// Valida datos obligatorios de acuerdo a parámetros del sistema
        /// </summary>
        /// <param name="NumVinculacion">Número de Vinculación</param>
        public void ValidarCamposObligatoriosPosesion(decimal NumVinculacion)
        {
            // Unlike Seleccionar, a row count other than one simply skips the checks. With one
            // row, the posesion act code, date and number must all be present.
            bdVinculacion.Seleccionar(NumVinculacion);

            VinculacionDs.Vinculacion_TPPDataTable oVin = (VinculacionDs.Vinculacion_TPPDataTable)bdVinculacion.DataSource;

            if (oVin.Rows.Count == 1)
            {
                VinculacionDs.Vinculacion_TPPRow Fila1 = (VinculacionDs.Vinculacion_TPPRow)oVin.Rows[0];

                if (Fila1.IsPosesionCodActoAdministrativoNull())
                    throw new System.ApplicationException(@"El Empleado NO tiene un Acto Administrativo de Posesion");
                if (Fila1.IsPosesionFechaNull())
                    throw new System.ApplicationException(@"El Empleado NO tiene una Fecha de Posesion");
                if (Fila1.IsPosesionNumeroNull())
                    throw new System.ApplicationException(@"El Empleado NO tiene un Numero de Posesion");
            }

        }

        /// <summary>
        /// Convierte un texto con fecha española a un valor Datetime
        /// </summary>
        /// <param name="Dato">Fecha española dd/MM/yyyy</param>
        public DateTime ConvertirFecha(string Dato)
        {
            // Reads fixed positions: day at 0-1, month at 3-4, year at 6-9; the separator
            // characters are not checked. A non-numeric part leaves that component at 0, so the
            // DateTime constructor throws. Text shorter than ten characters makes Substring throw.
            int iDia = 0;
            int iMes = 0;
            int iAnio = 0;
            if (EVROLIN.HG.Comun.Validar.EsNumero(Dato.Substring(0, 2)))
                iDia = int.Parse(Dato.Substring(0, 2));
            if (EVROLIN.HG.Comun.Validar.EsNumero(Dato.Substring(3, 2)))
                iMes = int.Parse(Dato.Substring(3, 2));

            if (EVROLIN.HG.Comun.Validar.EsNumero(Dato.Substring(6, 4)))
                iAnio = int.Parse(Dato.Substring(6, 4));

            DateTime dFecha = new DateTime(iAnio, iMes, iDia);
            return dFecha;
        }

        /// <summary>
        /// Uses the same positions as ConvertirFecha but returns false instead of throwing.
        /// Non-numeric parts, null or short text, and impossible dates such as day 31 in month 4
        /// all give false, because the catch covers Substring and the constructor.
        /// </summary>
        public bool ConvertirFechaValidar(string Dato)
        {
            
            int iDia = 0;
            int iMes = 0;
            int iAnio = 0;
            try
            {
                if (EVROLIN.HG.Comun.Validar.EsNumero(Dato.Substring(0, 2)))
                    iDia = int.Parse(Dato.Substring(0, 2));
                else
                    return false;
                if (EVROLIN.HG.Comun.Validar.EsNumero(Dato.Substring(3, 2)))
                    iMes = int.Parse(Dato.Substring(3, 2));
                else
                    return false;

                if (EVROLIN.HG.Comun.Validar.EsNumero(Dato.Substring(6, 4)))
                    iAnio = int.Parse(Dato.Substring(6, 4));
                else
                    return false;

                DateTime dFecha = new DateTime(iAnio, iMes, iDia);
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Comprueba la existencia de registros Vinculacion y Vinculacion_Det
        /// </summary>
        /// <param name="NumVinculacion">Número de vinculación</param>
        /// <returns>Existencia de registros</returns>
        public bool ValidarRegistrosLiquidacion(decimal NumVinculacion)
        {
            // Scoped pass-through; true means engagement and detail records exist for liquidation.
            using (VinculacionBD bd = new VinculacionBD(Motor))
            {
                return bd.ValidarRegistrosLiquidacion(NumVinculacion);
            }
        }

     

        ///<summary>
        ///Retorna los registros de la tabla Vinculacion_T según filtros dados
        ///</summary>
        public System.Data.IDbCommand CargarFiltro
        (
            object CodEmpleado,
            string FechaIngresoNomina,
            string FechaIngresoEmpresa,
            object CodVinculacionCategoria,
                object CodVinculacionEstado,
                object CodCalendario,
                object CodMetodoVacaciones,
            string EstadoRetiro,
            Boolean OrigenHistorico

        )
        {
            // Filters pass through unchanged to VinculacionBD.CargarFiltro, and the command it
            // builds is returned to the caller.
            VinculacionBD odbVinculacion = new VinculacionBD(Motor);

            return odbVinculacion.CargarFiltro(CodEmpleado, FechaIngresoNomina,
                                      FechaIngresoEmpresa, CodVinculacionCategoria,
                                        CodVinculacionEstado, CodCalendario, CodMetodoVacaciones,
                                      EstadoRetiro, OrigenHistorico);
        }

        /// <summary>
        /// Opens its own vacation process and calls BorrarVacacionesTomadas with 999 and true.
        /// </summary>
        private void BorrarVacacionesLiqDef(decimal NumVinculacion)
        {
            using (VacacionesTomadas2Prc prcVacaciones = new VacacionesTomadas2Prc(Motor))
            {
                prcVacaciones.BorrarVacacionesTomadas(NumVinculacion, 999, true);
            }
        }

        /// <summary>
        /// Same delete with 999 and true, reusing the helpers the transactional Actualizar opened
        /// so the delete runs within its transaction.
        /// </summary>
        private void BorrarVacacionesLiqDef(VacacionesTomadas2Prc prcVacaciones, NovVinculacionBD bdNovVinculacion, UtilHGBD bdUtilHG, decimal NumVinculacion)
        {
            prcVacaciones.BorrarVacacionesTomadas(bdNovVinculacion, bdUtilHG, NumVinculacion, 999, true);
        }

        public DateTime ObtenerFechaIngresoPorVinculacion(decimal NumVinculacion)
        {
            using (VinculacionBD bd = new VinculacionBD(Motor))
            {
                // The stored value is converted back through ToString and DateTime.Parse, so the
                // result follows the current culture's date format.
                return DateTime.Parse(bd.ObtenerFechaIngresoPorVinculacion(NumVinculacion).ToString());
            }
        }

        public bool FechaIngresoNominaPrc(decimal Numdocumento)
        {
            using (VinculacionBD bd = new VinculacionBD(Motor))
            {
                // Returns EstodoVinculacion from a scoped VinculacionBD for the given document
                // number.
                return bd.EstodoVinculacion(Numdocumento);
            }
        }

        /// <summary>
        /// Consulta si un empleado tiene vinculaciones históricas
        /// </summary>
        /// <param name="Numdocumento"></param>
        /// <returns></returns>
        public bool Historico(decimal Numdocumento)
        {
            using (VinculacionBD bd = new VinculacionBD(Motor))
            {
                // Scoped pass-through; true when VinculacionBD.Historico reports historic
                // engagements for the document number.
                return bd.Historico(Numdocumento);
            }
        }

        public bool SiTienteLiquidacion(decimal Numdocumento)
        {
            using (VinculacionBD bd = new VinculacionBD(Motor))
            {
                // Scoped pass-through to SiTienteLiquidacion for the document number.
                return bd.SiTienteLiquidacion(Numdocumento);
            }
        }

        public bool SiTienteLiquidacionDefinitiva(decimal Numdocumento)
        {
            using (VinculacionBD bd = new VinculacionBD(Motor))
            {
                // Scoped pass-through to ValidaLiquidacionDefinitiva for the document number.
                return bd.ValidaLiquidacionDefinitiva(Numdocumento);
            }
        }

        public int EdadXDocente(DateTime fecha_nacimiento) {
            DateTime fecha_actual = DateTime.Today;
            // Whole years: subtract the years, then subtract one if this year's birthday has not
            // yet arrived. Example: born on 20 August and today is 10 August, so the difference
            // drops by one; on 20 August it does not. For a 29 February birth, AddYears lands on
            // 28 February in non-leap years.
            int anios = DateTime.Today.Year - fecha_nacimiento.Year;
            if (fecha_actual < fecha_nacimiento.AddYears(anios))
                return anios = anios - 1;
            else
                return anios;
        }

        public decimal ObtenerEstadoOcurrencia(decimal CodNivelContratacion)
        {
            // Maps a hiring level to an occurrence state: Aspirante, Pensionado and Planta give
            // Vacante, Provision gives Provisto, and any other level gives NA. Both Actualizar
            // overloads pass the result to ActualizarEstadoOcurrencia.
            if (CodNivelContratacion == (decimal)OpcionesNivelPlanta.Aspirante || CodNivelContratacion == (decimal)OpcionesNivelPlanta.Pensionado
                || CodNivelContratacion == (decimal)OpcionesNivelPlanta.Planta)
                return (decimal)EOBD.Opciones.Ocurrencia.Estado.Vacante;
            else if (CodNivelContratacion == (decimal)OpcionesNivelPlanta.Provision)
                return (decimal)EOBD.Opciones.Ocurrencia.Estado.Provisto;
            else
                return (decimal)EOBD.Opciones.Ocurrencia.Estado.NA;
        }
    }
}
