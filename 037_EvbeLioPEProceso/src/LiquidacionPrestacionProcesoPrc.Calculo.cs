/*
 * Drives the liquidation of one prestación. Calcular loads the prestación and its pension,
 * auxilio, OT and fallo records into instance fields, derives the kind flags from which records
 * exist, and validates the required dates. It picks the formula list through the ObtenerCodTipo*
 * helpers and ObtenerFechaFinLiquidacion, which read those flags and records, so they only give
 * meaningful results inside Calcular. It then re-creates the liquidation header, evaluates each
 * formula in priority order, stores positive results as detail rows, and can return the
 * calculation log as a base64 data URI. InfixToPostfix turns formula text into space-separated
 * postfix tokens using GetPrecedence, IsSymbolChar and iNumParam, while GuardarLiquidacionHistoria
 * copies the current liquidation into history on its own.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.CL.BD;
using EvbeLio.CL.Modelo;
using EvbeLio.FM.BD;
using EvbeLio.PE.BD;
using EvbeLio.PE.Modelo;
using EvbeLio.PP.BD;
using EvbeLio.PP.Modelo;
using FendaNo.Modelo.PE;
using AuxilioSolicitanteExterno_MPE = EvbeLio.PE.Modelo.AuxilioSolicitanteExterno_MPE;
using Auxilio_MPE = EvbeLio.PE.Modelo.Auxilio_MPE;
using PrestacionFactorManual_MPE = EvbeLio.PE.Modelo.PrestacionFactorManual_MPE;
using PrestacionOT_VPE = EvbeLio.PE.Modelo.PrestacionOT_VPE;
using Log_M = FendaNo.Modelo.PE.TO.Log_M_TO;
using MimeTypes = FendaNo.Comun.MimeTypes;

namespace EvbeLio.PE.Proceso
{
    public partial class LiquidacionPrestacionProcesoPrc : BasePrc
    {
        // Los campos están en LiquidacionPrestacionProcesoPrc.cs; CalculoExitoso, ErrorCalculo y m_sErrMsg en LiquidacionPrestacionProcesoPrc.CesantiasValores.cs.

        /// <summary>
        /// Inicia el calculo
        /// 1. Seleccionar la prestación
        /// 2. Liquidar cada uno de los factores de la prestación
        /// </summary>
        public string Calcular(decimal codPrestacion, Log_M log = null, CalcularIntereses_M intereses = null)
        {
            // A data URI with the log is returned only when the run succeeds and a file log was
            // requested. On any exception the error text goes to ErrorCalculo, CalculoExitoso
            // becomes false and the method returns an empty string, so callers must check
            // CalculoExitoso rather than the return value.
            try
            {
                #region Datos básicos
                // Each Seleccionar call is keyed by the same codPrestacion; a record that comes
                // back null simply leaves its kind flag below false.
                _prestacion = _liquidacionPrestacionProcesoBD.SeleccionarPrestacion(codPrestacion);
                _prestacionInfo = _liquidacionPrestacionProcesoBD.SeleccionarPrestacionInfo(codPrestacion);
                _prestacionPension = _liquidacionPrestacionProcesoBD.SeleccionarPrestacionPension(codPrestacion);
                _prestacionOT = _liquidacionPrestacionProcesoBD.SeleccionarPrestacionOT(codPrestacion);
                _auxilio = _liquidacionPrestacionProcesoBD.SeleccionarPrestacionAuxilio(codPrestacion);
                _auxilioSolicitanteExterno = _liquidacionPrestacionProcesoBD.SeleccionarAuxilioExterno(codPrestacion);
                _auxilioPensionAsociada = _liquidacionPrestacionProcesoBD.SeleccionarAuxilioPensionAsociada(codPrestacion);
                _fallo = _liquidacionPrestacionProcesoBD.SeleccionarFallo(codPrestacion);

                _esPension = _prestacionPension != null;
                _esAuxilio = _auxilio != null;
                _esOT = _prestacionOT != null;
                // _esFallo needs both the fallo record and its PrestacionFallo member; the
                // null-conditional keeps a missing fallo record from throwing.
                _esFallo = _fallo?.PrestacionFallo != null;

                _codEmpleado = _prestacion.CODEMPLEADO;
                _codPrestacion = codPrestacion;
                _fechaRetiro = ObtenerFechaRetiro();
                _log = log;
                // The log writer wraps an in-memory stream. ObtenerArchivo flushes and reads it at
                // the end, and the finally block disposes both whatever the outcome.
                _ms = new System.IO.MemoryStream();
                _sw = new System.IO.StreamWriter(_ms);
                // The detail is looked up only when both parts of its two-part key have a value.
                if (_prestacionInfo.NUMVINCULACION.HasValue && _prestacionInfo.VINCULACIONDET.HasValue)
                {
                    using (var vinculacionDetBD = new VinculacionDetBD(Motor))
                    {
                        _vinculacionDet = vinculacionDetBD.SeleccionarModelo(_prestacionInfo.NUMVINCULACION.Value, _prestacionInfo.VINCULACIONDET.Value);
                    }
                }
                // ObtenerOT is called only for OT prestaciones and before the next line reads
                // _prestacionPensionadoFallo. The other OT flags used below (_esOTPen, _esOTCes,
                // _esOTAux) are not assigned in this method.
                if (_esOT)
                    ObtenerOT();

                _esOTFalloPen = _prestacionPensionadoFallo?.prestacionOTPensionado != null;

                // At least one of the four base kinds must hold. An unsupported kind stops the run
                // before anything is cleared or written.
                if (!_esPension && !_esAuxilio && !_esOT && !_esFallo)
                    throw new ApplicationException("El sistema no soporta este tipo de prestación");
                // new DateTime(1, 1, 1) equals DateTime.MinValue, the default of an unset
                // non-nullable date, so it is treated as a missing status date.
                if (_esPension && _prestacionPension.FECHASTATUS == new DateTime(1, 1, 1))
                    throw new ApplicationException("No puede liquidar una prestación de pensión si no tiene fecha de status");
                // FECHASTATUS is nullable here. A null value compares unequal to the minimum date
                // and passes this check, and ObtenerFechaFinLiquidacion then uses it only when it
                // has a value.
                if (_esOTPen && _prestacionOTPen.FECHASTATUS == new DateTime(1, 1, 1))
                    throw new ApplicationException("No puede liquidar una prestación de pensión si no tiene fecha de status");
                if (_esAuxilio && _auxilio.FECHAOCURRENCIAEVENTO == null)
                    throw new ApplicationException("No puede liquidar una prestación de auxilio si no tiene fecha de ocurrencia del evento");
                #endregion

                #region Calcular la liquidación
                // Runs after the validations, so for an auxilio the event date is already known to
                // be non-null when it is read.
                _fechaFinLiquidacion = ObtenerFechaFinLiquidacion();
                // These three codes together select the formula set. Fallos read it through
                // SancionMoraBD, and every other kind through the liquidation BD.
                decimal codTipoPrestacionLiq = ObtenerCodTipoPrestacionLiq();
                decimal codTipoPrestacion = ObtenerCodTipoPrestacion();
                decimal codTipoTramite = ObtenerCodTipoTramite();
                if (_esFallo)
                {
                    using (var sancionMoraBD = new SancionMoraBD(Motor))
                    {
                        _formulaLista = sancionMoraBD.SeleccionarPresFormulaListaGalbedex(codTipoPrestacionLiq, codTipoPrestacion, codTipoTramite);
                    }
                }
                else
                {
                    _formulaLista = _liquidacionPrestacionProcesoBD.SeleccionarPrestacionFormulaLista(
                        codTipoPrestacionLiq,
                        codTipoPrestacion,
                        codTipoTramite);
                }
                _prestacionfactorManualLista = _liquidacionPrestacionProcesoBD.CargarFactorManual(_codPrestacion);
                // Each alias row maps a CODENTRADA to an integer CODSALIDA. Dictionary.Add throws
                // on a duplicate CODENTRADA, which ends the run through the catch block.
                var aliasNumeroDetLista = _liquidacionPrestacionProcesoBD.SeleccionarAliasNumeroDet("LIQPEN_FACDEC");
                _conceptosRedondear = new Dictionary<string, int>();
                foreach (var op in aliasNumeroDetLista)
                    _conceptosRedondear.Add(op.CODENTRADA, Convert.ToInt32(op.CODSALIDA));
                // Only CODENTRADA is kept from this second alias list; its CODSALIDA is not read.
                aliasNumeroDetLista = _liquidacionPrestacionProcesoBD.SeleccionarAliasNumeroDet("LIQPEN_FPRFAC");
                _conceptosAfectadosPorFondosPrivados = new List<string>();
                foreach (var op in aliasNumeroDetLista)
                    _conceptosAfectadosPorFondosPrivados.Add(op.CODENTRADA);
                // This overload yields a single value that Convert.ToInt32 turns into an integer;
                // a value that cannot be converted throws and fails the run.
                _divisorIPC = Convert.ToInt32(_liquidacionPrestacionProcesoBD.SeleccionarAliasNumeroDet("LIQPEN_IPCTIP", "IPC", "1"));

                // LimpiarLiquidacion runs before InsertarLiquidacion and before any detail row is
                // written. Nothing in the catch block reverses either call if a later step fails.
                _liquidacionPrestacionProcesoBD.LimpiarLiquidacion(codPrestacion);
                DateTime? fechaMaximoPagoSED = null;
                DateTime? fechaMaximoPagoGALBEDEX = null;

                // The two maximum payment dates are filled only for _esOTCes; for every other kind
                // the header stores them as null.
                if (this._esOTCes)
                {
                    using (var otPrc = new PrestacionOTPrc(Motor))
                    {
                        fechaMaximoPagoSED = otPrc.ObtenerFechaMaximaPagoSED(codPrestacion);
                        fechaMaximoPagoGALBEDEX = otPrc.ObtenerFechaMaximaPagoGALBEDEX(codPrestacion);
                    }

                }
                // FECHALIQUIDACION takes the local clock at insert time.
                _liquidacionPrestacionProcesoBD.InsertarLiquidacion(new PrestacionLiquidacion_MPE()
                {
                    CODPRESTACION = codPrestacion,
                    FECHALIQUIDACION = DateTime.Now,
                    FECHAMAXIMOPAGOSED = fechaMaximoPagoSED,
                    FECHAMAXIMOPAGOFOMAG = fechaMaximoPagoGALBEDEX
                });
                CargarSimbolos();
                // Calcular el valor por cada fórmula / un factor puede tener una o una lista de fórmulas
                foreach (var formula in _formulaLista?.OrderBy(x => x.PRIORIDAD).ThenBy(x => x.CODFACTOR))
                {
                    // In single-factor log mode, factors outside CodFactorLista are skipped
                    // entirely: they are neither evaluated nor written.
                    if (_log != null && _log.EscribirLog && _log.LiquidarSoloEsteFactor && !_log.CodFactorLista.Contains(formula.CODFACTOR))
                        continue;
                    // _codFactor and _formula are instance fields set before evaluation, so during
                    // this iteration they describe the factor being processed.
                    _codFactor = formula.CODFACTOR;
                    _formula = formula;
                    // Reset for each factor so a tercero left by the previous factor is not stored
                    // on this one when CODTERCERO is assigned below.
                    _codTercero = null;
                    var calcularEsteFactor = true;
                    var factorLiquidado = new PrestacionLiquidacionDet_MPE();
                    // Without intereses, every factor is calculated, and the reuse branch is
                    // skipped because calcularEsteFactor stays true. With intereses, only factors
                    // in ListaCodFactorInteres are recalculated. The others reuse their prior
                    // value when ListaFactoresLiquidados has that factor, and are evaluated anyway
                    // when it does not.
                    if (intereses != null)
                    {
                        calcularEsteFactor = intereses.ListaCodFactorInteres.Contains(_codFactor);
                        factorLiquidado = intereses.ListaFactoresLiquidados.FirstOrDefault(x => x.CODFACTOR == _codFactor);
                    }
                    // A manual factor always goes through ProcesarFactorManual, even when
                    // intereses would otherwise have reused a prior value.
                    if (EsFormulaManual(formula.CODFACTOR))
                    {
                        formula.VALOR = ProcesarFactorManual(formula.CODFACTOR, formula.FORMULA);
                    }
                    else if (!calcularEsteFactor && factorLiquidado != null)
                    {
                        formula.VALOR = factorLiquidado.VALOR;
                    }
                    else
                        formula.VALOR = DoEvaluate(formula.FORMULA);

                    // Convert.ToInt64 rounds to the nearest whole number, ties to even, before the
                    // characters are counted, and a minus sign counts too. So 9,999,999,999.40
                    // gives 10 characters and passes, 12,345,678,901 gives 11 and fails, and
                    // -1,234,567,890 also gives 11 and fails. A value outside the long range
                    // throws OverflowException instead.
                    if (Convert.ToInt64(formula.VALOR).ToString().Length > 10)
                        throw new ApplicationException(
                            $"El valor del factor {_codFactor} supera la cantidad de digitos aceptados. Valor: {formula.VALOR:N}");

                    // The tercero comes from the same source as the value: it is copied from the
                    // reused factor, and otherwise taken from whatever the evaluation left in
                    // _codTercero.
                    if (!calcularEsteFactor && factorLiquidado != null)
                    {
                        formula.CODTERCERO = factorLiquidado.CODTERCERO;
                    }
                    else
                    {
                        formula.CODTERCERO = _codTercero;
                    }
                    // Only positive values become detail rows. A zero or negative result is not
                    // stored, and the formula object keeps 0 instead.
                    if (formula.VALOR > 0)
                    {
                        // Grabar el valor de la fórmula en la liquidación
                        _liquidacionPrestacionProcesoBD.InsertarLiquidacionDet(new PrestacionLiquidacionDet_MPE()
                        {
                            CODPRESTACION = codPrestacion,
                            CODFACTOR = _codFactor,
                            VALOR = formula.VALOR,
                            CODTERCERO = formula.CODTERCERO
                        });
                    }
                    else
                        formula.VALOR = 0;
                }
                #endregion

                // Success is flagged before ObtenerArchivo runs; if building the log output
                // throws, the catch block sets it back to false.
                CalculoExitoso = true;
                // ObtenerArchivo must run here, inside the try, because the finally block disposes
                // and nulls the writer and stream it reads.
                return ObtenerArchivo();
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                string error = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                CalculoExitoso = false;
                ErrorCalculo = error;
            }
            finally
            {
                // StreamWriter.Dispose also closes the MemoryStream, and disposing the stream a
                // second time is harmless. Both fields are then nulled so no disposed instance is
                // left in them.
                if (_sw != null)
                    _sw.Dispose();
                if (_ms != null)
                    _ms.Dispose();
                _sw = null;
                _ms = null;
            }
            // Reached only after an exception; the successful path has already returned.
            return "";
        }

        /// <summary>
        /// Obtener el tipo de prestación de liquidación
        /// </summary>
        decimal ObtenerCodTipoPrestacionLiq()
        {
            // Checks run in order and the first true flag wins, so a prestación flagged as both
            // pension and auxilio gets 1. _esOTCes takes its code from the _codTipoPrestacionLiq
            // field rather than a constant, and 0 is returned when no flag holds.
            if (_esPension || _esOTPen || _esOTFalloPen)
                return 1;
            else if (_esAuxilio || _esOTAux)
                return 2;
            else if (_esOTCes)
                return _codTipoPrestacionLiq;
            else if (_esFallo)
                return 6;
            return 0;
        }

        decimal ObtenerCodTipoPrestacion()
        {
            // _esOTFalloPen is tested before _esOT, so that case takes its type from the pensioned
            // fallo record rather than _codTipoPresOTHom. A plain fallo gets the fixed 34, and
            // anything else gets 0.
            if (_esPension)
                return _prestacionPension.CODTIPOPENSION;
            else if (_esAuxilio)
                return _auxilio.CODSUBTIPOPRESTACION;
            else if (_esOTFalloPen)
                return _prestacionPensionadoFallo.prestacionOTPensionado.CODTIPOPRESTACION;
            else if (_esOT)
                return _codTipoPresOTHom;
            else if (_esFallo)
                return 34;
            return 0;
        }

        decimal ObtenerCodTipoTramite()
        {
            // OT prestaciones carry their own tramite code, fallos use 8, and every other kind
            // falls back to 99.
            if (_esOT)
                return _prestacionOT.CODTIPOTRAMITE;
            else if (_esFallo)
                return 8;
            return 99;
        }

        DateTime ObtenerFechaFinLiquidacion()
        {
            // For _esOTCes, the end date comes from the liquidation factor of the referenced
            // prestación, and a null CODPRESTACIONREF becomes 0 through GetValueOrDefault. When no
            // factor is found, the method falls through to the other kinds instead of failing.
            if (_esOTCes)
            {
                var liquidacionFactor = SeleccionarLiquidacionFactor(_prestacionOTCes.CODPRESTACIONREF.GetValueOrDefault());
                if (liquidacionFactor != null)
                    return liquidacionFactor.FECHAFIN;
            }
            // Pension and auxilio use their own status or event date, while fallos and pensioned
            // OT fallos use the current time.
            if (_esPension)
                return _prestacionPension.FECHASTATUS;
            else if (_esAuxilio)
                return _auxilio.FECHAOCURRENCIAEVENTO.GetValueOrDefault();
            else if (_esOTPen && _prestacionOTPen.FECHASTATUS.HasValue)
                return _prestacionOTPen.FECHASTATUS.Value;
            else if (_esFallo || _esOTFalloPen)
                return DateTime.Now;

            // Reached when no branch yields a date, e.g. an _esOTCes case with no liquidation
            // factor and no other flag set.
            throw new ApplicationException("No se ha definido la fecha fin de liquidación");
        }

        /// <summary>
        /// Obtiene en alfanumérico los datos para descargar el archivo.log que tiene el desarrollo del calculo
        /// </summary>
        string ObtenerArchivo()
        {
            // A data URI is built only when logging is on and Salida is exactly "Archivo". Every
            // other case returns an empty string, the same value as a failed run.
            if (_log != null && _log.EscribirLog && _log.Salida == "Archivo")
            {
                // Flush pushes text still buffered in the StreamWriter into the MemoryStream;
                // without it, ToArray could miss the tail of the log.
                this._sw.Flush();
                byte[] bytes = this._ms.ToArray();
                if (bytes != null)
                {
                    // The MIME type is looked up from the .txt extension of a fixed file name, and
                    // the bytes are base64-encoded into the form data:type;base64,payload. An
                    // empty log still yields the prefix with an empty payload.
                    string mimeType = MimeTypes.GetContentType("ArchivoLog.txt");
                    string d_r = "data:" + mimeType + ";base64," + Convert.ToBase64String(bytes, 0, bytes.Length);
                    return d_r;
                }
            }
            return "";
        }

        /// <summary>
        /// Guardar una liquidación en la historia
        /// </summary>
        public void GuardarLiquidacionHistoria(decimal codPrestacion, EnumPreLiquidacionMotivo motivo)
        {
            // Recupero la liquidación actual
            var liquidacion = _liquidacionPrestacionProcesoBD.SeleccionarLiquidacionActual(codPrestacion);
            // Header and detail are both read as the current liquidation and passed on together
            // with the motive cast to its decimal value. This method does not depend on any state
            // set by Calcular.
            var detalle = _liquidacionPrestacionProcesoBD.SeleccionarLiquidacionActualLista(codPrestacion);
            _liquidacionPrestacionProcesoBD.GuardarLiquidacionHistoria(codPrestacion, liquidacion, detalle, (decimal)motivo);
        }

        /// <summary>
        /// Retorna verdadero cuando el caracter puede formar parte de un símbolo
        /// </summary>
        bool IsSymbolChar(char c)
        {
            // Accepts ASCII letters, uppercase Ñ, digits, underscore and dot; lowercase ñ and
            // other accented letters end a symbol. InfixToPostfix calls this only after a name has
            // started with an ASCII letter, so digits, dots and Ñ can appear only from the second
            // character on, as in A.B_2.
            if (c >= 'A' && c <= 'Z' || c >= 'a' && c <= 'z' || "Ñ0123456789_.".IndexOf(c) >= 0)
                return true;
            return false;
        }

        /// <summary>
        /// Entrega la precedencia de las funciones
        /// </summary>
        int GetPrecedence(string ch)
        {
            // Higher numbers bind tighter: the unary minus marker ":" is highest, then * / ^, then
            // + -, then comparisons, then & and |. The "," placeholder and "(" sit below every
            // operator, and function tokens starting with @ fall to 0, so operator popping always
            // stops at an argument or parenthesis boundary. Because ^ shares the level of * and /,
            // and equal precedence pops, 2^3^2 becomes 2 3 ^ 2 ^.
            if (ch == ":") return 35;
            else if (ch == "*" || ch == "/" || ch == "^") return 30;
            else if (ch == "+" || ch == "-") return 25;
            else if (ch == "<" || ch == ">" || ch == "<=" || ch == ">=" || ch == "<>" || ch == "=") return 20;
            else if (ch == "&" || ch == "|") return 15;
            else if (ch == ",") return 10;
            else if (ch == "(") return 5;
            return 0;
        }

        int iNumParam(string funcion)
        {
            // The function name is lowercased before lookup. InfixToPostfix treats -1 as an
            // unsupported function and 0 as a function that takes no arguments.
            return _liquidacionPrestacionProcesoBD.INumeroParametros(funcion.ToLower());
        }

        /// <summary>
        /// Convierte la expresión de la fórmula a notación postfija
        /// </summary>
        public int InfixToPostfix(string sExpression, ref string sBuffer)
        {
            // A shunting-yard conversion that appends space-separated tokens to sBuffer without
            // clearing it. Numbers appear as written, variables get a ~ prefix, string literals ^,
            // functions @, and unary minus becomes :. On success it flushes the stack and returns
            // 0; on an error it sets m_sErrMsg and returns the index reached. An empty expression
            // returns 0 and adds nothing.
            int i;
            string s;
            char c;
            int nParentesis;
            bool bPunto;
            // nEstado records what kind the previous token was, so each token can check whether an
            // operand or an operator is expected at that point.
            EnumState nEstado;
            // The stack holds pending operators, "(", function tokens and "," placeholders as
            // strings; the capacity of 30 only sets its starting size.
            Stack stkStack = new Stack(30);
            nEstado = EnumState.NONE;
            nParentesis = 0;
            for (i = 0; i < sExpression.Length; i++)
            {
                c = sExpression[i];
                if (c == '(')
                {
                    // A ( right after an operand, as in A(B), is rejected. After a unary sign the
                    // state becomes OPERATOR, so -(A) is accepted.
                    if (nEstado == EnumState.OPERAND)
                    {
                        m_sErrMsg = "Se espera operador";
                        return i;
                    }
                    else if (nEstado == EnumState.UNARYOP)
                        nEstado = EnumState.OPERATOR;

                    stkStack.Push(c.ToString());
                    ++nParentesis;
                }
                else if (c == ')')
                {
                    // An operand is required before the ), so () and A+) are both rejected.
                    if (nEstado != EnumState.OPERAND)
                    {
                        m_sErrMsg = "Se espera operando";
                        return i;
                    }
                    else if (nParentesis == 0)
                    {
                        m_sErrMsg = "Paréntesis derecho sin correspondiente izquierdo";
                        return i;
                    }
                    // Operators are emitted until the matching ( or function token is reached. A ,
                    // placeholder met first means the function got fewer arguments than iNumParam
                    // declared. A matched function token is emitted after its arguments, while a
                    // plain ( is dropped.
                    s = (string)stkStack.Pop();
                    while (s != "(" && s[0] != '@')
                    {
                        if (s == ",")
                        {
                            m_sErrMsg = "Faltan parámetros ";
                            return i;
                        }
                        sBuffer = sBuffer + s + " ";
                        s = (string)stkStack.Pop();
                    }
                    if (s[0] == '@')
                        sBuffer = sBuffer + s + " ";
                    // The state stays OPERAND, so a closed group or call counts as one operand.
                    --nParentesis;
                }
                else if (c == '"')
                {
                    if (nEstado == EnumState.OPERAND)
                    {
                        m_sErrMsg = "Se espera operador";
                        return i;
                    }

                    // A string literal becomes one token prefixed with ^. The characters ~, @, ^
                    // and space are dropped from its content because they would clash with token
                    // prefixes or split the token at the separating spaces; for example, "a b"
                    // becomes ^ab.
                    s = '^'.ToString();

                    // Reaching the end before the closing quote, even right after the opening one,
                    // reports a missing quote.
                    if (++i >= sExpression.Length)
                    {
                        m_sErrMsg = "Se espera \"";
                        return i;
                    }
                    c = sExpression[i];
                    while (c != '"')
                    {
                        switch (c)
                        {
                            case '~':
                            case '@':
                            case '^':
                            case ' ':
                                break;
                            default:
                                s += c.ToString();
                                break;
                        }
                        ++i;
                        if (i >= sExpression.Length)
                        {
                            m_sErrMsg = "Se espera \"";
                            return i;
                        }
                        c = sExpression[i];
                    }
                    sBuffer = sBuffer + s + " ";
                    nEstado = EnumState.OPERAND;
                }
                else if (c == '<' || c == '>' || c == '=' || c == '&' || c == '|')
                {
                    if (nEstado != EnumState.OPERAND)
                    {
                        m_sErrMsg = "Se espera operando";
                        return i;
                    }
                    // <>, <= and >= are read as two-character operators by consuming the next
                    // character. Any other pair, such as == or =<, leaves its second character for
                    // the next iteration, where it fails for lack of an operand.
                    s = c.ToString();
                    if ((i + 1) < sExpression.Length)
                    {
                        c = sExpression[i + 1];
                        if ((s[0] == '<' && (c == '>' || c == '=')) || (s[0] == '>' && c == '='))
                        {
                            s += c.ToString();
                            i++;
                        }
                    }
                    // Every stacked operator of equal or higher precedence is popped before the
                    // new one is pushed, which makes these operators left-associative.
                    while (stkStack.Count > 0)
                    {
                        if (GetPrecedence((string)stkStack.Peek()) < GetPrecedence(s))
                        {
                            break;
                        }
                        sBuffer = sBuffer + stkStack.Pop() + " ";
                    }
                    stkStack.Push(s);
                    nEstado = EnumState.OPERATOR;
                }
                else if (c == '+' || c == '-' || c == '*' || c == '/' || c == '^')
                {
                    // After an operand the sign is binary and follows the same popping rule; in
                    // any other state it is unary.
                    if (nEstado == EnumState.OPERAND)
                    {
                        while (stkStack.Count > 0)
                        {
                            if (GetPrecedence((string)stkStack.Peek()) < GetPrecedence(c.ToString()))
                            {
                                break;
                            }
                            sBuffer = sBuffer + stkStack.Pop() + " ";
                        }
                        stkStack.Push(c.ToString());
                        nEstado = EnumState.OPERATOR;
                    }
                    else
                    {
                        // Two signs in a row, as in A*--B, are rejected. A unary minus pushes the
                        // : marker, which binds tighter than any binary operator. A unary plus
                        // only changes state and emits nothing, and a leading *, / or ^ is an
                        // error.
                        if (nEstado == EnumState.UNARYOP)
                        {
                            m_sErrMsg = "Se espera operando";
                            return i;
                        }
                        else if (c == '-')
                        {
                            stkStack.Push(":".ToString());
                            nEstado = EnumState.UNARYOP;
                        }
                        else if (c == '+')
                            nEstado = EnumState.UNARYOP;
                        else
                        {
                            m_sErrMsg = "Se espera operando";
                            return i;
                        }
                    }
                }
                else if (c >= '0' && c <= '9')
                {
                    // Digits and dots are collected into one literal. A second dot is an error,
                    // while a trailing dot, as in 5., is accepted.
                    if (nEstado == EnumState.OPERAND)
                    {
                        m_sErrMsg = "Se espera operador";
                        return i;
                    }
                    s = "";
                    bPunto = false;
                    while ((c >= '0' && c <= '9') || c == '.')
                    {
                        if (c == '.')
                        {
                            if (bPunto)
                            {
                                m_sErrMsg = "Operando contiene múltiples puntos decimales";
                                return i;
                            }
                            else
                                bPunto = true;
                        }
                        s = s + c.ToString();
                        ++i;
                        if (i >= sExpression.Length)
                            break;
                        c = sExpression[i];
                    }
                    // The loop stopped one character past the literal, so i steps back and the for
                    // loop's increment lands on the character that ended it.
                    --i;
                    if (s == ".")
                    {
                        m_sErrMsg = "Operando inválido";
                        return i;
                    }
                    sBuffer = sBuffer + s + " ";
                    nEstado = EnumState.OPERAND;
                }
                else if (c <= ' ')
                {
                    // Skips a run of blanks; every character up to and including space, control
                    // characters too, counts as blank.
                    while (i < sExpression.Length - 1 && sExpression[i + 1] <= ' ')
                        ++i;
                }
                else if (c == ',')
                {
                    // A comma ends one function argument: operators pushed since the last
                    // placeholder are emitted and one , placeholder is consumed, so each argument
                    // is converted on its own. With no placeholder left, the scan reaches the
                    // function token or a (, meaning too many arguments or a comma outside a
                    // function. The message then adds the text after its first character: the
                    // function name, or nothing for (.
                    if (nEstado != EnumState.OPERAND)
                    {
                        m_sErrMsg = "Se espera operando";
                        return i;
                    }
                    // An empty stack means a comma outside any function or parenthesis.
                    if (stkStack.Count == 0)
                    {
                        m_sErrMsg = "Caracter no valido";
                        return i;
                    }
                    s = (string)stkStack.Pop();
                    while (s != ",")
                    {
                        if (s[0] == '@' || s[0] == '(')
                        {
                            m_sErrMsg = "Muchos Parametros funcion o falta funcion " + s.Substring(1);
                            return i;
                        }
                        sBuffer = sBuffer + s + " ";
                        if (stkStack.Count == 0)
                        {
                            m_sErrMsg = "Caracter no valido";
                            return i;
                        }
                        s = (string)stkStack.Pop();
                    }
                    nEstado = EnumState.OPERATOR;
                }
                else if ((c >= 'A' && c <= 'Z') || (c >= 'a' && c <= 'z'))
                {
                    if (nEstado == EnumState.OPERAND)
                    {
                        m_sErrMsg = "Se espera operador";
                        return i;
                    }
                    // A name starts with an ASCII letter and continues while IsSymbolChar holds;
                    // trailing spaces are then skipped to see whether a ( follows.
                    s = c.ToString();
                    if (++i < sExpression.Length)
                    {
                        c = sExpression[i];
                        while (IsSymbolChar(c))
                        {
                            s += c.ToString();
                            ++i;
                            if (i >= sExpression.Length)
                                break;
                            c = sExpression[i];
                        }
                    }
                    while (c == ' ')
                    {
                        ++i;
                        if (i >= sExpression.Length)
                            break;
                        c = sExpression[i];
                    }
                    // A name followed by ( is a function whose argument count comes from
                    // iNumParam; any other name is a variable.
                    if (c == '(')
                    {
                        var n = iNumParam(s);
                        if (n == -1)
                        {
                            m_sErrMsg = "Función " + s + " no soportada";
                            return i;
                        }
                        s = "@" + s;
                        // A zero-argument function must be followed, after optional blanks, by ).
                        // It is emitted at once as an operand and does not open a parenthesis
                        // level.
                        if (n == 0)
                        {
                            i++;
                            if (i < sExpression.Length)
                            {
                                c = sExpression[i];
                                while (c <= ' ')
                                {
                                    i++;
                                    if (i >= sExpression.Length)
                                        break;
                                    c = sExpression[i];
                                }
                            }
                            if (c == ')')
                            {
                                sBuffer = sBuffer + s + " ";
                                nEstado = EnumState.OPERAND;
                            }
                            else
                            {
                                m_sErrMsg = "Se espera )";
                                return i;
                            }
                        }
                        else
                        {
                            // The ( was consumed with the name, so the level is raised here and
                            // the matching ) closes the function. For n arguments, the function
                            // token is pushed with n-1 , placeholders above it, one per expected
                            // comma. For example, f(A,2)*-B with a two-argument f yields ~A 2 @f
                            // ~B : *.
                            ++nParentesis;
                            stkStack.Push(s);
                            nEstado = EnumState.OPERATOR;
                            for (var parametro = 1; parametro < n; ++parametro)
                                stkStack.Push(",");
                        }
                    }
                    else
                    {
                        // Variables are emitted with the ~ prefix, and i steps back so the
                        // character after the name is handled by the next iteration.
                        sBuffer = sBuffer + "~" + s + " ";
                        nEstado = EnumState.OPERAND;
                        --i;
                    }
                }
                else
                {
                    // Any other character, such as # or a name beginning with Ñ or ñ, stops the
                    // conversion at its index.
                    m_sErrMsg = "Caracter no esperado";
                    return i;
                }
            }
            // The expression must end on an operand with no open parentheses; otherwise the final
            // index is returned along with the message.
            if (nEstado == EnumState.OPERATOR || nEstado == EnumState.UNARYOP)
                m_sErrMsg = "Se espera operando";
            else if (nParentesis > 0)
                m_sErrMsg = "Se espera )";
            else
            {
                // Remaining operators are emitted in stack order, so the most recently pushed one
                // comes out first.
                while (stkStack.Count > 0)
                    sBuffer = sBuffer + stkStack.Pop() + " ";
                return 0;
            }
            return i;
        }
    }
}
