/*
 * Builds a semicolon-separated CSV report of uniform (dotacion) deliveries per employee and period
 * for one report request. Inicializar must run first: it stores the request code and options,
 * creates the request-status and report-tool helpers, deserializes the request parameters and
 * marks the request as started. Ejecutar then reads the distinct dotation elements to build both
 * the header and a PIVOT column list, and runs one query that counts each element per employee
 * row. Each row is written as a line with "X" where the count is non-zero, and the file is stored
 * against the request. Progress and errors are recorded as request states rather than thrown.
 */
using System;
using System.Text;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Comun;
using System.Data;

namespace EvbeLio.Rpt.PP
{
    using HG = EVROLIN.HG;
    /// <summary>
    /// Flat-file report job run through IArchivosPLanos; Inicializar must be called before Ejecutar
    /// because Ejecutar uses the helpers and parameters that Inicializar creates.
    /// </summary>
    public class InformeEntregaDotacion : BaseBD, IArchivosPLanos
    {
        private string sNombreClase;
        private string sModulo;
        private string sEspacioNombres;
        /// <summary>
        /// Request code; every status change and the stored file are keyed by it.
        /// </summary>
        private long CodPeticion;

        /// <summary>
        /// When true, each data line passes through ReemplazarCaracteresEspeciales before it is
        /// written.
        /// </summary>
        private bool bCterEspeciales;
        /// <summary>
        /// Passed to both inicializarGeneracionArchivo and InsertarArchivoPlano, so the same option
        /// governs how the file is created and how it is stored.
        /// </summary>
        private bool bArchivoBase;

        private string sParamXML = "";
        private PeticionBD bdPeticion;
        /// <summary>
        /// Deserialized request; ResultadoParametro positions 0 to 3 supply start date, end date,
        /// cost-center prefix and position type.
        /// </summary>
        private HG.Comun.PeticionReporte oPeticionReporte;
        private HerramientasReportes prcHerramientas;

        /// <summary>
        /// Class name and namespace captured here are combined as "namespace.class" to identify the
        /// source in error reports.
        /// </summary>
        public InformeEntregaDotacion(Motor MotorBD)
            : base(MotorBD)
        {
            sNombreClase = this.GetType().Name;
            sEspacioNombres = this.GetType().Namespace;
            // The module code is the last two characters of the namespace. For
            // EvbeLio.Rpt.PP, that gives "PP".
            sModulo = sEspacioNombres.Substring(sEspacioNombres.Length - 2); 
        }
        
        #region IArchivosPLanos Members

        /// <summary>
        /// The argument is ignored; this overload only delegates to the parameterless Ejecutar.
        /// </summary>
        public void Ejecutar(object o)
        {
            Ejecutar();
        }

        /// <summary>
        /// Runs the whole report on one connection: pivot columns first, then header, data lines,
        /// file storage and final state. The header and the pivot query are built from the same
        /// element list, so their column order matches.
        /// </summary>
        public void Ejecutar()
        {
            string sSepara = ";";
            string sColumnasPivoteEntrega = "";
            string sColumnasPivotePrestamo = "";
            System.Text.StringBuilder sbLinea = new System.Text.StringBuilder();
            IDbCommand cmdTemporal;
            using (IDbConnection ConexionBD = Motor.CrearConnection())
            {
                ConexionBD.Open();
                using (IDbCommand cmdLectura = Motor.CrearCommand(ConexionBD))
                {
                    // The file name and its XML companion are both derived from the class name.
                    prcHerramientas.inicializarGeneracionArchivo(sNombreClase, sNombreClase + "XML", bArchivoBase);

                    try
                    {
                        try
                        {
                            using (cmdTemporal = Motor.CrearCommand())
                            {
                                cmdTemporal.CommandText = "select DISTINCT elementodotacion from elementodotacion_tpp order by elementodotacion ASC";
                            }
                            // The element query runs on the already opened connection shared with
                            // the main query.
                            cmdTemporal.Connection = ConexionBD;

                            using (IDataReader drTemporalCarga = cmdTemporal.ExecuteReader())
                            {
                                while (drTemporalCarga.Read())
                                {
                                    // Oracle PIVOT takes string literals, so each element is
                                    // quoted and inner single quotes are doubled. For example,
                                    // O'NEIL becomes 'O''NEIL'.
                                    sColumnasPivoteEntrega = sColumnasPivoteEntrega + "'" + drTemporalCarga["elementodotacion"].ToString().Replace("'", "''") + "',";
                                    // The SQL Server form uses bracketed identifiers, so a closing
                                    // bracket inside a name is doubled. For example, A]B becomes
                                    // [A]]B].
                                    sColumnasPivotePrestamo = sColumnasPivotePrestamo + "[" + drTemporalCarga["elementodotacion"].ToString().Replace("]", "]]") + "],";
                                }
                                // Drops the trailing comma left by the loop. For example,
                                // 'BOTAS','CASCO', becomes 'BOTAS','CASCO'.
                                if (sColumnasPivoteEntrega.Length > 0 && sColumnasPivoteEntrega.ToString().Substring(sColumnasPivoteEntrega.Length - 1, 1).Equals(","))
                                    sColumnasPivoteEntrega = sColumnasPivoteEntrega.ToString().Substring(0, sColumnasPivoteEntrega.Length - 1);

                                if (sColumnasPivotePrestamo.Length > 0 && sColumnasPivotePrestamo.ToString().Substring(sColumnasPivotePrestamo.Length - 1, 1).Equals(","))
                                    sColumnasPivotePrestamo = sColumnasPivotePrestamo.ToString().Substring(0, sColumnasPivotePrestamo.Length - 1);
                            }


                            // The engine type picks the quoted list for Oracle and the bracketed
                            // list otherwise. If the element table is empty, splitting an empty
                            // string still yields one empty entry.
                            string[] ColumnasPivoteL = Motor.Certificado.TipoBD.Equals(EnumTipoBD.Oracle) ? sColumnasPivoteEntrega.Split(',') : sColumnasPivotePrestamo.Split(',');

                            // Columnas Encabezado Repote
                            sbLinea.Append("Periodo" + sSepara);
                            sbLinea.Append("Codempleado" + sSepara);
                            sbLinea.Append("Eempleado" + sSepara);
                            sbLinea.Append("Cargo_Tipo" + sSepara);
                            sbLinea.Append("Cod_Cargo" + sSepara);
                            sbLinea.Append("Cargo" + sSepara);
                            sbLinea.Append("Cod_Dependencia" + sSepara);
                            sbLinea.Append("Dependencia" + sSepara);
                            sbLinea.Append("Cod_Centrocosto" + sSepara);
                            sbLinea.Append("Centrocosto" + sSepara);
                            sbLinea.Append("Estado" + sSepara);

                            for (int k = 0; k < ColumnasPivoteL.Length; k++)
                            {

                                // Quotes or brackets are turned into spaces rather than removed,
                                // so 'CASCO' is written as " CASCO " with surrounding blanks. A
                                // doubled quote inside a name becomes two spaces.
                                sbLinea.Append((Motor.Certificado.TipoBD.Equals(EnumTipoBD.Oracle) ? ColumnasPivoteL[k].Replace('\'',' ') : ColumnasPivoteL[k].Replace('[',' ').Replace(']',' ')) + sSepara);                            
                            }

                        

                            // The header line goes through the same writer as the data lines but
                            // skips the special-character replacement.
                            prcHerramientas.EscribirLinea(sbLinea, true, false, 0);

                            // The CTE gets one row per delivery, employee, position, dependency,
                            // state and element. The PIVOT then counts elements into one column
                            // per element, using the same list as the header. The parent
                            // dependency (D2) is shown when it exists, otherwise the employee's
                            // own. The cost center is matched as a prefix by appending '%'. A
                            // position type of '9' matches every type. ORDER BY 2 sorts by
                            // employee code.
                            cmdLectura.CommandText = @"
                                            WITH 
                                                TEMPORAL 
                                                AS(
                                                    SELECT
                                                    DED.CODDOTACIONENTREGA AS PERIODO,
                                                    V.CODEMPLEADO AS CODEMPLEADO,
                                                    E.EMPLEADO AS EMPLEADO,
                                                    V.CARGOTIPO AS CARGOTIPO,
                                                    V.CODCARGO AS CODCARGO,
                                                    V.CARGO AS CARGO,
                                                    V.CODDEPENDENCIA AS CODDEPENDENCIA,
                                                    CASE WHEN D2.DEPENDENCIA IS NOT NULL THEN D2.DEPENDENCIA ELSE D.DEPENDENCIA END AS DEPENDENCIA,
                                                    V.CODCENTROCOSTO AS CODCENTROCOSTO,
                                                    V.CENTROCOSTO AS CENTROCOSTO,
                                                    (CASE WHEN DE.ESTADO='P' THEN 'PENDIENTE' 
														  WHEN DE.ESTADO='E' THEN 'ENTREGADO'
														  WHEN DE.ESTADO='R' THEN 'RECIBIDO' 
														  ELSE DED.ESTADO
													 END ) AS ESTADO,
                                                    ED.ELEMENTODOTACION AS ELEMENTODOTACION
                                                  FROM   DOTACIONENTREGA_VRPP DED
                                                   INNER JOIN  DOTACIONENTREGA_TPP DET ON DED.CODDOTACIONENTREGA = DET.CODDOTACIONENTREGA
                                                   INNER JOIN DOTACIONENTREGAEMPLEADO_TPP DE ON DED.CODDOTACIONENTREGA= DE.CODDOTACIONENTREGA AND DE.NUMVINCULACION = DED.NUMVINCULACION AND DE.VINCULACIONDET= DED.VINCULACIONDET
                                                   LEFT JOIN ELEMENTODOTACION_TPP ED ON ED.CODELEMENTODOTACION = DED.CODELEMENTODOTACION 
                                                   INNER JOIN VINCULACIONDET_VIPP V ON  V.NUMVINCULACION = DED.NUMVINCULACION AND V.VINCULACIONDET= DED.VINCULACIONDET
                                                   INNER JOIN EMPLEADO_VIPP E  ON V.CODEMPLEADO = E.CODEMPLEADO
                                                   INNER JOIN DEPENDENCIAGOBIERNAXTIPO2_VREO DG ON DG.CODDEPENDENCIA = V.CODDEPENDENCIA
                                                   INNER JOIN DEPENDENCIA_TEO D ON D.CODDEPENDENCIA = DG.CODDEPENDENCIA
                                                   LEFT JOIN DEPENDENCIA_TEO D2 ON D2.CODDEPENDENCIA = DG.CODDEPENDENCIAGOBIERNA   
                                                   WHERE  
                                                DET.FECHAINI BETWEEN " + Motor.CrearParam(cmdLectura,"FECHAINI") + " AND " + Motor.CrearParam(cmdLectura,"FECHAFIN") + @"
                                                AND  UPPER (V.CODCENTROCOSTO)LIKE " + Motor.CrearParam(cmdLectura,"CODCENTROCOSTO") + Motor.Sql.Concat() + @"'%'
                                                AND  V.CODCARGOTIPO =  (case when " + Motor.CrearParam(cmdLectura,"CARGOTIPO") + @"= '9'  then  V.CODCARGOTIPO  else " + Motor.NombreParam("CARGOTIPO") + @" end) 
                                                    GROUP BY  
                                                DED.CODDOTACIONENTREGA ,
                                                V.CODEMPLEADO ,
                                                E.EMPLEADO ,
                                                V.CARGOTIPO,
                                                V.CODCARGO ,
                                                V.CARGO ,
                                                V.CODDEPENDENCIA ,
                                                (CASE WHEN D2.DEPENDENCIA IS NOT NULL  THEN  D2.DEPENDENCIA ELSE D.DEPENDENCIA END),
                                                V.DEPENDENCIA ,
                                                V.CODCENTROCOSTO ,
                                                V.CENTROCOSTO ,
                                               (CASE WHEN DE.ESTADO='P' THEN 'PENDIENTE' 
                                                     WHEN DE.ESTADO='E' THEN 'ENTREGADO'
                                                     WHEN DE.ESTADO='R' THEN 'RECIBIDO' 
													 ELSE DED.ESTADO
												END ),
                                                ED.ELEMENTODOTACION 
                                                
                                            )
                                            SELECT 
                                            GENERAL.* 

                                            FROM (
                                            select  * from TEMPORAL 
                                            pivot 
                                            (
                                            COUNT(ELEMENTODOTACION) for ELEMENTODOTACION IN  (" + (Motor.Certificado.TipoBD.Equals(EnumTipoBD.Oracle) ? sColumnasPivoteEntrega : sColumnasPivotePrestamo) + 
                                            @")
                                            ) PIVOTABLE
                                            ) GENERAL

                                            ORDER BY 2";
                            // Parameters are bound by position in the request, so the order of
                            // report parameters must match these indexes.
                            Motor.ValorParam(cmdLectura, "FECHAINI", oPeticionReporte.ResultadoParametro(0));
                            Motor.ValorParam(cmdLectura, "FECHAFIN", oPeticionReporte.ResultadoParametro(1));
                            Motor.ValorParam(cmdLectura, "CODCENTROCOSTO", oPeticionReporte.ResultadoParametro(2));
                            Motor.ValorParam(cmdLectura, "CARGOTIPO", oPeticionReporte.ResultadoParametro(3));
                            // Long timeout because the pivot query scans all deliveries in the
                            // date range.
                            cmdLectura.CommandTimeout = 1000;

                            UtilHG utilhg = new UtilHG();

                            //Ejecutamos lectura 
                            IDataReader drLecturaCarga = Motor.EjecutarReader(cmdLectura);

                            int intNumreg = 0;

                            while (drLecturaCarga.Read())
                            {
                                intNumreg++;
                                // Status is updated at the first record and then every 500 records
                                // (500, 1000, 1500...), so progress is visible without a database
                                // write per row.
                                if (intNumreg == 1 || intNumreg % 500 == 0)
                                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Procesando registro: " + intNumreg.ToString());

                                //Limpiamos la linea
                                sbLinea.Clear();

                           

                                // Columnas Encabezado Repote
                                sbLinea.Append(drLecturaCarga["PERIODO"].ToString() + sSepara);
                                sbLinea.Append(drLecturaCarga["CODEMPLEADO"].ToString() + sSepara);
                                sbLinea.Append(drLecturaCarga["EMPLEADO"].ToString() + sSepara);
                                sbLinea.Append(drLecturaCarga["CARGOTIPO"].ToString() + sSepara);
                                sbLinea.Append(drLecturaCarga["CODCARGO"].ToString() + sSepara);
                                sbLinea.Append(drLecturaCarga["CARGO"].ToString() + sSepara);
                                sbLinea.Append(drLecturaCarga["CODDEPENDENCIA"].ToString() + sSepara);
                                sbLinea.Append(drLecturaCarga["DEPENDENCIA"].ToString() + sSepara);
                                sbLinea.Append(drLecturaCarga["CODCENTROCOSTO"].ToString() + sSepara);
                                sbLinea.Append(drLecturaCarga["CENTROCOSTO"].ToString() + sSepara);
                                sbLinea.Append(drLecturaCarga["ESTADO"].ToString() + sSepara);

                                // The first 11 result columns are the fixed fields written above,
                                // so index 11 onward are the pivot counts, in the same order as
                                // the header columns.
                                for (int k = 11; k < drLecturaCarga.FieldCount; k++)
                                {
                                    // Each element count becomes a mark: 0 leaves the cell empty,
                                    // and any other value, such as 1 or 3, writes "X".
                                    sbLinea.Append((drLecturaCarga[k].ToString().Equals("0") ? string.Empty : "X") + sSepara);
                                }

                                // The helper returns a StringBuilder, which replaces sbLinea for
                                // this line. sbLinea.Clear() is called on the returned builder at
                                // the next row.
                                if (bCterEspeciales)
                                    sbLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sbLinea);

                                prcHerramientas.EscribirLinea(sbLinea, true, false, 0);
                            }

                            // The file is closed before it is inserted, and the request is marked
                            // Terminado only after insertion succeeds.
                            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Termina Generacion de Archivo");
                            prcHerramientas.TerminarGeneracionArchivo();

                            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Inserta Archivo");
                            prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion,"csv",null);

                            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                        }
                        catch (ApplicationException exA)
                        {
                            // Failures are logged with the module code and the qualified class
                            // name, and the message is stored as the Error state. The exception is
                            // not rethrown, so callers learn of a failure only through the request
                            // state.
                            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, UtilHGPrc.EventoCatch(Motor, exA, sModulo, sEspacioNombres + "." + sNombreClase));
                        }
                        catch (Exception ex)
                        {
                            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, UtilHGPrc.EventoCatch(Motor, ex, sModulo, sEspacioNombres + "." + sNombreClase));
                        }
                    }
                    finally
                    {
                        // Si la conexion esta abierta la cerra
                        if (ConexionBD.State == ConnectionState.Open)
                            ConexionBD.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Must run before Ejecutar. The status is set to Proceso before the XML is deserialized,
        /// so a bad parameter XML throws from here after the request is already marked in progress.
        /// </summary>
        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;
            bdPeticion = new PeticionBD(Motor);
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
            // Builds the request object from the XML. Ejecutar reads parameters 0 to 3 from it.
            oPeticionReporte = (HG.Comun.PeticionReporte)HG.Comun.Xml.Deserializar(typeof(HG.Comun.PeticionReporte), ParamXML);
            // Report writer shared by header, data lines, file closing and insertion in Ejecutar.
            prcHerramientas = new HerramientasReportes(Motor);
        }

        #endregion
    }
}
