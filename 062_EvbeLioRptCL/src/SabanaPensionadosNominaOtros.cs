/*
 * Builds a semicolon-separated text report of pensioners for one cost center, one range of
 * NUMVINCULACION values and one pensioner state, with aggregated 'LIB' and 'REI' concept data
 * added to each pensioner. Inicializar must run first: it stores the request id and the two flags,
 * deserializes the XML parameters into oPeticionReporte and marks the request as in process.
 * Ejecutar then reads four positional parameters and opens a connection. It starts the file,
 * writes the header from ConstruirEncabezado, runs the query set up by PrepararSentenciaSecundaria
 * and writes one line per row. Finally it closes and stores the file and sets the request to
 * Terminado, or to Error if anything throws.
 */
using System;
using System.Text;
using System.Data;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.CL.Modelo;

namespace EvbeLio.Rpt.CL
{
    public class SabanaPensionadosNominaOtros : BaseBD, IArchivosPLanos
    {
        /// <summary>
        /// Writes every line of the output file; inicializarGeneracionArchivo must be called before
        /// EscribirLinea, and TerminarGeneracionArchivo before InsertarArchivoPlano.
        /// </summary>
        private EVROLIN.HG.Proceso.HerramientasReportes prcHerramientas;
        /// <summary>
        /// Connection used by one Ejecutar run; it is created at the start of the run, disposed in
        /// the inner finally and checked again in the outer finally.
        /// </summary>
        private IDbConnection cnBD;
        /// <summary>
        /// Records the request's progress states; the constructor sets it, and Inicializar replaces
        /// it with a new instance on the same Motor.
        /// </summary>
        private EVROLIN.HG.BD.PeticionBD bdPeticion;
        
        /// <summary>
        /// Request parameters, set only by Inicializar; Ejecutar reads positions 0 to 3, so calling
        /// Ejecutar before Inicializar raises a NullReferenceException that the catch turns into an
        /// Error state.
        /// </summary>
        private EVROLIN.HG.Comun.PeticionReporte oPeticionReporte;

        private EVROLIN.HG.Comun.UtilHG Funcion = new EVROLIN.HG.Comun.UtilHG();
        

        private EVROLIN.HG.BD.UtilRptBD Util;
            
        /// <summary>
        /// Request id that keys every CambiarEstado call; it stays 0 until Inicializar sets it.
        /// </summary>
        private long CodPeticion;
        /// <summary>
        /// When true, the header and each data line go through ReemplazarCaracteresEspeciales
        /// before writing, and the builder that method returns replaces sb.
        /// </summary>
        bool bCterEspeciales = false;
        /// <summary>
        /// Passed both to inicializarGeneracionArchivo and to InsertarArchivoPlano, so one value
        /// governs how the file is started and how it is stored.
        /// </summary>
        bool bArchivoBase = false;
        
        /// <summary>
        /// Keeps the raw XML given to Inicializar; the parsed form lives in oPeticionReporte.
        /// </summary>
        private string sParamXML = "";
        private string sReemplazo = "";
        /// <summary>
        /// Field separator for the header and the data lines; every field, the last one included,
        /// is followed by it, so each line ends in ";".
        /// </summary>
        private string sSeparador = ";";

        #region Iniciar las clases necesarias


        /// <summary>
        /// Hands MotorBD to BaseBD and builds the helpers on the same engine; bdPeticion must exist
        /// here so that even an early failure in Ejecutar can record an Error state.
        /// </summary>
        public SabanaPensionadosNominaOtros(EVROLIN.HG.BD.Motor MotorBD) : base(MotorBD)
        {
            this.prcHerramientas = new EVROLIN.HG.Proceso.HerramientasReportes(this.Motor);
            bdPeticion = new EVROLIN.HG.BD.PeticionBD(MotorBD);

            Util = new EVROLIN.HG.BD.UtilRptBD(MotorBD); 
        }

        /// <summary>
        /// Matches the void(object) shape of a thread-start callback; the argument is ignored and
        /// the call goes straight to the parameterless Ejecutar.
        /// </summary>
        public void Ejecutar(Object o)
        { Ejecutar(); }

        /// <summary>
        /// Returns the 52 column titles in the same order as the SELECT columns, and the row loop
        /// in Ejecutar reads columns 0 to 51 by position. Adding, removing or reordering a column
        /// therefore means changing the header, the SQL and the loop together, or values land under
        /// the wrong title.
        /// </summary>
        private string ConstruirEncabezado() {
            string sEncabezado = "";

            sEncabezado = "NUMVINCULACION" + sSeparador;
            sEncabezado += "VALOR DESCONTADO BEN" + sSeparador;
            sEncabezado += "NOMBRE OPERADOR LIBRANZA" + sSeparador;
            sEncabezado += "NIT OPERADOR LIBRANZA" + sSeparador;
            sEncabezado += "NUMERO LIBRANZA" + sSeparador;
            sEncabezado += "VALOR MENSUAL LIBRANZA" + sSeparador;
            sEncabezado += "VALOR TOTAL LIBRANZA" + sSeparador;
            sEncabezado += "FECHA DESDE LIBRANZA" + sSeparador;
            sEncabezado += "FECHA HASTA LIBRANZA" + sSeparador;
            sEncabezado += "FECHA CRUCE LIBRANZA" + sSeparador;
            sEncabezado += "VALOR ADEUDADO LIBRANZA" + sSeparador;
            sEncabezado += "VALOR DESCONTADO LIBRANZA" + sSeparador;
            sEncabezado += "CUOTAS DESCONTADAS LIBRANZA" + sSeparador;
            sEncabezado += "CUOTAS PENDIENTES LIBRANZA" + sSeparador;
            sEncabezado += "ESTADO LIBRANZA" + sSeparador;
            sEncabezado += "FECHA REINTEGRO" + sSeparador;
            sEncabezado += "NUMERO REINTEGROS" + sSeparador;
            sEncabezado += "CONCEPTO REINTEGRO" + sSeparador;
            sEncabezado += "FECHA INI REINTEGRO" + sSeparador;
            sEncabezado += "COMPROBANTE REINTEGRO INI" + sSeparador;
            sEncabezado += "IDENTIFICADOR REINTEGRO" + sSeparador;
            sEncabezado += "VALOR REINTEGRO" + sSeparador;
            sEncabezado += "ESTADO REINTEGRO" + sSeparador;
            sEncabezado += "BANCO REINTEGRO" + sSeparador;
            sEncabezado += "BANCO SUCURSAL REINTEGRO" + sSeparador;
            sEncabezado += "NUMCUENTA REINTEGRO" + sSeparador;
            sEncabezado += "TIPO CUENTA REINTEGRO" + sSeparador;
            sEncabezado += "CRONOGRAMA REPROGRAMACION" + sSeparador;
            sEncabezado += "RESPONSABLE DOCENTE" + sSeparador;
            sEncabezado += "ESTADO ACTUAL" + sSeparador;
            sEncabezado += "VALOR MESADA" + sSeparador;
            sEncabezado += "VALOR DESCUENTOS" + sSeparador;
            sEncabezado += "USUARIO CERTIFICADO" + sSeparador;
            sEncabezado += "USUARIO DOCUMENTOS" + sSeparador;
            sEncabezado += "USUARIO SUSTANCIADOR" + sSeparador;
            sEncabezado += "USUARIO GALBEDEX" + sSeparador;
            sEncabezado += "CRONOGRAMA PAGO" + sSeparador;
            sEncabezado += "VALOR NETO" + sSeparador;
            sEncabezado += "FECHA PAGO" + sSeparador;
            sEncabezado += "FECHA PRESCRIPCION" + sSeparador;
            sEncabezado += "VALOR RETROACTIVO" + sSeparador;
            sEncabezado += "ESTADO ACTUAL PRESTACION" + sSeparador;
            sEncabezado += "MOTIVO RETIRO" + sSeparador;
            sEncabezado += "FECHA RETIRO NOVEDAD" + sSeparador;
            sEncabezado += "FECHA RETIRO NOMINA" + sSeparador;
            sEncabezado += "VALOR RECUPERAR" + sSeparador;
            sEncabezado += "FECHA MESADA RECUPERAR" + sSeparador;
            sEncabezado += "ENTIDAD INSOLVENCIA" + sSeparador;
            sEncabezado += "RADICADO INI INSOLVENCIA" + sSeparador;
            sEncabezado += "FECHA INI INSOLVENCIA" + sSeparador;
            sEncabezado += "FECHA FIN INSOLVENCIA" + sSeparador;
            sEncabezado += "RADICADO FIN INSOLVENCIA" + sSeparador;

            return sEncabezado;
        }

        /// <summary>
        /// Sets the report SQL on dcSel and binds its four filters. Motor.CrearParam returns the
        /// placeholder text that is pasted into the SQL, and Motor.ValorParam later assigns the
        /// value by the same name. Each name in the two places must match exactly.
        /// </summary>
        private void PrepararSentenciaSecundaria(System.Data.IDbCommand dcSel, string centroCosto, string numVinculacionIni, string numVinculacionFin, string codEstadoPensionado)
        {
            // PENSIONADO_TPP is inner-joined to VINCULACIONDET_TPP, so only pensioners with a
            // detail row of TIPOREG 2 in the requested cost center appear, one line per matching
            // detail row. PL1 and PL2 are grouped by NUMVINCULACION, so each adds at most one row
            // per pensioner. Because they are left joins, a pensioner with no 'LIB' or 'REI' rows
            // still appears, with those fields empty. The NULL columns only keep the 52-column
            // layout. CUOTASPENDIENTES is MAX(CUOTASTOTAL) minus MAX(CUOTASLIQUIDADAS), each
            // maximum taken separately over the pensioner's 'LIB' rows: 24 and 10 give 14. BETWEEN
            // includes both ends of the range.
            dcSel.CommandText = @"SELECT
                    P.NUMVINCULACION,
                    NULL                           VALOR_DESCONTADO_BEN,
                    NULL                           NOMBRE_OPERADOR_LIBRANZA,
                    NULL                           NIT_OPERADOR_LIBRANZA,
                    NULL                           NUMERO_LIBRANZA,
                    PL1.VALORNOVPERIODICA          VALOR_MENSUAL_LIBRANZA,
                    PL1.VALORTOTALNOVPERIODICA     VALOR_TOTAL_LIBRANZA,
                    PL1.FECHAINI                   FECHA_DESDE_LIBRANZA,
                    PL1.FECHA                      FECHA_HASTA_LIBRANZA,
                    NULL                           FECHA_CRUCE_LIBRANZA,
                    NULL                           VALOR_ADEUDADO_LIBRANZA,
                    PL1.VALORACUMULADONOVPERIODICA VALOR_DESCONTADO_LIBRANZA,
                    PL1.CUOTASLIQUIDADAS           CUOTAS_DESCONTADAS_LIBRANZA,
                    PL1.CUOTASPENDIENTES           CUOTAS_PENDIENTES_LIBRANZA,
                    PL1.ESTADONPDESCRIPCION        ESTADO_LIBRANZA,
                    PL2.FECHA                      FECHA_REINTEGRO,
                    PL2.CANTIDAD                   NUMERO_REINTEGROS,
                    PL2.CONCEPTO                   CONCEPTO_REINTEGRO,
                    PL2.FECHAINI                   FECHA_INI_REINTEGRO,
                    PL2.CODNOMINA                  COMPROBANTE_REINTEGRO_INI,
                    PL2.CONSECUTIVO                IDENTIFICADOR_REINTEGRO,
                    PL2.VALOR                      VALOR_REINTEGRO,
                    NULL                           ESTADO_REINTEGRO,
                    PL2.BANCO                      BANCO_REINTEGRO,
                    PL2.BANCOSUCURSAL              BANCO_SUCURSAL_REINTEGRO,
                    PL2.NUMCUENTA                  NUMCUENTA_REINTEGRO,
                    PL2.TIPOCUENTA                 TIPO_CUENTA_REINTEGRO,
                    NULL                           CRONOGRAMA_REPROGRAMACION,
                    NULL                           RESPONSABLE_DOCENTE,
                    NULL                           ESTADO_ACTUAL,
                    NULL                           VALOR_MESADA,
                    NULL                           VALOR_DESCUENTOS,
                    NULL                           USUARIO_CERTIFICADO,
                    NULL                           USUARIO_DOCUMENTOS,
                    NULL                           USUARIO_SUSTANCIADOR,
                    NULL                           USUARIO_GALBEDEX,
                    NULL                           CRONOGRAMA_PAGO,
                    NULL                           VALOR_NETO,
                    NULL                           FECHA_PAGO,
                    NULL                           FECHA_PRESCRIPCION,
                    NULL                           VALOR_RETROACTIVO,
                    NULL                           ESTADO_ACTUAL_PRESTACION,
                    NULL                           MOTIVO_RETIRO,
                    NULL                           FECHA_RETIRO_NOVEDAD,
                    NULL                           FECHA_RETIRO_NOMINA,
                    NULL                           VALOR_RECUPERAR,
                    NULL                           FECHA_MESADA_RECUPERAR,
                    NULL                           ENTIDAD_INSOLVENCIA,
                    NULL                           RADICADO_INI_INSOLVENCIA,
                    NULL                           FECHA_INI_INSOLVENCIA,
                    NULL                           FECHA_FIN_INSOLVENCIA,
                    NULL                           RADICADO_FIN_INSOLVENCIA
                FROM
                    PENSIONADO_TPP     P
                    INNER JOIN VINCULACIONDET_TPP VD
                    ON P.NUMVINCULACION = VD.NUMVINCULACION
                    LEFT JOIN (
                        SELECT
                            L.NUMVINCULACION,
                            MIN(L.FECHAINI)                              FECHAINI,
                            MAX(L.FECHA)                                 FECHA,
                            SUM(L.VALOR)                                 VALOR,
                            MAX(L.VALORNOVPERIODICA)                     VALORNOVPERIODICA,
                            MAX(L.VALORTOTALNOVPERIODICA)                VALORTOTALNOVPERIODICA,
                            MAX(L.VALORACUMULADONOVPERIODICA)            VALORACUMULADONOVPERIODICA,
                            MAX(L.CUOTASLIQUIDADAS)                      CUOTASLIQUIDADAS,
                            MAX(L.CUOTASTOTAL) - MAX(L.CUOTASLIQUIDADAS) CUOTASPENDIENTES,
                            MAX(L.ESTADONPDESCRIPCION)                   ESTADONPDESCRIPCION
                        FROM
                            PENSIONADOLIQXFECHA_VRCL L
                        WHERE
                            CODCONCEPTO = 'LIB'
                        GROUP BY
                            L.NUMVINCULACION
                    ) PL1
                    ON P.NUMVINCULACION = PL1.NUMVINCULACION
                    LEFT JOIN (
                        SELECT
                            L.NUMVINCULACION,
                            MIN(L.FECHAINI)         FECHAINI,
                            MAX(L.FECHA)            FECHA,
                            SUM(L.VALOR)            VALOR,
                            COUNT(L.NUMVINCULACION) CANTIDAD,
                            MAX(L.CONCEPTO)         CONCEPTO,
                            MAX(L.CODNOMINA)        CODNOMINA,
                            MAX(L.CONSECUTIVO)      CONSECUTIVO,
                            MAX(L.BANCO)            BANCO,
                            MAX(L.BANCOSUCURSAL)    BANCOSUCURSAL,
                            MAX(L.TIPOCUENTA)       TIPOCUENTA,
                            MAX(L.NUMCUENTA)        NUMCUENTA
                        FROM
                            PENSIONADOLIQXNOMINA_VRCL L
                        WHERE
                            CODCONCEPTO = 'REI'
                        GROUP BY
                            L.NUMVINCULACION
                    ) PL2
                    ON P.NUMVINCULACION = PL2.NUMVINCULACION
                WHERE
                    VD.TIPOREG = 2
                    AND VD.CODCENTROCOSTO = " + Motor.CrearParam(dcSel, "CodCentroCosto") + @" AND P.NUMVINCULACION BETWEEN " + Motor.CrearParam( dcSel, "NumVinculacionIni" ) + @" AND " + Motor.CrearParam(dcSel, "NumVinculacionFin") + @" AND P.CODESTADOPENSIONADO = " + Motor.CrearParam(dcSel, "CodEstadoPensionado");

            // Values are bound as the strings read from the request parameters, in the same order
            // as the placeholders were created above.
            Motor.ValorParam(dcSel, "CodCentroCosto", centroCosto);
            Motor.ValorParam(dcSel, "NumVinculacionIni", numVinculacionIni);
            Motor.ValorParam(dcSel, "NumVinculacionFin", numVinculacionFin);
            Motor.ValorParam(dcSel, "CodEstadoPensionado", codEstadoPensionado);
        }

        #endregion
        
        /// <summary>
        /// Runs the whole report. The connection and command are released in nested finally blocks,
        /// and any exception, from reading parameters to storing the file, ends in the catch that
        /// sets the request to Error.
        /// </summary>
        public void Ejecutar()
        {
            #region Variables Ejecutar
            // Both names are passed to inicializarGeneracionArchivo to identify the unit and the
            // file being generated.
            string sNomUniOperativa = "SabanaPensionadosNominaOtros";    // Nombre de la Unidad Operativa (SP, COM)
            string sNomArchivo = "SabanaPensionadosNominaOtros";

            string sFormatoFecha = "dd/MM/yyyy";

            Decimal nValorTemp = 0;
            Int32 iFilaExcel = 0;

            System.Text.StringBuilder sb;
            long lIdNomina = 0;
            #endregion

            try
            {
                #region Leer parámetros
                // Parameters are positional: 0 cost center, 1 first NUMVINCULACION, 2 last
                // NUMVINCULACION, 3 pensioner state; if a result is null, ToString throws and the
                // request ends in Error.
                string sCodCentroCosto = oPeticionReporte.ResultadoParametro(0).ToString();
                string sNumVinculacionIni = oPeticionReporte.ResultadoParametro(1).ToString();
                string sNumVinculacionFin = oPeticionReporte.ResultadoParametro(2).ToString();
                string sCodEstadoPensionado = oPeticionReporte.ResultadoParametro(3).ToString();
                #endregion

                // The connection is created outside the inner try, so the inner finally disposes
                // it only after creation has succeeded.
                cnBD = Motor.CrearConnection(); //creo conexion
                
                try
                {
                    cnBD.Open();//abro conexion
                    // File generation starts only after the connection opens, so a connection
                    // failure never leaves a file half begun.
                    prcHerramientas.inicializarGeneracionArchivo(sNomUniOperativa, sNomArchivo, bArchivoBase);
                    sb = new StringBuilder();

                    #region Encabezado del archivo
                    string sEncabezado = "";
                    sEncabezado = ConstruirEncabezado();
                    sb.Append(sEncabezado);
                    // The replacement method returns a builder, so sb is reassigned to keep using
                    // its result.
                    if (bCterEspeciales) sb = prcHerramientas.ReemplazarCaracteresEspeciales(sb);
                    prcHerramientas.EscribirLinea(sb, true, false, 0);
                    #endregion

                    #region GenerarArchivo

                    #region START: IDbCommand
                    // The command is bound to cnBD and is disposed in its own finally, before the
                    // connection is released.
                    IDbCommand dcSel = Motor.CrearCommand(cnBD);
                    try
                    {
                        #region SqlComand
                        PrepararSentenciaSecundaria(dcSel, sCodCentroCosto, sNumVinculacionIni, sNumVinculacionFin, sCodEstadoPensionado);
                        #endregion

                        #region START: IDataReader (Recorrer datos por Empleado -txt)
                        // The using block closes the reader before any status change or file
                        // insertion, so the connection is free when those calls run.
                        using (System.Data.IDataReader rdNovedadXEmpleado = dcSel.ExecuteReader())
                        {
                            while (rdNovedadXEmpleado.Read())
                            {
                                // One builder is reused for every row; Clear resets it so each
                                // line holds only the current row.
                                sb.Clear();
                                // GetValue(i).ToString() turns DBNull into an empty string, so the
                                // NULL placeholder columns and unmatched left-join columns give
                                // empty fields, such as "123;;;;". Date and decimal values are
                                // written by their own ToString with the current culture, not in a
                                // fixed format.
                                sb.Append(rdNovedadXEmpleado.GetValue(0).ToString() + sSeparador);
                                sb.Append(rdNovedadXEmpleado.GetValue(1).ToString() + sSeparador);
                                sb.Append(rdNovedadXEmpleado.GetValue(2).ToString() + sSeparador);
                                sb.Append(rdNovedadXEmpleado.GetValue(3).ToString() + sSeparador);
                                sb.Append(rdNovedadXEmpleado.GetValue(4).ToString() + sSeparador);
                                sb.Append(rdNovedadXEmpleado.GetValue(5).ToString() + sSeparador);
                                sb.Append(rdNovedadXEmpleado.GetValue(6).ToString() + sSeparador);
                                sb.Append(rdNovedadXEmpleado.GetValue(7).ToString() + sSeparador);
                                sb.Append(rdNovedadXEmpleado.GetValue(8).ToString() + sSeparador);
                                sb.Append(rdNovedadXEmpleado.GetValue(9).ToString() + sSeparador);
                                sb.Append(rdNovedadXEmpleado.GetValue(10).ToString() + sSeparador);
                                sb.Append(rdNovedadXEmpleado.GetValue(11).ToString() + sSeparador);
                                sb.Append(rdNovedadXEmpleado.GetValue(12).ToString() + sSeparador);
                                sb.Append(rdNovedadXEmpleado.GetValue(13).ToString() + sSeparador);
                                sb.Append(rdNovedadXEmpleado.GetValue(14).ToString() + sSeparador);
                                sb.Append(rdNovedadXEmpleado.GetValue(15).ToString() + sSeparador);
                                sb.Append(rdNovedadXEmpleado.GetValue(16).ToString() + sSeparador);
                                sb.Append(rdNovedadXEmpleado.GetValue(17).ToString() + sSeparador);
                                sb.Append(rdNovedadXEmpleado.GetValue(18).ToString() + sSeparador);
                                sb.Append(rdNovedadXEmpleado.GetValue(19).ToString() + sSeparador);
                                sb.Append(rdNovedadXEmpleado.GetValue(20).ToString() + sSeparador);
                                sb.Append(rdNovedadXEmpleado.GetValue(21).ToString() + sSeparador);
                                sb.Append(rdNovedadXEmpleado.GetValue(22).ToString() + sSeparador);
                                sb.Append(rdNovedadXEmpleado.GetValue(23).ToString() + sSeparador);
                                sb.Append(rdNovedadXEmpleado.GetValue(24).ToString() + sSeparador);
                                sb.Append(rdNovedadXEmpleado.GetValue(25).ToString() + sSeparador);
                                sb.Append(rdNovedadXEmpleado.GetValue(26).ToString() + sSeparador);
                                sb.Append(rdNovedadXEmpleado.GetValue(27).ToString() + sSeparador);
                                sb.Append(rdNovedadXEmpleado.GetValue(28).ToString() + sSeparador);
                                sb.Append(rdNovedadXEmpleado.GetValue(29).ToString() + sSeparador);
                                sb.Append(rdNovedadXEmpleado.GetValue(30).ToString() + sSeparador);
                                sb.Append(rdNovedadXEmpleado.GetValue(31).ToString() + sSeparador);
                                sb.Append(rdNovedadXEmpleado.GetValue(32).ToString() + sSeparador);
                                sb.Append(rdNovedadXEmpleado.GetValue(33).ToString() + sSeparador);
                                sb.Append(rdNovedadXEmpleado.GetValue(34).ToString() + sSeparador);
                                sb.Append(rdNovedadXEmpleado.GetValue(35).ToString() + sSeparador);
                                sb.Append(rdNovedadXEmpleado.GetValue(36).ToString() + sSeparador);
                                sb.Append(rdNovedadXEmpleado.GetValue(37).ToString() + sSeparador);
                                sb.Append(rdNovedadXEmpleado.GetValue(38).ToString() + sSeparador);
                                sb.Append(rdNovedadXEmpleado.GetValue(39).ToString() + sSeparador);
                                sb.Append(rdNovedadXEmpleado.GetValue(40).ToString() + sSeparador);
                                sb.Append(rdNovedadXEmpleado.GetValue(41).ToString() + sSeparador);
                                sb.Append(rdNovedadXEmpleado.GetValue(42).ToString() + sSeparador);
                                sb.Append(rdNovedadXEmpleado.GetValue(43).ToString() + sSeparador);
                                sb.Append(rdNovedadXEmpleado.GetValue(44).ToString() + sSeparador);
                                sb.Append(rdNovedadXEmpleado.GetValue(45).ToString() + sSeparador);
                                sb.Append(rdNovedadXEmpleado.GetValue(46).ToString() + sSeparador);
                                sb.Append(rdNovedadXEmpleado.GetValue(47).ToString() + sSeparador);
                                sb.Append(rdNovedadXEmpleado.GetValue(48).ToString() + sSeparador);
                                sb.Append(rdNovedadXEmpleado.GetValue(49).ToString() + sSeparador);
                                sb.Append(rdNovedadXEmpleado.GetValue(50).ToString() + sSeparador);
                                sb.Append(rdNovedadXEmpleado.GetValue(51).ToString() + sSeparador);

                                // The same replacement as for the header, applied to each data
                                // line before it is written.
                                if (bCterEspeciales) sb = prcHerramientas.ReemplazarCaracteresEspeciales(sb);
                                prcHerramientas.EscribirLinea(sb, true, false, 0);                                       
                            } //El reader de datos del empleado
                        }
                        #endregion //IDataReader
                            
                        #region Terminar Archivo
                        // The order matters: close the file, then store it as "txt", and only then
                        // mark the request Terminado. A failure in any step skips the later ones
                        // and lands in the catch.
                        bdPeticion.CambiarEstado(this.CodPeticion, EVROLIN.HG.BD.enumPeticionEstado.Proceso, "Termina Generacion de Archivo");                            
                        prcHerramientas.TerminarGeneracionArchivo();                            
                        #endregion
                            
                        #region Inserar Archivo
                        bdPeticion.CambiarEstado(this.CodPeticion, EVROLIN.HG.BD.enumPeticionEstado.Proceso, "Inserta Archivo");                            
                        // The null last argument and the bArchivoBase flag are passed as they are;
                        // the file is stored under this request's id.
                        this.prcHerramientas.InsertarArchivoPlano(bArchivoBase, this.CodPeticion, "txt", null);                            
                        bdPeticion.CambiarEstado(CodPeticion, EVROLIN.HG.BD.enumPeticionEstado.Terminado, "Archivo Terminado");                            
                        #endregion
                    }
                    finally
                    {
                        // Runs whether the reader loop succeeded or threw, so the command is
                        // released before the connection.
                        if (dcSel != null) dcSel.Dispose();
                    }
                    #endregion

                    #endregion //Generar Archivo
                }
                finally
                {
                    // The connection is disposed even when file generation fails; the outer catch
                    // still runs afterwards.
                    if (cnBD != null) cnBD.Dispose();
                }
            }
            catch (Exception e)
            {
                // Every exception is logged and then stored as the request's Error state with its
                // full text. It is not rethrown, so the caller returns normally either way.
                EVROLIN.HG.Comun.UtilHG.EventoCatch(e);
                bdPeticion.CambiarEstado(CodPeticion, EVROLIN.HG.BD.enumPeticionEstado.Error, e.ToString());
            }
            finally
            {
                // Only closes a connection still reported as open; after the Dispose above it is
                // normally already closed, so this mainly covers paths where Dispose was never
                // reached.
                if (cnBD != null && cnBD.State == ConnectionState.Open) cnBD.Close();
            }
        }
        
        /// <summary>
        /// Must be called before Ejecutar. It copies the flags and request id and marks the request
        /// as in process before parsing the XML. It has no catch, so a failure to deserialize or
        /// cast goes to the caller, leaving the state at "Iniciando...".
        /// </summary>
        public void Inicializar(String ParamXML, Int64 pCodPeticion, Boolean CterEspeciales, Boolean ArchivoBase)
        {
            this.sParamXML = ParamXML;
            this.CodPeticion = pCodPeticion;
            this.bCterEspeciales = CterEspeciales;
            this.bArchivoBase = ArchivoBase;

            this.bdPeticion = new EVROLIN.HG.BD.PeticionBD(this.Motor);
            this.bdPeticion.CambiarEstado(this.CodPeticion, EVROLIN.HG.BD.enumPeticionEstado.Proceso, "Iniciando...");
            // Deserializar returns an object that is cast to PeticionReporte; XML for another type
            // fails the cast here instead of later in Ejecutar.
            this.oPeticionReporte = (EVROLIN.HG.Comun.PeticionReporte)EVROLIN.HG.Comun.Xml.Deserializar(typeof(EVROLIN.HG.Comun.PeticionReporte), ParamXML);
        }
    }
}
