/*
 * Holds part of the rule evaluator. It maps function names to their expected argument counts,
 * loads novelty rows into the liquidation dataset, and checks a concept's value against a stored
 * validation rule. Loading depends on shared fields: the process code, the concept group, the
 * liquidation dates and the scheme code. It also sets bHayReajuste for later steps. For
 * validation, ValidarReglaConcepto reads the rule and registers the VALOR symbol, then
 * InfringeCondicion evaluates the expression through DoEvaluate, treating a zero result as a
 * broken rule.
 */
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.CL.BD;
using EvbeLio.CL.Modelo;
using EvbeLio.FM.Modelo;
using EvbeLio.HG.Modelo;
using EvbeLio.PE.Modelo;
using EvbeLio.PP.Modelo;
using System;


namespace EvbeLio.CL.Proceso
{
    /// <summary>
    /// Contiene toda la lógica del evaluador de reglas
    /// </summary>
    // the [Obsolete] mark and the fields bdLiq, dtFechaIniLiq/FinLiq, iCodProceso, sCodConceptoGrupo, dCodEsquema, bHayReajuste stand in EvaluadorPrc.cs
    public partial class EvaluadorPrc : BasePrc
    {

        /// <summary>
        /// Metodo int iNumParam(string Funcion) que verifica el numero de parametos para cada una de las funciones
        /// </summary>
        private int iNumParam(string Funcion)
        {
            // The name is lowered before matching, so "SUMA" and "suma" resolve alike; a null name
            // throws NullReferenceException here. Each case returns the argument count for that
            // function, for example "tbt" gives 6 and "novedad" gives 0.
            switch (Funcion.ToLower())
            {
                // A zero is a real count meaning the function takes no arguments, which is why
                // unknown names use a different value.
                case "novedad": { return 0; }
                case "novperiodica": { return 0; }
                case "novocasional": { return 0; }
                case "novperiodicasuspendida": { return 0; }
                case "si": { return 3; }
                case "min": { return 2; }
                case "max": { return 2; }
                case "suma": { return 2; }
                case "tbt": { return 6; }
                case "tbl": { return 5; }
                case "basicopromedio": { return 1; }
                case "difdias30": { return 2; }
                case "difdias": { return 2; }
                case "diassinpagonovp": { return 2; }
                case "diasfraccionnovp": { return 2; }
                case "infoadicional": { return 2; }
                case "fechaultimopago": { return 1; }
                case "salariopromedio": { return 0; }
                case "redondeo": { return 3; }
                case "year": { return 1; }
                case "mes": { return 1; }
                case "dia": { return 1; }
                case "valorconcepto": { return 3; }
                case "adicionfecha": { return 3; }
                case "diffecha": { return 3; }
                case "sumadias30": { return 2; }
                case "periodocumplido": { return 2; }
                case "valorultpagodesde": { return 2; }
                case "basicofecha": { return 1; }
                case "basicoencargo": { return 1; }
                case "porcarp": { return 0; }
                case "fechaultimodia": { return 1; }
                case "valorultimopago": { return 1; }
                case "ultimopagohist": { return 1; }
                case "valorultpagoliq": { return 1; }
                case "centrocosto": { return 1; }
                case "porcrtefte": { return 1; }
                case "valormes": { return 1; }
                case "valormesindep": { return 1; }
                case "valormesliq": { return 1; }
                case "valormesliqprocedencia": { return 2; }
                case "rango": { return 2; }
                case "valormesh": { return 2; }
                case "promconcepto": { return 4; }
                case "sumaf": { return 3; }
                case "sumahist": { return 3; }
                case "novedadc": { return 1; }
                case "valoractual": { return 1; }
                case "mesescompletos": { return 1; }
                case "fondo": { return 1; }
                case "promnovper": { return 2; }
                case "fecha": { return 3; }
                case "tablavalores": { return 2; }
                case "cerosineg": { return 1; }
                case "valor": { return 1; }
                case "sumaing": { return 0; }
                case "sumaegr": { return 0; }
                case "sumagrupo": { return 3; }
                case "procrtefte": { return 0; }
                case "valortablartefte": { return 1; }
                case "ciudad": { return 0; }
                case "sexo": { return 0; }
                case "ultimodia": { return 0; }
                case "ultimodialiq": { return 0; }
                case "fechainivacbase": { return 0; }
                case "novper": { return 2; }
                case "alerta": { return 3; }
                case "funcion": { return 1; }
                case "diashabiles": { return 2; }
                case "sumanominahist": { return 2; }
                case "parametrofecha": { return 2; }
                case "periodocumplidofecha": { return 3; }
                case "vinc": { return 1; }
                case "ingreajustegrupo": { return 1; }
                case "reajustegrupo": { return 3; }
                case "vincdet": { return 1; }
                case "sumahistnominafecha": { return 5; }
                case "sumahistnominafechaxemp": { return 5; }
                case "residuo": { return 2; }
                case "porctablaretencion": { return 2; }
                case "sfmetodoredondeo": { return 2; }
                case "difdiasfraccion": { return 2; }
                case "variableesquema": { return 2; }
                case "sinulo": { return 3; }
                case "incbas": { return 1; }
                case "sumahnominafecha": { return 5; }
                case "sumahistnomina": { return 5; }
                case "sumaempfecha": { return 4; }
                case "sumanominaconcepto": { return 1; }
                case "basicopromediofecha": { return 2; }
                case "colfam": { return 4; }
                case "contadordiafecha": { return 3; }
                case "cuporetiro": { return 0; }
                case "difdiassusret": { return 0; }
                case "valorpagobeneficios": { return 0; }
                case "conceptosaldo": { return 0; }
                case "saldo": { return 0; }
                case "verificarsaldo": { return 1; }
                case "manejasaldo": { return 0; }
                case "contrato": { return 1; }
				case "contadordiafechaefectiva": { return 1; }
                case "basicocargo": { return 1; }
                case "diashabilescalendario": { return 1; }
                case "ingbasecotizavac": { return 4; }
                case "ingbasecotizaincap": { return 4; }
                case "novperlimitevalortotal":{ return 1; }
                case "cvacld":{ return 1; }
                case "pvacns":{ return 1; }
                case "pvnpt":{ return 1; }
                case "prombasico":{ return 0; }
                case "afiliacionterceraparte":{ return 0; }
                // The last two cases are written in block form but behave like the others, each
                // returning 0.
                case "cargomatriz":
                {
                 return 0;
                }
                case "tiempoelraliaeriodo":
                {
                 return 0;
                }
                    

            }
            // Any name not listed falls through to -1, so callers can tell an unknown function
            // apart from one that takes no arguments.
            return -1;
        }

        #region Metodos para Cargar los datos

        /// <summary>
        /// Metodo void CargarNovedades() carga la novedaes
        /// </summary>
        private void CargarNovedades()
        {
            // The delete flag is true only for FirmeDocumento; it goes to the 'R' loaders in the
            // first branch and to the vacation loader at the end.
            bool lbBorrar = iCodProceso == enumProcesoL.FirmeDocumento;
            // Processes other than Nomina, NominaVacaciones and Vacaciones load only 'R' rows with
            // the delete flag; those three load 'H' and 'R' rows filtered by scheme instead.
            if (!(iCodProceso == enumProcesoL.Nomina || iCodProceso == enumProcesoL.NominaVacaciones || iCodProceso == enumProcesoL.Vacaciones))
            {
                // The status filter is passed as a quoted list, such as "'R'" or "'H','R'", rather
                // than a bare letter.
                bdLiq.CargarNovOcasional("'R'", dtFechaIniLiq, dtFechaFinLiq, lbBorrar);
                bdLiq.CargarNovPeriodica("'R'", dtFechaIniLiq, dtFechaFinLiq, lbBorrar);
                // Only periodic novelties with both ValorTotal and ValorAcumulado present get
                // their concept's balance initialised; a row missing either value is skipped.
                for (int i = 0; i < bdLiq.dsLiquidacion.NovPeriodica.Rows.Count; i++)
                {
                    LiquidacionDs.NovPeriodicaRow row = (LiquidacionDs.NovPeriodicaRow)bdLiq.dsLiquidacion.NovPeriodica.Rows[i];
                    if (!row.IsValorTotalNull() && !row.IsValorAcumuladoNull())
                        InicializarSaldo(row.CodConcepto);
                }

                bdLiq.CargarNovPeriodicaDias30("'R'", dtFechaIniLiq, dtFechaFinLiq, lbBorrar);
                
                // Adjustment novelties are loaded only for the NOMINA and LIQDEF groups, and here
                // the status is passed unquoted as "R".
                if (sCodConceptoGrupo == "NOMINA" || sCodConceptoGrupo == "LIQDEF")
                    bdLiq.CargarNovReajuste("R", dtFechaIniLiq, dtFechaFinLiq);
                // The flag is reset on every call and then reflects whatever NovReajuste holds
                // after the conditional load, even when the load was skipped.
                bHayReajuste = false;
                if (bdLiq.dsLiquidacion.NovReajuste.Rows.Count > 0) bHayReajuste = true;
                for (int i = 0; i < bdLiq.dsLiquidacion.NovReajuste.Rows.Count; i++)
                {
                    LiquidacionDs.NovReajusteRow row = (LiquidacionDs.NovReajusteRow)bdLiq.dsLiquidacion.NovReajuste.Rows[i];
                    if (row.TipoConcepto == "I")
                    {
                        if (row.ClaseConcepto == "RI")
                        {
                            row.TipoConcepto = "D";
                            row.PrioridadDescuento = 2;
                        }
                    }
                    else if (row.TipoConcepto == "D")
                        if (row.ClaseConcepto == "RI")
                        {
                            row.TipoConcepto = "I";
                            row.PrioridadDescuento = 0;
                        }
                }
            }
            else
            {
                // In this branch the scheme code replaces the delete flag, so these loads never
                // receive lbBorrar.
                bdLiq.CargarNovOcasional("'H','R'", dtFechaIniLiq, dtFechaFinLiq, dCodEsquema);
                bdLiq.CargarNovPeriodica("'H','R'", dtFechaIniLiq, dtFechaFinLiq, dCodEsquema);
                bdLiq.CargarNovPeriodicaDias30("'H', 'R'", dtFechaIniLiq, dtFechaFinLiq, dCodEsquema);
            }
            // Absences and vacation days worked are loaded for every process, after either branch
            // has run.
            bdLiq.CargarAusencias(dtFechaIniLiq, dtFechaFinLiq);
            bdLiq.CargarVacacionesTomarDiasEfectivamenteLaborados(dtFechaIniLiq, dtFechaFinLiq, lbBorrar, "'R'");      
        }



        #endregion



        /// <summary>
        /// Evalua la expresion enviada como parametro.
        /// </summary>
        /// <param name="Expresion">Expresion a evaluar.</param>
        /// <returns>Verdadero en caso de que se cumpla la expresion, falso en caso contrario.</returns>
        public bool InfringeCondicion(string Expresion)
        {
            object ValorTotal = DBNull.Value;
            object ValorAcumulado = DBNull.Value;

            decimal dResultado = 0;
            // The evaluation result is unboxed straight to decimal, so a result of any other type
            // throws InvalidCastException. A result of 0 means the rule is broken and returns
            // true; any other value, such as 1 or -3, returns false.
            dResultado = (decimal)DoEvaluate(Expresion, DBNull.Value);
            if (dResultado == 0)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Permite validar las reglas que existan para un concepto determinado especificando el valor que llegaría.
        /// </summary>
        /// <param name="CodConcepto">Codigo del concepto a bucar</param>
        /// <param name="Valor">Valor del concepto</param>
        public void ValidarReglaConcepto(string CodConcepto, decimal Valor)
        {
            // Both strings start empty and are filled by reference; if the expression is still
            // empty after the lookup, the concept has no rule and nothing is checked.
            string sExpresion = "";
            string sMensaje = "";


            // The using block disposes the database helper whether validation passes or throws.
            using (UtilCLBD BD = new UtilCLBD(this.Motor))
            {
                BD.ReglaValidacion(CodConcepto, ref sExpresion, ref sMensaje);
                if (sExpresion != "")
                {
                    // VALOR is registered before evaluation so the rule expression can refer to
                    // the incoming value. For example, with Valor 500 and a rule that evaluates to
                    // 0, the stored message is thrown.
                    this.AgregarSimbolo("VALOR", Valor);
                    // A broken rule surfaces as an ApplicationException carrying the rule's own
                    // message, and the caller receives that exception directly.
                    if (InfringeCondicion(sExpresion))
                        throw new ApplicationException(sMensaje);
                }
            }
        }
    }
}
