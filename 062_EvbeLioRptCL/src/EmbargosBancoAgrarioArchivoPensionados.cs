/*
 * Builds a fixed-width text file of embargo payments for one payroll. It writes a header line per
 * company row, then one detail line per grouped embargo, and afterwards passes the detail count to
 * SobreEscribir. Ejecutar opens one connection for both queries. It takes the filters, the
 * operation date and a four-character field from the parameter XML through ResultadoParametro. The
 * row counter returned by HerramientasReportes.EscribirLinea is passed back into every later
 * write. Inicializar must run first to store the XML, the request code and the flags, and
 * PeticionBD records progress, completion or errors on the request.
 */
using System;
using System.Data;
using System.Text;
using System.Xml;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;

namespace EvbeLio.Rpt.CL
{
    public class EmbargosBancoAgrarioArchivoPensionados : BaseBD, IArchivosPLanos
    {
        private readonly HerramientasReportes _herramientasReportes;
        private readonly PeticionBD _peticionBD;
        /// <summary>
        /// Instance used for the LPad, RPad, Nvl and Substr calls, while EventoCatch is called on
        /// the type itself.
        /// </summary>
        private readonly UtilHG _utilHG;

        /// <summary>
        /// Assigned by the using in Ejecutar and closed in finally if it is still open.
        /// </summary>
        private IDbConnection _connection;
        private long _codPeticion;
        private bool _cterEspeciales;
        private bool _archivoBase;
        private string _paramXML = "";

        public EmbargosBancoAgrarioArchivoPensionados(Motor MotorBD)
            : base(MotorBD)
        {
            _herramientasReportes = new HerramientasReportes(Motor);
            _peticionBD = new PeticionBD(Motor);
            _utilHG = new UtilHG();
        }

        public void Ejecutar(object o)
        {
            Ejecutar();
        }

        /// <summary>
        /// Ejecuta la generación del archivo
        /// </summary>
        public void Ejecutar()
        {
            const string formato = "EmbargosBancoAgrarioArchivo";
            const string archivo = "EmbargosBancoAgrario";

            // Read once per run. "S" switches the sequence field to its prefixed form below, and
            // any other value uses plain six digits.
            var archivoLinea = Motor.LeerConfiguracion(102, "N");

            // rowCount is the counter that EscribirLinea returns and takes back, while
            // TotalRegistros counts only detail rows.
            long rowCount = 0;
            int TotalRegistros = 0;

            try
            {
                using (_connection = Motor.CrearConnection())
                {
                    _connection.Open();
                    _herramientasReportes.inicializarGeneracionArchivo(formato, archivo, _archivoBase);

                    // Parameter 4 is turned into text and parsed back, so both a date parameter
                    // and a date string can feed the yyyyMMdd field below.
                    var fechaOper = DateTime.Parse(ResultadoParametro(4).ToString());

                    // The header has one line per EMPRESA_TPP row, all written before any detail
                    // line.
                    using (var cmdEncabezado = Motor.CrearCommand(_connection))
                    {
                        cmdEncabezado.CommandText = @"SELECT NITEMPRESA, DIGITOVERIFICACION, EMPRESA FROM EMPRESA_TPP";

                        using (var drEncabezado = cmdEncabezado.ExecuteReader())
                        {

                            while (drEncabezado.Read())
                            {
                                var Linea = new StringBuilder();

                                // The requested widths add up to 200. They are 23 blanks, 10 of
                                // '|', 40 blanks, then "3 ". Next come the NIT and verification
                                // digit joined and left-padded to 10, then 12 blanks, the company
                                // name right-padded to 40 and 63 blanks.
                                Linea.Append(_utilHG.LPad(" ", 23, ' '));
                                Linea.Append(_utilHG.LPad("|", 10, '|'));
                                Linea.Append(_utilHG.LPad(" ", 40, ' '));
                                Linea.Append("3" + " ");
                                Linea.Append(_utilHG.LPad(drEncabezado.GetValue(0).ToString() + drEncabezado.GetValue(1).ToString(), 10, ' '));
                                Linea.Append(_utilHG.LPad(" ", 12, ' '));
                                Linea.Append(_utilHG.RPad(drEncabezado.GetValue(2).ToString(), 40, ' '));
                                Linea.Append(_utilHG.LPad(" ", 63, ' '));

                                if (_cterEspeciales) Linea = _herramientasReportes.ReemplazarCaracteresEspeciales(Linea);

                                _herramientasReportes.GenerarNodoGuia(drEncabezado);
                                // The returned count is passed into the next call, so header and
                                // detail lines share one running counter.
                                rowCount = _herramientasReportes.EscribirLinea(Linea, true, true, rowCount);
                            }
                        }
                    }

                    using (var cmd = Motor.CrearCommand(_connection))
                    {

                        // Columns are read by position below, so their order here must stay fixed.
                        // The positions are: 1 OFIDESTINO, 2 type, 3 NUMEXPEDIENTE, 4 CODJUZGADO,
                        // 5 account flag, 6 account, 7 SUMVALOR, 8 SUMVALOR*100, 9 to 12 document
                        // types and numbers, 13 to 18 names, 19 VALOR2 and 21 NUMEROPROCESO. Rows
                        // are LIQUIDACION_TCL values tied to an embargo through periodic novelties
                        // with CODORIGEN = 2. They are summed per embargo and person and ordered
                        // by NUMDOCUMENTO.
                        cmd.CommandText = @"SELECT 
    0, 
    TER.CODALTERNO OFIDESTINO, 
    EMB.CODEMBARGOTIPO CODEMBARGOTIPO, 
    EMB.NUMEROOFICIO NUMEXPEDIENTE, 
    EMB.CODJUZGADO CODJUZGADO, 
    EMB.ESCUENTADEMANDANTE, 
    EMB.NUMEROCUENTA NUMEROCUENTADEMANDANTE, 
    SUM(LIQ.VALOR) SUMVALOR, 
    SUM(LIQ.VALOR) * 100 VALOR, 
    " + Motor.Sql.Owner() + @"ALIASNUMERO_FRTH('EMBARTIPODOC', EMB.DEMANDANTETIPO) TIPODOCDEMANDANTE, 
    EMB.NUMDOCDEMANDANTE NUMDOCDEMANDANTE, 
    " + Motor.Sql.Owner() + @"ALIASNUMERO_FRTH('EMBARTIPODOC', EMP.CODTIPODOCUMENTO) TIPODOCDEMANDADO, 
    EMP.NUMDOCUMENTO NUMDOCDEMANDADO, 
    EMB.APELLIDOSDEMANDANTE APELLIDOSDEMANDANTE, 
    EMB.NOMBRESDEMANDANTE NOMBRESDEMANDANTE, 
    EMP.APELLIDO1 PAPELLIDODEMANDADO, 
    EMP.APELLIDO2 SAPELLIDODEMANDADO, 
    EMP.NOMBRE1 PNOMBREDEMANDADO, 
    EMP.NOMBRE2 SNOMBREDEMANDADO, 
    SUM(CASE LIQ.CLASECONCEPTO WHEN 'RI' THEN LIQ.VALOR * ( -1 ) ELSE LIQ.VALOR END) VALOR2, 
    'ND' REFERENCIA, 
    EMB.PROCESO NUMEROPROCESO FROM LIQUIDACION_TCL LIQ 
    INNER JOIN NOVPERIODICA_TFM NOP 
        ON LIQ.SECUENCIANOVPERIODICA = NOP.CODNOVPERIODICA 
        INNER JOIN EMBARGO_TFM EMB 
            ON NOP.DETORIGEN = EMB.CODEMBARGO 
        INNER JOIN TERCEROS_TFM TER 
            ON EMB.CODJUZGADO = TER.CODTERCERO 
        INNER JOIN VINCULACION_TPP VIN 
            ON LIQ.NUMVINCULACION = VIN.NUMVINCULACION 
        INNER JOIN EMPLEADO_TPP EMP 
            ON VIN.CODEMPLEADO = EMP.CODEMPLEADO 
        WHERE LIQ.SECUENCIANOVPERIODICA IS NOT NULL 
        AND NOP.CODORIGEN = 2 
        AND LIQ.CODNOMINA = " + Motor.CrearParam(cmd, "Liquidacion") + @" 
        AND LIQ.CODCENTROCOSTO LIKE CONCAT(" + Motor.CrearParam(cmd, "CentroCosto") + @", '%') 
        AND EMB.CODTERCERO = " + Motor.CrearParam(cmd, "Tercero") + @" 
        AND EXISTS (  
          SELECT *  
          FROM ESQUEMAGRUPODET_TCL ESQ,   
          GRUPOPROCEDENCIADET_TCL PRO  
          WHERE ESQ.CODESQUEMA = LIQ.CODESQUEMA  
          AND PRO.CODPROCEDENCIA = LIQ.CODPROCEDENCIA  
          AND ESQ.CODESQUEMAGRUPO = " + Motor.CrearParam(cmd, "Esquemas") + @"  
          AND PRO.CODGRUPOPROCEDENCIA = " + Motor.CrearParam(cmd, "Procedencias") + @"
        )
        GROUP BY 
            TER.CODALTERNO, 
            EMB.CODEMBARGOTIPO, 
            EMB.NUMEROOFICIO, 
            EMB.CODJUZGADO, 
            EMB.ESCUENTADEMANDANTE, 
            EMB.NUMEROCUENTA, 
            " + Motor.Sql.Owner() + @"ALIASNUMERO_FRTH('EMBARTIPODOC', EMB.DEMANDANTETIPO), 
            EMB.NUMDOCDEMANDANTE, 
            " + Motor.Sql.Owner() + @"ALIASNUMERO_FRTH('EMBARTIPODOC', EMP.CODTIPODOCUMENTO), 
            EMP.NUMDOCUMENTO, 
            EMB.APELLIDOSDEMANDANTE, 
            EMB.NOMBRESDEMANDANTE, 
            EMP.APELLIDO1, 
            EMP.APELLIDO2, 
            EMP.NOMBRE1, 
            EMP.NOMBRE2, 
            EMB.PROCESO 
        ORDER BY EMP.NUMDOCUMENTO";
                        //Agregar los parametros
                        Motor.ValorParam(cmd, "Liquidacion", ResultadoParametro(0));
                        // Positions 0 to 3 are the payroll, third party, scheme group and
                        // provenance group. Position 6 is the cost-center prefix, matched with
                        // LIKE and a trailing '%'. Position 4 is the date and position 5 is the
                        // four-character field written on each line.
                        Motor.ValorParam(cmd, "Tercero", ResultadoParametro(1));
                        Motor.ValorParam(cmd, "Esquemas", ResultadoParametro(2));
                        Motor.ValorParam(cmd, "Procedencias", ResultadoParametro(3));
                        Motor.ValorParam(cmd, "CentroCosto", ResultadoParametro(6));

                        using (var dr = cmd.ExecuteReader())
                        {
                            while (dr.Read())
                            {
                                TotalRegistros++;

                                // Progress is reported on the first row and then on rows 500,
                                // 1000, 1500 and so on.
                                if (TotalRegistros == 1 || TotalRegistros % 500 == 0)
                                    _peticionBD.CambiarEstado(_codPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + TotalRegistros.ToString());

                                string secuencia;
                                // Both branches give six characters. For row 42, "S" yields
                                // "500042" and any other value yields "000042".
                                if (archivoLinea == "S")
                                    secuencia = "5" + _utilHG.LPad(TotalRegistros.ToString(), 5, '0');
                                else
                                    secuencia = _utilHG.LPad(TotalRegistros.ToString(), 6, '0');

                                // Column 1, or "0000" when it is null, later padded to 4.
                                string noFraccion = _utilHG.Nvl(dr, 1, "0000").ToString();
                                string nroLote;

                                // When column 5 is "N" the account field becomes "0". Otherwise it
                                // takes column 6, or "0" if that is null.
                                if (dr.GetValue(5).ToString() == "N")
                                    nroLote = "0";
                                else
                                    nroLote = _utilHG.Nvl(dr, 6, "0").ToString();

                                // Column 7 is cut to its whole part, so 1234.56 becomes 1234 and
                                // prints as 0000000001234 before the dot.
                                decimal sumValue = Decimal.Truncate(decimal.Parse(dr.GetValue(7).ToString()));
                                decimal value = Decimal.Truncate(decimal.Parse(dr.GetValue(19).ToString()));
                                var linea = new StringBuilder();
                                linea.Append(secuencia);
                                linea.Append(fechaOper.ToString("yyyyMMdd"));
                                // Parameter 5 is read from the XML again for every row and
                                // left-padded with zeros to 4.
                                linea.Append(_utilHG.LPad(ResultadoParametro(5).ToString(), 4, '0'));
                                linea.Append(_utilHG.LPad(noFraccion, 4, '0'));
                                linea.Append(_utilHG.Nvl(dr, 2, "0"));
                                linea.Append(_utilHG.LPad(_utilHG.Nvl(dr, 3, "0").ToString(), 10, '0'));
                                linea.Append(_utilHG.LPad(dr.GetValue(4).ToString(), 12, '0'));
                                linea.Append(_utilHG.LPad(nroLote, 12, '0'));
                                // The part after the dot comes from Substr with -2 applied to
                                // column 8, which is the sum times 100, not from column 7.
                                linea.Append(_utilHG.LPad(sumValue.ToString(), 13, '0') + "." + _utilHG.Substr(dr.GetValue(8).ToString(), -2));
                                linea.Append(_utilHG.LPad(_utilHG.Nvl(dr, 9, "0").ToString(), 1, '0'));
                                linea.Append(_utilHG.LPad(dr.GetValue(10).ToString(), 11, '0'));
                                linea.Append(_utilHG.LPad(_utilHG.Nvl(dr, 11, "0").ToString(), 1, '0'));
                                linea.Append(_utilHG.LPad(dr.GetValue(12).ToString(), 11, '0'));
                                linea.Append(_utilHG.RPad(_utilHG.Nvl(dr, 13, " ").ToString(), 20, ' '));
                                linea.Append(_utilHG.RPad(_utilHG.Nvl(dr, 14, " ").ToString(), 20, ' '));
                                // Surnames, and then given names, are joined with one space before
                                // being padded to 20.
                                linea.Append(_utilHG.RPad(dr.GetValue(15).ToString() + " " + dr.GetValue(16).ToString(), 20, ' '));
                                linea.Append(_utilHG.RPad(dr.GetValue(17).ToString() + " " + dr.GetValue(18).ToString(), 20, ' '));
                                linea.Append(_utilHG.LPad(_utilHG.Nvl(dr, 21, "0").ToString(), 23, '0'));

                                if (_cterEspeciales) linea = _herramientasReportes.ReemplazarCaracteresEspeciales(linea);

                                // The reader row goes to GenerarNodoGuia before its line is
                                // written.
                                _herramientasReportes.GenerarNodoGuia(dr);
                                rowCount = _herramientasReportes.EscribirLinea(linea, true, true, rowCount);
                            }
                        }
                    }

                    // Runs only after the reader is exhausted, when TotalRegistros is final, and
                    // passes that count left-padded with zeros to 10. TerminarGeneracionArchivo
                    // then closes the file, and InsertarArchivoPlano stores it as TXT.
                    _herramientasReportes.SobreEscribir(1, _utilHG.LPad(TotalRegistros.ToString(), 10, '0'));
                    _herramientasReportes.TerminarGeneracionArchivo();
                    _herramientasReportes.InsertarArchivoPlano(_archivoBase, _codPeticion, "TXT", null);
                    // Terminado is set only after the file has been stored.
                    _peticionBD.CambiarEstado(_codPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");

                }


            }
            catch (Exception e)
            {
                // Any failure, including parameter parsing and formatting, marks the request as
                // Error with the exception text.
                UtilHG.EventoCatch(e);
                _peticionBD.CambiarEstado(_codPeticion, enumPeticionEstado.Error, e.ToString());
            }
            finally
            {
                if (_connection.State == ConnectionState.Open)
                    _connection.Close();
            }
        }

        /// <summary>
        /// Must be called before Ejecutar. It stores the XML and the request code, copies both
        /// flags and marks the request as Proceso.
        /// </summary>
        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            _paramXML = ParamXML;
            _codPeticion = pCodPeticion;
            _cterEspeciales = CterEspeciales;
            _archivoBase = ArchivoBase;
            _peticionBD.CambiarEstado(_codPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }

        private object ResultadoParametro(int index)
        {
            // Loads _paramXML on every call and returns the zero-based index-th Param under Params
            // in the first PeticionReporte element. When TipoDato is "F", Valor is parsed with the
            // exact format yyyy/MM/dd, and otherwise it is returned as a string. An index past the
            // last Param gives a null node and a NullReferenceException, and a Cod that is not
            // numeric throws a FormatException.
            var xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(_paramXML);
            var peticionReporte = xmlDoc.GetElementsByTagName("PeticionReporte")[0]; // Peticion Reporte

            var param = peticionReporte.SelectSingleNode("Params").SelectNodes("Param")[index];

            decimal cod = decimal.Parse(param.SelectSingleNode("Cod").InnerText);
            string tipoDato = param.SelectSingleNode("TipoDato").InnerText.ToString();
            return tipoDato == "F" ? (object)DateTime.ParseExact(param.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null) : param.SelectSingleNode("Valor").InnerText.ToString();
        }
    }
}
