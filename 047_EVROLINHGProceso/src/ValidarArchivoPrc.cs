/*
 * Checks one row of an imported file, column by column, against validation rules stored per
 * archivo and 1-based column position. ValidarReglas stores the row and the current value in
 * fields, then runs the four rule kinds in a fixed order for each column that has rules.
 * REFERENCIA looks the value up in a database table, VALORESPERADO checks it against a list with
 * numeric ranges, LONGITUD caps its length, and CASO applies a conditional test. The rule methods
 * read those fields, so one instance must not validate two rows at once; the first failure throws
 * ApplicationException naming the column.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Comun;

namespace EVROLIN.HG.Proceso
{
    public class ValidarArchivoPrc : BasePrc
    {
        /// <summary>
        /// Loads the rule definitions and runs the reference lookups; it is disposed together with
        /// this instance.
        /// </summary>
        private ValidarArchivoBD bdValidarArchivo;

        public ValidarArchivoPrc(Motor motor)
            : base(motor)
        {
            bdValidarArchivo = new ValidarArchivoBD(motor);
        }

        private Dictionary<int, KeyValuePair<string, object>> _columnasNombreValor;
        /// <summary>
        /// The value of the column currently being checked; every rule method reads it here instead
        /// of taking a parameter.
        /// </summary>
        private object _valor;

        /// <summary>
        /// Valida las reglas de la archivo contra los valores ingresados por columna
        /// </summary>
        /// <param name="archivo"></param>
        /// <param name="columnasNombreValor"></param>
        public void ValidarReglas(string archivo, Dictionary<int, KeyValuePair<string, object>> columnasNombreValor)
        {
            // Stored before the loop because a CASO rule may refer to any column of the row,
            // including later ones.
            _columnasNombreValor = columnasNombreValor;
            var dcReglas = bdValidarArchivo.ObtenerArchivoReglas(archivo);

            foreach (var columna in columnasNombreValor)
            {
                // Keys are 0-based while rules are stored by 1-based position, so key 0 is looked
                // up as column 1.
                var posicionColumna = columna.Key + 1;
                _valor = columna.Value.Value;

                if (!dcReglas.ContainsKey(posicionColumna))
                {
                    continue;
                }
                try
                {
                    // Uppercased once so that keywords, table names and list entries match the
                    // uppercase text ConvertirAString produces.
                    var reglas = dcReglas[posicionColumna].ToUpperInvariant();


                    // This order decides which message is reported when several rules fail, and
                    // REFERENCIA's database query runs even if a later check would fail.
                    ResolverReglas(TipoRegla.Referencia, reglas);

                    ResolverReglas(TipoRegla.ValorEsperado, reglas);

                    ResolverReglas(TipoRegla.Longitud, reglas);

                    ResolverReglas(TipoRegla.Caso, reglas);
                }
                catch (Exception ex)
                {
                    // Any error, including a malformed rule, is rethrown with the column name
                    // appended, e.g. "El valor no existe. Columna: X".
                    throw new ApplicationException(ex.Message + ". Columna: " + columna.Value.Key);
                }
            }
        }


        /// <summary>
        /// Runs every occurrence of one rule kind, and each must pass. Parameters are split on ';',
        /// so REFERENCIA(TABLA;COLUMNA) gives two and VALORESPERADO(1,3-5) gives one.
        /// </summary>
        private void ResolverReglas(TipoRegla tipoRegla, string reglas)
        {
            var listaParametros = buscarRegla(tipoRegla, reglas);

            foreach (var parametro in listaParametros)
            {
                var listaRegla = parametro.Split(';');
                // Checked before indexing, so a rule with too few parameters gives a readable
                // message rather than IndexOutOfRangeException.
                ValidarParametros(tipoRegla, listaRegla.Length);

                switch (tipoRegla)
                {
                    case TipoRegla.Referencia:
                        var valida = Referencia(listaRegla[0], listaRegla[1]);
                        if (!valida)
                        {
                            throw new ApplicationException("El valor no existe");
                        }
                        break;

                    case TipoRegla.ValorEsperado:
                        valida = ValorEsperado(listaRegla[0]);
                        if (!valida)
                        {
                            throw new ApplicationException("El valor no corresponde a ninguno de los esperados");
                        }
                        break;

                    case TipoRegla.Longitud:
                        valida = Longitud(listaRegla[0]);
                        if (!valida)
                        {
                            throw new ApplicationException("La cantidad de caracteres supera la cantidad máxima admitida");
                        }
                        break;

                    case TipoRegla.Caso:
                        valida = Caso(listaRegla[0], listaRegla[1]);
                        if (!valida)
                        {
                            throw new ApplicationException("El valor no cumple con las condiciones definidas para este campo");
                        }
                        break;
                }
            }
        }


        // -----------------------------------------------------------
        // VALIDAR CANTIDAD DE PARAMATROS DE LA REGLA
        // -----------------------------------------------------------
        private void ValidarParametros(TipoRegla tipoRegla, int cantidaParametros)
        {
            // Stays false for any kind not listed here, so every rule of a new TipoRegla member
            // would be rejected until that member is added to this switch.
            var valida = false;

            switch (tipoRegla)
            {
                case TipoRegla.Referencia:
                case TipoRegla.Caso:
                    // REFERENCIA takes a table and a column; CASO takes a condition and a
                    // consequence.
                    valida = cantidaParametros == 2;
                    break;

                case TipoRegla.ValorEsperado:
                case TipoRegla.Longitud:
                    valida = cantidaParametros == 1;
                    break;
            }


            if (!valida)
            {
                throw new ApplicationException("Error en la cantidad de parametros de la regla " + tipoRegla.ToString().ToUpperInvariant());
            }
        }


        // -----------------------------------------------------------
        // BUSCAR PARAMETROS DE LA REGLA
        // -----------------------------------------------------------
        private List<string> buscarRegla(TipoRegla tipoRegla, string reglas)
        {
            var parametrosRegla = new List<string>();
            // Scans left to right: find the keyword, then the next '(' and the next ')', and keep
            // the text between them. The next search starts at that ')', so "LONGITUD(10)
            // CASO(@VALOR=1; @VALOR<5)" yields "10" for LONGITUD and "@VALOR=1;@VALOR<5" for CASO.
            var posicion = 0;
            var posicionFinalizo = 0;

            while (posicion != -1)
            {
                posicion = reglas.IndexOf(tipoRegla.ToString().ToUpperInvariant(), posicionFinalizo);
                if (posicion != -1)
                {
                    posicion = reglas.IndexOf("(", posicion);
                    if (posicion == -1)
                    {
                        throw new ApplicationException("Error en la definición de la regla " + tipoRegla.ToString().ToUpperInvariant());
                    }

                    // A parameter list ends at the first ')', so it cannot contain a closing
                    // parenthesis.
                    posicionFinalizo = reglas.IndexOf(")", posicion);
                    if (posicionFinalizo == -1)
                    {
                        throw new ApplicationException("Error en la definición de la regla " + tipoRegla.ToString().ToUpperInvariant());
                    }

                    // Spaces are removed, so "A; B" and "A;B" are read the same way.
                    parametrosRegla.Add(reglas.Substring(posicion + 1, posicionFinalizo - posicion - 1).Replace(" ", string.Empty));
                }
            }

            return parametrosRegla;
        }



        #region REGLAS
        // -----------------------------------------------------------
        // VALIDAR REGLA SQL REFERENCIA
        // -----------------------------------------------------------
        private bool Referencia(string tabla, string columna)
        {
            string valor;
            var columnaProcesar = columna;
            // The value's text decides how it is written into the lookup. Numbers go in as they
            // are and dates through Motor.Sql.Fecha; other text is quoted by Motor.Sql.Cadena,
            // with the column wrapped in Motor.Sql.Upper to match the already uppercase value.
            if (ConvertirAString(_valor).EsNumero())
            {
                valor = ConvertirAString(_valor);
            }
            else if (ConvertirAString(_valor).EsFecha())
            {
                valor = Motor.Sql.Fecha(_valor is DateTime ? (DateTime)_valor : ConvertirAString(_valor).ParseFecha());
            }
            else
            {
                valor = Motor.Sql.Cadena(ConvertirAString(_valor));
                columnaProcesar = Motor.Sql.Upper(columnaProcesar);

            }

            // Both tabla and columna come from the uppercased rule text.
            return bdValidarArchivo.ValidarReferencia(tabla, columnaProcesar, valor);
        }


        // -----------------------------------------------------------
        // VALIDAR REGLA VALOR ESPERADO
        // -----------------------------------------------------------
        private bool ValorEsperado(string valoresValidos)
        {
            string valor;
            // Numbers are compared as text, so a value "01" does not match a list entry "1".
            if (ConvertirAString(_valor).EsNumero())
            {
                valor = ConvertirAString(_valor);
            }
            else if (ConvertirAString(_valor).EsFecha())
            {
                var fecha = _valor is DateTime ? (DateTime)_valor : ConvertirAString(_valor).ParseFecha();
                // Dates become day/month/year without leading zeros, so date entries in the list
                // must be written the same way to match.
                valor = $"{fecha.Day}/{fecha.Month}/{fecha.Year}";
            }
            else
            {
                valor = ConvertirAString(_valor);
            }

            // Wrapping both the list and the value in commas makes the match whole-entry: "1,3-5"
            // becomes ",1,3,4,5,", where "4" matches and "45" does not.
            return $",{listaValoresSeparadosPorComa(valoresValidos)},".Contains("," + valor + ",");
        }


        // -----------------------------------------------------------
        // VALIDAR VALOR ESPERADO DE UN VALOR DADO
        // -----------------------------------------------------------
        private bool ValorEsperado(string valoresValidos, string valor)
        {
            string valorAComparar;

            // Same conversion as the other overload, but for an operand already substituted into a
            // CASO expression; a DateTime column arrives as short date text and is parsed back by
            // ParseFecha.
            if (valor.ToString().EsNumero())
            {
                valorAComparar = valor.ToString();
            }
            else if (valor.ToString().EsFecha())
            {
                var fecha = valor.ParseFecha();
                valorAComparar = $"{fecha.Day}/{fecha.Month}/{fecha.Year}";
            }
            else
            {
                valorAComparar = valor.ToString();
            }

            return $",{listaValoresSeparadosPorComa(valoresValidos)},".Contains("," + valorAComparar + ",");
        }


        /// <summary>
        /// Expands low-high ranges into each integer, so "1,3-5,A" becomes "1,3,4,5,A". A range
        /// with its high end below its low end adds nothing. An entry with one hyphen must be
        /// numeric on both sides, and an entry with more than one hyphen is rejected.
        /// </summary>
        private string listaValoresSeparadosPorComa(string valor)
        {
            var lista = valor.Split(',');
            var resultado = new List<string>();

            foreach (var item in lista)
            {
                var tmp = item.Split('-');
                if (tmp.Length == 2)
                {
                    if (!tmp[0].EsNumero() || !tmp[1].EsNumero())
                    {
                        throw new ApplicationException("Error de tipo de dato en una lista de valores");
                    }

                    for (var i = Convert.ToInt32(tmp[0]); i <= Convert.ToInt32(tmp[1]); i++)
                    {
                        resultado.Add(i.ToString());
                    }
                    continue;
                }

                if (tmp.Length == 1)
                {
                    resultado.Add(item);
                    continue;
                }

                throw new ApplicationException("Error en la cantidad de parametros de una lista de valores");

            }

            return string.Join(",", resultado);
            
        }
        

        // -----------------------------------------------------------
        // VALIDAR REGLA LONGITUD
        // -----------------------------------------------------------
        private bool Longitud(string longitud)
        {
            // The limit must be numeric, and the value's length must not exceed it, measuring a
            // DateTime by its short date text; LONGITUD(3) accepts "ABC" and rejects "ABCD".
            if (!longitud.EsNumero())
                throw new ApplicationException("Error en la definición de la regla LONGITUD");

            return Convert.ToDecimal(longitud) >= ConvertirAString(_valor).Length;
        }


        // -----------------------------------------------------------
        // VALIDAR REGLA CASO
        // -----------------------------------------------------------
        private bool Caso(string when, string then)
        {

            // Works as an implication: the consequence is checked only when the condition holds,
            // and a false condition passes. CASO(@VALOR=1;@COLUMNA2>0) requires column 2 above 0
            // when the value is 1, and lets the value 2 pass.
            var tmp = ResolverOperacionCompuesta(ReplaceVariables(when));
            if (tmp)
                return ResolverOperacionCompuesta(ReplaceVariables(then));

            return true;
        }


        // ----------------------------------------------------
        // REEMPLAZAR VARIABLES 
        //
        // VALORES VEREDADOS:
        // @VALOR, @FECHAACTUAL, @NULO
        // COLUMNA1, COLUMNA2, COLUMNA3, COLUMNA{POSICION}
        // ----------------------------------------------------
        private string ReplaceVariables(string texto)
        {
            // @FECHAACTUAL uses the current culture's short date, the same format ConvertirAString
            // gives DateTime values. @NULO becomes empty, so "@VALOR=@NULO" is true only for an
            // empty value.
            var tmp = texto.Replace("@VALOR", ConvertirAString(_valor))
                .Replace("@FECHAACTUAL", DateTime.Now.ToShortDateString())
                .Replace("@NULO", string.Empty);


            foreach (var col in _columnasNombreValor)
            {
                var posicionColumna = col.Key + 1;
                // A column is replaced only where an operator directly follows it, that is, as a
                // left operand; the operator suffix also keeps @COLUMNA1= from matching inside
                // @COLUMNA11=.
                if (tmp.Contains($"@COLUMNA{posicionColumna}="))
                    tmp = tmp.Replace($"@COLUMNA{posicionColumna}=", ConvertirAString(col.Value.Value) + "=");

                if (tmp.Contains($"@COLUMNA{posicionColumna}<>"))
                    tmp = tmp.Replace($"@COLUMNA{posicionColumna}<>", ConvertirAString(col.Value.Value) + "<>");

                if (tmp.Contains($"@COLUMNA{posicionColumna}>"))
                    tmp = tmp.Replace($"@COLUMNA{posicionColumna}>", ConvertirAString(col.Value.Value) + ">");

                if (tmp.Contains($"@COLUMNA{posicionColumna}<"))
                    tmp = tmp.Replace($"@COLUMNA{posicionColumna}<", ConvertirAString(col.Value.Value) + "<");
            }

            return tmp;
        }


        // ----------------------------------------------------
        // CONVERTIR VALOR A STRING
        // ----------------------------------------------------
        private string ConvertirAString(object valor)
        {
            // DateTime values become current-culture short dates and everything else uppercase
            // text; a null value throws NullReferenceException at GetType.
            return valor.GetType().Equals(typeof(DateTime))
                ? ((DateTime)valor).ToShortDateString()
                : valor.ToString().ToUpperInvariant();
        }


        // ----------------------------------------------------
        // RESOLVER OPERACION COMPUESTA
        // ----------------------------------------------------
        private bool ResolverOperacionCompuesta(string operacion)
        {
            // Only AND is supported: the expression is split on the text AND and every part must
            // hold, stopping at the first false one. "5>0AND5<10" splits into "5>0" and "5<10".
            if (operacion.Contains("AND"))
            {
                var operaciones = operacion.Split(new[] { "AND" }, StringSplitOptions.None);
                if (operaciones.Length == 1)
                {
                    throw new ApplicationException("Error por cantidad de parametros en la operación (AND) de la regla CASO");
                }

                foreach (var operador in operaciones)
                {
                    if (!ResolverOperacionSimple(operador))
                        return false;
                }
                return true;
            }

            return ResolverOperacionSimple(operacion);
        }


        // ----------------------------------------------------
        // RESOLVER OPERACION SIMPLE
        // ----------------------------------------------------
        private bool ResolverOperacionSimple(string operacion)
        {
            string[] operadores;

            // '=' is tested first and its right side is a value list, so "5=1,3-5" is true because
            // 5 is among 1, 3, 4 and 5.
            if (operacion.Contains("="))
            {
                operadores = operacion.Split('=');
                if (operadores.Length != 2)
                {
                    throw new ApplicationException("Error por cantidad de parametros en la operación (=) de la regla CASO");
                }

                return ValorEsperado(operadores[1], operadores[0]);
            }

            // Must be tested before '>' and '<' because "<>" contains both; it is true when the
            // value matches none of the listed entries.
            if (operacion.Contains("<>"))
            {
                operadores = operacion.Split(new[] { "<>" }, StringSplitOptions.None);
                if (operadores.Length != 2)
                {
                    throw new ApplicationException("Error por cantidad de parametros en la operación (<>) de la regla CASO");
                }

                //si retorna false la operacion se cumplio porque tiene logica invertida
                return ValorEsperado(operadores[1], operadores[0]) == false;
            }

            if (operacion.Contains(">"))
            {
                operadores = operacion.Split('>');
                if (operadores.Length != 2)
                {
                    throw new ApplicationException("Error por cantidad de parametros en la operación (>) de la regla CASO");
                }
                // Both sides must be numbers or both dates; numbers are compared as decimals and
                // dates after ParseFecha, so "12>10" is true and "12>A" throws.
                if (!ValidarTiposOperacionMayorMenor(operadores[0], operadores[1]))
                {
                    throw new ApplicationException("Error por tipo de dato en la operación (>) de la regla CASO");
                }

                return operadores[0].EsNumero()
                    ? Convert.ToDecimal(operadores[0]) > Convert.ToDecimal(operadores[1])
                    : operadores[0].ParseFecha() > operadores[1].ParseFecha();
            }

            if (operacion.Contains("<"))
            {
                operadores = operacion.Split('<');
                if (operadores.Length != 2)
                {
                    throw new ApplicationException("Error por cantidad de parametros en la operación (<) de la regla CASO");
                }
                if (!ValidarTiposOperacionMayorMenor(operadores[0], operadores[1]))
                {
                    throw new ApplicationException("Error por tipo de dato en la operación (<) de la regla CASO");
                }

                return operadores[0].EsNumero()
                    ? Convert.ToDecimal(operadores[0]) < Convert.ToDecimal(operadores[1])
                    : operadores[0].ParseFecha() < operadores[1].ParseFecha();
            }

            // Reached by an expression that has no operator, such as a bare value.
            throw new ApplicationException("Error por operación no soportada de la regla CASO");
        }


        // ------------------------------------------------------
        // VALIDAR TIPOS DE DATOS > <
        // ------------------------------------------------------
        private bool ValidarTiposOperacionMayorMenor(string valor1, string valor2)
        {
            return (valor1.EsNumero() && valor2.EsNumero()) //si ambos son numero 
                || (valor1.EsFecha() && valor2.EsFecha());
        }
        #endregion
        
        /// <summary>
        /// Disposes the data access object only when called through Dispose, then clears the
        /// reference and lets BasePrc release its own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                bdValidarArchivo.Dispose();
            }
            bdValidarArchivo = null;
            base.Dispose(disposing);
        }

        /// <summary>
        /// The member names, uppercased, are the keywords searched for in rule text, so renaming a
        /// member changes the rule syntax.
        /// </summary>
        enum TipoRegla
        {
            Referencia, ValorEsperado, Longitud, Caso
        }

    }
}
