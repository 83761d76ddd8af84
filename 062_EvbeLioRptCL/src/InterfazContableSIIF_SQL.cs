/*
 * Builds a semicolon-separated accounting interface file from summed payroll liquidation values
 * for one payroll run and stores it against a report request, optionally as an XLSX workbook.
 * Inicializar must run first: it keeps the request XML, request code and flags, and deserializes
 * the request whose Formato chooses the output. Ejecutar then runs one grouped query whose five
 * filters ResultadoParametro reads by position from that XML, and writes each row through
 * HerramientasReportes. The helper is called in a fixed order: inicializarGeneracionArchivo,
 * EscribirLinea per row, TerminarGeneracionArchivo, then the file insert. Progress and the final
 * state, Terminado or Error, are recorded through PeticionBD.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Xml;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;

using SpreadsheetLight;

namespace EvbeLio.Rpt.CL
{
    public class InterfazContableSIIF_SQL : BaseBD , IArchivosPLanos
    {
        /// <summary>
        /// One helper instance is shared by every file step in Ejecutar, from starting the file to
        /// inserting it.
        /// </summary>
        HerramientasReportes prcHerramientas;
        #region Propiedades

        /// <summary>
        /// Held as a field so the finally block in Ejecutar can close it.
        /// </summary>
        System.Data.IDbConnection cnBD;
        PeticionBD bdPeticion;
        PeticionReporte oPeticionReporte;
        long CodPeticion;
        bool bCterEspeciales;
        bool bArchivoBase;

        string sParamXML = "";
        #endregion
        #region Constructor
        public InterfazContableSIIF_SQL(Motor MotorBD)
            : base(MotorBD)
        {
            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
        }
        #endregion
        #region Metodos
        /// <summary>
        /// The argument is ignored; this runs exactly like the parameterless overload.
        /// </summary>
        public void Ejecutar(object o)
        {
            Ejecutar();
        }
        public void Ejecutar()
        {
            string tipoReporte = "InterfazContableSIIF_SQL";
            string tipoArchivo = "InterfazContableSIIF_SQL";
            
            // Passed to EscribirLinea and replaced by its return value on each row.
            long index = 0; //Archivo Plano
            StringBuilder sbLinea = new StringBuilder();

            string separator = ";";
            decimal row = 0;

            try
            {
                // oPeticionReporte is set only by Inicializar; without it this throws, and the
                // catch block records the error.
                string formatoReporte = this.oPeticionReporte.Formato;

                using (cnBD = Motor.CrearConnection())
                {
                    cnBD.Open();
                    

                    #region Detalle
                    prcHerramientas.inicializarGeneracionArchivo(tipoReporte, tipoArchivo, bArchivoBase);
                    this.bdPeticion.CambiarEstado(this.CodPeticion, enumPeticionEstado.Proceso, "En Proceso Encabezado");

                    using (IDbCommand cmd = Motor.CrearCommand())
                    {
                        sbLinea = new StringBuilder();
                        // Sums liquidation values for one payroll, keeping only concept types I,
                        // D, A and P and labelling them. The LEFT JOIN keeps rows with no third
                        // party, leaving columns 4 and 6 null. Column 0 is the first six
                        // characters of the payroll code. The first EXISTS needs a base row for
                        // the same payroll and link whose cost centre starts with CentroCosto,
                        // whose scheme belongs to the Esquemas group, and whose cargo type matches
                        // CargoTipo unless that is empty. Grouping also on codcargotipo can give
                        // several rows that look alike in the output.
                        cmd.CommandText = @" Select  substring(l.codnomina,1,6), e.numdocumento, l.codconcepto, CASE l.tipoconcepto WHEN 'I' then 'INGRESO'  when 'D' then 'DESCUENTO'   when 'A' then 'APORTE'   when 'P'then 'PROVISION' end as tipoconcepto, t.codtercero, 'ENTIDAD', t.tercero, null,null,null, CAST(SUM(l.valor) AS DECIMAL(18,0)) from liquidacion_tcl l  LEFT JOIN terceros_tcl t ON  t.codtercero=l.codtercero,vinculacion_tpp v,empleado_tpp e, vinculaciondet_tpp vdt, cargo_tpp c, cargoempresa_tpp ce where l.codnomina=" + Motor.CrearParam(cmd, "Liquidacion")
                                                + " and v.numvinculacion=l.numvinculacion and e.codempleado=v.codempleado and l.tipoconcepto in ('I','D','A','P') "
                                                + " and vdt.numvinculacion=v.numvinculacion and vdt.vinculaciondet=l.vinculaciondet and ce.codcargoempresa=vdt.codcargoempresa and c.codcargo=ce.codcargo "
                                                + " and exists( SELECT 1 FROM liquidacionbase_tcl lb  JOIN vinculaciondet_tpp vd ON vd.numvinculacion = lb.numvinculacion AND vd.vinculaciondet = lb.vinculaciondet JOIN esquemagrupodet_tcl e ON e.codesquema = vd.codesquema  JOIN cargoempresa_tpp ce ON ce.codcargoempresa = CASE WHEN vdt.codencargo IS NOT NULL THEN vdt.codencargo ELSE vdt.codcargoempresa END JOIN cargo_tpp c ON c.codcargo = ce.codcargo WHERE  lb.codnomina=l.codnomina AND lb.numvinculacion=l.numvinculacion AND vd.codcentrocosto like " + Motor.CrearParam(cmd, "CentroCosto") + "+'%' AND e.codesquemagrupo = " + Motor.CrearParam(cmd, "Esquemas") + " AND (@CargoTipo IS NULL OR @CargoTipo = '' OR c.codcargotipo = " + Motor.CrearParam(cmd, "CargoTipo") + ")  )"
                                                + " and exists( select 'X' from grupoprocedenciadet_tcl p where p.codprocedencia=l.codprocedencia and p.codgrupoprocedencia=" + Motor.CrearParam(cmd, "Procedencias") + " ) group by l.codnomina,e.numdocumento,l.codconcepto,l.tipoconcepto,t.codtercero,t.tercero,c.codcargotipo";
                        // Parameters are taken by position, so the Param elements in the request
                        // XML must come in this order.
                        Motor.ValorParam(cmd, "Liquidacion", this.ResultadoParametro(0));
                        Motor.ValorParam(cmd, "Esquemas", this.ResultadoParametro(1));
                        Motor.ValorParam(cmd, "Procedencias", this.ResultadoParametro(2));
                        Motor.ValorParam(cmd, "CentroCosto", this.ResultadoParametro(3));

                        object cargoTipo = this.ResultadoParametro(4);
                        // A value of "9" becomes an empty string, which the query's CargoTipo test
                        // treats as no filter; "3" filters on cargo type 3.
                        if (cargoTipo?.ToString() == "9")
                            cargoTipo = "";

                        Motor.ValorParam(cmd, "CargoTipo", cargoTipo);
                        cmd.Connection = this.cnBD;


                        using (IDataReader rdrReader = cmd.ExecuteReader())
                        {
                            bdPeticion.CambiarEstado(this.CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle (Final)");

                            while (rdrReader.Read())
                            {
                                #region Contenido
                                sbLinea.Clear();
                                row++;
                                // Progress is written on rows 1, 500, 1000 and so on, not on every
                                // row.
                                if (row == 1 || row % 500 == 0) this.bdPeticion.CambiarEstado(this.CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + row.ToString());

                                // Columns 7 to 9 are SQL nulls; DBNull prints as an empty string,
                                // so each line ends like "...;ENTIDAD;name;;;;12345".
                                sbLinea.Append(rdrReader.GetValue(0) + separator);
                                sbLinea.Append(rdrReader.GetValue(1) + separator);
                                sbLinea.Append(rdrReader.GetValue(2) + separator);
                                sbLinea.Append(rdrReader.GetValue(3) + separator);
                                sbLinea.Append(rdrReader.GetValue(4) + separator);
                                sbLinea.Append(rdrReader.GetValue(5) + separator);
                                sbLinea.Append(rdrReader.GetValue(6) + separator);
                                sbLinea.Append(rdrReader.GetValue(7) + separator);
                                sbLinea.Append(rdrReader.GetValue(8) + separator);
                                sbLinea.Append(rdrReader.GetValue(9) + separator);
                                sbLinea.Append(rdrReader.GetValue(10));

                                #endregion

                                // ReemplazarCaracteresEspeciales returns the builder that is
                                // written, so the result is assigned back.
                                if(this.bCterEspeciales)
                                    sbLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sbLinea);

                                prcHerramientas.GenerarNodoGuia(rdrReader);
                                index = prcHerramientas.EscribirLinea(sbLinea, true, false, index);
                            }
                        }
                    }

                    #endregion

                    this.bdPeticion.CambiarEstado(this.CodPeticion, enumPeticionEstado.Proceso, "Terminar Generacion de Archivo");

                    prcHerramientas.TerminarGeneracionArchivo();

                    this.bdPeticion.CambiarEstado(this.CodPeticion, enumPeticionEstado.Proceso, "Insertar Archivo");

                    // For XLSX, the finished text file is split on the same separator into an
                    // Excel file. All used columns are auto-fitted and the workbook is saved over
                    // the same path before it is inserted. Any other format inserts the plain text
                    // file as TXT.
                    if (formatoReporte == "XLSX")
                    {
                        char oSeparador = char.Parse(separator);

                        string sRutaArchivo = prcHerramientas.TextToExcel(oSeparador, "InterfazContableSIIF_SQL", "Datos");

                        SLDocument slDocument = new SLDocument(sRutaArchivo);
                        int iNumero = slDocument.GetWorksheetStatistics().NumberOfColumns;
                        slDocument.AutoFitColumn(1, iNumero);
                        slDocument.SaveAs(sRutaArchivo);

                        prcHerramientas.InsertarArchivo(this.bArchivoBase, this.CodPeticion, sRutaArchivo);
                    }
                    else
                        {
                            prcHerramientas.InsertarArchivoPlano(this.bArchivoBase, this.CodPeticion, "TXT", null);
                        }

                        // Terminado is set only after the insert succeeds; any earlier exception
                        // goes to the catch block instead.
                        this.bdPeticion.CambiarEstado(this.CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                }

            }
            catch (Exception ex)
            {
                // The exception is logged and written in full as the request's error state. It is
                // not rethrown, so callers of Ejecutar see no failure.
                UtilHG.EventoCatch(ex);
                this.bdPeticion.CambiarEstado(this.CodPeticion, enumPeticionEstado.Error, ex.ToString());

            }
            finally
            {
                // The using block has already disposed the connection on normal exit; this closes
                // it only if it is still open.
                if (cnBD != null && cnBD.State == ConnectionState.Open)
                    cnBD.Close();
            }

        }
        /// <summary>
        /// Must be called before Ejecutar. It stores the raw XML that ResultadoParametro parses
        /// again later, and marks the request as started.
        /// </summary>
        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            this.sParamXML = ParamXML;
            this.CodPeticion = pCodPeticion;
            this.bCterEspeciales = CterEspeciales;
            this.bArchivoBase = ArchivoBase;
            this.bdPeticion = new PeticionBD(Motor);
            this.oPeticionReporte = (PeticionReporte)Xml.Deserializar(typeof(PeticionReporte), ParamXML);
            this.bdPeticion.CambiarEstado(this.CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }

        /// <summary>
        /// Parses the whole request XML again on each call, five times per run. It takes the
        /// iIndex-th Param under Params of the first PeticionReporte element. An index past the
        /// last Param, or a missing child node, throws. Cod must parse as a decimal. TipoDato "F"
        /// gives a DateTime parsed exactly as yyyy/MM/dd; any other type returns Valor as a string.
        /// </summary>
        private object ResultadoParametro(int iIndex)
        {
            decimal pCod;
            object oResultado;
            string pTipoDato;
            XmlDocument xDocPeticion = new XmlDocument();

            #region Cargar Estructura XML
            xDocPeticion.LoadXml(sParamXML);

            XmlNode NodoPrincipal = xDocPeticion.GetElementsByTagName("PeticionReporte")[0];
            XmlNode oNodo = NodoPrincipal.SelectSingleNode("Params").SelectNodes("Param")[iIndex];

            #endregion
                pCod = decimal.Parse(oNodo.SelectSingleNode("Cod").InnerText);
                pTipoDato = oNodo.SelectSingleNode("TipoDato").InnerText.ToString();
                if (pTipoDato == "F")
                    oResultado = DateTime.ParseExact(oNodo.SelectSingleNode("Valor").InnerText,"yyyy/MM/dd",null);
                else
                    oResultado = oNodo.SelectSingleNode("Valor").InnerText.ToString();


            return oResultado;
        }
        #endregion
    }
}
