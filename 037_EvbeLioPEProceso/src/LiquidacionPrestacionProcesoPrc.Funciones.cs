/*
 * Helper functions for a benefit liquidation run, used while formula factors are evaluated.
 * Results from data access calls go through `_liquidacionPrestacionProcesoBD` and are cached in
 * `_funciones`. The cache key is built from the function name and its arguments, so repeated calls
 * in one run skip the database. `CargarSimbolos` fills `_simbolos` with predefined values before
 * formulas read them. Most lookups branch on the process flags (`_esPension`, `_esOTPen`,
 * `_esAuxilio`, `_esOTCes`, `_esFallo`) to pick pension, auxilio or vinculación data. Property
 * readers use reflection and swap null values for a typed default, so formulas get a usable value.
 */
#region Imports

using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.CL.Modelo;
using EvbeLio.FM.Modelo;
using EvbeLio.PE.BD;
using EvbeLio.PE.Modelo;
using EvbeLio.PP.Modelo;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using FendaNo.Modelo.PE;
using PrestacionStack = FendaNo.Modelo.PE.TO.PrestacionStack_TO;
using FraccionFormula = FendaNo.Modelo.PE.TO.FraccionFormula_TO;

#endregion

namespace EvbeLio.PE.Proceso
{
    /// <summary>
    /// Clase que representa un proceso para liquidacion de prestaciones
    /// </summary>
    public partial class LiquidacionPrestacionProcesoPrc : BasePrc
    {
        /// <summary>
        /// Writes a readable trace of a solved formula stack: a blank line, a header naming the
        /// current factor, one line per resolved fraction, and the final value. An exception raised
        /// while tracing is written as an error line instead of leaving the loop.
        /// </summary>
        private void InsertarLog(PrestacionStack myStack)
        {
            try
            {
                EscribirSalida("");
                EscribirSalida($"# TRAZA EVALUACIÓN FORMULA {this._codFactor}");

                FraccionFormula fraccion;
                for (int i = 0; i < myStack.FormulaResuelta.Count; i++)
                {
                    fraccion = myStack.FormulaResuelta[i];
                    // Each trace line has the form "Funcion(p1, p2): valor", with the parameters
                    // joined by comma and space; for example a fraction F with parameters 1 and 2
                    // and value 3 prints "F(1, 2): 3".
                    EscribirSalida($"{fraccion.Funcion}({String.Join(", ", fraccion.Parametros.Select(x => x.ToString()))}): {fraccion.Valor}");
                }

                // The "N" format prints the final value with group separators and the decimal
                // digits of the current culture.
                EscribirSalida($"RESULTADO: {myStack.ValorFinal:N}");
            }
            catch (System.Exception e)
            {
                EscribirSalida($"Error: {e.Message}");
            }
        }

        /// <summary>
        /// True only when `_formulaLista` exists, holds an entry with this factor code, and the
        /// first such entry has a non-null VALOR; a null list gives false.
        /// </summary>
        private bool EsFormulaCalculada(string codFactor)
        {
            var valorCalculado = this._formulaLista?.FirstOrDefault(x => x.CODFACTOR == codFactor)?.VALOR;
            return valorCalculado.HasValue;
        }

        /// <summary>
        /// Matches any code in the list for the given third party, but only the first matching
        /// entry is checked, so a first match with null VALOR yields false even if a later match
        /// has a value.
        /// </summary>
        private bool EsFormulaCalculada(List<string> codFactorLista, decimal codTercero)
        {
            var valorCalculado = this._formulaLista?.FirstOrDefault(x => codFactorLista.Contains(x.CODFACTOR) && x.CODTERCERO == codTercero)?.VALOR;
            return valorCalculado.HasValue;
        }

        /// <summary>
        /// Returns 0 when the list is null, the code is absent, or VALOR is null, so a 0 here
        /// cannot tell "missing" from "zero"; use EsFormulaCalculada to tell them apart.
        /// </summary>
        private decimal ObtenerFormulaValor(string codFactor)
        {
            return this._formulaLista?.FirstOrDefault(x => x.CODFACTOR == codFactor)?.VALOR ?? 0;
        }

        /// <summary>
        /// Registers the predefined symbols, then appends the cesantías and fallo symbols through
        /// the two calls at the end; each name is added once per call.
        /// </summary>
        private void CargarSimbolos()
        {
            //Se aumenta los simbolos predefinidos en esta parte
            this._simbolos.Add("FECHAACTUAL", DateTime.Now);
            this._simbolos.Add("FECHAFINLIQUIDACION", this._fechaFinLiquidacion);
            // "S" only for OTCes processes whose SeleccionarFechaRecurso returns a date; every
            // other case, including non-OTCes processes, gets "N".
            this._simbolos.Add("PRESENTORECURSO", this._esOTCes ? (SeleccionarFechaRecurso().HasValue ? "S" : "N") : "N");

            // The flags are checked in order pension, auxilio, OTPen; the first true one supplies
            // the date, and a missing date or no matching flag falls back to DateTime.MinValue.
            if (this._esPension) this._simbolos.Add("FECHAEFECTIVIDAD", this._prestacionPension.FECHAEFECTIVIDAD);
            else if(this._esAuxilio) this._simbolos.Add("FECHAEFECTIVIDAD", this._auxilioPensionAsociada?.FECHAEFECTIVIDAD ?? DateTime.MinValue);
            else if (this._esOTPen) this._simbolos.Add("FECHAEFECTIVIDAD", this._prestacionOTPen.FECHAEFECTIVIDAD ?? DateTime.MinValue);
            else this._simbolos.Add("FECHAEFECTIVIDAD", DateTime.MinValue);

            // Receives the same value as FECHAFINLIQUIDACION.
            this._simbolos.Add("FECHAFALLECIMIENTOAUXILIO", this._fechaFinLiquidacion);

            this._simbolos.Add("TIENEFECHARETIRO", this._fechaRetiro.HasValue ? "S" : "N");

            // Prefers the acting-position basic salary when it is positive, otherwise uses BASICO;
            // for example BASICOENCARGO 0 and BASICO 1000 gives 1000. When positive, BASICOENCARGO
            // is read twice.
            decimal basico = (decimal)ObtenerPropiedadVinculacionDet("BASICOENCARGO") > 0 ? (decimal)ObtenerPropiedadVinculacionDet("BASICOENCARGO") : (decimal)ObtenerPropiedadVinculacionDet("BASICO");

            this._simbolos.Add("BASICO", basico);

            // A null NUMVINCULACION is passed as 0.
            this._simbolos.Add("REGIMENCESANTIAS", this._bdLiquidacionFactorDetalle.ObtenerCodRegimenCesantias(this._prestacionInfo.NUMVINCULACION ?? 0));

            CargarSimbolosCesantias();

            CargarSimbolosFallo();
        }

        /// <summary>
        /// Extracts one date part as a number through its zero-padded text; for example a March
        /// date with "M" gives "03", which converts to 3.
        /// </summary>
        private decimal FechaFormato(DateTime fecha, string formato)
        {
            switch (formato)
            {
                case "Y":
                    return Convert.ToDecimal(fecha.ToString("yyyy"));
                case "M":
                    return Convert.ToDecimal(fecha.ToString("MM"));
                case "D":
                    return Convert.ToDecimal(fecha.ToString("dd"));
            }

            // Any code other than the exact upper-case "Y", "M" or "D" reaches this throw.
            throw new ApplicationException($"Función FechaFormato: Formato no soportado");
        }

        /// <summary>
        /// Moves a date back by a positive amount of years, months or days, after the two checks
        /// reject zero, negative amounts and unknown units.
        /// </summary>
        public DateTime FechaAtras(DateTime fecha, string unidad, int cantidad)
        {
            if(cantidad <= 0)
                throw new ApplicationException($"Función FechaAtras: la cantidad de tiempo debe ser mayor a cero");

            if(unidad != "A" && unidad != "M" && unidad != "D")
                throw new ApplicationException($"Función FechaAtras: la unidad de tiempo debe ser A (años), M (meses) o D (días)");

            switch (unidad)
            {
                case "A":
                    // For years and months one day is added back so the period is inclusive: one
                    // month back from the 15th gives the 16th of the previous month. Days are
                    // subtracted without that adjustment.
                    return fecha.AddYears(cantidad * -1).AddDays(1);
                case "M":
                    return fecha.AddMonths(cantidad * -1).AddDays(1);
                case "D":
                    return fecha.AddDays(cantidad * -1);
            }

            return fecha;
        }

        private decimal SumaFactorSalarial(string codColeccion, decimal mesesAtras)
        {
            // The key uses the decimal's own text, so 6 and 6.0 make distinct keys and are cached
            // separately.
            string key = $"SumaFactorSalarial({codColeccion}, {mesesAtras})";
            if (this._funciones.ContainsKey(key)) return (decimal)this._funciones[key];

            decimal suma =  this._liquidacionPrestacionProcesoBD.SumaFactorSalarial(this._codEmpleado, codColeccion, mesesAtras);

            this._funciones.Add(key, suma);
            return suma;
        }

        private object ObtenerPropiedadPension(string propiedad)
        {
            // Accepts either "PENSION.CAMPO" or a bare field name; only the first two
            // dot-separated pieces are used, so "PENSION.A.B" reads A.
            var pieces = propiedad.Split('.');
            if (pieces.Length > 1)
            {
                string tabla = propiedad.Split('.')[0];
                string nomCampo = propiedad.Split('.')[1];

                switch (tabla)
                {
                    case ("PENSION"):
                        // PrestacionPension_MPE
                        return ObtenerPropiedad(this._prestacionPension, nomCampo);
                    default:
                        // Any prefix other than PENSION throws, naming the full column text.
                        throw new ApplicationException($"Función: ObtenerPropiedadPension. La columna {propiedad} contiene un objeto desconocido");
                }
            }

            // PrestacionPension_MPE
            return ObtenerPropiedad(this._prestacionPension, propiedad);
        }

        /// <summary>
        /// Like ObtenerPropiedadPension, but a prefix selects between the auxilio and the external
        /// applicant objects; a bare name reads the auxilio.
        /// </summary>
        private object ObtenerPropiedadAuxilio(string propiedad)
        {
            var pieces = propiedad.Split('.');
            if (pieces.Length > 1)
            {
                string tabla = propiedad.Split('.')[0];
                string nomCampo = propiedad.Split('.')[1];

                switch (tabla)
                {
                    case ("AUXILIO"):
                        // Auxilio_MPE
                        return ObtenerPropiedad(this._auxilio, nomCampo);
                    case ("AUXILIOSOLICITANTEEXTERNO"):
                        // AuxilioSolicitanteExterno_MPE
                        return ObtenerPropiedad(this._auxilioSolicitanteExterno, nomCampo);
                    default:
                        throw new ApplicationException($"Función: ObtenerPropiedadAuxilio. La columna {propiedad} contiene un objeto desconocido");
                }
            }
            // Auxilio_MPE
            return ObtenerPropiedad(this._auxilio, propiedad);
        }

        /// <summary>
        /// Reads a public property by its exact, case-sensitive name through reflection, taking the
        /// runtime type of the object. An unknown name throws, and a null value is replaced by
        /// ValorDefectoPropiedad.
        /// </summary>
        private object ObtenerPropiedad<T>(T objeto, string propiedad)
        {
            Type thisType = objeto.GetType();
            PropertyInfo theProperty = thisType.GetProperty(propiedad);
            if (theProperty != null)
            {
                var valor = theProperty.GetValue(objeto);

                if (valor == null)
                    return ValorDefectoPropiedad(theProperty);
                return valor;
            }

            throw new ApplicationException($"No existe una columna de nombre {propiedad}.");
        }

        /// <summary>
        /// Valor por defecto de un campo de la base de datos
        /// </summary>
        /// <param name="propiedad"></param>
        /// <returns></returns>
        private static object ValorDefectoPropiedad(PropertyInfo propiedad)
        {
            // Matching is by substring of the type's full name, so a nullable decimal or DateTime
            // also matches and yields 0 or a fixed 1900 date. Types such as int or bool fall
            // through to the exception.
            if (propiedad.PropertyType.FullName.ToUpperInvariant().Contains("DECIMAL"))
                return new decimal(0.00);
            else if (propiedad.PropertyType.FullName.ToUpperInvariant().Contains("DATETIME"))
                return new DateTime(1900, 1, 1);
            else if (propiedad.PropertyType.FullName.ToUpperInvariant().Contains("STRING"))
                return string.Empty;

            throw new ApplicationException($"No se puede identificar el valor por defecto de la propiedad {propiedad.Name}.");
        }

        private decimal UltimoValor(string codConcepto, DateTime? fechaIniIncluirExcluir = null, 
            DateTime? fechaFinIncluirExcluir = null, decimal incluirExcluir = (decimal)TipoIncluirExcluirUltimoValor.Incluir)
        {

            // Rejects any mode other than the three enum values before the cache is checked.
            if (incluirExcluir != (decimal)TipoIncluirExcluirUltimoValor.Incluir && 
                incluirExcluir != (decimal)TipoIncluirExcluirUltimoValor.Excluir &&
                incluirExcluir != (decimal)TipoIncluirExcluirUltimoValor.ExcluirValor) {
                
                throw new ApplicationException($"El parámetro Incluir/Excluir tiene un valor desconocido. Debe ser 1 para incluir, 2 para excluir ó 3 para excluir valor");
            }

            // Dates enter the key as short date strings, which depend on culture and drop the
            // time; an absent date leaves an empty slot in the key.
            string key = $"UltimoValor({codConcepto}, {(fechaIniIncluirExcluir.HasValue? fechaIniIncluirExcluir.Value.ToShortDateString() : null)}, {(fechaFinIncluirExcluir.HasValue ? fechaFinIncluirExcluir.Value.ToShortDateString() : null)}, {incluirExcluir})";
            if (this._funciones.ContainsKey(key)) return (decimal)this._funciones[key];

            decimal ultimoValor;
            // The pension and OTPen branch ignores both dates and the mode, and always searches up
            // to `_fechaFinLiquidacion`; the mode still takes part in the key.
            if (this._esPension || this._esOTPen)
            {
                // SUBASICO is queried as concept DIASL with esBasico set to true.
                bool esBasico = codConcepto == "SUBASICO";
                codConcepto = codConcepto == "SUBASICO" ? "DIASL" : codConcepto;

                ultimoValor = this._liquidacionPrestacionProcesoBD.ObtenerUltimoValorPension(this._codEmpleado, codConcepto, fechaHasta: this._fechaFinLiquidacion, esBasico);
            }
            else
            {
                bool esBasico = codConcepto == "SUBASICO";
                codConcepto = codConcepto == "SUBASICO" ? "DIASL" : codConcepto;

                DateTime fechaValorBuscar = this._fechaFinLiquidacion;
                // Only in Incluir mode does a given end date replace `_fechaFinLiquidacion` as the
                // search date.
                if( (incluirExcluir == (decimal)TipoIncluirExcluirUltimoValor.Incluir) && fechaFinIncluirExcluir.HasValue )
                    fechaValorBuscar = fechaFinIncluirExcluir.Value;

                // The exclusion range is passed to the query only in Excluir mode; in the other
                // modes both bounds go as null.
                DateTime? fechaIni = (incluirExcluir == (decimal)TipoIncluirExcluirUltimoValor.Excluir && fechaIniIncluirExcluir.HasValue)? (DateTime?)fechaIniIncluirExcluir.Value: null;
                DateTime? fechaFin = (incluirExcluir == (decimal)TipoIncluirExcluirUltimoValor.Excluir && fechaFinIncluirExcluir.HasValue) ? (DateTime?)fechaFinIncluirExcluir.Value : null;
                ultimoValor = this._liquidacionPrestacionProcesoBD.ObtenerUltimoValorAuxilio(this._codPrestacion, codConcepto, fecha: fechaValorBuscar, esBasico, fechaIniIncluirExcluir: fechaIni, fechaFinIncluirExcluir: fechaFin);

                // In ExcluirValor mode with both dates given, the earlier query result is replaced
                // by one based on the latest history up to the search date. If that history ends
                // inside the range the value is 0, for example a range from day 1 to day 10 and a
                // history ending on day 5. Otherwise the value is that history's BASICO or VALOR,
                // or 0 when no history exists.
                if (incluirExcluir == (decimal)TipoIncluirExcluirUltimoValor.ExcluirValor
                    && fechaIniIncluirExcluir.HasValue && fechaFinIncluirExcluir.HasValue)
				{
                    // Condición se aplica con la historia más reciente sin contar las fechas de los incapacidades
                    var ultimaHistoria = this._liquidacionPrestacionProcesoBD.ObtenerUltimoValorAuxilioModelo(this._codPrestacion, codConcepto, fecha: fechaValorBuscar);
                    
                    if( ultimaHistoria != null &&
                        ultimaHistoria.FECHAFIN >= fechaIniIncluirExcluir.Value && ultimaHistoria.FECHAFIN <= fechaFinIncluirExcluir.Value)
					{
                        // Si se encontró un registro que termina dentro de las fechas indicadas... quiere decir que es incapacidad, por lo tanto retorna valor 0
                        ultimoValor = 0;

                    } else
					{
                        // Si la historia retornó valores de una fecha diferente a las indicadas, se toman los valores asociados a esta historia, la lógica es por fecha
                        ultimoValor = esBasico? ultimaHistoria?.BASICO ?? 0 : ultimaHistoria?.VALOR ?? 0;
                    }
				}

            }

            // Each of the three modes is cached under its own key, whatever path produced the
            // value.
            this._funciones.Add(key, ultimoValor);

            return ultimoValor;
        }

        private decimal UltimoValorFecha(string codConcepto, DateTime fecha)
        {
            // The key keeps only year, month and day, so two calls differing only in time share
            // one cached value.
            string key = $"UltimoValorFecha({codConcepto},{fecha:yyyyMMdd})";
            if (this._funciones.ContainsKey(key)) return (decimal)this._funciones[key];

            decimal ultimoValor;
            if (this._esPension || this._esOTPen)
            {
                bool esBasico = codConcepto == "SUBASICO";
                codConcepto = codConcepto == "SUBASICO" ? "DIASL" : codConcepto;

                // The pension query receives the given date, not `_fechaFinLiquidacion`.
                ultimoValor = this._liquidacionPrestacionProcesoBD.ObtenerUltimoValorPension(this._codEmpleado, codConcepto, fecha, esBasico);
            }
            else
            {
                bool esBasico = codConcepto == "SUBASICO";
                codConcepto = codConcepto == "SUBASICO" ? "DIASL" : codConcepto;

                ultimoValor = this._liquidacionPrestacionProcesoBD.ObtenerUltimoValorAuxilio(this._codPrestacion, codConcepto, fecha, esBasico);
            }

            this._funciones.Add(key, ultimoValor);

            return ultimoValor;
        }

        private decimal UltimoValorLiquidado(string codConcepto)
        {
            // Takes no date at all; the data layer decides which last liquidated value applies.
            string key = $"UltimoValorLiquidado({codConcepto})";
            if (this._funciones.ContainsKey(key)) return (decimal)this._funciones[key];

            decimal ultimoValor;
            if (this._esPension || this._esOTPen)
            {
                bool esBasico = codConcepto == "SUBASICO";
                codConcepto = codConcepto == "SUBASICO" ? "DIASL" : codConcepto;

                ultimoValor = this._liquidacionPrestacionProcesoBD.ObtenerUltimoValorPension(this._codEmpleado, codConcepto, esBasico);
            }
            else
            {
                bool esBasico = codConcepto == "SUBASICO";
                codConcepto = codConcepto == "SUBASICO" ? "DIASL" : codConcepto;

                ultimoValor = this._liquidacionPrestacionProcesoBD.ObtenerUltimoValorAuxilio(this._codPrestacion, codConcepto, esBasico);
            }

            this._funciones.Add(key, ultimoValor);

            return ultimoValor;
        }

        private decimal UltimoBasico()
        {
            // The key takes no arguments, so the first result is reused for the whole run.
            string key = $"UltimoBasico()";
            if (this._funciones.ContainsKey(key)) return (decimal)this._funciones[key];

            var historiaLab = this._liquidacionPrestacionProcesoBD.SeleccionarHistoriaLaboral(this._codEmpleado, null, false);
            // Takes the BASICO of the labor history record with the greatest FECHAFIN.
            decimal basico = historiaLab.OrderByDescending(x => x.FECHAFIN).FirstOrDefault().BASICO;

            this._funciones.Add(key, basico);

            return basico;
        }

        private decimal AniosServicioAdicional(decimal anioBase)
        {
            string key = $"AniosServicioAdicional({anioBase})";
            if (this._funciones.ContainsKey(key)) return (decimal)this._funciones[key];

            decimal totalDias = this.CalcularDiasCotizados(this._codEmpleado);
            // Years are counted as 360-day units and truncated; for example 7300 days gives 20.27,
            // truncated to 20, and a base of 15 returns 5 extra years.
            decimal anios = decimal.Truncate(totalDias / 360);

            // A base equal to or above the years served returns 0, never a negative value.
            decimal aniosAdicional = anios > anioBase ? anios - anioBase : 0;

            this._funciones.Add(key, aniosAdicional);

            return aniosAdicional;
        }

        private decimal SemanasServicioAdicional(decimal semanasBase)
        {
            string key = $"SemanasServicioAdicional({semanasBase})";
            if (this._funciones.ContainsKey(key)) return (decimal)this._funciones[key];

            decimal totalDias = this.CalcularDiasCotizados(this._codEmpleado);
            // The cast to int drops fractional days, and the division is integer, so weeks are
            // whole; for example 1000 days gives 142 weeks, and a base of 100 returns 42.
            decimal semanas = decimal.Round(((int)totalDias / 7),2);

            decimal aniosAdicional = semanas > semanasBase ? semanas - semanasBase : 0;

            this._funciones.Add(key, aniosAdicional);

            return aniosAdicional;
        }

        

        /// <summary>
        /// Calcula los días cotizados de un proceso de pensiones
        /// </summary>
        /// <param name="codEmpleado"></param>
        /// <returns></returns>
        private decimal CalcularDiasCotizados(decimal codEmpleado, DateTime? fechaCorte = null)
        {
            // The day count comes from the stored total on the pension or OTPen record; other
            // process types throw here, and so do AniosServicioAdicional and
            // SemanasServicioAdicional.
            if (!this._esPension && !this._esOTPen)
                throw new ApplicationException($"Función CalcularDiasCotizados. Solo aplica para pensiones");

            // When both flags are set, the pension record takes priority; a null total counts as
            // 0.
            if (this._esPension)
                return this._prestacionPension.DIASCOTIZADOSTOTAL ?? 0;
            else
                return this._prestacionOTPen.DIASCOTIZADOSTOTAL ?? 0;

        }

        /// <summary>
        /// Calcula los días cotizados de un proceso de indemnización sustitutiva
        /// </summary>
        /// <param name="codEmpleado"></param>
        /// <returns></returns>
        private decimal CalcularDiasCotizadosIndemizacion(decimal codEmpleado)
        {
            // The process object is disposed when the using block ends.
            using (HistoriaLabConsolidadaPrc procHistoriaLabCon = new HistoriaLabConsolidadaPrc(this.Motor))
            {
                // Keeps only history entries flagged as vinculación novelty that are not
                // retirement novelties.
                var listaHistoriaLabCon = procHistoriaLabCon.SeleccionarListaXEmpleado(codEmpleado, null)
                         .FindAll(x => x.ESNOVEDADVINCULACION == "S" && !x.EsNovedadRetiro);

                int diasCotizados = 0;
                foreach (var item in listaHistoriaLabCon)
                {
                    // Each kept period adds its own day difference, and an open period is measured
                    // to `_fechaFinLiquidacion`; overlapping periods are each counted.
                    diasCotizados += Fecha.DiferenciaDias(item.FECHAINI, item.FECHAFIN ?? this._fechaFinLiquidacion);
                }
                return Convert.ToDecimal(diasCotizados);
            }
        }

        /// <summary>
        /// Selecciona la liquidacion detalle
        /// </summary>
        public List<PrestacionLiquidacionDet_M> SeleccionarLiquidacionDet(decimal codPrestacion)
        {
            // Sorted by third party and then factor code; a null result from the data layer stays
            // null.
            return this._liquidacionPrestacionProcesoBD.SeleccionarLiquidacionDet(codPrestacion)?.OrderBy(x => x.TERCERO).ThenBy(x => x.CODFACTOR).ToList();
        }

        /// <summary>
        /// Método que selecciona en la BD la liquidación prestación factor dada su llave.
        /// </summary>
        /// <param name="codPrestacion"> Llave principal de la tabla PRESTACIONLIQUIDACION (Cod. Prestación), Obligatorio.</param>
        public LiquidacionFactor_MPE SeleccionarLiquidacionFactor(decimal codPrestacion)
        {
            return this._liquidacionPrestacionProcesoBD.SeleccionarLiquidacionFactor(codPrestacion);
        }

        /// <summary>
        /// Selecciona la liquidacion detalle referencia
        /// </summary>
        public List<PrestacionLiquidacionDet_M> SeleccionarLiquidacionDetRef(decimal codPrestacion)
        {
            // Same ordering as SeleccionarLiquidacionDet, applied to the reference rows.
            return this._liquidacionPrestacionProcesoBD.SeleccionarLiquidacionDetRef(codPrestacion)?.OrderBy(x => x.TERCERO).ThenBy(x => x.CODFACTOR).ToList();
        }

        /// <summary>
        /// Retorna la información de variable simple
        /// </summary>
        /// <param name="codVariable"></param>
        /// <returns></returns>
        private decimal Variable(string codVariable)
        {
            // The variable is resolved against the scheme of the employee's latest vinculación
            // detail, as of `_fechaFinLiquidacion`.
            string key = $"Variable({codVariable})";
            if (this._funciones.ContainsKey(key)) return (decimal)this._funciones[key];

            //Seleccionar últimaVinculacion detalle
            var vinculacionDet = this._liquidacionPrestacionProcesoBD.SeleccionarUltimaVinculacionDet(this._codEmpleado);
            // Without a vinculación detail there is no scheme to search, so the call fails.
            if (vinculacionDet == null)
                throw new ApplicationException($"No fue posible obtener el ultimo registro de vinculación detalle del empleado {this._codEmpleado}");


            // Valor de la variable simple en cuestión
            var variableEsquema = this._liquidacionPrestacionProcesoBD.SeleccionarVariableEsquema(codVariable, vinculacionDet.CODESQUEMA, this._fechaFinLiquidacion);
            // A variable missing from the scheme yields 0, and that 0 is cached like any other
            // value.
            decimal valorVar = variableEsquema?.VALOR ?? 0;

            this._funciones.Add(key, valorVar);

            return valorVar;
        }

        /// <summary>
        /// Calcula el sueldo básico teniendo en cuenta los diferentes tipos de historia salarial (Pensiones, auxilios)
        /// </summary>
        /// <param name="fecha"></param>
        /// <returns></returns>
        private decimal Basico(DateTime fecha)
        {
            // The key keeps only the date part of the argument.
            string key = $"Basico({fecha:yyyyMMdd})";
            if (this._funciones.ContainsKey(key)) return (decimal)this._funciones[key];

            decimal basicoValor;
            
            // Pension and OTPen read SUBASICO from the pension salary history at the date; a
            // missing row gives 0.
            if (this._esPension || this._esOTPen)
            {
                var listaHS = this._liquidacionPrestacionProcesoBD.SeleccionarHistoriaSalarialPension(this._codEmpleado, fecha);
                basicoValor = listaHS?.FirstOrDefault(x => x.CODCONCEPTO == "SUBASICO")?.BASICO ?? 0;
            }
            else if (this._esOTCes)
            {
                // OTCes reads BASICO straight from the vinculación detail in force at the date.
                var vinculacionDet = this._liquidacionPrestacionProcesoBD.ObtenerVinculacionDetFecha(this._codEmpleado, fecha);
                basicoValor = vinculacionDet.BASICO;
            }
            else if (this._esFallo)
            {
                // Se selecciona el basico de la vinculacion detalle
                var vinculacionDet = this._liquidacionPrestacionProcesoBD.ObtenerVinculacionDetFecha(this._codEmpleado, fecha);
                // Fallo uses the same vinculación source as OTCes, but a missing record gives 0.
                basicoValor = vinculacionDet?.BASICO ?? 0;
            }
            else
            {
                // Every other process type reads SUBASICO from the auxilio salary history.
                var listaAux = this._liquidacionPrestacionProcesoBD.SeleccionarHistoriaSalarialAuxilio(this._codPrestacion, fecha);
                basicoValor = listaAux?.FirstOrDefault(x => x.CODCONCEPTO == "SUBASICO")?.BASICO ?? 0;
                // A 0 result, whether missing or a stored zero, triggers a second lookup of the
                // last SUBASICO value up to the date.
                if(basicoValor == 0)
                    basicoValor = this._liquidacionPrestacionProcesoBD.ObtenerUltimoValorAuxilio(this._codPrestacion, "SUBASICO", fecha, esBasico: true);

            }

            this._funciones.Add(key, basicoValor);

            return basicoValor;
        }
        

        /// <summary>
        /// Calcula la indemnización en meses de acuerdo al % de incapacidad (hoja Indemización limpia)
        /// </summary>
        /// <param name="porcentaje"></param>
        /// <returns></returns>
        private decimal IndemnizacionMeses(decimal porcentaje)
        {
            string key = $"IndemnizacionMeses({porcentaje})";
            if (this._funciones.ContainsKey(key)) return (decimal)this._funciones[key];

            // Looks up the months for the given percentage; an unmatched percentage gives 0.
            var indemnizacionMeses = this._liquidacionPrestacionProcesoBD.SeleccionarIndemnizacionMeses(porcentaje);

            decimal meses = indemnizacionMeses?.MONTOMESESIBL ?? 0;

            this._funciones.Add(key, meses);

            return meses;        
        }

        private DateTime ObtenerFechaMesesAtras(DateTime fecha, int mesesAtras)
        {
            // Goes back the given months and adds a day, so the start is inclusive, as in
            // FechaAtras.
            DateTime fechaM1 = fecha.AddMonths(mesesAtras * -1).AddDays(1);

            // A start that lands on a 31st or on a 29th of February moves one more day forward.
            // For example, from the 30th, one month back into a 31-day month gives the 30th, plus
            // 1 is the 31st, which moves on to the 1st.
            if (fechaM1.Day == 31 || (fechaM1.Month == 2 && fechaM1.Day == 29))
                fechaM1 = fechaM1.AddDays(1);

            return fechaM1;
        }
    }
}
