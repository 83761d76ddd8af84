/*
 * Turns formula results into payroll liquidation rows, checks and converts formula expressions,
 * and loads the novelty data a process needs. GuardarLiquidacionRetroActivo goes through the
 * formula table in PrioridadDescuento order. It keeps the running totals dTotalIngresos and
 * dTotalEgresos across rows, and before each deduction it checks it against dLimND. It inserts
 * each accepted row through bdLiq and finally writes every entry of Errores as a message. The
 * FormulaExiste/FormulaCalculada/FormulaConValor/FormulaValor/FormulaValorHist/Formula helpers
 * each look a concept up by key in dtFormulas. InfixToPostfix uses GetPrecedence, IsSymbolChar and
 * the iNumParam arity table to turn an infix expression into space-separated postfix tokens.
 * CargarNovedades fills bdLiq's novelty tables according to the process type, and
 * ValidarReglaConcepto evaluates a stored rule through InfringeCondicion.
 */
using System;
using System.Collections;
using System.Data;
using EvbeLio.CL.BD;
using EvbeLio.CL.Modelo;
using EvbeLio.HG.Modelo;
using EVROLIN.HG.Comun;

namespace EvbeLio.CL.Proceso
{
    public partial class EvaluadorProPrc : EVROLIN.HG.Proceso.BasePrc
    {

        /// <summary>
        /// Running totals dTotalIngresos and dTotalEgresos are fields and are not reset here, so
        /// amounts from earlier steps count toward the deduction limit. iSec and iSecMensaje are
        /// also advanced as shared counters.
        /// </summary>
        private void GuardarLiquidacionRetroActivo()
        {
            int i;
            String cv;
            decimal dValor;
            String TipoTran;
            String TipoConcepto;
            bool Guardar;
            bool Proporcional;
            Object RegLiq;
            Object CodConceptoBase;
            // ValorBase is reset again for each saved row below, so a base value never carries
            // over from an earlier concept.
            Object ValorBase = DBNull.Value;
            Object CodSocio = DBNull.Value;
            Object ObsFormula = DBNull.Value;

            // EndLoadData turns index maintenance and constraints back on after a bulk load, so
            // the DataView built next sorts the fully loaded rows.
            bdLiq.TablaFormulacion.EndLoadData();

            // An empty filter keeps every current row, leaving out deleted ones. The ascending
            // sort on PrioridadDescuento means lower priority numbers are handled first and claim
            // room under the deduction limit before higher ones.
            DataView dv = new DataView(bdLiq.TablaFormulacion, "", "PrioridadDescuento", DataViewRowState.CurrentRows);


            for (i = 0; i < dv.Count; i++)
            {
                Guardar = true;

                FormulaLiqDs.FormulacionRow Formula;

                Formula = (FormulaLiqDs.FormulacionRow)dv[i].Row;

                // The shared field sCodConcepto is updated for every row, including those skipped
                // just below.
                sCodConcepto = Formula.CodConcepto;

                // Rows marked "B" produce nothing at all.
                if (Formula.TipoRetAct == "B")
                    continue;

                // Rows marked "L" use their full Valor, skip a zero value, and point RegLiq at
                // sNominaRef. Every other row works with the difference from the historical value
                // instead.
                if (Formula.TipoRetAct == "L")
                {
                    dValor = Formula.Valor;

                    if (dValor == 0)
                        continue;

                    TipoTran = "VN";
                    TipoConcepto = Formula.TipoConcepto;
                    RegLiq = sNominaRef;
                }
                else
                {
                    RegLiq = DBNull.Value;

                    Proporcional = true;
                    // The concept code is searched with single quotes around it, so only an exact
                    // listed code matches. For example, code 12 is not found in the list
                    // '112','13', because "'12'" does not appear in that text.
                    if (Configuracion.sNoPropConcepto.IndexOf("'" + Formula.CodConcepto + "'") >= 0)
                        Proporcional = false;

                    // When proportion is on and the concept is not excluded, the difference is
                    // scaled and then rounded. For example, Valor 1000, ValorHist 600 and
                    // dPropRetroactivo 0.5 give 200 before Util.Redondeo is applied.
                    if (bPropRetroactivo && Proporcional)
                        dValor = Util.Redondeo((Formula.Valor - Formula.ValorHist) * dPropRetroactivo, 1, 1);
                    else
                        dValor = Formula.Valor - Formula.ValorHist;

                    // Differences whose absolute size is at or below the tolerance are dropped.
                    // With a tolerance of 0, only an exact zero difference is dropped.
                    if (Math.Abs(dValor) <= dLimiteDiferenciaRetroactivo)
                        continue;

                    TipoTran = "RJ";
                    TipoConcepto = Formula.TipoConcepto;
                }

                // A negative amount is stored as a positive one with the concept type swapped
                // between "I" and "D" and the transaction type set to "RI". For example, Valor 500
                // against ValorHist 800 gives -300, which is stored as 300 with the opposite type.
                // Types other than "I" and "D" are kept as they are.
                if (dValor < 0)
                {
                    if (TipoConcepto == "I")
                        TipoConcepto = "D";
                    else if (TipoConcepto == "D")
                        TipoConcepto = "I";

                    dValor = Math.Abs(dValor);
                    TipoTran = "RI";
                }

                // The running income total is updated here, after any sign swap, so a negative "D"
                // difference ends up counted as income.
                if (TipoConcepto == "I")
                    dTotalIngresos += dValor;

                if (TipoConcepto == "D")
                {
                    // A deduction is rejected when it would push income minus deductions below
                    // dLimND. For example, I=1000, E=900, V=200 and dLimND=0 give 1000-1100=-100,
                    // so the row is rejected. A rejected row leaves dTotalEgresos unchanged, so a
                    // later, smaller deduction may still fit.
                    if (dTotalIngresos - (dTotalEgresos + dValor) < dLimND)
                    {
                        // Deductions whose priority is at or below dPrioridadDescuentoError must
                        // apply. If one of them fails, the whole method stops with an exception,
                        // and no error messages are written for this pass.
                        if (Formula.PrioridadDescuento <= dPrioridadDescuentoError)
                            throw new System.ApplicationException(string.Format("El descuento {0} de valor {1} no pudo ser aplicado. Revise y vuelva a liquidar.", Formula.CodConcepto, dValor));
                        Guardar = false;
                        // Lower-priority deductions that fail are only recorded in Errores with
                        // type "S" and skipped. They reach the message table in the loop at the
                        // end.
                        Errores.Add(new ErrorEval("S", dCodEmpleado, Formula.CodConcepto, dCodEsquema, iCodFormulaGrupo, string.Format("Precaucion. Concepto no procesado por descuento negativo I={0} E={1} V={2} ", dTotalIngresos, dTotalEgresos, dValor)));
                    }
                    else
                        dTotalEgresos += dValor;
                }

                if (Guardar)
                {
                    ValorBase = DBNull.Value;
                    // When the concept has a base concept, that base must have a nonzero Valor in
                    // dtFormulas, or the liquidation stops. ValorBase becomes the absolute
                    // difference between the base's current and historical values. Otherwise
                    // ValorBase stays DBNull.
                    CodConceptoBase = bdLiq.CodConceptoBase(Formula.CodConcepto);

                    // The else belongs to the inner if. It runs only when a base concept exists
                    // but has no nonzero value; a DBNull base concept skips both branches.
                    if (CodConceptoBase != DBNull.Value)
                        if (FormulaConValor(CodConceptoBase.ToString()))
                            ValorBase = Math.Abs(FormulaValor(CodConceptoBase.ToString()) - FormulaValorHist(CodConceptoBase.ToString()));
                        else
                            throw new System.ApplicationException(string.Format("El concepto base {0} del concepto {1} no se encuentra liquidado. Revise y vuelva a liquidar.", CodConceptoBase.ToString(), Formula.CodConcepto));

                    // The key is built from concept, date, origin, payroll code and the final
                    // positive value. It is computed only for rows that are actually inserted.
                    cv = ClaveLiquidacion(Formula.CodConcepto, Formula.Fecha, iCodProcedencia, sCodNomina, dValor);

                    sCodConcepto = Formula.CodConcepto;
                    // iSec is post-incremented, so each inserted row takes the current number and
                    // the next row gets the following one. The same dValor is passed for both
                    // value arguments.
                    bdLiq.InsertarLiquidacion(Formula.CodConcepto, Formula.Fecha, dCodEsquema, iCodProcedencia, sCodNomina, iSec++, dVinculacionDet, TipoTran, TipoConcepto, iCodProceso, dValor, dValor, dtFechaNomina, dtFechaIniLiq, "P", cv, drVinculacionDet.CodCentroCosto, RegLiq, CodConceptoBase, ValorBase);
                }
            }


            // The view is released once the loop is done; the rows it sorted stay in
            // bdLiq.TablaFormulacion.
            dv.Dispose();
            dv = null;

            // Every entry in Errores is written, including entries added before this method ran.
            // Each message is formatted as "[concept]text" and gets its own iSecMensaje number.
            for (i = 0; i < Errores.Count; i++)
            {
                ErrorEval er = (ErrorEval)Errores[i];
                bdLiq.InsertarMensaje(iCodProceso, iSecMensaje++, er.Tipo, string.Format("[{0}]{1}", er.CodConcepto, er.Error), sCodNomina, "");
            }

        }



        /// <summary>
        /// Returns true when dtFormulas has a row keyed by this code, whether or not that row has a
        /// value yet.
        /// </summary>
        bool FormulaExiste(String CodConcepto)
        {
            FormulaLiqDs.FormulacionRow row;

            row = dtFormulas.FindByCodConcepto(CodConcepto);

            if (row == null)
                return false;

            return true;
        }

        /// <summary>
        /// Stricter than FormulaExiste: the row must exist and its Valor must not be null.
        /// </summary>
        bool FormulaCalculada(String CodConcepto)
        {
            FormulaLiqDs.FormulacionRow row;

            row = dtFormulas.FindByCodConcepto(CodConcepto);
            if (row == null)
                return false;

            if (row.IsValorNull())
                return false;
            return true;

        }

        /// <summary>
        /// Stricter again: the row must exist and have a non-null Valor that is not 0.
        /// GuardarLiquidacionRetroActivo uses this to require that a base concept was actually
        /// liquidated.
        /// </summary>
        bool FormulaConValor(String CodConcepto)
        {
            FormulaLiqDs.FormulacionRow row;

            row = dtFormulas.FindByCodConcepto(CodConcepto);
            if (row == null)
                return false;

            if (row.IsValorNull())
                return false;

            if (row.Valor == 0)
                return false;

            return true;

        }

        /// <summary>
        /// Returns 0 for a missing row or a null value, so a 0 result cannot tell those cases from
        /// a real zero. Use FormulaCalculada to tell them apart.
        /// </summary>
        decimal FormulaValor(String CodConcepto)
        {
            FormulaLiqDs.FormulacionRow row;

            row = dtFormulas.FindByCodConcepto(CodConcepto);
            if (row != null)
            {
                if (!row.IsValorNull())
                    return row.Valor;
            }

            return 0;

        }

        /// <summary>
        /// Unlike FormulaValor, a missing row here raises an error instead of returning 0, since a
        /// retroactive difference needs the historical value.
        /// </summary>
        decimal FormulaValorHist(String CodConcepto)
        {
            FormulaLiqDs.FormulacionRow row;

            row = dtFormulas.FindByCodConcepto(CodConcepto);
            if (row == null)
                throw new System.ApplicationException(string.Format("El concepto {0} no tiene cargado valor historico en retroactivo", CodConcepto));

            return row.ValorHist;
        }

        /// <summary>
        /// Returns the row itself, or null when dtFormulas has no row with that code, so callers
        /// must check for null.
        /// </summary>
        FormulaLiqDs.FormulacionRow Formula(String CodConcepto)
        {
            FormulaLiqDs.FormulacionRow row;

            row = dtFormulas.FindByCodConcepto(CodConcepto);

            return row;
        }


        #region Evaluador formula



        /// <summary>
        /// Characters that may continue an identifier after its first letter: ASCII letters, Ñ,
        /// digits, underscore and dot. So a name like A.B_1 is read as a single symbol.
        /// </summary>
        bool IsSymbolChar(char c)
        {
            if ((c >= 'A' && c <= 'Z') || (c >= 'a' && c <= 'z') || ("Ñ0123456789_.".IndexOf(c) >= 0))
                return true;
            else
                return false;
        }


        /// <summary>
        /// ":" is the unary-minus marker pushed by InfixToPostfix and binds tightest. "^" shares
        /// level 30 with "*" and "/". "(" and "," rank below every operator, and function markers
        /// starting with "@" fall through to 0. Because of this, the operator-popping loops always
        /// stop at a parenthesis, a parameter placeholder or a pending function.
        /// </summary>
        int GetPrecedence(string ch)
        {
            if (ch == ":") return 35;
            else if (ch == "^") return 30;
            else if (ch == "*" || ch == "/") return 30;
            else if (ch == "+" || ch == "-") return 25;
            else if (ch == "<" || ch == ">" || ch == "<=" || ch == ">=" || ch == "<>" || ch == "=") return 20;
            else if (ch == "&" || ch == "|") return 15;
            else if (ch == ",") return 10;
            else if (ch == "(") return 5;
            return 0;
        }


        /// <summary>
        /// Appends postfix tokens, separated by spaces, to whatever sBuffer already holds. Numbers
        /// pass through unchanged, string literals get a "^" prefix, variables "~", functions "@",
        /// and unary minus becomes ":". It returns 0 on success; on failure it returns the
        /// character index where the problem was found and sets m_sErrMsg.
        /// </summary>
        public int InfixToPostfix(String sExpression, ref String sBuffer)
        {
            int i, j;
            string sItem;
            char c;
            int iP;
            EnumState eEstado;
            bool decimalpoint;

            // The stack holds pending operators, "(" entries, "@function" markers and ","
            // placeholders for parameters not yet seen. It grows beyond 30 entries as needed.
            Stack st = new Stack(30);

            // eEstado records what the previous token was, and this decides whether a sign is
            // binary or unary and whether an operand or operator is allowed next. iP counts open
            // parentheses, including function calls that take parameters.
            eEstado = EnumState.NONE;
            iP = 0;

            for (i = 0; i < sExpression.Length; i++)
            {
                c = sExpression[i];

                if (c == '(')
                {
                    // A "(" cannot follow an operand directly, so an implicit product such as 2(3)
                    // is rejected.
                    if (eEstado == EnumState.OPERAND)
                    {
                        m_sErrMsg = "Se espera operador";
                        return (i);
                    }

                    // After a unary sign, "(" is allowed. The ":" marker stays on the stack below
                    // the parenthesis and is output after the group closes.
                    if (eEstado == EnumState.UNARYOP)
                        eEstado = EnumState.OPERATOR;

                    st.Push(c.ToString());
                    iP++;
                }
                else if (c == ')')
                {
                    // ")" must follow an operand, so "()" and "(1+)" are both rejected here.
                    if (eEstado != EnumState.OPERAND)
                    {
                        m_sErrMsg = "Se espera operando";
                        return (i);
                    }

                    if (iP == 0)
                    {
                        m_sErrMsg = "Paréntesis derecho sin correspondiente izquierdo";
                        return (i);
                    }

                    sItem = (string)st.Pop();

                    // Operators are popped into the output until the matching "(" or function
                    // marker is reached. A "," met on the way is a leftover placeholder, which
                    // means the function got fewer arguments than iNumParam declares.
                    while (sItem != "(" && sItem[0] != '@')
                    {

                        if (sItem == ",")
                        {
                            m_sErrMsg = "Faltan parámetros ";
                            return (i);
                        }

                        sBuffer = sBuffer + sItem + " ";
                        sItem = (String)st.Pop();
                    }

                    // A function marker is written after its arguments, which gives the postfix
                    // call form. A plain "(" is simply dropped.
                    if (sItem[0] == '@')
                        sBuffer = sBuffer + sItem + " ";

                    iP--;
                }
                else if (c == '"')
                {
                    // A quoted literal becomes a single operand token "^text". The characters ~,
                    // @, ^ and space are removed from the text so it cannot clash with token
                    // prefixes or the space separator. A missing closing quote is an error.
                    if (eEstado == EnumState.OPERAND)
                    {
                        m_sErrMsg = "Se espera operador";
                        return (i);
                    }

                    sItem = '^'.ToString();
                    i++;

                    if (!(i < sExpression.Length))
                    {
                        m_sErrMsg = "Se espera \"";
                        return (i);
                    }

                    c = sExpression[i];
                    while (c != '"')
                    {
                        if (c != '~' && c != '@' && c != '^' && c != ' ')
                            sItem += c.ToString();

                        i++;

                        if (!(i < sExpression.Length))
                        {
                            m_sErrMsg = "Se espera \"";
                            return (i);
                        }

                        c = sExpression[i];
                    }

                    sBuffer = sBuffer + sItem + " ";
                    eEstado = EnumState.OPERAND;
                }
                else if (c == '<' || c == '>' || c == '=' || c == '&' || c == '|')
                {
                    if (eEstado != EnumState.OPERAND)
                    {
                        m_sErrMsg = "Se espera operando";
                        return (i);
                    }

                    // "<>", "<=" and ">=" are read as two-character operators; "=", "&" and "|"
                    // are always single characters.
                    sItem = c.ToString();
                    if (i + 1 < sExpression.Length)
                    {

                        c = sExpression[i + 1];
                        if (sItem[0] == '<')
                        {
                            if (c == '>' || c == '=')
                            {
                                sItem += c.ToString();
                                i++;
                            }
                        }
                        else if (sItem[0] == '>' && c == '=')
                        {
                            sItem += c.ToString();
                            i++;
                        }
                    }

                    // Operators of equal or higher precedence are popped first, so operators of
                    // the same level are applied left to right. For example, 1<2&3 outputs "1 2 <"
                    // before "&" is pushed.
                    while (st.Count > 0)
                    {
                        if (GetPrecedence((string)st.Peek()) < GetPrecedence(sItem))
                            break;
                        sBuffer = sBuffer + st.Pop() + " ";
                    }

                    st.Push(sItem);
                    eEstado = EnumState.OPERATOR;
                }
                else if (c == '+' || c == '-' || c == '*' || c == '/' || c == '^')
                {

                    // After an operand, these characters are binary operators and use the same
                    // left-to-right popping as above.
                    if (eEstado == EnumState.OPERAND)
                    {
                        while (st.Count > 0)
                        {
                            if (GetPrecedence((string)st.Peek()) < GetPrecedence(c.ToString()))
                                break;
                            sBuffer = sBuffer + st.Pop() + " ";
                        }
                        st.Push(c.ToString());
                        eEstado = EnumState.OPERATOR;
                    }
                    else
                    {
                        // A second sign right after a unary sign, as in --1, is rejected.
                        if (eEstado == EnumState.UNARYOP)
                        {
                            m_sErrMsg = "Se espera operando";
                            return (i);
                        }

                        // A unary minus pushes ":" so it applies after the operand that follows. A
                        // unary plus is ignored. "*", "/" and "^" are not allowed where an operand
                        // is expected.
                        if (c == '-')
                        {
                            st.Push(":".ToString());
                            eEstado = EnumState.UNARYOP;
                        }
                        else if (c == '+')
                        {
                            eEstado = EnumState.UNARYOP;
                        }
                        else
                        {
                            m_sErrMsg = "Se espera operando";
                            return (i);
                        }
                    }
                }
                else if (c >= '0' && c <= '9')
                {
                    if (eEstado == EnumState.OPERAND)
                    {
                        m_sErrMsg = "Se espera operador";
                        return (i);
                    }

                    sItem = "";
                    decimalpoint = false;
                    // Digits and dots are gathered into one number; a second dot is an error. The
                    // loop stops on the first character that does not belong to the number.
                    while ((c >= '0' && c <= '9') || c == '.')
                    {
                        if (c == '.')
                        {
                            if (decimalpoint)
                            {
                                m_sErrMsg = "Operando contiene múltiples puntos decimales";
                                return (i);
                            }
                            decimalpoint = true;
                        }

                        sItem += c.ToString();
                        i++;
                        if (!(i < sExpression.Length))
                        {
                            break;
                        }
                        c = sExpression[i];
                    }

                    // Steps back one position so the outer loop's increment lands on the character
                    // that ended the number.
                    i--;

                    if (sItem == ".")
                    {
                        m_sErrMsg = "Operando inválido";
                        return (i);
                    }

                    sBuffer = sBuffer + sItem + " ";
                    eEstado = EnumState.OPERAND;
                }
                else if (c <= ' ')
                {
                    // Any run of control characters or spaces is skipped in one pass, leaving i on
                    // the last blank.
                    while (i < sExpression.Length - 1 && sExpression[i + 1] <= ' ')
                        i++;
                }
                else if (c == ',')
                {
                    // A comma closes one argument. It flushes operators down to the nearest ","
                    // placeholder and consumes that placeholder.
                    if (eEstado != EnumState.OPERAND)
                    {
                        m_sErrMsg = "Se espera operando";
                        return (i);
                    }

                    if (st.Count == 0)
                    {
                        m_sErrMsg = "Caracter no valido";
                        return (i);
                    }

                    sItem = (string)st.Pop();

                    while (sItem != ",")
                    {

                        // Reaching "@" or "(" before a placeholder means the function already has
                        // all its declared arguments, or that the comma is not inside a function
                        // call.
                        if (sItem[0] == '@' || sItem[0] == '(')
                        {
                            m_sErrMsg = "Muchos Parametros funcion o falta funcion " + sItem.Substring(1);
                            return (i);
                        }

                        sBuffer = sBuffer + sItem + " ";
                        if (st.Count == 0)
                        {
                            m_sErrMsg = "Caracter no valido";
                            return (i);
                        }
                        sItem = (String)st.Pop();
                    }

                    eEstado = EnumState.OPERATOR;
                }
                else if ((c >= 'A' && c <= 'Z') || (c >= 'a' && c <= 'z'))
                {
                    // An identifier starts with a letter and continues while IsSymbolChar holds.
                    // Only plain spaces after it are skipped before checking for "(".
                    if (eEstado == EnumState.OPERAND)
                    {
                        m_sErrMsg = "Se espera operador";
                        return (i);
                    }

                    sItem = c.ToString();
                    i++;

                    if (i < sExpression.Length)
                    {
                        c = sExpression[i];
                        while (IsSymbolChar(c))
                        {
                            sItem += c.ToString();
                            i++;
                            if (!(i < sExpression.Length))
                            {
                                break;
                            }
                            c = sExpression[i];

                        }
                    }

                    while (c == ' ')
                    {
                        i++;
                        if (!(i < sExpression.Length))
                        {
                            break;
                        }
                        c = sExpression[i];
                    }

                    if (c == '(')
                    {
                        // iNumParam gives the function's argument count, or -1 if the name is not
                        // known. The name is compared ignoring case.
                        j = iNumParam(sItem);

                        if (j == -1)
                        {
                            m_sErrMsg = "Función " + sItem + " no soportada";
                            return (i);
                        }

                        sItem = "@" + sItem;

                        // A function with no parameters must be written as name() (blanks allowed
                        // inside). It is written out at once as an operand.
                        if (j == 0)
                        {
                            i++;

                            if (i < sExpression.Length)
                            {
                                c = sExpression[i];
                                while (c <= ' ')
                                {
                                    i++;
                                    if (!(i < sExpression.Length))
                                    {
                                        break;
                                    }
                                    c = sExpression[i];
                                }
                            }
                            if (c == ')')
                            {
                                sBuffer = sBuffer + sItem + " ";
                                eEstado = EnumState.OPERAND;
                            }
                            else
                            {
                                m_sErrMsg = "Se espera )";
                                return (i);
                            }
                        }
                        else
                        {
                            // For a function with j parameters, the marker goes on the stack with
                            // j-1 "," placeholders above it. For example, max(1,2) pushes "@max"
                            // and one ",". The comma consumes that placeholder, and ")" then
                            // outputs "1 2 @max".
                            iP++;
                            st.Push(sItem);
                            eEstado = EnumState.OPERATOR;

                            for (int l = 1; l < j; l++)
                                st.Push(",");
                        }
                    }
                    else
                    {
                        // A name not followed by "(" is a variable, written with a "~" prefix.
                        // Stepping back makes the outer loop reprocess the character that ended
                        // the name.
                        sBuffer = sBuffer + "~" + sItem + " ";

                        eEstado = EnumState.OPERAND;
                        i--;
                    }
                }
                else
                {
                    m_sErrMsg = "Caracter no esperado";
                    return (i);
                }
            }

            // At the end of the text, a trailing operator or unmatched "(" is an error, reported
            // at index sExpression.Length. Otherwise, whatever operators remain on the stack are
            // appended.
            if (eEstado == EnumState.OPERATOR || eEstado == EnumState.UNARYOP)
            {
                m_sErrMsg = "Se espera operando";
            }
            else if (iP > 0)
            {
                m_sErrMsg = "Se espera )";
            }
            else
            {
                while (st.Count > 0)
                    sBuffer = sBuffer + st.Pop() + " ";

                return (0);
            }
            return (i);
        }

        #endregion

        #region Novedades

        /// <summary>
        /// Gives the argument count InfixToPostfix expects for each supported function, comparing
        /// names in lower case. 0 means the function must be called with empty parentheses, and -1
        /// marks any name not listed here.
        /// </summary>
        int iNumParam(string Funcion)
        {
            switch (Funcion.ToLower())
            {
                case "novedad":
                case "novperiodica":
                case "novocasional":
                case "novperiodicasuspendida":
                case "basicoencargonovocasional":
                    return (0);

                case "si":
                    return (3);

                case "min":
                case "max":
                    return (2);

                case "suma":
                    return (2);

                case "tbt":
                    return (6);

                case "tbl":
                    return (5);

                case "basicopromedio":
                case "gradohoranovocasional":
                    return (1);

                case "difdias30":
                case "difdias":
                case "diassinpagonovp":
                case "diasfraccionnovp":
                    return (2);

                case "infoadicional":
                    return (2);

                case "fechaultimopago":
                    return (1);

                case "salariopromedio":
                    return (0);

                case "redondeo":
                    return (3);

                case "year":
                case "mes":
                case "dia":
                    return (1);

                case "valorconcepto":
                    return (3);

                case "adicionfecha":
                case "diffecha":
                    return (3);

                case "sumadias30":
                    return (2);

                case "periodocumplido":
                case "valorultpagodesde":
                    return (2);

                case "basicofecha":
                case "basicoencargo":
                    return (1);

                case "porcarp":
                    return (0);

                case "fechaultimodia":
                    return (1);

                case "valorultimopago":
                case "ultimopagohist":
                case "valorultpagoliq":
                    return (1);

                case "centrocosto":
                    return (1);

                case "porcrtefte":
                    return (1);

                case "valormes":
                    return (1);

                case "valormesempleado":
                    return (1);

                case "valormesindep":
                    return (1);

                case "valormesliq":
                    return (1);

                case "valormesliqprocedencia":
                    return (2);

                case "rango":
                    return (2);

                case "valormesh":
                    return (2);

                case "promconcepto":
                    return (4);

                case "sumaf":
                case "sumahist":
                    return (3);

                case "sumavalorsustituto":
                    return (0);

                case "novedadc":
                case "valoractual":
                    return (1);

                case "mesescompletos":
                    return (1);

                case "fondo":
                    return (1);

                case "promnovper":
                    return (2);

                case "fecha":
                    return (3);

                case "tablavalores":
                    return (2);

                case "cerosineg":
                    return (1);

                case "valor":
                    return (1);

                case "sumaing":
                case "sumaegr":
                    return (0);

                case "sumagrupo":
                    return (3);

                case "procrtefte":
                    return (0);

                case "valortablartefte":
                    return (1);

                case "ciudad":
                    return (0);

                case "sexo":
                    return (0);

                case "ultimodia":
                    return (0);

                case "ultimodialiq":
                    return (0);

                case "fechainivacbase":
                    return 0;

                case "novper":
                    return 2;

                case "alerta":
                    return 3;

                case "funcion":
                    return 1;

                case "diashabiles":
                    return 2;

                case "sumanominahist":
                    return 2;

                case "promingc":
                    return 2;

                case "parametrofecha":
                    return 2;

                case "periodocumplidofecha":
                    return 3;

                case "vinc":
                    return 1;

                case "ingreajustegrupo":
                    return 1;

                case "reajustegrupo":
                    return 3;

                case "vincdet":
                    return 1;

                case "sumahistnominafecha":
                    return 5;

                case "potenciafuncion":
                    return 2;

                case "sumahistnominafechaxemp":
                    return 5;

                case "residuo":
                    return 2;

                case "porctablaretencion":
                    return 2;

                case "sfmetodoredondeo":
                    return 2;

                case "difdiasfraccion":
                    return 2;

                case "variableesquema":
                    return 2;

                case "sinulo":
                    return 3;

                case "incbas":
                    return 1;

                case "sumahnominafecha":
                    return 5;

                case "sumahistnomina":
                    return 5;

                case "sumaempfecha":
                    return 4;

                case "sumanominaconcepto":
                    return 1;

                case "basicopromediofecha":
                    return 2;

                case "contadordiafecha":
                    return 3;

                case "colfam":
                    return 4;

                case "cuporetiro":
                    return 0;

                case "difdiassusret":
                    return 0;

                case "valorpagobeneficios":
                    return 0;

                case "conceptosaldo":
                    return 0;

                case "saldo":
                    return 0;

                case "verificarsaldo":
                    return 1;

                case "manejasaldo":
                    return 0;

                case "contrato":
                    return 1;

                case "contadordiafechaefectiva":
                    return 1;

                case "basicocargo":
                    return 1;

                case "diashabilescalendario":
                    return 1;

                case "ingbasecotizavac":
                    return 4;

                case "ingbasecotizaincap":
                    return 4;

                case "novperlimitevalortotal":
                    return 1;

                case "cvacld":
                    return 1;

                case "pvacns":
                    return 1;

                case "pvnpt":
                    return 1;

                case "prombasico":
                    return 0;

                case "afiliacionterceraparte":
                    return 0;

                case "cargomatriz":
                    return 0;

                case "tiempoelraliaeriodo":
                    return 0;

                case "valorprestacioncesantias":
                    return 0;

                case "valorpagocesantias":
                    return 0;

                case "valorsaldocesantias":
                    return 0;

                case "valorpagofna":
                    return 0;

                case "novedadfomag":
                    return 0;

                case "novedadfomagfactor":
                    return 1;

                case "pensionadocolumna":
                    return 1;
                case "pensionado":
                    return 1;
                case "pensioncolumna":
                    return 1;
                case "ingresosgp":
                    return 1;
                case "ingresorp":
                    return 1;
                case "descuentosgp":
                    return 4;
                case "descuentorp":                
                    return 4;
                case "pensionmesada14":
                case "pensionmesadaatrasada":
                case "pensionmesada14atrasada":
                case "pensionmesadasuspendida":
                case "pensionmesada14suspendida":
                case "pensiondevolucion":
                case "novperiodicafomag":
                case "requiereescolaridad":
                case "pensionvalorrecuperacion":
                case "pensionrecuperacionxsuspension":                

                    return 0;
                case "pensionretroactivoentrevinculaciones":
                case "pensiondevolucionconceptopadre":                
                case "novperiodicafomagfactor":
                case "pensionvalorrecuperacionneto":                
                    return 1;
                case "eshistoricovacinicial":                   
                    return 2;
                case "basevacinicial":                
                    return 2;
                case "aumentomesada":
                    return 0;
                case "sumaingempleado":
                    return 0;
                case "cargofechaocasional":
                    return 1;
                case "sumaemolumentosnominafechaxemp":
                    return 6;
                case "sumanominafecha":
                    return 5;
                case "promgrupoc":
                    return 3;
                default:
                    return -1;
            }
        }



        #region CargarNovedades

        private void CargarNovedades()
        {
            LiquidacionDs.NovPeriodicaRow dr;
            bool con;

            // con is true only when iCodProceso equals the enum value 29, and it is passed as a
            // flag to the load calls that accept it.
            con = (iCodProceso == (enumProcesoL)29);

            DataTable dtAuxiliar = null;

            // dtAuxiliar is filled only for a partial run of a retroactive process, and is handed
            // to the periodic-novelty loads in that case. Otherwise it stays null and is not
            // passed.
            if (EsProcesoParcial && EsProcesoRetroactivos(ProcesoPrincipal.Proceso))
            {
                dtAuxiliar = bdLiq.ObtenerFechasConceptoHistorico(CS_VACNS, dtFechaIniLiq, dtFechaFinLiq, "H");
            }

            // All processes except Vacaciones, Cesantias and PrimaServivios take this branch.
            // Those three use the esquema-based loads in the else branch.
            if (iCodProceso != enumProcesoL.Vacaciones && iCodProceso != enumProcesoL.Cesantias && iCodProceso != enumProcesoL.PrimaServivios)
            {
                //Cargar Novedades Ocasionales
                if (EsProcesoParcial && EsProcesoRetroactivos(ProcesoPrincipal.Proceso))
                {
                    // In a partial retroactive run, the loads take the status list 'H','R' and
                    // include the reliquidation flag.
                    bdLiq.CargarNovOcasional("'H','R'", dtFechaIniLiq, dtFechaFinLiq, con, EsProcesoReliquidaciones(ProcesoPrincipal.Proceso));
                    // Because ?: binds more loosely than &&, the end date comes from
                    // ReliquidacionVinculacion only for a reliquidation that is not a LiqDef
                    // reliquidation. Every other case uses RetroactivoVinculacion.FechaFin.
                    bdLiq.CargarNovPeriodica("'H','R'", dtFechaIniLiq, dtFechaFinLiq, con, EsProcesoReliquidaciones(ProcesoPrincipal.Proceso) && !EsProcesoReliquidacionLiqDef(ProcesoPrincipal.Proceso) ? this.ReliquidacionVinculacion.FechaFin : this.RetroactivoVinculacion.FechaFin, dtAuxiliar);
                }
                else
                {
                    // In normal runs, the status list is 'R', with 'E' added when the process is a
                    // simulation.
                    bdLiq.CargarNovOcasional(EsProcesoSimulacion ? "'R','E'" : "'R'", dtFechaIniLiq, dtFechaFinLiq, con);
                    bdLiq.CargarNovPeriodica(EsProcesoSimulacion ? "'R','E'" : "'R'", dtFechaIniLiq, dtFechaFinLiq, con);
                }

                int iRow = 0;
                // Balances are set up for each periodic novelty that has both ValorTotal and
                // ValorAcumulado. This must run after CargarNovPeriodica has filled the table.
                while (iRow < bdLiq.dsLiquidacion.Tables["NovPeriodica"].Rows.Count)
                {
                    dr = (LiquidacionDs.NovPeriodicaRow)bdLiq.dsLiquidacion.Tables["NovPeriodica"].Rows[iRow];
                    if (!dr.IsValorTotalNull() && !dr.IsValorAcumuladoNull())
                    {
                        //se inicializan los saldos anticipadamente

                        InicializarSaldo(dr.CodConcepto);
                    }
                    iRow += 1;
                }

                //Cargar Novedades Periodicas              
                if (EsProcesoParcial && EsProcesoRetroactivos(ProcesoPrincipal.Proceso))
                    bdLiq.CargarNovPeriodicaDias30("'H','R'", dtFechaIniLiq, dtFechaFinLiq, con, EsProcesoReliquidaciones(ProcesoPrincipal.Proceso) ? this.ReliquidacionVinculacion.FechaFin : this.RetroactivoVinculacion.FechaFin, dtAuxiliar);
                else
                    bdLiq.CargarNovPeriodicaDias30(EsProcesoSimulacion ? "'R','E'" : "'R'", dtFechaIniLiq, dtFechaFinLiq, con);

                //Reajuste
                if (sCodConceptoGrupo == "NOMINA" || sCodConceptoGrupo == "LIQDEF")
                {
                    // Reajuste rows are loaded only for the NOMINA and LIQDEF concept groups: the
                    // normal loader outside partial retroactive runs, and the retro loader with
                    // "R" inside them.
                    if (!(EsProcesoParcial && EsProcesoRetroactivos(ProcesoPrincipal.Proceso)))
                        bdLiq.CargarNovReajuste(EsProcesoSimulacion ? "'R','E'" : "'R'", dtFechaIniLiq, dtFechaFinLiq);

                    if (EsProcesoParcial && EsProcesoRetroactivos(ProcesoPrincipal.Proceso))
                        bdLiq.CargarNovReajusteRetro("R", dtFechaIniLiq, dtFechaFinLiq);
                }

                // bHayReajuste reflects whatever rows the NovReajuste table holds at this point,
                // whichever loader filled it.
                bHayReajuste = false;
                if (bdLiq.dsLiquidacion.Tables["NovReajuste"].Rows.Count > 0)
                    bHayReajuste = true;

                LiquidacionDs.NovReajusteRow NovReajuste;
                // Rows of class "RI" have their concept type swapped: "I" becomes "D" with
                // PrioridadDescuento 2, and "D" becomes "I" with priority 0. Rows of any other
                // class are left unchanged.
                for (int iReajuste = 0; iReajuste < bdLiq.dsLiquidacion.Tables["NovReajuste"].Rows.Count; iReajuste++)
                {
                    NovReajuste = (LiquidacionDs.NovReajusteRow)bdLiq.dsLiquidacion.Tables["NovReajuste"].Rows[iReajuste];
                    if (NovReajuste.TipoConcepto == "I")
                    {
                        if (NovReajuste.ClaseConcepto == "RI")
                        {
                            NovReajuste.TipoConcepto = "D";
                            NovReajuste.PrioridadDescuento = 2;
                        }
                    }
                    else if (NovReajuste.TipoConcepto == "D")
                        if (NovReajuste.ClaseConcepto == "RI")
                        {
                            NovReajuste.TipoConcepto = "I";
                            NovReajuste.TipoConcepto = "I";
                            NovReajuste.PrioridadDescuento = 0;
                        }
                }
            }
            else
            {
                // Vacaciones, Cesantias and PrimaServivios always include 'H' in the status list,
                // add 'E' in simulation, and load by dCodEsquema instead of con.
                bdLiq.CargarNovOcasional(EsProcesoSimulacion ? "'H','R','E'" : "'H','R'", dtFechaIniLiq, dtFechaFinLiq, dCodEsquema);
                bdLiq.CargarNovPeriodica(EsProcesoSimulacion ? "'H','R','E'" : "'H','R'", dtFechaIniLiq, dtFechaFinLiq, dCodEsquema);
                bdLiq.CargarNovPeriodicaDias30(EsProcesoSimulacion ? "'H','R','E'" : "'H','R'", dtFechaIniLiq, dtFechaFinLiq, dCodEsquema);
            }

            // Cargar Ausencias
            bdLiq.CargarAusencias(dtFechaIniLiq, dtFechaFinLiq);

            // CargarVacacionesDiasTomarDiasEfectivamenteLaborados
            bdLiq.CargarVacacionesTomarDiasEfectivamenteLaborados(dtFechaIniLiq, dtFechaFinLiq, con, "'E'");
        }


        #endregion

        #endregion



        /// <summary>
        /// Evaluates the expression and reports an infringement only when the result is exactly 0;
        /// any nonzero result counts as satisfied.
        /// </summary>
        public bool InfringeCondicion(String Expresion)
        {
            Object Variable1 = (Object)DBNull.Value;
            Object Variable2 = (Object)DBNull.Value;
            decimal dResultado = 0;
            dResultado = DoEvaluate(Expresion, Variable1);
            if (dResultado == 0)
                return true;
            else
                return false;
        }

        #region "ValidaciónConceptos"

        /// <summary>
        /// Reads the rule expression and message for the concept. An empty expression means there
        /// is no rule. Otherwise the value is registered as the symbol VALOR, so the expression can
        /// refer to it as a variable. If the expression evaluates to 0, the stored message is
        /// raised as an exception.
        /// </summary>
        public void ValidarReglaConcepto( string CodConcepto, decimal Valor )
        {
            string sExpresion = "";
            string sMensaje = "";
            using( UtilCLBD dbUtilCL = new UtilCLBD( Motor ) )
            {
                dbUtilCL.ReglaValidacion( CodConcepto, ref sExpresion, ref sMensaje );
                if( sExpresion != "" )
                {
                    AgregarSimbolo( "VALOR", Valor );
                    if( InfringeCondicion( sExpresion ) )
                        throw new System.ApplicationException( sMensaje );
                }
            }
        }
        #endregion
    }
}
