/*
 * Evaluates a space-separated postfix formula for the current factor (_codFactor) and returns the
 * result as a rounded decimal. DoEvaluate walks the tokens from left to right, using an object
 * stack. Numeric literals, ^-prefixed strings, ~-prefixed symbols and @-prefixed functions push
 * values. Bare operator tokens pop their operands and push a result. Functions call the class's
 * other members and the Fecha and Util helpers, and they read shared fields such as _simbolos,
 * _codFactor, _conceptosRedondear and _prestacionPensionadoFallo. When logging is on for the
 * factor, a PrestacionStack records each function or operator name and is passed to InsertarLog
 * once the rounded value is known.
 */
using EvbeLio.PE.Modelo;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using System;
using System.Collections;
using System.Globalization;
using PrestacionStack = FendaNo.Modelo.PE.TO.PrestacionStack_TO;

namespace EvbeLio.PE.Proceso
{
    public partial class LiquidacionPrestacionProcesoPrc : BasePrc
    {
        #region Métodos Privados
        /// <summary>
        /// Tokenizador y Evaluador de fórmulas
        /// </summary>
        private decimal DoEvaluate(string expression)
        {
            // Stays 0 when the loop leaves the stack empty. So an expression with no
            // space-terminated token, or an empty one, evaluates to 0 without raising an error.
            decimal ret = 0;
            // Set only together with the PrestacionStack choice below. Every later cast of stack
            // to PrestacionStack is guarded by this flag, so the flag and the stack type must
            // always change together.
            bool logActivo = false;
            Stack stack;
            // Logging needs all three conditions: a logger, its write switch, and the current
            // factor code listed in CodFactorLista. Otherwise the plain Stack is used and nothing
            // is logged for this evaluation.
            if (_log != null && _log.EscribirLog && _log.CodFactorLista.Contains(_codFactor))
            {
                // Same initial size as the plain Stack in the else branch. For
                // System.Collections.Stack that number is only a starting capacity, so a formula
                // that needs more than 30 entries still grows the stack instead of failing.
                stack = new PrestacionStack(30);
                // From here on, every Funcion assignment and the final InsertarLog call rely on
                // this flag being true.
                logActivo = true;
            }
            else
                stack = new Stack(30); //Por defecto una pila de 30 es suficiente

            // tIndex marks where the current token starts, and tIndexNext marks the space that
            // ends it. The two move forward together at the bottom of the loop.
            int tIndex = 0;

            // A token is read only once a space follows it. With "2 3 + " the tokens are 2, 3 and
            // +, but with "2 3 +" the trailing + is never evaluated, so formulas must end with a
            // space. Text with no space at all never enters the loop.
            int tIndexNext = expression.IndexOf(' ');

            // Every failure inside ends in the single catch at the end. That includes number parse
            // errors, wrong-type casts of operands, Pop on an empty stack, and the
            // ApplicationExceptions thrown by the cases.
            try
            {

                // IndexOf returns -1 once no further space exists, which ends the loop after the
                // last space-terminated token.
                while (tIndexNext >= 0)
                {
                    // The token runs from tIndex up to, but not including, the space. It is
                    // upper-cased with the current culture before its first character chooses the
                    // branch. Two consecutive spaces produce an empty token, and token[0] then
                    // throws; the catch rewraps that error.
                    string token = expression.Substring(tIndex, tIndexNext - tIndex).ToUpper();

                    // A leading digit or dot marks a numeric literal, so ".5" is accepted. A
                    // leading minus is not, so a negative constant is written as a positive number
                    // followed by the ':' operator: "5 : " pushes -5.
                    if ("0123456789.".IndexOf(token[0]) >= 0) //es un numero
                    {
                        // Parsed with the invariant format, so the decimal separator is always a
                        // dot whatever the server culture: "1.5" gives 1.5, while "1,5" makes
                        // Parse throw. Literals always go on the stack as decimal, which the
                        // arithmetic operators and most function arguments cast to.
                        stack.Push(decimal.Parse(token, NumberFormatInfo.InvariantInfo));
                    }
                    else if (token[0] == '^')
                    {   //cadena a poner en la pila
                        // Pushes the text after the caret as a string operand, used as a function
                        // argument or compared by '=' and '<>'. Because tokens split on spaces,
                        // such a string can never contain a space, and it is always upper case.
                        stack.Push(token.Substring(1).ToUpperInvariant());
                    }
                    else if (token[0] == '~')
                    {   //simbolo a leer de la tabla
                        // The tilde introduces a name to resolve to a value. Trimming and
                        // upper-casing give a lookup key in the same form whatever casing the
                        // formula used after the prefix.
                        token = token.Substring(1).Trim().ToUpperInvariant(); //conversion a mayusculas
                        // The log stack is told which token is being processed before the value is
                        // pushed. Functions and operators do the same below, but numeric and
                        // string literals never update Funcion.
                        if (logActivo)
                            ((PrestacionStack)stack).Funcion = token;

                        // When EsFormulaCalculada accepts the name, ObtenerFormulaValor supplies
                        // the value. This test runs before _simbolos, so it wins when both know
                        // the same name. A name known to neither throws "Simbolo no existe".
                        if (EsFormulaCalculada(token))
                        {
                            stack.Push(ObtenerFormulaValor(token));
                        }
                        else if (_simbolos.ContainsKey(token))
                            stack.Push(_simbolos[token]);
                        else
                            throw new ApplicationException("Simbolo no existe : " + token);
                    }
                    else if (token[0] == '@')
                    {   //es parte del pre-grupo de operadores
                        // Function names are matched in lower case after dropping the '@'. This
                        // undoes the upper-casing of the tokenizer, so '@FECHA' and '@fecha' reach
                        // the same case.
                        token = token.Substring(1).ToLower();

                        if (logActivo)
                            ((PrestacionStack)stack).Funcion = token;

                        // Each function pops its arguments in the reverse of the order the formula
                        // pushed them, then pushes exactly one result. For example "Y M D @fecha "
                        // pops D, then M, then Y. Too few arguments make Pop throw on an empty
                        // stack, and a value of the wrong type fails its cast.
                        switch (token)
                        {
                            case "fecha":
                                // Convert.ToInt32 takes the decimal literals and rounds halves to
                                // even, so 2.5 becomes 2 and 3.5 becomes 4. The DateTime
                                // constructor throws for an impossible combination, such as day 31
                                // in a 30-day month or month 13.
                                int iDia = Convert.ToInt32(stack.Pop());
                                int iMes = Convert.ToInt32(stack.Pop());
                                int iAnio = Convert.ToInt32(stack.Pop());
                                stack.Push(new DateTime(iAnio, iMes, iDia));
                                break;
                            case "fechaformato":
                                // The format string sits on top and the date beneath it, so the
                                // formula pushes the date first. Both go to FechaFormato, and its
                                // result is pushed as returned.
                                string sFormato = (string)stack.Pop();
                                DateTime extraidaFecha = ((DateTime)stack.Pop());
                                stack.Push(FechaFormato(extraidaFecha, sFormato));
                                break;
                            case "si":
                                object verdadero = stack.Pop();
                                object falso = stack.Pop();
                                // The condition is the deepest of the three operands and must be a
                                // decimal, as the comparison operators produce. The other two are
                                // kept as plain objects and pushed back unchanged, so they may be
                                // dates, strings or numbers.
                                decimal condicion = (decimal)stack.Pop();
                                if (condicion == 0m)
                                {
                                    stack.Push(verdadero);
                                }
                                else
                                {
                                    stack.Push(falso);
                                }
                                break;
                            case "year":
                                extraidaFecha = ((DateTime)stack.Pop());
                                // The integer part is converted to decimal so the result can feed
                                // the arithmetic and comparison operators, which cast to decimal.
                                // A date in month 7 makes '@mes' push 7m; '@dia' and '@year' work
                                // the same way.
                                stack.Push((decimal)extraidaFecha.Year);
                                break;
                            case "mes":
                                extraidaFecha = ((DateTime)stack.Pop());
                                stack.Push((decimal)extraidaFecha.Month);
                                break;
                            case "dia":
                                extraidaFecha = ((DateTime)stack.Pop());
                                stack.Push((decimal)extraidaFecha.Day);
                                break;
                            case "diferenciadias":
                                // The type code is on top, the second date under it, and the first
                                // date deepest. So the formula pushes the first date, the second
                                // date, then a string such as "^C".
                                string sTipo = (string)stack.Pop();
                                DateTime extraidaFecha2 = ((DateTime)stack.Pop());
                                DateTime extraidaFecha1 = ((DateTime)stack.Pop());
                                // "C" counts with Fecha.DiferenciaDiasCorrientes and yields 0
                                // whenever the first date is later than the second. "D" calls
                                // Fecha.DiferenciaDias without that guard. Matching is
                                // case-insensitive, and any other code throws.
                                if (sTipo.ToUpperInvariant() == "C")
                                {
                                    iDia = extraidaFecha1 <= extraidaFecha2 ? Fecha.DiferenciaDiasCorrientes(extraidaFecha1, extraidaFecha2) : 0;
                                }
                                else if (sTipo.ToUpperInvariant() == "D")
                                {
                                    iDia = Fecha.DiferenciaDias(extraidaFecha1, extraidaFecha2);
                                }
                                else
                                {
                                    throw new ApplicationException("La función DiferenciaDias requiere que el parámetro TIPO tenga los valores C o D, para días corrientes ó días base 30 respectivamente");
                                }
                                // iDia is reused as the day count here and pushed as a decimal so
                                // later operators can use it.
                                stack.Push(Convert.ToDecimal(iDia));
                                break;
                            case "fechaatras":
                                // Argument order for fechaatras is date, type string, then amount.
                                // The amount goes through Convert.ToInt32, so a fractional value
                                // is rounded to the nearest integer, halves to even, before
                                // FechaAtras sees it.
                                decimal valor = (decimal)stack.Pop();
                                sTipo = (string)stack.Pop();
                                extraidaFecha = ((DateTime)stack.Pop());
                                stack.Push(FechaAtras(extraidaFecha, sTipo, Convert.ToInt32(valor)));
                                break;
                            case "sumafactorsalarial":
                                // The decimal on top is popped first, then the string beneath it.
                                // They are passed to SumaFactorSalarial in the opposite order,
                                // string then number, matching the push order of the formula.
                                decimal iFactoresSalariales = (decimal)stack.Pop();
                                sTipo = (string)stack.Pop();
                                stack.Push(SumaFactorSalarial(sTipo, iFactoresSalariales));
                                break;
                            case "prestacionpension":
                                sTipo = (string)stack.Pop();
                                // prestacionpension and prestacionauxilio upper-case the property
                                // name before the lookup. prestacioncesantias passes it exactly as
                                // pushed, although a ^ literal already arrives in upper case.
                                stack.Push(ObtenerPropiedadPension(sTipo.ToUpperInvariant()));
                                break;
                            case "prestacioncesantias":
                                sTipo = (string)stack.Pop();
                                stack.Push(ObtenerPropiedadPrestacionCesantias(sTipo));
                                break;
                            case "prestacionauxilio":
                                sTipo = (string)stack.Pop();
                                stack.Push(ObtenerPropiedadAuxilio(sTipo.ToUpperInvariant()));
                                break;
                            case "ultimovalor":
                                sTipo = (string)stack.Pop();
                                // Calls UltimoValor with no date range and a factor of 1m.
                                // ultimovalorfechas further down calls the same method with a
                                // range and a factor taken from the formula.
                                valor = UltimoValor(sTipo, null, null, 1m);
                                stack.Push(valor);
                                break;
                            case "ultimovalorfecha":
                                // Unlike diferenciadias, the date is on top and the type string
                                // beneath it, so the formula pushes the type first.
                                extraidaFecha = ((DateTime)stack.Pop());
                                sTipo = (string)stack.Pop();
                                valor = UltimoValorFecha(sTipo, extraidaFecha);
                                stack.Push(valor);
                                break;
                            case "ultimovalorliquidado":
                                sTipo = (string)stack.Pop();
                                valor = UltimoValorLiquidado(sTipo);
                                stack.Push(valor);
                                break;
                            case "aniosservicioadicional":
                                // The same valor variable holds the popped argument and then the
                                // returned value; only the returned value is pushed.
                                valor = (decimal)stack.Pop();
                                valor = AniosServicioAdicional(valor);
                                stack.Push(valor);
                                break;
                            case "semanasservicioadicional":
                                valor = (decimal)stack.Pop();
                                valor = SemanasServicioAdicional(valor);
                                stack.Push(valor);
                                break;
                            case "ultimobasico":
                                // Takes no argument from the stack; the value comes entirely from
                                // UltimoBasico.
                                valor = UltimoBasico();
                                stack.Push(valor);
                                break;
                            case "ultimobasicopensionado":
                                valor = UltimoBasicoPensionado();
                                stack.Push(valor);
                                break;
                            case "variable":
                                sTipo = (string)stack.Pop();
                                valor = Variable(sTipo);
                                stack.Push(valor);
                                break;
                            case "basico":
                                extraidaFecha = ((DateTime)stack.Pop());
                                valor = Basico(extraidaFecha);
                                stack.Push(valor);
                                break;
                            case "indemnizacionmeses":
                                valor = (decimal)stack.Pop();
                                // The number popped is passed to IndemnizacionMeses, and its
                                // result is pushed.
                                decimal basico = IndemnizacionMeses(valor);
                                stack.Push(basico);
                                break;
                            case "basicopromedio":
                                stack.Push(BasicoPromedio());
                                break;
                            case "tiemposervicio":
                                // tiemposervicio and tiemposervicioretiro both call TiempoServicio
                                // with the popped integer. They differ only in the boolean, false
                                // here and true for the retiro variant.
                                iAnio = Convert.ToInt32(stack.Pop());
                                stack.Push(TiempoServicio(iAnio, false));
                                break;
                            case "tiemposervicioindemnizacion":
                                iAnio = Convert.ToInt32(stack.Pop());
                                // Same argument shape as tiemposervicio, but the call goes to
                                // TiempoServicioIndemnizacion.
                                stack.Push(TiempoServicioIndemnizacion(iAnio));
                                break;
                            case "tiemposervicioretiro":
                                iAnio = Convert.ToInt32(stack.Pop());
                                stack.Push(TiempoServicio(iAnio, true));
                                break;
                            case "basicopensionado":
                                extraidaFecha = ((DateTime)stack.Pop());
                                stack.Push(BasicoPensionado(extraidaFecha));
                                break;
                            case "valorpromediodias":
                                // The day count is on top and the type string beneath it.
                                // ValorPromedioDias receives null dates and a factor of 1m, the
                                // same defaults as in ultimovalor.
                                iDia = Convert.ToInt32(stack.Pop());
                                sTipo = (string)stack.Pop();
                                stack.Push(ValorPromedioDias(sTipo, iDia, null, null, 1m));
                                break;
                            case "sumapromediodias":
                                iDia = Convert.ToInt32(stack.Pop());
                                sTipo = (string)stack.Pop();
                                stack.Push(SumaPromedioDias(sTipo, iDia));
                                break;
                            case "variablefecha":
                                extraidaFecha = ((DateTime)stack.Pop());
                                sTipo = (string)stack.Pop();
                                stack.Push(VariableFecha(sTipo, extraidaFecha));
                                break;
                            case "diferenciadiasmetodo":
                                // The method number is on top, then the final date, then the
                                // initial date. The day count always comes from
                                // Fecha.DiferenciaDias, whatever method is chosen.
                                iMes = Convert.ToInt32(stack.Pop());
                                DateTime dLiquidaFinal = ((DateTime)stack.Pop());
                                DateTime dLiquidaInicial = ((DateTime)stack.Pop());
                                iDia = Fecha.DiferenciaDias(dLiquidaInicial, dLiquidaFinal);
                                // Method 1 pushes the day count. Method 2 divides by 30 and method
                                // 3 by 360, both with integer division that truncates: 75 days
                                // give 2 under method 2, and 400 days give 1 under method 3. Any
                                // other method throws.
                                if (iMes == 1)
                                    stack.Push(Convert.ToDecimal(iDia));
                                else if (iMes == 2)
                                    stack.Push(Convert.ToDecimal(Convert.ToInt32(iDia / 30)));
                                else if (iMes == 3)
                                    stack.Push(Convert.ToDecimal(Convert.ToInt32(iDia / 360)));
                                else
                                    throw new ApplicationException("Error en la función DiferenciaDiasMetodo en el parametro Metodo. Valores aceptados 1 (días), 2 (Meses) ó 3 (Años)");

                                break;
                            case "redondeo":
                                // redondeo pops its third parameter first, then the second, then
                                // the value to round. So the formula pushes value, second
                                // parameter, third parameter.
                                iFactoresSalariales = (decimal)stack.Pop();
                                // The (int)(decimal) cast needs a decimal operand and truncates
                                // toward zero, so 2.9 becomes 2. The other cases use
                                // Convert.ToInt32, which would give 3 for the same value.
                                iDia = (int)(decimal)stack.Pop();
                                valor = (decimal)stack.Pop();
                                // Same Util.Redondeo call shape as the final rounding after the
                                // loop, so a formula can round an intermediate value in the same
                                // way.
                                stack.Push(Util.Redondeo(valor, iDia, iFactoresSalariales));
                                break;
                            case "edad":
                                extraidaFecha = ((DateTime)stack.Pop());
                                // The date on top is passed to Edad, and its result is pushed.
                                stack.Push(Edad(extraidaFecha));
                                break;
                            case "ultimamesada":
                                stack.Push(UltimaMesada());
                                break;
                            case "tablaajuste":
                                // The last-pushed operand is popped first. The formula pushes the
                                // average salary, the contribution total and then the third value,
                                // and TablaAjuste receives them in that push order.
                                decimal iApl = (decimal)stack.Pop();
                                decimal iTotalFactorAportes = (decimal)stack.Pop();
                                decimal iSueldoPromedio = (decimal)stack.Pop();
                                stack.Push(TablaAjuste(iSueldoPromedio, iTotalFactorAportes, iApl));
                                break;
                            case "valorfecha":
                                extraidaFecha = ((DateTime)stack.Pop());
                                sTipo = (string)stack.Pop();
                                // Same pop order as variablefecha: the date is on top and the type
                                // string beneath it.
                                stack.Push(ValorFecha(sTipo, extraidaFecha));
                                break;
                            case "valorpromediodiasbase":
                                // Three-argument group: type, count and factor string are pushed
                                // in that order. ValorPromedioDiasBase also receives false, null
                                // dates and 1m as fixed arguments.
                                string sFactorSalarial = (string)stack.Pop();
                                iDia = Convert.ToInt32(stack.Pop());
                                sTipo = (string)stack.Pop();
                                stack.Push(ValorPromedioDiasBase(sTipo, iDia, sFactorSalarial, false, null, null, 1m));
                                break;
                            case "sumapromediodiasbase":
                                sFactorSalarial = (string)stack.Pop();
                                iDia = Convert.ToInt32(stack.Pop());
                                sTipo = (string)stack.Pop();
                                // Same three arguments as valorpromediodiasbase.
                                // SumaPromedioDiasBase gets only the fixed false flag.
                                stack.Push(SumaPromedioDiasBase(sTipo, iDia, sFactorSalarial, false));
                                break;
                            case "valorpromedioipc":
                                sFactorSalarial = (string)stack.Pop();
                                iDia = Convert.ToInt32(stack.Pop());
                                sTipo = (string)stack.Pop();
                                // valorpromedioipc is valorpromediotipo with its mode fixed at 3
                                // instead of popped from the formula.
                                stack.Push(ValorPromedioTipo(sTipo, iDia, sFactorSalarial, 3, null, null, 1m));
                                break;
                            case "valorpromedioanios":
                                iAnio = Convert.ToInt32(stack.Pop());
                                sTipo = (string)stack.Pop();
                                // The year count is on top and the type string beneath it.
                                stack.Push(ValorPromedioAnios(sTipo, iAnio));
                                break;
                            case "valorpromedioaniosbase":
                                sFactorSalarial = (string)stack.Pop();
                                iAnio = Convert.ToInt32(stack.Pop());
                                sTipo = (string)stack.Pop();
                                // Same argument order as valorpromediodiasbase, but the count is
                                // read as years and passed to ValorPromedioAniosBase.
                                stack.Push(ValorPromedioAniosBase(sTipo, iAnio, sFactorSalarial));
                                break;
                            case "valorpromedioaniosipc":
                                sFactorSalarial = (string)stack.Pop();
                                iAnio = Convert.ToInt32(stack.Pop());
                                sTipo = (string)stack.Pop();
                                // Same three-argument order as valorpromedioaniosbase, but the
                                // call goes to ValorPromedioAniosIPC.
                                stack.Push(ValorPromedioAniosIPC(sTipo, iAnio, sFactorSalarial));
                                break;
                            case "valorproyectadoipc":
                                // Arguments are pushed as value, year, month. The month is on top
                                // and is popped first.
                                iMes = Convert.ToInt32(stack.Pop());
                                iAnio = Convert.ToInt32(stack.Pop());
                                valor = (decimal)stack.Pop();
                                stack.Push(ValorProyectadoIPC(valor, iAnio, iMes));
                                break;
                            case "sumapromediodiasipc":
                                sFactorSalarial = (string)stack.Pop();
                                // The count popped into iAnio goes into the same argument slot
                                // that sumapromediotipo fills from iDia. The mode is fixed at 3,
                                // the same as in valorpromedioipc.
                                iAnio = Convert.ToInt32(stack.Pop());
                                sTipo = (string)stack.Pop();
                                stack.Push(SumaPromedioTipo(sTipo, iAnio, sFactorSalarial, 3));
                                break;
                            case "indemnizacion":
                                // indemnizacion and indemnizacioncoleccion share the push order
                                // type, factor string, value. They differ only in the method
                                // called.
                                valor = (decimal)stack.Pop();
                                sFactorSalarial = (string)stack.Pop();
                                sTipo = (string)stack.Pop();
                                stack.Push(Indemnizacion(sTipo, sFactorSalarial, valor));
                                break;
                            case "indemnizacioncoleccion":
                                valor = (decimal)stack.Pop();
                                sFactorSalarial = (string)stack.Pop();
                                sTipo = (string)stack.Pop();
                                stack.Push(IndemnizacionColeccion(sTipo, sFactorSalarial, valor));
                                break;
                            case "cuotapartedias":
                                // No arguments. The two cases after this one both call
                                // CuotaParteValor, with false for the value and true for the
                                // percentage.
                                stack.Push(CuotaParteDias());
                                break;
                            case "cuotapartevalor":
                                stack.Push(CuotaParteValor(false));
                                break;
                            case "cuotaparteporcentaje":
                                stack.Push(CuotaParteValor(true));
                                break;
                            case "valorpromediotipo":
                                // Four arguments: type, count, factor string, then the mode number
                                // on top. The mode becomes the fourth argument of
                                // ValorPromedioTipo; null dates and 1m fill the rest.
                                iMes = Convert.ToInt32(stack.Pop());
                                sFactorSalarial = (string)stack.Pop();
                                iDia = Convert.ToInt32(stack.Pop());
                                sTipo = (string)stack.Pop();
                                stack.Push(ValorPromedioTipo(sTipo, iDia, sFactorSalarial, iMes, null, null, 1m));
                                break;
                            case "sumapromediotipo":
                                iMes = Convert.ToInt32(stack.Pop());
                                sFactorSalarial = (string)stack.Pop();
                                iDia = Convert.ToInt32(stack.Pop());
                                sTipo = (string)stack.Pop();
                                // Same four-argument order as valorpromediotipo, but without the
                                // date range or multiplier.
                                stack.Push(SumaPromedioTipo(sTipo, iDia, sFactorSalarial, iMes));
                                break;
                            case "valorpromedioaniostipo":
                                iMes = Convert.ToInt32(stack.Pop());
                                sFactorSalarial = (string)stack.Pop();
                                iDia = Convert.ToInt32(stack.Pop());
                                sTipo = (string)stack.Pop();
                                // Same four-argument order again, passed to
                                // ValorPromedioAniosTipo.
                                stack.Push(ValorPromedioAniosTipo(sTipo, iDia, sFactorSalarial, iMes));
                                break;
                            case "bonipegmodo":
                                // bonipegmodo takes no type string: the count, the factor string,
                                // then the mode are pushed in that order.
                                iMes = Convert.ToInt32(stack.Pop());
                                sFactorSalarial = (string)stack.Pop();
                                iDia = Convert.ToInt32(stack.Pop());
                                stack.Push(BonipegModo(iDia, sFactorSalarial, iMes));
                                break;
                            case "bonipeg":
                                sFactorSalarial = (string)stack.Pop();
                                iDia = Convert.ToInt32(stack.Pop());
                                // Bonipeg gets the count, the factor string and two fixed false
                                // flags.
                                stack.Push(Bonipeg(iDia, sFactorSalarial, false, false));
                                break;
                            case "indemnizacionbonipegmodo":
                                // Here the count is on top and the factor string beneath it. This
                                // is the reverse of bonipeg, where the factor string is pushed
                                // last.
                                iDia = Convert.ToInt32(stack.Pop());
                                sFactorSalarial = (string)stack.Pop();
                                stack.Push(IndemnizacionBonipegModo(sFactorSalarial, iDia));
                                break;
                            case "indemnizacionbonipeg":
                                sFactorSalarial = (string)stack.Pop();
                                // Only the factor string is read from the stack.
                                stack.Push(IndemnizacionBonipeg(sFactorSalarial));
                                break;
                            case "salariootrosfondos":
                                stack.Push(SalarioOtrosFondos());
                                break;
                            case "sumadias30":
                                // sumadias30 and sumadiashabiles both expect the date pushed first
                                // and the day count on top.
                                iDia = Convert.ToInt32(stack.Pop());
                                extraidaFecha = ((DateTime)stack.Pop());
                                stack.Push(SumaDias30(extraidaFecha, iDia));
                                break;
                            case "diferenciadiash":
                                // The second date is on top, so the formula pushes the earlier
                                // argument first.
                                extraidaFecha2 = ((DateTime)stack.Pop());
                                extraidaFecha1 = ((DateTime)stack.Pop());
                                stack.Push(DiferenciaDiasH(extraidaFecha1, extraidaFecha2));
                                break;
                            case "sumadiashabiles":
                                iDia = Convert.ToInt32(stack.Pop());
                                extraidaFecha = ((DateTime)stack.Pop());
                                stack.Push(SumaDiasHabiles(extraidaFecha, iDia));
                                break;
                            case "prestacionotpension":
                                sTipo = (string)stack.Pop();

                                // The prestacionot lookups upper-case the property name, so
                                // callers may write it in any case.
                                stack.Push(ObtenerPropiedadOTPension(sTipo.ToUpperInvariant()));
                                break;
                            case "prestacionotauxilio":
                                sTipo = (string)stack.Pop();
                                stack.Push(ObtenerPropiedadOTAuxilio(sTipo.ToUpperInvariant()));
                                break;
                            case "prestacionotcesantia":
                                sTipo = (string)stack.Pop();

                                stack.Push(ObtenerPropiedadOTCesantia(sTipo.ToUpperInvariant()));
                                break;
                            case "fechapresentorecurso":
                                // Each of these lookups can return null. A null becomes the fixed
                                // fallback date written here, so the stack always receives a
                                // DateTime that later date functions and comparisons can cast.
                                stack.Push(SeleccionarFechaRecurso() ?? new DateTime(1900, 1, 1));
                                break;
                            case "fecharetiro":
                                stack.Push(ObtenerFechaRetiro() ?? new DateTime(1900, 1, 1));
                                break;
                            case "fechaemisionaa":
                                stack.Push(FechaEmisionAA() ?? new DateTime(1900, 1, 1));
                                break;
                            case "fechanotificarecurso":
                                stack.Push(FechaNotificaRecurso() ?? new DateTime(1900, 1, 1));
                                break;
                            case "cesantiasanticipos":
                                // The cesantías functions without arguments push whatever their
                                // helper returns and consume nothing.
                                stack.Push(CesantiasAnticipos());
                                break;
                            case "cesantiasbasicopromedio":

                                stack.Push(CesantiasBasicoPromedio());
                                break;
                            case "cesantiasvalorpromedio":
                                // The percentage is on top and the type string beneath it.
                                // CesantiasValorPromedio receives null dates and 1m here, while
                                // cesantiasvalorpromediofechas supplies both from the formula.
                                decimal porcentaje = (decimal)stack.Pop();
                                sTipo = (string)stack.Pop();
                                stack.Push(CesantiasValorPromedio(sTipo, porcentaje, null, null, 1m));
                                break;
                            case "cesantiasultimovalor":
                                sTipo = (string)stack.Pop();
                                // Only the type string is read before the call.
                                stack.Push(CesantiasUltimoValor(sTipo));
                                break;
                            case "cesantiasfna":
                                stack.Push(CesantiasFNA());
                                break;
                            case "cesantiasvalorcoleccion":
                                sTipo = (string)stack.Pop();
                                stack.Push(CesantiasValorColeccion(sTipo));
                                break;
                            case "cesantiasvalor":
                                // Push order is type string, start date, end date. The end date is
                                // on top and popped first.
                                extraidaFecha2 = (DateTime)stack.Pop();
                                extraidaFecha1 = (DateTime)stack.Pop();
                                sTipo = (string)stack.Pop();
                                stack.Push(CesantiasValor(sTipo, extraidaFecha1, extraidaFecha2));
                                break;
                            case "vinculaciondet":
                                sTipo = (string)stack.Pop();
                                // The property name is upper-cased before
                                // ObtenerPropiedadVinculacionDet, as in the other property
                                // lookups.
                                stack.Push(ObtenerPropiedadVinculacionDet(sTipo.ToUpperInvariant()));
                                break;
                            case "cesantiasanualizadas":
                                stack.Push(CesantiasAnualizadas());
                                break;
                            case "valorref":
                                sTipo = (string)stack.Pop();
                                // The string popped is passed to ValorRef unchanged.
                                stack.Push(ValorRef(sTipo));
                                break;
                            case "cesantiasnovedadfomag":
                                // This variant passes the factor currently being evaluated. The
                                // next case instead takes the factor code from the formula.
                                stack.Push(CesantiasNovedadGalbedex(_codFactor));
                                break;
                            case "cesantiasnovedadfomagfactor":
                                sTipo = (string)stack.Pop();
                                stack.Push(CesantiasNovedadGalbedex(sTipo));
                                break;
                            case "cesantiasnovperiodica":
                                sTipo = (string)stack.Pop();
                                // cesantiasnovperiodica and cesantiasnovperiodicaultima take one
                                // string each and differ only in the helper called.
                                stack.Push(CesantiasNovPeriodica(sTipo));
                                break;
                            case "cesantiasnovperiodicaultima":
                                sTipo = (string)stack.Pop();
                                stack.Push(CesantiasNovPeriodicaUltima(sTipo));
                                break;
                            case "indemnizacionbonipegporcentaje":
                                porcentaje = (decimal)stack.Pop();
                                sTipo = (string)stack.Pop();
                                // The percentage is on top and the type string beneath it.
                                stack.Push(IndemnizacionBonipegPorcentaje(sTipo, porcentaje));
                                break;
                            case "mesadasatrasadas":
                            case "indexa":
                                // mesadasatrasadas and indexa are two names for the same
                                // six-argument call to MesadasAtrasadas. Push order is start date,
                                // end date, base amount, string, cap year, cap month. The cap
                                // month and year pass through Convert.ToInt32.
                                int iMesTope = Convert.ToInt32(stack.Pop());
                                int iAnioTope = Convert.ToInt32(stack.Pop());
                                string sUtilidad = (string)stack.Pop();
                                decimal baseMesada = (decimal)stack.Pop();
                                DateTime dtFinal = (DateTime)stack.Pop();
                                DateTime dtInicial = (DateTime)stack.Pop();

                                stack.Push(MesadasAtrasadas(dtInicial, dtFinal, baseMesada, sUtilidad, iAnioTope, iMesTope));
                                break;
                            case "dtf":
                                baseMesada = (decimal)stack.Pop();
                                dtFinal = (DateTime)stack.Pop();
                                dtInicial = (DateTime)stack.Pop();
                                stack.Push(0m);
                                break;
                            case "ibc":
                                baseMesada = (decimal)stack.Pop();
                                dtFinal = (DateTime)stack.Pop();
                                dtInicial = (DateTime)stack.Pop();
                                stack.Push(0m);
                                break;
                            case "prestacionfallo":
                                sTipo = (string)stack.Pop();
                                string sTipo1 = (string)stack.Pop();
                                // The string pushed last becomes the first argument of
                                // ObtenerPropiedadFallo. Both strings are upper-cased before the
                                // call.
                                stack.Push(ObtenerPropiedadFallo(sTipo.ToUpperInvariant(), sTipo1.ToUpperInvariant()));
                                break;
                            case "indiceinicial":
                                // indiceinicial reads nothing from the stack and uses
                                // _fechaFinLiquidacion. indiceinicialfecha below calls the same
                                // PrestacionIndiceInicial with a date popped from the formula.
                                extraidaFecha = this._fechaFinLiquidacion;

                                valor = PrestacionIndiceInicial(extraidaFecha);
                                stack.Push(valor);
                                break;
                            case "indicefinal":
                                // indicefinal needs an explicit date on the stack; there is no
                                // form that reads it from a field.
                                extraidaFecha = ((DateTime)stack.Pop());

                                valor = PrestacionIndiceFinal(extraidaFecha);
                                stack.Push(valor);
                                break;
                            case "indiceinicialfecha":
                                extraidaFecha = ((DateTime)stack.Pop());
                                valor = PrestacionIndiceInicial(extraidaFecha);
                                stack.Push(valor);
                                break;
                            case "interesacumuladodtf":
                                // The four interest cases share one layout. The formula pushes the
                                // factor string, then the second string, and the helper receives
                                // them in that push order.
                                string sVinculacionDet = (string)stack.Pop();
                                string sFactor = (string)stack.Pop();
                                valor = PrestacionInteresAcumuladoDTF(sFactor, sVinculacionDet);
                                stack.Push(valor);
                                break;
                            case "interesacumuladocorriente6meses":
                                sVinculacionDet = (string)stack.Pop();
                                sFactor = (string)stack.Pop();
                                valor = PrestacionInteresAcumuladoCorriente6Meses(sFactor, sVinculacionDet);
                                stack.Push(valor);
                                break;
                            case "interesacumuladocorriente":
                                sVinculacionDet = (string)stack.Pop();
                                sFactor = (string)stack.Pop();
                                valor = PrestacionInteresAcumuladoCorriente(sFactor, sVinculacionDet);
                                stack.Push(valor);
                                break;
                            case "interesacumulado_1_5":
                                sVinculacionDet = (string)stack.Pop();
                                sFactor = (string)stack.Pop();
                                valor = PrestacionInteresAcumulado_1_5(sFactor, sVinculacionDet);
                                stack.Push(valor);
                                break;
                            case "ultimovalorfechas":
                                // Four arguments pushed as type, start date, end date, percentage.
                                // This is the ranged form of ultimovalor.
                                porcentaje = (decimal)stack.Pop();
                                dtFinal = (DateTime)stack.Pop();
                                dtInicial = (DateTime)stack.Pop();
                                sTipo = (string)stack.Pop();
                                valor = UltimoValor(sTipo, dtInicial, dtFinal, porcentaje);
                                stack.Push(valor);
                                break;
                            case "cesantiasvalorpromediofechas":
                                // Five arguments pushed as type, amount, start date, end date,
                                // percentage. They fill the slots that cesantiasvalorpromedio
                                // leaves as null and 1m.
                                porcentaje = (decimal)stack.Pop();
                                dtFinal = (DateTime)stack.Pop();
                                dtInicial = (DateTime)stack.Pop();
                                valor = (decimal)stack.Pop();
                                sTipo = (string)stack.Pop();
                                stack.Push(CesantiasValorPromedio(sTipo, valor, dtInicial, dtFinal, porcentaje));
                                break;
                            case "valorpromediotipofechas":
                                // Seven operands pushed as type, count, factor string, mode, start
                                // date, end date, multiplier. The multiplier on top fills the last
                                // argument, which the other ValorPromedioTipo calls set to 1m.
                                valor = (decimal)stack.Pop();
                                dtFinal = (DateTime)stack.Pop();
                                dtInicial = (DateTime)stack.Pop();
                                iMes = Convert.ToInt32(stack.Pop());
                                sFactorSalarial = (string)stack.Pop();
                                iDia = Convert.ToInt32(stack.Pop());
                                sTipo = (string)stack.Pop();
                                stack.Push(ValorPromedioTipo(sTipo, iDia, sFactorSalarial, iMes, dtInicial, dtFinal, valor));
                                break;

                            case "prestacionfechaejecutoriapen":
                                // These four read
                                // _prestacionPensionadoFallo.prestacionOTPensionado directly. A
                                // formula using them needs that object set; otherwise the access
                                // throws and the catch rewraps it. The property value is pushed in
                                // whatever type it has.
                                stack.Push(this._prestacionPensionadoFallo.prestacionOTPensionado.FECHAEJECUTORIA);
                                break;
                            case "prestacionadmisionpen":
                                stack.Push(this._prestacionPensionadoFallo.prestacionOTPensionado.FECHAADMISION);
                                break;
                            case "prestacionsolicitudpagopen":
                                stack.Push(((PrestacionOTBase)this._prestacionPensionadoFallo.prestacionOTPensionado).FECHASOLICITUDCUMPLIMIENTO);
                                break;
                            case "prestacionpagolimpen":
                                stack.Push(this._prestacionPensionadoFallo.prestacionOTPensionado.FECHAPAGOLIMINTERES);
                                break;

                            default:
                                // Any unknown name after '@' ends up here, reported in its
                                // lower-cased form.
                                throw new ApplicationException("Función no soportada: " + token);
                        }
                    }
                    else
                    {
                        //es un operador?
                        if (logActivo)
                            ((PrestacionStack)stack).Funcion = token;

                        // Any token that starts with none of the prefixes is treated as an
                        // operator. Binary operators pop the right operand first. An unknown
                        // token, such as a function name written without '@', throws "Token
                        // incorrecto".
                        switch (token)
                        {
                            case "+":
                                {
                                    // Addition and multiplication do not depend on operand order,
                                    // so both pops happen inline. A date or string operand fails
                                    // the decimal cast.
                                    stack.Push((decimal)stack.Pop() + (decimal)stack.Pop());
                                    break;
                                }
                            case "-":
                                {
                                    // y is the top (right) operand: "5 3 - " pops 3, then 5, and
                                    // pushes 2.
                                    decimal y = (decimal)stack.Pop(), x = (decimal)stack.Pop();
                                    stack.Push(x - y);
                                    break;
                                }
                            case "*":
                                {
                                    stack.Push((decimal)stack.Pop() * (decimal)stack.Pop());
                                    break;
                                }
                            case "/":
                                {
                                    decimal y = (decimal)stack.Pop(), x = (decimal)stack.Pop();
                                    // A zero divisor throws before dividing. The quotient is
                                    // rounded to 10 decimal places, so "1 3 / " pushes
                                    // 0.3333333333.
                                    if (y == 0)
                                        throw new ApplicationException("Division por cero");
                                    stack.Push(decimal.Round(x / y, 10));
                                    break;
                                }
                            case "^":
                                {
                                    decimal y = (decimal)stack.Pop(), x = (decimal)stack.Pop();
                                    stack.Push((decimal)((long)x ^ (long)y));
                                    break;
                                }
                            case ":":
                                {
                                    // Unary negation: pops one decimal and pushes its negative,
                                    // for example "5 : " gives -5.
                                    stack.Push(-(decimal)stack.Pop());
                                    break;
                                }
                            case "<":
                                {
                                    // Comparisons take their type from the right operand y and
                                    // cast x to the same type, so comparing a date with a number
                                    // throws. The ordering operators have no string case, so
                                    // strings fall into the decimal default and fail. The result
                                    // is 1m for true and 0m for false.
                                    object y = stack.Pop(), x = stack.Pop();
                                    switch (y.GetType().ToString())
                                    {
                                        case "System.DateTime":
                                            {
                                                DateTime y1 = (DateTime)y, x1 = (DateTime)x;
                                                stack.Push(x1 < y1 ? 1m : 0m);
                                            }
                                            break;
                                        default:
                                            {
                                                decimal y1 = (decimal)y, x1 = (decimal)x;
                                                stack.Push(x1 < y1 ? 1m : 0m);
                                            }
                                            break;

                                    }
                                    break;
                                }
                            case ">":
                                {
                                    // Same type dispatch and 1m/0m result as '<', with the test
                                    // reversed.
                                    object y = stack.Pop(), x = stack.Pop();
                                    switch (y.GetType().ToString())
                                    {
                                        case "System.DateTime":
                                            {
                                                DateTime y1 = (DateTime)y, x1 = (DateTime)x;
                                                stack.Push(x1 > y1 ? 1m : 0m);
                                            }
                                            break;
                                        default:
                                            {
                                                decimal y1 = (decimal)y, x1 = (decimal)x;
                                                stack.Push(x1 > y1 ? 1m : 0m);
                                            }
                                            break;

                                    }

                                    break;
                                }
                            case "<=":
                                {
                                    // Same rules as '<', but equality also counts as true.
                                    object y = stack.Pop(), x = stack.Pop();
                                    switch (y.GetType().ToString())
                                    {
                                        case "System.DateTime":
                                            {
                                                DateTime y1 = (DateTime)y, x1 = (DateTime)x;
                                                stack.Push(x1 <= y1 ? 1m : 0m);
                                            }
                                            break;
                                        default:
                                            {
                                                decimal y1 = (decimal)y, x1 = (decimal)x;
                                                stack.Push(x1 <= y1 ? 1m : 0m);
                                            }
                                            break;

                                    }

                                    break;
                                }
                            case ">=":
                                {
                                    // Same rules as '>', but equality also counts as true.
                                    object y = stack.Pop(), x = stack.Pop();
                                    switch (y.GetType().ToString())
                                    {
                                        case "System.DateTime":
                                            {
                                                DateTime y1 = (DateTime)y, x1 = (DateTime)x;
                                                stack.Push(x1 >= y1 ? 1m : 0m);
                                            }
                                            break;
                                        default:
                                            {
                                                decimal y1 = (decimal)y, x1 = (decimal)x;
                                                stack.Push(x1 >= y1 ? 1m : 0m);
                                            }
                                            break;
                                    }
                                    break;
                                }
                            case "<>":
                                {
                                    object y = stack.Pop(), x = stack.Pop();
                                    // '<>' and '=' add a string case that compares with ordinal
                                    // string equality. Literals are upper-cased when read, so
                                    // "^abc" and "^ABC" compare as equal.
                                    switch (y.GetType().ToString())
                                    {
                                        case "System.DateTime":
                                            {
                                                DateTime y1 = (DateTime)y, x1 = (DateTime)x;
                                                stack.Push(x1 != y1 ? 1m : 0m);
                                            }
                                            break;
                                        case "System.String":
                                            {
                                                string y1 = y.ToString(), x1 = x.ToString();
                                                stack.Push(x1 != y1 ? 1m : 0m);
                                            }
                                            break;
                                        default:
                                            {
                                                decimal y1 = (decimal)y, x1 = (decimal)x;
                                                stack.Push(x1 != y1 ? 1m : 0m);
                                            }
                                            break;
                                    }
                                    break;
                                }
                            case "=":
                                {
                                    // Mirrors '<>' case by case, pushing 1m when the operands
                                    // match.
                                    object y = stack.Pop(), x = stack.Pop();
                                    switch (y.GetType().ToString())
                                    {
                                        case "System.DateTime":
                                            {
                                                DateTime y1 = (DateTime)y, x1 = (DateTime)x;
                                                stack.Push(x1 == y1 ? 1m : 0m);
                                            }
                                            break;
                                        case "System.String":
                                            {
                                                string y1 = y.ToString(), x1 = x.ToString();
                                                stack.Push(x1 == y1 ? 1m : 0m);
                                            }
                                            break;
                                        default:
                                            {
                                                decimal y1 = (decimal)y, x1 = (decimal)x;
                                                stack.Push(x1 == y1 ? 1m : 0m);
                                            }
                                            break;
                                    }
                                    break;
                                }
                            case "&":
                                {
                                    // Any nonzero value counts as true, and the result is
                                    // normalized to 1m or 0m. For example "2 3 & " gives 1, and "0
                                    // 3 & " gives 0.
                                    decimal y = (decimal)stack.Pop(), x = (decimal)stack.Pop();
                                    stack.Push((y != 0 && x != 0) ? 1m : 0m);
                                    break;
                                }
                            case "|":
                                {
                                    decimal y = (decimal)stack.Pop(), x = (decimal)stack.Pop();
                                    // Same normalization as '&': the result is 1m if either
                                    // operand is nonzero.
                                    stack.Push((y != 0 || x != 0) ? 1m : 0m);
                                    break;
                                }
                            default:
                                throw new ApplicationException("Token incorrecto " + token);
                        }
                    }
                    // Moves past the space just consumed, so the next search starts at the
                    // following token.
                    tIndex = tIndexNext + 1;
                    tIndexNext = expression.IndexOf(' ', tIndex);
                }

                // Only the top entry becomes the result; anything left beneath it is ignored. An
                // empty stack keeps ret at 0. The top must be a decimal, so a formula ending in a
                // date or string fails the cast.
                if (stack.Count > 0)
                {
                    // Factor codes found in _conceptosRedondear are rounded with method 5 and
                    // their mapped value. All other factors use the shared _metodoRedondeo and
                    // _decRedondeo.
                    if (_conceptosRedondear.ContainsKey(_codFactor))
                        ret = Util.Redondeo((decimal)stack.Pop(), 5, _conceptosRedondear[_codFactor]);
                    else
                        ret = Util.Redondeo((decimal)stack.Pop(), (int)_metodoRedondeo, _decRedondeo);
                }
                // The log entry is written only after a successful evaluation, carrying the factor
                // code and the rounded value. An exception anywhere above skips InsertarLog
                // entirely.
                if (logActivo)
                {
                    ((PrestacionStack)stack).CodConcepto = _codFactor;
                    ((PrestacionStack)stack).ValorFinal = ret;
                    InsertarLog((PrestacionStack)stack);
                }

                return ret;

            }
            catch (Exception exp)
            {
                // Every exception becomes a plain Exception whose message starts with the factor
                // code. The original exception is not attached as inner, so callers see only its
                // message, not its type or stack trace.
                throw new Exception("Error evaluando la formula del factor " + _codFactor + ": " + exp.Message);
            }
        }
        #endregion
    }
}
