/*
 * Evaluates a formula written in postfix (reverse Polish) form and returns its rounded decimal
 * result. The formula is read one space-separated token at a time and worked on a value stack. A
 * token is a number, a ^ string literal, a ~ symbol looked up first among concepts already
 * calculated and then in Simbolos, an @ function dispatched by name to helper methods of the
 * partial class, or an operator. Functions and operators pop their arguments in reverse of the
 * order written and push one result. The rounding settings are saved at the start and restored
 * after an override or a failure, the result is checked against a configured maximum, and the
 * stack, stamped with concept and period data, goes to InsertarLog.
 */
using System;
using System.Globalization;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.CL.BD;
using EvbeLio.CL.Modelo;
using EvbeLio.HG.Modelo;
using EvbeLio.PE.Modelo;
using EvbeLio.PP.Modelo;
namespace EvbeLio.CL.Proceso
{
    public partial class EvaluadorProPrc : BasePrc
    {
        #region Evaluacion de la Formula con LOG

        private decimal DoEvaluateLog(string sExpression, object CodConcepto)
        {
            // Set only by @sfmetodoredondeo. It tells the end of the method to round with the
            // overridden method and decimals and then put the saved ones back.
            bool bMetodoRedondeo = false;
            // Every token pushes onto or pops from this stack. After the loop the same object
            // carries the log data handed to InsertarLog.
            MyStack stack = new MyStack(30);
            // begin and end bound the current token, with end at the next space. For "2 3 + " the
            // first token runs from 0 to 1, which is "2".
            int begin = 0, end = sExpression.IndexOf(' ');

            // Saved so they can be put back after @sfmetodoredondeo changes them or after an
            // exception. Configuracion.dDecRedondeo lives outside this method, so a change left in
            // place would carry over to whatever reads it next.
            dMetodoRedondeoAnterior = dMetodoRedondeo;
            dDecRedondeoAnterior = Configuracion.dDecRedondeo;
            // Reset for every evaluation: dtFechaConcepto starts at the end of the liquidation
            // period and lPrioridadDescuento2 at zero, so a previous formula's values do not carry
            // over.
            dtFechaConcepto = dtFechaFinLiq;
            lPrioridadDescuento2 = 0;
            // Stays 0 when the formula leaves nothing on the stack.
            decimal result = 0;

            // An exception from any token or from the final rounding reaches the catch below,
            // which restores the rounding settings before rethrowing.
            try
            {
            // Runs once per space found. After each token, begin moves past that space and end to
            // the next one, and the loop stops when IndexOf finds none.
            while (end > -1)
            {
                // The whole token is upper-cased here, so ^ literals and ~ symbol names are always
                // upper case. @ function names are lower-cased again further down.
                sToken = sExpression.Substring(begin, end - begin).ToUpper();
                // The stack keeps the current token in Funcion. The branches below replace it with
                // the bare symbol or function name.
                stack.Funcion = sToken;

                // Only the first character chooses the branch, and a token starting with a digit
                // or a dot is then parsed whole. Parsing uses the invariant culture, so the
                // decimal separator is always '.', as in "0.5". A negative literal such as "-5"
                // never reaches this branch, so it is written "5 :" instead.
                if ("0123456789.".IndexOf(sToken[0]) >= 0) //Es un numero
                {
                    // Add operand to the top of the stack
                    stack.Push(Decimal.Parse(sToken, NumberFormatInfo.InvariantInfo));
                }

                else if ("^".IndexOf(sToken[0]) >= 0) //Es un nombre de columna
                {
                    // A ^ token is a string literal, such as a column name, an interval letter or
                    // a concept code, for later functions to consume. "^vacaciones" pushes
                    // "VACACIONES", and because tokens are split on spaces a literal can never
                    // contain one.
                    stack.Push(sToken.Substring(1).ToUpper()); //COLUMNA
                }
                else if ("~".IndexOf(sToken[0]) >= 0)
                {
                    #region Tokens simplese
                    //SIMBOLO
                    sToken = sToken.Substring(1).Trim();
                    // For a ~ token the stack records the symbol name without the tilde.
                    stack.Funcion = sToken;
                    bool bEvaluado = false;

                    #region FBD - Buscar Primero en los Conceptos creados
                    // Concepts calculated earlier in this run win over Simbolos, so a name present
                    // in both resolves to the calculated concept value.
                    if (FormulaCalculada(sToken))
                    {
                        stack.Push(FormulaValor(sToken));
                        bEvaluado = true;
                    }
                    #endregion

                    #region FBD - Sino esta en Conceptos, buscar en Simbolos
                    // Reached only when no calculated concept has this name. The stored value is
                    // pushed whatever its type, so later tokens must expect that type.
                    if (!bEvaluado && Simbolos.ContainsKey(sToken))
                    {
                        stack.Push(Simbolos[sToken]);
                        bEvaluado = true;
                    }
                    #endregion

                    // A name found in neither place stops the evaluation, and the catch restores
                    // the rounding settings before the exception leaves.
                    if (!bEvaluado)
                    {
                        throw new ApplicationException("simbolo no existe : " + sToken);
                    }
                    #endregion
                }
                else if ("@".IndexOf(sToken[0]) >= 0) //FUNCION
                {
                    //Quitar el @ (arroba) en las funciones
                    sToken = sToken.Substring(1).ToLower();
                    // From here on the function name is lower case, matching the case labels, so
                    // "@ValorMes" and "@valormes" dispatch to the same case.
                    stack.Funcion = sToken;
                    // Convention for every case below: arguments are written before the function
                    // and popped in reverse, so the last one written comes off first. Each case
                    // that completes pushes exactly one value, which keeps the stack balanced for
                    // the next token. A cast that does not match the popped value's type throws
                    // InvalidCastException.
                    switch (sToken)
                    {
                        #region Novedad - Tokens para complejos de Novedades

                        // The novelty functions take nothing from the stack and work on the field
                        // sCodConcepto. When sFuncionNovedad is "D" the periodic novelty goes
                        // through NovPeriodicaDias30 instead of NovPeriodica.
                        case "novperiodica":
                            if (sFuncionNovedad == "D")
                            {
                                decimal valornovedad = NovPeriodicaDias30(sCodConcepto);
                                stack.Push(valornovedad);
                            }
                            else
                            {
                                decimal valornovedad = NovPeriodica(sCodConcepto);
                                stack.Push(valornovedad);
                            }

                            break;

                        case "novocasional":
                            {
                                // Like @novperiodica, this takes no stack argument and uses the
                                // current sCodConcepto.
                                decimal valornovedad = NovOcasional(sCodConcepto);
                                stack.Push(valornovedad);
                            }
                            break;

                        // Also bound to the current sCodConcepto. @novedadc further down does the
                        // same lookup for a code taken from the stack.
                        case "novedad":
                            {
                                decimal valornovedad = Novedad(sCodConcepto);
                                stack.Push(valornovedad);
                            }
                            break;
                        #endregion

                        #region Rutinas de compacion/condicionales
                        // Written "condition thenValue elseValue @si". The two values are popped
                        // as objects, so they may be dates or strings, while the condition must be
                        // a decimal. Any nonzero condition picks the then value: "1 10 20 @si"
                        // leaves 10 and "0 10 20 @si" leaves 20. Both values are computed before
                        // @si runs, so a failing function in the unused branch still stops the
                        // formula.
                        case "si":
                            {
                                object derecha = stack.Pop();
                                object izquierda = stack.Pop();
                                decimal condicion = (decimal)stack.Pop();

                                if (condicion == 0)
                                    stack.Push(derecha);
                                else stack.Push(izquierda);

                            }
                            break;

                        // Keeps the smaller of the two: "5 3 @min" leaves 3. Equal values leave
                        // that same value.
                        case "min":
                            {
                                decimal derecha = (decimal)stack.Pop();
                                decimal izquierda = (decimal)stack.Pop();
                                stack.Push(derecha < izquierda ? derecha : izquierda);
                            }
                            break;

                        // Keeps the larger of the two: "5 3 @max" leaves 5.
                        case "max":
                            {
                                decimal derecha = (decimal)stack.Pop();
                                decimal izquierda = (decimal)stack.Pop();
                                stack.Push(derecha > izquierda ? derecha : izquierda);
                            }
                            break;

                        // Clamps negatives to zero. "4 : @cerosineg" turns -4 into 0, while 7
                        // stays 7.
                        case "cerosineg":
                            {
                                decimal derecha = (decimal)stack.Pop();
                                stack.Push(derecha < 0 ? 0 : derecha);
                            }
                            break;

                        #endregion
                        #region Rutinas de fechas

                        // Written "firstDate secondDate @difdias30". The dates reach
                        // Fecha.DiferenciaDias in written order, and its result is converted to
                        // decimal.
                        case "difdias30":
                            {
                                DateTime dt = (DateTime)stack.Pop();
                                DateTime dt2 = (DateTime)stack.Pop();
                                stack.Push( (decimal) Fecha.DiferenciaDias(dt2,dt));
                            }
                            break;
                        // Written "firstDate secondDate @difdias". The whole-day difference,
                        // secondDate minus firstDate truncated toward zero, is moved one further
                        // day away from zero so that both ends count. From the 1st to the 10th of
                        // a month gives 9 + 1 = 10, the reverse gives -10, and equal dates give 0
                        // because Math.Sign(0) is 0.
                        case "difdias":
                            {
                                DateTime dt = (DateTime)stack.Pop();
                                DateTime dt2 = (DateTime)stack.Pop();
                                int iDif = new TimeSpan(dt.Ticks - dt2.Ticks).Days;
                                iDif += Math.Sign(iDif);
                                stack.Push((decimal)iDif);
                            }
                            break;

                        case "fechaultimopago":
                            {
                                string sConcepto = (string)stack.Pop();
                                stack.Push(FechaUltimoPago(sConcepto));
                            }

                            break;

                        case "salariopromedio":
                            {
                                stack.Push(SalarioPromedio());
                            }

                            break;

                        // Written "value method decimals @redondeo". Method and decimals arrive as
                        // decimals, and method is truncated to int. This rounds only an
                        // intermediate value; the final rounding at the end of the method still
                        // applies.
                        case "redondeo":
                            {
                                decimal dDecimales = (decimal)stack.Pop();
                                int iMetodo = (int)(decimal)stack.Pop();
                                decimal valor = (decimal)stack.Pop();

                                stack.Push(Util.Redondeo(valor, iMetodo, dDecimales));
                            }
                            break;

                        // @year, @mes and @dia each pop one date and push one part of it as a
                        // decimal, so the part can feed arithmetic and comparisons. A date in the
                        // third month gives 3 from @mes.
                        case "year":
                            {
                                DateTime dtFecha = (DateTime)stack.Pop();
                                stack.Push((decimal)dtFecha.Year);
                            }
                            break;

                        case "mes":
                            {
                                DateTime dtFecha = (DateTime)stack.Pop();
                                stack.Push((decimal)dtFecha.Month);
                            }
                            break;

                        case "dia":
                            {
                                DateTime dtFecha = (DateTime)stack.Pop();
                                stack.Push((decimal)dtFecha.Day);
                            }
                            break;

                        // Written "interval amount date @adicionfecha", with the interval usually
                        // a ^ literal. The letters Y, M and D are matched case-sensitively, which
                        // ^ literals satisfy because they are upper-cased. The amount is truncated
                        // to int, so 1.9 adds 1 and a negated amount subtracts. AddMonths falls
                        // back to the month's last day, so one month after the 31st of January
                        // lands on the last day of February.
                        case "adicionfecha":
                            {
                                DateTime dtFecha = (DateTime)stack.Pop();
                                int iValor = (int)(decimal)stack.Pop();
                                string sIntervalo = (string)stack.Pop();

                                switch (sIntervalo)
                                {
                                    case "Y":
                                        dtFecha = dtFecha.AddYears(iValor);
                                        break;

                                    case "M":
                                        dtFecha = dtFecha.AddMonths(iValor);
                                        break;

                                    case "D":
                                        dtFecha = dtFecha.AddDays(iValor);
                                        break;

                                    default:
                                        throw new ApplicationException("Error en funcion AdicionFecha. Intervalo debe ser: Y M D");
                                }

                                stack.Push(dtFecha);
                            }
                            break;

                        // Written as "interval firstDate secondDate @difffecha". The result is
                        // secondDate minus firstDate in whole days, truncated toward zero, without
                        // the extra day that @difdias adds. Only the string "d" or "D" is accepted.
                        case "difffecha":
                            {
                                DateTime dtFecha = (DateTime)stack.Pop();
                                DateTime dtFecha2 = (DateTime)stack.Pop();
                                string sIntervalo = (string)stack.Pop();
                                int iDif;

                                switch (sIntervalo)
                                {
                                    case "D":
                                    case "d":
                                        // The tick difference keeps the time of day, so two dates
                                        // 36 hours apart count as 1 day.
                                        iDif = new TimeSpan(dtFecha.Ticks - dtFecha2.Ticks).Days;
                                        break;

                                    default:
                                        throw new ApplicationException("Error en funcion DiffFecha. Intervalo debe ser: d");
                                }

                                stack.Push((decimal)iDif);
                            }
                            break;

                        // Written "concept month type @valorconcepto". Month and type are
                        // truncated to int before ValorConcepto.
                        case "valorconcepto":
                            {
                                int iTipoValor = (int)(decimal)stack.Pop();
                                int iMes = (int)(decimal)stack.Pop();
                                string sConcepto = (string)stack.Pop();

                                stack.Push(ValorConcepto(sConcepto, iMes, iTipoValor));

                            }

                            break;

                        case "novperiodicasuspendida":
                            {
                                stack.Push(NovPeriodicaSuspendida());
                            }
                            break;

                        // @valormes, @valormesempleado, @valormesindep and @valormesliq each pop
                        // one concept code and push their helper's result for it.
                        case "valormes":
                            {
                                string sConcepto = (string)stack.Pop();
                                stack.Push(ValorMes(sConcepto));
                            }
                            break;

                        case "valormesempleado":
                            {
                                string sConcepto = (string)stack.Pop();
                                stack.Push(ValorMesEmpleado(sConcepto));
                            }
                            break;

                        case "valormesindep":
                            {
                                string sConcepto = (string)stack.Pop();
                                stack.Push(ValorMesIndep(sConcepto));
                            }
                            break;

                        case "valormesliq":
                            {
                                string sConcepto = (string)stack.Pop();
                                stack.Push(ValorMesLiq(sConcepto));
                            }
                            break;

                        // Written "concept procedencia @valormesliqprocedencia". The procedencia
                        // number is passed on as a decimal without truncation.
                        case "valormesliqprocedencia":
                            {
                                decimal dProcedencia = (decimal)stack.Pop();
                                string sConcepto = (string)stack.Pop();
                                stack.Push(ValorMesLiqProcedencia(sConcepto, dProcedencia));
                            }
                            break;

                        // Written "date days @sumadias30". The day count is truncated to int
                        // before Fecha.SumaDias30.
                        case "sumadias30":
                            {
                                int iValor = (int)(decimal)stack.Pop();
                                DateTime valor = (DateTime)stack.Pop();
                                stack.Push(Fecha.SumaDias30(valor, iValor));
                            }
                            break;

                        // Written "concept number @periodocumplido", with the number truncated to
                        // int.
                        case "periodocumplido":
                            {
                                int iValor = (int)(decimal)stack.Pop();
                                string sConcepto = (string)stack.Pop();
                                stack.Push(PeriodoCumplido(sConcepto, iValor));
                            }
                            break;

                        // Written "comparisonType number date @periodocumplidofecha". The helper's
                        // result is converted to decimal, so it can serve as a condition for @si
                        // or for the logical operators.
                        case "periodocumplidofecha":
                            {
                                DateTime dt = (DateTime)stack.Pop();
                                int iValor = (int)(decimal)stack.Pop();
                                string sTipoComparacion = (string)stack.Pop();
                                stack.Push((decimal)PeriodoCumplidoFecha(sTipoComparacion, iValor, dt));
                            }
                            break;

                        case "valoractual":
                            {
                                string sConcepto = (string)stack.Pop();
                                stack.Push(ValorActual(sConcepto));
                            }
                            break;

                        // @basicofecha and @basicoencargo each pop one date and push their
                        // helper's value for it.
                        case "basicofecha":
                            {
                                DateTime valor = (DateTime)stack.Pop();
                                stack.Push(BasicoFecha(valor));
                            }
                            break;
                        case "basicoencargo":
                            {
                                DateTime valor = (DateTime)stack.Pop();
                                stack.Push(BasicoEncargo(valor));
                            }
                            break;

                        case "porcarp":
                            {
                                stack.Push(PorcArp());
                            }
                            break;

                        // The top string becomes the first argument of PotenciaFuncion, so "^A ^B
                        // @potenciafuncion" calls it with "B" and then "A". The result is
                        // converted to decimal.
                        case "potenciafuncion":
                            {
                                string sValor = (string)stack.Pop();
                                string sValor2 = (string)stack.Pop();
                                stack.Push((decimal)PotenciaFuncion(sValor, sValor2));
                            }
                            break;

                        case "valorultimopago":
                            {
                                string sConcepto = (string)stack.Pop();

                                stack.Push(ValorUltimoPago(sConcepto));
                            }
                            break;

                        case "valorultpagoliq":
                            {
                                string sConcepto = (string)stack.Pop();

                                stack.Push(ValorUltimoPagoLiq(sConcepto));
                            }
                            break;

                        // Written "date concept @valorultpagodesde", with the concept on top and
                        // the start date below it.
                        case "valorultpagodesde":
                            {
                                string sConcepto = (string)stack.Pop();
                                DateTime dtValor = (DateTime)stack.Pop();

                                stack.Push(ValorUltimoPagoDesde(sConcepto, dtValor));
                            }
                            break;

                        case "ultimopagohist":
                            {
                                string sConcepto = (string)stack.Pop();

                                stack.Push(UltimoPagoHist(sConcepto));
                            }
                            break;

                        // Pops a date and pushes what CentroCosto returns for it. The value may be
                        // of any type, so later tokens must expect that type.
                        case "centrocosto":
                            {
                                DateTime dtFecha = (DateTime)stack.Pop();
                                stack.Push(CentroCosto(dtFecha));
                            }
                            break;

                        case "ciudad":
                            {
                                stack.Push(Ciudad());
                            }
                            break;

                        // Pops an amount and pushes PorcRteFte of it.
                        case "porcrtefte":
                            {
                                decimal valor = (decimal)stack.Pop();
                                stack.Push(PorcRteFte(valor));
                            }
                            break;

                        // The month count is truncated to int before MesesCompletos.
                        case "mesescompletos":
                            {
                                int iMeses = (int)(decimal)stack.Pop();
                                stack.Push(MesesCompletos(iMeses));
                            }
                            break;

                        // The popped value is truncated to int, so 2.7 reaches Fondo as 2.
                        case "fondo":
                            {
                                decimal valor = (decimal)stack.Pop();
                                stack.Push(Fondo((int)valor));
                            }
                            break;

                        // Written "concept value @rango". The end of the liquidation period is
                        // supplied as the date.
                        case "rango":
                            {
                                decimal valor = (decimal)stack.Pop();
                                string sConcepto = (string)stack.Pop();
                                stack.Push(Rango(sConcepto, valor, dtFechaFinLiq));
                            }
                            break;

                        // Written "concept month @valormesh". The start of the liquidation period
                        // is supplied as the date.
                        case "valormesh":
                            {
                                int MesH = (int)(decimal)stack.Pop();
                                string sConcepto = (string)stack.Pop();
                                stack.Push(ValorMesH(sConcepto, dtFechaIniLiq, MesH));

                            }
                            break;

                        // Written "concept startDate endDate @sumaf". The end date is on top, so
                        // it is popped first.
                        case "sumaf":
                            {
                                DateTime FechaFin = (DateTime)stack.Pop();
                                DateTime FechaIni = (DateTime)stack.Pop();
                                string sConcepto = (string)stack.Pop();
                                stack.Push(SumaF(sConcepto, FechaIni, FechaFin));


                            }
                            break;

                        // Four arguments: "averageConcept concept startDate endDate
                        // @promconcepto". They are passed to PromConcepto in that written order.
                        case "promconcepto":
                            {
                                DateTime FechaFin = (DateTime)stack.Pop();
                                DateTime FechaIni = (DateTime)stack.Pop();
                                string sConcepto = (string)stack.Pop();
                                string sConceptoPromedio = (string)stack.Pop();
                                stack.Push(PromConcepto(sConceptoPromedio, sConcepto, FechaIni, FechaFin));


                            }
                            break;

                        // Same argument layout as @sumaf, passed to SumaHist.
                        case "sumahist":
                            {
                                DateTime FechaFin = (DateTime)stack.Pop();
                                DateTime FechaIni = (DateTime)stack.Pop();
                                string sConcepto = (string)stack.Pop();
                                stack.Push(SumaHist(sConcepto, FechaIni, FechaFin));

                            }
                            break;

                        case "sumavalorsustituto":
                            {
                                stack.Push(SumaValorSustituto());

                            }
                            break;

                        // Unlike @novedad, which uses the current sCodConcepto, this takes the
                        // concept code from the stack.
                        case "novedadc":
                            {
                                string c1 = (string)stack.Pop();
                                stack.Push(Novedad(c1));
                            }
                            break;

                        // The month count is truncated to int and passed with dtFechaFinLiq.
                        case "basicopromedio":
                            {
                                int iMesesPromedio = (int)(decimal)stack.Pop();
                                stack.Push(BasicoPromedio(dtFechaFinLiq, iMesesPromedio));
                            }
                            break;

                        // Written "concept months @promnovper". @suma below uses the same layout,
                        // and both are also passed dtFechaFinLiq.
                        case "promnovper":
                            {
                                int iMesesPromedio = (int)(decimal)stack.Pop();
                                string sConcepto = (string)stack.Pop();
                                stack.Push(PromNovPer(sConcepto, dtFechaFinLiq, iMesesPromedio));
                            }
                            break;

                        case "suma":
                            {
                                int iMesesPromedio = (int)(decimal)stack.Pop();
                                string sConcepto = (string)stack.Pop();
                                stack.Push(Suma(sConcepto, dtFechaFinLiq, iMesesPromedio));
                            }
                            break;

                        // Reads a concept already calculated in this run. Unlike a ~ token, the
                        // name comes from the stack and Simbolos is never consulted, so a concept
                        // not yet calculated stops the evaluation. A ^ literal arrives
                        // upper-cased.
                        case "valor":
                            {
                                string sConcepto = (string)stack.Pop();
                                if (FormulaCalculada(sConcepto))
                                    stack.Push(FormulaValor(sConcepto));
                                else
                                    throw new ApplicationException("Error en Valor: Concepto debe ser calculado con anterioridad ->" + sConcepto);
                            }
                            break;

                        // Written "date concept @infoadicional", both as strings, so the date is
                        // handed on as text.
                        case "infoadicional":
                            {
                                string sConcepto = (string)stack.Pop();
                                string sFecha = (string)stack.Pop();
                                stack.Push(InfoAdicional(sFecha, sConcepto));
                            }
                            break;

                        // Written "table column @tablavalores". Either argument may be any object,
                        // including a value read from a data row. Null or DBNull becomes "0"
                        // before both are turned into text, so a missing column value asks for
                        // column "0". dtFechaFinLiq is passed as the date.
                        case "tablavalores":
                            {
                                object Columna = stack.Pop();
                                object codTabla = stack.Pop();

                                //Validar que sean nulo
                                if (Columna == null || Columna == DBNull.Value)
                                    Columna = "0";

                                if (codTabla == null || codTabla == DBNull.Value)
                                    codTabla = "0";


                                string sColumna = Columna.ToString();
                                string scodTabla = codTabla.ToString();

                                stack.Push(TablaValores(scodTabla, sColumna, dtFechaFinLiq));
                            }
                            break;

                        // @sumaing and @sumaegr take nothing from the stack.
                        case "sumaing":
                            {
                                stack.Push(SumaIng());
                            }
                            break;

                        case "sumaegr":
                            {
                                stack.Push(SumaEgr());
                            }
                            break;

                        // Uses dtFechaFinFrec as its date, not the end of the liquidation period.
                        case "procrtefte":
                            {
                                DateTime dtFechaFin = dtFechaFinFrec;
                                stack.Push(ProcRteFte(dtFechaFin));
                            }
                            break;

                        case "valortablartefte":
                            {
                                decimal ValorRteFte = (decimal)stack.Pop();

                                stack.Push(ValorTablaRteFte(ValorRteFte));
                            }
                            break;

                        // Written "year month day @fecha", each truncated to int. In February any
                        // day of 28 or more becomes the last day of that February, computed as 1
                        // March minus one day. So day 30 gives the 29th in a leap year and the
                        // 28th otherwise. Other months are built as given, so day 31 in April
                        // throws ArgumentOutOfRangeException.
                        case "fecha":
                            {
                                int iDia = (int)(decimal)stack.Pop();
                                int iMes = (int)(decimal)stack.Pop();
                                int iAno = (int)(decimal)stack.Pop();

                                if ((iMes == 2) && (iDia >= 28))
                                    stack.Push(new DateTime(iAno, 3, 1).AddDays(-1));
                                else stack.Push(new DateTime(iAno, iMes, iDia));
                            }
                            break;

                        case "sexo":
                            {
                                stack.Push(Sexo());
                            }
                            break;

                        // Pops a date and pushes what Fecha.UltimoDiaMes returns for it.
                        case "fechaultimodia":
                            {
                                DateTime dtFechaIni = (DateTime)stack.Pop();
                                stack.Push( Fecha.UltimoDiaMes(dtFechaIni));
                            }
                            break;

                        // Written "text date @novper".
                        case "novper":
                            {
                                DateTime dtParam = (DateTime)stack.Pop();
                                string sValor1 = (string)stack.Pop();
                                stack.Push(NovPer(sValor1, dtParam));
                            }
                            break;

                        // Written "condition execute message @alerta"; the message is one token,
                        // so it has no spaces and is upper-cased. The condition goes through
                        // ToString and decimal.Parse, so any value whose text parses as a number
                        // works. A nonzero condition with a nonzero execute flag stops the
                        // formula. With execute 0 the message is added to Errores as a "P" entry
                        // for the current employee, concept, scheme and formula group, and
                        // evaluation goes on.
                        case "alerta":
                            {
                                string sMessage = (string)stack.Pop();
                                decimal dExecute = (decimal)stack.Pop();
                                decimal dValor = decimal.Parse(stack.Pop().ToString());

                                if (dValor != 0) //Cumple la Condicion de Alerta
                                {
                                    if (dExecute != 0)
                                        throw new ApplicationException("Alerta: " + sMessage);
                                    else Errores.Add(new ErrorEval("P", dCodEmpleado, sCodConcepto, dCodEsquema, iCodFormulaGrupo, "Alerta: " + sMessage));
                                }

                                // Zero is pushed whenever no exception is thrown, so an alert
                                // added to a sum leaves the sum unchanged.
                                stack.Push(decimal.Zero);
                            }
                            break;

                        // Pops a name, upper-cases it and pushes whatever EjecutarFuncion returns
                        // for it.
                        case "funcion":
                            {
                                string sValorPila = ((string)stack.Pop()).ToUpper();

                                stack.Push(EjecutarFuncion(sValorPila));
                            }
                            break;

                        // Written "endDate concepts @sumanominahist". The end date is read through
                        // ToString, so a date or a string both pass, and the concept list is
                        // upper-cased.
                        case "sumanominahist":
                            {
                                string sConceptos = ((string)stack.Pop()).ToUpper();
                                string sFechaFin = stack.Pop().ToString();
                                stack.Push(SumaNominaHist(sFechaFin, sConceptos));
                            }
                            break;

                        // Written "name date @parametrofecha". The name is upper-cased before
                        // VariableFecha.
                        case "parametrofecha":
                            {
                                DateTime dtParam = (DateTime)stack.Pop();
                                string sParam = ((string)stack.Pop()).ToUpper();
                                stack.Push(VariableFecha(sParam, dtParam));
                            }
                            break;


                        // @vinc and @vincdet push a field of drVinculacion or drVinculacionDet by
                        // the column name popped. The raw field is pushed, so it may be DBNull or
                        // any column type; @tablavalores is one function that accepts DBNull.
                        case "vinc":
                            {
                                string Columna = (string)stack.Pop();
                                stack.Push(drVinculacion[Columna]);
                            }
                            break;

                        case "vincdet":
                            {
                                string Columna = (string)stack.Pop();
                                stack.Push(drVinculacionDet[Columna]);
                            }
                            break;

                        // Takes one group code and calls SumaReajusteGrupo with "I" and true.
                        case "ingreajustegrupo":
                            {
                                string varlor2 = (string)stack.Pop();
                                stack.Push(SumaReajusteGrupo(varlor2, "I", true));
                            }
                            break;

                        // Written "a b flag @reajustegrupo". Any nonzero flag is passed as true;
                        // @sumagrupo below uses the same layout.
                        case "reajustegrupo":
                            {
                                decimal valor = (decimal)stack.Pop();
                                string valor2 = (string)stack.Pop();
                                string valor1 = (string)stack.Pop();
                                stack.Push(SumaReajusteGrupo(valor1,valor2, valor != 0));
                            }
                            break;

                        case "sumagrupo":
                            {
                                decimal valor = (decimal)stack.Pop();
                                string valor2 = (string)stack.Pop();
                                string valor1 = (string)stack.Pop();
                                stack.Push(SumaGrupo(valor1, valor2, valor != 0));
                            }

                            break;

                        // Written "date2 date1 h3 c2 c1 @sumahistnominafecha", two dates then
                        // three strings with c1 on top. The helper receives them in written order.
                        case "sumahistnominafecha":
                            {
                                string c1 = (string)stack.Pop();
                                string c2 = (string)stack.Pop();
                                string h3 = (string)stack.Pop();
                                DateTime dt1 = (DateTime)stack.Pop();
                                DateTime dt2 = (DateTime)stack.Pop();

                                stack.Push(SumaHistNominaFecha(dt2, dt1, h3, c2, c1));
                            }
                            break;
                        // Same five-argument layout, passed to the per-employee variant.
                        case "sumahistnominafechaxemp":
                            {
                                string c1 = (string)stack.Pop();
                                string c2 = (string)stack.Pop();
                                string h3 = (string)stack.Pop();
                                DateTime dt1 = (DateTime)stack.Pop();
                                DateTime dt2 = (DateTime)stack.Pop();

                                stack.Push(SumaHistNominaFechaxEmp(dt2, dt1, h3, c2, c1));
                            }
                            break;

                        // Written "concept months @promingc", with months truncated to int.
                        case "promingc":
                            {
                                int meses = (int)(decimal)stack.Pop();
                                string c1 = (string)stack.Pop();
                                stack.Push(PromedioIngConcepto(c1, meses));
                            }
                            break;

                        // Written "dividend divisor @residuo". Both are truncated toward zero to
                        // long, and the remainder keeps the dividend's sign. "7 3" gives 1, "7 :
                        // 3" (-7 and 3) gives -1, and "7.9 3" gives 1. A divisor that truncates to
                        // 0, such as 0.5, throws DivideByZeroException rather than the "Division
                        // por cero" message of /.
                        case "residuo":
                            {
                                long arg2 = (long)(decimal)stack.Pop();
                                long arg1 = (long)(decimal)stack.Pop();
                                long lResiduo;
                                Math.DivRem(arg1, arg2, out lResiduo);
                                stack.Push((decimal)lResiduo);
                            }
                            break;

                        // Written "date value @porctablaretencion".
                        case "porctablaretencion":
                            {
                                decimal dValor = (decimal)stack.Pop();
                                DateTime dtFecha = (DateTime)stack.Pop();
                                stack.Push(PorcTablaRetencion(dtFecha, dValor));
                            }
                            break;

                        // Written "method decimals @sfmetodoredondeo". The pair replaces the
                        // rounding used for this formula's final result, and the flag makes the
                        // end of the method restore the saved values. The decimals go straight
                        // into Configuracion.dDecRedondeo, so anything reading it before the
                        // formula ends sees them. Zero is pushed so the stack still gains one
                        // value, as after every function.
                        case "sfmetodoredondeo":
                            {
                                decimal dDecimales = (decimal)stack.Pop();
                                decimal dMetodo = (decimal)stack.Pop();

                                Configuracion.dDecRedondeo = dDecimales;
                                dMetodoRedondeo = dMetodo;

                                stack.Push(decimal.Zero);

                                bMetodoRedondeo = true;
                            }
                            break;

                        // Written "firstDate secondDate @difdiasfraccion", passed in written
                        // order.
                        case "difdiasfraccion":
                            {
                                DateTime dtFecha1 = (DateTime)stack.Pop();
                                DateTime dtFecha2 = (DateTime)stack.Pop();
                                stack.Push(DiferenciaDiasFraccion(dtFecha2, dtFecha1));
                            }
                            break;

                        // The results of UltimoDia and UltimoDiaLiq are converted to decimal
                        // before they are pushed.
                        case "ultimodia":
                            {
                                decimal dValor = (decimal)UltimoDia();
                                stack.Push(dValor);
                            }
                            break;

                        case "ultimodialiq":
                            {
                                decimal dValor = (decimal)UltimoDiaLiq();
                                stack.Push(dValor);
                            }
                            break;

                        case "fechainivacbase":
                            {
                                stack.Push(FechaIniVacBase());
                            }
                            break;

                        // Written "firstDate secondDate @diashabiles", passed in written order.
                        case "diashabiles":
                            {

                                DateTime dtFecha1 = (DateTime)stack.Pop();
                                DateTime dtFecha2 = (DateTime)stack.Pop();
                                stack.Push(DiasHabiles(dtFecha2, dtFecha1));
                            }
                            break;

                        // Written "filterConcept days @diassinpagonovp", with the current
                        // sCodConcepto passed between them. @diasfraccionnovp uses the same
                        // layout.
                        case "diassinpagonovp":
                            {
                                int iDiasPromedio = (int)(decimal)stack.Pop();
                                string sCodConceptoFiltro = (string)stack.Pop();
                                stack.Push(DiasSinPagoNovedadPeriodica(iDiasPromedio, sCodConcepto, sCodConceptoFiltro));
                            }
                            break;

                        case "diasfraccionnovp":
                            {
                                int iDiasPromedio = (int)(decimal)stack.Pop();
                                string sCodConceptoFiltro = (string)stack.Pop();
                                stack.Push(DiasFraccionNovedadPeriodica(iDiasPromedio, sCodConcepto, sCodConceptoFiltro));
                            }
                            break;

                        // Written "column concept @variableesquema".
                        case "variableesquema":
                            {
                                string sCodConceptoVar = (string)stack.Pop();
                                string sColumna = (string)stack.Pop();
                                stack.Push(VariableEsquemaColumna(sColumna, sCodConceptoVar));
                            }
                            break;

                        // Written "a b column @sinulo", three values with the column name on top.
                        // The first two are taken as objects of any type and reach SiNulo in
                        // written order.
                        case "sinulo":
                            {
                                string sColumna = (string)stack.Pop();
                                object valor = stack.Pop();
                                object valorSinNulo = stack.Pop();

                                stack.Push(SiNulo(valorSinNulo, valor, sColumna));
                            }
                            break;

                        case "incbas":
                            {
                                string sValor = (string)stack.Pop();

                                stack.Push(IncBas(sValor));
                            }
                            break;

                        // Same five-argument layout as @sumahistnominafecha, passed to
                        // SumaHNominaFecha.
                        case "sumahnominafecha":
                            {
                                string c1 = (string)stack.Pop();
                                string c2 = (string)stack.Pop();
                                string h3 = (string)stack.Pop();
                                DateTime dt1 = (DateTime)stack.Pop();
                                DateTime dt2 = (DateTime)stack.Pop();

                                stack.Push(SumaHNominaFecha(dt2, dt1, h3, c2, c1));
                            }
                            break;

                        // Written "startText endText h3 c2 c1 @sumahistnomina". Every argument is
                        // cast to string, so the dates must arrive as text and a DateTime here
                        // throws.
                        case "sumahistnomina":
                            {
                                string c1 = (string)stack.Pop();
                                string c2 = (string)stack.Pop();
                                string h3 = (string)stack.Pop();
                                string sFechaFin = (string)stack.Pop();
                                string sFechaIni = (string)stack.Pop();
                                stack.Push(SumaHistNomina(sFechaIni, sFechaFin, h3, c2, c1));
                            }
                            break;

                        // Written "column concept startDate endDate @sumaempfecha".
                        case "sumaempfecha":
                            {
                                DateTime dtFechaFin = (DateTime)stack.Pop();

                                DateTime dtFechaIni = (DateTime)stack.Pop();
                                string sConcepto = (string)stack.Pop();
                                string sColumna = (string)stack.Pop();

                                stack.Push(SumaEmpFecha(sColumna, sConcepto, dtFechaIni, dtFechaFin));

                            }
                            break;

                        // Pops only the field name; dtFechaFinLiq and dtFechaFinMax are supplied.
                        case "sumanominaconcepto":
                            {
                                string sCampo = (string)stack.Pop();

                                stack.Push(SumaNominaConcepto(sCampo, dtFechaFinLiq, dtFechaFinMax));
                            }
                            break;

                        // Written "calcDate endDate @basicopromediofecha".
                        case "basicopromediofecha":
                            {
                                DateTime dtFechaFin = (DateTime)stack.Pop();
                                DateTime dtFechaCalc = (DateTime)stack.Pop();
                                stack.Push(BasicoPromedioFecha(dtFechaCalc, dtFechaFin));
                            }
                            break;

                        // Written "endDate calcDate concept @contadordiafecha", so the concept is
                        // popped first.
                        case "contadordiafecha":
                            {
                                string sConcepto = (string)stack.Pop();
                                DateTime dtFechaCalc = (DateTime)stack.Pop();
                                DateTime dtFechaFin = (DateTime)stack.Pop();

                                stack.Push(ContadorDiaFecha(dtFechaFin, dtFechaCalc, sConcepto));
                            }
                            break;

                        case "cuporetiro":
                            {
                                stack.Push(CupoRetiro());
                            }
                            break;

                        case "difdiassusret":
                            {
                                stack.Push(DifDiasSusRet());
                            }
                            break;

                        case "valorpagobeneficios":
                            {
                                stack.Push(CalcularValorPagoBeneficios());
                            }
                            break;

                        case "conceptosaldo":
                            {
                                stack.Push(ObtenerConceptoSaldo());
                            }
                            break;

                        // @manejasaldo, @verificarsaldo and @saldo work on the current
                        // sCodConcepto. Only @verificarsaldo takes an amount from the stack.
                        case "manejasaldo":
                            {
                                stack.Push(ManejaSaldo(sCodConcepto));
                            }
                            break;

                        case "verificarsaldo":
                            {
                                decimal dcVerificarValor = (decimal)stack.Pop();
                                stack.Push(VerificarSaldo(sCodConcepto, dcVerificarValor));
                            }
                            break;

                        case "saldo":
                            {
                                stack.Push(Saldo(sCodConcepto));
                            }
                            break;

                        // Pops a column name and pushes that field of the first contract row. The
                        // row is also stored in drContrato, and an empty contract table stops the
                        // formula with its own message.
                        case "contrato":
                            {
                                string sValor = (string)stack.Pop();
                                if (bdLiq.TablaContrato.Rows.Count == 0)
                                    throw new ApplicationException("No existen datos de Contrato");

                                drContrato = (LiquidacionDs.ContratoRow)bdLiq.TablaContrato.Rows[0];

                                stack.Push(drContrato[sValor]);
                            }
                            break;

                        // Passes the liquidation period start and end together with the text
                        // popped from the stack.
                        case "contadordiafechaefectiva":
                            {
                                string sector = (string)stack.Pop();
                                stack.Push(ContadorDiaFechaEfectiva(dtFechaIniLiq, dtFechaFinLiq, sector));
                            }
                            break;

                        case "basicocargo":
                            {
                                string sListadoSectores = (string)stack.Pop();
                                stack.Push(BasicoCargo(dtFechaIniLiq, dtFechaFinLiq, sListadoSectores));

                            }
                            break;

                        // The flag stays a decimal and is passed with the liquidation period start
                        // and end.
                        case "diashabilescalendario":
                            {
                                decimal iIncluirLaboral = (decimal)stack.Pop();
                                stack.Push(DiasHabilesCalendario(dtFechaIniLiq, dtFechaFinLiq, iIncluirLaboral));
                            }
                            break;

                        // Written "averageConcept typeList startDate endDate @ingbasecotizavac".
                        // @ingbasecotizaincap below uses the same layout.
                        case "ingbasecotizavac":
                            {
                                DateTime sdtFechaFin = (DateTime)stack.Pop();
                                DateTime sdtFechaIni = (DateTime)stack.Pop();
                                string sListTipoIng = (string)stack.Pop();
                                string sConceptoPromedio = (string)stack.Pop();
                                stack.Push(IngresoBaseCotizaVac(sConceptoPromedio, sListTipoIng, sdtFechaIni, sdtFechaFin));
                            }
                            break;

                        case "ingbasecotizaincap":
                            {
                                DateTime sdtFechaFin = (DateTime)stack.Pop();
                                DateTime sdtFechaIni = (DateTime)stack.Pop();
                                string sListTipoIng = (string)stack.Pop();
                                string sConceptoPromedio = (string)stack.Pop();
                                stack.Push(IngresoBaseCotizaIncap(sConceptoPromedio, sListTipoIng, sdtFechaIni, sdtFechaFin));
                            }
                            break;

                        // Pops a total amount and passes it with the current sCodConcepto.
                        case "novperlimitevalortotal":
                            {
                                decimal dValorTotalPeriodo = (decimal)stack.Pop();
                                stack.Push(LimiteNovPeriodica(sCodConcepto, dValorTotalPeriodo));
                            }
                            break;

                        // The local named dtFechaFinLiq holds the popped date and hides the field
                        // of the same name inside this block only. The same holds in @pvacns.
                        case "cvacld":
                            {
                                DateTime dtFechaFinLiq = (DateTime)stack.Pop();
                                stack.Push(DiasHabilesVacaciones(dtFechaFinLiq));
                            }
                            break;

                        case "pvacns":
                            {
                                DateTime dtFechaFinLiq = (DateTime)stack.Pop();
                                stack.Push(DiasCorrientesVacaciones(dtFechaFinLiq));
                            }
                            break;

                        // Pops a date and passes it to VacacionesNumeroPeriodos.
                        case "pvnpt":
                            {
                                DateTime dtFechaIniVac = (DateTime)stack.Pop();
                                stack.Push(VacacionesNumeroPeriodos(dtFechaIniVac));
                            }
                            break;

                        case "prombasico":
                            {
                                stack.Push(ValorPromedioBasico());
                            }
                            break;

                        case "afiliacionterceraparte":
                            {
                                stack.Push(AfiliacionTerceraParte());
                            }
                            break;

                        // Passes the method's CodConcepto parameter as given, not the field
                        // sCodConcepto.
                        case "cargomatriz":
                            {
                                stack.Push(CargoMatriz(CodConcepto));
                            }
                            break;

                        case "tiempoelraliaeriodo":
                            {
                                stack.Push(TiempoElraLiaeriodo());
                            }
                            break;
                        case "pensionadocolumna":
                            {
                                string sColumna = (string)stack.Pop();
                                stack.Push(PensionadoColumna(sColumna));
                            }
                            break;
                        case "pensioncolumna":
                            {
                                string sColumna = (string)stack.Pop();
                                stack.Push(PensionColumna(sColumna));
                            }
                            break;
                        // @ingresosgp and @ingresorp differ only in the area code passed to
                        // IngresoArea, "SGP" or "RP", each with 0.
                        case "ingresosgp":
                            {
                                string sConcepto = (string)stack.Pop();

                                stack.Push(IngresoArea(sConcepto, "SGP", 0));
                            }
                            break;
                        case "ingresorp":
                            {
                                string sConcepto = (string)stack.Pop();

                                stack.Push(IngresoArea(sConcepto, "RP", 0));
                            }
                            break;
                        // Written "concept text2 text1 payment @descuentosgp", four strings.
                        // @descuentorp uses the same layout with area "RP".
                        case "descuentosgp":
                            {
                                string sPago = (string)stack.Pop();
                                string sFecha = (string)stack.Pop();
                                string sFecha2 = (string)stack.Pop();
                                string sConcepto = (string)stack.Pop();

                                stack.Push(DescuentoArea(sConcepto, sFecha2, sFecha, sPago, "SGP", 0));
                            }
                            break;
                        case "descuentorp":
                            {
                                string sPago = (string)stack.Pop();
                                string sFecha = (string)stack.Pop();
                                string sFecha2 = (string)stack.Pop();
                                string sConcepto = (string)stack.Pop();

                                stack.Push(DescuentoArea(sConcepto, sFecha2, sFecha, sPago, "RP", 0));
                            }
                            break;
                        case "pensionmesada14":
                            {
                                stack.Push(PensionMesada14());
                            }
                            break;
                        // Calls PensionMesadaAtrasada with true.
                        case "pensionmesadaatrasada":
                            {
                                stack.Push(PensionMesadaAtrasada(true));
                            }
                            break;
                        case "pensionmesada14atrasada":
                            {
                                stack.Push(PensionMesada14Atrasada());
                            }
                            break;
                        case "pensionmesadasuspendida":
                            {
                                stack.Push(PensionMesadaSuspendida());
                            }
                            break;
                        case "pensionmesada14suspendida":
                            {
                                stack.Push(PensionMesada14Suspendida());
                            }
                            break;
                        // Pops a parent scheme code; @pensiondevolucionconceptopadre and
                        // @novperiodicafomagfactor do the same.
                        case "pensionretroactivoentrevinculaciones":
                            {
                                string sEsquemaPadre = (string)stack.Pop();
                                stack.Push(PensionRetroactivoEntreVinculaciones(sEsquemaPadre));
                            }
                            break;
                        case "pensionrecuperacionxsuspension":
                            {
                                stack.Push(PensionRecuperacionXSuspension());
                            }
                            break;
                        // Written "parentConcept paymentType @eshistoricovacinicial".
                        case "eshistoricovacinicial":
                            {
                                string sTipoPago = (string)stack.Pop();
                                string sCodConceptoPadre = (string)stack.Pop();
                                stack.Push(EsHistoricoVacInicial(sCodConceptoPadre, sTipoPago));
                            }
                            break;
                        // Written "reference type @basevacinicial".
                        case "basevacinicial":
                            {
                                string sTipo = (string)stack.Pop();
                                string sReferencia = (string)stack.Pop();
                                stack.Push(BaseVacInicial(sReferencia, sTipo));
                            }
                            break;

                        case "pensiondevolucion":
                            {
                                stack.Push(PensionDevolucion());
                            }
                            break;
                        case "pensiondevolucionconceptopadre":
                            {
                                string sEsquemaPadre = (string)stack.Pop();
                                stack.Push(PensionDevolucionConceptoPadre(sEsquemaPadre));
                            }
                            break;
                        case "novperiodicafomag":
                            {
                                stack.Push(NovPeriodicaGALBEDEX());
                            }
                            break;
                        case "novperiodicafomagfactor":
                            {
                                string EsquemaPadre = (string)stack.Pop();
                                stack.Push(NovPeriodicaGALBEDEXFactor(EsquemaPadre));
                            }
                            break;
                        case "requiereescolaridad":
                            {
                                stack.Push(RequiereEscolaridad());
                            }
                            break;
                        // Passes the liquidation period start and end.
                        case "aumentomesada":
                            {
                                stack.Push(AumentoMesada(dtFechaIniLiq, dtFechaFinLiq));
                            }
                            break;
                        case "pensionvalorrecuperacion":
                            {
                                stack.Push(PensionValorRecuperacionConcepto());
                            }
                            break;
                        // The period number is truncated to int.
                        case "pensionvalorrecuperacionneto":
                            {
                                int iPeriodo = (int)(decimal)stack.Pop();
                                stack.Push(PensionValorRecuperacionNeto(iPeriodo));
                            }
                            break;
                        case "sumaingempleado":
                            {
                                stack.Push(SumaIngEmpleado());
                            }
                            break;
                        // Passes the current sCodConcepto together with a concept code popped from
                        // the stack.
                        case "cargofechaocasional":
                            {
                                string sConceptoRegistro = (string)stack.Pop();
                                stack.Push(CargoFechaOcasional(sCodConcepto,sConceptoRegistro));
                            }
                            break;
                        // Six arguments: "date1 queryDate field formula typeList concept
                        // @sumaemolumentosnominafechaxemp". The top value goes through ToString,
                        // so a number or a string can name the concept. The others must already be
                        // of the cast type.
                        case "sumaemolumentosnominafechaxemp":
                            {
                                string cConceptoSelect = (string)stack.Pop().ToString();
                                string hlistadeTipos = (string)stack.Pop();
                                string cFormula = (string)stack.Pop();
                                string cCampo = (string)stack.Pop();
                                DateTime dtFechaConsulta = (DateTime)stack.Pop();
                                DateTime dtDiaInc = (DateTime)stack.Pop();
                                stack.Push(SumaEmolumentosNominaFechaxEmp(dtDiaInc, dtFechaConsulta, cCampo, cFormula, hlistadeTipos, cConceptoSelect));
                            }
                            break;
                        // Same five-argument layout as @sumahistnominafecha, passed to
                        // SumaNominaFecha.
                        case "sumanominafecha":
                            {
                                string c1 = (string)stack.Pop();
                                string c2 = (string)stack.Pop();
                                string h3 = (string)stack.Pop();
                                DateTime dt1 = (DateTime)stack.Pop();
                                DateTime dt2 = (DateTime)stack.Pop();

                                stack.Push(SumaNominaFecha(dt2, dt1, h3, c2, c1));
                            }
                            break;
                        // Written "c2 months c1 @promgrupoc", with the month count between the two
                        // strings and truncated to int.
                        case "promgrupoc":
                            {
                                string c1 = (string)stack.Pop();
                                int meses = (int)(decimal)stack.Pop();
                                string c2 = (string)stack.Pop();
                                stack.Push(PromedioGrupoConcepto(c2,meses,c1));
                            }
                            break;

                        #endregion

                        // An unknown @ name stops the evaluation, and the message carries the
                        // lower-cased name.
                        default:
                            {
                                throw new ApplicationException("Funcion no soportada : " + sToken);
                            }
                    }
                }
                else
                {
                    // A token that starts with none of digit, dot, ^, ~ or @ must be one of the
                    // operators below. Binary operators pop the right operand first and then the
                    // left.
                    switch (sToken)
                    {
                        // Addition and multiplication pop both operands in one expression, which
                        // is harmless because they are commutative. Both operands must be
                        // decimals, so a date or a string here throws InvalidCastException.
                        case "+":
                            {
                                // Pop the operands and push the result of the add operation
                                stack.Push((decimal)stack.Pop() + (decimal)stack.Pop());
                            }
                            break;

                        // The top of the stack is the right operand: "10 3 -" gives 7.
                        case "-":
                            {
                                // Pop the operands and push the result of the subtract operation
                                decimal rightMinus = (decimal)stack.Pop();
                                decimal leftMinus = (decimal)stack.Pop();
                                stack.Push(leftMinus - rightMinus);
                            }
                            break;

                        case "*":
                            {
                                // Pop the operands and push the result of the multiply operation
                                stack.Push((decimal)stack.Pop() * (decimal)stack.Pop());
                            }
                            break;

                        // Quotients are rounded to 10 decimal places: "1 3 /" gives 0.3333333333
                        // and "2 3 /" gives 0.6666666667. A zero divisor stops the formula with
                        // its own message.
                        case "/":
                            {
                                // Pop the operands and push the result of the divide operation
                                decimal rightDiv = (decimal)stack.Pop();
                                decimal leftDiv = (decimal)stack.Pop();
                                if (rightDiv == 0)
                                    throw new ApplicationException("Division por cero");
                                else
                                    stack.Push(decimal.Round(leftDiv / rightDiv, 10));
                            }
                            break;

                        case "^":
                            {
                                decimal i2 = (decimal)stack.Pop();
                                decimal i1 = (decimal)stack.Pop();

                                stack.Push((decimal)((long)i1 ^ (long)i2));

                            }
                            break;

                        // Unary minus, the only way to write a negative value: "5 :" leaves -5 and
                        // "2 5 : *" leaves -10.
                        case ":":
                            {
                                stack.Push(-((decimal)stack.Pop()));
                            }
                            break;

                        // Comparisons push 1 for true and 0 for false, so results can feed @si, &,
                        // | or arithmetic. The type of the right (top) operand chooses the test: a
                        // DateTime compares dates, anything else is cast to decimal. Comparing a
                        // date with a number, or using strings with <, >, <= or >=, throws
                        // InvalidCastException. GetType is called on the right operand, so it must
                        // not be null.
                        case "<":
                            {
                                object der1 = stack.Pop();
                                object izq1 = stack.Pop();

                                // GetType().ToString() yields the full type name, which is matched
                                // as text.
                                switch (der1.GetType().ToString())
                                {
                                    case "System.DateTime":
                                        {
                                            DateTime dt1 = (DateTime)der1;
                                            DateTime dt2 = (DateTime)izq1;

                                            stack.Push(dt2 < dt1 ? 1m : 0m);
                                        }

                                        break;
                                    default:
                                        {
                                            decimal f1 = (decimal)der1;
                                            decimal f2 = (decimal)izq1;

                                            stack.Push(f2 < f1 ? 1m : 0m);
                                        }

                                        break;
                                }
                            }
                            break;

                        // Same dispatch as <, with a strict greater-than test: "5 3 >" gives 1.
                        case ">":
                            {
                                object der1 = stack.Pop();
                                object izq1 = stack.Pop();

                                switch (der1.GetType().ToString())
                                {
                                    case "System.DateTime":
                                        {
                                            DateTime dt1 = (DateTime)der1;
                                            DateTime dt2 = (DateTime)izq1;

                                            stack.Push(dt2 > dt1 ? 1m : 0m);
                                        }

                                        break;
                                    default:
                                        {
                                            decimal f1 = (decimal)der1;
                                            decimal f2 = (decimal)izq1;

                                            stack.Push(f2 > f1 ? 1m : 0m);
                                        }

                                        break;
                                }
                            }
                            break;

                        // Inclusive: "3 3 <=" gives 1. Dispatch is the same as for <.
                        case "<=":
                            {
                                object der1 = stack.Pop();
                                object izq1 = stack.Pop();

                                switch (der1.GetType().ToString())
                                {
                                    case "System.DateTime":
                                        {
                                            DateTime dt1 = (DateTime)der1;
                                            DateTime dt2 = (DateTime)izq1;

                                            stack.Push(dt2 <= dt1 ? 1m : 0m);
                                        }

                                        break;
                                    default:
                                        {
                                            decimal f1 = (decimal)der1;
                                            decimal f2 = (decimal)izq1;

                                            stack.Push(f2 <= f1 ? 1m : 0m);
                                        }

                                        break;
                                }
                            }
                            break;

                        // Inclusive: "3 5 >=" gives 0.
                        case ">=":
                            {
                                object der1 = stack.Pop();
                                object izq1 = stack.Pop();

                                switch (der1.GetType().ToString())
                                {
                                    case "System.DateTime":
                                        {
                                            DateTime dt1 = (DateTime)der1;
                                            DateTime dt2 = (DateTime)izq1;

                                            stack.Push(dt2 >= dt1 ? 1m : 0m);
                                        }

                                        break;
                                    default:
                                        {
                                            decimal f1 = (decimal)der1;
                                            decimal f2 = (decimal)izq1;

                                            stack.Push(f2 >= f1 ? 1m : 0m);
                                        }

                                        break;
                                }
                            }
                            break;


                        // Unlike the ordering operators, <> and = also handle strings, compared
                        // with C#'s ordinal, case-sensitive equality. ^ literals are upper-case,
                        // so a string read from data equals one only if it is upper-case too. "^A
                        // ^B <>" gives 1.
                        case "<>":
                            {
                                object der1 = stack.Pop();
                                object izq1 = stack.Pop();

                                switch (der1.GetType().ToString())
                                {
                                    case "System.DateTime":
                                        {
                                            DateTime dt1 = (DateTime)der1;
                                            DateTime dt2 = (DateTime)izq1;

                                            stack.Push(dt2 != dt1 ? 1m : 0m);
                                        }

                                        break;
                                    case "System.String":
                                        {
                                            // Both sides go through ToString, so a left operand of
                                            // another type, such as the decimal 5, is compared by
                                            // its text "5".
                                            string s1 = der1.ToString();
                                            string s2 = izq1.ToString();

                                            stack.Push(s2 != s1 ? 1m : 0m);
                                        }

                                        break;
                                    default:
                                        {
                                            decimal f1 = (decimal)der1;
                                            decimal f2 = (decimal)izq1;

                                            stack.Push(f2 != f1 ? 1m : 0m);
                                        }

                                        break;
                                }
                            }
                            break;

                        // Same dispatch as <>: "2 2 =" gives 1 and "^X ^Y =" gives 0.
                        case "=":
                            {
                                object der1 = stack.Pop();
                                object izq1 = stack.Pop();

                                switch (der1.GetType().ToString())
                                {
                                    case "System.DateTime":
                                        {
                                            DateTime dt1 = (DateTime)der1;
                                            DateTime dt2 = (DateTime)izq1;

                                            stack.Push(dt2 == dt1 ? 1m : 0m);
                                        }

                                        break;
                                    case "System.String":
                                        {
                                            string s1 = der1.ToString();
                                            string s2 = izq1.ToString();

                                            stack.Push(s2 == s1 ? 1m : 0m);
                                        }

                                        break;
                                    default:
                                        {
                                            decimal f1 = (decimal)der1;
                                            decimal f2 = (decimal)izq1;

                                            stack.Push(f2 == f1 ? 1m : 0m);
                                        }
                                        break;
                                }
                            }
                            break;

                        // Logical AND on decimal truth values: "2 5 &" gives 1 and "1 0 &" gives
                        // 0. Both sides were computed before this token, so neither is skipped.
                        case "&":
                            {
                                decimal i2 = (decimal)stack.Pop();
                                decimal i1 = (decimal)stack.Pop();

                                stack.Push((i2 != 0 && i1 != 0) ? 1m : 0m);

                            }
                            break;

                        // Logical OR: 0 only when both are zero, so "0 0 |" gives 0 and "0 3 |"
                        // gives 1.
                        case "|":
                            {
                                decimal i2 = (decimal)stack.Pop();
                                decimal i1 = (decimal)stack.Pop();

                                stack.Push((i2 == 0 && i1 == 0) ? 0m : 1m);

                            }
                            break;

                        // Any other token, such as a negative literal written "-5", stops the
                        // evaluation with the token in the message.
                        default:
                            {
                                throw new ApplicationException("Token incorrecto evaluando " + sToken);
                            }
                    }
                }

                // Moves past the space just consumed. IndexOf returns -1 once no space remains,
                // which ends the loop.
                begin = end + 1;
                end = sExpression.IndexOf(' ', begin);

            }

            // Reached only after every token succeeded. If a token throws, sToken still holds that
            // token when the exception leaves.
            sToken = "";

            // Only the top value becomes the result, and anything left below it is ignored. An
            // empty stack leaves result at 0 without rounding. The top must be a decimal, so a
            // formula ending in a date or a string throws InvalidCastException here.
            if (stack.Count > 0)
            {
                // After @sfmetodoredondeo the overridden method and decimals round the result. The
                // saved settings are then restored at once, so the override does not outlive this
                // formula.
                if (bMetodoRedondeo)
                {
                    result = Util.Redondeo((decimal)stack.Pop(), (int)dMetodoRedondeo, Configuracion.dDecRedondeo);
                    dMetodoRedondeo = dMetodoRedondeoAnterior;
                    Configuracion.dDecRedondeo = dDecRedondeoAnterior;
                }
                else
                {
                    // Without an override, a non-empty concept code together with dAplicaRedondeo
                    // equal to 1 rounds to Configuracion.dDecRedondeoVac decimals; otherwise
                    // dDecRedondeo is used. Both paths take the method from dMetodoRedondeo.
                    // CodConcepto is cast to string here, so it must be DBNull or a string.
                    if ( CodConcepto != DBNull.Value && (string)CodConcepto != "" && dAplicaRedondeo == 1)
                        result = Util.Redondeo((decimal)stack.Pop(), (int)dMetodoRedondeo, Configuracion.dDecRedondeoVac);
                    else
                        result = Util.Redondeo((decimal)stack.Pop(), (int)dMetodoRedondeo, Configuracion.dDecRedondeo);
                }
            }

            }
            catch
            {
                // Restores the rounding settings whether or not @sfmetodoredondeo ran. The
                // original exception is then rethrown unchanged, so no log entry is written.
                dMetodoRedondeo = dMetodoRedondeoAnterior;
                Configuracion.dDecRedondeo = dDecRedondeoAnterior;
                throw;
            }

            // The bound is checked after rounding, in both directions. With a maximum of 1000000,
            // results of 1000000 and -1000000 pass while 1000000.01 throws. The check runs after
            // the try, so the rounding settings are already restored if it fails.
            if (result > Configuracion.dValorMaximo || result < -Configuracion.dValorMaximo)
                throw new ApplicationException(string.Format("Valor muy grande {0}", result));

            // The log record takes the field sCodConcepto and the liquidation period, not the
            // CodConcepto parameter.
            stack.CodConcepto = sCodConcepto;
            stack.FechaIni = dtFechaIniLiq;
            stack.FechaFin = dtFechaFinLiq;
            stack.ValorFinal = result;

            // Logging happens only on success, because every failing path above throws before this
            // line.
            InsertarLog(stack);
            return result;
        }
        #endregion

    }


}
