/*
 * Builds a semicolon-separated flat file that lists pensioners, their causante, their resolution
 * and a representative, for one payroll, cost center, range of link numbers and pensioner state.
 * Inicializar must run first: it stores the request code and flags and deserializes the request
 * XML into the object that Ejecutar reads its five positional parameters from. Ejecutar then opens
 * a connection, writes a header line, runs a single SELECT and writes one line per row through
 * HerramientasReportes. At the end it stores the finished file and moves the request through its
 * Proceso, Terminado or Error states.
 */
using System;
using System.Text;
using System.Data;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.BD;

namespace TestPlanosHumano
{
    /// <summary>
    /// Implements IArchivosPLanos over the shared Motor from BaseBD; every helper and command uses
    /// that same Motor.
    /// </summary>
    public class InconcistenciasBeneficiariosP : BaseBD, IArchivosPLanos
    {
        HerramientasReportes prcHerramientas;
        IDbConnection cnBD;
        PeticionBD bdPeticion;
        PeticionReporte oPeticionReporte;
        UtilHG Funcion;
        UtilRptBD Util;
        private long CodPeticion;
        /// <summary>
        /// Both flags are set only in Inicializar. bCterEspeciales turns on special-character
        /// replacement per line, and bArchivoBase is passed to file start and file insert.
        /// </summary>
        private bool bCterEspeciales, bArchivoBase;
        private string sParamXML = "";
        /// <summary>
        /// sSeparador is appended after every column, the last one included, so each line, header
        /// too, ends with ";".
        /// </summary>
        private string sReemplazo = "", sSeparador = ";";

        public InconcistenciasBeneficiariosP(Motor MotorBD)
            : base(MotorBD)
        {
            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
            Funcion = new UtilHG();
            Util = new UtilRptBD(Motor);
        }

        /// <summary>
        /// The argument is ignored and the parameterless Ejecutar does all the work.
        /// </summary>
        public void Ejecutar(object o)
        {
            Ejecutar();
        }

        /// <summary>
        /// Eleven titles in the same order as the SELECT columns and the reader indexes 0 to 10.
        /// Adding or moving a column means changing all three places together.
        /// </summary>
        private string ConstruirEncabezado()
        {
            string sResult = "";
            sResult = "TIPO PRESTACION" + sSeparador;
            sResult = sResult + "DOCUMENTO CAUSANTE" + sSeparador;
            sResult = sResult + "NOMBRES CAUSANTE" + sSeparador;
            sResult = sResult + "NUMERO RESOLUCION" + sSeparador;
            sResult = sResult + "FECHA RESOLUCION" + sSeparador;
            sResult = sResult + "DOCUMENTO BENEFICIARIO" + sSeparador;
            sResult = sResult + "NOMBRES BENEFICIARIO" + sSeparador;
            sResult = sResult + "FECHA NACIMIENTO" + sSeparador;
            sResult = sResult + "TIPO DOCUMENTO REPRESENTANTE" + sSeparador;
            sResult = sResult + "DOCUMENTO REPRESENTANTE" + sSeparador;
            sResult = sResult + "REPRESENTANTE" + sSeparador;
            return sResult;
        }

        /// <summary>
        /// Note the argument order, cost center before payroll code. The caller passes sCentroCosto
        /// then sTipoNomina to match it.
        /// </summary>
        private void PrepararSentencia(IDbCommand dcSel, string centroCosto, string codNomina, string numVinculacionIni, string numVinculacionFin, string codEstadoPensionado)
        {   
            // When CODPENSIONADOTIPO is 1, the linked employee E is the causante and both
            // beneficiary columns are NULL. Any other type takes the causante from E2, reached by
            // LEFT JOINs through the pension named in ENLACEPRINCIPAL, and E becomes the
            // beneficiary. The INNER JOINs on the representative and on CONFIGURACION2_TH under
            // key 'NUMDOC_GALBEDEX' keep only rows whose representative document equals that
            // configuration value. BETWEEN includes both ends of the link-number range.
            dcSel.CommandText = @"SELECT
                TP.TIPOPRESTACION,
                CASE PE.CODPENSIONADOTIPO WHEN 1 THEN E.NUMDOCUMENTO ELSE E2.NUMDOCUMENTO END DOCUMENTO_CAUSANTE,
                CASE PE.CODPENSIONADOTIPO WHEN 1 THEN E.EMPLEADO ELSE E2.EMPLEADO END NOMBRES_CAUSANTE,
                P.NUMERORESOLUCION,
                P.FECHARESOLUCION,
                CASE PE.CODPENSIONADOTIPO WHEN 1 THEN NULL ELSE E.NUMDOCUMENTO END DOCUMENTO_BENEFICIARIO,
                CASE PE.CODPENSIONADOTIPO WHEN 1 THEN NULL ELSE E.EMPLEADO END NOMBRES_BENEFICIARIO,
                EMP.FECHANACIMIENTO,
                PR.CODTIPODOCUMENTO TIPODOCUMENTO_REPRESENTANTE,
                PR.NUMERODOCUMENTO DOCUMENTO_REPRESENTANTE,
                TRIM(TRIM(NVL(PR.NOMBRE1,'')) || ' ' || TRIM(NVL(PR.NOMBRE2,'')) || ' ' || TRIM(NVL(PR.APELLIDO1,'')) || ' ' || TRIM(NVL(PR.APELLIDO2,''))) REPRESENTANTE
                FROM LIQUIDACIONBASE_TCL LB
                INNER JOIN VINCULACION_TPP V ON LB.NUMVINCULACION = V.NUMVINCULACION
                INNER JOIN VINCULACIONDET_TPP VD ON LB.NUMVINCULACION = VD.NUMVINCULACION AND LB.VINCULACIONDET = VD.VINCULACIONDET
                INNER JOIN EMPLEADO_VIPP E ON V.CODEMPLEADO = E.CODEMPLEADO
                INNER JOIN EMPLEADO_TPP EMP ON E.CODEMPLEADO = EMP.CODEMPLEADO
                INNER JOIN PENSIONADO_TPP PE ON V.NUMVINCULACION = PE.NUMVINCULACION
                INNER JOIN PENSION_TPP P ON PE.CODPENSION = P.CODPENSION
                INNER JOIN PENSIONADOREPRESENTANTE_TPP PR ON PE.NUMVINCULACION = PR.NUMVINCULACION
                INNER JOIN CONFIGURACION2_TH C ON C.CODCONFIGURACION = 'NUMDOC_GALBEDEX' AND PR.NUMERODOCUMENTO = C.CONFIGURACION
                INNER JOIN TIPOPRESTACION_TPP TP ON P.CODTIPOPRESTACION = TP.CODTIPOPRESTACION
                LEFT JOIN PENSION_TPP P2 ON P.ENLACEPRINCIPAL = P2.IDENTIFICADOR
                LEFT JOIN PENSIONADO_TPP PE2 ON P2.CODPENSION = PE2.CODPENSION
                LEFT JOIN VINCULACION_TPP V2 ON V2.NUMVINCULACION = PE2.NUMVINCULACION
                LEFT JOIN EMPLEADO_VIPP E2 ON V2.CODEMPLEADO = E2.CODEMPLEADO
                WHERE LB.CODNOMINA = " + Motor.CrearParam(dcSel,"CodNomina")+ " AND VD.CODCENTROCOSTO = "+ Motor.CrearParam(dcSel, "CodCentroCosto") + " " +
                "AND V.NUMVINCULACION BETWEEN " + Motor.CrearParam(dcSel, "NumVinculacionIni") + " AND " + Motor.CrearParam(dcSel, "NumVinculacionFin") + " " +
                "AND PE.CODESTADOPENSIONADO = " + Motor.CrearParam(dcSel, "CodEstadoPensionado");

            // Values are bound by the same names given to CrearParam above, so each name must
            // match exactly. All five are passed as strings.
            Motor.ValorParam(dcSel, "CodNomina", codNomina);
            Motor.ValorParam(dcSel, "CodCentroCosto", centroCosto);
            Motor.ValorParam(dcSel, "NumVinculacionIni", numVinculacionIni);
            Motor.ValorParam(dcSel, "NumVinculacionFin", numVinculacionFin);
            Motor.ValorParam(dcSel, "CodEstadoPensionado", codEstadoPensionado);
        }

        public void Ejecutar()
        {
            string sNombreArchivoNoVacio = "InconcistenciasBeneficiariosP";
            string sNombreArchivoPlano = "InconcistenciasBeneficiariosP";

            StringBuilder sbDatos;
            IDbCommand dcSel;
            IDataReader drSel;
            string sTipoNomina, sCentroCosto, sNumVinculacionIni, sNumVinculacionFin, sCodEstadoPensionado;
            string sEncabezado;
            try
            {
                // Parameters are read by position: 0 payroll, 1 cost center, 2 and 3 the link
                // range, 4 pensioner state. If Inicializar was not called first, oPeticionReporte
                // is null, and the exception lands in the catch below, which marks the request
                // Error.
                sTipoNomina = oPeticionReporte.ResultadoParametro(0).ToString();
                sCentroCosto = oPeticionReporte.ResultadoParametro(1).ToString();
                sNumVinculacionIni = oPeticionReporte.ResultadoParametro(2).ToString();
                sNumVinculacionFin = oPeticionReporte.ResultadoParametro(3).ToString();
                sCodEstadoPensionado = oPeticionReporte.ResultadoParametro(4).ToString();

                using (cnBD = Motor.CrearConnection())
                {
                    cnBD.Open();

                    // The file must be started before the first EscribirLinea, which here is the
                    // header.
                    prcHerramientas.inicializarGeneracionArchivo(sNombreArchivoNoVacio, sNombreArchivoPlano, bArchivoBase);
                    sbDatos = new StringBuilder();

                    sEncabezado = "";
                    sEncabezado = ConstruirEncabezado();
                    sbDatos.Append(sEncabezado);
                    // ReemplazarCaracteresEspeciales returns a builder, so sbDatos is reassigned
                    // and later appends go to whatever builder it returns.
                    if (bCterEspeciales)
                        sbDatos = prcHerramientas.ReemplazarCaracteresEspeciales(sbDatos);
                    // The header is written before the query runs, so a query with no rows still
                    // produces a file holding only the header.
                    prcHerramientas.EscribirLinea(sbDatos, true, false, 0);

                    using (dcSel = Motor.CrearCommand(cnBD))
                    {
                        PrepararSentencia(dcSel, sCentroCosto, sTipoNomina, sNumVinculacionIni, sNumVinculacionFin, sCodEstadoPensionado);
                        using (drSel = dcSel.ExecuteReader())
                        {
                            while (drSel.Read())
                            {
                                // One builder is cleared and reused for every row.
                                sbDatos.Clear();
                                // A NULL column comes back as DBNull, whose ToString is empty. For
                                // a type 1 pensioner, the beneficiary columns therefore appear as
                                // ";;".
                                sbDatos.Append(drSel.GetValue(0).ToString() + sSeparador);//TIPO PRESTACION
                                sbDatos.Append(drSel.GetValue(1).ToString() + sSeparador);//DOCUMENTO CAUSANTE
                                sbDatos.Append(drSel.GetValue(2).ToString() + sSeparador);//NOMBRES CAUSANTE
                                sbDatos.Append(drSel.GetValue(3).ToString() + sSeparador);//NUMERO RESOLUCION
                                sbDatos.Append(drSel.GetValue(4).ToString() + sSeparador);//FECHA RESOLUCION
                                sbDatos.Append(drSel.GetValue(5).ToString() + sSeparador);//DOCUMENTO BENEFICIARIO
                                sbDatos.Append(drSel.GetValue(6).ToString() + sSeparador);//NOMBRES BENEFICIARIO
                                sbDatos.Append(drSel.GetValue(7).ToString() + sSeparador);//FECHA NACIMIENTO
                                sbDatos.Append(drSel.GetValue(8).ToString() + sSeparador);//TIPO DOCUMENTO REPRESENTANTE
                                sbDatos.Append(drSel.GetValue(9).ToString() + sSeparador);//DOCUMENTO REPRESENTANTE
                                sbDatos.Append(drSel.GetValue(10).ToString() + sSeparador);//REPRESENTANTE
                                if (bCterEspeciales)
                                    sbDatos = prcHerramientas.ReemplazarCaracteresEspeciales(sbDatos);

                                prcHerramientas.EscribirLinea(sbDatos, true, false, 0);
                            }// While
                        }//Using
                        // The steps run in a fixed order: close the file, then insert it as "txt"
                        // for this request, and only after that mark it Terminado. A failure in
                        // either step leaves the state at Proceso with the last message until the
                        // catch sets Error.
                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Termina Generacion de Archivo");
                        prcHerramientas.TerminarGeneracionArchivo();
                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Inserta Archivo");
                        prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion,"txt");
                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure, parameter reading included, is logged and stored on the request as
                // Error with the full exception text. It is not rethrown.
                UtilHG.EventoCatch(ex);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
            }
            finally
            {
                // cnBD is a field, so this checks whichever connection was last assigned and
                // closes it only if it is still open.
                if (cnBD != null && cnBD.State == ConnectionState.Open)
                    cnBD.Close();
            }
        }

        /// <summary>
        /// bdPeticion is rebuilt here, and the request is marked Proceso "Iniciando..." before the
        /// XML is deserialized. A deserialization failure therefore throws out of this method,
        /// uncaught here, with the state already at Proceso.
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
    }
}
