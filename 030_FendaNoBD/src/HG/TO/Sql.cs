/*
 * Builds dialect-specific SQL fragments for SQL Server or Oracle. Most methods switch on the
 * TipoBD of the Certificado passed to the constructor. A few overloads switch on an
 * EnumProveedorBD_TO argument instead. Every method returns text for the caller to splice into a
 * query and adds nothing to it on its own, except the parameterised DividirParaLike, which also
 * adds parameters to the IDbCommand it receives. When TipoBD matches no handled case, most methods
 * return an "Error en funcion ..." string rather than throwing, and that text ends up inside the
 * caller's SQL.
 */
using FendaNo.Comun.HG.TO;
using System;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text;

namespace FendaNo.BD.HG.TO
{
    /// <summary>
    /// Holds no per-query state; each call reads oCertificado.TipoBD when it runs, so one instance
    /// can build fragments for any number of queries.
    /// </summary>
    public class Sql
    {
        /// <summary>
        /// Certificate whose TipoBD picks the dialect in most methods; assigned only by the
        /// constructor.
        /// </summary>
        private Certificado oCertificado;

        /// <summary>
        /// Only FiltroConEmpresaSaludYSeguridad reads this field, for motor.Certificado.CodEmpresa;
        /// the constructor does not set it, so a caller assigns it before that call or gets a
        /// NullReferenceException.
        /// </summary>
        public Motor motor;

        /// <summary>
        /// Stores the reference without checks; a null Certificado only shows up as a
        /// NullReferenceException in the first method that reads TipoBD.
        /// </summary>
        public Sql(Certificado Certificado)
        {
            this.oCertificado = Certificado;
        }

        private string Decode(string Datos)
        {
            string Resultado = "";
            // Both handled engines get the same Decode(...) wrapper around Datos; any other TipoBD
            // falls through to the error text.
            switch (oCertificado.TipoBD)
            {
                case EnumTipoBD.SqlServer:
                case EnumTipoBD.Oracle:
                    return "Decode(" + Datos + ")";
            }

            // The fallback is returned, not thrown, so an unknown TipoBD fails only when the
            // database parses the generated statement.
            return "Error en funcion BD.Sql";
        }

        public string Upper(string Campo)
        {
            // Same output for both engines; only an unrecognised TipoBD changes the result, to the
            // error text.
            switch (oCertificado.TipoBD)
            {
                case EnumTipoBD.SqlServer:
                case EnumTipoBD.Oracle:
                    return "Upper(" + Campo + ")";
            }

            return "Error en funcion BD.Sql";
        }

        public string LeftJoin(string CampoLeft, string Campo2)
        {
            // Builds an outer-join comparison in operator form, where CampoLeft is the side whose
            // rows are all kept: ("a.x", "b.y") gives a.x*=b.y on SQL Server and a.x=b.y(+) on
            // Oracle, with the (+) placed on the optional side.
            switch (oCertificado.TipoBD)
            {
                case EnumTipoBD.SqlServer:
                    return CampoLeft + "*=" + Campo2;
                case EnumTipoBD.Oracle:
                    return CampoLeft + "=" + Campo2 + "(+)";
            }

            return "Error en funcion BD.Sql";
        }

        public string IncrementSequence(string Secuencia)
        {
            // Appends .NextVal to the name for both engines, so "SEQ" becomes SEQ.NextVal; the
            // name is not checked or quoted.
            switch (oCertificado.TipoBD)
            {
                case EnumTipoBD.SqlServer:
                case EnumTipoBD.Oracle:
                    return Secuencia + ".NextVal";
            }

            return "Error en funcion BD.Sql";
        }

        public string BitAnd(string Campo, int Valor)
        {
            // SQL Server converts Campo to bit first, which maps any nonzero value to 1 before the
            // &. With Campo 6 and Valor 4, Oracle BITAND gives 4, while SQL Server gives 1 & 4 =
            // 0. Compare BitAnd2.
            switch (oCertificado.TipoBD)
            {
                case EnumTipoBD.Oracle:
                    return string.Format("BITAND({0},{1})", Campo, Valor);
                case EnumTipoBD.SqlServer:
                    return string.Format("(convert(bit,{0}) & {1})", Campo, Valor);
            }

            return "Error en funcion BD.Sql";
        }

        public string BitAnd2(string Campo, int Valor)
        {
            // Identical to BitAnd on Oracle; SQL Server converts to INT so every bit of Campo
            // takes part. Campo 6 and Valor 4 gives 4 on both engines.
            switch (oCertificado.TipoBD)
            {
                case EnumTipoBD.Oracle:
                    return string.Format("BITAND({0},{1})", Campo, Valor);
                case EnumTipoBD.SqlServer:
                    return string.Format("(CONVERT(INT,{0}) & {1})", Campo, Valor);
            }

            return "Error en funcion BD.Sql";
        }

        public string ConvChar(string Campo)
        {
            // Converts with no length or style argument on either engine; the sized overload below
            // adds a VARCHAR length on SQL Server.
            switch (oCertificado.TipoBD)
            {
                case EnumTipoBD.Oracle:
                    return "TO_CHAR(" + Campo + ")";
                case EnumTipoBD.SqlServer:
                    return "Convert(varchar," + Campo + ")";
            }

            return "Error en funcion BD.Sql";
        }

        /// <summary>
        /// Convierte un campo a un string obteniendo el tipo de motor por medio del proveedor de la bd
        /// </summary>
        /// <param name="Campo">Campo a convertir a string</param>
        /// <param name="proveedorBD">Proveedor de la base de datos del metodo en ejecución</param>
        /// <returns></returns>
        public string ConvChar(string Campo, EnumProveedorBD_TO proveedorBD)
        {
            // Switches on the provider argument rather than oCertificado, so the text follows the
            // connection the caller is using. Providers other than OracleClient and SqlClient get
            // the error text.
            switch (proveedorBD)
            {
                case EnumProveedorBD_TO.OracleClient:
                    return "TO_CHAR(" + Campo + ")";
                case EnumProveedorBD_TO.SqlClient:
                    return "Convert(varchar," + Campo + ")";
            }

            return "Error en funcion BD.Sql";
        }

        /// <summary>
        /// Convierte un campo a un string.
        /// </summary>
        /// <param name="campo">Campo a convertir</param>
        /// <param name="cantidadCaracteres">Cantidad de caracteres máxima del campo.</param>
        /// <returns>Campo convertido en string.</returns>
        public string ConvChar(string campo, int cantidadCaracteres)
        {
            // cantidadCaracteres affects SQL Server only: ("x", 10) gives CONVERT(VARCHAR(10), x),
            // while Oracle ignores it and emits TO_CHAR(x).
            switch (oCertificado.TipoBD)
            {
                case EnumTipoBD.Oracle:
                    return "TO_CHAR(" + campo + ")";
                case EnumTipoBD.SqlServer:
                    return $"CONVERT(VARCHAR({cantidadCaracteres}), {campo})";
            }
            return "Error en funcion BD.Sql";
        }

        public string ConvChar(string Campo, string Formato)
        {
            // Only Oracle with a non-blank Formato gets a mask, quoted by Cadena: ("f",
            // "dd/mm/yyyy") gives TO_CHAR(f, 'dd/mm/yyyy'). SQL Server, and Oracle with a null or
            // blank Formato, fall back to one-argument ConvChar, so the format is dropped.
            if (oCertificado.TipoBD == EnumTipoBD.Oracle && !string.IsNullOrWhiteSpace(Formato))
                return "TO_CHAR(" + Campo + ", " + Cadena(Formato) + ")";
            else
                return ConvChar(Campo);
        }

        public string ConvCharConFormato(string Campo, string Formato = null)
        {
            // A null Formato takes FormatoFechaParaBD. On SQL Server that yields a CONVERT style
            // number when the culture's short date matches a known pattern, and otherwise the
            // uppercased pattern itself.
            string formatoAUsar = Formato ?? FormatoFechaParaBD();

            switch (oCertificado.TipoBD)
            {
                case EnumTipoBD.Oracle:
                    return "TO_CHAR(" + Campo + ", " + Cadena(formatoAUsar) + ")";
                case EnumTipoBD.SqlServer:
                    int iEstilo;
                    // The FORMAT route is used only when the default was taken and it is not a
                    // number. A culture pattern dd/MM/yyyy maps to 103 and yields
                    // Convert(varchar,f, 103). A pattern such as d/M/yyyy maps to nothing, fails
                    // TryParse and goes to ConvCharConFormato1.
                    if (Formato == null && !int.TryParse(formatoAUsar, out iEstilo))
                        return ConvCharConFormato1(Campo);
                    // An explicit Formato goes in unquoted on SQL Server, so it must already be a
                    // style number such as 103; the Oracle branch above quotes its mask through
                    // Cadena.
                    return "Convert(varchar," + Campo + ", " + formatoAUsar + ")";
            }

            return "Error en funcion BD.Sql";
        }

        public string ConvCharConFormato1(string Campo, string Formato = null)
        {
            // The default differs by engine. SQL Server gets the current culture's short date
            // pattern with its case kept and already quoted by Cadena, so .NET-style tokens such
            // as dd/MM/yyyy reach FORMAT. Oracle gets the uppercased pattern from
            // FormatoFechaParaBD.
            string formatoAUsar = Formato ?? (oCertificado.TipoBD == EnumTipoBD.SqlServer ? Cadena(CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern) : FormatoFechaParaBD());

            switch (oCertificado.TipoBD)
            {
                case EnumTipoBD.Oracle:
                    // Oracle quotes whatever format is in use, default or explicit.
                    return "TO_CHAR(" + Campo + ", " + Cadena(formatoAUsar) + ")";
                case EnumTipoBD.SqlServer:
                    // An explicit Formato is inserted as given here, so a SQL Server caller
                    // supplies its own quotes, e.g. "'yyyy-MM-dd'".
                    return "FORMAT(" + Campo + ", " + formatoAUsar + ")";
            }

            return "Error en funcion BD.Sql";
        }

        public string FormatoFechaParaBD()
        {
            // Uppercasing turns a culture pattern dd/MM/yyyy into DD/MM/YYYY. Oracle returns that
            // string as-is and uses it as a TO_CHAR mask.
            string formatoFechaSistema = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern.ToUpper();
            if (oCertificado.TipoBD == EnumTipoBD.SqlServer)
            {
                // The seven case-insensitive comparisons swap a matching pattern for its CONVERT
                // style number. Only two-digit day and month patterns match, so a pattern like
                // M/d/yyyy (uppercased M/D/YYYY) is returned unchanged.
                if (string.Compare(formatoFechaSistema, "dd/mm/yyyy", true) == 0)
                    formatoFechaSistema = "103";
                else if (string.Compare(formatoFechaSistema, "mm/dd/yyyy", true) == 0)
                    formatoFechaSistema = "101";
                else if (string.Compare(formatoFechaSistema, "yyyy/mm/dd", true) == 0)
                    formatoFechaSistema = "111";
                else if (string.Compare(formatoFechaSistema, "dd.mm.yyyy", true) == 0)
                    formatoFechaSistema = "104";
                else if (string.Compare(formatoFechaSistema, "yyyy.mm.dd", true) == 0)
                    formatoFechaSistema = "102";
                else if (string.Compare(formatoFechaSistema, "dd-mm-yyyy", true) == 0)
                    formatoFechaSistema = "105";
                else if (string.Compare(formatoFechaSistema, "mm-dd-yyyy", true) == 0)
                    formatoFechaSistema = "110";
            }
            return formatoFechaSistema;
        }

        public string SiNulo(string Columna, string Valor)
        {
            // Oracle gets nvl; every other TipoBD, not only SQL Server, gets IsNull, so this
            // method never returns the error text.
            switch (oCertificado.TipoBD)
            {
                case EnumTipoBD.Oracle:
                    return string.Format("nvl({0},{1})", Columna, Valor);
            }
            return string.Format("IsNull({0},{1})", Columna, Valor);
        }

        public string Length(string Columna)
        {
            // Oracle length counts characters, while DATALENGTH counts bytes and keeps trailing
            // spaces, so the two can differ for padded or Unicode values. Any non-Oracle type gets
            // DATALENGTH.
            switch (oCertificado.TipoBD)
            {
                case EnumTipoBD.Oracle:
                    return string.Format("length({0})", Columna);
            }

            return string.Format("DATALENGTH({0})", Columna);
        }

        public string Length1(string Columna)
        {
            // Pairs Oracle LENGTH with LEN, which ignores trailing spaces: 'ab  ' gives 2 on SQL
            // Server. Any non-Oracle type gets LEN.
            switch (oCertificado.TipoBD)
            {
                case EnumTipoBD.Oracle:
                    return string.Format("LENGTH({0})", Columna);
            }

            return string.Format("LEN({0})", Columna);
        }

        public string Length()
        {
            // Returns only the function name, for callers that add the parenthesised argument
            // themselves; the Oracle and non-Oracle split matches Length(string).
            switch (oCertificado.TipoBD)
            {
                case EnumTipoBD.Oracle:
                    return "length";
            }

            return "DATALENGTH";
        }


        /// <summary>
        /// Concatenar
        /// </summary>
        /// <returns>  La funcion concatenar para SQL o Oracle </returns>
        public string Concat()
        {
            // Returns an operator to place between operands: a + Concat() + b gives a||b on Oracle
            // or a+b on SQL Server.
            switch (oCertificado.TipoBD)
            {
                case EnumTipoBD.Oracle:
                    return "||";
                case EnumTipoBD.SqlServer:
                    return "+";
            }

            return "Error en funcion BD.Sql";
        }

        public string rownum(string orden)
        {
            // Oracle ignores orden and returns the RowNum pseudo-column, which numbers rows before
            // ORDER BY is applied. SQL Server numbers rows by orden through ROW_NUMBER.
            switch (oCertificado.TipoBD)
            {
                case EnumTipoBD.Oracle:
                    return "RowNum";
                case EnumTipoBD.SqlServer:
                    return "ROW_NUMBER() over(order by " + orden + ")";

            }

            return "Error en funcion BD.Sql";
        }

        public string ConvDate(string Campo)
        {
            // Neither branch gives a format, so Oracle TO_DATE relies on the session date format
            // and SQL Server on its default conversion rules.
            switch (oCertificado.TipoBD)
            {
                case EnumTipoBD.Oracle:
                    return "TO_DATE(" + Campo + ")";
                case EnumTipoBD.SqlServer:
                    return "Convert(datetime," + Campo + ")";
            }

            return "Error en funcion BD.Sql";
        }

        public string ConvInt(string Campo)
        {
            // Both engines round up rather than truncate: 2.1 gives 3 and -2.1 gives -2.
            switch (oCertificado.TipoBD)
            {
                case EnumTipoBD.Oracle:
                    return "CEIL(" + Campo + ")";
                case EnumTipoBD.SqlServer:
                    return "CEILING(" + Campo + ")";
            }

            return "Error en funcion BD.Sql";
        }

        public string ConvNumber(string Campo)
        {
            // Oracle TO_NUMBER versus SQL Server CONVERT to NUMERIC, with no precision or scale
            // given.
            switch (oCertificado.TipoBD)
            {
                case EnumTipoBD.Oracle:
                    return "TO_NUMBER(" + Campo + ")";
                case EnumTipoBD.SqlServer:
                    return "CONVERT(NUMERIC," + Campo + ")";
            }

            return "Error en funcion BD.Sql";
        }

        /// <summary>
        /// Convertir un campo en Numerico obteniendo el tipo de motor por medio del proveedor de la bd
        /// </summary>
        /// <param name="Campo">Campo a convertir a Numerico</param>
        /// <param name="proveedorBD">Proveedor de la base de datos del metodo en ejecución</param>
        /// <returns></returns>
        public string ConvNumber(string Campo, EnumProveedorBD_TO proveedorBD)
        {
            // Provider-based twin of ConvNumber; it ignores oCertificado, and unknown providers
            // get the error text.
            switch (proveedorBD)
            {
                case EnumProveedorBD_TO.OracleClient:
                    return "TO_NUMBER(" + Campo + ")";
                case EnumProveedorBD_TO.SqlClient:
                    return "CONVERT(NUMERIC," + Campo + ")";
            }

            return "Error en funcion BD.Sql";
        }



        public string TruncDate(string Campo)
        {
            // Removes the time of day. SQL Server writes the value in style 112, an eight-digit
            // yyyymmdd string, and casts it back to DATETIME, giving midnight of the same day.
            // Oracle TRUNC with no unit does the same.
            switch (oCertificado.TipoBD)
            {
                case EnumTipoBD.Oracle:
                    return "TRUNC(" + Campo + ")";
                case EnumTipoBD.SqlServer:
                    return "CAST(CONVERT(VARCHAR(20), " + Campo + ", 112) AS DATETIME)";
            }

            return "Error en funcion BD.Sql";
        }

        public string TruncNumeric(string Campo, int Precision, int Funcion)
        {
            // Oracle always truncates and ignores Funcion; SQL Server ROUND truncates only when
            // Funcion is nonzero. For 2.567 with Precision 2, Oracle gives 2.56, and SQL Server
            // gives 2.56 with Funcion 1 or 2.57 with Funcion 0.
            switch (oCertificado.TipoBD)
            {
                case EnumTipoBD.Oracle:
                    return "TRUNC(" + Campo + ", " + Precision.ToString() + ")";
                case EnumTipoBD.SqlServer:
                    return "ROUND( " + Campo + ", " + Precision.ToString() + ", " + Funcion.ToString() + ")";
            }

            return "Error en funcion BD.Sql";
        }

        public string Format(string Valor)
        {
            // Oracle returns Valor untouched. SQL Server returns text with up to five decimals and
            // no trailing zeros, so 12.50 becomes '12.5' and 3.000 becomes '3'.
            switch (oCertificado.TipoBD)
            {
                case EnumTipoBD.Oracle:
                    return Valor;
                case EnumTipoBD.SqlServer:
                    return "FORMAT( " + Valor + ",  '0.#####')";
            }

            return "Error en funcion BD.Sql";
        }

        public string TruncNumeric2(string Campo)
        {
            // Oracle leaves Campo as it is; SQL Server converts it to a double-precision float.
            switch (oCertificado.TipoBD)
            {
                case EnumTipoBD.Oracle:
                    return Campo;
                case EnumTipoBD.SqlServer:
                    return "CONVERT(DOUBLE PRECISION, " + Campo + ")";
            }

            return "Error en funcion BD.Sql";
        }

        public string DatePart(string Campo, string Parte)
        {
            string Resultado = "";
            // The check is case-sensitive and runs before any SQL is built, so "Year" throws
            // SystemException here even though the Oracle branch lowercases again.
            if (Parte != "year" && Parte != "month" && Parte != "day")
                throw new SystemException("Parametro no permitido en funcion DatePart");

            switch (oCertificado.TipoBD)
            {
                case EnumTipoBD.SqlServer:
                    // Datepart returns a number, while the Oracle branch returns TO_CHAR text:
                    // March gives 3 here but '03' on Oracle.
                    return "Datepart(" + Parte + "," + Campo + ")";
                case EnumTipoBD.Oracle:
                    switch (Parte.ToLower())
                    {
                        case "year":
                            Resultado = "yyyy";
                            break;
                        case "month":
                            Resultado = "mm";
                            break;
                        case "day":
                            Resultado = "dd";
                            break;
                    }

                    return "To_Char(" + Campo + ",'" + Resultado + "')";
            }

            return "Error en funcion BD.Sql";
        }

        public string DatePart2(string Campo, string Parte)
        {
            string Resultado = "";
            // Lowercasing first means any casing of year, month or day passes the check, unlike
            // DatePart.
            Parte = Parte.ToLower();
            if (Parte != "year" && Parte != "month" && Parte != "day")
                throw new SystemException("Parametro no permitido en funcion DatePart");

            switch (oCertificado.TipoBD)
            {
                case EnumTipoBD.SqlServer:
                    // Calls the part as a function, e.g. month(x), prefixes '0' and keeps the
                    // rightmost 2 characters, or 4 for year. Month 3 gives RIGHT('0' + '3', 2) =
                    // '03', which matches Oracle To_Char(x,'mm').
                    return "RIGHT('0' + RTRIM(" + Parte + "(" + Campo + ")), " + (Parte.Equals("year") ? "4" : "2") + ")";
                case EnumTipoBD.Oracle:
                    switch (Parte.ToLower())
                    {
                        case "year":
                            Resultado = "yyyy";
                            break;
                        case "month":
                            Resultado = "mm";
                            break;
                        case "day":
                            Resultado = "dd";
                            break;
                    }

                    return "To_Char(" + Campo + ",'" + Resultado + "')";
            }

            return "Error en funcion BD.Sql";
        }

        public string Now()
        {
            // The ODBC escape {fn NOW()} is kept only for a TipoBD other than the two handled
            // below.
            string Resultado = "{fn NOW()}";

            switch (oCertificado.TipoBD)
            {
                case EnumTipoBD.Oracle:
                    Resultado = "sysdate";
                    break;
                case EnumTipoBD.SqlServer:
                    Resultado = "GetDate()";
                    break;

            }
            return Resultado;
        }


        public string Owner()
        {
            string Resultado = "";

            // Schema prefix for object names: Owner() + "T" gives dbo.T on SQL Server, or T on
            // Oracle and any other type.
            switch (oCertificado.TipoBD)
            {
                case EnumTipoBD.Oracle:
                    Resultado = "";
                    break;
                case EnumTipoBD.SqlServer:
                    Resultado = "dbo.";
                    break;

            }
            return Resultado;
        }

        /// <summary>
        /// Muestra el prefijo de la base de datos por medio del proveedor de la BD
        /// </summary>
        /// <param name="proveedorBD">Proveedor de la base de datos del metodo en ejecución</param>
        /// <returns>Prefijo de la BD</returns>
        public string Owner(EnumProveedorBD_TO proveedorBD)
        {
            string Resultado = "";

            // Provider-based twin of Owner(); any provider other than SqlClient gets an empty
            // prefix.
            switch (proveedorBD)
            {
                case EnumProveedorBD_TO.OracleClient:
                    Resultado = "";
                    break;
                case EnumProveedorBD_TO.SqlClient:
                    Resultado = "dbo.";
                    break;

            }
            return Resultado;
        }



        public string SubStr(string Campo, int Inicio, string Longitud)
        {
            // Inicio is 1-based on both engines. Longitud is text, so it may be a column or an
            // expression, and it goes in unchanged.
            switch (oCertificado.TipoBD)
            {
                case EnumTipoBD.SqlServer:
                    return "SubString(" + Campo + "," + Inicio.ToString() + "," + Longitud + ")";
                case EnumTipoBD.Oracle:
                    return "SubStr(" + Campo + "," + Inicio.ToString() + "," + Longitud + ")";
            }

            return "Error en funcion BD.Sql";
        }

        public string charIndex(string Campo, string Substring)
        {
            // Argument order differs by engine: CHARINDEX takes the sought text first, INSTR takes
            // the searched text first. Both return a 1-based position, or 0 when the text is
            // absent.
            switch (oCertificado.TipoBD)
            {
                case EnumTipoBD.SqlServer:
                    return "CHARINDEX(" + Substring + "," + Campo + ")";
                case EnumTipoBD.Oracle:
                    return "INSTR(" + Campo + "," + Substring + ")";
            }

            return "Error en funcion BD.Sql";
        }

        public string Trim(string Campo)
        {
            // SQL Server nests LTRIM and RTRIM to strip spaces at both ends, as Oracle TRIM does.
            switch (oCertificado.TipoBD)
            {
                case EnumTipoBD.SqlServer:
                    return "LTRIM(RTRIM(" + Campo + "))";
                case EnumTipoBD.Oracle:
                    return "TRIM(" + Campo + ")";
            }

            return "Error en funcion BD.Sql";
        }

        public string SubStr2(string Campo, int Inicio, int Longitud)
        {
            // SQL Server receives Longitud + 1 while Oracle receives Longitud: (c, 1, 3) gives
            // SubString(c,1,4) against SubStr(c,1,3).
            switch (oCertificado.TipoBD)
            {
                case EnumTipoBD.SqlServer:
                    return "SubString(" + Campo + "," + Inicio.ToString() + "," + (Longitud + 1).ToString() + ")";
                case EnumTipoBD.Oracle:
                    return "SubStr(" + Campo + "," + Inicio.ToString() + "," + Longitud.ToString() + ")";
            }

            return "Error en funcion BD.Sql";
        }

        /// <summary>
        /// Funcion que mediante una variable define un substring
        /// </summary>
        /// <param name="Campo"> Campo que desea buscar</param>
        /// <param name="Inicio"> Inicio de la cadena</param>
        /// <param name="Longitud"> Longitud de la cadena</param>
        /// <returns></returns>
        public string SubStr3(string Campo, string Inicio, string Longitud)
        {
            // Expression form of SubStr2. The +1 is written into the SQL itself, so (c, "p", "n")
            // gives SubString(c,p,n+1) on SQL Server and SubStr(c,p,n) on Oracle.
            switch (oCertificado.TipoBD)
            {
                case EnumTipoBD.SqlServer:
                    return "SubString(" + Campo + "," + Inicio + "," + Longitud + "+1)";
                case EnumTipoBD.Oracle:
                    return "SubStr(" + Campo + "," + Inicio + "," + Longitud + ")";
            }

            return "Error en funcion BD.Sql";
        }
        public string SubStrRight(string Campo, int Longitud)
        {
            // Oracle counts from the end with a negative start: Longitud 3 gives SubStr(c,-3,3),
            // the last three characters, which matches RIGHT(c,3).
            switch (oCertificado.TipoBD)
            {
                case EnumTipoBD.SqlServer:
                    return string.Format("RIGHT({0},{1})", Campo, Longitud);
                case EnumTipoBD.Oracle:
                    return string.Format("SubStr({0},-{1},{2})", Campo, Longitud, Longitud);
            }

            return "Error en funcion BD.Sql.SubStrRigth";
        }

        public string SubStr()
        {
            // Returns the function name only, for callers that build the argument list themselves.
            switch (oCertificado.TipoBD)
            {
                case EnumTipoBD.SqlServer:
                    return "SubString";
                case EnumTipoBD.Oracle:
                    return "SubStr";
            }

            return "Error en funcion BD.Sql";
        }

        public string EmptyBlob()
        {
            // Initial value for a blob column: Oracle EMPTY_BLOB() creates an empty locator, and
            // SQL Server stores NULL.
            switch (oCertificado.TipoBD)
            {
                case EnumTipoBD.SqlServer:
                    return "NULL";
                case EnumTipoBD.Oracle:
                    return "EMPTY_BLOB()";
            }

            return "Error en funcion BD.Sql";
        }
        public string restarDias(string FechaIni, string FechaFin)
        {
            // Days from FechaIni to FechaFin, positive when FechaFin is later. Oracle subtraction
            // keeps fractions, so 12 hours gives 0.5. DATEDIFF counts day boundaries crossed, so
            // 23:00 to 01:00 the next day gives 1.
            switch (oCertificado.TipoBD)
            {
                case EnumTipoBD.Oracle:
                    return " " + FechaFin + "-" + FechaIni + " ";
                case EnumTipoBD.SqlServer:
                    return "DATEDIFF(DAY," + FechaIni + "," + FechaFin + ")";
            }

            return "Error en funcion Year.Sql";
        }

        /// <summary>
        /// Primero del Mes
        /// </summary>
        /// <param name="FechaIni"></param>
        /// <returns>Retorna el primer dia del mes </returns>
        public string PrimerDiaMes(string FechaIni)
        {
            // SQL Server counts whole months from base date 0 to FechaIni and adds them back to 0,
            // which lands on the first of FechaIni's month at midnight. Oracle converts with
            // TO_DATE and truncates to MONTH.
            switch (oCertificado.TipoBD)
            {
                case EnumTipoBD.Oracle:
                    return " TRUNC(to_date(" + FechaIni + "), 'MONTH') ";
                case EnumTipoBD.SqlServer:
                    return "DATEADD(MONTH, DATEDIFF(MONTH, 0, " + FechaIni + "), 0) ";
            }

            return "Error en funcion Year.Sql";
        }

        public string Fecha(DateTime Fecha)
        {
            // Both engines get the date only, written yyyy/MM/dd and read back with a matching
            // mask on Oracle or style 102 on SQL Server. The ODBC {ts ...} fallback for other
            // types also carries hours, minutes and seconds.
            switch (oCertificado.TipoBD)
            {
                case EnumTipoBD.Oracle:
                    return "to_date('" + Fecha.ToString("yyyy/MM/dd") + "','yyyy/mm/dd')";
                case EnumTipoBD.SqlServer:
                    return "convert(Datetime,'" + Fecha.ToString("yyyy/MM/dd") + "',102)";
            }

            return "{ts'" + Fecha.ToString("yyyy-MM-dd HH:mm:ss") + "'}";
        }

        public string FechaAddMonths(string Columna, int Meses)
        {
            // Every type except SQL Server, unrecognised ones included, gets ADD_MONTHS, so this
            // never returns the error text. A negative Meses moves the date back.
            switch (oCertificado.TipoBD)
            {
                case EnumTipoBD.SqlServer:
                    return "DATEADD(MONTH, " + Meses.ToString() + ", " + Columna + ")";
                case EnumTipoBD.Oracle:
                default:
                    return "ADD_MONTHS(" + Columna + ", " + Meses.ToString() + ")";
            }
        }

        public string FechaAddDays(string Columna, string Dias)
        {
            // Dias is SQL text, so it can be a number or a column. Oracle adds it straight to the
            // date, where a fraction such as 0.5 means half a day.
            switch (oCertificado.TipoBD)
            {
                case EnumTipoBD.SqlServer:
                    return "DATEADD(DAY, " + Dias + ", " + Columna + ")";
                case EnumTipoBD.Oracle:
                default:
                    return Columna + "+" + Dias;
            }
        }

        /// <summary>
        /// Fecha
        /// </summary>
        /// <param name="Valor">Valor que representa la fecha</param>
        /// <returns>La fecha de acuerdo a la base datos </returns>
        public string Fecha(string Valor)
        {
            // Valor must not be null, since Trim is called on it. Blank or whitespace text yields
            // the keyword NULL. Otherwise Fecha_TO.ParseFecha produces a DateTime and the DateTime
            // overload builds the literal, so the time is dropped on both engines.
            if (Valor.Trim() == "")
                return "NULL";
            else
            {
                DateTime Fecha = Fecha_TO.ParseFecha(Valor);
                return this.Fecha(Fecha);
            }
        }

        public string Fecha2(string Fecha)
        {
            // Fecha goes in unquoted, so the caller passes a quoted literal or a column whose text
            // is in yyyy/mm/dd form.
            switch (oCertificado.TipoBD)
            {
                case EnumTipoBD.Oracle:
                    return "to_date(" + Fecha + ",'yyyy/mm/dd')";
                case EnumTipoBD.SqlServer:
                    return "convert(Datetime," + Fecha + ",102)";
            }

            return "{ts'" + Fecha + "'}";
        }

        public string Fecha(DataRow drDato, string Columna)
        {
            // A DBNull cell gives NULL. Any other value is cast to DateTime, so a column holding a
            // non-date value throws InvalidCastException.
            if (drDato.IsNull(Columna))
                return "NULL";
            else
            {
                return Fecha((DateTime)drDato[Columna]);
            }
        }

        public string FechaHora(string Fecha)
        {
            string Resultado = "";
            switch (oCertificado.TipoBD)
            {
                case EnumTipoBD.Oracle:
                    // Quotes are doubled so the value stays inside one literal. For Oracle, Fecha
                    // must already be in yyyy/MM/dd HH:MI form, where HH is a 00–23 hour.
                    Resultado = "to_date('" + Fecha?.Replace("'", "''") + "','yyyy/MM/dd HH24:MI')";
                    break;
                // Every type except Oracle, SQL Server included, gets the ODBC timestamp escape,
                // which expects yyyy-mm-dd hh:mm:ss text. A null Fecha becomes an empty literal in
                // either branch.
                default:
                    Resultado = "{ts'" + Fecha?.Replace("'", "''") + "'}";
                    break;
            }

            return Resultado;
        }


        public string Numero(decimal Valor)
        {
            // The invariant culture keeps a dot separator whatever the thread culture: 1234.5m
            // gives 1234.5, never 1234,5.
            return Valor.ToString(CultureInfo.InvariantCulture);
        }

        public string Numero(string Valor)
        {
            // When Validar_TO.EsNumeroBlanco returns false the result is NULL. Otherwise
            // Decimal.Parse reads the text with the current culture and writes it back invariant,
            // so '3,5' in a comma-decimal culture becomes 3.5.
            if (Validar_TO.EsNumeroBlanco(Valor) == false)
                return "NULL";
            else
                return Decimal.Parse(Valor).ToString(CultureInfo.InvariantCulture);
        }

        public string Cadena(string Valor)
        {
            // Wraps the value in single quotes and doubles embedded ones: it's gives 'it''s'. A
            // null Valor gives '' because the null from ?. concatenates as empty.
            return "'" + Valor?.Replace("'", "''") + "'";
        }

        public string Mayuscula(string Columna)
        {
            // Same output as Upper; only the fallback text differs.
            switch (oCertificado.TipoBD)
            {
                case EnumTipoBD.SqlServer:
                case EnumTipoBD.Oracle:
                    return "Upper(" + Columna + ")";
            }

            return "Error en funcion Upper.Sql";
        }

        public string Year(string Fecha)
        {
            // Both engines return a number; Oracle converts the TO_CHAR text back with TO_NUMBER.
            switch (oCertificado.TipoBD)
            {
                case EnumTipoBD.Oracle:
                    return "TO_NUMBER(TO_CHAR(" + Fecha + ", 'yyyy'))";
                case EnumTipoBD.SqlServer:
                    return "YEAR(" + Fecha + ")";
            }

            return "Error en funcion Year.Sql";
        }

        public string Month(string Fecha)
        {
            // Like Year, Oracle turns the 'mm' text back into a number, so March gives 3 on both
            // engines.
            switch (oCertificado.TipoBD)
            {
                case EnumTipoBD.Oracle:
                    return "TO_NUMBER(TO_CHAR(" + Fecha + ", 'mm'))";
                case EnumTipoBD.SqlServer:
                    return "MONTH(" + Fecha + ")";
            }

            return "Error en funcion Month.Sql";
        }
        public string MonthName(string Fecha)
        {
            // Oracle 'MONTH' pads the name with trailing spaces to a fixed width, and both engines
            // name the month in the session's language. SQL Server uppercases its name to match
            // Oracle's uppercase output.
            switch (oCertificado.TipoBD)
            {
                case EnumTipoBD.Oracle:
                    return "TO_CHAR(" + Fecha + ", 'MONTH')";
                case EnumTipoBD.SqlServer:
                    return "UPPER(DATENAME(month," + Fecha + "))";
            }

            return "Error en funcion DATENAME.Sql";
        }

        public string Day(string Fecha)
        {
            // Oracle converts the 'dd' text back with TO_NUMBER, so day 5 gives 5 on both engines.
            switch (oCertificado.TipoBD)
            {
                case EnumTipoBD.Oracle:
                    return "TO_NUMBER(TO_CHAR(" + Fecha + ", 'dd'))";
                case EnumTipoBD.SqlServer:
                    return "DAY(" + Fecha + ")";
            }
            return "Error en funcion Day.Sql";
        }

        /// <summary>
        /// Splits Cadena on single spaces, skips empty pieces and ANDs one Upper(Columna) like
        /// '%WORD%' test per word, with the word uppercased. ("red car", "c.d") gives (Upper(c.d)
        /// like '%RED%' and Upper(c.d) like '%CAR%'). A blank Cadena gives ().
        /// </summary>
        public string DividirParaLike(string Cadena, string Columna)
        {
            String[] Datos;
            StringBuilder Resultado = new StringBuilder("(");
            bool Primero = false;

            Datos = Cadena.Split(' ');
            foreach (string Dato in Datos)
            {
                if (!Dato.Trim().Equals(""))
                {
                    // Primero becomes true after the first test is written, so ' and ' goes only
                    // between tests, never first.
                    if (Primero)
                        Resultado.Append(" and ");

                    // Quotes in each word are doubled so the word stays inside one literal.
                    Resultado.Append(Mayuscula(Columna) + " like '%" + Dato.ToUpper().Replace("'", "''") + "%'");
                    Primero = true;

                }
            }
            Resultado.Append(")");
            return Resultado.ToString();
        }

        /// <summary>
        /// Same word split as above, but each word becomes an IDbCommand parameter holding %WORD%
        /// instead of inline text. Parameter names come only from Columna and position, so each
        /// call on one Comando needs a distinct Columna. NombreParam uses the provider of the motor
        /// argument's certificate, not oCertificado.
        /// </summary>
        public string DividirParaLike(string Cadena, string Columna, IDbCommand Comando, Motor motor)
        {
            String[] Datos;
            string Resultado = "(";
            bool Primero = false;

            Datos = Cadena.Split(' ');

            int Sufijo = 0;

            foreach (string Dato in Datos)
            {
                // Sufijo counts every piece, blank ones included, so names follow split positions:
                // "red  car" on c.d gives c_d1 and c_d3.
                Sufijo++;

                if (!Dato.Trim().Equals(""))
                {
                    if (Primero)
                        Resultado += " and ";

                    // Nombre del parametro para el DBCommand
                    string NombreParametro = (Columna + Sufijo).Replace('.', '_');

                    // Valor que debe contener el Parametro
                    string ValorParametro = "%" + Dato.ToUpper() + "%";

                    // Creación del parámetro
                    IDbDataParameter Parametro = Comando.CreateParameter();
                    // The same NombreParam call builds the placeholder in the SQL below, so the
                    // text and the parameter name match.
                    Parametro.ParameterName = motor.NombreParam(NombreParametro, motor.Certificado.ProveedorBD);
                    Parametro.Value = ValorParametro;

                    // Añadiendo el parámetro al IDbCommand
                    Comando.Parameters.Add(Parametro);

                    // Construcción de la consulta
                    Resultado += Mayuscula(Columna) + " like " + motor.NombreParam(NombreParametro, motor.Certificado.ProveedorBD);

                    Primero = true;

                }
            }
            Resultado += ")";
            return Resultado;
        }

        public string DividirParaDataView(string Dato)
        {
            string[] Aux;
            int i;
            string Resultado = "";
            // Empty pieces are not skipped here: two spaces in a row add a Descripcion like '**'
            // term. The filter is for a DataView, so * is the wildcard and the column name is
            // fixed as Descripcion.
            Aux = Dato.ToUpper().Split(" ".ToCharArray());
            for (i = 0; i <= Aux.Length - 1; i++)
            {
                Resultado = Resultado + "Descripcion like '*" + Aux[i].Replace("'", "''") + "*'";
                if (i < Aux.Length - 1)
                    Resultado += " and ";
            }
            return Resultado;
        }

        public string Last_day(string fecha)
        {
            // Both give the last day of fecha's month. SQL Server EOMONTH returns a date with no
            // time part, while Oracle LAST_DAY keeps the input's time.
            switch (oCertificado.TipoBD)
            {
                case EnumTipoBD.Oracle:
                    return "LAST_DAY(TO_DATE(" + fecha + "))";
                case EnumTipoBD.SqlServer:
                    return "EOMONTH(Convert(datetime," + fecha + "))";
            }

            return "Error en funcion Last_day.Sql";
        }

        public string ConvDate2(string Campo)
        {
            // Reads month-first text: style 101 on SQL Server and an MM/dd/yyyy mask on Oracle.
            switch (oCertificado.TipoBD)
            {
                case EnumTipoBD.Oracle:
                    return "TO_DATE(" + Campo + ",' MM/dd/yyyy')";
                case EnumTipoBD.SqlServer:
                    return "Convert(datetime," + Campo + ",101)";
            }

            return "Error en funcion BD.Sql";
        }


        public string Top(int cantRegistros)
        {
            // Top and rownum(int) complement each other, since each returns an empty string on the
            // other engine. One query can hold both: 10 gives TOP 10 after SELECT on SQL Server
            // and ROWNUM <= 10 in the WHERE on Oracle.
            switch (oCertificado.TipoBD)
            {
                case EnumTipoBD.Oracle:
                    return "";
                case EnumTipoBD.SqlServer:
                    return "TOP " + cantRegistros.ToString() + "";
            }

            return "Error en funcion Upper.Sql";
        }

        public string rownum(int cantRegistros)
        {
            // Oracle applies ROWNUM before ORDER BY, so the limit picks rows before they are
            // sorted.
            switch (oCertificado.TipoBD)
            {
                case EnumTipoBD.SqlServer:
                    return "";
                case EnumTipoBD.Oracle:
                    return "ROWNUM <= " + cantRegistros.ToString() + "";

            }

            return "Error en funcion Upper.Sql";
        }

        public string NoLock()
        {

            // Hint to append after a table name. SQL Server gets (NOLOCK), which reads without
            // shared locks and may return uncommitted rows. Oracle gets a single space and other
            // types an empty string, so this never returns the error text.
            switch (oCertificado.TipoBD)
            {
                case EnumTipoBD.Oracle:
                    return " ";
                case EnumTipoBD.SqlServer:
                    return " (NOLOCK)";
            }
            return "";
        }

        public string CompararBoolPositivo(bool valor)
        {
            // Evaluates valor in C# and emits a constant predicate: true gives 1 = 1, which always
            // holds, and false gives 0 = 1, which never does.
            return $"{Convert.ToInt32(valor)} = 1";
        }

        public string CompararBoolPositivo(decimal? valor)
        {
            // Only presence counts: any value, including 0, gives 1 = 1, and null gives 0 = 1.
            return CompararBoolPositivo(valor != null);
        }

        public string CompararBoolPositivo(DateTime? valor)
        {
            return CompararBoolPositivo(valor != null);
        }

        public string CompararBoolNegativo(bool valor)
        {
            // The inverse constant: true gives 1 = 0, which never holds, and false gives 0 = 0,
            // which always does.
            return $"{Convert.ToInt32(valor)} = 0";
        }

        public string CompararBoolNegativo(decimal? valor)
        {
            // A null value gives 0 = 0 and any value gives 1 = 0, so the predicate holds only when
            // nothing was supplied.
            return CompararBoolNegativo(valor != null);
        }

        public string CompararBoolNegativo(DateTime? valor)
        {
            return CompararBoolNegativo(valor != null);
        }

        public string ValorOpcional(decimal? valor, string valorOpcional)
        {
            // "#0" rounds to a whole number with no group separators: 12.6 gives 13 and 0.4 gives
            // 0. A null value returns valorOpcional unchanged.
            return valor != null ? valor.Value.ToString("#0") : valorOpcional;
        }

        public string ValorHomologado(string valor, params string[] opciones)
        {
            // A null or one-item list throws ApplicationException before anything is built; two
            // items give a single WHEN/THEN pair with no ELSE.
            if (opciones == null || opciones.Length < 2)
                throw new ApplicationException("Para usar la función de homologación debe tener por lo menos dos opciones");

            var strCase = "CASE " + valor;
            var i = 0;

            // Odd positions become WHEN values and even positions their THEN results, and an
            // unpaired last item becomes ELSE. ("c.t", "1", "'A'", "2", "'B'", "'X'") gives CASE
            // c.t WHEN 1 THEN 'A' WHEN 2 THEN 'B' ELSE 'X' END. Items are not quoted here.
            foreach (var opcion in opciones)
            {
                i++;
                if (i % 2 != 0)
                {
                    if (i < opciones.Length)
                        strCase += " WHEN " + opcion;
                    else
                        strCase += " ELSE " + opcion;
                }
                else
                    strCase += " THEN " + opcion;
            }

            strCase += " END";

            return strCase;
        }

        public string ConvDate4(string Campo)
        {
            // Renders a date as day-first text: style 103 (dd/mm/yyyy) on SQL Server and a
            // dd/MM/yyyy mask on Oracle.
            switch (oCertificado.TipoBD)
            {
                case EnumTipoBD.Oracle:
                    return "TO_CHAR(" + Campo + ",' dd/MM/yyyy')";
                case EnumTipoBD.SqlServer:
                    return "Convert(varchar," + Campo + ",103)";
            }

            return "Error en funcion BD.Sql";
        }

        public string FiltroConEmpresaSaludYSeguridad(EnumTablasMaestras_TO tablaMaestra, string sValor)
        {
            string tablaSql = "";

            switch (tablaMaestra)
            {
                case EnumTablasMaestras_TO.CONSULTAMEDICA_TSS:
                    tablaSql = "CONSULTAMEDICA_TSS VV WHERE 1 = 1";
                    break;
                case EnumTablasMaestras_TO.ANAMNESIS_TSS:
                    tablaSql = "ANAMNESIS_TSS VV WHERE 1 = 1";
                    break;
                case EnumTablasMaestras_TO.PROGRAMASALUD_TSS:
                    tablaSql = "PROGRAMASALUD_TSS WHERE 1 = 1";
                    break;
                case EnumTablasMaestras_TO.ENTIDADPROGRAMASALUD_TSS:
                    tablaSql = "ENTIDADPROGRAMASALUD_TSS WHERE 1 = 1";
                    break;
                case EnumTablasMaestras_TO.ESCALAVALORES_TSS:
                    tablaSql = "ESCALAVALORES_TSS WHERE 1 = 1";
                    break;
                case EnumTablasMaestras_TO.DOCENTE_TPP:
                    tablaSql = "DOCENTE_TPP WHERE 1 = 1";
                    break;
                case EnumTablasMaestras_TO.EJECUCIONPROGRAMASALUD_TSS:
                    tablaSql = "EJECUCIONPROGRAMASALUD_TSS WHERE 1 = 1";
                    break;
                default:
                    break;
            }

            // Both engines get the same AND condition on CODEMPRESA, so the caller appends it
            // after an existing WHERE. The number comes from the motor field's certificate, not
            // oCertificado; an unrecognised TipoBD still gets the error text.
            switch (oCertificado.TipoBD)
            {
                case EnumTipoBD.Oracle:
                    return "  AND CODEMPRESA = " + motor.Certificado.CodEmpresa.ToString() + "";
                case EnumTipoBD.SqlServer:
                    return "  AND CODEMPRESA = " + motor.Certificado.CodEmpresa.ToString() + "";
            }

            return "Error en funcion BD.Sql";
        }
    }
}
