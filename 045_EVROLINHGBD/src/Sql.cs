/*
 * Generates dialect-specific SQL text for Oracle or SQL Server, choosing the form from the TipoBD
 * of the Certificado passed to the constructor. Each method places the caller's expressions into
 * the matching function call, operator or keyword, and callers embed the returned string in their
 * own query text. Arguments are inserted verbatim; only Cadena, Numero and the LIKE builders quote
 * or parameterize values. When TipoBD matches neither dialect, most methods return an error
 * message string instead of throwing, while others fall back to ODBC escapes or to one dialect's
 * syntax. The public motor field is read by the parameterized DividirParaLike and by
 * FiltroConEmpresaSaludYSeguridad, so it must be assigned before they are called.
 */
using EVROLIN.HG.Comun;
using System;
using System.Data;
using System.Globalization;

namespace EVROLIN.HG.BD
{
    public class Sql
    {
        /// <summary>
        /// Connection profile whose TipoBD drives every switch below; it is read on each call, not
        /// cached.
        /// </summary>
        private Certificado oCertificado;
        /// <summary>
        /// The constructor does not set this; its owner must assign it before DividirParaLike with
        /// a command or FiltroConEmpresaSaludYSeguridad is called, because both dereference it.
        /// </summary>
        public Motor motor;

        public Sql(Certificado Certificado)
        {
            oCertificado = Certificado;
        }

        private string Decode(string Datos)
        {
            string sRetorno = "";

            switch (oCertificado.TipoBD)
            {
                case EnumTipoBD.SqlServer:
                case EnumTipoBD.Oracle:
                    return "Decode(" + Datos + ")";                    
            }
            return "Error en funcion BD.Sql";
        }       

        /// <summary>
        /// On SQL Server this relies on a user function dbo.CapitalizarTexto, which must exist in
        /// the database. Oracle uses the built-in INITCAP.
        /// </summary>
        public string Capitalizar(string campo)
        {
            switch (oCertificado.TipoBD)
            {
                case EnumTipoBD.SqlServer:
                    return "dbo.CapitalizarTexto(" + campo + ")";
                case EnumTipoBD.Oracle:
                    return "INITCAP(" + campo + ")";
            }
            return "Error en función BD.Sql";

        }

        public string Upper(string Campo)
        {
            switch (oCertificado.TipoBD)
            {
                case EnumTipoBD.SqlServer:
                case EnumTipoBD.Oracle:
                    return "Upper(" + Campo + ")";
            }
            return "Error en funcion BD.Sql";
        }

        /// <summary>
        /// Returns a WHERE-clause outer-join condition, not a JOIN clause. The rows of CampoLeft's
        /// table are kept. For example, LeftJoin("a.id","b.id") gives "a.id*=b.id" on SQL Server
        /// and "a.id=b.id(+)" on Oracle.
        /// </summary>
        public string LeftJoin(string CampoLeft, string Campo2)
        {
            switch (oCertificado.TipoBD)
            {
                case EnumTipoBD.SqlServer:
                    return CampoLeft + "*=" + Campo2;
                case EnumTipoBD.Oracle:
                    return CampoLeft + "=" + Campo2 + "(+)";
            }
            return "Error en funcion BD.Sql";
        }

        /// <summary>
        /// Both dialects produce the same text, the sequence name followed by ".NextVal", for
        /// example "SEQ_X.NextVal".
        /// </summary>
        public string IncrementSequence(string Secuencia)
        {
            switch (oCertificado.TipoBD)
            {
                case EnumTipoBD.SqlServer:
                    return Secuencia + ".NextVal";
                case EnumTipoBD.Oracle:
                    return Secuencia + ".NextVal";
            }
            return "Error en funcion BD.Sql";
        }

        /// <summary>
        /// On SQL Server, Campo is converted to bit first, so the left operand becomes 0 or 1
        /// before the AND. BitAnd2 converts to INT and keeps every bit. Example with a value of 6
        /// and Valor 2: BitAnd gives (1 &amp; 2) = 0, BitAnd2 gives 6 &amp; 2 = 2, and Oracle
        /// BITAND gives 2 for both.
        /// </summary>
        public string BitAnd(string Campo, int Valor)
        {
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
            switch (oCertificado.TipoBD)
            {
                case EnumTipoBD.Oracle:
                    return string.Format("BITAND({0},{1})", Campo, Valor);
                case EnumTipoBD.SqlServer:
                    return string.Format("(CONVERT(INT,{0}) & {1})", Campo, Valor);
            }
            return "Error en funcion BD.Sql";
        }
        
        /// <summary>
        /// SQL Server receives varchar with no length, so the server's default CONVERT length
        /// applies. Use the overload with cantidadCaracteres to set the length explicitly.
        /// </summary>
        public string ConvChar(string Campo)
        {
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
        /// The length reaches only the SQL Server form; Oracle's TO_CHAR does not use it.
        /// </summary>
        public string ConvChar(string campo, int cantidadCaracteres)
        {
            switch (oCertificado.TipoBD)
            {
                case EnumTipoBD.Oracle:
                    return "TO_CHAR(" + campo + ")";
                case EnumTipoBD.SqlServer:
                    return string.Format("CONVERT(VARCHAR({0}), {1})", cantidadCaracteres, campo);
            }
            return "Error en funcion BD.Sql";
        }
        
        /// <summary>
        /// The format is applied only on Oracle, and only when it is not blank. It is wrapped in
        /// quotes as given. Every other case delegates to ConvChar(Campo), so SQL Server never sees
        /// Formato.
        /// </summary>
        public string ConvChar(string Campo, string Formato)
        {
            if (oCertificado.TipoBD == EnumTipoBD.Oracle && !string.IsNullOrWhiteSpace(Formato))
                return "TO_CHAR(" + Campo + ", '" + Formato + "')";
            return ConvChar(Campo);
        }        

        /// <summary>
        /// Convierte un campo a tipo char, si el formato se deja en blanco convierte la fecha al formato configurado en el appconfig.
        /// </summary>
        /// <param name="Campo"></param>
        /// <param name="Formato"></param>
        /// <returns></returns>
        public string ConvCharConFormato(string Campo, string Formato = null)
        {
            // A null Formato means the current culture's short date pattern is used through
            // FormatoFechaParaBD. On SQL Server that value may come back as a CONVERT style number
            // such as "103", or as uppercased pattern text if the pattern is not mapped.
            string sFormato = Formato ?? FormatoFechaParaBD();
            switch (oCertificado.TipoBD)
            {
                // On Oracle the uppercased culture pattern, for example DD/MM/YYYY, is quoted by
                // Cadena and used as the TO_CHAR format model.
                case EnumTipoBD.Oracle:
                    return "TO_CHAR(" + Campo + ", " + Cadena(sFormato) + ")";
                case EnumTipoBD.SqlServer:
                    int iEstilo;
                    // FORMAT with the culture pattern is used only when no Formato was passed and
                    // the derived value is not a number. An explicit Formato is always inserted as
                    // a CONVERT style. For example, culture dd/MM/yyyy maps to "103" and gives
                    // Convert(varchar,Campo, 103); culture d.M.yyyy is unmapped and gives
                    // FORMAT(Campo, 'd.M.yyyy').
                    if (Formato == null && !int.TryParse(sFormato, out iEstilo))
                        return "FORMAT(" + Campo + ", " + Cadena(CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern) + ")";
                    return "Convert(varchar," + Campo + ", " + sFormato + ")";
            }
            return "Error en funcion BD.Sql";
        }
        

        public String ConvCharConFormato1(string Campo, string Formato = null)
        {
            // Without Formato, SQL Server gets the culture's short date pattern already quoted by
            // Cadena, while Oracle gets FormatoFechaParaBD's uppercased pattern, which is quoted
            // later inside TO_CHAR. An explicit Formato is inserted unquoted into FORMAT on SQL
            // Server, so it must arrive as a quoted literal.
            string sFormato = Formato ?? (oCertificado.TipoBD == EnumTipoBD.SqlServer ? Cadena(CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern) : FormatoFechaParaBD());
            switch (oCertificado.TipoBD)
            {
                case EnumTipoBD.Oracle:
                    return "TO_CHAR(" + Campo + ", " + Cadena(sFormato) + ")";
                case EnumTipoBD.SqlServer:
                    return "FORMAT(" + Campo + ", " + sFormato + ")";
            }
            return "Error en funcion BD.Sql";
        }

        /// <summary>
        /// Reads the FormatoFechaCorto app setting, defaulting to dd/MM/yyyy, and applies it only
        /// on SQL Server through FORMAT. The Oracle form is a plain TO_CHAR that uses the session's
        /// default date format.
        /// </summary>
        public string ConvFechaConFormato(string Campo, string Formato = null)
        {
            string sFormato = UtilHG.LeerAppSettings("FormatoFechaCorto", "dd/MM/yyyy");
            switch (oCertificado.TipoBD)
            {
                case EnumTipoBD.Oracle:
                    return "TO_CHAR(" + Campo + ")";
                case EnumTipoBD.SqlServer:
                    return "FORMAT(" + Campo + ", '" + sFormato + "')";
            }
            return "Error en funcion BD.Sql";
        }


        /// <summary>
        /// Uses the same app setting, and both dialects force Spanish names: Oracle through
        /// NLS_DATE_LANGUAGE, SQL Server through the es-ES culture argument of FORMAT. The setting
        /// is placed between single quotes as read.
        /// </summary>
        public string ConvFechaConFormatoFechaEspañol(string Campo, string Formato = null)
        {
            string sFormato = UtilHG.LeerAppSettings("FormatoFechaCorto", "dd/MM/yyyy");
            switch (oCertificado.TipoBD)
            {
                case EnumTipoBD.Oracle:
                    return "TO_CHAR(" + Campo + ",'" + sFormato + "'" + ",'NLS_DATE_LANGUAGE=SPANISH')";
                case EnumTipoBD.SqlServer:
                    return "FORMAT(" + Campo + ", '" + sFormato + "'" + ",'es-ES')";
            }
            return "Error en funcion BD.Sql";
        }
        
        /// <summary>
        /// The Oracle format model starts with a space inside the quotes, which TO_CHAR copies into
        /// its output. SQL Server uses CONVERT style 8.
        /// </summary>
        public string ConvHour1(string Campo)
        {
            switch (oCertificado.TipoBD)
            {
                case EnumTipoBD.Oracle:
                    return "TO_CHAR(" + Campo + ",' HH24:MI:SS')";
                case EnumTipoBD.SqlServer:
                    return "Convert(varchar," + Campo + ",8)";
            }
            return "Error en funcion BD.Sql";
        }
        

        /// <summary>
        /// Takes the current culture's short date pattern in upper case, for example dd/MM/yyyy
        /// becomes DD/MM/YYYY. On Oracle that text is returned as a format model. On SQL Server,
        /// case-insensitive comparisons map seven known patterns to CONVERT style numbers; any
        /// other pattern is returned as uppercased text, so callers must check whether the result
        /// is numeric.
        /// </summary>
        public string FormatoFechaParaBD()
        {
            string sFormato = CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern.ToUpper();


            if (oCertificado.TipoBD == EnumTipoBD.SqlServer)
            {
                //dd/MM/yyyy
                if (string.Compare(sFormato, "dd/mm/yyyy", true) == 0) sFormato = "103";
                //MM/dd/yyyy
                else if (string.Compare(sFormato, "mm/dd/yyyy", true) == 0) sFormato = "101";

                //yyyy/MM/dd
                else if (string.Compare(sFormato, "yyyy/mm/dd", true) == 0) sFormato = "111";

                //dd.MM.yyyy
                else if (string.Compare(sFormato, "dd.mm.yyyy", true) == 0) sFormato = "104";

                //yyyy.MM.dd
                else if (string.Compare(sFormato, "yyyy.mm.dd", true) == 0) sFormato = "102";

                //dd-mm-yyyy
                else if (string.Compare(sFormato, "dd-mm-yyyy", true) == 0) sFormato = "105";
                //mm-dd-yyyy
                else if (string.Compare(sFormato, "mm-dd-yyyy", true) == 0) sFormato = "110";

            }
            return sFormato;
        }        

        /// <summary>
        /// Every TipoBD other than Oracle, not only SqlServer, gets IsNull. Valor is inserted as
        /// SQL, so a text literal must already be quoted, for example by Cadena.
        /// </summary>
        public string SiNulo(string Columna, string Valor)
        {
            switch (oCertificado.TipoBD)
            {
                case EnumTipoBD.Oracle:
                    return string.Format("nvl({0},{1})", Columna, Valor);
            }

            return string.Format("IsNull({0},{1})", Columna, Valor);
        }

        /// <summary>
        /// On SQL Server, DATALENGTH counts bytes and keeps trailing spaces. Length1 uses LEN,
        /// which counts characters and ignores trailing spaces. For an nvarchar value 'ab ',
        /// DATALENGTH gives 6 and LEN gives 2.
        /// </summary>
        public string Length(string Columna)
        {
            switch (oCertificado.TipoBD)
            {
                case EnumTipoBD.Oracle:
                    return string.Format("length({0})", Columna);
            }

            return string.Format("DATALENGTH({0})", Columna);
        }
        
        public string Length1(string Columna)
        {
            switch (oCertificado.TipoBD)
            {
                case EnumTipoBD.Oracle:
                    return string.Format("LENGTH({0})", Columna);
            }

            return string.Format("LEN({0})", Columna);
        }
        

        /// <summary>
        /// Returns only the function name, so callers append their own argument list. It uses the
        /// same non-Oracle default as Length(string).
        /// </summary>
        public string Length()
        {
            switch (oCertificado.TipoBD)
            {
                case EnumTipoBD.Oracle:
                    return "length";
            }

            return "DATALENGTH";
        }
        

        /// <summary>
        /// Returns the concatenation operator. With a NULL operand, Oracle || treats NULL as empty
        /// text, while SQL Server + yields NULL under the default session setting.
        /// </summary>
        public string Concat()
        {
            switch (oCertificado.TipoBD)
            {
                case EnumTipoBD.Oracle:
                    return "||";
                case EnumTipoBD.SqlServer:
                    return "+";
            }
            return "Error en funcion BD.Sql";
        }

        /// <summary>
        /// Oracle returns the ROWNUM pseudocolumn and ignores orden. SQL Server requires ORDER BY
        /// inside OVER, so orden must be a valid ordering expression there.
        /// </summary>
        public string rownum(string orden)
        {
            switch (oCertificado.TipoBD)
            {
                case EnumTipoBD.Oracle:
                    return "RowNum";
                case EnumTipoBD.SqlServer:
                    return "ROW_NUMBER() over(order by " + orden + ")";
            }
            return "Error en funcion BD.Sql";
        }

        /// <summary>
        /// No format argument is given, so text is parsed according to the server session's date
        /// settings on both dialects.
        /// </summary>
        public string ConvDate(string Campo)
        {
            switch (oCertificado.TipoBD)
            {
                case EnumTipoBD.Oracle:
                    return "TO_DATE(" + Campo + ")";
                case EnumTipoBD.SqlServer:
                    return "Convert(datetime," + Campo + ")";
            }
            return "Error en funcion BD.Sql";
        }
                
        /// <summary>
        /// Rounds toward positive infinity rather than truncating: 2.1 becomes 3 and -2.1 becomes
        /// -2.
        /// </summary>
        public string ConvInt(string Campo)
        {
            switch (oCertificado.TipoBD)
            {
                case EnumTipoBD.Oracle:
                    return "CEIL(" + Campo + ")";
                case EnumTipoBD.SqlServer:
                    return "CEILING(" + Campo + ")";
            }
            return "Error en funcion BD.Sql";
        }

        /// <summary>
        /// SQL Server NUMERIC without precision uses the default scale of 0, so '12.7' becomes 13.
        /// Oracle TO_NUMBER keeps the decimals.
        /// </summary>
        public string ConvNumber(string Campo)
        {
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
        /// On SQL Server the value passes through VARCHAR(20) with style 112 and is cast back to
        /// DATETIME. Oracle applies TRUNC directly.
        /// </summary>
        public string TruncDate(string Campo)
        {
            switch (oCertificado.TipoBD)
            {
                case EnumTipoBD.Oracle:
                    return "TRUNC(" + Campo + ")";
                case EnumTipoBD.SqlServer:
                    return "CAST(CONVERT(VARCHAR(20), " + Campo + ", 112) AS DATETIME)";
            }
            return "Error en funcion BD.Sql";
        }
        
        /// <summary>
        /// Funcion reaches only SQL Server, as ROUND's third argument: nonzero truncates and 0
        /// rounds. For example, ROUND(2.567, 2, 1) gives 2.56 and ROUND(2.567, 2, 0) gives 2.57.
        /// Oracle always uses TRUNC.
        /// </summary>
        public string TruncNumeric(string Campo, int Precision, int Funcion)
        {
            switch (oCertificado.TipoBD)
            {
                case EnumTipoBD.Oracle:
                    return "TRUNC(" + Campo + ", " + Precision.ToString() + ")";
                case EnumTipoBD.SqlServer:
                    return "ROUND( " + Campo + ", " + Precision.ToString() + ", " + Funcion.ToString() + ")";
            }
            return "Error en funcion BD.Sql";
        }
        
        public string FloorNumeric(string Campo)
        {
            switch (oCertificado.TipoBD)
            {
                case EnumTipoBD.Oracle:
                    return "FLOOR(" + Campo + ")";
                case EnumTipoBD.SqlServer:
                    return "FLOOR(" + Campo + ")";
            }
            return "Error en funcion BD.Sql";
        }

        /// <summary>
        /// SQL Server returns text with up to five decimals and no trailing zeros, so 2.50 becomes
        /// '2.5'. Oracle returns Valor unchanged, so the result type differs by dialect.
        /// </summary>
        public string Format(string Valor)
        {
            switch (oCertificado.TipoBD)
            {
                case EnumTipoBD.Oracle:
                    return Valor;
                case EnumTipoBD.SqlServer:
                    return "FORMAT( " + Valor + ",  '0.#####')";
            }
            return "Error en funcion BD.Sql";
        }

        /// <summary>
        /// SQL Server converts to DOUBLE PRECISION, a float; Oracle returns the expression
        /// untouched.
        /// </summary>
        public String TruncNumeric2(String Campo)
        {
            switch (oCertificado.TipoBD)
            {
                case EnumTipoBD.Oracle:
                    return Campo;
                case EnumTipoBD.SqlServer:                    
                    return "CONVERT(DOUBLE PRECISION, " + Campo + ")";
            }
            return "Error en funcion BD.Sql";
        }
        

        /// <summary>
        /// Parte must be exactly "year", "month" or "day" in lower case; anything else throws
        /// SystemException. SQL Server yields an integer, while Oracle yields zero-padded text such
        /// as '03'.
        /// </summary>
        public string DatePart(string Campo, string Parte)
        {
            string sParteOracle = "";
            if (Parte != "year" && Parte != "month" && Parte != "day")
                throw new SystemException("Parametro no permitido en funcion DatePart");

            switch (oCertificado.TipoBD)
            {
                case EnumTipoBD.SqlServer:
                    return "Datepart(" + Parte + "," + Campo + ")";
                case EnumTipoBD.Oracle:
                    switch (Parte.ToLower())
                    {
                        case "year":
                            sParteOracle = "yyyy";
                            break;
                        case "month":
                            sParteOracle = "mm";
                            break;
                        case "day":
                            sParteOracle = "dd";
                            break;
                    }
                    return "To_Char(" + Campo + ",'" + sParteOracle + "')";
            }
            return "Error en funcion BD.Sql";
        }
        
        /// <summary>
        /// Parte is lowercased first, so "Month" is accepted here. Both dialects return text.
        /// </summary>
        public string DatePart2(string Campo, string Parte)
        {
            string sParteOracle = "";
            Parte = Parte.ToLower();
            if (Parte != "year" && Parte != "month" && Parte != "day")
                throw new SystemException("Parametro no permitido en funcion DatePart");

            switch (oCertificado.TipoBD)
            {
                case EnumTipoBD.SqlServer:
                    // The inner call is YEAR, MONTH or DAY, built from the validated Parte. Month
                    // and day are left-padded to two characters (3 becomes '03'), and the year
                    // keeps four.
                    return "RIGHT('0' + RTRIM(" + Parte + "(" + Campo + ")), " + (Parte.Equals("year") ? "4" : "2") +")";
                case EnumTipoBD.Oracle:
                    switch (Parte.ToLower())
                    {
                        case "year":
                            sParteOracle = "yyyy";
                            break;
                        case "month":
                            sParteOracle = "mm";
                            break;
                        case "day":
                            sParteOracle = "dd";
                            break;
                    }
                    return "To_Char(" + Campo + ",'" + sParteOracle + "')";
            }
            return "Error en funcion BD.Sql";
        }
        
        /// <summary>
        /// The ODBC escape {fn NOW()} remains only for a TipoBD outside both cases.
        /// </summary>
        public string Now()
        {
            string sRetorno = "{fn NOW()}";
            switch (oCertificado.TipoBD)
            {
                case EnumTipoBD.Oracle:
                    sRetorno = "sysdate";
                    break;
                case EnumTipoBD.SqlServer:
                    sRetorno = "GetDate()";
                    break;
            }
            return sRetorno;
        }

        /// <summary>
        /// Returns a schema prefix to put before object names: "dbo." on SQL Server, and empty on
        /// Oracle or any other type.
        /// </summary>
        public string Owner()
        {
            string sRetorno = "";
            switch (oCertificado.TipoBD)
            {
                case EnumTipoBD.Oracle:
                    sRetorno = "";
                    break;
                case EnumTipoBD.SqlServer:
                    sRetorno = "dbo.";
                    break;
            }
            return sRetorno;
        }

        /// <summary>
        /// The start position is 1-based in both dialects. Longitud is SQL text, so it may be a
        /// column or a computed expression.
        /// </summary>
        public string SubStr(string Campo, int Inicio, string Longitud)
        {
            switch (oCertificado.TipoBD)
            {
                case EnumTipoBD.SqlServer:
                    return "SubString(" + Campo + "," + Inicio.ToString() + "," + Longitud + ")";
                case EnumTipoBD.Oracle:
                    return "SubStr(" + Campo + "," + Inicio.ToString() + "," + Longitud + ")";
            }
            return "Error en funcion BD.Sql";
        }

        public string SubStr1(string Campo, string Inicio, string Longitud)
        {
            switch (oCertificado.TipoBD)
            {
                case EnumTipoBD.SqlServer:
                    return "SubString(" + Campo + "," + Inicio + "," + Longitud + ")";
                case EnumTipoBD.Oracle:
                    return "SubStr(" + Campo + "," + Inicio + "," + Longitud + ")";
            }
            return "Error en funcion BD.Sql";
        }
        
        public string LPad(string campo, string largo, string caracter)
        {
            switch (oCertificado.TipoBD)
            {
                case EnumTipoBD.SqlServer:
                    return "RIGHT(REPLICATE(" + caracter + "," + largo + ") + " + campo + "," + largo + ")";
                case EnumTipoBD.Oracle:
                    return "LPAD(" + campo + "," + largo + "," + caracter + ")"; 
            }
            return "Error en funcion BD.Sql";
        }

        public string charIndex(string Campo, string Substring)
        {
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
            switch (oCertificado.TipoBD)
            {
                case EnumTipoBD.SqlServer:
                    return "LTRIM(RTRIM(" + Campo + "))";
                case EnumTipoBD.Oracle:
                    return "TRIM(" + Campo + ")"; 
            }
            return "Error en funcion BD.Sql";
        }

        /// <summary>
        /// SQL Server receives Longitud + 1 while Oracle receives Longitud unchanged. For example,
        /// SubStr2(c, 1, 4) gives SubString(c,1,5) on SQL Server and SubStr(c,1,4) on Oracle.
        /// </summary>
        public string SubStr2(string Campo, int Inicio, int Longitud)
        {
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
        /// Applies the same extra 1 as SubStr2 on SQL Server, but appends it as the text "+1"
        /// because Longitud is an expression.
        /// </summary>
        public string SubStr3(string Campo, string Inicio, string Longitud)
        {
            switch (oCertificado.TipoBD)
            {
                case EnumTipoBD.SqlServer:
                    return "SubString(" + Campo + "," + Inicio + "," + Longitud + "+1)";
                case EnumTipoBD.Oracle:
                    return "SubStr(" + Campo + "," + Inicio + "," + Longitud + ")";
            }
            return "Error en funcion BD.Sql";
        }

        /// <summary>
        /// Oracle's negative start counts from the end, so SubStr(c,-3,3) takes the last three
        /// characters, matching RIGHT(c,3).
        /// </summary>
        public string SubStrRight(string Campo, int Longitud)
        {
            switch (oCertificado.TipoBD)
            {
                case EnumTipoBD.SqlServer:
                    return string.Format("RIGHT({0},{1})", Campo, Longitud);
                case EnumTipoBD.Oracle:
                    return string.Format("SubStr({0},-{1},{2})", Campo, Longitud, Longitud);
            }
            return "Error en funcion BD.Sql.SubStrRigth";
        }

        /// <summary>
        /// Returns only the function name, so callers can append their own arguments.
        /// </summary>
        public string SubStr()
        {
            switch (oCertificado.TipoBD)
            {
                case EnumTipoBD.SqlServer:
                    return "SubString";
                case EnumTipoBD.Oracle:
                    return "SubStr";
            }
            return "Error en funcion BD.Sql";
        }

        /// <summary>
        /// Value used to initialize a BLOB column: Oracle's EMPTY_BLOB() locator, or plain NULL on
        /// SQL Server.
        /// </summary>
        public string EmptyBlob()
        {
            switch (oCertificado.TipoBD)
            {
                case EnumTipoBD.SqlServer:
                    return "NULL";
                case EnumTipoBD.Oracle:
                    return "EMPTY_BLOB()";
            }
            return "Error en funcion BD.Sql";
        }
        
        /// <summary>
        /// Both forms compute FechaFin minus FechaIni in days. Oracle date subtraction can carry a
        /// fraction when the times differ (for example 1.5), while DATEDIFF(DAY) counts day
        /// boundaries crossed and is always an integer.
        /// </summary>
        public string restarDias(string FechaIni, string FechaFin)
        {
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
        /// SQL Server counts whole months since date zero and adds them back to zero, which lands
        /// on the first day of FechaIni's month at midnight. Oracle parses with TO_DATE and then
        /// truncates to the month.
        /// </summary>
        public string PrimerDiaMes(string FechaIni)
        {
            switch (oCertificado.TipoBD)
            {
                case EnumTipoBD.Oracle:
                    return " TRUNC(to_date(" + FechaIni + "), 'MONTH') ";
                case EnumTipoBD.SqlServer:
                    return "DATEADD(MONTH, DATEDIFF(MONTH, 0, " + FechaIni + "), 0) ";
            }
            return "Error en funcion Year.Sql";
        }

        
        /// <summary>
        /// Only the date is emitted on Oracle and SQL Server, so any time of day is dropped. The
        /// fallback ODBC timestamp escape includes hours, minutes and seconds.
        /// </summary>
        public string Fecha(DateTime Fecha)
        {
            switch (oCertificado.TipoBD)
            {
                case EnumTipoBD.Oracle:
                    return "to_date('" + Fecha.ToString("yyyy/MM/dd") + "','yyyy/mm/dd')";
                case EnumTipoBD.SqlServer:
                    return "convert(Datetime,'" + Fecha.ToString("yyyy/MM/dd") + "',102)";
            }
            return "{ts'" + Fecha.ToString("yyyy-MM-dd HH:mm:ss") + "'}";
        }

        /// <summary>
        /// Any TipoBD outside both cases gets the Oracle form. A negative Meses subtracts months.
        /// </summary>
        public string FechaAddMonths(string Columna, int Meses)
        {
            switch (oCertificado.TipoBD)
            {
                case EnumTipoBD.Oracle:
                    return "ADD_MONTHS(" + Columna + ", " + Meses.ToString() + ")";
                case EnumTipoBD.SqlServer:
                    return "DATEADD(MONTH, " + Meses.ToString() + ", " + Columna + ")";
                default:
                    return "ADD_MONTHS(" + Columna + ", " + Meses.ToString() + ")";
            }
        }
        
        /// <summary>
        /// Dias is SQL text. Oracle adds days by plain date arithmetic, and unmatched types default
        /// to that form.
        /// </summary>
        public string FechaAddDays(string Columna, string Dias)
        {
            switch (oCertificado.TipoBD)
            {
                case EnumTipoBD.Oracle:
                    return Columna + "+" + Dias;
                case EnumTipoBD.SqlServer:
                    return "DATEADD(DAY, " + Dias + ", " + Columna + ")";
                default:
                    return Columna + "+" + Dias;
            }
        }
        

        /// <summary>
        /// Oracle places Horas inside an INTERVAL literal's quotes, so it must be a literal number,
        /// not a column. SQL Server's DATEADD accepts any expression.
        /// </summary>
        public string FechaAddHours(string Columna, string Horas)
        {
            switch (oCertificado.TipoBD)
            {
                case EnumTipoBD.Oracle:
                    return Columna + "+ INTERVAL '" + Horas + "' HOUR";
                case EnumTipoBD.SqlServer:
                    return "DATEADD(HOUR, " + Horas + ", " + Columna + ")";
                default:
                    return Columna + "+ INTERVAL '" + Horas + "' HOUR";
            }
        }
        
        /// <summary>
        /// Blank or whitespace text yields the NULL keyword. Otherwise Comun.Fecha.ParseFecha
        /// parses it and Fecha(DateTime) renders it. A null Valor throws at Trim.
        /// </summary>
        public string Fecha(string Valor)
        {
            if (Valor.Trim() == "")
                return "NULL";

            DateTime oFecha = Comun.Fecha.ParseFecha(Valor);
            return Fecha(oFecha);
        }

        /// <summary>
        /// Unlike Fecha(DateTime), this adds no quotes, so Fecha must already be a quoted literal
        /// or an expression in yyyy/mm/dd form.
        /// </summary>
        public string Fecha2(string Fecha)
        {
            switch (oCertificado.TipoBD)
            {
                case EnumTipoBD.Oracle:
                    return "to_date(" + Fecha + ",'yyyy/mm/dd')";
                case EnumTipoBD.SqlServer:
                    return "convert(Datetime," + Fecha + ",102)";
            }
            return "{ts'" + Fecha + "'}";
        }
        
        /// <summary>
        /// A DBNull cell yields NULL. Any other value is cast to DateTime, so the column must hold
        /// DateTime values.
        /// </summary>
        public string Fecha(DataRow drDato, string Columna)
        {
            if (drDato.IsNull(Columna))
                return "NULL";

            return Fecha((DateTime)drDato[Columna]);
        }

        
        /// <summary>
        /// Only Oracle gets an explicit TO_DATE down to minutes. Every other type, SQL Server
        /// included, receives the ODBC {ts'...'} escape, so Fecha must match that escape's layout.
        /// </summary>
        public string FechaHora(string Fecha)
        {
            switch (oCertificado.TipoBD)
            {
                case EnumTipoBD.Oracle:
                    return "to_date('" + Fecha + "','yyyy/MM/dd HH24:MI')";
            }
            return "{ts'" + Fecha + "'}";
        }
        
        /// <summary>
        /// InvariantCulture gives a dot decimal separator and no grouping regardless of the machine
        /// culture: 1234.5m becomes "1234.5".
        /// </summary>
        public string Numero(decimal Valor)
        {
            return Valor.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Returns NULL when EsNumeroBlanco returns false. Otherwise decimal.Parse reads the text
        /// in the current culture, and the result is written in invariant form, so in a
        /// comma-decimal culture "1,5" becomes "1.5".
        /// </summary>
        public string Numero(string Valor)
        {
            if (!Comun.Validar.EsNumeroBlanco(Valor))
                return "NULL";
            return decimal.Parse(Valor).ToString(CultureInfo.InvariantCulture);
        }

        
        /// <summary>
        /// Wraps the value in single quotes, doubles embedded quotes, and turns null into ''. For
        /// example, it's becomes 'it''s'.
        /// </summary>
        public string Cadena(string Valor)
        {
            return "'" + (Valor ?? "").Replace("'", "''") + "'";
        }

        
        /// <summary>
        /// Produces the same text as Upper; DividirParaLike uses it to uppercase the searched
        /// column.
        /// </summary>
        public string Mayuscula(string Columna)
        {
            switch (oCertificado.TipoBD)
            {
                case EnumTipoBD.SqlServer:
                case EnumTipoBD.Oracle:
                    return "Upper(" + Columna + ")";
            }
            return "Error en funcion Upper.Sql";
        }

        
        /// <summary>
        /// Oracle converts the TO_CHAR text back to a number, so both dialects return an integer;
        /// Month and Day follow the same pattern.
        /// </summary>
        public string Year(string Fecha)
        {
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
            switch (oCertificado.TipoBD)
            {
                case EnumTipoBD.Oracle:
                    return "TO_NUMBER(TO_CHAR(" + Fecha + ", 'mm'))";
                case EnumTipoBD.SqlServer:
                    return "MONTH(" + Fecha + ")";
            }
            return "Error en funcion Month.Sql";
        }


        /// <summary>
        /// Retorna el nombre del mes
        /// </summary>
        public string MonthName(string Fecha)
        {
            // Oracle's 'MONTH' is uppercase and blank-padded to the longest month name in the
            // session language. SQL Server uppercases DATENAME, whose language follows the
            // session.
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
        /// Splits on single spaces and joins one LIKE '%word%' per non-empty word with AND, against
        /// the uppercased column, so every word must appear in any order. For example, "red  car"
        /// on Col gives (Upper(Col) like '%RED%' and Upper(Col) like '%CAR%'). Blank input gives
        /// "()". Quotes are doubled, but % and _ inside words keep their wildcard meaning.
        /// </summary>
        public string DividirParaLike(string Cadena, string Columna)
        {
            string[] sCadenas;

            string sResultado = "(";

            sCadenas = Cadena.Split(' ');
            bool bBuscar = false;
            for (int i = 0; i < sCadenas.Length; i++)
                if (!sCadenas[i].Trim().Equals(""))
                {
                    if (bBuscar)
                        sResultado += " and ";
                    sResultado += Mayuscula(Columna) + " like '%" + sCadenas[i].ToUpper().Replace("'", "''") + "%'";
                    bBuscar = true;
                }

            sResultado += ")";

            return sResultado;


        }         

        /// <summary>
        /// Builds the same shape, but each word becomes a command parameter created through
        /// motor.CrearParam. The parameter name is Columna plus counter j, with dots replaced by
        /// underscores. j counts every split piece, empty ones included, so column t.Desc with "a
        /// b" yields parameters t_Desc1 and t_Desc3.
        /// </summary>
        public string DividirParaLike(string Cadena, string Columna, IDbCommand Comando)
        {
            string[] sCadenas;

            string sResultado = "(";

            sCadenas = Cadena.Split(' ');
            bool bBuscar = false;
            int j = 0;
            for (int i = 0; i < sCadenas.Length; i++)
            {
                j++;
                if (!sCadenas[i].Trim().Equals(""))
                {
                    if (bBuscar)
                        sResultado += " and ";

                    sResultado += Mayuscula(Columna) + " like " + motor.CrearParam(Comando, (Columna + j.ToString()).Replace('.', '_'), "%" + sCadenas[i].ToUpper() + "%");
                    bBuscar = true;
                }
            }

            sResultado += ")";

            return sResultado;


        }


        
        /// <summary>
        /// Builds a DataView RowFilter with * wildcards against a fixed Descripcion column. Unlike
        /// DividirParaLike, empty pieces are not skipped, so consecutive spaces produce a term with
        /// nothing between the wildcards.
        /// </summary>
        public string DividirParaDataView(string Dato)
        {
            string[] sDatos;
            string sResultado = "";

            sDatos = Dato.ToUpper().Replace("'", "''").Split(" ".ToCharArray());
            for (int i = 0; i <= sDatos.Length - 1; i++)
            {
                sResultado = sResultado + "Descripcion like '*" + sDatos[i] + "*'";
                if (i < sDatos.Length - 1)
                    sResultado += " and ";

            }
            return sResultado;


        }
        
        /// <summary>
        /// Both dialects parse fecha to a date first (TO_DATE or Convert datetime) and then take
        /// the last day of its month.
        /// </summary>
        public string Last_day(string fecha)
        {
            switch (oCertificado.TipoBD)
            {

                case EnumTipoBD.Oracle:
                    return "LAST_DAY(TO_DATE(" + fecha + "))";

                case EnumTipoBD.SqlServer:

                    return "EOMONTH(Convert(datetime," + fecha + "))";
            }

            return "Error en funcion Last_day.Sql";
        }

        /// <summary>
        /// Parses text as month/day/year: style 101 on SQL Server, the code FormatoFechaParaBD maps
        /// to MM/dd/yyyy, and the matching Oracle mask.
        /// </summary>
        public string ConvDate2(string Campo)
        {
            switch (oCertificado.TipoBD)
            {
                case EnumTipoBD.Oracle:
                    return "TO_DATE(" + Campo + ",' MM/dd/yyyy')";
                case EnumTipoBD.SqlServer:
                    return "Convert(datetime," + Campo + ",101)";
            }
            return "Error en funcion BD.Sql";
        }

        /// <summary>
        /// This pairs with rownum(int). Top goes after SELECT and is empty on Oracle, while
        /// rownum(int) goes in WHERE and is empty on SQL Server. For n = 10, they give "TOP 10" and
        /// "ROWNUM &lt;= 10".
        /// </summary>
        public string Top(int cantRegistros)
        {
            switch (oCertificado.TipoBD)
            {
                case EnumTipoBD.Oracle:
                    return "";
                case EnumTipoBD.SqlServer:
                    return "TOP " + cantRegistros.ToString();
            }
            return "Error en funcion Upper.Sql";
        }

        public string rownum(int cantRegistros)
        {
            switch (oCertificado.TipoBD)
            {
                case EnumTipoBD.SqlServer:
                    return "";
                case EnumTipoBD.Oracle:
                    return "ROWNUM <= " + cantRegistros.ToString();
            }
            return "Error en funcion Upper.Sql";
        }

        /// <summary>
        /// Table hint appended after a table name on SQL Server, so reads take no shared locks.
        /// Oracle gets a single space and other types an empty string.
        /// </summary>
        public string NoLock()
        {
            switch (oCertificado.TipoBD)
            {
                case EnumTipoBD.Oracle:
                    return " ";
                case EnumTipoBD.SqlServer:
                    return " (NOLOCK)";
            }
            
            return "";
        }


        
        /// <summary>
        /// Produces a constant predicate, not a column test: true gives "1 = 1" and false gives "0
        /// = 1". This lets a caller switch a condition on or off.
        /// </summary>
        public string CompararBoolPositivo(bool valor)
        {
            return string.Format("{0} = 1", Convert.ToInt32(valor));
        }

        /// <summary>
        /// For this overload and the DateTime? overload, a value that is present counts as true.
        /// </summary>
        public string CompararBoolPositivo(decimal? valor)
        {
            return CompararBoolPositivo(valor.HasValue);
        }

        public string CompararBoolPositivo(DateTime? valor)
        {
            return CompararBoolPositivo(valor.HasValue);
        }
        
        /// <summary>
        /// true gives "1 = 0", which is always false; false gives "0 = 0", which is always true.
        /// </summary>
        public string CompararBoolNegativo(bool valor)
        {
            return string.Format("{0} = 0", Convert.ToInt32(valor));
        }

        public string CompararBoolNegativo(decimal? valor)
        {
            return CompararBoolNegativo(valor.HasValue);
        }

        public string CompararBoolNegativo(DateTime? valor)
        {
            return CompararBoolNegativo(valor.HasValue);
        }
        
        /// <summary>
        /// The "#0" format rounds to whole-number text, so 12.6 becomes "13". A null value returns
        /// valorOpcional unchanged.
        /// </summary>
        public string ValorOpcional(decimal? valor, string valorOpcional)
        {
            return valor.HasValue ? valor.Value.ToString("#0") : valorOpcional;
        }
        
        /// <remarks>
        ///     Función que sirve para ejecutar un "Case" en cada motor de BD
        ///     En el opciones, los pares seran la condición y el resultado. 
        ///     Al pasarle un número impar de opciones el último número será el ELSE. EJ:
        ///         ValorHomologado(campo_condicion, " = 1", "'campo_texto'", "'otro_campo_texto'");
        ///         Retornará CASE campo_condición WHEN = 1 THEN 'campo_texto' ELSE 'otro_campo_texto' END
        /// </remarks>
        public string ValorHomologado(string valor, params string[] opciones)
        {
            if (opciones == null || opciones.Length < 2)
                throw new ApplicationException("Para usar la función de homologación debe tener por lo menos dos opciones");

            string sValor = "CASE " + valor;
            int iContador = 0;

            foreach (string str in opciones)
            {
                iContador++;
                // Odd positions become WHEN and even positions become THEN; a final element at an
                // odd position becomes ELSE. For example, ("x", "1", "'A'", "2", "'B'", "'C'")
                // gives CASE x WHEN 1 THEN 'A' WHEN 2 THEN 'B' ELSE 'C' END.
                if (iContador % 2 != 0)
                {
                    if (iContador < opciones.Length)
                        sValor += " WHEN " + str;
                    else
                        sValor += " ELSE " + str;
                }
                else
                {
                    sValor += " THEN " + str;
                }
            }

            sValor += " END";

            return sValor;
        }

        /// <summary>
        /// Parsea un campo tipo datetime a dd/MM/yyyy.
        /// </summary>
        /// <param name="Campo"></param>
        /// <returns></returns>
        public string ConvDate4(string Campo)
        {
            // SQL Server uses style 103, which FormatoFechaParaBD maps to dd/MM/yyyy. Oracle uses
            // the matching TO_CHAR mask.
            switch (oCertificado.TipoBD)
            {
                case EnumTipoBD.Oracle:
                    return "TO_CHAR(" + Campo + ",' dd/MM/yyyy')";
                case EnumTipoBD.SqlServer:
                    return "Convert(varchar," + Campo + ",103)";
            }
            return "Error en funcion BD.Sql";
        }

        /// <summary>
        /// Returns an AND clause to append after an existing WHERE, restricting CODEMPRESA to
        /// motor.Certificado.CodEmpresa. The text is identical for both dialects, and motor must be
        /// set.
        /// </summary>
        public string FiltroConEmpresaSaludYSeguridad(EnumTablasMaestras tablaMaestra, string sValor)
        {
            string sSql = "";
            switch (tablaMaestra)
            {
                case EnumTablasMaestras.CONSULTAMEDICA_TSS:
                    sSql = "CONSULTAMEDICA_TSS VV WHERE 1 = 1";
                    break;
                case EnumTablasMaestras.ANAMNESIS_TSS:
                    sSql = "ANAMNESIS_TSS VV WHERE 1 = 1";
                    break;
                case EnumTablasMaestras.PROGRAMASALUD_TSS:
                    sSql = "PROGRAMASALUD_TSS WHERE 1 = 1";
                    break;
                case EnumTablasMaestras.ENTIDADPROGRAMASALUD_TSS:
                    sSql = "ENTIDADPROGRAMASALUD_TSS WHERE 1 = 1";
                    break;
                case EnumTablasMaestras.ESCALAVALORES_TSS:
                    sSql = "ESCALAVALORES_TSS WHERE 1 = 1";
                    break;
                case EnumTablasMaestras.DOCENTE_TPP:
                    sSql = "DOCENTE_TPP WHERE 1 = 1";
                    break;
                case EnumTablasMaestras.EJECUCIONPROGRAMASALUD_TSS:
                    sSql = "EJECUCIONPROGRAMASALUD_TSS WHERE 1 = 1";
                    break;
            }
            switch (oCertificado.TipoBD)
            {
                case EnumTipoBD.Oracle:
                    return "  AND CODEMPRESA = " + motor.Certificado.CodEmpresa.ToString();
                case EnumTipoBD.SqlServer:
                    return "  AND CODEMPRESA = " + motor.Certificado.CodEmpresa.ToString();
            }
            return "Error en funcion BD.Sql";
        }
        /// <summary>
        ///  Filtro para obtener una consulta del tipo IN generando un filtro con tortura para las distintas bases de datos
        ///  en SQLServer se usa el STRING_SPLIT que es soportado solo a partir de la versión 130 en compatibilidad
        /// </summary>
        /// <param name="Tabla"></param>
        /// <param name="Separador"></param>
        /// <returns></returns>
        public string ObtenerTablaCadena(string Tabla, string Separador)
        {
            // Returns a subquery with one row per separated item of Tabla, for use inside IN
            // (...). Tabla is SQL text, so literals come pre-quoted: "'1,2,3'" with "," gives rows
            // 1, 2 and 3. On Oracle, Separador sits inside a regex bracket class.
            switch (oCertificado.TipoBD)
            {
                case EnumTipoBD.Oracle:
                    return "select regexp_substr(" + Tabla + ",'[^" + Separador + "]+' , 1, LEVEL) from dual CONNECT BY instr(" + Tabla + ", '" + Separador + "', 1, LEVEL - 1) > 0";
                case EnumTipoBD.SqlServer:
                    return "select value from STRING_SPLIT(" + Tabla + ",'" + Separador + "')";
            }
            return "Error en funcion ";
        }
        
        /// <summary>
        ///  Obtener Caracter ASCII para las distintas bases de datos 
        /// </summary>
        /// <param name="Valor"></param>
        /// <returns></returns>
        public string ObtenerCharASCII(string Valor)
        {
            // Turns a character code into a character: CHR on Oracle, CHAR on SQL Server, so 65
            // gives 'A'.
            switch (oCertificado.TipoBD)
            {
                case EnumTipoBD.Oracle:
                    return "CHR("+ Valor +")";
                case EnumTipoBD.SqlServer:
                    return "CHAR(" + Valor + ")";
            }
            return "Error en funcion BD.Sql";
        }

        /// <summary>
        /// Oracle requires FROM DUAL for a SELECT without a table; SQL Server accepts a bare
        /// SELECT, so it gets empty text.
        /// </summary>
        public string DualTable()
        {

            string xret = "";
            switch (oCertificado.TipoBD)
            {
                case EnumTipoBD.Oracle:
                    xret = "FROM DUAL";
                    break;
                case EnumTipoBD.SqlServer:
                    xret = "";
                    break;
 
            }


            return xret;
        }
    }
}
