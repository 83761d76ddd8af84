/*
 * Supplies the helpers a payroll formula evaluator calls while computing one employee's concepts.
 * These cover service-time accumulation, absence and non-working-day checks, periodic and
 * occasional novelty values, sums over formula and readjustment rows, SQL-backed functions with
 * placeholder substitution, and loading of symbols and formulation rows. Most data comes through
 * the bdLiq data layer, and several results are memoized in CacheFunciones under a key built from
 * the call and its arguments. Symbols holds named values such as day counts, dates, salary and
 * charge data, which PreParsingFuncion reads when it builds SQL, so those symbols must be loaded
 * before a function refers to them. Formulation tables are cached in HGCacheFormulacion under a
 * lock and loaded back into bdLiq.TablaFormulacion.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Text.RegularExpressions;
using EvbeLio.CL.BD;
using EvbeLio.CL.Modelo;
using EVROLIN.HG.Comun;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;

namespace EvbeLio.CL.Proceso
{
    public partial class EvaluadorProPrc : BasePrc
    {
        public decimal TiempoElraLiaeriodo()
        {
            // The two day accumulators are kept in fields across calls and are reset only when the
            // employee code differs from the one they were last used for, so repeated calls for
            // the same employee keep adding to them.
            if (dCodEmpleadoTiempoServicio != dCodEmpleado)
            {
                dCodEmpleadoTiempoServicio = dCodEmpleado;
                dDiasTiempoServicio = 0;
                dDiasRTiempoServicio = 0;
            }

            decimal tss = 0;
            // The historical value and the occasional novelty for the service-time concept are the
            // base to which the accumulated days are added.
            decimal tiempoX = bdLiq.ObtenerValorHistorico(dCodEmpleado, Configuracion.sConceptoTiempoServicio);
            decimal tiempoN = NovOcasional(Configuracion.sConceptoTiempoServicio);

            // Adds the computed values of formulas whose concept appears in the configured
            // service-time sum list; a formula with a null Valor counts as 0 instead of failing.
            decimal reiTiempo = (from df in dtFormulas
                                 join cc in Configuracion.dtConceptosSumTiempoServicio.AsEnumerable()
                                 on df.CodConcepto equals cc.Field<string>("CODCONCEPTO")
                                 select (!df.IsValorNull() ? df.Valor : 0)).Sum();

            decimal reiReintegro = (from df in dtFormulas
                                    join cc in Configuracion.dtConceptosReiTiempoServicio.AsEnumerable()
                                    on df.CodConcepto equals cc.Field<string>("CODCONCEPTO")
                                    select (!df.IsValorNull() ? df.Valor : 0)).Sum();

            // A positive reintegration sum clears the accumulated days and stores the
            // reintegration in dDiasRTiempoServicio; tss stays 0 on this path.
            if (reiReintegro > 0)
            {
                dDiasTiempoServicio = 0;
                dDiasRTiempoServicio = reiReintegro;
            }
            else
            {
                dDiasTiempoServicio += reiTiempo;
                // Once a reintegration has been stored for this employee, later calls drop the
                // historical and occasional values and count only the accumulated days.
                if (dDiasRTiempoServicio > 0)
                {
                    tiempoN = 0;
                    tiempoX = 0;
                }

                // Rolls over at 360 days. For example, tiempoX 300, tiempoN 20 and 50 accumulated
                // give 370, so the accumulator becomes 10 and 10 is returned. With 200 + 0 + 30 =
                // 230 the total is returned and the accumulator stays at 30.
                if (tiempoX + tiempoN + dDiasTiempoServicio >= 360)
                {
                    dDiasTiempoServicio = tiempoX + tiempoN + dDiasTiempoServicio - 360;
                    tss = dDiasTiempoServicio;
                }
                else
                {
                    tss = tiempoX + tiempoN + dDiasTiempoServicio;
                }
            }
            return tss;
        }

        /// <summary>
        /// Both ranges are inclusive at each end. The absence rows are scanned first, then the
        /// vacation rows, and the method returns on the first match.
        /// </summary>
        public bool EsAusenciaoVacaciones(DateTime Fecha)
        {
            foreach (LiquidacionDs.AusenciasRow drAusencias in bdLiq.Ausencias)
            {
                if (drAusencias.FechaInicio <= Fecha && drAusencias.FechaFin >= Fecha)
                    return true;
            }
            foreach (LiquidacionDs.VacacionesTomarRow drVacaciones in bdLiq.TablaVacacionesTomar)
            {
                if (drVacaciones.FechaIni <= Fecha && drVacaciones.FechaFin >= Fecha)
                    return true;
            }
            return false;
        }

        public bool EsDiaNoHabilCalendario(DateTime Fecha, decimal CodCalendario)
        {
            // Reloads the calendar's non-working days on every call before scanning. The
            // comparison is exact DateTime equality, so a time part on Fecha prevents any match.
            bdLiq.CargarDiaNoHabilCalendario(CodCalendario);
            foreach (LiquidacionDs.CalendarioRow drCalendario in bdLiq.Calendario)
            {
                if (Fecha == drCalendario.FechaNoHabil)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Finds the periodic novelty by concept key. When a row is found, its filing date ticks
        /// are written to lPrioridadDescuento2 as a side effect, and its Valor is returned unless
        /// Estado is "S", which gives 0. When no row exists, the method returns 0 and leaves
        /// lPrioridadDescuento2 unchanged.
        /// </summary>
        private decimal NovPeriodica(string CodConcepto)
        {
            var tablaNovPeriodica = (LiquidacionDs.NovPeriodicaDataTable)bdLiq.dsLiquidacion.Tables["NovPeriodica"];
            LiquidacionDs.NovPeriodicaRow drNovedad = tablaNovPeriodica.FindByCodConcepto(CodConcepto);
            if (drNovedad != null)
            {
                lPrioridadDescuento2 = drNovedad.FechaRadicacion.Ticks;
                return drNovedad.Estado != "S" ? drNovedad.Valor : 0;
            }
            
            return 0;
        }
        /// <summary>
        /// Returns 1900-01-01 when the concept has no periodic novelty row.
        /// </summary>
        private DateTime FechaIniNovPeriodica(string CodConcepto)
        {
            var tablaNovPeriodica = (LiquidacionDs.NovPeriodicaDataTable)bdLiq.dsLiquidacion.Tables["NovPeriodica"];
            LiquidacionDs.NovPeriodicaRow drNovedad = tablaNovPeriodica.FindByCodConcepto(CodConcepto);
            if (drNovedad != null)
                return drNovedad.FechaIni;
            else
                return new DateTime(1900, 01, 01);
        }

        /// <summary>
        /// Returns the same 1900-01-01 fallback both when no row exists and when the row's FechaFin
        /// is null.
        /// </summary>
        private DateTime FechaFinNovPeriodica(string CodConcepto)
        {
            var tablaNovPeriodica = (LiquidacionDs.NovPeriodicaDataTable)bdLiq.dsLiquidacion.Tables["NovPeriodica"];
            LiquidacionDs.NovPeriodicaRow drNovedad = tablaNovPeriodica.FindByCodConcepto(CodConcepto);
            if (drNovedad != null)
            {
                if (!drNovedad.IsFechaFinNull()) return drNovedad.FechaFin;
            }
            return new DateTime(1900, 01, 01);
        }
        private decimal Novedad(string CodConcepto)
        {
            decimal Novedad = 0;
            // sFuncionNovedad "D" switches the periodic part to NovPeriodicaDias30; the occasional
            // novelty is added in either case.
            if (sFuncionNovedad == "D")
                Novedad = NovPeriodicaDias30(CodConcepto);
            else
                Novedad = NovPeriodica(CodConcepto);
            return NovOcasional(CodConcepto) + Novedad;
        }

        /// <summary>
        /// Memoized under a key such as "SumaNominaHist(nomina,coleccion)", so each nomina and
        /// collection pair reaches the data layer once while the entry stays cached.
        /// </summary>
        private decimal SumaNominaHist(string CodNomina, string CodColeccion)
        {
            decimal SumaNominaHist;
            string Esta = string.Format("SumaNominaHist({0},{1})", CodNomina, CodColeccion);
            if (CacheFunciones.ContainsKey(Esta))
                return (decimal)CacheFunciones[Esta];

            // realiza sum de formulas otros procesos por concepto dado la nomina
            SumaNominaHist = bdLiq.SumaNominaHistValorIni(CodNomina, CodColeccion);
            CacheFunciones.Add(Esta, SumaNominaHist);
            return SumaNominaHist;
        }

        /// <summary>
        /// The cache key holds only CodCargo, so the dates passed on the first call for a charge
        /// decide the value returned for that charge while the entry stays cached.
        /// </summary>
        private decimal BasicoCargo(DateTime FechaIniLiq, DateTime FechaFinLiq, string CodCargo)
        {
            decimal BasicoCargo;
            string Esta = string.Format("BasicoCargo({0})", CodCargo);
            if (CacheFunciones.ContainsKey(Esta))
                return (decimal)CacheFunciones[Esta];

            BasicoCargo = bdLiq.BasicoCargo(CodCargo, FechaIniLiq, FechaFinLiq);
            CacheFunciones.Add(Esta, BasicoCargo);
            return BasicoCargo;
        }

        private decimal SumaReajusteGrupo(string CodColeccion, string TipoConcepto, bool Incluir)
        {

            // funcion sumar grupo, en el campo SumaGrupo se escribe el grupo o lista de grupos separados por una coma ",".
            // Ejemplo: 1,3,5 suma los grupos con codigo 1,3 y 5.
            // si es mas de uno, se separan por una coma ",".

            // la funcion suma por grupo,tipoconcepto,si o no, y hace una busqueda con True y False
            string seccion = "";
            decimal _v;
            _v = 0;

            // The Debug.Assert only checks in debug builds; in release builds any other
            // TipoConcepto simply produces a filter that matches no rows.
            Debug.Assert(TipoConcepto == "I" || TipoConcepto == "D", "Error en SumaReajusteGrupo. TipoConcepto debe ser (I)ngreso o (D)educcion");

            string Esta = string.Format("SumaReajusteGrupo({0},{1},{2})", CodColeccion, TipoConcepto, Incluir);
            if (CacheFunciones.ContainsKey(Esta))
                return (decimal)CacheFunciones[Esta];

            LiquidacionDs.NovReajusteRow drReajuste;
            var tablaNovReajuste = (LiquidacionDs.NovReajusteDataTable)bdLiq.dsLiquidacion.Tables["NovReajuste"];

            // CargarColeccionConcepto returns the concept list that is placed inside the IN
            // clause. An empty result adds no concept condition, so every row of the given
            // TipoConcepto is summed.
            seccion = CargarColeccionConcepto(CodColeccion);

            // Incluir true keeps only the concepts in the collection; false keeps every concept
            // outside it.
            if (seccion != "")
                if (Incluir)
                    seccion = " and CodConcepto  in(" + seccion + ")";
                else
                    seccion = " and CodConcepto not in(" + seccion + ")";

            // For example, TipoConcepto "D" with Incluir false gives the filter TipoConcepto = 'D'
            // and CodConcepto not in(<list>).
            seccion = string.Format("TipoConcepto = \'{0}\' ", TipoConcepto) + seccion;
            // CurrentRows leaves deleted rows out of the view, so only live readjustment rows are
            // added.
            DataView dv = new DataView(tablaNovReajuste, seccion, "", DataViewRowState.CurrentRows);

            for (int i = 0; i < dv.Count; i++)
            {
                drReajuste = (LiquidacionDs.NovReajusteRow)dv[i].Row;
                _v += drReajuste.Valor;
            }

            return _v;
        }

        /// <summary>
        /// Works like SumaReajusteGrupo but reads the formulation table, and stores nothing in
        /// CacheFunciones even though it reads the key.
        /// </summary>
        private decimal SumaGrupo(string CodColeccion, string TipoConcepto, bool Incluir)
        {
            // funcion sumar grupo, en el campo SumaGrupo se escribe el grupo o lista de grupos separados por una coma ",".
            // Ejemplo: 1,3,5 suma los grupos con codigo 1,3 y 5.
            // si es mas de uno, se separan por una coma ",".

            // la funcion suma por grupo,tipoconcepto,si o no, y hace una busqueda con True y False
            string seccion = "";
            decimal _v;
            _v = 0;

            Debug.Assert(TipoConcepto == "I" || TipoConcepto == "D", "Error en SumaReajusteGrupo. TipoConcepto debe ser (I)ngreso o (D)educcion");

            string Esta = string.Format("SumaGrupo({0},{1},{2})", CodColeccion, TipoConcepto, Incluir);
            if (CacheFunciones.ContainsKey(Esta))
                return (decimal)CacheFunciones[Esta];

            FormulaLiqDs.FormulacionRow drFormula;
            FormulaLiqDs.FormulacionDataTable tablaFormulacion = bdLiq.TablaFormulacion;

            seccion = CargarColeccionConcepto(CodColeccion);

            if (seccion != "")
                if (Incluir)
                    seccion = " and CodConcepto  in(" + seccion + ")";
                else
                    seccion = " and CodConcepto not in(" + seccion + ")";

            seccion = string.Format("TipoConcepto = \'{0}\' ", TipoConcepto) + seccion;
            DataView dv = new DataView(tablaFormulacion, seccion, "", DataViewRowState.CurrentRows);

            for (int i = 0; i < dv.Count; i++)
            {
                drFormula = (FormulaLiqDs.FormulacionRow)dv[i].Row;
                // A null Valor means the concept has not been evaluated yet, so this throws
                // instead of counting it as zero. Every concept in the group must therefore be
                // evaluated before the group sum is requested.
                if (drFormula.IsValorNull())
                    throw new ApplicationException("Error en SumaGrupo. Revise prioridad de " + drFormula.CodConcepto);
                _v += drFormula.Valor;
            }

            return _v;
        }

        private decimal VariableFecha(string CodVariable, DateTime Fecha)
        {
            decimal VariableFecha;
            // The key includes the formatted date, so each date gets its own cache entry for the
            // same variable.
            string Esta = string.Format("VariableFecha({0},{1})", CodVariable, Fecha);
            if (CacheFunciones.ContainsKey(Esta))
                return (decimal)CacheFunciones[Esta];

            VariableFecha = bdLiq.VariableFecha(CodVariable, Fecha);

            CacheFunciones.Add(Esta, VariableFecha);
            return VariableFecha;
        }

        // ejecuta una funcion previamente cargada
        private object EjecutarFuncion(string CodFuncion)
        {
            // Loads the function definition on first use. An empty ComandoSql triggers placeholder
            // substitution once; after that the substituted SQL stored on the Funcion is reused
            // for as long as ComandoSql stays non-empty.
            if (!Funciones.ContainsKey(CodFuncion)) CargarFuncion(CodFuncion);

            if (((Funcion)Funciones[CodFuncion]).ComandoSql == "")
                PreParsingFuncion(CodFuncion);

            Funcion drFuncion = (Funcion)Funciones[CodFuncion];
            return bdLiq.FuncionEjecutar(CodFuncion, drFuncion.ComandoSql, drFuncion.ValorDefecto, drFuncion.TipoCampo);
        }

        // tratamiento de la funcion despejando las variables. no se realiza cast a
        // valores que puedan ser nulos.
        private void PreParsingFuncion(string CodFuncion)
        {
            string strTemp;
            // Placeholders start with '@' followed by a five-letter code. Coded values such as
            // @VRCON:CODE@ run to the next '@' and are split on ':', so Parametro[1] is the value
            // and, for @VRVAR, Parametro[2] is the type.
            string strFuncion = ((Funcion)Funciones[CodFuncion]).CadenaInvocar;

            strTemp = "";

            int I = 0;
            string VA;
            while (I <= strFuncion.Length)
            {
                int j = strFuncion.IndexOf("@", I);
                if (j == -1) break;
                strTemp += strFuncion.Substring(I, j - I);
                // Substring(j, 6) needs at least six characters from the '@'. An unrecognised code
                // matches no case, so j stays on the '@', the '@' itself is dropped, and the text
                // after it is copied on a later pass.
                VA = strFuncion.Substring(j, 6);

                switch (VA)
                {
                    case "@CDEMP":
                        // codigo de empleado es unico se despeja con el numero directamente
                        strTemp += dCodEmpleado.ToString();
                        // j moves just past the six-character token, and I = j + 1 then skips one
                        // more character, so a template written as @CDEMP@ is replaced whole.
                        j += 6;
                        break;
                    case "@NMVNC":
                        // num. vinculacion de empleado es unico se despeja con el numero directamente
                        strTemp += dNumVinculacion.ToString();
                        j += 6;
                        break;
                    case "@VRCON":
                        int H = strFuncion.IndexOf("@", j + 1);
                        string[] Parametro = strFuncion.Substring(j + 1, H - j - 1).Split(':');
                        string CodConcepto = Parametro[1].ToUpper();
                        // Inserts the already computed value of another concept. It throws if that
                        // concept has not been calculated, so concept evaluation order matters for
                        // functions that use @VRCON.
                        if (FormulaCalculada(CodConcepto))
                            strTemp += Motor.Sql.Numero(FormulaValor(CodConcepto));
                        else
                            throw new ApplicationException("Concepto " + CodConcepto + " no existe o no ha sido calculado, en funcion " + CodFuncion);
                        j = H;
                        break;
                    case "@VRVAR":
                        // variable no puede ser nulo, por eso se pasa el despeje dentro de comillas simple.
                        H = strFuncion.IndexOf("@", j + 1);
                        Parametro = strFuncion.Substring(j + 1, H - j - 1).Split(':');
                        string CodVariable = Parametro[1].ToUpper();
                        // A symbol missing from Simbolos throws; symbols must be loaded, for
                        // example by CargarSimbolosVinculacion or AgregarSimbolo, before the
                        // function is parsed.
                        if (!Simbolos.ContainsKey(CodVariable)) throw new ApplicationException("Simbolo " + CodVariable + " no existe calculando funcion " + CodFuncion);
                        // The type letter picks the SQL formatting: S string, F date, N number.
                        // Any other letter adds nothing for the placeholder.
                        switch (Parametro[2])
                        {
                            case "S":
                                strTemp += Motor.Sql.Cadena((string)Simbolos[CodVariable]);
                                break;
                            case "F":
                                strTemp += Motor.Sql.Fecha((DateTime)Simbolos[CodVariable]);
                                break;
                            case "N":
                                // The N case casts the symbol to string, so a symbol stored as a
                                // decimal, as the day counts are, throws an InvalidCastException
                                // here.
                                strTemp += Motor.Sql.Numero((string)Simbolos[CodVariable]);
                                break;
                        }
                        j = H;
                        break;
                    case "@VRNUM":
                        H = strFuncion.IndexOf("@", j + 1);
                        Parametro = strFuncion.Substring(j + 1, H - j - 1).Split(':');
                        strTemp += Motor.Sql.Numero(Parametro[1]);
                        j = H;
                        break;
                    case "@VRCAR":
                        // variable no puede ser nulo, por eso se pasa el despeje dentro de comillas simple.
                        H = strFuncion.IndexOf("@", j + 1);
                        Parametro = strFuncion.Substring(j + 1, H - j - 1).Split(':');
                        strTemp += Motor.Sql.Cadena(Parametro[1]);
                        j = H;
                        break;
                    case "@VRFCH":
                        H = strFuncion.IndexOf("@", j + 1);
                        Parametro = strFuncion.Substring(j + 1, H - j - 1).Split(':');
                        string Fecha = Parametro[1];
                        // The date is read as digits: the first four are the year, the next two
                        // the month and the last two the day. Fewer than eight digits or an
                        // impossible date throws.
                        DateTime PFecha = new DateTime(int.Parse(Fecha.Substring(0, 4)), int.Parse(Fecha.Substring(4, 2)), int.Parse(Fecha.Substring(6, 2)));
                        strTemp += Motor.Sql.Fecha(PFecha);
                        j = H;
                        break;
                }
                I = j + 1;
            }

            // Copies whatever text follows the last placeholder.
            if (I < strFuncion.Length) strTemp += strFuncion.Substring(I);
            // Replaces every LIQUIDACION_TCL with the working liquidation table name, ignoring
            // case.
            strTemp = Regex.Replace(strTemp, "LIQUIDACION_TCL", _tablaLiquidacion, RegexOptions.IgnoreCase);

            ((Funcion)Funciones[CodFuncion]).ComandoSql = strTemp;
        }

        private void CargarFuncion(string CodFuncion)
        {
            string ValorDefecto = "";
            string CadenaInvocar = "";
            string TipoCampo = "";

            // The three parts come back through ref parameters. The definition is kept in
            // Funciones, so the database read happens only once for each function code.
            bdLiq.FuncionCargar(CodFuncion, ref ValorDefecto, ref CadenaInvocar, ref TipoCampo);
            Funciones.Add(CodFuncion, new Funcion(CodFuncion, CadenaInvocar, ValorDefecto, TipoCampo));
        }

        // carga variables del sistema
        private void CargarVariables(DateTime Fecha)
        {
            bdLiq.CargarVariables(Simbolos, Fecha, dCodEsquema);
        }

        /// <summary>
        /// Hashtable.Add throws on a duplicate key, so an existing entry is removed first, which
        /// makes this an insert-or-replace.
        /// </summary>
        private void TablaAgregar(Hashtable Tabla, string Clave, object Valor)
        {
            if (Tabla.Contains(Clave)) Tabla.Remove(Clave);
            Tabla.Add(Clave, Valor);
        }

        public void AgregarSimbolo(string Simbolo, object Valor)
        {
            TablaAgregar(Simbolos, Simbolo, Valor);
        }

        // carga informacion del Cargo seleccionado del vinculado y carga la formula de la
        // base de datos
        private void CargarSimbolosCargo(string CodCargo, string Grado, DateTime Fecha)
        {
            decimal Basico = 0;
            // Basico is filled through the ref parameter. The BASICO symbol is that value times
            // dMultiplicador; for example, 1000 with a multiplier of 1.5 stores 1500.
            decimal PorBasico = bdLiq.InfoCargoValor(CodCargo, Grado, Fecha, ref Basico);

            TablaAgregar(Simbolos, "CARGO", CodCargo);
            TablaAgregar(Simbolos, "GRADO", Grado);
            TablaAgregar(Simbolos, "BASICO", Basico  * dMultiplicador);
        }

        // carga datos del Empleado: Vacaciones, Contrato
        private void CargarSimbolosVinculacion()
        {
            int VacacionesDisfrutadas;
            int AusenciasH;
            int VDHabilidas;
            int TDiaLiq;
            int CDiaLiq;
            int FDiaLiq;
            string Nomina = "";
            // Substring(0, 6) throws if sCodNomina is shorter than six characters.
            Nomina = sCodNomina.Substring(0, 6);

            // The retirement date keeps the 1900-01-01 fallback unless this is a definitive
            // liquidation.
            dtFechaRetiro = new DateTime(1900, 1, 1);
            if (bLiqDef) dtFechaRetiro = drVinculacion.RetiroFecha;

            // The upper bound for historical vacation days is the last day of the liquidation end
            // month when a real retirement date falls on or before that day; otherwise it is
            // dtFechaFinLiq. For example, if the end is the 15th and retirement was the 10th, days
            // are counted through month-end.
            VacacionesDisfrutadas = (int)bdLiq.DiasVacacionesHistoricos(CS_VACNS, dtFechaIniLiq,
                ((!drVinculacion.IsRetiroFechaNull() && drVinculacion.RetiroFecha != new DateTime(1900, 1, 1) &&
                  drVinculacion.RetiroFecha <= (new DateTime(dtFechaFinLiq.Year, dtFechaFinLiq.Month, 1)).AddMonths(1).AddDays(-1)) ?
                    (new DateTime(dtFechaFinLiq.Year, dtFechaFinLiq.Month, 1)).AddMonths(1).AddDays(-1) : dtFechaFinLiq),
                "H", dtFechaMinLiq, dtFechaMaxLiq);
            AusenciasH = (int)bdLiq.DiasVacacionesHistoricos(CS_VAINS, dtFechaIniLiq,
                ((!drVinculacion.IsRetiroFechaNull() && drVinculacion.RetiroFecha != new DateTime(1900, 1, 1) &&
                  drVinculacion.RetiroFecha <= (new DateTime(dtFechaFinLiq.Year, dtFechaFinLiq.Month, 1)).AddMonths(1).AddDays(-1)) ?
                    (new DateTime(dtFechaFinLiq.Year, dtFechaFinLiq.Month, 1)).AddMonths(1).AddDays(-1) : dtFechaFinLiq),
                "H", dtFechaMinLiq, dtFechaMaxLiq);
            // Vacation days taken and absence days from history are combined and subtracted from
            // both day counts below.
            VDHabilidas = VacacionesDisfrutadas + AusenciasH;

            // In a late definitive liquidation the day counts are the negated spans when negative
            // days are allowed; otherwise all three counts are zero.
            if (bLiqDefAtrasada)
            {
                if (bLiqDefDiasNeg)
                {
                    TDiaLiq = Fecha.DiferenciaDias(dtFechaIniLiq, dtFechaFinLiq) * -1;
                    CDiaLiq = Fecha.DateDiff("d", dtFechaIniLiq, dtFechaFinLiq) * -1;
                    FDiaLiq = 0;
                }
                else
                {
                    TDiaLiq = 0;
                    CDiaLiq = 0;
                    FDiaLiq = 0;
                }
            }
            else
            {
                //BPM: 458949
                if(iCodProceso != enumProcesoL.SUSPENCION && (!EsProcesoParcial || !EsProcesoRetroactivos(ProcesoPrincipal.Proceso)))
                {
                    // Outside suspension, and unless this is a partial retroactive run, a
                    // confirmed retirement on or before the end date moves the dtFechaFinLiq field
                    // back to it. EsFiltroFechaLiq decides whether RetiroFechaLiq or RetiroFecha
                    // is compared and used. The new end date then feeds every later count and the
                    // FECHAFINLIQ symbol.
                    if (EsFiltroFechaLiq)
                    {
                        //Filtro en la funcionalidad de retiro de empleado busca la menor fecha del retiro de productividad y fecha retiro liquidación
                        if (!bLiqDef && !drVinculacion.IsRetiroConfirmadoNull() && drVinculacion.RetiroConfirmado == "S" && !drVinculacion.IsRetiroFechaNull() && drVinculacion.RetiroFechaLiq <= dtFechaFinLiq)
                            // Se ajusta para que si empleado retira en la fecha ingrese a la novedad sea definitiva
                            dtFechaFinLiq = drVinculacion.RetiroFechaLiq;
                    }
                    else
                    {
                        if (!bLiqDef && !drVinculacion.IsRetiroConfirmadoNull() && drVinculacion.RetiroConfirmado == "S" && !drVinculacion.IsRetiroFechaNull() && drVinculacion.RetiroFecha <= dtFechaFinLiq)
                            // Se ajusta para que si empleado retira en la fecha ingrese a la novedad sea definitiva
                            dtFechaFinLiq = drVinculacion.RetiroFecha;
                    }
                }
                // TDiaLiq uses Fecha.DiferenciaDias, while CDiaLiq is the inclusive calendar span.
                // For example, the 1st through the 15th gives 14 + 1 = 15, and with 3 historical
                // days CDIAS becomes 12.
                TDiaLiq = Fecha.DiferenciaDias(dtFechaIniLiq, dtFechaFinLiq) - VDHabilidas;

                CDiaLiq = Fecha.DateDiff("d", dtFechaIniLiq, dtFechaFinLiq) + 1 - VDHabilidas;

                DateTime fechaFinFrecuencia;
                // Partial retroactive runs take the frequency end from dtFechaFinFrec; other runs
                // use the employment detail row. FDiaLiq is the liquidation span only when that
                // end is on or after the start, otherwise 0.
                if (EsProcesoParcial && EsProcesoRetroactivos(ProcesoPrincipal.Proceso))
                    fechaFinFrecuencia = dtFechaFinFrec;
                else
                    fechaFinFrecuencia = drVinculacionDet.FrecuenciaFechaFin;

                if (fechaFinFrecuencia >= dtFechaIniLiq)
                    FDiaLiq = Fecha.DiferenciaDias(dtFechaIniLiq, dtFechaFinLiq);
                else
                    FDiaLiq = 0;
            }

            //Validar si lo primero que se va a liquidar es el de Fallecimiento y el dia de suspencion es el mismo dia de la liquidacion de fallecimiento se coloca el calculo a cero
            if (iCodProceso == enumProcesoL.FALLECIMIENTO && TDiaLiq == 1 && dtFechaIniLiq == dtFechaFinLiq)
            {
                // A death liquidation covering a single day with one counted day zeroes TDIAS and
                // CDIAS; FDiaLiq keeps its value.
                TDiaLiq = 0;
                CDiaLiq = 0;
            }

            // asigna los resultados en la tabla
            TablaAgregar(Simbolos, "TDIAS", (decimal)TDiaLiq);
            // Day counts are stored as decimals, so formulas read them as numbers.
            TablaAgregar(Simbolos, "CDIAS", (decimal)CDiaLiq);
            TablaAgregar(Simbolos, "VHDIAS", (decimal)VDHabilidas);
            TablaAgregar(Simbolos, "FDIAS", (decimal)FDiaLiq);
            TablaAgregar(Simbolos, "CONTRATO", drVinculacionDet.CodNivelContratacion);

            TablaAgregar(Simbolos, "FECHAINILIQ", dtFechaIniLiq);
            TablaAgregar(Simbolos, "FECHAFINLIQ", dtFechaFinLiq);

            if (EsProcesoParcial && EsProcesoRetroactivos(ProcesoPrincipal.Proceso))
            {
                // The frequency date symbols follow the same source choice as fechaFinFrecuencia
                // above.
                TablaAgregar(Simbolos, "FECHAINIFREC", dtFechaIniFrec);
                TablaAgregar(Simbolos, "FECHAFINFREC", dtFechaFinFrec);
            }
            else
            {
                TablaAgregar(Simbolos, "FECHAINIFREC", drVinculacionDet.FrecuenciaFechaIni);
                TablaAgregar(Simbolos, "FECHAFINFREC", drVinculacionDet.FrecuenciaFechaFin);
            }

            // The boolean is stored as the decimal 1 or 0 so formulas can use it numerically.
            TablaAgregar(Simbolos, "LIQDEFINITIVA", (decimal)(bLiqDef ? 1 : 0));
            TablaAgregar(Simbolos, "FECHAINGRESO", dtFechaIngreso);

            TablaAgregar(Simbolos, "HORASTRAB", drVinculacionDet.HorasTrab);
            TablaAgregar(Simbolos, "CARGOEMPRESA", drVinculacionDet.CodCargoEmpresa);
            // Replaces any CARGO, GRADO and BASICO entries written earlier, for example by
            // CargarSimbolosCargo; this BASICO is not multiplied by dMultiplicador.
            TablaAgregar(Simbolos, "CARGO", drVinculacionDet.CodCargo);
            TablaAgregar(Simbolos, "GRADO", drVinculacionDet.Grado);
            TablaAgregar(Simbolos, "BASICO", drVinculacionDet.Basico);
            // Each vacation helper runs on every call to this method, and their results are stored
            // as separate symbols.
            TablaAgregar(Simbolos, "DIASTOMADOSVAC", VacacionesDiasTomados());
            TablaAgregar(Simbolos, "VACTOMDIASHABILES", VacacionesTomadasDiasMes(true));
            TablaAgregar(Simbolos, "VACTOMDIASNOHABILES", VacacionesTomadasDiasMes(false));
            TablaAgregar(Simbolos, "VACTOMDIASHABILESV1", VacacionesTomadasDiasMesV1(true));
            TablaAgregar(Simbolos, "VACTOMDIASNOHABILESV1", VacacionesTomadasDiasMesV1(false));
            TablaAgregar(Simbolos, "VACDIANOHABILENTPERIODO", VacacionesDiasNoHabilEntrePeriodos(false));
            TablaAgregar(Simbolos, "VACDIA31NOHABILEPERIODO", VacacionesDiasNoHabilEntrePeriodos(true));

            TablaAgregar(Simbolos, "NOMINA", Nomina);

            bEncargo = false;
            // The encargo applies only when both CodEncargo and BasicoEncargo are non-null.
            // Otherwise the ENCARGO symbols fall back to the employee's own charge, salary and
            // grade.
            if (!drVinculacionDet.IsCodEncargoNull())
                if (!drVinculacionDet.IsBasicoEncargoNull())
                    bEncargo = true;

            if (bEncargo)
            {
                TablaAgregar(Simbolos, "ENCARGO", bdLiq.DatosCargo(drVinculacionDet.CodEncargo));
                TablaAgregar(Simbolos, "BASICOENCARGO", drVinculacionDet.BasicoEncargo);
                TablaAgregar(Simbolos, "GRADOENCARGO", drVinculacionDet.GradoEncargo);
            }
            else
            {
                TablaAgregar(Simbolos, "ENCARGO", drVinculacionDet.CodCargo);
                TablaAgregar(Simbolos, "BASICOENCARGO", drVinculacionDet.Basico);
                TablaAgregar(Simbolos, "GRADOENCARGO", drVinculacionDet.Grado);
            }

            TablaAgregar(Simbolos, "PROCESO", (decimal)iCodProceso);
            // PROCESOPRINCIPAL holds the main process for partial runs and the current process
            // otherwise.
            TablaAgregar(Simbolos, "PROCESOPRINCIPAL", (decimal)(EsProcesoParcial ? ProcesoPrincipal.Proceso : iCodProceso));

            // Each status check is converted to a decimal 0 or 1.
            TablaAgregar(Simbolos, "MESADAATRASADA", (decimal)Convert.ToInt32(EsMesadaAtrasada()));
            TablaAgregar(Simbolos, "MESADASUSPENDIDA", (decimal)Convert.ToInt32(EsMesadaSuspendida()));
            TablaAgregar(Simbolos, "MESADARECUPERACIONXSUSPENSION", (decimal)Convert.ToInt32(EsMesadaRecuperacionXSuspension()));
        }
        
        private void CargarFormulacion(string CodConceptoGrupo)
        {
            // This overload passes the group straight to the data layer with no caching.
            bdLiq.CargarFormulacion(CodConceptoGrupo);
        }

        //BPM501914 
        //Cambio Metodo de carga formulacion por concepto directamente en consulta stored procedure
        private void CargarFormulacion(decimal CodEsquema, string CodConceptoGrupo)
        {
            // The key combines scheme, concept group and process, for example "3-G1-2", so each
            // combination is fetched from the database once while the cache keeps it.
            string Key = $"{CodEsquema}-{CodConceptoGrupo}-{iCodProceso}";
            // Locking on the cache object makes the check-and-add atomic among callers that share
            // this cache.
            lock (HGCacheFormulacion)
            {
                if (HGCacheFormulacion.ContainsKey(Key))
                {
                    // On a hit the cached table is loaded into bdLiq and the group is recorded on
                    // bdLiq.
                    bdLiq.CargarFormulacion(HGCacheFormulacion[Key], "");
                    bdLiq.sFormulacionCodConceptoGrupo = CodConceptoGrupo;
                }
                else
                {
                    // BeginLoadData and EndLoadData suspend notifications, index upkeep and
                    // constraint checks during the bulk load. The cache stores a Copy, so later
                    // changes to bdLiq's table do not change the cached one.
                    bdLiq.TablaFormulacion.BeginLoadData();
                    bdLiq.CargarFormulacion(CodEsquema, CodConceptoGrupo);
                    bdLiq.TablaFormulacion.EndLoadData();
                    HGCacheFormulacion.Add(Key, (FormulaLiqDs.FormulacionDataTable)bdLiq.TablaFormulacion.Copy());
                }
            }
        }

        // carga formulas relacionadas con un esquema especifico, pero no hace odenamiento por conceptogrupo
        private void CargarFormulacion(decimal CodEsquema)
        {
            // The "SoloEsquema" prefix keeps these scheme-only entries apart from the
            // scheme-and-group keys. No concept group is recorded on bdLiq here.
            string Key = "SoloEsquema " + CodEsquema + " " + iCodProceso;
            lock (HGCacheFormulacion)
            {
                if (HGCacheFormulacion.ContainsKey(Key))
                {
                    bdLiq.CargarFormulacion(HGCacheFormulacion[Key], "");
                }
                else
                {
                    bdLiq.TablaFormulacion.BeginLoadData();
                    //BPM 491627 Cambio para no traer todos los tipos de retroactivo
                    bdLiq.CargarFormulacion(" and TipoRetAct<>'N'", CodEsquema);
                    bdLiq.TablaFormulacion.EndLoadData();

                    HGCacheFormulacion.Add(Key, (FormulaLiqDs.FormulacionDataTable)bdLiq.TablaFormulacion.Copy());
                }
            }
        }
    }
}
