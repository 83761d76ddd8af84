/*
 * Builds a semicolon-separated accounting interface file from payroll liquidation totals and
 * records its progress against a report request. Inicializar must run first: it stores the
 * request's XML parameters, code and flags and marks the request as in process. Ejecutar reads
 * four positional parameters from that XML, opens one connection, streams the grouped detail rows
 * through Detalle, appends a final net line through Neto, then closes the file and registers it
 * for download. Detalle and Neto share the sbLinea buffer, the row counter dFila and the income
 * and deduction totals. Writing, character replacement and output position tracking are delegated
 * to HerramientasReportes.
 */
using System;
using System.Text;
using System.Xml;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using System.Data;

namespace EvbeLio.Rpt.CL
{
    /// <summary>
    /// Implements IArchivosPLanos on top of BaseBD; the inherited Motor supplies connections,
    /// commands, parameters, SQL dialect helpers and configuration reads.
    /// </summary>
    public class InterfazContablePlusV2 : BaseBD, IArchivosPLanos
    {
        string sNombreClase;
        string sModulo;
        string sEspacioNombres;
        #region Manejo de Atributos
        /// <summary>
        /// Request parameter XML set by Inicializar; ResultadoParametro parses it again on every
        /// call.
        /// </summary>
        private string sParamXML = "";
        long CodPeticion;
        bool bCterEspeciales;
        bool bArchivoBase;
        StringBuilder sbLinea;
        /// <summary>
        /// Count of detail rows written; drives the progress messages and decides in Ejecutar
        /// whether the file is finished and registered. It is never reset here, so it keeps growing
        /// if Ejecutar runs again on the same instance.
        /// </summary>
        decimal dFila = 0;
        private PeticionBD bdPeticion;
        /// <summary>
        /// Output position handed to the writer; Neto replaces it with the value returned by
        /// HerramientasReportes.EscribirLinea.
        /// </summary>
        public long Posicion = 0;
        /// <summary>
        /// Running sums of truncated VALOR for deduction and income rows, filled by Detalle and
        /// consumed by Neto; like dFila they are never reset in this class.
        /// </summary>
        public decimal totalDeducion = 0;
        public decimal totalingreso = 0;
        /// <summary>
        /// Field separator; every field, including the last on each line, is followed by it.
        /// </summary>
        public string sSeparador = ";";

        public string Nit = string.Empty;
        public string CuentaContable = string.Empty;

        private PeticionReporte oPeticionReporte;

        private HerramientasReportes prcHerramientas;

        private IDbConnection cnBD;
        private IDbCommand dcDetalle;
        private IDataReader drDetalle;
        private IDbCommand dcEncabezado;
        private IDataReader drEncabezado;

        public decimal sNetoSSFDO = 0;

        private UtilHG Funcion;
        public decimal NetoTotal1 = 0;

        private UtilRptBD Util;
        #endregion

        /// <summary>
        /// Creates the helpers that share the same Motor; the request state itself is not ready
        /// until Inicializar is called.
        /// </summary>
        public InterfazContablePlusV2(Motor MotorBD) : base(MotorBD)
        {
            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
            Funcion = new UtilHG();

            this.Util = new UtilRptBD(Motor);
        }

        /// <summary>
        /// Aspecto que se inicializa el reporte 
        /// </summary>
        /// <param name="ParamXML"></param>
        /// <param name="pCodPeticion"></param>
        /// <param name="CterEspeciales"></param>
        /// <param name="ArchivoBase"></param>
        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;
            // The status change to Proceso tells the request tracker the report has started before
            // any query runs.
            bdPeticion = new PeticionBD(Motor);
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }

        /// <summary>
        /// Metodo para capturar los datos de los parametros en el XML
        /// </summary>
        /// <param name="iIndex"></param>
        /// <returns></returns>
        private object ResultadoParametro(int iIndex)
        {
            decimal Cod;
            object Resultado;
            // The XML is reparsed each time, so each of the four reads in Ejecutar loads the whole
            // document again.
            XmlDocument xmlDoc = new XmlDocument(); //* Create an XML document object
            xmlDoc.LoadXml(sParamXML);

            // Takes the first PeticionReporte element and the Param at iIndex under its Params
            // node; if no Param exists at that index the following member accesses fail with an
            // exception, which Ejecutar turns into an Error status.
            XmlNode oNodo = xmlDoc.GetElementsByTagName("PeticionReporte")[0];
            XmlNode oNodoParametro = oNodo.SelectSingleNode("Params").SelectNodes("Param")[iIndex];

            Cod = decimal.Parse(oNodoParametro.SelectSingleNode("Cod").InnerText);
            string TipoDato = oNodoParametro.SelectSingleNode("TipoDato").InnerText.ToString();

            // Type "F" values must match yyyy/MM/dd exactly and come back as DateTime, for example
            // "2023/01/31"; every other type comes back as the raw text.
            if (TipoDato == "F")
                Resultado = DateTime.ParseExact(oNodoParametro.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                Resultado = oNodoParametro.SelectSingleNode("Valor").InnerText.ToString();

            return Resultado;
        }

        /// <summary>
        /// Overload taking a state object for callers that need that signature; the argument is
        /// ignored.
        /// </summary>
        public void Ejecutar(object o)
        {
            Ejecutar();
        }

        /// <summary>
        /// Método para ejecutar todo el archivo plano.
        /// </summary>
        public void Ejecutar()
        {
            // Both names select the file generation configuration passed to
            // inicializarGeneracionArchivo.
            string sNombreInterfazConfig = "InterfazContableTNS";
            string sTipoInterfazBD = "InterfazContableTNS";
            // Parameters are read by position: index 0 binds to CODNOMINA, index 1 to
            // CODCENTROCOSTO, index 2 to ESQUEMAS and index 3 to PROCEDENCIAS, matching the
            // argument order of Detalle rather than the local variable names.
            string pCodnomina = ResultadoParametro(0).ToString();
            string pCodProcedencia = ResultadoParametro(1).ToString();
            string pEsquema = ResultadoParametro(2).ToString();
            string pEmpresa = ResultadoParametro(3).ToString();
            decimal CodMaestro = 0;
            decimal CodDetalle = 0;

            // The connection is kept both in the local and in the cnBD field; the using block
            // disposes it even after the finally block closes it.
            using (IDbConnection cnBD = this.cnBD = Motor.CrearConnection())
            {

                prcHerramientas.inicializarGeneracionArchivo(sNombreInterfazConfig, sTipoInterfazBD, bArchivoBase, Encoding.UTF8);
                // The shared line buffer must exist before Detalle and Neto run, since both only
                // clear and refill it.
                sbLinea = new StringBuilder();

                try
                {
                    cnBD.Open();                
                    Detalle(cnBD, this.Posicion, sSeparador, pCodnomina.Trim(), pCodProcedencia, pEsquema, pEmpresa);
                    // Neto is called even when no detail rows were found, so its line is written
                    // with zero totals.
                    Neto();
                    // With zero detail rows the file is neither terminated nor added to the
                    // download list, yet the request still ends as Terminado.
                    if (dFila > 0)
                    {
                        prcHerramientas.TerminarGeneracionArchivo();
                        // Adicionar archivo plano a la lista de descarga
                        prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "CSV", null);
                    }

                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                }
                catch (Exception ex)
                {
                    // Any failure in generation or the query is logged and stored as the request's
                    // Error status with the full exception text, so the Terminado status above is
                    // only reached without exceptions.
                    UtilHG.EventoCatch(ex);
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
                }
                finally { if (cnBD.State == ConnectionState.Open) cnBD.Close(); }
            }
        }


        /// <summary>
        ///  Metodo encargado de escribir las lineas puede recibir reservas espaciales o no
        /// </summary>
        /// <param name="sbLinea"> cadena que contiene la información</param>
        /// <param name="Posicion">guarda la posición de la reserva espacial</param>
        /// <param name="dr"></param>
        /// <param name="SaltoLineaFinal"></param>
        /// <param name="LLenarReserva"></param>
        public void EscribirLinea(StringBuilder sbLinea, long Posicion, IDataReader dr, bool SaltoLineaFinal = true, bool LLenarReserva = true)
        {
            // Replacement is applied to the buffer only when the request asked for special
            // character handling.
            if (bCterEspeciales)
                sbLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sbLinea);

            // The current reader row is passed to the writer before the line is written.
            prcHerramientas.GenerarNodoGuia(dr);

            // The returned position is stored only in this method's parameter, not in the Posicion
            // field.
            Posicion = prcHerramientas.EscribirLinea(sbLinea, SaltoLineaFinal, LLenarReserva, Posicion);
        }

        /// <summary>
        /// Reserva espacial sobre un registro seleccionado del detalle
        /// </summary>
        /// <param name="opcion"></param>
        /// <param name="id"></param>
        /// <param name="Cadena"></param>
        /// <param name="Posicion"></param>
        public void EspaciosReservados(int opcion, long id, string Cadena, int Posicion)
        {
            // Overwrites a reserved area id with Cadena left-padded with zeros and cut to the
            // given width; any opcion other than 1 or 2 does nothing.
            switch (opcion)
            {
                // Numeric form: "1234.56" with width 8 truncates to "1234" and pads to "00001234";
                // a value longer than the width keeps its leftmost characters, so "123456" with
                // width 4 becomes "1234".
                case 1: prcHerramientas.SobreEscribir(id, Math.Truncate(decimal.Parse(Cadena)).ToString().PadLeft(Posicion, '0').Substring(0, Posicion)); break;
                // Text form: same padding and cut without parsing, so "AB" with width 4 becomes
                // "00AB".
                case 2: prcHerramientas.SobreEscribir(id, Cadena.PadLeft(Posicion, '0').Substring(0, Posicion)); break;
            }
        }
        /// <summary>
        /// Metodo para presentar la información en linea mediante la llamada EscribirLinea
        /// </summary>
        /// <param name="cnBD"></param>
        /// <param name="Posicion"></param>
        /// <param name="sSeparador"></param>
        /// <param name="Codnomina"></param>
        /// <param name="Codcentrocosto"></param>
        /// <param name="Esquemas"></param>
        /// <param name="Procedencias"></param>
        public void Detalle(IDbConnection cnBD, long Posicion, string sSeparador, string Codnomina,string Codcentrocosto, string Esquemas, string Procedencias)
        {
            using (IDbCommand dcDetalle = this.dcDetalle = Motor.CrearCommand(cnBD))
            {

                dcDetalle.CommandText = @"
                                         SELECT 
                                        l.CODCONCEPTO,
                                        case 
                                            when l.TIPOCONCEPTO ='D' then '-'
                                            when l.TIPOCONCEPTO= 'I' then '+'
                                            when l.TIPOCONCEPTO= 'P' then '+'
                                            End as TIPOCONCEPTOSIGNO,
                                        l.CLASECONCEPTO,
                                            CASE 
                                            WHEN L.TIPOCONCEPTO='D' THEN 'D' 
                                            WHEN L.TIPOCONCEPTO='I' THEN 'I'
                                            WHEN L.TIPOCONCEPTO='P' THEN 'P'
                                        end TIPOCONCEPTO,
                                        sum(l.VALOR) AS VALOR,
                                        case  
                                            when  L.TIPOCONCEPTO='D' then " + Motor.Sql.ConvChar("T.NIT") + @"
	                                        else  " + Motor.Sql.Owner() + @"CONFIGURACION_FRH(6341) end 
                                        AS NIT 
                                        from LIQUIDACION_TCL L
                                        LEFT JOIN TERCEROS_TCL T ON T.CODTERCERO =L.CODTERCERO 
                                        INNER JOIN ESQUEMAGRUPODET_TCL ED ON ED.CODESQUEMA = L.CODESQUEMA
                                        INNER JOIN ESQUEMAGRUPO_TCL EG ON EG.CODESQUEMAGRUPO = ED.CODESQUEMAGRUPO
                                        INNER JOIN GRUPOPROCEDENCIADET_TCL GP ON GP.CODPROCEDENCIA = L.CODPROCEDENCIA 
                                        INNER JOIN GRUPOPROCEDENCIA_TCL GL ON GL.CODGRUPOPROCEDENCIA = GP.CODGRUPOPROCEDENCIA
                                        where 
                                        1=1
                                        and l.CODNOMINA = " + Motor.CrearParam(dcDetalle, "CODNOMINA") + @"
                                        AND EG.CODESQUEMAGRUPO = " + Motor.CrearParam(dcDetalle, "ESQUEMAS") + @"
                                        AND GP.CODGRUPOPROCEDENCIA = " + Motor.CrearParam(dcDetalle, "PROCEDENCIAS") + @"
                                        AND L.CODCENTROCOSTO like " + Motor.CrearParam(dcDetalle, "CODCENTROCOSTO") + Motor.Sql.Concat() + @"'%'
                                        AND L.TIPOCONCEPTO IN ('I', 'D', 'P')
                                        group by
                                        l.CODCONCEPTO,
                                        l.TIPOCONCEPTO,
                                        l.CLASECONCEPTO,
                                        l.CODCONCEPTO,
                                        case  
                                            when  L.TIPOCONCEPTO='D' then " + Motor.Sql.ConvChar("T.NIT") + @"
	                                        else  " + Motor.Sql.Owner() + @"CONFIGURACION_FRH(6341) end 

                                        ORDER BY 
                                        l.TIPOCONCEPTO asc,
                                        l.CODCONCEPTO
                                        ";

                // Values are bound after the parameters are created by CrearParam inside the
                // command text.
                Motor.ValorParam(dcDetalle, "CODNOMINA", Codnomina);
                Motor.ValorParam(dcDetalle, "CODCENTROCOSTO", Codcentrocosto);
                Motor.ValorParam(dcDetalle, "ESQUEMAS", Esquemas);
                Motor.ValorParam(dcDetalle, "PROCEDENCIAS", Procedencias);

                using (IDataReader drDetalle = this.drDetalle = dcDetalle.ExecuteReader())
                {
                    while (drDetalle.Read())
                    {
                        sbLinea.Clear();
                        dFila += 1;

                        // Progress is reported on the first row and every 500th row, for example
                        // rows 1, 500 and 1000, to limit status writes.
                        if (dFila == 1 || dFila % 500 == 0)
                            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + dFila.ToString());

                        sbLinea.Append(drDetalle.GetValue(drDetalle.GetOrdinal("CODCONCEPTO")).ToString() + sSeparador);
                        sbLinea.Append(drDetalle.GetValue(drDetalle.GetOrdinal("TIPOCONCEPTOSIGNO")).ToString() + sSeparador);
                        sbLinea.Append(drDetalle.GetValue(drDetalle.GetOrdinal("CLASECONCEPTO")).ToString() + sSeparador);
                        sbLinea.Append(drDetalle.GetValue(drDetalle.GetOrdinal("TIPOCONCEPTO")).ToString() + sSeparador);
                        // VALOR is truncated toward zero before writing, so 1500.75 is written as
                        // 1500 and -20.9 as -20; a non-numeric value makes decimal.Parse throw.
                        sbLinea.Append(Math.Truncate(decimal.Parse(drDetalle.GetValue(drDetalle.GetOrdinal("VALOR")).ToString())).ToString() + sSeparador);
                        sbLinea.Append(drDetalle.GetValue(drDetalle.GetOrdinal("NIT")).ToString() + sSeparador);
                        if (drDetalle.GetValue(drDetalle.GetOrdinal("TIPOCONCEPTO")).ToString().Equals("I"))
                        {
                           totalingreso += Math.Truncate(decimal.Parse(drDetalle.GetValue(drDetalle.GetOrdinal("VALOR")).ToString()));
                        }
                        if (drDetalle.GetValue(drDetalle.GetOrdinal("TIPOCONCEPTO")).ToString().Equals("D"))
                        {
                            totalDeducion += Math.Truncate(decimal.Parse(drDetalle.GetValue(drDetalle.GetOrdinal("VALOR")).ToString()));
                        }
                        // Detail lines end with a line break and do not fill reserved space; a
                        // line looks like CODCONCEPTO;+;CLASE;I;1500;NIT;.
                        EscribirLinea(sbLinea, Posicion, drDetalle, true, false);

                    }
                }
            }
        }

        /// <summary>
        /// Metodo para la presentación de la línea del NETO
        /// </summary>
        public void Neto()
        {
            // Net is income minus deductions, both already truncated: 1000 income and 300
            // deductions give 700, and larger deductions give a negative net.
            NetoTotal1 = Math.Truncate(totalingreso - totalDeducion);
            // The account written on the net line comes from configuration 6379, with an empty
            // string as the default.
            string Cuenta = Motor.LeerConfiguracion(6379, "");

            sbLinea.Clear();
            sbLinea.Append("NETO" + sSeparador);
            sbLinea.Append("-" + sSeparador);
            sbLinea.Append("VN" + sSeparador);
            sbLinea.Append("D" + sSeparador);
            // The finished line looks like NETO;-;VN;D;700;Cuenta; with the account from
            // configuration.
            sbLinea.Append(NetoTotal1.ToString() + sSeparador);
            sbLinea.Append(Cuenta + sSeparador);
            
            if (bCterEspeciales)
                sbLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sbLinea);

            // The net line is written without a final line break and without filling reserved
            // space, making it the last line of the file; its returned position replaces the
            // Posicion field.
            Posicion = prcHerramientas.EscribirLinea(sbLinea, false, false, Posicion);
        }
    }
}
