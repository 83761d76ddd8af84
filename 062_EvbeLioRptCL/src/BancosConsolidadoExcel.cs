/*
 * Builds a spreadsheet of net pay per employee and bank account for one payroll run. Row 1 is the
 * header, each query row becomes one sheet row from row 2 on, and a final row gives the count of
 * employees. Ejecutar builds the SQL in pieces: configuration 8122 decides the extra columns and
 * grouping, and the database provider decides the cast type. It binds nine positional parameters
 * from the request XML and writes cells through SpreadsheetLight. ConteoPorEmpleado keeps the
 * employee count in fields shared with Ejecutar, and the file is stored only when at least one row
 * was read.
 */
using System;
using System.Data;
using System.Xml;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using SpreadsheetLight;
using EVROLIN.HG.Comun;
using EVROLIN.HG.BD;
using EvbeLio.CL.Modelo;
using EvbeLio.HG.Modelo;
using EVROLIN.HG.Proceso;

namespace EvbeLio.Rpt.CL
{
    public class BancosConsolidadoExcel : BaseBD, IArchivosPLanos
    {
        /// <summary>
        /// Report helper that supplies the output path through inicializarGeneracionArchivo and
        /// later stores the saved workbook with InsertarArchivo.
        /// </summary>
        HerramientasReportes prcHerramientas;
        /// <summary>
        /// Holds the same connection as the using block, so the finally block can close it if it is
        /// still open.
        /// </summary>
        IDbConnection cnBD;
        PeticionBD bdPeticion;
        /// <summary>
        /// Request id used by every CambiarEstado call; it is set in Inicializar.
        /// </summary>
        long CodPeticion;
        bool bCterEspeciales;
        bool bArchivoBase;
        UtilHG Funcion;

        private string sParamXML = "";

        /// <summary>
        /// These two fields carry state across rows. dContador is reset after each total, but
        /// sEmpleadoAnterior is not.
        /// </summary>
        private string sEmpleadoAnterior = null;
        /// <summary>
        /// Only adjacent repeats are skipped, so document numbers arriving as A, A, B, A give a
        /// count of 3.
        /// </summary>
        private decimal dContador = 0;

        public BancosConsolidadoExcel(Motor MotorBD)
            : base(MotorBD)
        {
            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
            Funcion = new UtilHG();
        }

        /// <summary>
        /// Takes an object argument and ignores it, so the run can be passed where a one-object
        /// callback is expected.
        /// </summary>
        public void Ejecutar(object o)
        {
            Ejecutar();
        }
        public void Ejecutar()
        {
            string sTituloInforme = "BancosConsolidadoExcel";
            decimal cantidad = 0;
            IDbCommand dbCommand;
            IDataReader dr;
            // Holds column 8 of each row, which is CUENTATIPO in the outer SELECT, and is written
            // to the TIPO CUENTA column.
            string sBancoAnt = "";

            try
            {
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, $"Iniciando...");

                using (IDbConnection dbConnection = cnBD = Motor.CrearConnection())
                {
                    cnBD.Open();

                    /*****Parametrizar Archivo*****/
                    string sPath = prcHerramientas.inicializarGeneracionArchivo(sTituloInforme, enumTipoArchivo.xlsx);
                    // Opens the workbook at the path the helper prepared and works on the sheet
                    // named Datos, which every later SetCellValue writes to.
                    SLDocument sl = new SLDocument(sPath, "Datos");
                    /*****Fin Parametrizar Archivo*****/
                    /*****Escribir Cabecera*****/
                    sl.SetCellValue(1, 1, "TIPO");
                    // The eleven header titles match, in order, the eleven cells written for each
                    // data row, so a column change has to be made in both places.
                    sl.SetCellValue(1, 2, "DOCUMENTO");
                    sl.SetCellValue(1, 3, "EMPLEADO");
                    sl.SetCellValue(1, 4, "CIUDAD LABORA");
                    sl.SetCellValue(1, 5, "CUENTA");
                    sl.SetCellValue(1, 6, "CIUDAD BANCO");
                    sl.SetCellValue(1, 7, "INGRESOS");
                    sl.SetCellValue(1, 8, "EGRESOS");
                    sl.SetCellValue(1, 9, "NETO A PAGAR");
                    sl.SetCellValue(1, 10, "TIPO CUENTA");
                    sl.SetCellValue(1, 11, "BANCO");
                    /*****Fin Escribir Cabecera*****/

                    int iFilaInicRepor = 2;

                    /*****Consulta de la BD y Recorrido del DataReader*****/
                    using (dbCommand = Motor.CrearCommand(cnBD))
                    {
                        String sConv = String.Empty;
                        String sTipoDato = String.Empty;
                        // sTipoDato is the type name used in the CAST of the Area parameter in the
                        // AREA_TPP join: NUMBER for Oracle and NUMERIC for SQL Server.
                        switch (Motor.Certificado.ProveedorBD)
                        {
                            case EnumProveedorBD.OracleClient:
                                sConv = "TO_CHAR(lb.TipoCuenta)";
                                sTipoDato = "NUMBER";
                                break;
                            case EnumProveedorBD.SqlClient:
                                sConv = "CAST(lb.TipoCuenta AS CHAR)";
                                sTipoDato = "NUMERIC";
                                break;
                        }

                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso...");

                        // The outer SELECT reads from the derived table BC, so every name it lists
                        // must be produced inside it. NETO is computed here as INGRESOS minus
                        // EGRESOS.
                        dbCommand.CommandText = @"SELECT 
	                                                     AREA ,
	                                                     CODBANCO,
	                                                     BANCO,
	                                                     TIPODOCUMENTO,
	                                                     NUMDOCUMENTO,
	                                                     CODEMPLEADO,
	                                                     EMPLEADO,
	                                                     CODCUENTATIPO,
	                                                     CUENTATIPO,
	                                                     NUMCUENTA,
	                                                     CODNOMINA,
	                                                     CIUDAD,";
                        // With configuration 8122 at "S" (the default passed here) the real scheme
                        // group is selected; otherwise an empty literal keeps the column name. All
                        // three checks of 8122 have to agree, because the inner select and the
                        // GROUP BY change with it.
                        if (Motor.LeerConfiguracion(8122, "S") == "S") {
                            dbCommand.CommandText += " ESQUEMAGRUPO, ";
                        } else {
                            dbCommand.CommandText += " '' as ESQUEMAGRUPO, ";
                        }
                        dbCommand.CommandText += @"
                                                         CENTROCOSTO,
	                                                     INGRESOS,
	                                                     EGRESOS,
	                                                     INGRESOS-EGRESOS NETO,
	                                                     CARGOTIPO,
	                                                     BANCOCIUDAD
	                                                     " +
                            @" FROM (SELECT
	                                                     	B.CODBANCO,
	                                                     	B.BANCO,
	                                                     	TD.TIPODOCUMENTO,";
                        if (Motor.LeerConfiguracion(8122, "S") == "S")
                        {
                            dbCommand.CommandText += @" VD.CODAREA,
                                                    (CASE WHEN " + Motor.CrearParam(dbCommand, "Area") + @" = 99 THEN ' Todos ' ELSE ARE.AREA END)  AREA,
                                                    EG.ESQUEMAGRUPO,";
                        }
                        else
                        {
                            dbCommand.CommandText += @"(CASE WHEN " + Motor.CrearParam(dbCommand, "Area") + @" = 99 THEN ' Todos ' ELSE ' Todos ' END)  AREA,";
                        } 
                        dbCommand.CommandText += @"E.NUMDOCUMENTO,
	                                                     	E.CODEMPLEADO,
	                                                     	EV.EMPLEADO,
	                                                     	CT.CODCUENTATIPO,
	                                                     	CT.CUENTATIPO,
	                                                     	LB.NUMCUENTA,
	                                                     	LB.CODNOMINA,
	                                                     	C.CIUDAD,
	                                                     	(SELECT CARGOTIPO FROM CARGOTIPO_VRPP WHERE CODCARGOTIPO = " + Motor.CrearParam(dbCommand, "CargoTipo") + @" )  CARGOTIPO,
	                                                     	(SELECT CENTROCOSTO FROM CENTROCOSTO_TPP WHERE CODCENTROCOSTO LIKE REPLACE(" + Motor.CrearParam(dbCommand, "CentroCosto") + @",'%',''))  CENTROCOSTO,
	                                                     	SUM(CASE L.TIPOCONCEPTO WHEN 'I' THEN L.VALOR ELSE 0 END) Ingresos,
	                                                     	SUM(CASE L.TIPOCONCEPTO WHEN 'D' THEN L.VALOR ELSE 0 END) Egresos,  
	                                                     	CB.CIUDAD  BANCOCIUDAD
	                                                     	FROM EMPLEADO_TPP  E
	                                                     		INNER JOIN EMPLEADO_VIPP  EV  
	                                                     			ON E.CODEMPLEADO = EV.CODEMPLEADO
	                                                     		INNER JOIN TIPODOCUMENTO_TPP  TD
	                                                     			ON E.CODTIPODOCUMENTO = TD.CODTIPODOCUMENTO
	                                                     		INNER JOIN VINCULACION_TPP  V 
	                                                     			ON E.CODEMPLEADO = V.CODEMPLEADO
	                                                     		INNER JOIN VINCULACIONDET_TPP  VD
	                                                     			ON V.NUMVINCULACION = VD.NUMVINCULACION
	                                                     			AND VD.CODCENTROCOSTO LIKE " + Motor.NombreParam("CentroCosto") + Motor.Sql.Concat() + @"'%' 
	                                                     		INNER JOIN LIQUIDACIONBASE_TCL  LB 
	                                                     			ON 
	                                                     			     VD.NUMVINCULACION = LB.NUMVINCULACION 
	                                                     			AND LB.CODBANCO IS NOT NULL
	                                                     			AND LB.TIPOCUENTA IS NOT null 
	                                                     		INNER JOIN LIQUIDACION_TCL  L
	                                                     			ON LB.NUMVINCULACION = L.NUMVINCULACION
	                                                     			AND L.VINCULACIONDET = VD.VINCULACIONDET
	                                                     			AND LB.CODNOMINA = L.CODNOMINA
	                                                     			AND L.TIPOCONCEPTO IN('I','D')
	                                                     		INNER JOIN BANCO_TH  B 
	                                                     			ON LB.CODBANCO = B.CODBANCO
	                                                     			AND B.CODBANCO  BETWEEN " + Motor.CrearParam(dbCommand, "BancoIni") + @" AND " + Motor.CrearParam(dbCommand, "BancoFin") + @"
                                                                INNER JOIN CIUDAD_TH  C 
	                                                     			ON VD.CODCIUDADUBICACIONLABORAL = C.CODCIUDAD		
	                                                     		INNER JOIN VINCULACIONCARGOEMPRESA_VIPP  VCE 
	                                                     			ON VD.NUMVINCULACION  = VCE.NUMVINCULACION
	                                                     			AND VD.VINCULACIONDET = VCE.VINCULACIONDET
                                                                    AND (CASE WHEN VCE.CODCARGOTIPOENCARGO IS NULL THEN VCE.CODCARGOTIPO ELSE VCE.CODCARGOTIPOENCARGO END = " + Motor.NombreParam("CargoTipo") + " OR " + Motor.NombreParam("CargoTipo") + " = '9')" +
                            @"	                                                     		LEFT JOIN CARGOTIPO_VRPP  CTI 
	                                                     			ON (CASE WHEN VCE.CODCARGOTIPOENCARGO IS NULL THEN VCE.CODCARGOTIPO ELSE VCE.CODCARGOTIPOENCARGO END = CTI.CodCargoTipo)
	                                                     		INNER JOIN INFORMACIONBANCARIA_TPP  IB 
	                                                     			ON E.CODEMPLEADO = IB.CODEMPLEADO
	                                                     			AND LB.NUMCUENTA = IB.NUMCUENTA
                                                                INNER JOIN CUENTATIPO_TPP  CT 
	                                                     			ON CT.CODCUENTATIPO = IB.CODCUENTATIPO
	                                                     		INNER JOIN CIUDAD_TH  CB
	                                                     			ON IB.CODCIUDAD = CB.CODCIUDAD
	                                                     		INNER JOIN AREA_TPP  ARE
	                                                     			ON VD.CODAREA = ARE.CODAREA
	                                                     			AND VD.CODAREA =  CASE WHEN " + Motor.NombreParam("Area") + " = 99 THEN VD.CODAREA ELSE CAST(" + Motor.NombreParam("Area") + " AS " + sTipoDato + ") END" +
                    @"	                                                     		INNER JOIN CENTROCOSTO_TPP  CTRT
	                                                     			ON VD.CODCENTROCOSTO = CTRT.CODCENTROCOSTO
	                                                     		INNER JOIN ESQUEMAGRUPODET_TCL  EGD 
	                                                     			ON VD.CODESQUEMA = EGD.CODESQUEMA
	                                                     			AND EGD.CODESQUEMAGRUPO = " + Motor.CrearParam(dbCommand, "Esquemas") +
                            @"	                                                     	INNER JOIN GRUPOPROCEDENCIADET_TCL  PP
	                                                     			ON L.CODPROCEDENCIA = PP.CODPROCEDENCIA
	                                                     			AND PP.CODGRUPOPROCEDENCIA = " + Motor.CrearParam(dbCommand, "Procedencias") + @"

                                                                 INNER JOIN ESQUEMAGRUPO_TCL  EG
	                                                     			ON EGD.CODESQUEMAGRUPO = EG.CODESQUEMAGRUPO
	                                                     		WHERE LB.CODNOMINA = " + Motor.CrearParam(dbCommand, "Liquidacion") + @"
                                                                AND CT.CODCUENTATIPO = (CASE WHEN " + Motor.CrearParam(dbCommand, "CuentaTipo") + " = '9' THEN CT.CODCUENTATIPO ELSE " + Motor.NombreParam("CuentaTipo") + @" END)

                                                                 GROUP BY 
	                                                     			E.CODEMPLEADO,
	                                                     			E.NUMDOCUMENTO,
	                                                     			EV.EMPLEADO,
	                                                     			TD.TIPODOCUMENTO,
	                                                     			LB.NUMCUENTA,
	                                                     			LB.CODNOMINA,";
                            // Under 8122 the extra columns selected above are also grouped.
                            // Without this, VD.CODAREA, ARE.AREA and EG.ESQUEMAGRUPO would be
                            // selected without being grouped.
                            if (Motor.LeerConfiguracion(8122, "S") == "S")
                            {
                                dbCommand.CommandText += @"VD.CODAREA,
	                                                     			    VD.CODCENTROCOSTO,
	                                                     			    CTI.CARGOTIPO,
                                                                        ARE.AREA,
	                                                     		        EG.ESQUEMAGRUPO,
	                                                     		        CTRT.CENTROCOSTO,";
                            }
                            // Rows are sorted by bank, account type and employee, which keeps one
                            // employee's rows together within the same bank and type.
                            // ConteoPorEmpleado depends on that order, since it counts only
                            // changes between adjacent rows.
                            dbCommand.CommandText += @"
	                                                     			CT.CUENTATIPO, 
	                                                     			CT.CODCUENTATIPO,
	                                                     			C.CIUDAD,
	                                                     			C.CODCIUDAD,
	                                                     			IB.CODCIUDAD, 
	                                                     			B.CODBANCO,
	                                                     			B.BANCO,
	                                                     			CB.CIUDAD)  BC
	                                                     	ORDER BY CODBANCO,CODCUENTATIPO,CODEMPLEADO";

                        // Positions in the request XML: 0 Liquidacion, 1 Esquemas, 2 Procedencias,
                        // 3 CentroCosto, 4 CargoTipo, 5 BancoIni, 6 BancoFin, 7 CuentaTipo, 8
                        // Area.
                        Motor.ValorParam(dbCommand, "Liquidacion", ResultadoParametro(0));
                        Motor.ValorParam(dbCommand, "Esquemas", ResultadoParametro(1));
                        Motor.ValorParam(dbCommand, "Procedencias", ResultadoParametro(2));
                        Motor.ValorParam(dbCommand, "CentroCosto", ResultadoParametro(3));
                        Motor.ValorParam(dbCommand, "CargoTipo", ResultadoParametro(4));
                        Motor.ValorParam(dbCommand, "BancoIni", ResultadoParametro(5));
                        Motor.ValorParam(dbCommand, "BancoFin", ResultadoParametro(6));
                        Motor.ValorParam(dbCommand, "CuentaTipo", ResultadoParametro(7));
                        Motor.ValorParam(dbCommand, "Area", ResultadoParametro(8));
                        // IDbCommand.CommandTimeout is in seconds, so this query may run for close
                        // to three hours before it times out.
                        dbCommand.CommandTimeout = 10000;

                        using (dr = dbCommand.ExecuteReader())
                        {
                            while (dr.Read())
                            {
                                sBancoAnt = Funcion.Nvl(dr, 8, "0").ToString();
                                // j starts again at 1 on each row, so every row fills columns 1 to
                                // 11 in header order.
                                int j = 1;
                                cantidad++;

                                // Progress is reported on the first row and on every 500th row.
                                if (cantidad == 1 || cantidad % 500 == 0) bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Fila: " + cantidad.ToString());

                                // The document number is compared as text, so letters are
                                // accepted.
                                ConteoPorEmpleado(dr.GetValue(dr.GetOrdinal("NUMDOCUMENTO")).ToString());

                                sl.SetCellValue(iFilaInicRepor, j++, dr.GetValue(dr.GetOrdinal("TIPODOCUMENTO")).ToString());
                                sl.SetCellValue(iFilaInicRepor, j++, dr.GetValue(dr.GetOrdinal("NUMDOCUMENTO")).ToString());
                                sl.SetCellValue(iFilaInicRepor, j++, dr.GetValue(dr.GetOrdinal("EMPLEADO")).ToString());
                                sl.SetCellValue(iFilaInicRepor, j++, dr.GetValue(dr.GetOrdinal("CIUDAD")).ToString());
                                sl.SetCellValue(iFilaInicRepor, j++, dr.GetValue(dr.GetOrdinal("NUMCUENTA")).ToString());
                                sl.SetCellValue(iFilaInicRepor, j++, dr.GetValue(dr.GetOrdinal("BANCOCIUDAD")).ToString());
                                // Amounts are parsed from text and truncated, so 1234567.89 is
                                // written as 1234567. A null amount makes decimal.Parse throw.
                                sl.SetCellValue(iFilaInicRepor, j++, Math.Truncate(decimal.Parse(dr.GetValue(dr.GetOrdinal("INGRESOS")).ToString())));
                                sl.SetCellValue(iFilaInicRepor, j++, Math.Truncate(decimal.Parse(dr.GetValue(dr.GetOrdinal("EGRESOS")).ToString())));
                                sl.SetCellValue(iFilaInicRepor, j++, Math.Truncate(decimal.Parse(dr.GetValue(dr.GetOrdinal("NETO")).ToString())));
                                sl.SetCellValue(iFilaInicRepor, j++, sBancoAnt);
                                sl.SetCellValue(iFilaInicRepor, j++, dr.GetValue(dr.GetOrdinal("BANCO")).ToString());
                                iFilaInicRepor++;
                            }

                            // After the loop, the total row goes right below the last data row, or
                            // in row 2 with a count of 0 when there were no rows. Its label uses
                            // the EtiquetaEmpleados app setting, defaulting to EMPLEADO, in upper
                            // case.
                            sl.SetCellValue(iFilaInicRepor, 1, "TOTAL " + UtilHG.LeerAppSettings("EtiquetaEmpleados", "EMPLEADO").ToUpper() + ": ");
                            sl.SetCellValue(iFilaInicRepor, 2, dContador);
                            // Sets the count back to zero after it is written, so another run on
                            // this instance starts counting from zero.
                            dContador = 0;
                        }

                        // Saves the workbook before the file at sPath is passed to
                        // InsertarArchivo.
                        sl.Save();
                    }//using
                    /*****FIN Consulta de la BD y Recorrido del DataReader*****/
                    prcHerramientas.TerminarGeneracionArchivo();
                    // The file is stored only when at least one row was read, but the request is
                    // marked Terminado in either case.
                    if(cantidad>0) prcHerramientas.InsertarArchivo(bArchivoBase, CodPeticion, sPath);
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                }
            }
            catch (Exception e)
            {
                UtilHG.EventoCatch(e);
                // Any failure marks the request as Error, with the full exception text as its
                // message.
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, e.ToString());

            }
            finally
            {
                // Closes the connection only if it is still open; the using block also disposes
                // it.
                if (cnBD != null && cnBD.State == ConnectionState.Open) cnBD.Close();
            }

        }

        /// <summary>
        /// Stores the run settings and reports the request as started, replacing the PeticionBD
        /// built by the constructor. It must run before Ejecutar, because an empty parameter string
        /// makes the XML load throw.
        /// </summary>
        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            sParamXML = ParamXML;

            CodPeticion = pCodPeticion;
            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;

            bdPeticion = new PeticionBD(Motor);
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }

        /// <summary>
        /// Returns the zero-based iIndex-th Param under PeticionReporte/Params, parsing the XML
        /// again on each call. Type "F" values are parsed as dates in yyyy/MM/dd form, and other
        /// types return the raw text. An index past the last Param leaves xTemp null, so the next
        /// line throws.
        /// </summary>
        private object ResultadoParametro(int iIndex)
        {
            decimal iCodParametro;
            object oResultado;
            String sTipoDato;

            XmlDocument xParametros = new XmlDocument();
            // A null resolver keeps the parser from fetching external resources that the XML
            // refers to.
            xParametros.XmlResolver = null;
            xParametros.LoadXml(sParamXML);

            XmlNode xParam = xParametros.GetElementsByTagName("PeticionReporte")[0];
            XmlNode xTemp = xParam.SelectSingleNode("Params").SelectNodes("Param")[iIndex];


            iCodParametro = decimal.Parse(xTemp.SelectSingleNode("Cod").InnerText);
            sTipoDato = xTemp.SelectSingleNode("TipoDato").InnerText.ToString();
            if (sTipoDato == "F")
                oResultado = DateTime.ParseExact(xTemp.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                oResultado = xTemp.SelectSingleNode("Valor").InnerText.ToString();

            return oResultado;
        }

        /// <summary>
        /// Adds one only when the value differs from the previous call's value. The first value
        /// counts because the previous value starts as null, so A, A, B gives 2.
        /// </summary>
        public void ConteoPorEmpleado(string EmpleadoActual)
        {
            if (sEmpleadoAnterior != EmpleadoActual)
            {
                sEmpleadoAnterior = EmpleadoActual;
                dContador++;
            }
        }

    }
}
