/*
 * Builds the SIIF accounting interface export for one payroll request. Inicializar stores the
 * parameter XML, request id and output flags, deserializes the report request for its format, and
 * marks the request as in process. Ejecutar runs one grouped query over the payroll liquidation
 * and writes each row through HerramientasReportes as a semicolon-delimited line. The query is
 * filtered by payroll, scheme group, origin group, cost-centre prefix and an optional position
 * type. The finished text is stored either as an XLSX workbook with fitted columns or as a plain
 * TXT file, with request status updated at each stage and ending in Terminado or Error.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using SpreadsheetLight;
using System;
using System.Text;
using System.Xml;

namespace EvbeLio.Rpt.CL
{
    /// <summary>
    /// Driven through IArchivosPLanos, so Inicializar must run before Ejecutar, because Ejecutar
    /// reads the parameter XML, request id and deserialized request that Inicializar sets.
    /// </summary>
    public class InterfazContableSIIF : BaseBD, IArchivosPLanos
    {

        /// <summary>
        /// Owns the output file lifecycle, which Ejecutar drives in this order: initialize, write
        /// line by line, finalize, then insert.
        /// </summary>
        private HerramientasReportes prcHerramientas;
        /// <summary>
        /// Kept as a field as well as the using variable so the finally block can still close it
        /// after an exception.
        /// </summary>
        private System.Data.IDbConnection cnBD = null;
        private PeticionBD bdPeticion;
        /// <summary>
        /// Set only in Inicializar; Ejecutar reads just its Formato to choose between XLSX and TXT
        /// output.
        /// </summary>
        private PeticionReporte oPeticionReporte;

        public InterfazContableSIIF(Motor MotorBD) : base(MotorBD)
        {
            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);            
        }

        /// <summary>
        /// Overload that fits a one-argument object callback; the argument is ignored and the
        /// parameterless run does the work.
        /// </summary>
        public void Ejecutar(object o)
        {
            Ejecutar();
        }


        private string sParamXML = "";

        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;
            bdPeticion = new PeticionBD(Motor);
            oPeticionReporte = (PeticionReporte)Xml.Deserializar(typeof(PeticionReporte), ParamXML);
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }

        private long CodPeticion;

        /// <summary>
        /// Returns the Param element at a zero-based position under PeticionReporte/Params,
        /// reparsing sParamXML on every call, so callers depend on parameter order rather than on
        /// codes. A TipoDato of "F" yields a DateTime parsed exactly as yyyy/MM/dd with the current
        /// culture; any other type yields the Valor text as a string. A missing node makes the call
        /// throw.
        /// </summary>
        private object ResultadoParametro(int iIndex)
        {
            decimal int_Codigo;
            object obj_Valor;
            String str_TipoDatos;

            XmlDocument xParam = new XmlDocument();
            xParam.LoadXml(sParamXML);

            XmlNode NodoPeticionReporte = xParam.GetElementsByTagName("PeticionReporte")[0];
            XmlNode NodosFiltros = NodoPeticionReporte.SelectSingleNode("Params");
            XmlNode NodoFiltro = NodosFiltros.SelectNodes("Param")[iIndex];

            //Leer las propiedades del Parametro
            int_Codigo = decimal.Parse(NodoFiltro.SelectSingleNode("Cod").InnerText);
            str_TipoDatos = NodoFiltro.SelectSingleNode("TipoDato").InnerText.ToString();
            if (str_TipoDatos == "F")
                obj_Valor = DateTime.ParseExact(NodoFiltro.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                obj_Valor = NodoFiltro.SelectSingleNode("Valor").InnerText.ToString();

            return obj_Valor;
        }

        private bool bCterEspeciales;
        private bool bArchivoBase;

        public void Ejecutar()
        {
            string CabeceraPlana = "InterfazContableSIIF";
            string NombrePlano = "InterfazContableSIIF";
            long LineasEscritas = 0;
            StringBuilder cadena;
           
            // The same delimiter separates fields and, in the XLSX branch, is passed to
            // TextToExcel through char.Parse, so it must remain exactly one character.
            string delimitador = ";";            

            decimal int_Fila = 0;

            try
            {
                string strFormatoArchivo = oPeticionReporte.Formato;

                using (System.Data.IDbConnection cn = cnBD = Motor.CrearConnection())
                {
                    cnBD.Open();
                    prcHerramientas.inicializarGeneracionArchivo(CabeceraPlana, NombrePlano, bArchivoBase);

                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Encabezado");

                    cadena = new StringBuilder();

                    using (var cm = Motor.CrearCommand())
                    {

                        // Sums liquidation values per payroll, employee document, concept, type
                        // and third party, with decode turning the type letters into words. The
                        // first exists clause keeps only lines whose base record has a cost centre
                        // starting with CentroCosto, a scheme in Esquemas, and a position type
                        // starting with CargoTipo unless that value is empty. The second keeps
                        // only origins in the Procedencias group. The outer join keeps lines
                        // without a third party, leaving those columns empty.
                        cm.CommandText = " SELECT substr(l.codnomina,1,6), e.numdocumento, l.codconcepto, decode(l.tipoconcepto,'I','INGRESO','D','DESCUENTO','A','APORTE','P','PROVISION')" +
                            ", t.codtercero, 'ENTIDAD', t.tercero, null,null,null" +
                            ", sum(l.valor) " +
                            "FROM liquidacion_tcl l,vinculacion_tpp v,empleado_tpp e,terceros_tcl t, vinculaciondet_tpp vdt, cargo_tpp c, cargoempresa_tpp ce " +
                            "where l.codnomina=" + this.Motor.CrearParam(cm, "Liquidacion") + 
                            " and v.numvinculacion=l.numvinculacion " +
                            "and e.codempleado=v.codempleado " +
                            "and l.tipoconcepto in ('I','D','A','P') " +
                            "and t.codtercero(+)=l.codtercero " +
                            "and vdt.numvinculacion=v.numvinculacion " +
                            "and vdt.vinculaciondet=l.vinculaciondet " +
                            "and ce.codcargoempresa=vdt.codcargoempresa " +
                            "and c.codcargo=ce.codcargo " +
                            "and exists( " +
                            "SELECT 1 " +
                            "FROM liquidacionbase_tcl lb " +
                            "JOIN vinculaciondet_tpp vd ON vd.numvinculacion = lb.numvinculacion AND vd.vinculaciondet = lb.vinculaciondet " +
                            "JOIN esquemagrupodet_tcl e ON e.codesquema = vd.codesquema " +
                            "JOIN cargoempresa_tpp ce ON ce.codcargoempresa = CASE WHEN vdt.codencargo IS NOT NULL THEN vdt.codencargo ELSE vdt.codcargoempresa END " +
                            "JOIN cargo_tpp c ON c.codcargo = ce.codcargo " +
                            "WHERE lb.codnomina=l.codnomina " +
                            "AND lb.numvinculacion=l.numvinculacion " +
                            "AND vd.codcentrocosto like " + this.Motor.CrearParam(cm, "CentroCosto") + "||'%' " +
                            "AND e.codesquemagrupo = " + this.Motor.CrearParam(cm, "Esquemas") + " " +
                            "AND (:CargoTipo IS NULL OR :CargoTipo = '' OR c.codcargotipo LIKE " + this.Motor.CrearParam(cm, "CargoTipo")  + "||'%')   )" +
                            "and exists( " +
                            "select 1 " +
                            "from grupoprocedenciadet_tcl p " +
                            "where p.codprocedencia=l.codprocedencia " +
                            "and p.codgrupoprocedencia=" + this.Motor.CrearParam(cm, "Procedencias") + " )" +
                            "group by l.codnomina,e.numdocumento,l.codconcepto,l.tipoconcepto,t.codtercero,t.tercero, c.codcargotipo";

                        // Parameter positions 0 to 4 are bound as payroll, scheme group, origin
                        // group, cost-centre prefix and position type.
                        this.Motor.ValorParam(cm, "Liquidacion", ResultadoParametro(0));
                        this.Motor.ValorParam(cm, "Esquemas", ResultadoParametro(1));
                        this.Motor.ValorParam(cm, "Procedencias", ResultadoParametro(2));
                        this.Motor.ValorParam(cm, "CentroCosto", ResultadoParametro(3));
                        // A position type of "9" is sent as an empty string, which the query's
                        // empty check treats as no position-type filter.
                        this.Motor.ValorParam(cm, "CargoTipo", (ResultadoParametro(4)?.ToString() == "9" ? "" : ResultadoParametro(4)));

                        cm.Connection = cnBD;

                        using (System.Data.IDataReader dr = cm.ExecuteReader())
                        {
                            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle (Final)");

                            while (dr.Read())
                            {
                                cadena = new StringBuilder();
                                int_Fila = int_Fila + 1;
                                // Status is written on row 1 and then on every multiple of 500
                                // (500, 1000, …), so large exports update the request only
                                // occasionally.
                                if (int_Fila == 1 || int_Fila % 500 == 0)
                                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + int_Fila.ToString());

                                // Columns 0 to 9 each end with the delimiter and the summed value
                                // closes the line without one, giving eleven fields. Columns 7 to
                                // 9 are null literals in the query and come out empty, as in
                                // "…;ENTIDAD;NAME;;;;1500".
                                cadena.Append((dr.GetValue(0)?.ToString()) + delimitador);//codnomina
                                cadena.Append(dr.GetValue(1)?.ToString() + delimitador);//numdocumento
                                cadena.Append(dr.GetValue(2)?.ToString() + delimitador);//concepto
                                cadena.Append(dr.GetValue(3)?.ToString() + delimitador);//tipo concepto
                                cadena.Append(dr.GetValue(4)?.ToString() + delimitador);//codtercero
                                cadena.Append(dr.GetValue(5)?.ToString() + delimitador);//tercero ENTIDAD
                                cadena.Append(dr.GetValue(6)?.ToString() + delimitador);//tercero nombre
                                cadena.Append(dr.GetValue(7)?.ToString() + delimitador);
                                cadena.Append(dr.GetValue(8)?.ToString() + delimitador);
                                cadena.Append(dr.GetValue(9)?.ToString() + delimitador);
                                cadena.Append(dr.GetValue(10));//valor

                                // When special-character replacement is on, the builder is swapped
                                // for the one returned before the line is written.
                                if (bCterEspeciales)
                                    cadena = prcHerramientas.ReemplazarCaracteresEspeciales(cadena);

                                prcHerramientas.GenerarNodoGuia(dr);
                                // The running count goes in and the updated count comes back, so
                                // LineasEscritas follows every line written.
                                LineasEscritas = prcHerramientas.EscribirLinea(cadena, true, false, LineasEscritas);
                            }
                        }
                    }

                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Terminar Generacion de Archivo");
                    // The file must be finalized before either branch converts it or inserts it.
                    prcHerramientas.TerminarGeneracionArchivo();
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Insertar Archivo");

                    if (strFormatoArchivo == "XLSX")
                    {
                        var delim = char.Parse(delimitador);
                        // Splits the finished text on the delimiter into a Datos sheet.
                        // SpreadsheetLight then auto-fits columns 1 through the last used column
                        // and saves over the same path before the workbook is inserted.
                        string archivo = prcHerramientas.TextToExcel(delim, "InterfazContableSIIF", "Datos");
                        SLDocument sl = new SLDocument(archivo);
                        int cantColumns = sl.GetWorksheetStatistics().NumberOfColumns;
                        sl.AutoFitColumn(1, cantColumns);
                        sl.SaveAs(archivo);
                        prcHerramientas.InsertarArchivo(bArchivoBase, CodPeticion, archivo);
                    }
                    else
                    {
                        // Any format other than "XLSX", including a null one, inserts the plain
                        // file with the TXT extension.
                        prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT");
                    }

                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                }
            }
            catch (Exception Ex)
            {
                // Logs the exception and stores its full text as the request's Error status, so a
                // failure ends the request instead of propagating to the caller.
                UtilHG.EventoCatch(Ex);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, Ex.ToString());
            }
            finally
            {
                // Closes the connection only when it was created and is still open.
                if (cnBD != null && cnBD.State == System.Data.ConnectionState.Open)
                    cnBD.Close();
            }
        }
    }
}
