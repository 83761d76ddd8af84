/*
 * Evaluates a postfix expression whose tokens are separated by single spaces, using a stack, and
 * returns the top value as a rounded decimal. Each token is classified by its first character.
 * Digits or a dot start a number, ^ starts a string literal and ~ starts a reference to an already
 * calculated formula or a symbol. @ starts a call to one of the class's lookup or date helpers,
 * and anything else is an arithmetic, comparison or logic operator. Functions and operators pop
 * their operands in reverse of the order they were written and push exactly one result, with
 * comparisons and logic yielding 1 or 0. @sfmetodoredondeo can override the shared rounding fields
 * for one expression; they are restored once the result is rounded or when an exception escapes,
 * and a result beyond dValorMaximo is rejected.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using EVROLIN.HG.Comun;
using EvbeLio.CL.BD;

namespace EvbeLio.CL.Proceso
{
    #region EvaluadorPrc
    public partial class EvaluadorPrc : EVROLIN.HG.Proceso.BasePrc
    {
        private decimal DoEvaluate(string sExpression, object CodConcepto)
        {
            // i marks the start of the current token and j the index of the space that ends it.
            int i = 0, j;
            string key;
            // Holds boxed operands of mixed types: decimals, upper-case strings, DateTime values
            // and whatever the lookup helpers return. Casts such as (decimal)o.Pop() unbox, so an
            // operand of any other boxed type, an int for example, raises InvalidCastException. 30
            // is only the initial capacity; the stack grows as needed.
            Stack o = new Stack(30);
            // Scratch integers reused by several function cases; m and a are only needed by
            // @valorconcepto and @fecha.
            int d = 0, m=0, a=0;
            decimal dato1, dato2, valor;
            bool bValor;
            // Set only by @sfmetodoredondeo. It makes the final rounding use the overridden
            // settings and then restore the saved ones.
            bool bForzarRedondeo = false;
            // If no value is left on the stack at the end, valor is what is returned. It is zero
            // unless one of the novedad functions assigned it during evaluation.
            valor = 0;

            // Snapshots the shared rounding settings before any token runs. Both the
            // forced-rounding path and the catch block rely on this copy to undo what
            // @sfmetodoredondeo writes into these fields mid-expression.
            dMetodoRedondeoAnterior = dMetodoRedondeo;
            dDecRedondeoAnterior = dDecRedondeo;
            // Per-evaluation state is reset before the tokens run. dtFechaConcepto starts equal to
            // dtFechaFinLiq and lPrioridadDescuento2 starts at zero, so values left by a previous
            // expression do not carry over.
            dtFechaConcepto = dtFechaFinLiq;

            lPrioridadDescuento2 = 0;

            i = 0;
            // Only text followed by a space is read as a token, so the expression must end with a
            // space or its last token is never evaluated. Two spaces in a row would give an empty
            // token, and reading sToken[0] on it would throw. Example: "3 4 + " yields the tokens
            // 3, 4 and +.
            j = sExpression.IndexOf(' ');
            try
            {
            while (j >= 0)
            {

                // The whole token is upper-cased here, so string literals and ~ names are always
                // handled in upper case; @ function names are lower-cased again below. sToken is a
                // field rather than a local, so the token being evaluated is visible to other
                // members while this runs.
                sToken = sExpression.Substring(i, j - i).ToUpper();
                #region verifica si es numero
                // Numbers are parsed with the invariant culture, so the decimal separator is
                // always a dot. A token such as -5 does not start with a digit and falls through
                // to the operator switch, where it is rejected; negation is written with the ':'
                // operator instead, as in "5 : ".
                if ("0123456789.".IndexOf(sToken[0]) >= 0)
                    o.Push(decimal.Parse(sToken, System.Globalization.NumberFormatInfo.InvariantInfo));
                #endregion
                #region es un string ^XXXXX
                else if (sToken[0] == '^')
                    o.Push(sToken.Substring(1).ToUpper());
                #endregion
                #region ~XXXXXX
                else if (sToken[0] == '~')
                {
                    // Drops the ~ marker so the remaining text is the formula or symbol name.
                    sToken = sToken.Substring(1).Trim();
                    bValor = false;
                    // An already calculated formula takes precedence over an entry of the same
                    // name in Simbolos. A formula referenced this way must therefore have been
                    // evaluated before the one that uses it.
                    if (FormulaCalculada(sToken))
                    {
                        o.Push(FormulaValor(sToken));
                        bValor = true;
                    }
                    if (!bValor)
                    {
                        if (Simbolos.ContainsKey(sToken))
                        {
                            o.Push(Simbolos[sToken]);
                            bValor = true;
                        }
                    }
                    if (!bValor)
                    {
                        // Reached only when the name is neither a calculated formula nor a symbol,
                        // so the evaluation stops with the upper-cased name in the message.
                        throw new System.ApplicationException("simbolo no existe : " + sToken);
                    }
                }
                #endregion
                #region @funciones
                else if (sToken[0] == '@')
                {
                    // Removing the @ and lower-casing makes function names case-insensitive in the
                    // expression text; every case label below is lower case.
                    sToken = sToken.Substring(1).ToLower();
                    switch (sToken)
                    {
                        #region NovPeriodica
                        // Takes no operands from the stack. The concept comes from sCodConcepto,
                        // and the result is also left in valor as well as pushed.
                        case "novperiodica":

                            //Si es empieza con D, toda la función sin importar los demás parámetros sólo calcula por 30
                            switch (sFuncionNovedad)
                            {
                                case "D":
                                    valor = NovPeriodicaDias30(sCodConcepto);
                                    break;

                                default:
                                    valor = NovPeriodica(sCodConcepto);
                                    break;
                            }
                            o.Push(valor);
                            break;
                        #endregion

                        #region NovOcasional
                        // Same shape as @novperiodica: no operands, concept from sCodConcepto, and
                        // the result is kept in valor and pushed.
                        case "novocasional":
                            valor = NovOcasional(sCodConcepto);
                            o.Push(valor);
                            break;
                        #endregion

                        #region Novedad
                        // Uses the current concept in sCodConcepto. @novedadc further down calls
                        // the same helper with a concept code taken from the stack.
                        case "novedad":
                            valor = Novedad(sCodConcepto);
                            o.Push(valor);
                            break;

                        #endregion

                        #region si
                        // Written as "cond a b @si ". b, the last operand, is popped first into v1
                        // and is chosen when cond is 0; otherwise a is chosen. Example: "1 ^X ^Y
                        // @si " leaves X and "0 ^X ^Y @si " leaves Y. The two branches may be of
                        // any type, but the condition must be a decimal.
                        case "si":
                            object v1, v2;
                            v1 = o.Pop();
                            v2 = o.Pop();
                            dato1 = (decimal)o.Pop();
                            if (dato1 == 0)
                                o.Push(v1);
                            else
                                o.Push(v2);
                            break;
                        #endregion

                        #region min
                        // Operand order does not matter for @min and @max; both operands must be
                        // decimals.
                        case "min":
                            dato1 = (decimal)o.Pop();
                            dato2 = (decimal)o.Pop();
                            o.Push(dato1 < dato2 ? dato1 : dato2);
                            break;
                        #endregion

                        #region max
                        case "max":
                            dato1 = (decimal)o.Pop();
                            dato2 = (decimal)o.Pop();
                            o.Push(dato1 > dato2 ? dato1 : dato2);
                            break;
                        #endregion

                        #region cerosineg
                        // Clamps negatives to zero: -3.5 becomes 0, while 2 stays 2. The literal 0
                        // is converted to decimal by the conditional, so the pushed value stays a
                        // decimal.
                        case "cerosineg":
                            dato1 = (decimal)o.Pop();
                            o.Push(dato1 < 0 ? 0 : dato1);
                            break;
                        #endregion

                        #region difdias30
                        // The date written first ends up in fecha1 and is passed first to
                        // Fecha.DiferenciaDias, so arguments keep their written order.
                        case "difdias30":
                            DateTime fecha, fecha1;
                            fecha = (DateTime)o.Pop();
                            fecha1 = (DateTime)o.Pop();
                            o.Push((decimal)EVROLIN.HG.Comun.Fecha.DiferenciaDias(fecha1, fecha));
                            break;
                        #endregion

                        #region difdias
                        case "difdias":
                            // C# evaluates the left Pop first, so d is the last written date minus
                            // the first in whole days. It is then moved one further from zero so
                            // both ends count: dates nine days apart give 10, reversed they give
                            // -10, and equal dates give 0.
                            d = new System.TimeSpan(((DateTime)o.Pop()).Ticks - ((DateTime)o.Pop()).Ticks).Days;
                            d = d + System.Math.Sign(d);
                            o.Push((decimal)d);
                            break;
                        #endregion

                        #region fechaultimopago
                        case "fechaultimopago":
                            // Takes one string key; the helper's result is pushed as returned,
                            // whatever its type.
                            key = (string)o.Pop();
                            o.Push(FechaUltimoPago(key));
                            break;
                        #endregion
                        
                        #region SalarioPromedio
                        // Takes no operands from the stack.
                        case "salariopromedio":
                            o.Push(SalarioPromedio());
                            break;
                        #endregion
                        
                        #region redondeo
                        case "redondeo":
                            // Written as "value method decimals @redondeo ". They reach
                            // Util.Redondeo as (value, method, decimals), the same argument order
                            // the final rounding uses with dMetodoRedondeo and dDecRedondeo. The
                            // method is truncated to an int.
                            dato1 = (decimal)o.Pop();
                            d = (int)(decimal)o.Pop();
                            dato2 = (decimal)o.Pop();
                            o.Push(EVROLIN.HG.Comun.Util.Redondeo(dato2, d, dato1));
                            break;
                        #endregion
                        
                        #region year
                        // @year, @mes and @dia return a date component as a decimal so it can take
                        // part in arithmetic and comparisons.
                        case "year":
                            o.Push((decimal) ((DateTime) o.Pop()).Year);
                            break;
                        #endregion
                        
                        #region mes
                        case "mes":
                            o.Push((decimal)((DateTime)o.Pop()).Month);
                            break;
                        #endregion
                        
                        #region dia
                        case "dia":
                            o.Push((decimal)((DateTime)o.Pop()).Day);
                            break;
                        #endregion
                        
                        #region AdicionFecha
                        // Written as "interval amount date @adicionfecha ", where interval is ^Y,
                        // ^M or ^D and the amount is truncated to an int. AddMonths and AddYears
                        // clamp the day, so day 31 plus one month in a 30-day month lands on day
                        // 30.
                        case "adicionfecha":
                            fecha = (DateTime)o.Pop();
                            d = (int) (decimal) o.Pop();
                            key = (string) o.Pop();
                            switch (key)
                            {
                                case "Y":
                                    fecha = fecha.AddYears(d);
                                    break;
                                case "M":
                                    fecha = fecha.AddMonths(d);
                                    break;
                                case "D":
                                    fecha = fecha.AddDays(d);
                                    break;
                                default:
                                    // Any other interval letter stops the evaluation.
                                    throw new System.ApplicationException("Error en funcion AdicionFecha. Intervalo debe ser: Y M D");
                            }
                            o.Push(fecha);
                            break;
                        #endregion
                        
                        #region difffecha
                        // Written as "interval earlier later @difffecha ", and only ^D is
                        // accepted. Unlike @difdias no extra day is added: dates nine days apart
                        // give 9, and partial days are truncated toward zero.
                        case "difffecha":
                            fecha = (DateTime)o.Pop();
                            fecha1 = (DateTime)o.Pop();
                            key = (string)o.Pop();
                            switch (key)
                            {
                                case "D":
                                    d = new System.TimeSpan(fecha.Ticks - fecha1.Ticks).Days;
                                    break;
                                default:
                                    throw new System.ApplicationException("Error en funcion DiffFecha. Intervalo debe ser: d");
                            }
                            o.Push((decimal)d);
                            break;
                        #endregion
                        
                        #region ValorConcepto
                        // Written as "concept m d @valorconcepto ", with both numbers truncated to
                        // int before the call.
                        case "valorconcepto":
                            d = (int) (decimal) o.Pop();
                            m = (int) (decimal) o.Pop();
                            key = (string) o.Pop();
                            o.Push(ValorConcepto(key, m, d));
                            break;
                        #endregion
                        
                        #region NovPeriodicaSuspendida
                        // Takes no operands from the stack.
                        case "novperiodicasuspendida":
                            o.Push(NovPeriodicaSuspendida());
                            break;
                        #endregion
                        
                        #region ValorMes
                        // @valormes, @valormesindep and @valormesliq each take one concept code
                        // string.
                        case "valormes":
                            key = (string)o.Pop();
                            o.Push(ValorMes(key));
                            break;
                        #endregion

                        #region ValorMesIndep
                        case "valormesindep":
                            key = (string)o.Pop();
                            o.Push(ValorMesIndep(key));
                            break;

                        #endregion

                        #region ValorMesLiq
                        case "valormesliq":
                            key = (string)o.Pop();
                            o.Push(ValorMesLiq(key));
                            break;
                        #endregion

                        #region ValorMesLiqProcedencia
                        // Written as "concept number @valormesliqprocedencia ".
                        case "valormesliqprocedencia":
                            dato1 = (decimal)o.Pop();
                            key = (string)o.Pop();
                            o.Push(ValorMesLiqProcedencia(key, dato1));
                            break;
                        #endregion

                        #region sumadias30
                        // The date is written before the day count, and the count is truncated to
                        // an int.
                        case "sumadias30": // dtFecha, nDias
                            d = (int)(decimal)o.Pop();
                            fecha = (DateTime)o.Pop();
                            o.Push(EVROLIN.HG.Comun.Fecha.SumaDias30(fecha, d));
                            break;
                        #endregion
                        
                        #region PeriodoCumplido
                        // Written as "concept count @periodocumplido ".
                        case "periodocumplido":
                            d = (int)(decimal)o.Pop();
                            key = (string)o.Pop();
                            o.Push(PeriodoCumplido(key, d));
                            break;
                        #endregion
                        
                        #region PeriodoCumplidoFecha
                        // Written as "concept count date @periodocumplidofecha ". The helper's
                        // result is converted to decimal before it is pushed.
                        case "periodocumplidofecha":
                            fecha = (DateTime)o.Pop();
                            d = (int) (decimal) o.Pop();
                            key = (string) o.Pop();
                            o.Push((decimal)PeriodoCumplidoFecha(key, d, fecha));
                            break;
                        #endregion
                        
                        #region ValorActual
                        // Takes one concept code string.
                        case "valoractual":
                            key = (string)o.Pop();
                            o.Push(ValorActual(key));
                            break;
                        #endregion
                        
                        #region basicofecha
                        // @basicofecha and @basicoencargo each take one date operand.
                        case "basicofecha":
                            fecha = (DateTime)o.Pop();
                            o.Push(BasicoFecha(fecha));
                            break;
                        #endregion

                        #region basicoencargo
                        case "basicoencargo":
                            fecha = (DateTime)o.Pop();
                            o.Push(BasicoEncargo(fecha));
                            break;
                        #endregion

                        #region porcarp
                        // Takes no operands from the stack.
                        case "porcarp":
                            o.Push(PorcArp());
                            break;
                        #endregion
                        
                        #region valorultimopago
                        // @valorultimopago, @valorultpagoliq and @ultimopagohist each take one
                        // string key.
                        case "valorultimopago":
                            key = (string)o.Pop();
                            o.Push(ValorUltimoPago(key));
                            break;
                        #endregion
                        
                        #region valorultpagoliq
                        case "valorultpagoliq":
                            key = (string)o.Pop();
                            o.Push(ValorUltimoPagoLiq(key));
                            break;
                        #endregion
                        
                        #region valorultpagodesde
                        // Here the date is written before the key, the reverse of most other
                        // functions that mix a key and a date.
                        case "valorultpagodesde":
                            key = (string)o.Pop();
                            fecha = (DateTime)o.Pop();
                            o.Push(ValorUltimoPagoDesde(key, fecha));
                            break;
                        #endregion
                        
                        #region ultimopagohist
                        case "ultimopagohist":
                            key = (string)o.Pop();
                            o.Push(UltimoPagoHist(key));
                            break;
                        #endregion
                        
                        #region centrocosto
                        // Takes one date operand.
                        case "centrocosto":
                            fecha = (DateTime)o.Pop();
                            o.Push(CentroCosto(fecha));
                            break;
                        #endregion
                        
                        #region ciudad
                        // Takes no operands from the stack.
                        case "ciudad":
                            o.Push(Ciudad());
                            break;
                        #endregion
                        
                        #region PorcRteFte
                        // Takes one decimal operand.
                        case "porcrtefte":
                            dato1 = (decimal)o.Pop();
                            o.Push(PorcRteFte(dato1));
                            break;
                        #endregion

                        #region MesesCompletos
                        // The single operand is truncated to int.
                        case "mesescompletos":
                            d = (int)(decimal)o.Pop();
                            o.Push(MesesCompletos(d));
                            break;
                        #endregion

                        #region Fondo
                        // The decimal is truncated toward zero before the call, so 2.9 passes 2.
                        case "fondo":
                            dato1 = (decimal)o.Pop();
                            o.Push(Fondo((int)dato1));
                            break;
                        #endregion

                        #region Rango
                        // Written as "key number @rango ". The date is always dtFechaFinLiq, not
                        // an operand.
                        case "rango":
                            dato1 = (decimal)o.Pop();
                            key = (string)o.Pop();
                            o.Push(Rango(key, dato1, dtFechaFinLiq));
                            break;
                        #endregion

                        #region ValorMesH
                        // Written as "key count @valormesh ". The reference date is dtFechaIniLiq,
                        // not an operand.
                        case "valormesh":
                            d = (int)(decimal)o.Pop();
                            key = (string)o.Pop();
                            o.Push(ValorMesH(key, dtFechaIniLiq, d));
                            break;
                        #endregion

                        #region SumaF
                        // Written as "key first-date second-date @sumaf ". The dates reach SumaF
                        // in written order.
                        case "sumaf":
                            fecha = (DateTime)o.Pop();
                            fecha1 = (DateTime)o.Pop();
                            key = (string)o.Pop();
                            o.Push(SumaF(key, fecha1, fecha));
                            break;
                        #endregion

                        #region PromConcepto
                        // Written as "concept key first-date second-date @promconcepto ". Four
                        // operands are popped in reverse and passed in written order.
                        case "promconcepto":
                            fecha = (DateTime)o.Pop();
                            fecha1 = (DateTime)o.Pop();
                            key = (string)o.Pop();
                            string concepto;
                            concepto = (string)o.Pop();
                            o.Push(PromConcepto(concepto, key, fecha1, fecha));
                            break;
                        #endregion

                        #region SumaHist
                        // Same operand layout as @sumaf: key, then two dates in written order.
                        case "sumahist":
                            fecha = (DateTime)o.Pop();
                            fecha1 = (DateTime)o.Pop();
                            key = (string)o.Pop();
                            o.Push(SumaHist(key, fecha1, fecha));
                            break;
                        #endregion

                        #region NovedadC
                        // Same helper as @novedad, but the concept code comes from the stack
                        // instead of sCodConcepto.
                        case "novedadc":
                            key = (string)o.Pop();
                            o.Push(Novedad(key));
                            break;

                        #endregion

                        #region BasicoPromedio
                        // Takes a count. @basicopromedio, @promnovper and @suma all use
                        // dtFechaFinLiq as the reference date.
                        case "basicopromedio":
                            d = (int)(decimal)o.Pop();
                            o.Push(BasicoPromedio(dtFechaFinLiq, d));
                            break;
                        #endregion

                        #region PromNovPer
                        case "promnovper":
                            d = (int)(decimal)o.Pop();
                            key = (string)o.Pop();
                            o.Push(PromNovPer(key, dtFechaFinLiq, d));
                            break;
                        #endregion

                        #region Suma
                        case "suma":
                            d = (int)(decimal)o.Pop();
                            key = (string)o.Pop();
                            o.Push(Suma(key, dtFechaFinLiq, d));
                            break;
                        #endregion
                        
                        #region valor
                        // Unlike a ~ reference, this does not fall back to Simbolos. The named
                        // formula must already be calculated or the evaluation stops.
                        case "valor":
                            key = (string)o.Pop();
                            if (FormulaCalculada(key)) 
                                o.Push(FormulaValor(key));
                            else
                                throw new System.ApplicationException("Error en Valor: Concepto debe ser calculado con anterioridad ->" + key);
                            break;
                        #endregion

                        #region InfoAdicional
                        // Written as "concept key @infoadicional ".
                        case "infoadicional":
                            key = (string)o.Pop();
                            concepto = (string) o.Pop();
                            o.Push(InfoAdicional(concepto, key));
                            break;
                        #endregion

                        #region TablaValores
                        // Written as "concept key @tablavalores ". Null or DBNull operands are
                        // replaced by "0" and both are then turned into text, so numbers, strings
                        // and raw column values are all accepted.
                        case "tablavalores":
                            object oValor1, oValor2;
                            oValor2 = o.Pop();
                            oValor1 = o.Pop();
                            if (oValor2 == null || oValor2 == DBNull.Value)
                                oValor2 = "0";
                            if (oValor1 == null || oValor1 == DBNull.Value)
                                oValor1 = "0";

                            key = oValor2.ToString();
                            concepto = oValor1.ToString();
                            o.Push(TablaValores(concepto, key, dtFechaFinLiq));
                            break;
                        #endregion

                        #region SumaIng
                        // @sumaing and @sumaegr take no operands from the stack.
                        case "sumaing":
                            o.Push(SumaIng());
                            break;
                        #endregion
                        
                        #region SumaEgr
                        case "sumaegr":
                            o.Push(SumaEgr());
                            break;
                        #endregion
                        
                        #region ProcRteFte
                        // Takes no operands; the date passed is the field dtFechaFinFrec.
                        case "procrtefte":
                            o.Push(ProcRteFte(dtFechaFinFrec));
                            break;
                        #endregion
                        
                        #region ValorTablaRteFte
                        // Takes one decimal operand.
                        case "valortablartefte":
                            dato1 = (decimal)o.Pop();
                            o.Push(ValorTablaRteFte(dato1));
                            break;
                        #endregion
                        
                        #region fecha
                        // Written as "year month day @fecha ", each truncated to int. An
                        // impossible combination such as month 13 makes the DateTime constructor
                        // throw ArgumentOutOfRangeException.
                        case "fecha":
                            d = (int)(decimal)o.Pop();
                            m = (int)(decimal)o.Pop();
                            a = (int)(decimal)o.Pop();
                            o.Push(new DateTime(a, m, d));
                            break;
                        #endregion

                        #region sexo
                        // Takes no operands from the stack.
                        case "sexo":
                            o.Push(Sexo());
                            break;
                        #endregion
                        
                        #region UltimoDiaMes
                        // Takes one date operand and pushes the helper's result.
                        case "fechaultimodia":
                            fecha = (DateTime)o.Pop();
                            o.Push(EVROLIN.HG.Comun.Fecha.UltimoDiaMes(fecha));
                            break;
                        #endregion

                        #region NovPer         
                        // Written as "key date @novper ".
                        case "novper":
                            fecha = (DateTime)o.Pop();
                            key = (string)o.Pop();
                            o.Push(NovPer(key, fecha));
                            break;
                        #endregion
                        
                        #region alerta
                        // Written as "condition flag message @alerta ".
                        case "alerta":
                            string func;
                            func = (string)o.Pop();
                            dato1 = (decimal)o.Pop();
                            // The condition is parsed from its text rather than unboxed. Any
                            // operand whose ToString gives a number is accepted, such as an int, a
                            // decimal or a digit string, and parsing uses the current culture.
                            dato2 = decimal.Parse(o.Pop().ToString());
                            if (dato2 != 0)
                            {
                                // When the condition is non-zero, a non-zero flag stops the
                                // evaluation with the message. A zero flag adds an ErrorEval of
                                // kind "P" to Errores with the current employee, concept, scheme
                                // and formula group, and evaluation continues.
                                if (dato1 != 0)
                                    throw new System.ApplicationException("Alerta: " + func);
                                else
                                {
                                    Errores.Add(new ErrorEval("P", dCodEmpleado, sCodConcepto,
                                        dCodEsquema, iCodFormulaGrupo, "Alerta: " + func));
                                }
                            }
                            // Always pushes 0, so the alert can be added into an expression
                            // without changing its value.
                            o.Push((decimal)0);
                            break;
                        #endregion

                        #region funcion
                        // The key is upper-cased before EjecutarFuncion receives it.
                        case "funcion":
                            key = (string)o.Pop();
                            key = key.ToUpper();
                            o.Push(EjecutarFuncion(key));
                            break;
                        #endregion

                        #region sumanominahist
                        // Written as "concept key @sumanominahist ". The key is upper-cased, and
                        // the concept may be any type because it is converted to text.
                        case "sumanominahist":
                            key = (string)o.Pop();
                            key = key.ToUpper();
                            concepto = o.Pop().ToString();
                            o.Push(SumaNominaHist(concepto, key));
                            break;
                        #endregion

                        #region parametrofecha
                        // Written as "key date @parametrofecha ", and the key is upper-cased
                        // before VariableFecha is called.
                        case "parametrofecha":
                            fecha = (DateTime)o.Pop();
                            key = (string)o.Pop();
                            key = key.ToUpper();
                            o.Push(VariableFecha(key, fecha));
                            break;
                        #endregion

                        #region vinc
                        // Pushes the raw column value of drVinculacion named by key. It may be
                        // DBNull or a non-decimal type, and later decimal casts on it would then
                        // throw.
                        case "vinc":
                            key = (string)o.Pop();
                            o.Push(drVinculacion[key]);
                            break;
                        #endregion
                        
                        #region vincdet
                        // Same as @vinc, but reads drVinculacionDet.
                        case "vincdet":
                            key = (string)o.Pop();
                            o.Push(drVinculacionDet[key]);
                            break;
                        #endregion

                        #region ingresajustegrupo
                        // Matched by the token @ingreajustegrupo. It takes only the key and always
                        // passes "I" and true as the other arguments.
                        case "ingreajustegrupo":
                            key = (string)o.Pop();
                            o.Push(SumaReajusteGrupo(key, "I", true));
                            break;
                        #endregion

                        #region reajustegrupo
                        // Written as "concept key flag @reajustegrupo ". Any non-zero flag becomes
                        // true.
                        case "reajustegrupo":
                            dato1 = (decimal)o.Pop();
                            key = (string)o.Pop();
                            concepto = (string)o.Pop();
                            o.Push(SumaReajusteGrupo(concepto, key, dato1 != 0));
                            break;
                        #endregion

                        #region sumagrupo
                        // Same operand layout as @reajustegrupo: concept, key and a flag where
                        // non-zero means true.
                        case "sumagrupo":
                            dato1 = (decimal)o.Pop();
                            key = (string)o.Pop();
                            concepto = (string)o.Pop();
                            o.Push(SumaGrupo(concepto, key, dato1 != 0));
                            break;
                        #endregion

                        #region sumahistnominafecha
                        // Written as "first-date second-date func concept key @sumahistnominafecha
                        // ". The five operands are popped in reverse and passed in written order.
                        case "sumahistnominafecha":
                            key = (string)o.Pop();
                            concepto = (string)o.Pop();
                            func = (string)o.Pop();
                            fecha = (DateTime)o.Pop();
                            fecha1 = (DateTime)o.Pop();
                            o.Push(SumaHistNominaFecha(fecha1, fecha, func, concepto, key));
                            break;
                        #endregion

                        #region sumahistnominafechaxemp
                        // Same five operands, in the same order, as @sumahistnominafecha.
                        case "sumahistnominafechaxemp":
                            key = (string)o.Pop();
                            concepto = (string)o.Pop();
                            func = (string)o.Pop();
                            fecha = (DateTime)o.Pop();
                            fecha1 = (DateTime)o.Pop();
                            o.Push(SumaHistNominaFechaxEmp(fecha1, fecha, func, concepto, key));
                            break;
                        #endregion

                        #region residuo
                        // Written as "dividend divisor @residuo ", with both truncated to long.
                        // Example: "17 5 @residuo " gives 2, and -17 with 5 gives -2 because the
                        // sign follows the dividend. A zero divisor makes Math.DivRem throw
                        // DivideByZeroException.
                        case "residuo":
                            long l1, l2, l3;
                            l1 = (long)(decimal)o.Pop();
                            l2 = (long)(decimal)o.Pop();
                            System.Math.DivRem(l2, l1, out l3);
                            o.Push((decimal)l3);
                            break;
                        #endregion
                        
                        #region PorcRteFteTabla
                        // Written as "date number @porctablaretencion ".
                        case "porctablaretencion":
                            dato1 = (decimal)o.Pop();
                            fecha = (DateTime)o.Pop();
                            o.Push(PorcTablaRetencion(fecha, dato1));
                            break;
                        #endregion

                        #region SetFormato
                        // Written as "method decimals @sfmetodoredondeo ". It overwrites the
                        // shared rounding fields for the rest of this expression and pushes 0 as
                        // its value. The flag makes the final rounding use these settings and then
                        // restore the saved ones.
                        case "sfmetodoredondeo":
                            dDecRedondeo = (decimal)o.Pop(); //decimales
                            dMetodoRedondeo = (decimal)o.Pop(); //metodo
                            o.Push((decimal)0);
                            bForzarRedondeo = true;
                            break;
                        #endregion

                        #region DiferenciaDiasFraccion
                        // @difdiasfraccion, @diashabiles and @basicopromediofecha take two dates
                        // and pass them in written order.
                        case "difdiasfraccion":
                            fecha = (DateTime) o.Pop();
                            fecha1 = (DateTime) o.Pop();
                            o.Push(DiferenciaDiasFraccion(fecha1, fecha));
                            break;
                        #endregion
                        
                        #region UltimoDia
                        // The helper's result is converted to decimal so it can take part in
                        // arithmetic.
                        case "ultimodia":
                            dato1 = (decimal)UltimoDia();
                            o.Push(dato1);
                            break;
                        #endregion
                        
                        #region UltimoDiaLiq
                        // The helper's result is converted to decimal, as with @ultimodia.
                        case "ultimodialiq":
                            dato1 = (decimal)UltimoDiaLiq();
                            o.Push(dato1);
                            break;
                        #endregion
                        
                        #region FechaIniVacBase
                        // Takes no operands from the stack.
                        case "fechainivacbase":
                            o.Push(FechaIniVacBase());
                            break;
                        #endregion

                        #region DiasHabiles
                        case "diashabiles":
                            fecha = (DateTime)o.Pop();
                            fecha1 = (DateTime)o.Pop();
                            o.Push(DiasHabiles(fecha1, fecha));
                            break;
                        #endregion

                        #region DiasSinPagoNovedadPeriodica
                        // Written as "key count @diassinpagonovp ". The concept comes from
                        // sCodConcepto.
                        case "diassinpagonovp":
                            d = (int) (decimal) o.Pop();
                            key = (string) o.Pop();
                            o.Push(DiasSinPagoNovedadPeriodica(d, sCodConcepto, key));
                            break;
                        #endregion

                        #region DiasFraccionNovedadPeriodica
                        // Same operands as @diassinpagonovp: a key and a count, with the concept
                        // taken from sCodConcepto.
                        case "diasfraccionnovp":
                            d = (int)(decimal)o.Pop();
                            key = (string)o.Pop();
                            o.Push(DiasFraccionNovedadPeriodica(d, sCodConcepto, key));
                            break;
                        #endregion

                        #region VariableEsquemaColumna
                        // Written as "concept key @variableesquema ".
                        case "variableesquema":
                            key = (string)o.Pop();
                            concepto = (string)o.Pop();
                            o.Push(VariableEsquemaColumna(concepto, key));
                            break;
                        #endregion

                        #region SiNulo
                        // Written as "value fallback field @sinulo ". The three operands are
                        // popped in reverse and reach SiNulo in written order, and each may be of
                        // any type.
                        case "sinulo":
                            String sCampo;
                            object valor1, valor2;
                            sCampo = (string)o.Pop();
                            valor1 = o.Pop();
                            valor2 = o.Pop();

                            o.Push(this.SiNulo(valor2, valor1, sCampo));

                            break;
                        #endregion

                        #region IncBas
                        // Takes one string key.
                        case "incbas":
                            key = (string)o.Pop();
                            o.Push(IncBas(key));
                            break;
                        #endregion

                        #region sumahnominafecha
                        // Same five-operand layout as @sumahistnominafecha: two dates, func,
                        // concept and key.
                        case "sumahnominafecha":
                            key = (string)o.Pop();
                            concepto = (string)o.Pop();
                            func = (string)o.Pop();
                            fecha = (DateTime)o.Pop();
                            fecha1 = (DateTime)o.Pop();
                            o.Push(SumaHNominaFecha(fecha1, fecha, func, concepto, key));
                            break;
                        #endregion

                        #region sumahistnomina
                        // Written as "month year func concept key @sumahistnomina ". All five are
                        // cast to string, so the month and year must be written as ^ literals; a
                        // numeric literal is a boxed decimal and the cast would throw.
                        case "sumahistnomina":
                            string anoFin, mesFin;
                            key = (string)o.Pop();
                            concepto = (string)o.Pop();
                            func = (string)o.Pop();
                            anoFin = (string)o.Pop();
                            mesFin = (string)o.Pop();
                            o.Push(SumaHistNomina(mesFin, anoFin, func, concepto, key));
                            break;
                        #endregion

                        #region SumaEmpFecha
                        // Written as "concept key first-date second-date @sumaempfecha ".
                        case "sumaempfecha":
                            fecha = (DateTime)o.Pop();
                            fecha1 = (DateTime)o.Pop();
                            key = (string)o.Pop();
                            concepto = (string)o.Pop();
                            o.Push(SumaEmpFecha(concepto, key, fecha1, fecha));
                            break;
                        #endregion

                        #region BasicoPromedioFecha
                        // Takes two dates and passes them in written order.
                        case "basicopromediofecha":
                            fecha = (DateTime)o.Pop();
                            fecha1 = (DateTime)o.Pop();
                            o.Push(BasicoPromedioFecha(fecha1, fecha));
                            break;
                        #endregion

                        #region ContadorDiaFecha
                        // Written as "first-date second-date key @contadordiafecha ".
                        case "contadordiafecha":
                            key = (string)o.Pop();
                            fecha = (DateTime)o.Pop();
                            fecha1 = (DateTime)o.Pop();
                            o.Push(ContadorDiaFecha(fecha1, fecha, key));
                            break;
                        #endregion

                        #region ColFam
                        // Written as "key first-date second-date concept @colfam ". The arguments
                        // reach ColFam in written order.
                        case "colfam":
                            concepto = (string)o.Pop();
                            fecha1 = (DateTime)o.Pop();
                            fecha = (DateTime)o.Pop();
                            key = (string)o.Pop();
                            o.Push(ColFam(key, fecha, fecha1, concepto));
                            break;
                        #endregion

                        #region SP_ContadorDiaFechaEfectiva
                        // @contadordiafechaefectiva and @basicocargo take only a key; the dates
                        // are dtFechaIniLiq and dtFechaFinLiq.
                        case "contadordiafechaefectiva":
                            key = (string)o.Pop();
                            o.Push(ContadorDiaFechaEfectiva(dtFechaIniLiq, dtFechaFinLiq, key));
                            break;
                        #endregion

                        #region SP_BasicoCargo
                        case "basicocargo":
                            key = (string)o.Pop();
                            o.Push(BasicoCargo(dtFechaIniLiq, dtFechaFinLiq, key));
                            break;
                        #endregion

                        #region CupoRetiro
                        // @cuporetiro, @difdiassusret, @valorpagobeneficios and @conceptosaldo
                        // take no operands from the stack.
                        case "cuporetiro":
                            o.Push(CupoRetiro());
                            break;
                        #endregion

                        #region DifDiasSusRet
                        case "difdiassusret":
                            o.Push(DifDiasSusRet());
                            break;
                        #endregion

                        #region ValorPagoBeneficios
                        case "valorpagobeneficios":
                            o.Push(CalcularValorPagoBeneficios());
                            break;
                        #endregion

                        #region ConceptoSaldo
                        case "conceptosaldo":
                            o.Push(ObtenerConceptoSaldo());
                            break;
                        #endregion

                        #region ManejaSaldo
                        // @manejasaldo, @verificarsaldo and @saldo work on the concept in
                        // sCodConcepto; only @verificarsaldo also takes a decimal.
                        case "manejasaldo":
                            o.Push(ManejaSaldo(sCodConcepto));
                            break;
                        #endregion

                        #region VerificarSaldo
                        case "verificarsaldo":
                            dato1 = (decimal)o.Pop();
                            o.Push(VerificarSaldo(sCodConcepto, dato1));
                            break;
                        #endregion

                        #region Saldo
                        case "saldo":
                            o.Push(Saldo(sCodConcepto));
                            break;
                        #endregion
                        
                        #region DiasHabilesCalendario
                        // Takes one decimal. The dates are dtFechaIniLiq and dtFechaFinLiq.
                        case "diashabilescalendario":
                            dato1 = (decimal) o.Pop();
                            o.Push(DiasHabilesCalendario(dtFechaIniLiq, dtFechaFinLiq, dato1));
                            break;
                        #endregion

                        #region Contrato
                        // Needs at least one contract row and always reads the first one. That row
                        // is stored in the field drContrato as a side effect, and the raw column
                        // value named by key is pushed.
                        case "contrato":
                            key = (string) o.Pop();
                            if (bdLiq.TablaContrato.Rows.Count == 0)
                                throw new System.ApplicationException("No existen datos de Contrato");

                            drContrato = (LiquidacionDs.ContratoRow) bdLiq.TablaContrato.Rows[0];
                            o.Push(drContrato[key]);
                            break;
                        #endregion

                        #region IngresoBaseCotizaVac
                        // Written as "key concept first-date second-date @ingbasecotizavac ".
                        // @ingbasecotizaincap uses the same layout.
                        case "ingbasecotizavac":
                            fecha = (DateTime) o.Pop();
                            fecha1 = (DateTime) o.Pop();
                            concepto = (string) o.Pop();
                            key = (string) o.Pop();
                            o.Push(IngresoBaseCotizaVac(key, concepto, fecha1, fecha));
                            break;
                        #endregion

                        #region IngresoBaseCotizaIncap
                        case "ingbasecotizaincap":
                            fecha = (DateTime) o.Pop();
                            fecha1 = (DateTime) o.Pop();
                            concepto = (string) o.Pop();
                            key = (string) o.Pop();
                            o.Push(IngresoBaseCotizaIncap(key, concepto, fecha1, fecha));
                            break;
                        #endregion

                        #region novperlimitevalortotal
                        // Takes a decimal and pairs it with the concept in sCodConcepto.
                        case "novperlimitevalortotal":
                            dato1 = (decimal) o.Pop();
                            o.Push(LimiteNovPeriodica(sCodConcepto, dato1));
                            break;
                        #endregion 

                        #region CVacLD
                        // @cvacld, @pvacns and @pvnpt each take one date operand.
                        case "cvacld":

                            DateTime dtFechaIniPago;

                            dtFechaIniPago = (DateTime)o.Pop();

                            o.Push(DiasHabilesVacaciones(dtFechaIniPago));
                            break;
                        #endregion

                        #region PVacNS
                        case "pvacns":

                            dtFechaIniPago = (DateTime)o.Pop();

                            o.Push(DiasCorrientesVacaciones(dtFechaIniPago));
                            break;
                        #endregion

                        #region PVNPT
                        case "pvnpt":

                            dtFechaIniPago = (DateTime)o.Pop();

                            o.Push(VacacionesNumeroPeriodos(dtFechaIniPago));
                            break;
                        #endregion

                        #region PromBasico
                        // @prombasico and @afiliacionterceraparte take no operands from the stack.
                        case "prombasico":
                            o.Push(ValorPromedioBasico());
                            break;
                        #endregion

                        #region Afiliacion
                        case "afiliacionterceraparte":
                            o.Push(AfiliacionTerceraParte());
                            break;
                        #endregion

                        #region cargomatriz
                        // The only function that uses the CodConcepto parameter rather than
                        // sCodConcepto.
                        case "cargomatriz":
                            o.Push(CargoMatriz(CodConcepto));
                            break;
                        #endregion

                        #region tiempoelraliaeriodo
                        // Takes no operands from the stack.
                        case "tiempoelraliaeriodo":
                            o.Push(TiempoElraLiaeriodo());
                            break;
                        #endregion

                        // Any unknown @ name stops the evaluation with the lower-cased name in the
                        // message.
                        default:
                            throw new System.ApplicationException("Funcion no soportada : " + sToken);
                    }
                }
                #endregion
                #region verifica si es un operador u otro caracter especial
                 else
                {
                    // Operators pop the right operand first, so for a binary operator dato1 is the
                    // right side and dato2 the left.
                    switch (sToken)
                    {
                        // Addition and multiplication do not depend on operand order.
                        case "+":
                            o.Push((decimal)o.Pop() + (decimal)o.Pop());
                            break;
                        // "10 3 - " gives 7, because the right operand is popped first.
                        case "-":
                            dato1 = (decimal)o.Pop();
                            dato2 = (decimal)o.Pop();
                            o.Push(dato2 - dato1);
                            break;
                        case "*":
                            o.Push((decimal)o.Pop() * (decimal)o.Pop());
                            break;
                        // "10 3 / " gives 3.3333333333, since quotients are rounded to 10
                        // decimals. A zero divisor is reported with an ApplicationException rather
                        // than letting decimal division throw.
                        case "/":
                            dato1 = (decimal)o.Pop();
                            dato2 = (decimal)o.Pop();
                            if (dato1 == 0)
                                throw new System.ApplicationException("Division por cero");
                            else
                                o.Push(decimal.Round(dato2 / dato1, 10));
                            break;
                        case "^":
                            dato1 = (decimal)o.Pop();
                            dato2 = (decimal)o.Pop();
                            o.Push((decimal) ((long)dato2 ^ (long)dato1));
                            break;
                        // Unary minus: "5 : " gives -5.
                        case ":":
                            o.Push(-(decimal)o.Pop());
                            break;
                        // The type of the right operand decides how the comparison is done.
                        // DateTime values compare as dates; anything else is cast to decimal, so
                        // both sides must be of the same type. Example: "5 3 < " gives 0 and "3 5
                        // < " gives 1.
                        case "<":
                            object x1, x2;
                            x1 = o.Pop();
                            x2 = o.Pop();
                            switch (x1.GetType().ToString())
                            {
                                case "System.DateTime" :
                                    x1 = (DateTime) x1;
                                    // These casts only check types; a left operand that is not
                                    // also a DateTime throws InvalidCastException here.
                                    x2 = (DateTime) x2;
                                    o.Push((decimal)(((DateTime)x2 < (DateTime)x1) ? 1 : 0));
                                    break;
                                default:
                                    dato1 =(decimal) x1;
                                    dato2 =(decimal) x2;
                                    o.Push((decimal)((dato2 < dato1) ? 1 : 0));
                                    break;
                            }
                            break;
                        // Same rules as "<": the right operand's type chooses date or decimal
                        // comparison, and the result is 1 or 0.
                        case ">":
                            x1 = o.Pop();
                            x2 = o.Pop();
                            switch (x1.GetType().ToString())
                            {
                                case "System.DateTime":
                                    x1 = (DateTime)x1;
                                    x2 = (DateTime)x2;
                                    o.Push((decimal)(((DateTime)x2 > (DateTime)x1) ? 1 : 0));
                                    break;
                                default:
                                    dato1 = (decimal)x1;
                                    dato2 = (decimal)x2;
                                    o.Push((decimal)((dato2 > dato1) ? 1 : 0));
                                    break;
                            }
                            break;
                        case "<=":
                            x1 = o.Pop();
                            x2 = o.Pop();
                            switch (x1.GetType().ToString())
                            {
                                case "System.DateTime":
                                    x1 = (DateTime)x1;
                                    x2 = (DateTime)x2;
                                    o.Push((decimal)(((DateTime)x2 <= (DateTime)x1) ? 1 : 0));
                                    break;
                                default:
                                    dato1 = (decimal)x1;
                                    dato2 = (decimal)x2;
                                    o.Push((decimal)((dato2 <= dato1) ? 1 : 0));
                                    break;
                            }
                            break;
                        case ">=":
                            x1 = o.Pop();
                            x2 = o.Pop();
                            switch (x1.GetType().ToString())
                            {
                                case "System.DateTime":
                                    x1 = (DateTime)x1;
                                    x2 = (DateTime)x2;
                                    o.Push((decimal)(((DateTime)x2 >= (DateTime)x1) ? 1 : 0));
                                    break;
                                default:
                                    dato1 = (decimal)x1;
                                    dato2 = (decimal)x2;
                                    o.Push((decimal)((dato2 >= dato1) ? 1 : 0));
                                    break;
                            }
                            break;
                        // Inequality and "=" also accept strings, compared with C# string
                        // equality, which is exact and case-sensitive; ^ literals are already
                        // upper case.
                        case "<>":
                            x1 = o.Pop();
                            x2 = o.Pop();
                            switch (x1.GetType().ToString()) {
                                case "System.DateTime":
                                    x1 = (DateTime)x1;
                                    x2 = (DateTime)x2;
                                    o.Push((decimal)(((DateTime)x2 != (DateTime)x1) ? 1 : 0));
                                    break;
                                case "System.String":
                                    string w1, w2;
                                    w1 = x1.ToString();
                                    w2 = x2.ToString();
                                    o.Push((decimal)((w2 != w1) ? 1 : 0));
                                    break;
                                default:
                                    dato1 = (decimal)x1;
                                    dato2 = (decimal)x2;
                                    o.Push((decimal)((dato2 != dato1) ? 1 : 0));
                                    break;
                            }
                            break;
                        // Pushes 1 when both operands are equal under the same type rules as "<>",
                        // otherwise 0.
                        case "=":
                            x1 = o.Pop();
                            x2 = o.Pop();
                            switch (x1.GetType().ToString())
                            {
                                case "System.DateTime":
                                    x1 = (DateTime)x1;
                                    x2 = (DateTime)x2;
                                    o.Push((decimal)(((DateTime)x2 == (DateTime)x1) ? 1 : 0));
                                    break;
                                case "System.String":
                                    string w1, w2;
                                    w1 = x1.ToString();
                                    w2 = x2.ToString();
                                    o.Push((decimal)((w2 == w1) ? 1 : 0));
                                    break;
                                default:
                                    dato1 = (decimal)x1;
                                    dato2 = (decimal)x2;
                                    o.Push((decimal)((dato2 == dato1) ? 1 : 0));
                                    break;
                            }
                            break;
                        // Any non-zero value counts as true. Both operands were already evaluated,
                        // so there is no short-circuit of their side effects.
                        case "&":
                            dato1 =(decimal) o.Pop();
                            dato2 =(decimal) o.Pop();
                            o.Push((decimal) (((dato1 !=0) && (dato2 != 0)) ?1:0));
                            break;
                        // Pushes 1 when either operand is non-zero, otherwise 0.
                        case "|":
                            dato1 = (decimal)o.Pop();
                            dato2 = (decimal)o.Pop();
                            o.Push((decimal)(((dato1 != 0) || (dato2 != 0)) ? 1 : 0));
                            break;

                        // Anything that is not a number, literal, reference, function or known
                        // operator stops the evaluation.
                        default:
                            throw new System.ApplicationException("Token incorrecto evaluando " + sToken);
                    }
                }
                #endregion
                // Moves past the separating space to the start of the next token.
                i = j + 1;
                j = sExpression.IndexOf(' ', i);

            }
            // Clears the shared token field so it does not hold the last token after evaluation.
            sToken = "";
            // Only the top of the stack becomes the result; values left beneath it are discarded.
            // An empty stack leaves valor as it is.
            if (o.Count > 0)
            {
                if (bForzarRedondeo)
                {
                    // Rounds with the settings written by @sfmetodoredondeo, then puts back the
                    // snapshot taken at the start so later evaluations see the original settings.
                    valor = EVROLIN.HG.Comun.Util.Redondeo((decimal)o.Pop(), (int)dMetodoRedondeo, dDecRedondeo);

                    dMetodoRedondeo = dMetodoRedondeoAnterior;
                    dDecRedondeo = dDecRedondeoAnterior;
                }
                else
                {
                    // Without a forced setting, the decimals come from dDecRedondeoVac when a
                    // non-empty concept code is given and dAplicaRedondeo is 1, and from
                    // dDecRedondeo otherwise. CodConcepto must be DBNull or a string, because
                    // other types fail the string cast.
                    if (CodConcepto != DBNull.Value && (string) CodConcepto != "" && dAplicaRedondeo == 1)
                        valor = EVROLIN.HG.Comun.Util.Redondeo((decimal) o.Pop(), (int) dMetodoRedondeo, dDecRedondeoVac);
                    else
                        valor = EVROLIN.HG.Comun.Util.Redondeo((decimal) o.Pop(), (int) dMetodoRedondeo, dDecRedondeo);
                }
            }
            }
            catch
            {
                // Any failure restores the rounding settings before the exception is rethrown
                // unchanged with throw, so an aborted @sfmetodoredondeo does not leak into later
                // evaluations.
                dMetodoRedondeo = dMetodoRedondeoAnterior;
                dDecRedondeo = dDecRedondeoAnterior;
                throw;
            }

            // The limit is symmetric around zero and is checked on the rounded value. It sits
            // outside the try block, so the rounding settings are already restored if it throws.
            if (valor > dValorMaximo || valor < -dValorMaximo)
                throw new System.ApplicationException(String.Format("Valor muy grande {0}", valor));

            return valor;
        }
    }
    #endregion

}
