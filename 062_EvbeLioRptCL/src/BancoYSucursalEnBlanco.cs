/*
 * Writes a semicolon-separated list of pension payments whose liquidation base has no bank branch.
 * Inicializar stores the flags and deserializes the request XML into a PeticionReporte. Ejecutar
 * reads five parameters from it, opens a connection and writes a header line from
 * ConstruirEncabezado. It then runs the query built by PrepararSentencia, writes one line per
 * result row, finishes and stores the file and marks the request done. Failures are caught and
 * stored as the request's error status.
 */
using System;
using System.Data;
using System.Xml;
using System.Text;
using System.Data.SqlClient;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
namespace EvbeLio.Rpt.CL
{
    /// <summary>
    /// Declared without an access modifier, so it is internal to its assembly.
    /// </summary>
    class BancoYSucursalEnBlanco: BaseBD, IArchivosPLanos
    {
        #region Atributos

        private string sParamXML = "";
        private HerramientasReportes prcHerramientas;
        private IDbConnection cnBD = null;
        private PeticionBD bdPeticion;
        /// <summary>
        /// Filled only by Inicializar. Ejecutar reads every parameter through it, so a call before
        /// Inicializar throws on the first read and ends in the error status.
        /// </summary>
        private PeticionReporte oPeticionReporte;
        private UtilHG Funcion;
        private UtilRptBD Util;
        private long CodPeticion;
        private Boolean bCterEspeciales;
        private Boolean bArchivoBase;
        private string sReemplazo ="";
        /// <summary>
        /// Used for both header and data lines; every field, the last included, is followed by one.
        /// </summary>
        private string sSeparador = ";";

        #endregion
        #region Constructors

        public BancoYSucursalEnBlanco(Motor MotorBD) : base(MotorBD)
        {
            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
            Funcion = new UtilHG();
            Util = new UtilRptBD(Motor);
        }

        #endregion

        #region IArchivosPLanos Members

        public void Ejecutar(object o)
        {
            Ejecutar();
        }

        /// <summary>
        /// Eight column titles in the query's column order, each followed by the separator, so the
        /// header ends with ';' just like each data line.
        /// </summary>
        private string ConstruirEncabezado()
        {
            string sEncabezado = "";

            // encabezados
            sEncabezado = "DOCUMENTO CAUSANTE" + sSeparador;
            sEncabezado += "NOMBRES CAUSANTE" + sSeparador;
            sEncabezado += "DOCUMENTO BENEFICIARIO" + sSeparador;
            sEncabezado += "NOMBRES BENEFICIARIO" + sSeparador;
            sEncabezado += "CUENTA" + sSeparador;
            sEncabezado += "BANCO" + sSeparador;
            sEncabezado += "SUCURSAL" + sSeparador;
            sEncabezado += "PAGO NETO" + sSeparador;

            return sEncabezado;
        }

        /// <summary>
        /// Fills the command text and binds the five values as named parameters, all passed as
        /// strings.
        /// </summary>
        private void PrepararSentencia(IDbCommand dcSel, string centroCosto, string codNomina, string numVinculacionIni,
            string numVinculacionFin, string codEstadoPensionado)
        {
            dcSel.CommandText = @"SELECT
                    CASE PE.CODPENSIONADOTIPO WHEN 1 THEN E.NUMDOCUMENTO ELSE E2.NUMDOCUMENTO END DOCUMENTO_CAUSANTE,
                    CASE PE.CODPENSIONADOTIPO WHEN 1 THEN E.EMPLEADO ELSE E2.EMPLEADO END NOMBRES_CAUSANTE,
                    CASE PE.CODPENSIONADOTIPO WHEN 1 THEN NULL ELSE E.NUMDOCUMENTO END DOCUMENTO_BENEFICIARIO,
                    CASE PE.CODPENSIONADOTIPO WHEN 1 THEN NULL ELSE E.EMPLEADO END NOMBRES_BENEFICIARIO,
                    LB.NUMCUENTA CUENTA,
                    B.BANCO,
                    BS.BANCOSUCURSAL SUCURSAL,
                    SUM(CASE L.TIPOCONCEPTO WHEN 'I' THEN L.VALOR ELSE 0 END) - SUM(CASE L.TIPOCONCEPTO WHEN 'D' THEN L.VALOR ELSE 0 END) PAGO_NETO
                    FROM LIQUIDACIONBASE_TCL LB
                    INNER JOIN LIQUIDACION_TCL L ON LB.NUMVINCULACION = L.NUMVINCULACION AND LB.CODNOMINA = L.CODNOMINA
                    INNER JOIN VINCULACION_TPP V ON LB.NUMVINCULACION = V.NUMVINCULACION
                    INNER JOIN VINCULACIONDET_TPP VD ON LB.NUMVINCULACION = VD.NUMVINCULACION AND LB.VINCULACIONDET = VD.VINCULACIONDET
                    INNER JOIN EMPLEADO_VIPP E ON V.CODEMPLEADO = E.CODEMPLEADO
                    INNER JOIN PENSIONADO_TPP PE ON V.NUMVINCULACION = PE.NUMVINCULACION
                    INNER JOIN PENSION_TPP P ON PE.CODPENSION = P.CODPENSION
                    LEFT JOIN PENSION_TPP P2 ON P.ENLACEPRINCIPAL = P2.IDENTIFICADOR
                    LEFT JOIN PENSIONADO_TPP PE2 ON P2.CODPENSION = PE2.CODPENSION
                    LEFT JOIN VINCULACION_TPP V2 ON V2.NUMVINCULACION = PE2.NUMVINCULACION
                    LEFT JOIN EMPLEADO_VIPP E2 ON V2.CODEMPLEADO = E2.CODEMPLEADO
                    LEFT JOIN BANCO_TH B ON LB.CODBANCO = B.CODBANCO
                    LEFT JOIN BANCOSUCURSAL_TH BS ON LB.CODBANCOSUCURSAL = BS.CODBANCOSUCURSAL
                    LEFT JOIN CUENTATIPO_TPP CT ON LB.TIPOCUENTA = CT.CODCUENTATIPO
                    WHERE L.TIPOCONCEPTO IN ('I', 'D')
                    AND LB.CODBANCOSUCURSAL IS NULL
                    AND VD.CODCENTROCOSTO = " + Motor.CrearParam(dcSel, "CodCentroCosto") + @"
                    AND LB.CODNOMINA = " + Motor.CrearParam(dcSel, "CodNomina") + @"
                    AND V.NUMVINCULACION BETWEEN " + Motor.CrearParam(dcSel, "NumVinculacionIni") + @" AND " +
            Motor.CrearParam(dcSel, "NumVinculacionFin") + @"
                    AND PE.CODESTADOPENSIONADO = " + Motor.CrearParam(dcSel, "CodEstadoPensionado") + @"
                    GROUP BY CASE PE.CODPENSIONADOTIPO WHEN 1 THEN E.NUMDOCUMENTO ELSE E2.NUMDOCUMENTO END,
                    CASE PE.CODPENSIONADOTIPO WHEN 1 THEN E.EMPLEADO ELSE E2.EMPLEADO END,
                    CASE PE.CODPENSIONADOTIPO WHEN 1 THEN NULL ELSE E.NUMDOCUMENTO END,
                    CASE PE.CODPENSIONADOTIPO WHEN 1 THEN NULL ELSE E.EMPLEADO END,
                    LB.NUMCUENTA,B.BANCO,BS.BANCOSUCURSAL";

            Motor.ValorParam(dcSel, "CodCentroCosto", centroCosto);
            Motor.ValorParam(dcSel, "CodNomina", codNomina);
            Motor.ValorParam(dcSel, "NumVinculacionIni", numVinculacionIni);
            Motor.ValorParam(dcSel, "NumVinculacionFin", numVinculacionFin);
            Motor.ValorParam(dcSel, "CodEstadoPensionado", codEstadoPensionado);
        }

        /// <summary>
        /// Parameter positions: 0 cost centre, 1 payroll run, 2 and 3 the first and last
        /// vinculación, 4 the pensioner state code.
        /// </summary>
        public void Ejecutar()
        {
            string sModuloGrp = "BancoYSucursalEnBlanco";
            String sFormat = "BancoYSucursalEnBlanco";
            String sFormatoFecha = "dd/MM/yyyy";
            Decimal Contador = 0;
            Int64 nLinea = 0;
            StringBuilder sLinea;

            try
            {
                string CentroCosto = oPeticionReporte.ResultadoParametro(0).ToString();
                string CodNomina = oPeticionReporte.ResultadoParametro(1).ToString();
                string NumVinculacionIni = oPeticionReporte.ResultadoParametro(2).ToString();
                string NumVinculacionFin = oPeticionReporte.ResultadoParametro(3).ToString();
                string Proceso = oPeticionReporte.ResultadoParametro(4).ToString();

                using (cnBD = Motor.CrearConnection())
                {
                    cnBD.Open();

                    prcHerramientas.inicializarGeneracionArchivo(sModuloGrp, sFormat, bArchivoBase);
                    sLinea = new StringBuilder();
                    string sContenido = "";

                    // encabezado
                    sContenido = ConstruirEncabezado();
                    sLinea.Append(sContenido);
                    if (bCterEspeciales)
                        sLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sLinea);

                    // Passes 0 as the line number on every call and discards the returned value.
                    prcHerramientas.EscribirLinea(sLinea, true, false, 0);

                    using (IDbCommand dcSel = Motor.CrearCommand(cnBD))
                    {
                        PrepararSentencia(dcSel, CentroCosto, CodNomina, NumVinculacionIni, NumVinculacionFin, Proceso);
                        using (IDataReader rdrSel = dcSel.ExecuteReader())
                        {
                            while (rdrSel.Read())
                            {
                                // Each column is written with ToString plus the separator. Nulls,
                                // such as the beneficiary columns of type 1 pensioners and the
                                // branch column, come out as empty fields.
                                sLinea.Clear();
                                sLinea.Append(rdrSel.GetValue(0).ToString() + sSeparador);
                                sLinea.Append(rdrSel.GetValue(1).ToString() + sSeparador);
                                sLinea.Append(rdrSel.GetValue(2).ToString() + sSeparador);
                                sLinea.Append(rdrSel.GetValue(3).ToString() + sSeparador);
                                sLinea.Append(rdrSel.GetValue(4).ToString() + sSeparador);
                                sLinea.Append(rdrSel.GetValue(5).ToString() + sSeparador);
                                sLinea.Append(rdrSel.GetValue(6).ToString() + sSeparador);
                                sLinea.Append(rdrSel.GetValue(7).ToString()+ sSeparador);

                                if (bCterEspeciales)
                                    sLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sLinea);

                                prcHerramientas.EscribirLinea(sLinea, true, false, 0);
                            }
                        }

                        // The status set before each step shows whether closing or storing the
                        // file was under way if that step fails.
                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Termina Generacion de Archivo");
                        prcHerramientas.TerminarGeneracionArchivo();

                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Inserta Archivo");
                        prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "txt", null);

                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is logged and its full text stored as the error status; it is not
                // rethrown.
                UtilHG.EventoCatch(ex);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
            }
            finally
            {
                if (cnBD != null && cnBD.State == ConnectionState.Open) cnBD.Close();
            }

        }

        /// <summary>
        /// Must run before Ejecutar. Xml.Deserializar turns the request XML into the
        /// PeticionReporte that Ejecutar reads its parameters from; nothing here catches, so an
        /// exception from it leaves this method.
        /// </summary>
        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;

            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;

            bdPeticion = new PeticionBD(Motor);
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");

            oPeticionReporte = (PeticionReporte)Xml.Deserializar(typeof(PeticionReporte), ParamXML);

        }

        #endregion
    }
}
