/*
 * Writes a text file of payments for employees whose liquidation base has no account number, in
 * one of two layouts chosen by parameter 4. Inicializar stores the parameter XML and flags.
 * Ejecutar then writes a header line from a per-payroll aggregate, followed by detail lines from a
 * second query that yields two records per employee, and updates the request state at each stage.
 * Both queries use the same four parameters read by position through ResultadoParametro, and any
 * exception leaves the request in Error with the exception text.
 */
using global::EVROLIN.HG.BD;
using global::EVROLIN.HG.Comun;
using global::EVROLIN.HG.Proceso;
using System;
using System.Data;
using System.Text;
using System.Xml;
using global::System;
using global::System.Collections;
using global::System.Collections.Generic;
using global::System.Data.SqlClient;

namespace EvbeLio.Rpt.CL
{
    /// <summary>
    /// Genera el archivo plano previo de pagos para el banco
    /// </summary>
    public class BancoPopularArchivoPrevio : BaseBD , IArchivosPLanos
    {
        /// <summary>
        /// Output helper that receives every line and is closed by TerminarGeneracionArchivo and
        /// InsertarArchivoPlano.
        /// </summary>
        private  HerramientasReportes prcHerramientas;
        private string sParamXML = "";

        /// <summary>
        /// Kept as a field so the finally block can reach it.
        /// </summary>
        private IDbConnection cnBD;

        private PeticionBD bdPeticion;
        private  UtilHG Funcion;
        /// <summary>
        /// Request code used for state changes and for storing the file; it is 0 until Inicializar
        /// runs.
        /// </summary>
        private  long CodPeticion;
        private bool bCterEspeciales;
        private bool bArchivoBase;
        public BancoPopularArchivoPrevio(Motor MotorBD)
            : base(MotorBD) 
        {
            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
            Funcion = new UtilHG();
        }
        /// <summary>
        /// The argument is never read.
        /// </summary>
        public void Ejecutar(object o)
        {
            Ejecutar();
        }
        public void Ejecutar()

        {
            const string NCampAciClaNegCia = "BancoPopularArchivoPrevio";
            const string NomCampPeticion = "BancoPopularArchivoPrevio";      
            // Line count returned by EscribirLinea and fed back into the next call.
            long lRowsWritten = 0;
            // One builder reused for every line and cleared before each row.
            StringBuilder sbLinea;
            // Layout from parameter 4: only 1 and 2 fill the line, and any other value writes
            // empty lines.
            var tipo = 0;
            // Detail row counter, used only for progress messages.
            decimal contador = 0;
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");            

            try
            {
                using (cnBD = Motor.CrearConnection())
                {
                    cnBD.Open();
                    prcHerramientas.inicializarGeneracionArchivo(NCampAciClaNegCia, NomCampPeticion, bArchivoBase);
                    // A non-numeric parameter 4 makes Int32.Parse throw, and the run ends in
                    // Error.
                    tipo = Int32.Parse(ResultadoParametro(4).ToString());
                    sbLinea = new StringBuilder();
                    //Encabezado
                    using (var cmdBD = Motor.CrearCommand())
                    {
                        // Aggregates for one payroll code. Its first six characters are read as
                        // yyyymm: day 01 gives the start date and last_day gives the end date,
                        // both as yymmdd. The net total is padded to 10 with 00 appended, the row
                        // count to 5 (37 gives 00037), and NConvenio and Codigo to 3 and 2
                        // characters. Oracle lpad also cuts longer values to these widths.
                        cmdBD.CommandText =
                        " Select  lpad(" + Motor.CrearParam(cmdBD, "NConvenio") + ",3,'0'), " +
                        " to_Char(to_date(substr(s.codnomina,1,6)||'01','yyyymmdd'),'yy')|| to_Char(to_date(substr(s.codnomina,1,6)||'01','yyyymmdd'),'mm')|| to_Char(to_date(substr(s.codnomina,1,6)||'01','yyyymmdd'),'dd') fechaini," +
                        " to_Char(to_date(substr(s.codnomina,1,6)||'01','yyyymmdd'),'yy')|| to_Char(to_date(substr(s.codnomina,1,6)||'01','yyyymmdd'),'mm')|| to_Char(last_day(to_date(substr(s.codnomina,1,6)||'01','yyyymmdd')),'dd') fechafin ,"+
                        " lpad(sum(s.SumaIngresos - s.SumaEgresos),10,0)||'00' valor," +
                        " lpad(count(*),5,0) conteo," +
                        " lpad(" + Motor.CrearParam(cmdBD, "Codigo") + ", 2, '0') " +

                        "   From Empleado_TPP e, Empleado_vipp ev, SumaIngresosEgresos_VICL s, liquidacionbase_tcl lb " +
                        "  Where s.CodNomina="+Motor.CrearParam(cmdBD, "Liquidacion")+
                        " And e.CodEmpleado = s.CodEmpleado and ev.codempleado=e.codempleado "+
                        " and exists( select 'X' from grupoprocedenciadet_tcl p where p.codprocedencia=s.CodProcedencia "+
                        "  and p.codgrupoprocedencia="+Motor.CrearParam(cmdBD, "Procedencias") +
                        "      ) and lb.numvinculacion=s.numvinculacion and lb.codnomina=s.codnomina and lb.numcuenta is null " +
                        " Group by s.codnomina";

                        // Positions used by both queries: 0 Liquidacion, 1 Procedencias, 2
                        // NConvenio, 3 Codigo.
                        Motor.ValorParam(cmdBD, "Liquidacion", ResultadoParametro(0));
                        Motor.ValorParam(cmdBD, "Procedencias", ResultadoParametro(1));
                        Motor.ValorParam(cmdBD, "NConvenio", ResultadoParametro(2));
                        Motor.ValorParam(cmdBD, "Codigo", ResultadoParametro(3));
               
                        cmdBD.Connection = cnBD;               

                        using (var drBD = cmdBD.ExecuteReader())
                        {
                            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Encabezado");
                            while (drBD.Read())
                            {
                                // The query filters one codnomina and groups by it, so at most one
                                // header line is written, and none when no employee qualifies.
                                sbLinea.Clear();
                                //*Único pago*
                                if (tipo == 1)
                                {
                                    // Both layouts write the same fields and the same
                                    // four-character block, because "0".PadLeft(4) and three
                                    // spaces plus 0 both give '   0'. They differ only in padding
                                    // Codigo with zeros or spaces.
                                    sbLinea.Append(drBD.GetValue(0));
                                    sbLinea.Append("0".PadLeft(4,' '));
                                    sbLinea.Append(drBD.GetValue(1));
                                    sbLinea.Append(drBD.GetValue(2));
                                    sbLinea.Append(drBD.GetValue(3));
                                    sbLinea.Append(drBD.GetValue(4));
                                    sbLinea.Append(" ".PadLeft(40, ' '));
                                    // Codigo arrives two characters wide from the SQL, is padded
                                    // to 3 and gets a trailing 0: 5 arrives as 05 and is written
                                    // as 0050.
                                    sbLinea.Append(Funcion.LPad(drBD.GetValue(5).ToString(), 3, '0') + "0");
                                }
                                //* Multiples pagos*
                                if (tipo == 2)
                                {
                                    sbLinea.Append(drBD.GetValue(0) );
                                    sbLinea.Append(" ".PadLeft(3, ' ') + "0");
                                    sbLinea.Append(drBD.GetValue(1));
                                    sbLinea.Append(drBD.GetValue(2));
                                    sbLinea.Append(drBD.GetValue(3));
                                    sbLinea.Append(drBD.GetValue(4));
                                    sbLinea.Append(" ".PadLeft(40, ' '));
                                    // Here the same field is padded with spaces, so 05 is written
                                    // as ' 050'.
                                    sbLinea.Append(Funcion.LPad(drBD.GetValue(5).ToString(), 3, ' ') + "0");
                                }
                                if (bCterEspeciales)
                                    sbLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sbLinea);

                                prcHerramientas.GenerarNodoGuia(drBD);
                                lRowsWritten = prcHerramientas.EscribirLinea(sbLinea, true,false, lRowsWritten);
                            }
                        }
                    }

                    using (var cmdBD = Motor.CrearCommand())
                    {
                        // Returns two records per employee, with no account number, taken in
                        // employee code order: kind 1 carries document and name, kind 2 the
                        // amounts. Each half numbers its rows with RowNum over the same ordered
                        // employee set. Ordering by that number, zero-padded to 12 so text order
                        // matches numeric order, and then by kind places each kind 1 record right
                        // before its kind 2. Columns 2 and 3 hold the zero-padded and space-padded
                        // forms of each record.
                        cmdBD.CommandText =
                        " Select lpad(RowNum,12,'0'), 1, lpad(" + Motor.CrearParam(cmdBD, "NConvenio") + ",3,'0')||" +
                        " lpad(RowNum,12,'0')|| lpad(' ',3)|| lpad(numdocumento,12,'0')||" +
                        " lpad(' ',6)|| rpad(empleado,40)|| lpad(" + Motor.CrearParam(cmdBD, "Codigo") + ",3,'0')||'1' datos," +
                        " lpad(" + Motor.NombreParam( "NConvenio" ) + ",3,'0')||" +
                        " lpad(RowNum,12,' ')|| lpad(' ',3)|| lpad(numdocumento,12,' ')||" +
                        " lpad(' ',6)|| lpad(empleado,40)|| lpad(" + Motor.NombreParam( "Codigo" ) + ",3,' ')||'1' datos2" +

                        " from(" +
                        " select e.codempleado,e.numdocumento,ev.empleado" +
                        "   From Empleado_TPP e, Empleado_vipp ev, SumaIngresosEgresos_VICL s, liquidacionbase_tcl lb "+
                        "  Where s.CodNomina=" + Motor.CrearParam(cmdBD, "Liquidacion") +
                        " And e.CodEmpleado=s.CodEmpleado and ev.codempleado=e.codempleado" +
                        " and exists( select 'X' from grupoprocedenciadet_tcl p where p.codprocedencia=s.CodProcedencia " +
                        "  and p.codgrupoprocedencia=" + Motor.CrearParam(cmdBD, "Procedencias") +
                        "      ) and lb.numvinculacion=s.numvinculacion and lb.codnomina=s.codnomina and lb.numcuenta is null" +
                        "  order by e.codempleado" +
                        " )" +

                        " union" +

                        " Select lpad(RowNum,12,'0'), 2, lpad(" + Motor.NombreParam( "NConvenio" ) + ",3,'0')||" +
                        " lpad(RowNum,12,'0')|| lpad(' ',3)|| lpad(SumaIngresos - SumaEgresos,8,'0')||'00'||lpad(SumaEgresos,8,'0')||'00'||" +
                        " lpad(' ',39)|| '012' datos," +
                        " lpad(" + Motor.NombreParam( "NConvenio" ) + ",3,'0')||" +
                        " lpad(RowNum,12,' ')|| lpad(' ',1)|| lpad(SumaIngresos - SumaEgresos,10,' ')||'00'||" +
                        " lpad(' ',49)|| '012' datos2" +

                        " from(" +
                        " select e.codempleado,e.numdocumento,sumaingresos,sumaegresos" +
                        "   From Empleado_TPP e, Empleado_vipp ev, SumaIngresosEgresos_VICL s, liquidacionbase_tcl lb " +
                        "  Where s.CodNomina=" + Motor.NombreParam( "Liquidacion" ) +
                        " And e.CodEmpleado=s.CodEmpleado and ev.codempleado=e.codempleado" +
                        " and exists( select 'X' from grupoprocedenciadet_tcl p where p.codprocedencia=s.CodProcedencia " +
                        "  and p.codgrupoprocedencia=" + Motor.NombreParam("Procedencias") +
                        "      ) and lb.numvinculacion=s.numvinculacion and lb.codnomina=s.codnomina and lb.numcuenta is null" +
                        "  order by e.codempleado" +
                        " ) order by 1,2";


                        // The SQL registers each name once with CrearParam and refers to it again
                        // with NombreParam, so each value is bound once here.
                        Motor.ValorParam(cmdBD, "Liquidacion", ResultadoParametro(0));
                        Motor.ValorParam(cmdBD, "Procedencias", ResultadoParametro(1));
                        Motor.ValorParam(cmdBD, "NConvenio", ResultadoParametro(2));
                        Motor.ValorParam(cmdBD, "Codigo", ResultadoParametro(3));

                        cmdBD.Connection = cnBD;
                        using (var drBD = cmdBD.ExecuteReader())
                        {
                            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle (Final)");
                            while (drBD.Read())
                            {
                                sbLinea.Clear();

                                //Detalle
                                contador += 1;
                                // Progress is reported on the first row and on every 500th: rows
                                // 1, 500, 1000 and so on.
                                if (contador == 1 || contador % 500 == 0) bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + contador.ToString());

                                if (tipo == 1)
                                {
                                    // Layout 1 writes the zero-padded column 2 and layout 2 the
                                    // space-padded column 3, each exactly as the SQL built it.
                                    sbLinea.Append(drBD.GetValue(2));
                                }
                                if (tipo == 2)
                                {
                                    sbLinea.Append(drBD.GetValue(3));
                                }
                                if (bCterEspeciales)
                                    sbLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sbLinea);

                                prcHerramientas.GenerarNodoGuia(drBD);
                                lRowsWritten = prcHerramientas.EscribirLinea(sbLinea, true,false, lRowsWritten);

                            }
                        }
                    }
                    // Finalising and storing happen only after both queries have been written.
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Terminar Generacion de Archivo");
                    prcHerramientas.TerminarGeneracionArchivo();
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Insertar Archivo");
                    prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT");
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                }
            }
            catch(Exception ex)
            {
                UtilHG.EventoCatch(ex);
                // Any failure sets Error with the full exception text, and the file is neither
                // finalised nor stored.
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
            }
            finally
            {

                // Closes the connection if it is still open; normally the using block has already
                // closed it.
                if (cnBD != null && cnBD.State == ConnectionState.Open)
                    cnBD.Close();                              

            }
        }
        /// <summary>
        /// Must run before Ejecutar, since it supplies the parameter XML and the request code that
        /// Ejecutar relies on.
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
        /// Lee el XML y retorna el resultado de la consulta a realizar
        /// </summary>
        /// <param name="iIndex">Parametro a Leer</param>
        /// <returns></returns>
        private Object ResultadoParametro(int iIndex)
        {
            decimal sCod;
            Object sValor;
            String sTipoDato;

            // The XML is parsed again on every call, twelve times per run here.
            XmlDocument MiXML = new XmlDocument();
            MiXML.LoadXml(sParamXML);
            // Parameters are chosen by position among the Param children of the first
            // PeticionReporte, so reordering them in the XML changes their meaning.
            XmlNode PeticionReporte = MiXML.GetElementsByTagName("PeticionReporte")[0];
            XmlNode NodoParametro = PeticionReporte.SelectSingleNode("Params").SelectNodes("Param")[iIndex];
            sCod = decimal.Parse(NodoParametro.SelectSingleNode("Cod").InnerText);
            sTipoDato = NodoParametro.SelectSingleNode("TipoDato").InnerText.ToString();

            // Type F means a date in yyyy/MM/dd returned as DateTime; other types return the text.
            if (sTipoDato == "F") sValor = DateTime.ParseExact(NodoParametro.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else sValor = NodoParametro.SelectSingleNode("Valor").InnerText.ToString();

            return sValor;
        }
     
    }
}
