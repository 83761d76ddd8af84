/*
 * Builds a comma-separated accounting interface file from a payroll liquidation and stores it
 * against a report request, reporting progress through the request's state. Inicializar must run
 * first, because it keeps the parameter XML and request code that Ejecutar later reads through
 * ResultadoParametro. Ejecutar writes a header line and runs one UNION ALL query that returns
 * debit rows, a company balancing row and credit rows. It writes one line per result row through
 * HerramientasReportes. Any exception is logged and recorded as an Error state on the request
 * instead of being rethrown.
 */
using System;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using System.Data;
using SpreadsheetLight;
using System.Xml.XPath;
using System.Xml;
using EVROLIN.HG.Proceso;
using System.Text;

namespace EvbeLio.Rpt.CL
{
    using HG = EVROLIN.HG;
    /// <summary>
    /// Per-request state lives in fields that each Inicializar call overwrites and Ejecutar then
    /// reads.
    /// </summary>
    public class InterfazContableVenus : BaseBD, IArchivosPLanos
    {
        /// <summary>
        /// Writes the flat file: it starts the file, writes lines, replaces special characters,
        /// finishes the file and inserts it against the request.
        /// </summary>
        private HerramientasReportes prcHerramientas;
        /// <summary>
        /// Kept as a field so the finally block in Ejecutar can close it; the using statement
        /// assigns it and disposes it when that block ends.
        /// </summary>
        private IDbConnection cnBD;
        /// <summary>
        /// Created in the constructor and replaced in Inicializar; every state change of the
        /// request goes through it.
        /// </summary>
        private PeticionBD bdPeticion;
        private EVROLIN.HG.Comun.UtilHG Funcion;
        private UtilRptBD Util;
        /// <summary>
        /// Request code set by Inicializar; it stays 0 if Ejecutar runs without Inicializar, so
        /// state updates would target request 0.
        /// </summary>
        private long CodPeticion;
        /// <summary>
        /// When true, the header and each data line pass through ReemplazarCaracteresEspeciales
        /// before they are written.
        /// </summary>
        private bool bCterEspeciales = false;
        /// <summary>
        /// Passed both when the file generation starts and when the file is inserted, so both calls
        /// receive the same value.
        /// </summary>
        private bool bArchivoBase = false;
        /// <summary>
        /// Raw parameter XML, empty until Inicializar runs; ResultadoParametro parses it on every
        /// call, so an empty value makes LoadXml throw inside Ejecutar's try block.
        /// </summary>
        private string sParamXML = "";

        /// <summary>
        /// Creates the helper objects on the Motor given to the base class; Inicializar replaces
        /// the bdPeticion created here.
        /// </summary>
        public InterfazContableVenus(Motor MotorBD)
            : base(MotorBD)
        {
            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
            Funcion = new UtilHG();
            Util = new UtilRptBD(Motor);

        }

        /// <summary>
        /// Ignores its argument and runs the export, giving an entry point that takes a single
        /// object.
        /// </summary>
        public void Ejecutar(object o)
        {
            this.Ejecutar();
        }

        /// <summary>
        /// Runs the whole export. Parameters by position are 0 schema group, 1 procedence group, 2
        /// liquidation code, 3 cargo type and 4 voucher date. Position 4 must be a date-typed
        /// parameter, or the DateTime cast throws.
        /// </summary>
        public void Ejecutar()
        {
            // Constantes para la inicialización del proceso
            string sNom = "InterfazContableVenus";
            string sDesc = "InterfazContableVenus";

            // Se definen las variables para los datos del Header.
            decimal c = 0;
            string sSeparador = ",", Mes;
            decimal nSigno;
            DateTime Fecha;
            // Error is the reusable line buffer: it is cleared and refilled for the header and for
            // every row.
            StringBuilder Error = new StringBuilder();
            IDbCommand com;


            try
            {
                // Hace Conneccion a BD
                using (cnBD = Motor.CrearConnection())
                {
                    cnBD.Open();

                    // Inicializa el Archivo Plano
                    prcHerramientas.inicializarGeneracionArchivo(sNom, sDesc, bArchivoBase);

                    //Codificacion Liquidacion

                    Fecha = (DateTime)ResultadoParametro(4);
                    // Three slices come from the liquidation code text: Substr with (0, 6) gives
                    // the IDDocumento column, (5, 2) gives the month code and (6, 1) gives nSigno.
                    // nSigno must parse as a decimal, or the request ends in Error.
                    string SLiquidae = Funcion.Substr(ResultadoParametro(2).ToString(), 0, 6);
                    // Configuration entry 110, read with the given literal as second argument,
                    // supplies the account written on the company balancing row (orden 1) of the
                    // query.
                    string SEmpresa = Motor.LeerConfiguracion(110, "25050101");
                    Mes = Funcion.Substr(ResultadoParametro(2).ToString(), 5, 2);
                    nSigno = decimal.Parse(Funcion.Substr(ResultadoParametro(2).ToString(), 6, 1));
                    // Only "01" to "12" map to a month name; any other slice yields "", leaving
                    // the Detalle column as the payroll name followed by a bare hyphen.
                    string sMes = DefineMes(Mes);

                    // The header lists the same 14 columns, in the same order, that each data row
                    // writes below.
                    Error.Clear();
                    Error.Append("Mes" + ",");
                    Error.Append("TipoDocumento" + ",");
                    Error.Append("IDDocumento" + ",");
                    Error.Append("IDSecuencia" + ",");
                    Error.Append("Cuenta" + ",");
                    Error.Append("Naturaleza" + ",");
                    Error.Append("Presupuesto" + ",");
                    Error.Append("CentroCosto" + ",");
                    Error.Append("FechaComprobante" + ",");
                    Error.Append("NITTercero" + ",");
                    Error.Append("NombreTercero" + ",");
                    Error.Append("ValorBase" + ",");
                    Error.Append("ValorTransaccion" + ",");
                    Error.Append("Detalle");

                    if (bCterEspeciales == true)
                        Error = prcHerramientas.ReemplazarCaracteresEspeciales(Error);
                    prcHerramientas.EscribirLinea(Error, true, false, 0);

                    using (com = Motor.CrearCommand(cnBD))
                    {
                        com.CommandText =  @"SELECT
                                    0 orden,
                                    l.CtaDebito,
                                    0,
                                    CASE l.TipoConcepto WHEN 'I' THEN ep.NitEmpresa ELSE " + Motor.Sql.ConvChar("t.Nit") + @" END,
                                    CASE l.TipoConcepto WHEN 'I' THEN ep.DigitoVerificacion ELSE " + Motor.Sql.ConvChar("t.Dv") + @" END,
                                    CASE l.TipoConcepto WHEN 'I' THEN ep.Empresa ELSE t.Tercero END,
                                    SUM( CASE l.ClaseConcepto WHEN 'RI' THEN l.Valor * ( -1 ) ELSE l.Valor END ) Valor,
                                    pl.Nomina
                                FROM
                                    Empresa_TPP ep,
                                    ProcesoLiquidacion_TCL pl,
                                    LiquidacionBase_TCL lb,
                                    VinculacionDet_TPP vd,
                                    VinculacionCargoEmpresa_VIPP vc,
                                    Liquidacion_TCL l LEFT JOIN Terceros_TCL t
                                        ON  t.CodTercero = l.CodTercero
                                WHERE
                                    l.CodNomina = lb.CodNomina
                                    AND l.NumVinculacion = lb.NumVinculacion
                                    AND vd.NumVinculacion = lb.NumVinculacion
                                    AND vd.VinculacionDet = lb.VinculacionDet
                                    AND pl.CodNomina = l.CodNomina
                                    AND vc.NumVinculacion = vd.NumVinculacion
                                    AND vc.VinculacionDet = vd.VinculacionDet
                                    AND ep.CodEmpresa = 1 
                                    AND l.TipoConcepto IN ('I','D','A') 
                                    AND (CASE WHEN vc.CodEncargo IS NULL THEN vc.CodCargoTipo ELSE vc.CodCargoTipoEncargo END = " + Motor.CrearParam(com, "CargoTipo") + @" OR " + Motor.NombreParam("CargoTipo") + @" = '9')
                                    AND l.CodNomina = " + Motor.CrearParam(com, "Liquidacion") + @"
                                    AND l.ctadebito IS NOT NULL
                                    AND EXISTS (
                                        SELECT 'X' FROM EsquemaGrupoDet_TCL eg, GrupoProcedenciaDet_TCL gp
                                        WHERE 
                                            eg.CodEsquema = vd.CodEsquema 
                                            AND eg.CodEsquemaGrupo = " + Motor.CrearParam(com, "Esquemas") + @"
                                            AND gp.CodProcedencia = l.CodProcedencia 
                                            AND gp.CodGrupoProcedencia = " + Motor.CrearParam(com, "Procedencias") + @")
                                GROUP BY 
                                    l.Ctadebito,
                                    CASE l.TipoConcepto WHEN 'I' THEN ep.NitEmpresa ELSE " + Motor.Sql.ConvChar("t.Nit") + @" END,
                                    CASE l.TipoConcepto WHEN 'I' THEN ep.DigitoVerificacion ELSE " + Motor.Sql.ConvChar("t.Dv") + @" END,
                                    CASE l.TipoConcepto WHEN 'I' THEN ep.Empresa ELSE t.Tercero END,
                                    pl.Nomina
                                UNION ALL 
                                SELECT
                                    2 orden,
                                    l.CtaCredito, 
                                    1, 
                                    CASE l.TipoConcepto WHEN 'I' THEN ep.NitEmpresa ELSE " + Motor.Sql.ConvChar("t.Nit") + @" END,
                                    CASE l.TipoConcepto WHEN 'I' THEN ep.DigitoVerificacion ELSE " + Motor.Sql.ConvChar("t.Dv") + @" END,
                                    CASE l.TipoConcepto WHEN 'I' THEN ep.Empresa ELSE t.Tercero END,
                                    SUM( CASE l.ClaseConcepto WHEN 'RI' THEN l.Valor * ( -1 ) ELSE l.Valor END ) Valor,
                                    pl.Nomina
                                FROM
                                    Empresa_TPP ep,
                                    ProcesoLiquidacion_TCL pl,
                                    LiquidacionBase_TCL lb,
                                    VinculacionDet_TPP vd,
                                    VinculacionCargoEmpresa_VIPP vc,
                                    Liquidacion_TCL l LEFT JOIN Terceros_TCL t
                                        ON  t.CodTercero = l.CodTercero
                                WHERE
                                    l.CodNomina = lb.CodNomina
                                    AND l.NumVinculacion = lb.NumVinculacion
                                    AND vd.NumVinculacion = lb.NumVinculacion
                                    AND vd.VinculacionDet = lb.VinculacionDet
                                    AND pl.CodNomina = l.CodNomina
                                    AND vc.NumVinculacion = vd.NumVinculacion
                                    AND vc.VinculacionDet = vd.VinculacionDet
                                    AND ep.CodEmpresa = 1 
                                    AND l.TipoConcepto IN ('I','D','A') 
                                    AND (CASE WHEN vc.CodEncargo is null THEN vc.CodCargoTipo ELSE vc.CodCargoTipoEncargo END = " + Motor.NombreParam("CargoTipo") + @" OR " + Motor.NombreParam("CargoTipo") + @" = '9')
                                    AND l.CodNomina = " + Motor.NombreParam("Liquidacion") + @"
                                    AND l.ctacredito IS NOT NULL
                                    AND EXISTS (
                                        SELECT 'X' FROM EsquemaGrupoDet_TCL eg, GrupoProcedenciaDet_TCL gp
                                        WHERE
                                            eg.CodEsquema = vd.CodEsquema
                                            And eg.CodEsquemaGrupo = " + Motor.NombreParam("Esquemas") + @"
                                            AND gp.CodProcedencia = l.CodProcedencia
                                            AND gp.CodGrupoProcedencia = " + Motor.NombreParam("Procedencias") + @"
                                        )
                                GROUP BY 
                                    l.CtaCredito,
                                    CASE l.TipoConcepto WHEN 'I' THEN ep.NitEmpresa ELSE " + Motor.Sql.ConvChar("t.Nit") + @" END,
                                    CASE l.TipoConcepto WHEN 'I' THEN ep.DigitoVerificacion ELSE " + Motor.Sql.ConvChar("t.Dv") + @" END,
                                    CASE l.TipoConcepto WHEN 'I' THEN ep.Empresa ELSE t.Tercero END,
                                    pl.Nomina
UNION ALL
SELECT
	1 orden," + Motor.Sql.Cadena(SEmpresa) + @", 0,
	ep.NitEmpresa, ep.DigitoVerificacion, ep.Empresa, 
	SUM(CASE WHEN l.CtaCredito IS NOT NULL AND l.TipoConcepto = 'I' THEN
	     (CASE l.ClaseConcepto WHEN 'RI' THEN l.Valor * ( -1 ) ELSE l.Valor END)
	ELSE 0 END) -
	SUM(CASE WHEN l.CtaCredito IS NOT NULL AND l.TipoConcepto = 'D' THEN
	     (CASE l.ClaseConcepto WHEN 'RI' THEN l.Valor * ( -1 ) ELSE l.Valor END)
	ELSE 0 END) -
	SUM(CASE WHEN l.CtaDebito IS NOT NULL AND l.TipoConcepto = 'D' THEN
	     (CASE l.ClaseConcepto WHEN 'RI' THEN l.Valor * ( -1 ) ELSE l.Valor END)
	ELSE 0 END) Valor,
	 pl.Nomina
FROM
	Empresa_TPP ep, 
	ProcesoLiquidacion_TCL pl,
	LiquidacionBase_TCL lb, 
	VinculacionDet_TPP vd,
	VinculacionCargoEmpresa_VIPP vc,
	Liquidacion_TCL l LEFT JOIN Terceros_TCL t
		ON  t.CodTercero = l.CodTercero
WHERE
	l.CodNomina = lb.CodNomina
	AND l.NumVinculacion = lb.NumVinculacion
	And vd.NumVinculacion = lb.NumVinculacion
	And vd.VinculacionDet = lb.VinculacionDet
	And pl.CodNomina = l.CodNomina
	AND vc.NumVinculacion = vd.NumVinculacion
	AND vc.VinculacionDet = vd.VinculacionDet
	AND ep.CodEmpresa = 1 
	AND l.TipoConcepto IN ('I','D') 
  AND (CASE WHEN vc.CodEncargo is null THEN vc.CodCargoTipo ELSE vc.CodCargoTipoEncargo END = " + Motor.NombreParam("CargoTipo") + @" OR " + Motor.NombreParam("CargoTipo") + @" = '9')
	AND l.CodNomina = " + Motor.NombreParam("Liquidacion") + @"
	AND (l.ctadebito IS NOT NULL OR l.ctacredito IS NOT NULL)
	AND EXISTS (
		SELECT 'X' FROM EsquemaGrupoDet_TCL eg, GrupoProcedenciaDet_TCL gp
		WHERE
			eg.CodEsquema  = vd.CodEsquema
			And eg.CodEsquemaGrupo  = " + Motor.NombreParam("Esquemas") + @"
			AND gp.CodProcedencia = l.CodProcedencia
			AND gp.CodGrupoProcedencia = " + Motor.NombreParam("Procedencias") + @"
        )
GROUP BY 
	ep.NitEmpresa,	
	ep.DigitoVerificacion,	
	ep.Empresa, pl.Nomina

ORDER BY orden";

                        // The first block creates the four parameters with CrearParam and the
                        // later blocks only reference them with NombreParam, so the CrearParam
                        // calls must stay in the first block. A CargoTipo of '9' makes the cargo
                        // filter match every row.
                        Motor.ValorParam(com, "Esquemas", ResultadoParametro(0));
                        Motor.ValorParam(com, "Procedencias", ResultadoParametro(1));
                        Motor.ValorParam(com, "Liquidacion", ResultadoParametro(2));
                        Motor.ValorParam(com, "CargoTipo", ResultadoParametro(3));
                    }
                    using (IDataReader reader = com.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            c = c + 1;
                            // State is refreshed only on row 1 and every 500th row, so a 1,200-row
                            // result updates it three times: at rows 1, 500 and 1000.
                            if (c == 1 || c % 500 == 0)
                            {
                                // Actualiza La Cantidad De Registros Del Archivo Y
                                // Refresca la pantalla para ver que el sistema esta trabajando
                                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + c.ToString());
                            }
                            // Mes holds nSigno, and TipoDocumento is always NOM. Presupuesto and
                            // CentroCosto are a single space, and ValorBase is 0. Reader columns 1
                            // to 7 are account, naturaleza, NIT, check digit, name, value and
                            // payroll name.
                            Error.Clear();
                            Error.Append(nSigno.ToString() + sSeparador);
                            Error.Append("NOM" + sSeparador);
                            Error.Append(SLiquidae + sSeparador);
                            Error.Append(c.ToString() + sSeparador);
                            Error.Append(reader.GetValue(1).ToString() + sSeparador);
                            Error.Append(reader.GetValue(2).ToString() + sSeparador);
                            Error.Append(" " + sSeparador);
                            Error.Append(" " + sSeparador);
                            // In the custom format, "/" stands for the current culture's date
                            // separator, so the written date depends on the culture.
                            Error.Append(Fecha.ToString("dd/MM/yyyy") + sSeparador);
                            // NIT and check digit are joined with a hyphen; when the third party
                            // is null both read as DBNull, which prints empty, leaving only "-".
                            Error.Append(reader.GetValue(3).ToString() + "-" + reader.GetValue(4) + sSeparador);
                            Error.Append(reader.GetValue(5).ToString() + sSeparador);
                            Error.Append("0" + sSeparador);
                            Error.Append(reader.GetValue(6).ToString() + sSeparador);
                            Error.Append(reader.GetValue(7).ToString() + "-" + sMes);

                            if (bCterEspeciales == true)
                                Error = prcHerramientas.ReemplazarCaracteresEspeciales(Error);
                            // GenerarNodoGuia receives the reader positioned on the current row,
                            // before that row's line is written.
                            prcHerramientas.GenerarNodoGuia(reader);
                            prcHerramientas.EscribirLinea(Error, true, false, 0);
                        }
                    }

                    // Actualiza El Archivo Plano
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Termina Generacion de Archivo");

                    // termina el proceso carga a un mueble donde queda el archivo identificado con el codigo
                    prcHerramientas.TerminarGeneracionArchivo();

                    // Inserta Archivo Plano
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Inserta Archivo");
                    // The state reaches Terminado only after the file is finished and inserted as
                    // TXT; a failure in either step goes to the catch block instead.
                    prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT", null);

                    // Actualiza El Archivo Plano
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                }

            }
            catch (Exception ex)
            {
                HG.Comun.UtilHG.EventoCatch(ex);
                // The full exception text becomes the request's state message; nothing is
                // rethrown, so callers see a failure only through that state.
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
            }
            finally
            {
                // cnBD can be null if creating the connection failed, and the using statement has
                // already disposed it on normal exit, so it is closed only when present and still
                // open.
                if (cnBD != null && cnBD.State == ConnectionState.Open)
                    cnBD.Close();
            }
        }


        /// <summary>
        /// Must be called before Ejecutar: it stores the parameter XML, request code and flags,
        /// then marks the request as in process.
        /// </summary>
        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            CterEspeciales = CterEspeciales;
            ArchivoBase = ArchivoBase;
            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;
            // Replaces the instance built in the constructor, so this state change and all those
            // in Ejecutar go through the new one.
            bdPeticion = new PeticionBD(Motor);

            // Actualiza La Cantidad De Registros Del Archivo Y
            // Refresca la pantalla para ver que el sistema esta trabajando
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }

        /// <summary>
        /// Parses the whole XML again on each call and returns the Param at iIndex (counted from 0)
        /// under Params of the first PeticionReporte element. Cod must parse as a decimal, or the
        /// call throws.
        /// </summary>
        private Object ResultadoParametro(int iIndex)
        {
            decimal iCodigo;
            Object sValor;
            string sTipo;

            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(sParamXML);
            XmlNode xmlNode;
            xmlNode = xmlDoc.GetElementsByTagName("PeticionReporte")[0];
            XmlNode Node;

            // An index past the last Param yields a null node and a NullReferenceException, which
            // reaches Ejecutar's catch block.
            Node = xmlNode.SelectSingleNode("Params").SelectNodes("Param")[iIndex];
            iCodigo = decimal.Parse(Node.SelectSingleNode("Cod").InnerText);
            sTipo = Node.SelectSingleNode("TipoDato").InnerText.ToString();
            // Only an exact, case-sensitive "F" is treated as a date; the text must have a
            // four-digit year, two-digit month and two-digit day in that order. The slashes must
            // match the current culture's date separator, because the provider is null. Any other
            // type returns the Valor text as a string.
            if (sTipo == "F")
                sValor = DateTime.ParseExact(Node.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                sValor = Node.SelectSingleNode("Valor").InnerText.ToString();
            return sValor;
        }

        // Definición del mes.
        public string DefineMes(string sMes)
        {
            // Matches only the exact two-character codes, so "3" or " 3" fall through to the empty
            // result.
            if (sMes == "01") return "Enero";
            else if (sMes == "02") return "Febrero";
            else if (sMes == "03") return "Marzo";
            else if (sMes == "04") return "Abril";
            else if (sMes == "05") return "Mayo";
            else if (sMes == "06") return "Junio";
            else if (sMes == "07") return "Julio";
            else if (sMes == "08") return "Agosto";
            else if (sMes == "09") return "Septiembre";
            else if (sMes == "10") return "Octubre";
            else if (sMes == "11") return "Noviembre";
            else if (sMes == "12") return "Diciembre";
            // The empty string is what Ejecutar appends after the hyphen in Detalle for an unknown
            // month.
            return "";
        }

    }
}
