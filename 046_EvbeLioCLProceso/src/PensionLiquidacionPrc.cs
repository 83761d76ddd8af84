/*
 * Process layer for pension payroll liquidation that mostly forwards to PensionLiquidacionBD and
 * adds calculations on the returned data. It holds two BD accessors: one on the injected Motor,
 * and one on a separate GALBEDEX Motor built from stored connection settings when the pensioner
 * scheme flag is on. Only CargarNovedadesGALBEDEX and EjecutarLiquidacionCondicionEnGALBEDEX query
 * through the second. The calculations cover prorated historical concept totals, the Mesada14
 * amount, returned pension after a death date and unpaid schooling periods. Other methods pick the
 * bank account for a liquidation or read scheme configuration, and both accessors are created in
 * the constructor and released in Dispose.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using EvbeLio.CL.BD;
using EvbeLio.CL.Modelo;
using EvbeLio.HG.Modelo;
using EvbeLio.PP.Modelo;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.PE.Modelo;
using EvbeLio.FM.Modelo;
using Pensionado_MPP = FendaNo.Modelo.Pensionado.Pensionado_MPP;

namespace EvbeLio.CL.Proceso
{
    /// <summary>
    /// Gets Motor from BasePrc; each instance owns its two accessors, so it must be disposed to
    /// release them.
    /// </summary>
    public class PensionLiquidacionPrc : BasePrc
    {
        private PensionLiquidacionBD _pensionLiquidacionBD = null;
        /// <summary>
        /// Accessor used only for the GALBEDEX queries; its Motor differs from the main one only
        /// under the pensioner scheme.
        /// </summary>
        private PensionLiquidacionBD _pensionLiquidacionBD_GALBEDEXExterno = null;

        /// <summary>
        /// Reads configuration 6425 while constructing, so a failure to build the GALBEDEX Motor
        /// escapes the constructor as the ApplicationException raised by
        /// ObtenerMotorGALBEDEXExterno.
        /// </summary>
        public PensionLiquidacionPrc(Motor MotorBD)
            : base(MotorBD)
        {
            _pensionLiquidacionBD = new PensionLiquidacionBD(Motor);
            // Outside the pensioner scheme the GALBEDEX accessor reuses this Motor, so the GALBEDEX
            // methods below then run against the main database.
            Motor motorGALBEDEXExterno = EsEsquemaPensionado(Motor) ? ObtenerMotorGALBEDEXExterno(Motor) : Motor;
            _pensionLiquidacionBD_GALBEDEXExterno = new PensionLiquidacionBD(motorGALBEDEXExterno);
        }

        /// <summary>
        /// Both accessors are disposed only on the explicit path; the fields are cleared on both
        /// paths before the base cleanup runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _pensionLiquidacionBD.Dispose();
                _pensionLiquidacionBD_GALBEDEXExterno.Dispose();
            }

            _pensionLiquidacionBD = null;
            _pensionLiquidacionBD_GALBEDEXExterno = null;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds a new Motor from the stored connection named by CONEXION_FMEXT and flags it as
        /// GALBEDEX. The caller owns the returned Motor. Every failure, including the two
        /// configuration checks, is rethrown as ApplicationException carrying only the original
        /// message, with no inner exception.
        /// </summary>
        public static Motor ObtenerMotorGALBEDEXExterno(Motor motor)
        {
            try
            {
                // A blank value, including the empty default when the setting is absent, stops
                // here.
                string conexion = motor.LeerConfiguracion2("CONEXION_FMEXT", "");
                if (string.IsNullOrWhiteSpace(conexion))
                    throw new ApplicationException("No fue posible cargar la configuración para el esquema de GALBEDEX");

                using (ConexionBD conexionBD = new ConexionBD(motor))
                {
                    // The setting value is the connection name looked up here; it is also passed
                    // into the certificate below.
                    Conexion_MH conexionModelo = conexionBD.SeleccionarConexion(conexion);
                    if (conexionModelo == null)
                        throw new ApplicationException("No fue posible cargar la conexión del esquema de GALBEDEX");

                    string bdSEnc = "DECRYPTION_KEY_PLACEHOLDER";
                    string bdU = conexionModelo.USUARIOBD;
                    string bdC = conexionModelo.CLAVEBD;
                    // Only the stored password is decrypted; the user name and connection string
                    // are used as stored.
                    bdC = SeguridadBD.Desencriptar(bdC, bdSEnc);
                    string bdCad = conexionModelo.CADENACONEXION;
                    // TIPOBD and PROVEEDORBD are converted to int and cast to EnumTipoBD and
                    // EnumProveedorBD; a value that cannot be converted throws and is rewrapped by
                    // the catch below.
                    int bdTip = Convert.ToInt32(conexionModelo.TIPOBD);
                    int bdProv = Convert.ToInt32(conexionModelo.PROVEEDORBD);

                    Certificado certificado = new Certificado(bdU, bdC, bdCad, (EnumProveedorBD)bdProv, (EnumTipoBD)bdTip, conexion, string.Empty, string.Empty, string.Empty, 1);
                    Motor motorRestore = new Motor(certificado);
                    // Copies the calling Motor's user so the new Motor reports the same user.
                    motorRestore.Certificado.Usuario = motor.Certificado.Usuario;
                    motorRestore.EsEsquemaGALBEDEX = true;
                    return motorRestore;
                }
            }
            catch (Exception ex)
            {
                throw new ApplicationException("Error estableciendo la conexión: " + ex.Message);
            }
        }

        /// <summary>
        /// Reads configuration 6425 with default N; only an exact S turns the scheme on, so a
        /// lowercase s or any other value counts as off.
        /// </summary>
        public static bool EsEsquemaPensionado(Motor motor)
        {
            return (motor.LeerConfiguracion(6425, "N") == "S");
        }

        /// <summary>
        /// Chooses a default for a null property value by matching the type's full name
        /// case-insensitively: decimal gives 0, DateTime gives a fixed early date, and string gives
        /// empty. Only reference or Nullable types can hold null, and a Nullable's full name embeds
        /// its underlying type, so decimal? matches DECIMAL. Any other type throws.
        /// </summary>
        private object PropiedadValorDefecto(PropertyInfo propiedad)
        {
            if (propiedad.PropertyType.FullName.ToUpperInvariant().Contains("DECIMAL"))
                return 0m;
            else if (propiedad.PropertyType.FullName.ToUpperInvariant().Contains("DATETIME"))
                return new DateTime(1900, 1, 1);
            else if (propiedad.PropertyType.FullName.ToUpperInvariant().Contains("STRING"))
                return string.Empty;
            else
                throw new ApplicationException("No se puede identificar el valor por defecto de la propiedad " + propiedad.Name + ".");
        }

        /// <summary>
        /// Reads a Pensionado_MPP property by name through reflection, so the column must match a
        /// public property name exactly, since GetProperty is case-sensitive. A null liquidation
        /// reads from a fresh Pensionado_MPP, so its unset properties come back through
        /// PropiedadValorDefecto. An unknown name throws ApplicationException.
        /// </summary>
        public object PensionadoColumna(string columna, PensionLiquidacion_M pensionLiquidacion)
        {
            Pensionado_MPP pensionado = new Pensionado_MPP();
            if (pensionLiquidacion != null)
                pensionado = pensionLiquidacion.Pensionado;

            Type t = pensionado.GetType();
            PropertyInfo p = t.GetProperty(columna);
            if (p != null)
            {
                object objv = p.GetValue(pensionado);
                if (objv == null)
                    return PropiedadValorDefecto(p);
                else
                    return objv;
            }
            else
                throw new ApplicationException("No existe una columna de nombre " + columna + ".");
        }

        /// <summary>
        /// Same lookup as PensionadoColumna, but over the liquidation's Pension_MPP.
        /// </summary>
        public object PensionColumna(string columna, PensionLiquidacion_M pensionLiquidacion)
        {
            Pension_MPP pension = new Pension_MPP();
            if (pensionLiquidacion != null)
                pension = pensionLiquidacion.Pension;

            Type t = pension.GetType();
            PropertyInfo p = t.GetProperty(columna);
            if (p != null)
            {
                object objv = p.GetValue(pension);
                if (objv == null)
                    return PropiedadValorDefecto(p);
                else
                    return objv;
            }
            else
                throw new ApplicationException("No existe una columna de nombre " + columna + ".");
        }

        /// <summary>
        /// When the pension carries ENLACEPRINCIPAL, the linked main liquidation is loaded by that
        /// identifier and attached as EnlacePrincipal, which PensionMesada14 then reads for its
        /// date.
        /// </summary>
        public PensionLiquidacion_M SeleccionarPensionLiquidacion(decimal numVinculacion)
        {
            PensionLiquidacion_M pensionLiquidacion = _pensionLiquidacionBD.SeleccionarPensionLiquidacion(numVinculacion);
            if (pensionLiquidacion != null && pensionLiquidacion.Pension.ENLACEPRINCIPAL.HasValue)
                pensionLiquidacion.EnlacePrincipal = _pensionLiquidacionBD.SeleccionarPensionLiquidacionXIdentificador(pensionLiquidacion.Pension.ENLACEPRINCIPAL.Value);
            return pensionLiquidacion;
        }

        /// <summary>
        /// The effective date is the earlier of the main link's FECHASTATUS and this pension's own.
        /// A missing date counts as MaxValue, so with neither present the result is 0, as it also
        /// is on or after the later cutoff. Up to the earlier cutoff any BASICO qualifies; after
        /// it, only a BASICO of at most three times valorSALMI does.
        /// </summary>
        public decimal PensionMesada14(PensionLiquidacion_M pensionLiquidacion, decimal valorSALMI)
        {
            DateTime fechaMesada14Apli = pensionLiquidacion.EnlacePrincipal?.Pension?.FECHASTATUS ?? DateTime.MaxValue;
            DateTime fecha = pensionLiquidacion.Pension.FECHASTATUS ?? DateTime.MaxValue;
            fecha = fechaMesada14Apli < fecha ? fechaMesada14Apli : fecha;
            if (fecha == DateTime.MaxValue || fecha >= new DateTime(2011, 7, 31))
                return 0;

            // A missing participation counts as 100, giving the full BASICO.
            decimal participacion = pensionLiquidacion.Pensionado.PORCENTAJEPARTICIPACION ?? 100m;
            decimal valor = 0;
            if (fecha <= new DateTime(2005, 7, 24))
            {
                valor = (pensionLiquidacion.VinculacionDet.BASICO * participacion) / 100m;
            }
            else
            {
                // Example: BASICO 2,000, participation 50 and SALMI 1,000 give 2,000 <= 3,000, so
                // 2,000*50/100 = 1,000, while a BASICO of 3,500 would give 0.
                if (pensionLiquidacion.VinculacionDet.BASICO <= (valorSALMI * 3m))
                {
                    valor = (pensionLiquidacion.VinculacionDet.BASICO * participacion) / 100m;
                }
            }
            return valor;
        }

        /// <summary>
        /// Takes basico explicitly instead of reading VinculacionDet. Unlike the other overload, it
        /// does not take the earlier date: the main link's FECHASTATUS wins whenever present, and
        /// this pension's date is used only if that one is missing.
        /// </summary>
        public decimal PensionMesada14(PensionLiquidacion_M pensionLiquidacion, decimal valorSALMI, decimal basico)
        {
            DateTime? fechaMesada14Apli = pensionLiquidacion.EnlacePrincipal?.Pension?.FECHASTATUS;
            DateTime? fecha = fechaMesada14Apli ?? pensionLiquidacion.Pension.FECHASTATUS;

            if (!fecha.HasValue || fecha.Value >= new DateTime(2011, 7, 31))
                return 0;

            decimal participacion = pensionLiquidacion.Pensionado.PORCENTAJEPARTICIPACION ?? 100m;
            decimal valor = 0;
            if (fecha.Value <= new DateTime(2005, 7, 24))
            {
                valor = (basico * participacion) / 100m;
            }
            else
            {
                if (basico <= (valorSALMI * 3m))
                {
                    valor = (basico * participacion) / 100m;
                }
            }
            return valor;
        }

        /// <summary>
        /// Sums historical liquidation values for the given concepts over fechaIni to fechaFin,
        /// prorating each liquidation date's group by days. The caller's codConceptoLista is
        /// extended in place with the mapped retroactive concept codes, and those codes stay in the
        /// list after the call. A null or empty list returns 0 without querying.
        /// </summary>
        public decimal ValorHistorico(decimal numVinculacion, DateTime fechaIni, DateTime fechaFin, List<string> codConceptoLista)
        {
            if (codConceptoLista == null || !codConceptoLista.Any())
                return 0m;

            List<ConceptoRetroactivo_MCL> conceptoRetroLista = _pensionLiquidacionBD.ConceptoRetroLista(codConceptoLista);
            List<string> conceptoRetroCalculadoLista = conceptoRetroLista?.Select(x => x.CODCONCEPTORETRO).Distinct().ToList() ?? new List<string>();
            // Only the retroactive codes are made distinct; one that already appears in the
            // caller's list is added again.
            codConceptoLista.AddRange(conceptoRetroCalculadoLista);

            List<Liquidacion_MCL> liquidacionLista = LiquidacionHistoricaLista(numVinculacion, fechaIni, fechaFin, codConceptoLista);
            if (liquidacionLista == null || !liquidacionLista.Any())
                return 0m;

            // Rows are grouped by FECHA. Each group starts at its smallest FECHAINI, and its value
            // sums VALOR with RI class rows subtracted; for example, rows of 100 and 30 (RI) give
            // 70.
            var agrupacionLiqHist = liquidacionLista.GroupBy(x => x.FECHA).Select(x => new { FechaIni = x.Min(y => y.FECHAINI), Fecha = x.Key, Valor = x.Sum(y => y.VALOR * (y.CLASECONCEPTO == "RI" ? -1 : 1)) });
            decimal totalesConceptos = 0m;
            foreach (var liqHist in agrupacionLiqHist)
            {
                decimal proporcional;
                // A group that matches the requested period exactly is taken whole; otherwise it
                // is scaled by requested days over group days, and a non-positive group length
                // counts as 30. Example: if the group spans 30 days worth 300 and the request
                // spans 10, the share is 300*10/30 = 100.
                if (fechaIni != liqHist.FechaIni || fechaFin != liqHist.Fecha)
                {
                    int totalDias = Fecha.DiferenciaDias(liqHist.FechaIni, liqHist.Fecha);
                    totalDias = totalDias > 0 ? totalDias : 30;
                    int totalDiasValorHistorico = Fecha.DiferenciaDias(fechaIni, fechaFin);
                    proporcional = (liqHist.Valor * totalDiasValorHistorico) / totalDias;
                }
                else
                    proporcional = liqHist.Valor;
                totalesConceptos += proporcional;
            }

            return totalesConceptos;
        }

        public VinculacionDet_MPP SeleccionarVinculacionDet(decimal numVinculacion, DateTime fechaCorteIni)
        {
            return _pensionLiquidacionBD.SeleccionarVinculacionDet(numVinculacion, fechaCorteIni);
        }

        /// <summary>
        /// Wraps the single code in a list and delegates to the list overload.
        /// </summary>
        public List<Liquidacion_MCL> LiquidacionHistoricaLista(decimal numVinculacion, DateTime fechaIni, DateTime fechaFin, string codConcepto)
        {
            return LiquidacionHistoricaLista(numVinculacion, fechaIni, fechaFin, new List<string>() { codConcepto });
        }

        public List<Liquidacion_MCL> LiquidacionHistoricaLista(decimal numVinculacion, DateTime fechaIni, DateTime fechaFin, List<string> codConceptoLista)
        {
            return _pensionLiquidacionBD.LiquidacionHistoricaLista(numVinculacion, fechaIni, fechaFin, codConceptoLista);
        }

        public List<Liquidacion_MCL> LiquidacionHistoricaLista(decimal numVinculacion, decimal vinculacionDet, DateTime fechaIni, DateTime fechaFin, string codConcepto)
        {
            return _pensionLiquidacionBD.LiquidacionHistoricaLista(numVinculacion, vinculacionDet, fechaIni, fechaFin, codConcepto);
        }

        public List<ColeccionConcepto_MCL> ColeccionConceptoLista(string codColeccion, bool usarStartWith = false)
        {
            return _pensionLiquidacionBD.ColeccionConceptoLista(codColeccion, usarStartWith);
        }

        /// <summary>
        /// Chooses the bank data written into the liquidation base. The first choice is a
        /// vinculación account in state 1 whose validity covers fechaFinLiq, latest FECHAINI first;
        /// failing that, the first state-1 account in list order is used. The employee's bank
        /// information is consulted only when no such account exists, and nothing is written if
        /// neither source qualifies.
        /// </summary>
        public void IniciarLiquidarVinculacionPensionado(decimal codEmpleado, decimal numVinculacion, string codNomina, DateTime fechaFinLiq)
        {
            List<CuentaBancaria_MPP> cuentaBancariaLista = _pensionLiquidacionBD.SeleccionarCuentaBancariaLista(numVinculacion);
            CuentaBancaria_MPP cuentaBancariaAplicarLiq = null;
            // DateTime.MinValue means no end date, which skips the date-based choice.
            if (fechaFinLiq > DateTime.MinValue)
            {
                // A missing FECHAFIN counts as still open. Example: two open accounts starting in
                // months 1 and 6, with fechaFinLiq in month 8, pick the month-6 account.
                cuentaBancariaAplicarLiq = cuentaBancariaLista?.Where(x => x.CODESTADOCUENTABANCARIA == 1m && x.FECHAINI <= fechaFinLiq && (!x.FECHAFIN.HasValue || x.FECHAFIN.Value >= fechaFinLiq))
                                                .OrderByDescending(x => x.FECHAINI)
                                                .ToList()
                                                .FirstOrDefault();
            }
            if (cuentaBancariaAplicarLiq == null)
            {
                cuentaBancariaAplicarLiq = cuentaBancariaLista?.FirstOrDefault(x => x.CODESTADOCUENTABANCARIA == 1m);
            }
            if (cuentaBancariaAplicarLiq != null)
            {
                _pensionLiquidacionBD.ActualizarLiquidacionBase(numVinculacion, codNomina, cuentaBancariaAplicarLiq.CODBANCO, cuentaBancariaAplicarLiq.CODCUENTATIPO, cuentaBancariaAplicarLiq.NUMCUENTA, cuentaBancariaAplicarLiq.CODBANCOSUCURSAL);
            }
            else
            {
                List<InformacionBancaria_MPP> infobancariaLista = _pensionLiquidacionBD.SeleccionarInfoBancariaLista(codEmpleado);
                InformacionBancaria_MPP infobancariaAplicarLiq = null;
                if (fechaFinLiq > DateTime.MinValue)
                {
                    // The dated choice accepts CUENTANOMINA 1 or ERACUENTANOMINA 1, while the
                    // undated fallback below accepts only CUENTANOMINA 1.
                    infobancariaAplicarLiq = infobancariaLista?.Where(x => (x.CUENTANOMINA == 1 || x.ERACUENTANOMINA == 1m) && x.FECHAINI <= fechaFinLiq && (!x.FECHAFIN.HasValue || x.FECHAFIN.Value >= fechaFinLiq))
                                                .OrderByDescending(x => x.FECHAINI)
                                                .ToList()
                                                .FirstOrDefault();
                }
                if (infobancariaAplicarLiq == null)
                {
                    infobancariaAplicarLiq = infobancariaLista?.FirstOrDefault(x => x.CUENTANOMINA == 1m);
                }
                if (infobancariaAplicarLiq != null)
                {
                    // This path passes only the branch code, using the shorter
                    // ActualizarLiquidacionBase overload.
                    _pensionLiquidacionBD.ActualizarLiquidacionBase(numVinculacion, codNomina, infobancariaAplicarLiq.CODBANCOSUCURSAL);
                }
            }
        }

        public List<GrupoDividirLiquidacion_MCL> CargarGruposParaDividirLiquidacion()
        {
            return _pensionLiquidacionBD.CargarGruposParaDividirLiquidacion();
        }

        /// <summary>
        /// Sums per-month mesada amounts prorated by the days after the death date, and gives 0 for
        /// a null dictionary. For each month keyed by its payment date, counting starts at the
        /// later of the day after death and the first of that month, and the day count to the key
        /// date is divided by 30. Example: mesada 900 with a DiferenciaDias of 21 gives 900*21/30 =
        /// 630.
        /// </summary>
        public decimal PensionDevolucion(decimal numVinculacionCausante, DateTime fechaFallecimiento)
        {
            Dictionary<DateTime, decimal> mesadaPorMesDict = _pensionLiquidacionBD.PensionDevolucion(numVinculacionCausante, fechaFallecimiento);
            if (mesadaPorMesDict == null)
                return 0m;

            decimal totalMesada = 0m;
            foreach (KeyValuePair<DateTime, decimal> mesadaPorMes in mesadaPorMesDict)
            {
                DateTime fechaMesada = mesadaPorMes.Key;
                decimal valMesada = mesadaPorMes.Value;
                DateTime fechaValidaIni = fechaFallecimiento.AddDays(1) > new DateTime(fechaMesada.Year, fechaMesada.Month, 1) ? fechaFallecimiento.AddDays(1) : new DateTime(fechaMesada.Year, fechaMesada.Month, 1);
                int diasProporcional = Fecha.DiferenciaDias(fechaValidaIni, fechaMesada);
                totalMesada += (valMesada * diasProporcional / 30m);
            }

            return totalMesada;
        }

        /// <summary>
        /// Unlike PensionDevolucion, the values are summed as returned with no day proration; a
        /// null result gives 0.
        /// </summary>
        public decimal PensionDevolucionConceptoPadre(decimal numVinculacion, DateTime fechaFallecimiento, string codConceptoBase)
        {
            Dictionary<DateTime, decimal> pensioPorConceptoPadreDict = _pensionLiquidacionBD.PensionDevolucionConceptoPadre(numVinculacion, fechaFallecimiento, codConceptoBase);
            if (pensioPorConceptoPadreDict == null)
                return 0m;

            decimal totalMesada = pensioPorConceptoPadreDict.Sum(x => x.Value);
            return totalMesada;
        }

        /// <summary>
        /// Lists month slices of the schooling novedad periods, up to the day before fechaHasta,
        /// that have no liquidation of the schooling concept. It returns null rather than an empty
        /// list when the ESCCODCPNOV setting is blank, so callers must handle both.
        /// </summary>
        public List<Tuple<DateTime, DateTime>> PeriodosEscolaridadNoPagados(decimal numVinculacion, DateTime fechaHasta)
        {
            string codConceptoEscNovedad = Motor.LeerConfiguracion2EF("ESCCODCPNOV", "");
            if (string.IsNullOrWhiteSpace(codConceptoEscNovedad))
                return null;

            List<Tuple<DateTime, DateTime>> periodoHistoricoEscNoPagados = new List<Tuple<DateTime, DateTime>>();
            List<NovPeriodica_MCL> novEscolaridadXVinculacionLista = _pensionLiquidacionBD.NovedadXConceptoLista(numVinculacion, codConceptoEscNovedad, fechaHasta);
            foreach (NovPeriodica_MCL nov in novEscolaridadXVinculacionLista?.OrderBy(x => x.FECHAINI).ToList() ?? new List<NovPeriodica_MCL>())
            {
                DateTime fechaIni = nov.FECHAINI;
                // An open-ended novedad runs to the day before fechaHasta, and any later end is
                // clipped to that day.
                DateTime fechaFin = nov.FECHAFIN ?? fechaHasta.AddDays(-1);
                fechaFin = fechaFin < fechaHasta.AddDays(-1) ? fechaFin : fechaHasta.AddDays(-1);
                // After each slice the start moves to the first of the next month, so a mid-month
                // start gives a partial first slice. Example: a start on the 15th gives a slice
                // from the 15th to month end, then whole months, then a last slice ending at
                // fechaFin. A novedad whose start is not before its clipped end adds nothing.
                for (; fechaIni < fechaFin; fechaIni = fechaIni.AddMonths(1), fechaIni = new DateTime(fechaIni.Year, fechaIni.Month, 1))
                {
                    DateTime fechaMesada = new DateTime(fechaIni.Year, fechaIni.Month, DateTime.DaysInMonth(fechaIni.Year, fechaIni.Month));
                    fechaMesada = fechaMesada < fechaFin ? fechaMesada : fechaFin;
                    // Each slice is queried on its own, so novedades that overlap can add the same
                    // unpaid slice more than once.
                    Liquidacion_MCL liqEsc = _pensionLiquidacionBD.LiquidacionXConcepto(numVinculacion, codConceptoEscNovedad, fechaIni, fechaMesada);
                    if (liqEsc == null)
                    {
                        periodoHistoricoEscNoPagados.Add(new Tuple<DateTime, DateTime>(fechaIni, fechaMesada));
                    }
                }
            }

            return periodoHistoricoEscNoPagados;
        }

        public static bool EsCoordinadorLiquidacion(Motor motor)
        {
            return PensionLiquidacionBD.EsCoordinadorLiquidacion(motor);
        }

        /// <summary>
        /// Runs through the GALBEDEX accessor, which outside the pensioner scheme uses the main
        /// database; the true argument is fixed.
        /// </summary>
        public List<NovedadGALBEDEX_M> CargarNovedadesGALBEDEX(decimal numVinculacion)
        {
            return _pensionLiquidacionBD_GALBEDEXExterno.CargarNovedadesGALBEDEX(numVinculacion, true);
        }

        public bool EjecutarLiquidacionCondicionEnGALBEDEX(decimal codConsulta, string consulta, Dictionary<string, object> parametros)
        {
            return _pensionLiquidacionBD_GALBEDEXExterno.EjecutarLiquidacionCondicion(codConsulta, consulta, parametros);
        }

        /// <summary>
        /// The scheme flag is always set. The other settings and the LIQPEN_CON collection, matched
        /// by prefix, are loaded only under the pensioner scheme and are left unset otherwise.
        /// </summary>
        public InfoGeneralPensionados_M CargarInformacionGeneralPensionados()
        {
            var infoGeneralPensionados = new InfoGeneralPensionados_M()
            {
                EsEsquemaPensionados = PensionLiquidacionPrc.EsEsquemaPensionado(Motor)
            };

            if (infoGeneralPensionados.EsEsquemaPensionados)
            {
                infoGeneralPensionados.TipoPrestacionNovEmbNoRetro = Motor.LeerConfiguracion2("LIQPEN_TPNORETRO", "0");
                infoGeneralPensionados.SituacionLaboralActivacion = Motor.LeerConfiguracion2("PPNOMPEN_SITLABACT", "0");
                infoGeneralPensionados.SituacionLaboralSuspension = Motor.LeerConfiguracion2("PPNOMPEN_SITLABSUS", "0");
                infoGeneralPensionados.ParentescosRequiereEscolaridad = Motor.LeerConfiguracion2("PEN_REQESCPAR", "0");
                infoGeneralPensionados.CodConceptoReferenciaEmbargos = Motor.LeerConfiguracion2("LIQPEN_CONREF", "");
                infoGeneralPensionados.ColeccionConceptoRetroEntreVinc = ColeccionConceptoLista("LIQPEN_CON", true);
            }

            return infoGeneralPensionados;
        }

        /// <summary>
        /// Payroll-wide check that uses a short-lived accessor on the main Motor rather than the
        /// instance fields.
        /// </summary>
        public bool EsNominaProyectadaPensionados(string codNomina)
        {
            if (string.IsNullOrWhiteSpace(codNomina))
                return false;

            if (!EsEsquemaPensionado(Motor))
                return false;

            using (PensionLiquidacionBD pensionLiquidacionBD = new PensionLiquidacionBD(this.Motor))
            {
                return pensionLiquidacionBD.EsNominaProyectada(codNomina);
            }
        }

        /// <summary>
        /// Takes the vinculación as text. A positive value that Validar.EsNumero accepts goes to
        /// the per-vinculación check, and anything else, including blank, zero or negative, goes to
        /// the payroll-wide one, which reads the scheme flag again.
        /// </summary>
        public bool EsNominaProyectadaPensionados(string codNomina, string numVinculacion)
        {
            if (string.IsNullOrWhiteSpace(codNomina))
                return false;

            if (!EsEsquemaPensionado(Motor))
                return false;

            if (!string.IsNullOrWhiteSpace(numVinculacion) && Validar.EsNumero(numVinculacion) && Convert.ToDecimal(numVinculacion) > 0)
                return EsNominaProyectadaPensionados(Convert.ToDecimal(numVinculacion), codNomina);
            else
                return EsNominaProyectadaPensionados(codNomina);
        }

        /// <summary>
        /// A zero or negative vinculación, or a blank payroll, gives false before any configuration
        /// is read.
        /// </summary>
        public bool EsNominaProyectadaPensionados(decimal numVinculacion, string codNomina)
        {
            if (numVinculacion <= 0 || string.IsNullOrWhiteSpace(codNomina))
                return false;

            if (!EsEsquemaPensionado(Motor))
                return false;

            using (PensionLiquidacionBD pensionLiquidacionBD = new PensionLiquidacionBD(this.Motor))
            {
                return pensionLiquidacionBD.EsNominaProyectada(numVinculacion, codNomina);
            }
        }
    }
}
