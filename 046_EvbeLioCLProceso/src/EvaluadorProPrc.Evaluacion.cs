/*
 * Evaluates a concept formula written in postfix form, where each token is followed by a space,
 * using one stack of boxed values that can be decimals, upper-case strings, dates or raw row
 * values. Number tokens, `^` literals and `~` symbols push values. `@` function tokens pop their
 * arguments and push the result of a helper method of this partial class. Operator tokens pop one
 * or two operands and push the result. When a matching entry exists in `ConceptosLog`, the whole
 * evaluation goes to `DoEvaluateLog` instead. Otherwise the top of the stack is rounded with the
 * current rounding method and decimals, and checked against a configured maximum.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;

using EvbeLio.CL.BD;
using EvbeLio.CL.Modelo;
using EvbeLio.FM.Modelo;
using EvbeLio.HG.Modelo;
using EvbeLio.PE.Modelo;
using EvbeLio.PP.Modelo;

namespace EvbeLio.CL.Proceso
{
	public partial class EvaluadorProPrc : BasePrc
	{
		/// <summary>
		/// Returns the rounded value of the postfix expression for the current employee and
		/// concept. The log check uses the `sCodConcepto` field, not the `CodConcepto` argument.
		/// The argument only chooses the vacation decimals at the end and is handed to
		/// `CargoMatriz`. Any exception leaves this method after the rounding fields are restored.
		/// </summary>
		private Decimal DoEvaluate(String sExpression, Object CodConcepto)// formulas del concepto
		{
			// The log route applies when an entry has the same vinculación and concept and either
			// a blank `Periodo` or a `Periodo` that occurs anywhere inside the `yyyyMMdd` text of
			// the liquidation end date. For example, a `Periodo` holding a year and month matches
			// every end date in that month.
			if (ConceptosLog.Exists(x=> x.NumVinculacion == dNumVinculacion &&
				x.CodConcepto == sCodConcepto &&
				(string.IsNullOrWhiteSpace(x.Periodo) || dtFechaFinLiq.ToString("yyyyMMdd").Contains(x.Periodo))))
			{
				// That result is returned as is: it skips the rounding, the maximum-value check
				// and the saving of the rounding fields below.
				Decimal dblResulLog = this.DoEvaluateLog(sExpression, CodConcepto);
				return dblResulLog;
			}
			// These scratch locals are shared by all the cases of the token switch. Each case
			// assigns what it reads before using it, so none of them carries a value from one
			// token to the next.
			Int32 iStart, iEnd;
			Decimal dblTemp1, dblTemp2;
			DateTime dtTemp1, dtTemp2, dt1, dt2;
			Int32 iTemp, iTemp2, iTemp3;
			String sField, sField2, sField3, sField4, sField5;
			Object sTok1, sTok2, objTemp1, objTemp2, sValue1, sValue2;
			// This stays 0 when the stack ends up empty. Some function cases also use it as
			// scratch before pushing.
			Decimal dblResul = 0M;
			// This is set only by `@sfmetodoredondeo`. It selects the final rounding branch that
			// uses the overridden settings and then restores them.
			Boolean bMetodoRedondeo = false;
			// This is a non-generic stack, so every push boxes the value and every pop needs a
			// cast. The capacity of 30 is only the starting size; the stack grows as needed.
			Stack sTemp = new Stack(30);
			// The rounding method is saved here so that both the success path and the catch block
			// can restore it after `@sfmetodoredondeo` changes it.
			dMetodoRedondeoAnterior = dMetodoRedondeo;

			// The configuration is built lazily, once, on the first evaluation. After that, the
			// same object is reused and can be changed for the length of one evaluation by
			// `@sfmetodoredondeo`.
			if (Configuracion == null)
			{
				// Setting 1163 becomes the maximum absolute result, with 1000000000 used when the
				// setting has no value. `decimal.Parse` throws if the stored text is not a number.
				decimal dValorMaximoTemp = decimal.Parse(Motor.LeerConfiguracion(1163, "1000000000").ToString());
				// Setting 1101 gives the general number of rounding decimals, with 0 as the
				// default.
				decimal dDecimalRedondeoTemp = int.Parse(Motor.LeerConfiguracion(1101, "0").ToString()).Equals(0) ? 0 : int.Parse(Motor.LeerConfiguracion(1101, "0").ToString());
				// Setting 6066 gives the decimals for the vacation branch. A value of 0 falls back
				// to the general decimals. For example, 1101=2 and 6066=0 gives 2, while 6066=4
				// gives 4.
				decimal dDecimalRedondeoValTemp = int.Parse(Motor.LeerConfiguracion(6066, "0").ToString()).Equals(0) ? dDecimalRedondeoTemp : int.Parse(Motor.LeerConfiguracion(6066, "0").ToString());
				// A negative decimal count is replaced by 2 in both settings. For example, -1
				// becomes 2.
				dDecimalRedondeoTemp = dDecimalRedondeoTemp < 0 ? 2 : dDecimalRedondeoTemp;
				dDecimalRedondeoValTemp = dDecimalRedondeoValTemp < 0 ? 2 : dDecimalRedondeoValTemp;
				Configuracion = new LiquidacionConfigE();
				Configuracion.dDecRedondeo = dDecimalRedondeoTemp;
				Configuracion.dDecRedondeoVac = dDecimalRedondeoValTemp;
				Configuracion.dValorMaximo = dValorMaximoTemp;
			}

			// The decimals in effect before evaluation are kept so they can be put back after
			// `@sfmetodoredondeo` or a failure.
			dDecRedondeoAnterior = Configuracion.dDecRedondeo;

			// The concept date and the second discount priority are reset on every evaluation, so
			// nothing from the previous concept leaks into this one.
			dtFechaConcepto = dtFechaFinLiq; //fecha final 
			lPrioridadDescuento2 = 0;

			iStart = 0;
			// Tokens are cut at single spaces. With no space at all, the loop never runs and the
			// result is 0. A last token that has no trailing space is never evaluated. Two spaces
			// in a row produce an empty token, and reading its first character throws.
			iEnd = sExpression.IndexOf(' ');

			try
			{
            // Each pass reads one token from `iStart` up to the next space, handles it, and then
            // moves `iStart` past that space.
            while (iEnd >= 0)
            {
                // The token is upper-cased here, so literals always reach the functions in upper
                // case. The token is stored in the `sToken` field, not in a local.
                sToken = sExpression.Substring(iStart, iEnd - iStart).ToUpper();
                // A leading digit or dot marks a number, parsed with the invariant culture so the
                // decimal separator is always `.`. For example, `1.5` pushes 1.5M. A leading minus
                // sign is treated as an operator, so negative values are written as `5 :`.
                if ("0123456789.".IndexOf(sToken[0]) >= 0)
                    sTemp.Push(Decimal.Parse(sToken, System.Globalization.NumberFormatInfo.InvariantInfo));
                else if (sToken[0] == '^') // literal
                    sTemp.Push(sToken.Substring(1).ToUpper());
                else if (sToken[0] == '~')// simbolo
                {
                    // The marker is removed and the name is trimmed before the lookup.
                    sToken = sToken.Substring(1).Trim();
                    Boolean bFlag = false;
                    // A formula already calculated in this run takes precedence over an entry of
                    // the same name in `Simbolos`.
                    if (FormulaCalculada(sToken))
                    {
                        sTemp.Push(FormulaValor(sToken));
                        bFlag = true;
                    }

                    if (!bFlag)
                    {
                        // The symbol value is pushed with whatever type the dictionary holds, so
                        // later casts must match that type.
                        if (Simbolos.ContainsKey(sToken))
                        {
                            sTemp.Push(Simbolos[sToken]);
                            bFlag = true;
                        }
                    }

                    if (!bFlag) //El Simbolo no Existe
                    {
						// An unknown symbol aborts the evaluation. The catch block below restores
						// the rounding fields before rethrowing.
						throw new ApplicationException("simbolo no existe : " + sToken);
                    }
                }
                else if (sToken[0] == '@')// funcion
                {
                    // Function names are compared in lower case, so `@Min` and `@MIN` both reach
                    // the `min` case.
                    sToken = sToken.Substring(1).ToLower();

                    switch (sToken)
                    {
                        case "novperiodica":
							// `sFuncionNovedad` equal to "D" switches to the 30-day variant of the
							// periodic novelty.
							if (sFuncionNovedad == "D")
								dblResul = NovPeriodicaDias30(this.sCodConcepto);
							else
                            	dblResul = NovPeriodica(this.sCodConcepto);
                            // The value is also left in `dblResul`. It is only the function result
                            // at this point; the final result is reassigned after the loop.
                            sTemp.Push(dblResul);
                            break;

                        case "novocasional":
                            dblResul = NovOcasional(this.sCodConcepto);
                            sTemp.Push(dblResul);
                            break;

						case "novedad":
                            dblResul = Novedad(this.sCodConcepto);
                            sTemp.Push(dblResul);
                            break;

                        case "basicoencargonovocasional":
                            dblResul = BasicoEncargoNovOcasional(this.sCodConcepto);
                            sTemp.Push(dblResul);
                            break;

                        case "gradohoranovocasional":
                            // Arguments are popped in reverse order of how they were pushed, so
                            // the last token written before the function name is popped first.
                            sField = (String)sTemp.Pop();
                            dblResul = GradoHoraNovOcasional(sField);
                            sTemp.Push(dblResul);
                            break;

                        // `c x y @si` pops y, then x, then the decimal condition c. It pushes x
                        // when c is non-zero and y when c is 0. For example, `1 5 7 @si` leaves 5
                        // and `0 5 7 @si` leaves 7. The branches may be of any type.
                        case "si":
                            sTok1 = sTemp.Pop();
                            sTok2 = sTemp.Pop();
                            dblTemp1 = (Decimal)sTemp.Pop();
                            if (dblTemp1 == 0)
                                sTemp.Push(sTok1);
                            else
                                sTemp.Push(sTok2);
                            break;
                        
                        // `@min` and `@max` only accept decimals. A date or a string on the stack
                        // makes the cast throw.
                        case "min":
                            dblTemp1 = (Decimal)sTemp.Pop();
                            dblTemp2 = (Decimal)sTemp.Pop();
                            sTemp.Push(dblTemp1 < dblTemp2 ? dblTemp1 : dblTemp2);
                            break;
                        
                        case "max":
                            dblTemp1 = (Decimal)sTemp.Pop();
                            dblTemp2 = (Decimal)sTemp.Pop();
                            sTemp.Push(dblTemp1 > dblTemp2 ? dblTemp1 : dblTemp2);
                            break;
                        
                        // `@cerosineg` turns negative values into 0 and leaves 0 and positive
                        // values unchanged. For example, -3 becomes 0 and 4 stays 4.
                        case "cerosineg":
                            dblTemp1 = (Decimal)sTemp.Pop();
                            sTemp.Push(dblTemp1 < 0 ? 0M : dblTemp1);    
                            
                            break;
                        
                        // The earlier-pushed date is passed first and the later-pushed date
                        // second, so `start end @difdias30` gives `DiferenciaDias(start, end)`.
                        case "difdias30":
                            dtTemp1 = (DateTime)sTemp.Pop();
                            dtTemp2 = (DateTime)sTemp.Pop();
                            sTemp.Push((Decimal)Fecha.DiferenciaDias(dtTemp2,dtTemp1));
                            break;
                        
                        // `start end @difdias` takes the whole days from start to end, with
                        // partial days dropped by `TimeSpan.Days`. It then moves the count one
                        // step away from zero, so both ends are counted. For example, a 10-day gap
                        // gives 11, a -10-day gap gives -11 and the same day gives 0.
                        case "difdias":
                            dtTemp1 = (DateTime)sTemp.Pop();
                            dtTemp2 = (DateTime)sTemp.Pop();
                            iTemp = new TimeSpan(dtTemp1.Ticks - dtTemp2.Ticks).Days;
                            iTemp += Math.Sign(iTemp);
                            sTemp.Push((Decimal)iTemp);
                            break;
                        
                        case "fechaultimopago":
                            sField = (String)sTemp.Pop();
                            sTemp.Push(FechaUltimoPago(sField));
                            break;
                        
                        case "salariopromedio":
                            sTemp.Push(SalarioPromedio());
                            break;
                        
                        // Written as `value method decimals @redondeo`. This is the same argument
                        // order that `Util.Redondeo` receives for the final result at the end of
                        // this method. The method is truncated to an integer by the cast.
                        case "redondeo":
                            dblTemp1 = (Decimal)sTemp.Pop();
                            iTemp = (Int32)(Decimal)sTemp.Pop();
                            dblTemp2 = (Decimal)sTemp.Pop();
                            sTemp.Push(Util.Redondeo(dblTemp2, iTemp, dblTemp1));
                            break;
                        
                        // `@year`, `@mes` and `@dia` each pop a date and push the matching part as
                        // a decimal, so they can be compared with numbers.
                        case "year":
                            sTemp.Push((Decimal)((DateTime)sTemp.Pop()).Year);
                            break;
                        
                        case "mes":
                            sTemp.Push((Decimal)((DateTime)sTemp.Pop()).Month);
                            break;
                        
                        case "dia":
                            sTemp.Push((Decimal)((DateTime)sTemp.Pop()).Day);
                            break;
                        
                        // Written as `^interval amount date @adicionfecha`. The literal was
                        // upper-cased on push, so `^y`, `^m` and `^d` all work. For example, `^M 3
                        // date` adds three months, and `AddMonths` moves the day back to the
                        // month's last valid day when needed.
                        case "adicionfecha":
                            dtTemp1 = (DateTime)sTemp.Pop();
                            iTemp = (Int32)(Decimal)sTemp.Pop();
                            sField = (String)sTemp.Pop();
                            // Any interval other than Y, M or D stops the evaluation with an
                            // exception.
                            switch (sField)
                            {
                                case "Y":
                                    dtTemp1 = dtTemp1.AddYears(iTemp);
                                    break;
                                
                                case "M":
                                    dtTemp1 = dtTemp1.AddMonths(iTemp);
                                    break;
                                
                                case "D":
                                    dtTemp1 = dtTemp1.AddDays(iTemp);
                                    break;
                                
                                default:
                                    throw new ApplicationException("Error en funcion AdicionFecha. Intervalo debe ser: Y M D");
                            }

                            sTemp.Push(dtTemp1);

                            break;
                        
                        // Written as `^D start end @difffecha`. Unlike `@difdias`, the truncated
                        // day count is pushed without adding one. For example, a gap of 10 days
                        // gives 10.
                        case "difffecha":
                            dtTemp1 = (DateTime)sTemp.Pop();
                            dtTemp2 = (DateTime)sTemp.Pop();
                            sField = (String)sTemp.Pop();

                            // Only the day interval is accepted. Any other letter throws, so
                            // `iTemp` is always assigned before it is pushed.
                            switch (sField)
                            {
                                case "D":
                                    iTemp = new TimeSpan(dtTemp1.Ticks - dtTemp2.Ticks).Days;
                                    break;
                                
                                default:
                                    throw new ApplicationException("Error en funcion DiffFecha. Intervalo debe ser: d");
                            }

                            sTemp.Push((Decimal)iTemp);
                        
                            break;
                        
                        // Written as `concept n1 n2 @valorconcepto`. Both numbers are truncated to
                        // integers and passed in the order they were pushed.
                        case "valorconcepto":
                            iTemp = (Int32)(Decimal)sTemp.Pop();
                            iTemp2 = (Int32)(Decimal)sTemp.Pop();
                            sField = (String)sTemp.Pop();
                            sTemp.Push(ValorConcepto(sField, iTemp2, iTemp));
                            break;
                        
                        case "novperiodicasuspendida":
                            sTemp.Push(NovPeriodicaSuspendida());
                            break;

                        case "valormes":
                            sField = (String)sTemp.Pop();
                            sTemp.Push(ValorMes(sField));
                            break;

                        case "valormesempleado":
                            sField = (String)sTemp.Pop();
                            sTemp.Push(ValorMesEmpleado(sField));
                            break;

						case "valormesindep":
                            sField = (String)sTemp.Pop();
                            sTemp.Push(ValorMesIndep(sField));
                            break;
                            
                        case "valormesliq":
                            sField = (String)sTemp.Pop();
                            sTemp.Push(ValorMesLiq(sField));
                            break;
                            
                        // Written as `concept number @valormesliqprocedencia`. The decimal is
                        // popped first because it was pushed last.
                        case "valormesliqprocedencia":
                            dblTemp1 = (Decimal)sTemp.Pop();
                            sField = (String)sTemp.Pop();
                            sTemp.Push(ValorMesLiqProcedencia(sField, dblTemp1));
                            break;
                        
                        case "sumadias30":
                            iTemp = (Int32)(Decimal)sTemp.Pop();
                            dtTemp1 = (DateTime)sTemp.Pop();
                            sTemp.Push(Fecha.SumaDias30(dtTemp1, iTemp));
                            break;

						// Written as `concept count @periodocumplido`. The count is truncated to
						// an integer.
						case "periodocumplido":
                            iTemp = (Int32)(Decimal)sTemp.Pop();
                            sField = (String)sTemp.Pop();
							sTemp.Push(PeriodoCumplido(sField,iTemp));
                            break;

                        // Written as `concept count date @periodocumplidofecha`. The helper's
                        // result is converted to decimal before it is pushed.
                        case "periodocumplidofecha":
                            dtTemp1 = (DateTime)sTemp.Pop();
                            iTemp = (Int32)(Decimal)sTemp.Pop();
                            sField = (String)sTemp.Pop();
                            sTemp.Push((Decimal)PeriodoCumplidoFecha(sField, iTemp, dtTemp1));
                            break;

                        case "valoractual":
                            sField = (String)sTemp.Pop();
                            sTemp.Push(ValorActual(sField));
                            break;

                        case "basicofecha":
                            dtTemp1 = (DateTime)sTemp.Pop();
                            sTemp.Push(BasicoFecha(dtTemp1));
                            break;

                        case "basicoencargo":
                            dtTemp1 = (DateTime)sTemp.Pop();
                            sTemp.Push(BasicoEncargo(dtTemp1));
                            break;

						case "porcarp":
                            sTemp.Push(PorcArp());
                            break;

                        case "valorultimopago":
                            sField = (String)sTemp.Pop();
                            sTemp.Push(ValorUltimoPago(sField));
                            break;

                        case "valorultpagoliq":
                            sField = (String)sTemp.Pop();
                            sTemp.Push(ValorUltimoPagoLiq(sField));
                            break;

                        // Here the date comes before the concept, `date concept
                        // @valorultpagodesde`, which is the opposite of most functions in this
                        // switch.
                        case "valorultpagodesde":
                            sField = (String)sTemp.Pop();
                            dtTemp1 = (DateTime)sTemp.Pop();
                            sTemp.Push(ValorUltimoPagoDesde(sField, dtTemp1));
                            break;

                        case "ultimopagohist":
                            sField = (String)sTemp.Pop();
                            sTemp.Push(UltimoPagoHist(sField));
                            break;

                        case "centrocosto":
                            dtTemp1 = (DateTime)sTemp.Pop();
                            sTemp.Push(CentroCosto(dtTemp1));
                            break;

                        case "ciudad":
                            sTemp.Push(Ciudad());
                            break;                        
                        
                        case "porcrtefte":
                            dblTemp1 = (Decimal)sTemp.Pop();
                            sTemp.Push(PorcRteFte(dblTemp1));
                            break;
                        
                        case "mesescompletos":
                            iTemp = (Int32)(Decimal)sTemp.Pop();
                            sTemp.Push(MesesCompletos(iTemp));
                            break;
                        
                        // The decimal argument of `@fondo` is cut toward zero before the call. For
                        // example, 2.9 becomes 2.
                        case "fondo":
                            dblTemp1 = (Decimal)sTemp.Pop();
                            sTemp.Push(Fondo((Int32)dblTemp1));
                            break;
                        
                        // `@rango` takes the liquidation end date implicitly, while `@valormesh`
                        // below uses the liquidation start date.
                        case "rango":
                            dblTemp1 = (Decimal)sTemp.Pop();
                            sField = (String)sTemp.Pop();
                            sTemp.Push(Rango(sField,dblTemp1,dtFechaFinLiq));
                            break;
						
						case "valormesh":
                            iTemp = (Int32)(Decimal)sTemp.Pop();
                            sField = (String)sTemp.Pop();
                            
                            sTemp.Push(ValorMesH(sField, dtFechaIniLiq, iTemp));
                            break;

						// Written as `concept start end @sumaf`. The earlier-pushed date is passed
						// as the first date.
						case "sumaf":
                            dtTemp1 = (DateTime)sTemp.Pop();
                            dtTemp2 = (DateTime)sTemp.Pop();
                            sField = (String)sTemp.Pop();
                            sTemp.Push(SumaF(sField, dtTemp2, dtTemp1));
                            break;

                        //Funcion para obtener prom concepto desde una fecha hasta otra fecha
                        case "promconcepto":
                            dtTemp1 = (DateTime)sTemp.Pop();
                            dtTemp2 = (DateTime)sTemp.Pop();
                            sField = (String)sTemp.Pop();
                            sField2 = (String)sTemp.Pop();
                            sTemp.Push(PromConcepto(sField2, sField, dtTemp2, dtTemp1));
                            break;

                        case "sumahist":
                            dtTemp1 = (DateTime)sTemp.Pop();
                            dtTemp2 = (DateTime)sTemp.Pop();
                            sField = (String)sTemp.Pop();
                            sTemp.Push(SumaHist(sField, dtTemp2, dtTemp1));
                            break;

                        case "sumavalorsustituto":
                            sTemp.Push(SumaValorSustituto());
                            break;

						case "novedadc":
                            sField = (String)sTemp.Pop();
                            sTemp.Push(Novedad(sField));
                            break;

						// `@basicopromedio`, `@promnovper` and `@suma` always measure back from
						// the liquidation end date, using the popped integer as the count.
						case "basicopromedio":
                            iTemp = (Int32)(Decimal)sTemp.Pop();
                            sTemp.Push(this.BasicoPromedio(this.dtFechaFinLiq, iTemp));  
                            break;

						case "promnovper":
                            iTemp = (Int32)(Decimal)sTemp.Pop();
                            sField = (String)sTemp.Pop();
                            
                            sTemp.Push(PromNovPer(sField, this.dtFechaFinLiq, iTemp));  
                            break;
						case "suma":
                            iTemp = (Int32)(Decimal)sTemp.Pop();
                            sField = (String)sTemp.Pop();
                            
                            sTemp.Push(Suma(sField, this.dtFechaFinLiq, iTemp));  
                            break;

                        // Unlike a `~` symbol, `@valor` does not fall back to `Simbolos`. It
                        // throws unless the named concept was already calculated in this run.
                        case "valor":

                            sField = (String)sTemp.Pop();
                            if (FormulaCalculada(sField))
                                sTemp.Push(FormulaValor(sField));
                            else
                                throw new ApplicationException("Error en Valor: Concepto debe ser calculado con anterioridad ->" + sField);

                            break;

                        case "infoadicional":
                            sField = (String)sTemp.Pop();
                            sField2 = (String)sTemp.Pop();
                            sTemp.Push(InfoAdicional(sField2, sField));
                            break;

                        // Written as `a b @tablavalores`. Null and DBNull become "0", and both
                        // values are turned into text, so numbers and strings are both accepted.
                        case "tablavalores":
                            objTemp1 = sTemp.Pop();
                            objTemp2 = sTemp.Pop();

                            if (objTemp1 == null || objTemp1 == DBNull.Value)
                                objTemp1 = "0";

                            if (objTemp2 == null || objTemp2 == DBNull.Value)
                                objTemp2 = "0";

                            sField = objTemp1.ToString();
                            sField2 = objTemp2.ToString();

                            sTemp.Push(TablaValores(sField2, sField, this.dtFechaFinLiq));
                            break;

						case "sumaing":
                            sTemp.Push(SumaIng());
                            break;

						case "sumaegr":
                            sTemp.Push(SumaEgr());
                            break;
                        
                        case "procrtefte":
                            sTemp.Push(ProcRteFte(this.dtFechaFinFrec));
                            break;

                        case "valortablartefte":
                            dblTemp1 = (Decimal)sTemp.Pop();
                            sTemp.Push(ValorTablaRteFte(dblTemp1));
                            break;
                        
                        // Written as `year month day @fecha`. An impossible date, such as month 13
                        // or day 31 of a 30-day month, makes the `DateTime` constructor throw.
                        case "fecha":
                            iTemp = (Int32)(Decimal)sTemp.Pop();
                            iTemp2 = (Int32)(Decimal)sTemp.Pop();
                            iTemp3 = (Int32)(Decimal)sTemp.Pop();
                            sTemp.Push( new DateTime(iTemp3, iTemp2, iTemp));
                            break;
                        
                        case "sexo":
                            sTemp.Push(Sexo());
                            break;

                        case "fechaultimodia":
                            dtTemp1 = (DateTime)sTemp.Pop();
                            sTemp.Push(Fecha.UltimoDiaMes(dtTemp1));
                            break;
                        
                        case "novper":
                            dtTemp1 = (DateTime)sTemp.Pop();
                            sField = (String)sTemp.Pop();
                            sTemp.Push(NovPer(sField, dtTemp1));
                            break;
                        
                        // Written as `condition severity ^message @alerta`. When the condition is
                        // non-zero, a non-zero severity aborts the evaluation, while a zero
                        // severity only records a "P" error in `Errores` and lets evaluation
                        // continue.
                        case "alerta":
                            sField = (String)sTemp.Pop();
                            dblTemp1 = (Decimal)sTemp.Pop();
                            dblTemp2 = decimal.Parse(sTemp.Pop().ToString());
                            if (Decimal.Parse(dblTemp2.ToString()) != decimal.Zero)
                            {
                                if (Decimal.Parse(dblTemp1.ToString()) != decimal.Zero)
                                    throw new ApplicationException("Alerta: " + sField);
                                else
                                    Errores.Add(new ErrorEval("P", this.dCodEmpleado, this.sCodConcepto, this.dCodEsquema, this.iCodFormulaGrupo, "Alerta: " + sField));
                            }

							// A 0 is always pushed, so the alert can be added into a formula with
							// `+` without changing its value.
							sTemp.Push(decimal.Zero);

                            break;

							
						// The function name is upper-cased before `EjecutarFuncion` runs it.
						case "funcion":
							sField = ((String)sTemp.Pop()).ToUpper();
							sTemp.Push(this.EjecutarFuncion(sField));
							break;
							
						case "sumanominahist":
							
							// The first-pushed argument goes through `ToString`, so it may be a
							// number or a literal.
							sField = ((String)sTemp.Pop()).ToUpper();
							sField2 = sTemp.Pop().ToString();
							sTemp.Push(this.SumaNominaHist(sField2,sField));
							break;

						case "parametrofecha":
							dtTemp1 = (DateTime)sTemp.Pop();
							sField = ((String)sTemp.Pop()).ToUpper();
							sTemp.Push(VariableFecha(sField,dtTemp1));
							break;

						// The row value is pushed with its column type, possibly DBNull, so the
						// tokens that follow must handle that type. An unknown column name makes
						// the row indexer throw.
						case "vinc":
							sField = (String)sTemp.Pop();
							sTemp.Push(drVinculacion[sField]);
							break;
							
						case "vincdet":
							sField = (String)sTemp.Pop();
							sTemp.Push(drVinculacionDet[sField]);
							break;

						// This is a fixed form of the group readjustment: type "I" with the flag
						// on.
						case "ingreajustegrupo":

							sField = (String)sTemp.Pop();
							sTemp.Push(SumaReajusteGrupo(sField, "I", true));

							break;

                        // Written as `a b flag @reajustegrupo`. Any non-zero flag means true.
                        // `@sumagrupo` reads its arguments the same way.
                        case "reajustegrupo":

							dblTemp1 = (Decimal)sTemp.Pop();
							sField = (String)sTemp.Pop();
							sField2 = (String)sTemp.Pop();
							sTemp.Push(SumaReajusteGrupo(sField2, sField, dblTemp1 != decimal.Zero));

							break;

						case "sumagrupo":

							dblTemp1 = (Decimal)sTemp.Pop();
							sField = (String)sTemp.Pop();
							sField2 = (String)sTemp.Pop();
							sTemp.Push(SumaGrupo(sField2, sField, dblTemp1 != decimal.Zero));

							break;

						// Written as `start end a b c @sumahistnominafecha`. The dates are popped
						// after the three strings and passed in push order.
						// `@sumahistnominafechaxemp` and `@sumahnominafecha` share this layout.
						case "sumahistnominafecha":

							sField = (String)sTemp.Pop();
							sField2 = (String)sTemp.Pop();
							sField3 = (String)sTemp.Pop();
							dtTemp1 = (DateTime)sTemp.Pop();
							dtTemp2 = (DateTime)sTemp.Pop();
							sTemp.Push(SumaHistNominaFecha(dtTemp2, dtTemp1, sField3, sField2, sField));
							
							break;

						case "sumahistnominafechaxemp":

							sField = (String)sTemp.Pop();
							sField2 = (String)sTemp.Pop();
							sField3 = (String)sTemp.Pop();
							dtTemp1 = (DateTime)sTemp.Pop();
							dtTemp2 = (DateTime)sTemp.Pop();
							sTemp.Push(SumaHistNominaFechaxEmp(dtTemp2, dtTemp1, sField3, sField2, sField));
							
							break;

						// Written as `concept count @promingc`. The count is truncated to an
						// integer.
						case "promingc":
							
							iTemp = (Int32)(Decimal)sTemp.Pop();
							sField = (String)sTemp.Pop();
							sTemp.Push(PromedioIngConcepto(sField, iTemp));

							break;

                        // Written as `a b @residuo`, which pushes the remainder of a divided by b,
                        // both truncated to 64-bit integers. For example, `17 5 @residuo` gives 2.
                        // A b of 0 makes `DivRem` throw a division-by-zero exception.
                        case "residuo":

							Int64 iDividendo = (Int64)(Decimal)sTemp.Pop();
							Int64 iDividor = (Int64)(Decimal)sTemp.Pop();
							Int64 iResiduo;
							Math.DivRem(iDividor, iDividendo, out iResiduo);
							sTemp.Push((Decimal)iResiduo);

							break;

                        // Written as `date value @porctablaretencion`.
                        case "porctablaretencion":

							dblTemp1 = (Decimal)sTemp.Pop();
							dtTemp1 = (DateTime)sTemp.Pop();
							sTemp.Push(PorcTablaRetencion(dtTemp1, dblTemp1));

							break;

						// Written as `method decimals @sfmetodoredondeo`. It replaces the shared
						// rounding method and decimals for the final rounding of this expression.
						// It pushes 0 so it can be folded into the result with `+`. The flag makes
						// the end of the method restore both values.
						case "sfmetodoredondeo":

							Configuracion.dDecRedondeo = (Decimal)sTemp.Pop();
							dMetodoRedondeo = (Decimal)sTemp.Pop();
							sTemp.Push(decimal.Zero);
							bMetodoRedondeo = true;

							break;

						
						case "difdiasfraccion":

							dtTemp1 = (DateTime)sTemp.Pop();
							dtTemp2 = (DateTime)sTemp.Pop();
							sTemp.Push(DiferenciaDiasFraccion(dtTemp2, dtTemp1));

							break;

					    // `@ultimodia` and `@ultimodialiq` take no arguments. Their results are
					    // converted to decimal before being pushed.
					    case "ultimodia":
							
							dblResul = (Decimal)UltimoDia();
							sTemp.Push(dblResul);
							
							break;
						
						case "ultimodialiq":
							
							dblResul = (Decimal)UltimoDiaLiq();
							sTemp.Push(dblResul);
							
							break;

						case "fechainivacbase":

							sTemp.Push(FechaIniVacBase());

							break;

						// Written as `start end @diashabiles`. The earlier-pushed date is the
						// first argument.
						case "diashabiles":

							dtTemp1 = (DateTime)sTemp.Pop();
							dtTemp2 = (DateTime)sTemp.Pop();
							sTemp.Push(this.DiasHabiles(dtTemp2, dtTemp1));

							break;

						// Written as `^text count @diassinpagonovp`. The current concept code is
						// added implicitly. `@diasfraccionnovp` reads the same layout.
						case "diassinpagonovp":

							iTemp = (Int32)(Decimal)sTemp.Pop();
							sField = (String)sTemp.Pop();
							sTemp.Push(DiasSinPagoNovedadPeriodica(iTemp, this.sCodConcepto, sField));

							break;
						case "diasfraccionnovp":

							iTemp = (Int32)(Decimal)sTemp.Pop();
							sField = (String)sTemp.Pop();
							sTemp.Push(DiasFraccionNovedadPeriodica(iTemp, this.sCodConcepto, sField));

							break;
						case "variableesquema":

							sField = (String)sTemp.Pop();
							sField2 = (String)sTemp.Pop();
							sTemp.Push(this.VariableEsquemaColumna(sField2, sField));

							break;

						// Written as `value alternative ^text @sinulo`. The first two may be of
						// any type and are passed in push order.
						case "sinulo":

							sField = (String)sTemp.Pop();
							sTok2 = sTemp.Pop();
							sTok1 = sTemp.Pop();
							sTemp.Push(SiNulo(sTok1, sTok2, sField));

							break;

						case "potenciafuncion":

							sField = (String)sTemp.Pop();
							sField2 = (String)sTemp.Pop();
							// The helper's result is converted to decimal so it can take part in
							// arithmetic.
							sTemp.Push((decimal)PotenciaFuncion(sField2, sField));

							break;

						case "incbas":

							sField = (String)sTemp.Pop();
							sTemp.Push(this.IncBas(sField));

							break;

						
						case "sumahnominafecha":

							sField = (String)sTemp.Pop();
							sField2 = (String)sTemp.Pop();
							sField3 = (String)sTemp.Pop();
							dtTemp1 = (DateTime)sTemp.Pop();
							dtTemp2 = (DateTime)sTemp.Pop();
							sTemp.Push(SumaHNominaFecha(dtTemp2, dtTemp1,sField3, sField2, sField));
							
							break;
						
						// Five strings are popped, and the first one pushed becomes the first
						// argument.
						case "sumahistnomina":

							sField = (String)sTemp.Pop();
							sField2 = (String)sTemp.Pop();
							sField3 = (String)sTemp.Pop();
							sField4 = (String)sTemp.Pop();
							sField5 = (String)sTemp.Pop();
							sTemp.Push(SumaHistNomina(sField5, sField4, sField3, sField2, sField));
							
							break;

						// Written as `a b start end @sumaempfecha`.
						case "sumaempfecha":
							
							dtTemp1 = (DateTime)sTemp.Pop();
							dtTemp2 = (DateTime)sTemp.Pop();
							sField = (String)sTemp.Pop();
							sField2 = (String)sTemp.Pop();
							sTemp.Push(SumaEmpFecha(sField2, sField, dtTemp2, dtTemp1));
							
							break;

						case "sumanominaconcepto":

							sField2 = (String)sTemp.Pop();
							// Only the concept is taken from the stack. Both dates come from the
							// liquidation end date and `dtFechaFinMax`.
							sTemp.Push(SumaNominaConcepto(sField2, dtFechaFinLiq, dtFechaFinMax));
							
							break;

						case "basicopromediofecha":
							
							dtTemp1 = (DateTime)sTemp.Pop();
							dtTemp2 = (DateTime)sTemp.Pop();
							sTemp.Push(BasicoPromedioFecha(dtTemp2, dtTemp1));
							
							break;

						// Written as `start end ^text @contadordiafecha`.
						case "contadordiafecha":

							sField = (String)sTemp.Pop();
							dtTemp1 = (DateTime)sTemp.Pop();
							dtTemp2 = (DateTime)sTemp.Pop();
							sTemp.Push(ContadorDiaFecha(dtTemp2, dtTemp1, sField));

							break;
						
						// Written as `a start end b @colfam`.
						case "colfam":

							sField = (String)sTemp.Pop();
							dtTemp1 = (DateTime)sTemp.Pop();
							dtTemp2 = (DateTime)sTemp.Pop();
							sField2 = (String)sTemp.Pop();

							sTemp.Push(ColFam(sField2, dtTemp2, dtTemp1, sField));
							break;
						
						case "cuporetiro":

							sTemp.Push(CupoRetiro());
							break;
						case "difdiassusret":
							sTemp.Push(DifDiasSusRet());
							break;
						case "valorpagobeneficios":
							sTemp.Push(CalcularValorPagoBeneficios());
							break;
						case "conceptosaldo":
							sTemp.Push(ObtenerConceptoSaldo());
							break;
						case "manejasaldo":
							sTemp.Push(ManejaSaldo(sCodConcepto));
							break;
						case "verificarsaldo":
							dblTemp1 = (Decimal)sTemp.Pop();
							sTemp.Push(VerificarSaldo(sCodConcepto, dblTemp1));
							break;
						case "saldo":
							sTemp.Push(Saldo(this.sCodConcepto));
							break;
						// The first contract row is cached in `drContrato`, replacing any earlier
						// value. An empty contract table stops the evaluation with an exception.
						case "contrato":
							sField = (String)sTemp.Pop();
							if (bdLiq.TablaContrato.Rows.Count == 0)
								throw new ApplicationException("No existen datos de Contrato");

							this.drContrato = (LiquidacionDs.ContratoRow)bdLiq.TablaContrato.Rows[0];

							sTemp.Push(this.drContrato[sField]);
							break;
						// `@contadordiafechaefectiva`, `@basicocargo` and `@diashabilescalendario`
						// apply their argument over the liquidation period from start to end date.
						case "contadordiafechaefectiva":
							sField = (String)sTemp.Pop();
							sTemp.Push(ContadorDiaFechaEfectiva(dtFechaIniLiq, dtFechaFinLiq, sField));
							break;
						case "basicocargo":
							sField = (String)sTemp.Pop();
							sTemp.Push(BasicoCargo(dtFechaIniLiq, dtFechaFinLiq, sField));
							break;
						case "diashabilescalendario":
							dblTemp1 = (Decimal)sTemp.Pop();
							sTemp.Push(DiasHabilesCalendario(dtFechaIniLiq, dtFechaFinLiq, dblTemp1));
							break;
						// Written as `a b start end @ingbasecotizavac`. `@ingbasecotizaincap` uses
						// the same layout.
						case "ingbasecotizavac":

							dtTemp1 = (DateTime)sTemp.Pop();
							dtTemp2 = (DateTime)sTemp.Pop();
							sField = (String)sTemp.Pop();
							sField2 = (String)sTemp.Pop();

							sTemp.Push(IngresoBaseCotizaVac(sField2, sField, dtTemp2, dtTemp1));
							break;
						case "ingbasecotizaincap":

							dtTemp1 = (DateTime)sTemp.Pop();
							dtTemp2 = (DateTime)sTemp.Pop();
							sField = (String)sTemp.Pop();
							sField2 = (String)sTemp.Pop();

							sTemp.Push(IngresoBaseCotizaIncap(sField2, sField, dtTemp2, dtTemp1));
							break;
						case "novperlimitevalortotal":
							dblTemp1 = (Decimal)sTemp.Pop();
							sTemp.Push(LimiteNovPeriodica(sCodConcepto, dblTemp1));
							break;
						case "cvacld":
							dtTemp1 = (DateTime)sTemp.Pop();
							sTemp.Push(DiasHabilesVacaciones(dtTemp1));
							break;
						case "pvacns":
							dtTemp1 = (DateTime)sTemp.Pop();
							sTemp.Push(DiasCorrientesVacaciones(dtTemp1));
							break;
						case "pvnpt":
							dtTemp1 = (DateTime)sTemp.Pop();
							sTemp.Push(VacacionesNumeroPeriodos(dtTemp1));
							break;
						case "prombasico":
							sTemp.Push(ValorPromedioBasico());
							break;
						case "afiliacionterceraparte":							
							sTemp.Push(AfiliacionTerceraParte());
							break;
						case "cargomatriz":
							// This passes the method's `CodConcepto` argument, not the
							// `sCodConcepto` field used by the other functions.
							sTemp.Push(CargoMatriz(CodConcepto));
							break;
						case "tiempoelraliaeriodo":
							sTemp.Push(TiempoElraLiaeriodo());
							break;
						case "pensionadocolumna":
							sField = (String)sTemp.Pop();
							sTemp.Push(PensionadoColumna(sField));
							break;
						case "pensionado":
							sField = (String)sTemp.Pop();
							// Without a pensioner row this pushes 0M instead of reading a column.
							sTemp.Push(drPensionado != null ?  drPensionado[sField] : 0M);
							break;
						case "pensioncolumna":
							sField = (String)sTemp.Pop();
							sTemp.Push(PensionColumna(sField));
							break;
						// `@ingresosgp` and `@ingresorp` differ only in the fixed area code, "SGP"
						// or "RP", passed to `IngresoArea`.
						case "ingresosgp":
							sField = (String)sTemp.Pop();
							sTemp.Push(IngresoArea(sField, "SGP", 0M));
							break;
						case "ingresorp":
							sField = (String)sTemp.Pop();
							sTemp.Push(IngresoArea(sField, "RP", 0M));
							break;
						// Written as `a b c d @descuentosgp`. The four strings keep their push
						// order, and the area is fixed to "SGP". `@descuentorp` is the same with
						// "RP".
						case "descuentosgp":
							sField5 = (String)sTemp.Pop();
							sField4 = (String)sTemp.Pop();
							sField3 = (String)sTemp.Pop();
							sField2 = (String)sTemp.Pop();
							sTemp.Push(DescuentoArea(sField2, sField3, sField4, sField5, "SGP", 0M));
							break;
						case "descuentorp":
							sField5 = (String)sTemp.Pop();
							sField4 = (String)sTemp.Pop();
							sField3 = (String)sTemp.Pop();
							sField2 = (String)sTemp.Pop();
							sTemp.Push(DescuentoArea(sField2, sField3, sField4, sField5, "RP", 0M));
							break;
                        //@pensionmesada14
                        case "pensionmesada14":
							sTemp.Push(PensionMesada14());
							break;

                        //@pensionmesadaatrasada
                        case "pensionmesadaatrasada":
							sTemp.Push(PensionMesadaAtrasada(true));
							break;

                        //@pensionmesada14atrasada
                        case "pensionmesada14atrasada":
							sTemp.Push(PensionMesada14Atrasada());
							break;    

                        //@pensionmesadasuspendida
                        case "pensionmesadasuspendida":
							sTemp.Push(PensionMesadaSuspendida());
							break;   

                        //@pensionmesada14suspendida
                        case "pensionmesada14suspendida":
							sTemp.Push(PensionMesada14Suspendida());
							break; 
                        
                        //@pensionretroactivoentrevinculaciones
                        case "pensionretroactivoentrevinculaciones":
							sField = (String)sTemp.Pop();
                            sTemp.Push(PensionRetroactivoEntreVinculaciones(sField));
							break; 

                        //@pensionrecuperacionxsuspension
                        case "pensionrecuperacionxsuspension":
                            sTemp.Push(PensionRecuperacionXSuspension());
							break;

                        //@eshistoricovacinicial
                        case "eshistoricovacinicial":
                            // Written as `a b @eshistoricovacinicial`. The first-pushed string is
                            // the first argument. `@basevacinicial` reads the same way.
                            sField2 = (String)sTemp.Pop();
                            sField = (String)sTemp.Pop();
                            sTemp.Push(EsHistoricoVacInicial(sField, sField2));
                            break;

                        //@basevacinicial
                        case "basevacinicial":
                            sField2 = (String)sTemp.Pop();
                            sField = (String)sTemp.Pop();
                            sTemp.Push(BaseVacInicial(sField, sField2));
                            break;

                        //@pensiondevolucion
                        case "pensiondevolucion":                            
                            sTemp.Push(PensionDevolucion());
                            break;

                        //@pensiondevolucionconceptopadre
                        case "pensiondevolucionconceptopadre":
                            sField = (String)sTemp.Pop();
                            sTemp.Push(PensionDevolucionConceptoPadre(sField));
                            break;

						case "novperiodicafomag":                            
                            sTemp.Push(NovPeriodicaGALBEDEX());
                            break;

						case "novperiodicafomagfactor":
                            sField = (String)sTemp.Pop();
                            sTemp.Push(NovPeriodicaGALBEDEXFactor(sField));
                            break;

                        case "requiereescolaridad":                            
                            sTemp.Push(RequiereEscolaridad());
                            break;
                            
                        case "aumentomesada":                            
                            sTemp.Push(AumentoMesada(dtFechaIniLiq, dtFechaFinLiq));
                            break;

                        case "pensionvalorrecuperacion":                            
                            sTemp.Push(PensionValorRecuperacionConcepto());
                            break;

                        case "pensionvalorrecuperacionneto":
                            iTemp = (Int32)(Decimal)sTemp.Pop();
                            sTemp.Push(PensionValorRecuperacionNeto(iTemp));
                            break;

                        case "sumaingempleado":
                             sTemp.Push(SumaIngEmpleado());
                             break;

                        case "cargofechaocasional":
                            sField = (String)sTemp.Pop();
                            sTemp.Push(CargoFechaOcasional(sCodConcepto, sField));
                            break;

                        // Written as `start end a b c x @sumaemolumentosnominafechaxemp`. The last
                        // argument may be of any type because it is passed as text.
                        case "sumaemolumentosnominafechaxemp":

							objTemp1 = sTemp.Pop();
							sField = (String)sTemp.Pop();
							sField2 = (String)sTemp.Pop();
							sField3 = (String)sTemp.Pop();
							dtTemp1 = (DateTime)sTemp.Pop();
							dtTemp2 = (DateTime)sTemp.Pop();
							sTemp.Push(SumaEmolumentosNominaFechaxEmp(dtTemp2, dtTemp1, sField3, sField2, sField, objTemp1.ToString()));
							break;

                        case "sumanominafecha":

							sField = (String)sTemp.Pop();
							sField2 = (String)sTemp.Pop();
							sField3 = (String)sTemp.Pop();
							dtTemp1 = (DateTime)sTemp.Pop();
							dtTemp2 = (DateTime)sTemp.Pop();
							sTemp.Push(SumaNominaFecha(dtTemp2, dtTemp1, sField3, sField2, sField));
							break;

						// Written as `a count b @promgrupoc`. The count is truncated to an
						// integer.
						case "promgrupoc":
							sField = (String)sTemp.Pop();
							iTemp = (Int32)(Decimal)sTemp.Pop();
							sField2 = (String)sTemp.Pop();
							
							sTemp.Push(PromedioGrupoConcepto(sField2, iTemp, sField));

							break;
                        // Any `@` name not listed above stops the evaluation.
                        default:
                            throw new ApplicationException("Funcion no soportada : " + sToken);
                    }
                }
                else //operador
                    switch (sToken)
                    {
                        // The binary operators pop the right operand first. For example, `10 3 -`
                        // gives 7 and `10 4 /` gives 2.5.
                        case "+":
                            dblTemp1 = (Decimal)sTemp.Pop();
							dblTemp2 = (Decimal)sTemp.Pop();
							sTemp.Push(dblTemp1 + dblTemp2);
                            break;
                        
                        case "-":
							dblTemp1 = (Decimal)sTemp.Pop();
							dblTemp2 = (Decimal)sTemp.Pop();
							sTemp.Push(dblTemp2 - dblTemp1);
                            break;
                        
                        case "*":
							dblTemp1 = (Decimal)sTemp.Pop();
							dblTemp2 = (Decimal)sTemp.Pop();
							sTemp.Push(dblTemp1 * dblTemp2);
                            break;
                        
                        case "/":
							dblTemp1 = (Decimal)sTemp.Pop();
							dblTemp2 = (Decimal)sTemp.Pop();
                            // A zero divisor stops the evaluation with an exception instead of the
                            // runtime's own division error.
                            if (dblTemp1 == 0)
								throw new ApplicationException("Division por cero");

                            // Quotients are kept to 10 decimals. For example, `1 3 /` pushes
                            // 0.3333333333.
                            sTemp.Push(decimal.Round(dblTemp2 / dblTemp1,10));
                            break;
                        
                        case "^":
                            Int64 iResult;
                            dblTemp1 = (Decimal)sTemp.Pop();
                            dblTemp2 = (Decimal)sTemp.Pop();

                            iResult = (Int64)dblTemp2 ^ (Int64)dblTemp1;

                            sTemp.Push((Decimal)iResult);
                            break;
                        
                        // `:` is unary negation of a decimal. For example, `5 :` pushes -5.
                        case ":":
							dblTemp1 = (Decimal)sTemp.Pop();
							sTemp.Push(-dblTemp1);
                            break;
                        
                        // `a b <` pushes 1 when a < b and 0 otherwise. The type of b, the top
                        // item, selects how the two are compared. If b is a date, a must also be a
                        // date, or the cast throws.
                        case "<":
                            sValue1 = sTemp.Pop();
                            sValue2 = sTemp.Pop();
                            switch (sValue1.GetType().ToString())
                            {
                                case "System.DateTime":
                                    if (!string.IsNullOrWhiteSpace(sValue1.ToString()) && !string.IsNullOrWhiteSpace(sValue2.ToString()))
                                    {
                                        dt1 = (DateTime)sValue1;
                                        dt2 = (DateTime)sValue2;
                                        sTemp.Push(dt2 < dt1 ? 1M : 0M);
                                    }
                                    else
                                        sTemp.Push(0M);
                                    break;
                                
                                // In the numeric path, strings and other non-decimal values make
                                // the cast throw. Only `<>` and `=` compare strings.
                                default:
                                    dblTemp1 = (Decimal)sValue1;
                                    dblTemp2 = (Decimal)sValue2;
                                    sTemp.Push(dblTemp2 < dblTemp1 ? 1M : 0M);
                                    break;
                            }
                            break;
                        
                        // `a b >` pushes 1 when a > b, following the same type rules as `<`.
                        case ">":
                            sValue1 = sTemp.Pop();
                            sValue2 = sTemp.Pop();
                            switch (sValue1.GetType().ToString())
                            {
                                case "System.DateTime":
                                    if (!string.IsNullOrWhiteSpace(sValue1.ToString()) && !string.IsNullOrWhiteSpace(sValue2.ToString()))
                                    {
                                        dt1 = (DateTime)sValue1;
                                        dt2 = (DateTime)sValue2;
                                        sTemp.Push(dt2 > dt1 ? 1M : 0M);
                                    }
                                    else
                                        sTemp.Push(0M);
                                    break;
                                
                                default:
                                    dblTemp1 = (Decimal)sValue1;
                                    dblTemp2 = (Decimal)sValue2;
                                    sTemp.Push(dblTemp2 > dblTemp1 ? 1M : 0M);
                                    break;
                            }
                            break;
                        
                        // `a b <=` pushes 1 when a ≤ b, following the same type rules as `<`.
                        case "<=":
                            sValue1 = sTemp.Pop();
                            sValue2 = sTemp.Pop();
                            switch (sValue1.GetType().ToString())
                            {
                                case "System.DateTime":
                                    if (!string.IsNullOrWhiteSpace(sValue1.ToString()) && !string.IsNullOrWhiteSpace(sValue2.ToString()))
                                    {
                                        dt1 = (DateTime)sValue1;
                                        dt2 = (DateTime)sValue2;
                                        sTemp.Push(dt2 <= dt1 ? 1M : 0M);
                                    }
                                    else
                                        sTemp.Push(0M);
                                    break;
                                
                                default:
                                    dblTemp1 = (Decimal)sValue1;
                                    dblTemp2 = (Decimal)sValue2;
                                    sTemp.Push(dblTemp2 <= dblTemp1 ? 1M : 0M);
                                    break;
                            }
                            break;
                        
                        // `a b >=` pushes 1 when a ≥ b, following the same type rules as `<`.
                        case ">=":
                            sValue1 = sTemp.Pop();
                            sValue2 = sTemp.Pop();
                            switch (sValue1.GetType().ToString())
                            {
                                case "System.DateTime":
                                    if (!string.IsNullOrWhiteSpace(sValue1.ToString()) && !string.IsNullOrWhiteSpace(sValue2.ToString()))
                                    {
                                        dt1 = (DateTime)sValue1;
                                        dt2 = (DateTime)sValue2;
                                        sTemp.Push(dt2 >= dt1 ? 1M : 0M);
                                    }
                                    else
                                        sTemp.Push(0M);
                                    break;
                                
                                default:
                                    dblTemp1 = (Decimal)sValue1;
                                    dblTemp2 = (Decimal)sValue2;
                                    sTemp.Push(dblTemp2 >= dblTemp1 ? 1M : 0M);
                                    break;
                            }
                            break;
                        
                        // `a b <>` pushes 1 when the values differ. It is one of only two
                        // operators with a string path, so literals can be compared.
                        case "<>":
                            sValue1 = sTemp.Pop();
                            sValue2 = sTemp.Pop();
                            switch (sValue1.GetType().ToString())
                            {
                                case "System.DateTime":
                                    if (!string.IsNullOrWhiteSpace(sValue1.ToString()) && !string.IsNullOrWhiteSpace(sValue2.ToString()))
                                    {
                                        dt1 = (DateTime)sValue1;
                                        dt2 = (DateTime)sValue2;
                                        sTemp.Push(dt2 != dt1 ? 1M : 0M);
                                    }
                                    else
                                        sTemp.Push(0M);
                                    break;
                                
                                // Strings are compared by exact ordinal equality, so case matters.
                                // Literals are already upper-cased, though values from rows or
                                // helpers may not be.
                                case "System.String":
                                    sField = sValue1.ToString();
                                    sField2 = sValue2.ToString();
                                    sTemp.Push(sField2 != sField ? 1M : 0M);
                                    break;
                                
                                default:
                                    dblTemp1 = (Decimal)sValue1;
                                    dblTemp2 = (Decimal)sValue2;
                                    sTemp.Push(dblTemp2 != dblTemp1 ? 1M : 0M);
                                    break;
                            }
                            break;
                        
                        // `a b =` pushes 1 when the values are equal. Decimal equality ignores
                        // trailing zeros, so `2.0 2 =` gives 1.
                        case "=":
                            sValue1 = sTemp.Pop();
                            sValue2 = sTemp.Pop();
                            switch (sValue1.GetType().ToString())
                            {
                                case "System.DateTime":
                                    if (!string.IsNullOrWhiteSpace(sValue1.ToString()) && !string.IsNullOrWhiteSpace(sValue2.ToString()))
                                    {
                                        dt1 = (DateTime)sValue1;
                                        dt2 = (DateTime)sValue2;
                                        sTemp.Push(dt2 == dt1 ? 1M : 0M);
                                    }
                                    else
                                        sTemp.Push(0M);
                                    break;

                                case "System.String":
                                    sField = sValue1.ToString();
                                    sField2 = sValue2.ToString();
                                    sTemp.Push(sField2 == sField ? 1M : 0M);
                                    break;
                                
                                default:
                                    dblTemp1 = (Decimal)sValue1;
                                    dblTemp2 = (Decimal)sValue2;
                                    sTemp.Push(dblTemp2 == dblTemp1 ? 1M : 0M);
                                    break;
                            }
                            break;
                        
                        // Any non-zero decimal counts as true. For example, `2 0 &` gives 0 and `2
                        // 0 |` gives 1.
                        case "&":
							dblTemp1 = (Decimal)sTemp.Pop();
							dblTemp2 = (Decimal)sTemp.Pop();
							sTemp.Push((Decimal)(dblTemp1 != 0 && dblTemp2 != 0 ? 1 : 0));
                            break;
                        
                        case "|":
							dblTemp1 = (Decimal)sTemp.Pop();
							dblTemp2 = (Decimal)sTemp.Pop();
							sTemp.Push((Decimal)(dblTemp1 != 0 || dblTemp2 != 0 ? 1 : 0));
                            break;
                        
                        // Any other token, such as a misspelled operator, stops the evaluation.
                        default:
							throw new ApplicationException("Token incorrecto evaluando " + sToken);
                    }

                // Scanning resumes just after the space that ended this token.
                iStart = iEnd + 1;
                iEnd = sExpression.IndexOf(' ', iStart);
            }

            // The token field is cleared only on success. When an exception escapes, it still
            // holds the token that was being processed.
            sToken = "";

            // Only the top item becomes the result, and anything left below it is discarded. An
            // empty stack leaves the result at 0.
            if (sTemp.Count > 0)
            {
                if (bMetodoRedondeo)
                {
                   
						// The overridden method and decimals from `@sfmetodoredondeo` are used for
						// this one rounding and are then put back. The top item must be a decimal,
						// or the unboxing throws.
						dblResul = Util.Redondeo((decimal)sTemp.Pop(), (int)dMetodoRedondeo, Configuracion.dDecRedondeo);

                    dMetodoRedondeo = dMetodoRedondeoAnterior;
                    Configuracion.dDecRedondeo = dDecRedondeoAnterior;
                }
                else
				{
						
					// The vacation decimals apply only when `dAplicaRedondeo` is 1 and
					// `CodConcepto` is neither DBNull nor an empty string. A non-string concept
					// value makes the cast throw.
					if (CodConcepto != DBNull.Value && (string)CodConcepto != "" && dAplicaRedondeo == 1)
					{
						dblResul = Util.Redondeo((decimal)sTemp.Pop(), (int)dMetodoRedondeo, Configuracion.dDecRedondeoVac);
					}
					else
						dblResul = Util.Redondeo((decimal)sTemp.Pop(), (int)dMetodoRedondeo, Configuracion.dDecRedondeo);
					
				}
            }

			}
			catch
			{
				// On any failure, the rounding method and decimals are restored before the
				// exception is rethrown with its original stack trace.
				dMetodoRedondeo = dMetodoRedondeoAnterior;
				Configuracion.dDecRedondeo = dDecRedondeoAnterior;
				throw;
			}

			// The limit applies in both directions after rounding. With the default of 1000000000,
			// a result of exactly 1000000000 passes and 1000000001 stops the evaluation.
			if (dblResul > Configuracion.dValorMaximo || dblResul < -Configuracion.dValorMaximo)
				throw new ApplicationException(String.Format("Valor muy grande {0}", dblResul));

            return dblResul;
        }
	}
}
