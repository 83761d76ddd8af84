/*
 * Builds a semicolon-separated flat file of net payments for one payroll and cost centre,
 * restricted to links whose confirmed retirement has cause code 5 and falls inside the payroll
 * period. Inicializar must run first: it stores the request code and flags, marks the request as
 * in process and deserializes the request XML that Ejecutar reads its two parameters from.
 * Ejecutar opens a connection, writes a header line, then one line per query row through the
 * report helper, and finally stores the file and moves the request to finished. Any exception sets
 * the request to the error state with the exception text.
 */
using System;
using  System.Data;
using System.Text;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Comun;

namespace EvbeLio.Rpt.CL
{
   /// <summary>
   /// Report job driven through IArchivosPLanos, sharing the Motor from BaseBD with its helpers.
   /// </summary>
   public class FallecidoVigente: BaseBD, IArchivosPLanos
    {
        HerramientasReportes prcHerramientas ;
        IDbConnection cnBD;
        PeticionBD bdPeticion;

        /// <summary>
        /// Only assigned in Inicializar; if Ejecutar runs without it, the parameter read throws and
        /// the catch marks the request as an error.
        /// </summary>
        PeticionReporte oPeticionReporte;
        UtilHG Funcion;
        UtilRptBD Util;

        /// <summary>
        /// Request code used by every status change, so it must be set by Inicializar before any
        /// status is written.
        /// </summary>
        long CodPeticion;
        bool bCterEspeciales;
        bool bArchivoBase;

        string sParamXML = "";
        string sReemplazo = "";
        /// <summary>
        /// Appended after every field, including the last, so each line ends with a separator.
        /// </summary>
        string sSeparador = ";";

        public FallecidoVigente(Motor MotorBD) : base(MotorBD)
        {
            prcHerramientas = new HerramientasReportes(base.Motor);
            bdPeticion = new PeticionBD(Motor);
            Funcion = new UtilHG();
            Util = new UtilRptBD(Motor);
        }


        public void Ejecutar(object o)
        {
            Ejecutar();
        }

        /// <summary>
        /// Column order here must match the SELECT order and the reader indices 0 to 7 used in
        /// Ejecutar.
        /// </summary>
        private string ConstruirEncabezado()
        {

            string sCadena = "";
            sCadena = "DOCUMENTO CAUSANTE" + sSeparador;
            sCadena = sCadena + "NOMBRES CAUSANTE" + sSeparador;
            sCadena = sCadena + "DOCUMENTO BENEFICIARIO" + sSeparador;
            sCadena = sCadena + "NOMBRES BENEFICIARIO" + sSeparador;
            sCadena = sCadena + "CUENTA" + sSeparador;
            sCadena = sCadena + "BANCO" + sSeparador;
            sCadena = sCadena + "SUCURSAL" + sSeparador;
            sCadena = sCadena + "PAGO NETO" + sSeparador;

            return sCadena;

        }

        /// <summary>
        /// Keeps only concept types 'I' and 'D', confirmed retirements with cause 5 whose date lies
        /// between the concept's start and payroll date, filtered by payroll and cost centre, and
        /// groups by all non-summed output columns.
        /// </summary>
        private void PrepararSentencia(IDbCommand dcSel, string centroCosto, string codNomina)
        {
            dcSel.CommandText = "SELECT " +
                                        "CASE PE.CODPENSIONADOTIPO WHEN 1 THEN E.NUMDOCUMENTO ELSE E2.NUMDOCUMENTO END DOCUMENTO_CAUSANTE, " +
                                        "CASE PE.CODPENSIONADOTIPO WHEN 1 THEN E.EMPLEADO ELSE E2.EMPLEADO END NOMBRES_CAUSANTE, " +
                                        "CASE PE.CODPENSIONADOTIPO WHEN 1 THEN NULL ELSE E.NUMDOCUMENTO END DOCUMENTO_BENEFICIARIO, " +
                                        "CASE PE.CODPENSIONADOTIPO WHEN 1 THEN NULL ELSE E.EMPLEADO END NOMBRES_BENEFICIARIO, " +
                                        "LB.NUMCUENTA CUENTA, " +
                                        "B.BANCO, " +
                                        "BS.BANCOSUCURSAL SUCURSAL, " +
                                        "SUM(CASE L.TIPOCONCEPTO WHEN 'I' THEN L.VALOR ELSE 0 END) - SUM(CASE L.TIPOCONCEPTO WHEN 'D' THEN L.VALOR ELSE 0 END) PAGO_NETO " +
                                        "FROM LIQUIDACIONBASE_TCL LB  " +
                                        "INNER JOIN LIQUIDACION_TCL L ON LB.NUMVINCULACION = L.NUMVINCULACION AND LB.CODNOMINA = L.CODNOMINA  " +
                                        "INNER JOIN VINCULACION_TPP V ON LB.NUMVINCULACION = V.NUMVINCULACION  " +
                                        "INNER JOIN VINCULACIONDET_TPP VD ON LB.NUMVINCULACION = VD.NUMVINCULACION AND LB.VINCULACIONDET = VD.VINCULACIONDET  " +
                                        "INNER JOIN EMPLEADO_VIPP E ON V.CODEMPLEADO = E.CODEMPLEADO  " +
                                        "INNER JOIN PENSIONADO_TPP PE ON V.NUMVINCULACION = PE.NUMVINCULACION " +
                                        "INNER JOIN PENSION_TPP P ON PE.CODPENSION = P.CODPENSION " +
                                        "LEFT JOIN PENSION_TPP P2 ON P.ENLACEPRINCIPAL = P2.IDENTIFICADOR " +
                                        "LEFT JOIN PENSIONADO_TPP PE2 ON P2.CODPENSION = PE2.CODPENSION " +
                                        "LEFT JOIN VINCULACION_TPP V2 ON V2.NUMVINCULACION = PE2.NUMVINCULACION " +
                                        "LEFT JOIN EMPLEADO_VIPP E2 ON V2.CODEMPLEADO = E2.CODEMPLEADO " +
                                        "LEFT JOIN BANCO_TH B ON LB.CODBANCO = B.CODBANCO " +
                                        "LEFT JOIN BANCOSUCURSAL_TH BS ON LB.CODBANCOSUCURSAL = BS.CODBANCOSUCURSAL " +
                                        "LEFT JOIN CUENTATIPO_TPP CT ON LB.TIPOCUENTA = CT.CODCUENTATIPO " +
                                        "WHERE L.TIPOCONCEPTO IN ('I', 'D') " +
                                        "AND V.RETIROFECHA IS NOT NULL " +
                                        "AND V.RETIROFECHA BETWEEN L.FECHAINI AND L.FECHANOMINA AND V.RETIROCONFIRMADO = 'S' AND V.CODCAUSARETIRO = 5 AND LB.CODNOMINA = " + Motor.CrearParam(dcSel, "CodNomina") + " AND VD.CODCENTROCOSTO = " + Motor.CrearParam(dcSel, "CodCentroCosto") + " " +
                                        "GROUP BY " +
                                        "CASE PE.CODPENSIONADOTIPO WHEN 1 THEN E.NUMDOCUMENTO ELSE E2.NUMDOCUMENTO END, " +
                                        "CASE PE.CODPENSIONADOTIPO WHEN 1 THEN E.EMPLEADO ELSE E2.EMPLEADO END, " +
                                        "CASE PE.CODPENSIONADOTIPO WHEN 1 THEN NULL ELSE E.NUMDOCUMENTO END, " +
                                        "CASE PE.CODPENSIONADOTIPO WHEN 1 THEN NULL ELSE E.EMPLEADO END, " +
                                        "LB.NUMCUENTA, B.BANCO, BS.BANCOSUCURSAL ";

            // The parameters were declared by name while building the text, so these names must
            // match those given to CrearParam.
            Motor.ValorParam(dcSel, "CodCentroCosto", centroCosto);
            Motor.ValorParam(dcSel, "CodNomina", codNomina);
        }
        /// <summary>
        /// Ties the steps together in a fixed order: read parameters, open the file, write header
        /// and rows, then close, store and mark the request done.
        /// </summary>
        public void Ejecutar()
        {
            string sNombreArchivo = "FallecidoVigente";
            string sNomEsquema = "FallecidoVigente";
            string sCentroCosto = "", sCodNomina = "";

            try
            {
                try
                {
                    // Parameter position 0 is the cost centre and 1 the payroll code, as set in
                    // the request XML.
                    sCentroCosto = oPeticionReporte.ResultadoParametro(0).ToString();
                    sCodNomina = oPeticionReporte.ResultadoParametro(1).ToString();

                    // Kept in a field so the finally block can still reach the connection after an
                    // exception.
                    using (cnBD = Motor.CrearConnection())
                    {
                        cnBD.Open();
                        // Must precede any EscribirLinea call, since the writes go to the file
                        // opened here.
                        prcHerramientas.inicializarGeneracionArchivo(sNombreArchivo, sNomEsquema, bArchivoBase);
                        StringBuilder sb = new StringBuilder();

                        String strCadena = "";


                        strCadena = ConstruirEncabezado();

                        sb.Append(strCadena);

                        // The builder returned by the helper replaces sb and is what gets written.
                        if (bCterEspeciales)
                            sb = prcHerramientas.ReemplazarCaracteresEspeciales(sb);

                        // The header is written before the query, so an empty result still
                        // produces a header-only file.
                        prcHerramientas.EscribirLinea(sb, true);

                        using (IDbCommand dcSel = Motor.CrearCommand(cnBD))
                        {
                            PrepararSentencia(dcSel, sCentroCosto, sCodNomina);

                            using (IDataReader drCursor = dcSel.ExecuteReader())
                            {
                                while (drCursor.Read())
                                {

                                    // The same builder is reused per row, so it is emptied before
                                    // each line is built.
                                    sb.Clear();
                                    // NULL columns come back as DBNull, whose ToString is an empty
                                    // string, so type 1 rows leave the beneficiary fields empty.
                                    sb.Append(drCursor.GetValue(0).ToString() + sSeparador);
                                    sb.Append(drCursor.GetValue(1).ToString() + sSeparador);
                                    sb.Append(drCursor.GetValue(2).ToString() + sSeparador);
                                    sb.Append(drCursor.GetValue(3).ToString() + sSeparador);
                                    sb.Append(drCursor.GetValue(4).ToString() + sSeparador);
                                    sb.Append(drCursor.GetValue(5).ToString() + sSeparador);
                                    sb.Append(drCursor.GetValue(6).ToString() + sSeparador);
                                    sb.Append(drCursor.GetValue(7).ToString() + sSeparador);

                                    if (bCterEspeciales)
                                        sb = prcHerramientas.ReemplazarCaracteresEspeciales(sb);

                                    prcHerramientas.EscribirLinea(sb, true);
                                }
                            }

                            // Status messages track progress, so a failure in closing or inserting
                            // the file leaves the last message showing which step was reached.
                            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Termina Generacion de Archivo");
                            prcHerramientas.TerminarGeneracionArchivo();
                            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Inserta Archivo");
                            prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "txt", null);
                            // Reached only if every earlier step succeeded; otherwise the catch
                            // overwrites the status with Error.
                            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");

                        }
                    }

                }
                catch (Exception pExcepcion)
                {
                    // Logs and records the full exception text on the request instead of
                    // rethrowing, so callers see no exception.
                    UtilHG.EventoCatch(pExcepcion);
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, pExcepcion.ToString());
                }


            }
            finally
            {
                // The null check covers failures before the connection was created, such as a
                // missing request object.
                if (cnBD != null && cnBD.State == ConnectionState.Open)
                    cnBD.Close();
            }


        }

        /// <summary>
        /// Must be called before Ejecutar; it sets the request code, flags and parsed request that
        /// Ejecutar depends on.
        /// </summary>
        public void Inicializar(string ParamXML, long pCodPeticion,
         bool CterEspeciales, bool ArchivoBase)
        {

            this.sParamXML = ParamXML;
            this.CodPeticion = pCodPeticion;

            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;

            // Replaces the instance made in the constructor before the first status change.
            bdPeticion = new PeticionBD(Motor);
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
            // The parsed request supplies the positional parameters read in Ejecutar.
            oPeticionReporte = (PeticionReporte)Xml.Deserializar(typeof(PeticionReporte), ParamXML);
        }
    }
}
