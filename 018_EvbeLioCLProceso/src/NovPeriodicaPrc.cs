/*
 * Validates and stores periodic payroll novelties, which are rows keyed by vinculación number,
 * concept code and a per-concept sequence. Reads and writes go to the NovPeriodicaBD data object
 * held in a field. The insert overloads check an entry date, that the vinculación is active, that
 * the start is not after the end, and that ValorAcumulado fits in ValorTotal. Depending on the
 * overload, they then run the concept rule, the calendar check, the pension and insolvency checks
 * and a libranza block, and finally take the next sequence and insert. The Actualizar overloads
 * repeat most checks but give the row's own sequence to the duplicate test, and several helpers
 * only delegate to the data layer.
 */
using System;
using System.Data;
using System.Linq;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EvbeLio.PP.BD;
using EvbeLio.CL.BD;
using EvbeLio.CL.Modelo;
using EvbeLio.FM.Modelo;
using EVROLIN.HG.Proceso;

namespace EvbeLio.CL.Proceso
{
    /// <summary>
    /// BasePrc supplies Motor, the engine used for configuration reads and sequence numbers, and
    /// passed to every data or process object this class creates.
    /// </summary>
    public class NovPeriodicaPrc : EVROLIN.HG.Proceso.BasePrc
    {
        /// <summary>
        /// Shared data object that most methods use. It is created in the constructor on the same
        /// Motor and released in Dispose. Several read helpers further down open their own local
        /// NovPeriodicaBD for a single call instead of using this field.
        /// </summary>
        private NovPeriodicaBD bdNovPeriodica;

        /// <summary>
        /// constructor de clase
        /// </summary>
        /// <param name="MotorBD">Parametros de conexion con la Base de Datos</param>
        public NovPeriodicaPrc(EVROLIN.HG.BD.Motor MotorBD)
            : base(MotorBD)
        {
            // Built once, so that validation calls and the final insert or update of one operation
            // go through the same data object.
            bdNovPeriodica = new NovPeriodicaBD(MotorBD);
        }

        /// <summary>
        /// Libera los recursos de la clase
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // The data object is disposed only on a managed dispose. The field is cleared in both
            // cases before the base class releases its own resources.
            if (disposing)
            {
                bdNovPeriodica.Dispose();
            }
            bdNovPeriodica = null;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Valida la regla del concepto para el valor de la novedad
        /// </summary>
        /// <param name="CodConcepto"></param>
        /// <param name="Valor"></param>
        private void ValidarRegla(string CodConcepto, decimal Valor)
        {
            // A new evaluator with two null arguments is created for each check and disposed at
            // once. ValidarRegla returns nothing, so a rejection from ValidarReglaConcepto can
            // only reach the caller as an exception.
            using (EvaluadorProPrc rep = new EvaluadorProPrc(Motor, null, null))
            {
                rep.ValidarReglaConcepto(CodConcepto, Valor);
            };
        }

        /// <summary>
        /// Inserta en BD Novedad Periodica, Remplaza el metodo Salvar
        /// </summary>
        /// <param name="NumVinculacion"></param>
        /// <param name="CodConcepto"></param>
        /// <param name="FechaIni"></param>
        /// <param name="FechaFin"></param>
        /// <param name="Valor"></param>
        /// <param name="Origen"></param>
        /// <param name="DetOrigen"></param>
        /// <param name="ValorTotal"></param>
        /// <param name="ValorAcumulado"></param>
        /// <param name="Estado"></param>
        /// <param name="CodActoAdministrativo"></param>
        /// <param name="ActoAdministrativoFecha"></param>
        /// <param name="ActoAdministrativoNumero"></param>
        /// <returns></returns>
        public decimal Insertar(decimal NumVinculacion, string CodConcepto, DateTime FechaIni, object FechaFin,
            decimal Valor, decimal Origen, decimal DetOrigen, object ValorTotal, object ValorAcumulado, string Estado,
            object CodActoAdministrativo, object ActoAdministrativoFecha, object ActoAdministrativoNumero, object oObs,
            object Intervenido, object CodTerceroIntervencion, object CodigoProceso)
        {
            // Insert overload that carries intervention data. The checks run in a fixed order:
            // entry date, active vinculación, date range, totals, duplicate date, concept rule,
            // calendar, pension checks, alternative concept and libranza block. The first failure
            // throws ApplicationException before the sequence is taken or anything is written.
            DateTime FechaIngreso;
            using (VinculacionBD bdVinculacion = new VinculacionBD(Motor))
            {
                // The entry date is read by the column name FechaIngresoEmpresa. A null or DBNull
                // result stops the insert, because the later start-date check compares against it.
                object oFechaIngreso = bdVinculacion.ObtenerFecha(NumVinculacion, "FechaIngresoEmpresa");
                if (oFechaIngreso == null || oFechaIngreso == DBNull.Value)
                    throw new ApplicationException("No se puede Obtener fecha Ingreso Nomina");
                FechaIngreso = (DateTime)oFechaIngreso; //FechaInicial es la fecha de ingreso a la empresa
            }
            // A separate data object is used only for the active-vinculación test and is disposed
            // at once. A missing vinculación gives the same message as an inactive one.
            using (UtilCLBD op = new UtilCLBD(Motor))
            {
                if (!op.VinculacionActiva(NumVinculacion))
                    throw new ApplicationException("Vinculacion esta inactivo o no existe");
            }

            // FechaFin is optional, and DBNull means open-ended, which skips the range check. Any
            // other value is turned into text and parsed with DateTime.Parse, so it must be a
            // value whose text parses as a date under the current culture. A start one day after
            // the end throws, and equal dates pass.
            if (FechaFin != DBNull.Value)
            {
                DateTime FInicial, FFin;
                FInicial = DateTime.Parse(FechaIni.ToString());
                FFin = DateTime.Parse(FechaFin.ToString());
                if (FInicial > FFin)
                {
                    throw new ApplicationException("La Fecha Inicial no puede ser mayor que la Fecha Final");
                }
            }

            // A start on the entry date itself is allowed. Only a start strictly earlier than the
            // entry date throws.
            if (FechaIngreso > FechaIni)
                throw new ApplicationException(
                        "La Fecha Inicial no puede ser menor que la Fecha Ingreso a Empresa");
            // When a total is given, an accumulated value is required and must lie between 0 and
            // ValorTotal inclusive. For example, total 1000 with accumulated 1000 passes and 1001
            // throws. A total of 0 passes, since only negatives are rejected. The casts need both
            // values to be boxed decimals.
            if (ValorTotal != DBNull.Value)
            {
                if ((decimal)ValorTotal < 0)
                    throw new ApplicationException("El Valor Total debe ser mayor a Cero(0)");

                if (ValorAcumulado == DBNull.Value)
                    throw new ApplicationException("El Valor Acumulado no es válido");
                if ((decimal)ValorAcumulado < 0)
                    throw new ApplicationException("El Valor Acumulado debe ser mayor o igual a cero (0)");
                if ((decimal)ValorAcumulado > (decimal)ValorTotal)
                    throw new ApplicationException("El Valor Acumulado debe ser menor o igual a ValorTotal");
            }
            else
            {
                // With no total, an accumulated value is still accepted when Estado is "A" or
                // Origen is 2. In every other case it must be DBNull.
                if (ValorAcumulado != DBNull.Value && Estado != "A" && Origen != 2)
                {
                    throw new ApplicationException("El Valor Acumulado no es válido");
                }
            }
            // Configuration 6425, with default "S", decides here whether several novelties may
            // share a start date. The same key also switches on the pension scheme in
            // ValidacionesPensionados and CodConceptoAlternativoPensionados.
            bool bPermitirVarios = Motor.LeerConfiguracion(6425, "S") == "S";
            // A duplicate start date throws only for a state other than "A" and when 6425 is not
            // "S". With 6425 at "S" this test never throws, and a clash is handed to the
            // alternative-concept step two calls later, which reads the same key.
            if (bdNovPeriodica.ExisteNovPeriodicaxFecha(NumVinculacion, CodConcepto, FechaIni) && Estado != "A" && !bPermitirVarios)
                throw new ApplicationException("Ya existe una Novedad para esta fecha");
            // The concept rule checks only Valor against CodConcepto, and it runs before anything
            // is written.
            ValidarRegla(CodConcepto, Valor);
            // Records in state "A" or "H" skip the calendar check. The message returned by
            // VerificarCronograma is discarded here, so only an exception it throws blocks the
            // insert.
            if (!(Estado.Equals("A")) && (!Estado.Equals("H")))
                VerificarCronograma(Estado, NumVinculacion, FechaIni, false);
            // Under the pension scheme, rejects a deduction-type concept for a worker who has the
            // configured insolvency novelty.
            ValidacionesPensionados(NumVinculacion, CodConcepto);
            // Returns an empty string when no substitution is needed. It throws when a same-date
            // clash exists and no free alternative concept is left.
            var codConAlt = CodConceptoAlternativoPensionados(NumVinculacion, CodConcepto, FechaIni, FechaFin, Estado);

            // EF configuration 5209, with default "S", turns on the libranza block. Origin code 12
            // is exempt from it.
            bool indBenefTributario5X1000juzgado = Motor.LeerConfiguracionEF(5209, "S") == "S";

            if (indBenefTributario5X1000juzgado && 12 != Origen && bdNovPeriodica.EsConceptoLibranza(CodConcepto))
                throw new ApplicationException("No se puede Ingresar Novedad para el Concepto: " + CodConcepto);

            // The alternative concept replaces the requested one only after the libranza check, so
            // that check tests the code the caller sent.
            CodConcepto = !string.IsNullOrWhiteSpace(codConAlt) ? codConAlt : CodConcepto;
            // The next sequence is computed per vinculación and filtered by the final concept
            // code, so each concept keeps its own numbering. The same number is stored and
            // returned.
            decimal SecuenciaNovPeriodica = Motor.SecuenciaCodigo("NovPeriodica_TCL", "NumVinculacion", "SecuenciaNovPeriodica", NumVinculacion, "CodConcepto=" + Motor.Sql.Cadena(CodConcepto));
            // The current system time fills the parameter that the radicación overload fills with
            // FechaRadicacion.
            bdNovPeriodica.Insertar(NumVinculacion, CodConcepto, FechaIni, FechaFin, Valor, Origen, DetOrigen, ValorTotal, ValorAcumulado, Estado, CodActoAdministrativo, ActoAdministrativoFecha, ActoAdministrativoNumero, SecuenciaNovPeriodica, oObs, DateTime.Now, Intervenido, CodTerceroIntervencion, CodigoProceso);
            return SecuenciaNovPeriodica;
        }

        /// <summary>
        /// Runs only when both switches are "S": configuration 6425 and PENINSHAB from the second
        /// configuration store. The insolvency novelty code comes from PENINSCON, default "ND", and
        /// the novelty is looked up as of the current moment, not as of the novelty's start date.
        /// </summary>
        public void ValidacionesPensionados(decimal numVinculacion, string codConcepto)
        {
            bool indEsquemaPen = Motor.LeerConfiguracion(6425, "S") == "S";
            if (indEsquemaPen)
            {
                var indValConceptoPen = Motor.LeerConfiguracion2("PENINSHAB", "S") == "S";
                if (indValConceptoPen)
                {
                    var codNovInsol = Motor.LeerConfiguracion2("PENINSCON", "ND");
                    var naturaleza = bdNovPeriodica.ObtenerTipoConcepto(codConcepto);
                    var novedadInsolvencia = bdNovPeriodica.ExisteNovedad(numVinculacion, codNovInsol, DateTime.Now);
                    // Only concepts of type "D" are blocked; any other type passes even with the
                    // insolvency novelty. The single & evaluates both sides, but both values were
                    // already computed above.
                    if (naturaleza == "D" & novedadInsolvencia)
                        throw new ApplicationException("No puede ingresar un nuevo descuento, el pensionado " +
                                                       "presenta novedad de insolvencia");
                }
            }
        }

        /// <summary>
        /// Returns "" when the pension scheme is off, when no novelty of this concept starts on
        /// fechaIni, or when estado is "A". Otherwise it asks the data layer for a free alternative
        /// concept for the fechaIni to fechaFin span. If none is found it throws, so under the
        /// pension scheme a clash is either redirected to another concept or rejected.
        /// </summary>
        public string CodConceptoAlternativoPensionados(decimal numVinculacion, string codConcepto, DateTime fechaIni, object fechaFin, string estado = "")
        {
            string codConcepAlt = "";
            bool indEsquemaPen = Motor.LeerConfiguracion(6425, "S") == "S";
            if (indEsquemaPen)
            {
                DateTime? fecFinAnt;
                fecFinAnt = null;
                // DBNull becomes null, which the alternative lookup receives as an open-ended end.
                // Any other value is parsed from its text.
                if (fechaFin != DBNull.Value)
                    fecFinAnt = DateTime.Parse(fechaFin.ToString());

                // An empty or default estado counts as "not A", so the existence check decides
                // alone whether the lookup runs.
                if (bdNovPeriodica.ExisteNovPeriodicaxFecha(numVinculacion, codConcepto, fechaIni) && (string.IsNullOrWhiteSpace(estado) || estado != "A"))
                {
                    codConcepAlt = bdNovPeriodica.ObtenerConceptoAlternativoDisponible(numVinculacion, codConcepto, fechaIni, fecFinAnt);
                    if (string.IsNullOrWhiteSpace(codConcepAlt))
                        throw new ApplicationException("Ya existe una Novedad para esta fecha");
                }
            }
            return codConcepAlt;
        }


        /// <summary>
        /// Returns in dtFechaLiquidacion either dtFechaIni or, when the calendar check fails, the
        /// day after the end of the vinculación's current frequency. A returned message containing
        /// "Configuracion Inactiva" is tolerated. Any other message is rethrown and handled by the
        /// catch below, together with exceptions from VerificarCronograma itself.
        /// </summary>
        public void ValidarCronograma(string Estado, decimal dNumVinculacion, DateTime dtFechaIni, out DateTime dtFechaLiquidacion)
        {

            decimal dCodFrecuencia;
            DateTime dtFechaInicioCroFrecuencia;
            DateTime dtFechaLiquidacionCro = DateTime.MinValue;

            // Only ApplicationException is caught. Exceptions of any other type from the calendar
            // lookup go to the caller with dtFechaLiquidacion unset.
            try
            {
                string efrecuencia = VerificarCronograma(Estado, dNumVinculacion, dtFechaIni, false);
                if (!string.IsNullOrEmpty(efrecuencia))
                {
                    if (!efrecuencia.Contains("Configuracion Inactiva"))
                    {
                        throw new ApplicationException(efrecuencia);
                    }
                }
            }
            catch (ApplicationException efrecuencia)
            {
                // A non-empty message moves the date past the current period. For example, a
                // frequency ending on day 15 yields day 16. An empty message leaves the MinValue
                // marker, and the method then falls back to dtFechaIni.
                if (efrecuencia.Message != "")
                {
                    using (UtilHGBD bdutilHG = new UtilHGBD(Motor))
                    using (VinculacionDetBD bdVinculacionDet = new VinculacionDetBD(Motor))
                    {
                        decimal dCodLiquidacionConfig;
                        // This is the same chain VerificarCronograma follows: the latest
                        // vinculación detail, then its frequency code, then that frequency's end
                        // date.
                        dCodLiquidacionConfig = bdVinculacionDet.ObtenerVinculacionDetUltima(dNumVinculacion);
                        dCodFrecuencia = bdutilHG.CodFrecuencia(dNumVinculacion, dCodLiquidacionConfig);
                        dtFechaInicioCroFrecuencia = bdutilHG.FrecuenciaFechaFin(dCodFrecuencia);
                        dtFechaLiquidacionCro = dtFechaInicioCroFrecuencia.AddDays(1);
                    };
                }
            };
            // DateTime.MinValue marks "no adjustment"; any other value is the date computed in the
            // catch block.
            dtFechaLiquidacion = dtFechaLiquidacionCro == DateTime.MinValue ? dtFechaIni : dtFechaLiquidacionCro;
        }

        /// <summary>
        /// Radicación variant of the insert. An accumulated value without a total is always
        /// rejected, and 6425 defaults to "N" for the duplicate test. The calendar check runs for
        /// every state, ValidacionInsolvencia is added, and state "A" is stored as "R".
        /// FechaRadicacion must be a boxed DateTime, because the insert line casts it directly and
        /// anything else fails at that cast.
        /// </summary>
        public decimal Insertar(decimal NumVinculacion, string CodConcepto, DateTime FechaIni, object FechaFin,
           decimal Valor, decimal Origen, decimal DetOrigen, object ValorTotal, object ValorAcumulado, string Estado,
           object CodActoAdministrativo, object ActoAdministrativoFecha, object ActoAdministrativoNumero, object oObs, object FechaRadicacion)
        {
            DateTime FechaIngreso;
            using (VinculacionBD bdVinculacion = new VinculacionBD(Motor))
            {
                object oFechaIngreso = bdVinculacion.ObtenerFecha(NumVinculacion, "FechaIngresoEmpresa");
                if (oFechaIngreso == null || oFechaIngreso == DBNull.Value)
                    throw new ApplicationException("No se puede Obtener fecha Ingreso Nomina");
                // From here to the libranza check the steps match the intervention overload,
                // except where noted.
                FechaIngreso = (DateTime)oFechaIngreso; //FechaInicial es la fecha de ingreso a la empresa
            }
            using (UtilCLBD op = new UtilCLBD(Motor))
            {
                if (!op.VinculacionActiva(NumVinculacion))
                    throw new ApplicationException("Vinculacion esta inactivo o no existe");
            }

            if (FechaFin != DBNull.Value)
            {
                DateTime FInicial, FFin;
                FInicial = DateTime.Parse(FechaIni.ToString());
                FFin = DateTime.Parse(FechaFin.ToString());
                if (FInicial > FFin)
                {
                    throw new ApplicationException("La Fecha Inicial no puede ser mayor que la Fecha Final");
                }
            }

            if (FechaIngreso > FechaIni)
                throw new ApplicationException(
                        "La Fecha Inicial no puede ser menor que la Fecha Ingreso a Empresa");
            // The same 0 to ValorTotal range applies. Here no state or origin exempts an
            // accumulated value from needing a total.
            if (ValorTotal != DBNull.Value)
            {
                if ((decimal)ValorTotal < 0)
                    throw new ApplicationException("El Valor Total debe ser mayor a Cero(0)");

                if (ValorAcumulado == DBNull.Value)
                    throw new ApplicationException("El Valor Acumulado no es válido");
                if ((decimal)ValorAcumulado < 0)
                    throw new ApplicationException("El Valor Acumulado debe ser mayor o igual a cero (0)");
                if ((decimal)ValorAcumulado > (decimal)ValorTotal)
                    throw new ApplicationException("El Valor Acumulado debe ser menor o igual a ValorTotal");
            }
            else
            {
                if (ValorAcumulado != DBNull.Value)
                    throw new ApplicationException("El Valor Acumulado no es válido");
            }
            bool bPermitirVarios;
            // This uses the default "N", unlike the "S" default the pension helpers use for the
            // same key. With the key unset, a same-date clash throws here before
            // CodConceptoAlternativoPensionados, which would read "S", can redirect it.
            bPermitirVarios = Motor.LeerConfiguracion(6425, "N") == "S";

            if (bdNovPeriodica.ExisteNovPeriodicaxFecha(NumVinculacion, CodConcepto, FechaIni) && !bPermitirVarios)
                throw new ApplicationException("Ya existe una Novedad para esta fecha");

            ValidarRegla(CodConcepto, Valor);
            // Unlike the intervention and pension overloads, the calendar check runs here even for
            // states "A" and "H".
            VerificarCronograma(Estado, NumVinculacion, FechaIni, false);

            ValidacionesPensionados(NumVinculacion, CodConcepto);
            // This insolvency check is not gated by the pension switches. It reads configuration
            // 6557 and honours the INSOEXCEPCION list.
            ValidacionInsolvencia(NumVinculacion, CodConcepto);
            // An empty state means any same-date clash under the pension scheme goes to the
            // alternative lookup.
            var codConAlt = CodConceptoAlternativoPensionados(NumVinculacion, CodConcepto, FechaIni, FechaFin, "");
            bool indBenefTributario5X1000juzgado = Motor.LeerConfiguracionEF(5209, "S") == "S";
            if (indBenefTributario5X1000juzgado && 12 != Origen && bdNovPeriodica.EsConceptoLibranza(CodConcepto))
                throw new ApplicationException("No se puede Ingresar Novedad para el Concepto: " + CodConcepto);

            CodConcepto = !string.IsNullOrWhiteSpace(codConAlt) ? codConAlt : CodConcepto;
            decimal SecuenciaNovPeriodica = Motor.SecuenciaCodigo("NovPeriodica_TCL", "NumVinculacion", "SecuenciaNovPeriodica", NumVinculacion, "CodConcepto=" + Motor.Sql.Cadena(CodConcepto));

            // State "A" is stored as "R", and the three intervention fields are stored as DBNull.
            bdNovPeriodica.Insertar(NumVinculacion, CodConcepto, FechaIni, FechaFin, Valor, Origen, DetOrigen, ValorTotal, ValorAcumulado, Estado == "A" ? "R" : Estado, CodActoAdministrativo, ActoAdministrativoFecha, ActoAdministrativoNumero, SecuenciaNovPeriodica, oObs, (DateTime)FechaRadicacion, DBNull.Value, DBNull.Value, DBNull.Value);
            return SecuenciaNovPeriodica;
        }

        /// <summary>
        /// Verifica el cronograma de la frecuencia de la vinculacion para la fecha de la Novedad
        /// </summary>
        /// <param name="Estado">campo de la tabla Frecuencia_tDet</param>
        /// <param name="NumVinculacion">campo de la tabla Frecuencia_tDet</param>
        /// <param name="FechaIni">campo de la tabla Frecuencia_tDet</param>
        public string VerificarCronograma(string Estado, decimal NumVinculacion, DateTime FechaIni, bool MostrarVinculacion)
        {
            using (UtilHGBD bdUtilHG = new UtilHGBD(Motor))
            using (VinculacionDetBD bdVinculacionDet = new VinculacionDetBD(Motor))
            {
                decimal iCodLiquidacionConfig, CodFrecuencia;
                string mensaje = null;
                DateTime dtFechFrecuenc;
                iCodLiquidacionConfig = bdVinculacionDet.ObtenerVinculacionDetUltima(NumVinculacion);
                CodFrecuencia = bdUtilHG.CodFrecuencia(NumVinculacion, iCodLiquidacionConfig);
                dtFechFrecuenc = bdUtilHG.FrecuenciaFechaFin(CodFrecuencia);
                if (FechaIni > dtFechFrecuenc)
                    return mensaje;
                if (MostrarVinculacion)
                {
                    EstadoCronograma bd = bdUtilHG.CronogramaNovedad(enumNovedadTipo.N, NumVinculacion, CodFrecuencia);
                    if (!bd.ObtenerEstado())
                        throw new ApplicationException(bd.ObtenerMensaje().ToString());
                }
                else
                {
                    EstadoCronograma bd = bdUtilHG.CronogramaNovedad(enumNovedadTipo.N, null, CodFrecuencia);
                    if (!bd.ObtenerEstado())
                        throw new ApplicationException(bd.ObtenerMensaje().ToString());
                    if (bd.ObtenerMensaje() != null)
                        if (!string.IsNullOrEmpty(bd.ObtenerMensaje().ToString()))
                            mensaje = bd.ObtenerMensaje().ToString();
                }
                return mensaje;
            }
        }


        /// <summary>
        /// Inserta en BD Novedad Periodica, Remplaza el metodo Salvar
        /// </summary>
        /// <param name="NumVinculacion"></param>
        /// <param name="CodConcepto"></param>
        /// <param name="FechaIni"></param>
        /// <param name="FechaFin"></param>
        /// <param name="Valor"></param>
        /// <param name="Origen"></param>
        /// <param name="DetOrigen"></param>
        /// <param name="ValorTotal"></param>
        /// <param name="ValorAcumulado"></param>
        /// <param name="Estado"></param>
        /// <param name="CodActoAdministrativo"></param>
        /// <param name="ActoAdministrativoFecha"></param>
        /// <param name="ActoAdministrativoNumero"></param>
        /// <returns></returns>
        public decimal InsertarConMetodoTransaccional(decimal NumVinculacion, string CodConcepto, DateTime FechaIni, object FechaFin,
            decimal Valor, decimal Origen, decimal DetOrigen, object ValorTotal, object ValorAcumulado, string Estado,
            object CodActoAdministrativo, object ActoAdministrativoFecha, object ActoAdministrativoNumero, object oObs)
        {
            // Shorter insert path with no duplicate-date check, calendar check, insolvency check
            // or alternative concept. The system time is taken once at the start and stored as the
            // registration time.
            DateTime FechaIngreso, dFechaSistema = DateTime.Now;
            using (UtilCLBD bd = new UtilCLBD(Motor))
            {
                // Only DBNull counts as missing here. ObtenerFechaIngresoNomina is called again on
                // the next line, and that result is cast straight to DateTime.
                if (bd.ObtenerFechaIngresoNomina(NumVinculacion) == DBNull.Value)
                    throw new ApplicationException("No se puede Obtener fecha Ingreso Nomina");
                FechaIngreso = (DateTime)bd.ObtenerFechaIngresoNomina(NumVinculacion);//FechaInicial es la fecha de ingreso a la empresa
                if (!bd.VinculacionActiva(NumVinculacion))
                    throw new ApplicationException("Vinculacion esta inactivo o no existe");
            }
            // Same optional end-date rule as the other overloads: DBNull skips the check, and any
            // other value is parsed from its text.
            if (FechaFin != DBNull.Value)
                if (FechaIni > DateTime.Parse(FechaFin.ToString()))
                    throw new ApplicationException(
                        "La Fecha Inicial no puede ser mayor que la Fecha Final");
            if (FechaIngreso > FechaIni)
                throw new ApplicationException(
                        "La Fecha Inicial no puede ser menor que la Fecha Ingreso a Nomina");
            if (ValorTotal != DBNull.Value)
            {
                if ((decimal)ValorTotal < 0)
                    throw new ApplicationException("El Valor Total debe ser mayor a Cero(0)");

                if (ValorAcumulado == DBNull.Value)
                    throw new ApplicationException("El Valor Acumulado no es válido");
                if ((decimal)ValorAcumulado < 0)
                    throw new ApplicationException("El Valor Acumulado debe ser mayor o igual a cero (0)");
                if ((decimal)ValorAcumulado > (decimal)ValorTotal)
                    throw new ApplicationException("El Valor Acumulado debe ser menor o igual a ValorTotal");
            }
            else
            {
                if (ValorAcumulado != DBNull.Value)
                    throw new ApplicationException("El Valor Acumulado no es válido");
            }
            ValidarRegla(CodConcepto, Valor);

            ValidacionesPensionados(NumVinculacion, CodConcepto);

            // The sequence is computed before the libranza check here, the reverse of the order in
            // the other insert overloads.
            decimal SecuenciaNovPeriodica = Motor.SecuenciaCodigo("NovPeriodica_TCL", "NumVinculacion", "SecuenciaNovPeriodica", NumVinculacion, "CodConcepto=" + Motor.Sql.Cadena(CodConcepto));

            bool indBenefTributario5X1000 = Motor.LeerConfiguracionEF(5209, "S") == "S";
            // No origin is exempt on this path. Every libranza concept is blocked while 5209 is
            // "S".
            if (indBenefTributario5X1000 && bdNovPeriodica.EsConceptoLibranza(CodConcepto))
                throw new ApplicationException("No se puede Ingresar Novedad para el Concepto: " + CodConcepto);
            else
            {
                bdNovPeriodica.Insertar(NumVinculacion, CodConcepto, FechaIni, FechaFin, Valor, Origen, DetOrigen, ValorTotal, ValorAcumulado, Estado == "A" ? "R" : Estado, CodActoAdministrativo, ActoAdministrativoFecha, ActoAdministrativoNumero, SecuenciaNovPeriodica, oObs, dFechaSistema, DBNull.Value, DBNull.Value, DBNull.Value);
                return SecuenciaNovPeriodica;
            }
        }

        /// <summary>
        /// Same steps as InsertarConMetodoTransaccional except that there is no libranza block. A
        /// libranza concept is inserted whatever configuration 5209 holds.
        /// </summary>
        public decimal InsertarConMetodoTransaccionalWSLibranza(decimal NumVinculacion,
            string CodConcepto, DateTime FechaIni, object FechaFin,
            decimal Valor, decimal Origen, decimal DetOrigen, object ValorTotal, object ValorAcumulado, string Estado,
            object CodActoAdministrativo, object ActoAdministrativoFecha, object ActoAdministrativoNumero, object oObs)
        {
            DateTime FechaIngreso, dFechaSistema = DateTime.Now;
            using (UtilCLBD bd = new UtilCLBD(Motor))
            {
                if (bd.ObtenerFechaIngresoNomina(NumVinculacion) == DBNull.Value)
                    throw new ApplicationException("No se puede Obtener fecha Ingreso Nomina");
                FechaIngreso = (DateTime)bd.ObtenerFechaIngresoNomina(NumVinculacion);//FechaInicial es la fecha de ingreso a la empresa
                if (!bd.VinculacionActiva(NumVinculacion))
                    throw new ApplicationException("Vinculacion esta inactivo o no existe");
            }
            if (FechaFin != DBNull.Value)
                if (FechaIni > DateTime.Parse(FechaFin.ToString()))
                    throw new ApplicationException(
                        "La Fecha Inicial no puede ser mayor que la Fecha Final");
            if (FechaIngreso > FechaIni)
                throw new ApplicationException(
                        "La Fecha Inicial no puede ser menor que la Fecha Ingreso a Nomina");
            if (ValorTotal != DBNull.Value)
            {
                if ((decimal)ValorTotal < 0)
                    throw new ApplicationException("El Valor Total debe ser mayor a Cero(0)");

                if (ValorAcumulado == DBNull.Value)
                    throw new ApplicationException("El Valor Acumulado no es válido");
                if ((decimal)ValorAcumulado < 0)
                    throw new ApplicationException("El Valor Acumulado debe ser mayor o igual a cero (0)");
                if ((decimal)ValorAcumulado > (decimal)ValorTotal)
                    throw new ApplicationException("El Valor Acumulado debe ser menor o igual a ValorTotal");
            }
            else
            {
                if (ValorAcumulado != DBNull.Value)
                    throw new ApplicationException("El Valor Acumulado no es válido");
            }
            ValidarRegla(CodConcepto, Valor);

            ValidacionesPensionados(NumVinculacion, CodConcepto);

            decimal SecuenciaNovPeriodica = Motor.SecuenciaCodigo("NovPeriodica_TCL", "NumVinculacion", "SecuenciaNovPeriodica", NumVinculacion, "CodConcepto=" + Motor.Sql.Cadena(CodConcepto));

            // State "A" is stored as "R", the time taken at method start is the registration time,
            // and the intervention fields are DBNull.
            bdNovPeriodica.Insertar(NumVinculacion, CodConcepto, FechaIni, FechaFin, Valor, Origen, DetOrigen, ValorTotal, ValorAcumulado, Estado == "A" ? "R" : Estado, CodActoAdministrativo, ActoAdministrativoFecha, ActoAdministrativoNumero, SecuenciaNovPeriodica, oObs, dFechaSistema, DBNull.Value, DBNull.Value, DBNull.Value);
            return SecuenciaNovPeriodica;
        }

        public decimal Insertar(decimal NumVinculacion, string CodConcepto, DateTime FechaIni, object FechaFin,
            decimal Valor, decimal Origen, decimal DetOrigen, object ValorTotal, object ValorAcumulado, string Estado,
            object CodActoAdministrativo, object ActoAdministrativoFecha, object ActoAdministrativoNumero, object oObs,
            object Intervenido, object CodTerceroIntervencion, object CodigoProceso,
            string esEsquemaPensionado, string codActoAdminJuzgado, string codActoNumRadTerminacion, string codJuzgado, string numeroRadicadoTerminacion)
        {
            // Pension-aware insert. The caller passes esEsquemaPensionado instead of this method
            // reading 6425 for the duplicate test. Two comma lists of act codes decide whether a
            // court code and a termination filing number are stored with the row.
            DateTime FechaIngreso, dFechaSistema = DateTime.Now;
            using (VinculacionBD bdVinculacion = new VinculacionBD(Motor))
            {
                object oFechaIngreso = bdVinculacion.ObtenerFecha(NumVinculacion, "FechaIngresoEmpresa");
                if (oFechaIngreso == null || oFechaIngreso == DBNull.Value)
                    throw new ApplicationException("No se puede Obtener fecha Ingreso Nomina");
                FechaIngreso = (DateTime)oFechaIngreso; //FechaInicial es la fecha de ingreso a la empresa
            }
            using (UtilCLBD op = new UtilCLBD(Motor))
            {
                if (!op.VinculacionActiva(NumVinculacion))
                    throw new ApplicationException("Vinculacion esta inactivo o no existe");
            }

            if (FechaFin != DBNull.Value)
                if (FechaIni > DateTime.Parse(FechaFin.ToString()))
                    throw new ApplicationException(
                        "La Fecha Inicial no puede ser mayor que la Fecha Final");

            if (FechaIngreso > FechaIni)
                throw new ApplicationException(
                        "La Fecha Inicial no puede ser menor que la Fecha Ingreso a Empresa");
            if (ValorTotal != DBNull.Value)
            {
                if ((decimal)ValorTotal < 0)
                    throw new ApplicationException("El Valor Total debe ser mayor a Cero(0)");

                if (ValorAcumulado == DBNull.Value)
                    throw new ApplicationException("El Valor Acumulado no es válido");
                if ((decimal)ValorAcumulado < 0)
                    throw new ApplicationException("El Valor Acumulado debe ser mayor o igual a cero (0)");
                if ((decimal)ValorAcumulado > (decimal)ValorTotal)
                    throw new ApplicationException("El Valor Acumulado debe ser menor o igual a ValorTotal");
            }
            else
            {
                // With no total, an accumulated value is accepted only for state "A". There is no
                // origin exemption here.
                if (ValorAcumulado != DBNull.Value && Estado != "A")
                    throw new ApplicationException("El Valor Acumulado no es válido");
            }

            // When the caller flags the pension scheme, same-date duplicates are not rejected
            // here. The alternative-concept step later still reads configuration 6425 on its own.
            if (bdNovPeriodica.ExisteNovPeriodicaxFecha(NumVinculacion, CodConcepto, FechaIni) && Estado != "A" && esEsquemaPensionado != "S")
                throw new ApplicationException("Ya existe una Novedad para esta fecha");

            ValidarRegla(CodConcepto, Valor);
            // As in the intervention overload, states "A" and "H" skip the calendar check.
            if (!(Estado.Equals("A")) && (!Estado.Equals("H")))
                VerificarCronograma(Estado, NumVinculacion, FechaIni, false);

            //Validacion Proc/Admi para pensionados
            object codTerceroReemplazo = DBNull.Value;
            object numRadTerminacion = DBNull.Value;

            if (esEsquemaPensionado == "S")
            {
                // The list is split on commas without trimming, and each item is compared with the
                // act code's text. For example, the list "3,7" matches act 7, but "3, 7" does not,
                // because its second item is " 7".
                if (codActoAdminJuzgado.Split(',').Contains(CodActoAdministrativo.ToString()))
                {
                    // A court code that is not numeric leaves codTerceroReemplazo as DBNull.
                    if (Validar.EsNumero(codJuzgado))
                        codTerceroReemplazo = Convert.ToDecimal(codJuzgado);
                }

                if (codActoNumRadTerminacion.Split(',').Contains(CodActoAdministrativo.ToString()))
                {
                    // A blank or whitespace filing number is stored as DBNull.
                    if (!string.IsNullOrWhiteSpace(numeroRadicadoTerminacion))
                        numRadTerminacion = numeroRadicadoTerminacion;
                }
            }

            ValidacionesPensionados(NumVinculacion, CodConcepto);
            ValidacionInsolvencia(NumVinculacion, CodConcepto);
            // The caller's Estado is passed, so a state "A" record skips the alternative lookup
            // even when a clash exists.
            var codConAlt = CodConceptoAlternativoPensionados(NumVinculacion, CodConcepto, FechaIni, FechaFin, Estado);
            bool indBenefTributario5X1000juzgado = Motor.LeerConfiguracionEF(5209, "S") == "S";
            if (indBenefTributario5X1000juzgado && 12 != Origen && bdNovPeriodica.EsConceptoLibranza(CodConcepto))
                throw new ApplicationException("No se puede Ingresar Novedad para el Concepto: " + CodConcepto);

            CodConcepto = !string.IsNullOrWhiteSpace(codConAlt) ? codConAlt : CodConcepto;
            decimal SecuenciaNovPeriodica = Motor.SecuenciaCodigo("NovPeriodica_TCL", "NumVinculacion", "SecuenciaNovPeriodica", NumVinculacion, "CodConcepto=" + Motor.Sql.Cadena(CodConcepto));
            // This data-layer overload takes two more trailing values, the replacement third party
            // and the termination filing number. Estado is stored as given, without turning "A"
            // into "R".
            bdNovPeriodica.Insertar(NumVinculacion, CodConcepto, FechaIni, FechaFin, Valor, Origen, DetOrigen, ValorTotal, ValorAcumulado, Estado, CodActoAdministrativo, ActoAdministrativoFecha, ActoAdministrativoNumero, SecuenciaNovPeriodica, oObs, dFechaSistema, Intervenido, CodTerceroIntervencion, CodigoProceso, codTerceroReemplazo, numRadTerminacion);
            return SecuenciaNovPeriodica;
        }

        /// <summary>
        /// Cambia el estado de la Novedad
        /// </summary>
        /// <param name="NumVinculacion"></param>
        /// <param name="dOrigenDet"></param>
        public void CambiarEstadoNovedad(decimal NumVinculacion, decimal dOrigenDet)
        {
            // This only delegates to the data layer; no vinculación, date or calendar check runs
            // first.
            bdNovPeriodica.CambiarEstadoNovedad(NumVinculacion, dOrigenDet);
        }

        /// <summary>
        /// Modifica la Novedad
        /// </summary>
        /// <param name="NumVinculacion"></param>
        /// <param name="CodConcepto"></param>
        /// <param name="FechaIni"></param>
        /// <param name="FechaFin"></param>
        /// <param name="Valor"></param>
        /// <param name="Origen"></param>
        /// <param name="DetOrigen"></param>
        /// <param name="ValorTotal"></param>
        /// <param name="ValorAcumulado"></param>
        /// <param name="Estado"></param>
        /// <param name="CodActoAdministrativo"></param>
        /// <param name="ActoAdministrativoFecha"></param>
        /// <param name="ActoAdministrativoNumero"></param>
        /// <param name="SecuenciaNovPeriodica"></param>
        public void Actualizar(decimal NumVinculacion, string CodConcepto, DateTime FechaIni, object FechaFin,
            decimal Valor, decimal Origen, decimal DetOrigen, object ValorTotal, object ValorAcumulado,
            string Estado, object CodActoAdministrativo, object ActoAdministrativoFecha, object ActoAdministrativoNumero,
            decimal SecuenciaNovPeriodica, object oObs, object Intervenido, object CodTerceroIntervencion, object CodigoProceso)
        {
            // Update path with no entry-date check. The duplicate test also receives the row's own
            // SecuenciaNovPeriodica, so the data layer can tell the edited row apart from others.
            // The calendar check runs for every state. There is no alternative-concept step, so
            // the concept code is never redirected on update.
            using (UtilCLBD op = new UtilCLBD(Motor))
            {
                if (!op.VinculacionActiva(NumVinculacion))
                    throw new ApplicationException("Vinculacion esta inactivo o no existe");
            }

            if (FechaFin != DBNull.Value)
                if (FechaIni > DateTime.Parse(FechaFin.ToString()))
                    throw new ApplicationException(
                        "La Fecha Inicial no puede ser mayor que la Fecha Final");

            if (ValorTotal != DBNull.Value)
            {
                if ((decimal)ValorTotal < 0)
                    throw new ApplicationException("El Valor Total debe ser mayor a Cero(0)");

                if (ValorAcumulado == DBNull.Value)
                    throw new ApplicationException("El Valor Acumulado no es válido");
                if ((decimal)ValorAcumulado < 0)
                    throw new ApplicationException("El Valor Acumulado debe ser mayor o igual a cero (0)");
                if ((decimal)ValorAcumulado > (decimal)ValorTotal)
                    throw new ApplicationException("El Valor Acumulado debe ser menor o igual a ValorTotal");
            }
            else
            {
                if (ValorAcumulado != DBNull.Value)
                    throw new ApplicationException("El Valor Acumulado no es válido");
            }
            if (bdNovPeriodica.ExisteNovPeriodicaxFecha(NumVinculacion, CodConcepto, FechaIni, SecuenciaNovPeriodica))
                throw new ApplicationException("Ya existe una Novedad para esta fecha");

            ValidarRegla(CodConcepto, Valor);
            VerificarCronograma(Estado, NumVinculacion, FechaIni, false);

            ValidacionesPensionados(NumVinculacion, CodConcepto);

            // While 5209 is "S", libranza concepts cannot be edited, whatever their origin.
            bool indBenefTributario5X1000 = Motor.LeerConfiguracionEF(5209, "S") == "S";
            if (indBenefTributario5X1000 && bdNovPeriodica.EsConceptoLibranza(CodConcepto))
                throw new ApplicationException("No se puede Editar Novedad para el Concepto: " + CodConcepto);
            else
                bdNovPeriodica.Actualizar(NumVinculacion, CodConcepto, FechaIni, FechaFin, Valor, Origen, DetOrigen, ValorTotal, ValorAcumulado, Estado, CodActoAdministrativo, ActoAdministrativoFecha, ActoAdministrativoNumero, SecuenciaNovPeriodica, oObs, Intervenido, CodTerceroIntervencion, CodigoProceso);
        }

        /// <summary>
        /// Radicación variant of the update. It runs the same checks as the intervention update
        /// plus ValidacionInsolvencia, and the data layer receives FechaRadicacion in place of the
        /// intervention fields.
        /// </summary>
        public void Actualizar(decimal NumVinculacion, string CodConcepto, DateTime FechaIni, object FechaFin,
            decimal Valor, decimal Origen, decimal DetOrigen, object ValorTotal, object ValorAcumulado,
            string Estado, object CodActoAdministrativo, object ActoAdministrativoFecha, object ActoAdministrativoNumero,
            decimal SecuenciaNovPeriodica, object oObs, DateTime FechaRadicacion)
        {
            using (UtilCLBD op = new UtilCLBD(Motor))
            {
                if (!op.VinculacionActiva(NumVinculacion))
                    throw new ApplicationException("Vinculacion esta inactivo o no existe");
            }

            if (FechaFin != DBNull.Value)
                if (FechaIni > DateTime.Parse(FechaFin.ToString()))
                    throw new ApplicationException(
                        "La Fecha Inicial no puede ser mayor que la Fecha Final");

            if (ValorTotal != DBNull.Value)
            {
                if ((decimal)ValorTotal < 0)
                    throw new ApplicationException("El Valor Total debe ser mayor a Cero(0)");

                if (ValorAcumulado == DBNull.Value)
                    throw new ApplicationException("El Valor Acumulado no es válido");
                if ((decimal)ValorAcumulado < 0)
                    throw new ApplicationException("El Valor Acumulado debe ser mayor o igual a cero (0)");
                if ((decimal)ValorAcumulado > (decimal)ValorTotal)
                    throw new ApplicationException("El Valor Acumulado debe ser menor o igual a ValorTotal");
            }
            else
            {
                if (ValorAcumulado != DBNull.Value)
                    throw new ApplicationException("El Valor Acumulado no es válido");
            }
            if (bdNovPeriodica.ExisteNovPeriodicaxFecha(NumVinculacion, CodConcepto, FechaIni, SecuenciaNovPeriodica))
                throw new ApplicationException("Ya existe una Novedad para esta fecha");

            ValidarRegla(CodConcepto, Valor);
            VerificarCronograma(Estado, NumVinculacion, FechaIni, false);

            ValidacionesPensionados(NumVinculacion, CodConcepto);
            ValidacionInsolvencia(NumVinculacion, CodConcepto);
            bool indBenefTributario5X1000 = Motor.LeerConfiguracionEF(5209, "S") == "S";
            if (indBenefTributario5X1000 && bdNovPeriodica.EsConceptoLibranza(CodConcepto))
                throw new ApplicationException("No se puede Ingresar Novedad para el Concepto: " + CodConcepto);
            else
                bdNovPeriodica.Actualizar(NumVinculacion, CodConcepto, FechaIni, FechaFin, Valor, Origen, DetOrigen, ValorTotal, ValorAcumulado, Estado, CodActoAdministrativo, ActoAdministrativoFecha, ActoAdministrativoNumero, SecuenciaNovPeriodica, oObs, FechaRadicacion);
        }

        /// <summary>
        /// Pension-aware update. It derives codTerceroReemplazo and numRadTerminacion from the
        /// act-code lists as the pension-aware insert does. The sequence-based duplicate test
        /// applies whatever esEsquemaPensionado is.
        /// </summary>
        public void Actualizar(decimal NumVinculacion, string CodConcepto, DateTime FechaIni, object FechaFin,
            decimal Valor, decimal Origen, decimal DetOrigen, object ValorTotal, object ValorAcumulado,
            string Estado, object CodActoAdministrativo, object ActoAdministrativoFecha, object ActoAdministrativoNumero,
            decimal SecuenciaNovPeriodica, object oObs, object Intervenido, object CodTerceroIntervencion, object CodigoProceso,
            string esEsquemaPensionado, string codActoAdminJuzgado, string codActoNumRadTerminacion, string codJuzgado, string numeroRadicadoTerminacion)
        {
            using (UtilCLBD op = new UtilCLBD(Motor))
            {
                if (!op.VinculacionActiva(NumVinculacion))
                    throw new ApplicationException("Vinculacion esta inactivo o no existe");
            }

            if (FechaFin != DBNull.Value)
                if (FechaIni > DateTime.Parse(FechaFin.ToString()))
                    throw new ApplicationException(
                        "La Fecha Inicial no puede ser mayor que la Fecha Final");

            if (ValorTotal != DBNull.Value)
            {
                if ((decimal)ValorTotal < 0)
                    throw new ApplicationException("El Valor Total debe ser mayor a Cero(0)");

                if (ValorAcumulado == DBNull.Value)
                    throw new ApplicationException("El Valor Acumulado no es válido");
                if ((decimal)ValorAcumulado < 0)
                    throw new ApplicationException("El Valor Acumulado debe ser mayor o igual a cero (0)");
                if ((decimal)ValorAcumulado > (decimal)ValorTotal)
                    throw new ApplicationException("El Valor Acumulado debe ser menor o igual a ValorTotal");
            }
            else
            {
                if (ValorAcumulado != DBNull.Value)
                    throw new ApplicationException("El Valor Acumulado no es válido");
            }
            if (bdNovPeriodica.ExisteNovPeriodicaxFecha(NumVinculacion, CodConcepto, FechaIni, SecuenciaNovPeriodica))
                throw new ApplicationException("Ya existe una Novedad para esta fecha");

            ValidarRegla(CodConcepto, Valor);
            VerificarCronograma(Estado, NumVinculacion, FechaIni, false);

            //Validacion Proc/Admi para pensionados
            object codTerceroReemplazo = DBNull.Value;
            object numRadTerminacion = DBNull.Value;

            // Same list matching as in the pension-aware insert: items are not trimmed, a
            // non-numeric court code stays DBNull, and a blank filing number stays DBNull.
            if (esEsquemaPensionado == "S")
            {
                if (codActoAdminJuzgado.Split(',').Contains(CodActoAdministrativo.ToString()))
                {
                    if (Validar.EsNumero(codJuzgado))
                        codTerceroReemplazo = Convert.ToDecimal(codJuzgado);
                }

                if (codActoNumRadTerminacion.Split(',').Contains(CodActoAdministrativo.ToString()))
                {
                    if (!string.IsNullOrWhiteSpace(numeroRadicadoTerminacion))
                        numRadTerminacion = numeroRadicadoTerminacion;
                }
            }

            ValidacionesPensionados(NumVinculacion, CodConcepto);
            ValidacionInsolvencia(NumVinculacion, CodConcepto);
            bool indBenefTributario5X1000 = Motor.LeerConfiguracionEF(5209, "S") == "S";
            if (indBenefTributario5X1000 && bdNovPeriodica.EsConceptoLibranza(CodConcepto))
                throw new ApplicationException("No se puede Editar Novedad para el Concepto: " + CodConcepto);
            else
                bdNovPeriodica.Actualizar(NumVinculacion, CodConcepto, FechaIni, FechaFin, Valor, Origen, DetOrigen, ValorTotal, ValorAcumulado, Estado, CodActoAdministrativo, ActoAdministrativoFecha, ActoAdministrativoNumero, SecuenciaNovPeriodica, oObs, Intervenido, CodTerceroIntervencion, CodigoProceso, codTerceroReemplazo, numRadTerminacion);
        }

        /// <summary>
        /// Counts novelties of this vinculación and concept with origin '4' that appear in
        /// liquidation detail with the given sequence. SecuenciaAusencia is compared with
        /// li.secuencianovperiodica. The left join to ausencia_tss adds no filter, but each
        /// matching absence row is counted.
        /// </summary>
        public int validarLiquidacion(decimal NumVinculacion, decimal SecuenciaAusencia, string CodConcepto)
        {
            string sql = "select count(nov.numvinculacion) from novperiodica_tcl nov left join ausencia_tss aus on  nov.numvinculacion = aus.numvinculacion and nov.detorigen = aus.secuenciaausencia"
                + " inner join liquidaciondet_tcl li on li.numvinculacion = nov.numvinculacion and li.codconcepto = nov.codconcepto and li.secuencianovperiodica = nov.secuencianovperiodica"
                + " where nov.numvinculacion = " + NumVinculacion.ToString()
                + " and nov.CODCONCEPTO = " + Motor.Sql.Cadena(CodConcepto)
                + " and origen = '4' and li.secuencianovperiodica = " + SecuenciaAusencia.ToString();
            // LeerEscalar gets 0 as its default. The result is parsed from its text into an int.
            return int.Parse(Motor.LeerEscalar(sql, (int)0).ToString());
        }

        public bool validarLiquidacionHistoriConfirmado(decimal NumVinculacion, string CodConcepto, decimal Secuencia)
        {
            return bdNovPeriodica.validarLiquidacionHistoriConfirmado(NumVinculacion, CodConcepto, Secuencia);
        }

        /// <summary>
        /// Borra la Novedad
        /// </summary>
        /// <param name="NumVinculacion"></param>
        /// <param name="CodConcepto"></param>
        /// <param name="SecuenciaNovPeriodica"></param>
        public void Borrar(decimal NumVinculacion, string CodConcepto, decimal SecuenciaNovPeriodica)
        {
            // State and start date are read from the stored row, so the calendar check uses the
            // saved values. As on insert, states "A" and "H" skip that check before the row is
            // deleted.
            string estado = bdNovPeriodica.Estado(NumVinculacion, CodConcepto, SecuenciaNovPeriodica);
            DateTime fechaIni = bdNovPeriodica.ObtenerFechaIni(NumVinculacion, CodConcepto, SecuenciaNovPeriodica);
            if (!(estado.Equals("A")) && (!estado.Equals("H")))
                VerificarCronograma(estado, NumVinculacion, fechaIni, false);
            bdNovPeriodica.Borrar(NumVinculacion, CodConcepto, SecuenciaNovPeriodica);
        }

        /// <summary>
        /// Loads into the data object's DataSource and requires exactly one row. Zero or several
        /// rows throw with the count in the message, for example "Registros leidos=0".
        /// </summary>
        public NovPeriodicaDs.NovPeriodica_TCLDataTable Seleccionar(decimal NumVinculacion, string CodConcepto, decimal CodSecuencia)
        {
            bdNovPeriodica.Seleccionar(NumVinculacion, CodConcepto, CodSecuencia);
            NovPeriodicaDs.NovPeriodica_TCLDataTable dtbBanco = (NovPeriodicaDs.NovPeriodica_TCLDataTable)bdNovPeriodica.DataSource;
            if (dtbBanco.Rows.Count != 1)
                throw new ApplicationException("No se puede editar. Registros leidos=" + dtbBanco.Rows.Count.ToString());
            return dtbBanco;
        }

        public string ValidarConceptoTerceroIntervencion(string CodConcepto)
        {
            return bdNovPeriodica.ValidarConceptoTerceroIntervencion(CodConcepto);
        }
        public string EsIntervenido(string CodConcepto)
        {
            return bdNovPeriodica.EsIntervenido(CodConcepto);
        }

        /// <summary>
        /// A local NovPeriodicaBD hides the shared field and is disposed when the call returns.
        /// </summary>
        public DataTable ObtenerDatosIntervencion(string CodConcepto)
        {
            using (NovPeriodicaBD bdNovPeriodica = new NovPeriodicaBD(Motor))
            {
                return bdNovPeriodica.ObtenerDatosIntervencion(CodConcepto);
            }
        }

        /// <summary>
        /// Uses its own short-lived data object; the FechaIniFrec and FechaFinFrec bounds are
        /// passed through unchanged.
        /// </summary>
        public decimal ObtenerValorAcumuladoMes(decimal NumVinculacion, object FechaIniFrec, object FechaFinFrec)
        {
            using (NovPeriodicaBD bdNovPeriodica = new NovPeriodicaBD(Motor))
            {
                return bdNovPeriodica.ObtenerValorAcumuladoMes(NumVinculacion, FechaIniFrec, FechaFinFrec);
            }
        }

        /// <summary>
        /// Same pattern as ObtenerValorAcumuladoMes, calling the data layer's positive-value
        /// variant.
        /// </summary>
        public decimal ObtenerValorAcumuladoMesPositivas(decimal NumVinculacion, object FechaIniFrec, object FechaFinFrec)
        {
            using (NovPeriodicaBD bdNovPeriodica = new NovPeriodicaBD(Motor))
            {
                return bdNovPeriodica.ObtenerValorAcumuladoMesPositivas(NumVinculacion, FechaIniFrec, FechaFinFrec);
            }
        }

        /// <summary>
        /// The answer comes from a local data object, not from the shared field that
        /// EsConceptoLibranza uses in the insert checks.
        /// </summary>
        public bool ValidarConceptoLibranza(string CodConcepto)
        {
            using (NovPeriodicaBD bdNovPeriodica = new NovPeriodicaBD(Motor))
            {
                return bdNovPeriodica.ValidarConceptoLibranza(CodConcepto);
            }
        }

        /// <summary>
        /// The new data object is not wrapped in using, so it is left undisposed while the caller
        /// works with the returned command.
        /// </summary>
        public IDbCommand CargarFiltro(object NumVinculacion, object CodConcepto, object FechaIni, object FechaFin, object Estado)
        {
            //Filtra los datos de acuerdo a los parámetros recibidos
            NovPeriodicaBD bdNovPeriodica = new NovPeriodicaBD(Motor);
            return bdNovPeriodica.CargarFiltro(NumVinculacion, CodConcepto, FechaIni, FechaFin, Estado);
        }

        /// <summary>
        /// No switch gates this check. The insolvency novelty code comes from configuration 6557,
        /// default "ND", and is looked up as of now. Concepts in the INSOEXCEPCION list are exempt,
        /// so a type "D" concept on that list passes even when the insolvency novelty exists.
        /// </summary>
        public void ValidacionInsolvencia(decimal numVinculacion, string codConcepto)
        {
            var codNovInsol = Motor.LeerConfiguracion(6557, "ND");
            var naturaleza = bdNovPeriodica.ObtenerTipoConcepto(codConcepto);
            var novedadInsolvencia = bdNovPeriodica.ExisteNovedad(numVinculacion, codNovInsol, DateTime.Now);
            // The exception list is read first for every concept because of the && order. The
            // single & then combines the result with the insolvency lookup that was already made.
            if ((!ValidarConceptoExceptoInsolvencia(codConcepto) && naturaleza == "D") & novedadInsolvencia)
                throw new ApplicationException("No es posible ingresar la novedad por el concepto registrado; la condición del empleado es de insolvencia.");
        }

        /// <summary>
        /// List items are trimmed but codConcepto is not, and the match is case-sensitive. For
        /// example, " 15, 20" matches "20" but not " 20". An empty collection yields one empty
        /// item, which matches only an empty code.
        /// </summary>
        public bool  ValidarConceptoExceptoInsolvencia(string codConcepto)
        {
            using (UtilHGPrc hgprc = new UtilHGPrc(Motor))
            {
                string sconceptos = hgprc.CargarColeccion("INSOEXCEPCION");
                var conceptos = sconceptos.Split(',').Select(c => c.Trim());
                return conceptos.Contains(codConcepto);
            }
        }

        /// <summary>
        /// Any exception is passed to UtilHG.EventoCatch and turned into false. A caller therefore
        /// sees the same result for a failure as for a false answer from BorrarNovedadesSimuladas.
        /// </summary>
        public bool RestaurarNovPeriodicaSimuladas(decimal NumVinculacion, DateTime FechaInicio, string CodConcepto)
        {
            try
            {
                using (NovPeriodicaBD bdNovPeriodica = new NovPeriodicaBD(Motor))
                {
                    return bdNovPeriodica.BorrarNovedadesSimuladas(NumVinculacion, FechaInicio, CodConcepto);
                }
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                return false;
            }
        }

        /// <summary>
        /// Resolves the liquidation date for an occurrence date. It goes from the latest
        /// vinculación detail to that detail's frequency code, then calls UtilHGPrc.FechaLiqNovedad
        /// with novelty type N. A detail code of 0 means there is no detail and throws.
        /// </summary>
        public DateTime FeclaLiquidacion(decimal Numvinculacion, DateTime FechaOcurrencia)
        {
            decimal CodLiquidacionConfig = 0, FrecuenciaTipo = 0;
            DateTime FechaFinalFrecuencia = DateTime.MinValue;
            using (UtilHGBD bdUtilHG = new UtilHGBD(Motor))
            using (VinculacionDetBD bdVinculacionDet = new VinculacionDetBD(Motor))
            {
                CodLiquidacionConfig = bdVinculacionDet.ObtenerVinculacionDetUltima(Numvinculacion);
                if (CodLiquidacionConfig == 0)
                    throw new ApplicationException("No existen registros de Vinculacion Detalle");
                FrecuenciaTipo = bdUtilHG.CodFrecuencia(Numvinculacion, CodLiquidacionConfig);//se encuentra el codigo del cronograma en la tabla Frecuencia_tDet
                // enumNovedadTipo.N is passed as its numeric value, and a short-lived UtilHGPrc
                // does the date calculation.
                using (UtilHGPrc prc = new UtilHGPrc(Motor)) FechaFinalFrecuencia = prc.FechaLiqNovedad(Numvinculacion, FechaOcurrencia, FrecuenciaTipo, Convert.ToDecimal(enumNovedadTipo.N));
            };
            return FechaFinalFrecuencia;
        }
    }
}
