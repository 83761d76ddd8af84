/*
 * Builds a fixed-width beneficiary registration file for payroll employees. It reads the company
 * identity and its account at the configured bank once. It then writes one detail line per active
 * employee who has a payroll account in the requested cost center. Inicializar must run before
 * Ejecutar, because it stores the request XML, the request code and the flags that Ejecutar reads.
 * Ejecutar updates the request status through PeticionBD at each stage and passes every line to
 * HerramientasReportes, which starts, writes, finishes and stores the file. An exception before
 * the insert step skips the rest and leaves the request in Error.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Xml;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;

namespace EvbeLio.Rpt.CL
{
    public class ArchivoBeneficiarioBancoDaviviendaV2 : BaseBD, IArchivosPLanos
    {
        private HerramientasReportes prcHerramientas;
        /// <summary>
        /// Assigned by the using block in Ejecutar, so the finally block can still reach it after
        /// an exception.
        /// </summary>
        private IDbConnection cnBD;
        private PeticionBD bdPeticion;
        private UtilHG Funcion;       
        /// <summary>
        /// The request whose status every stage updates; only Inicializar sets it.
        /// </summary>
        private Int64 CodPeticion;

        /// <summary>
        /// When true, each line goes through special character replacement before it is written.
        /// </summary>
        private bool bCterEspeciales;
        /// <summary>
        /// Passed both when the file is started and when it is inserted.
        /// </summary>
        private bool bArchivoBase;
        /// <summary>
        /// Request XML that ResultadoParametro parses again on every call.
        /// </summary>
        private String sParamXML = "";
        /// <summary>
        /// Detail row counter shown in status messages. Ejecutar does not reset it, so a second run
        /// on the same instance continues from the previous count.
        /// </summary>
        private decimal dFila = 0;

        /// <summary>
        /// The PeticionBD created here is replaced by the one Inicializar creates.
        /// </summary>
        public ArchivoBeneficiarioBancoDaviviendaV2(Motor MotorBD)
            : base(MotorBD)
        {
            prcHerramientas = new HerramientasReportes(this.Motor);
            bdPeticion = new PeticionBD(Motor);
            Funcion = new UtilHG();
        }

        /// <summary>
        /// The argument is ignored; this overload runs the same generation as Ejecutar().
        /// </summary>
        public void Ejecutar(Object o)
        {
            Ejecutar();
        }
        public void Ejecutar()
        {
            // Code and name handed to inicializarGeneracionArchivo, which must run before any line
            // is written.
            String sCodigoGenerador = "ArchivoBeneficiarioBancoDaviviendaV2";
            string sNombreGenerador = "ArchivoBeneficiarioBancoDaviviendaV2";

            System.Text.StringBuilder sbDetalle = new System.Text.StringBuilder();

            // These header values keep their defaults when the header query returns no row, and
            // every detail line then carries 0 in those fields and an empty type.
            decimal NitEmpresa;
            NitEmpresa = 0;
            decimal nRazSocNomRemitente;
            nRazSocNomRemitente = 0;

            string sTipoNit = "";
            string sContratoEspecial = "";
            int secuencia = 0;

            try
            {
                using (cnBD = this.Motor.CrearConnection())
                {
                    cnBD.Open();
                    this.prcHerramientas.inicializarGeneracionArchivo(sCodigoGenerador, sNombreGenerador, bArchivoBase);
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso");
                    using (var cmdEncabezado = this.Motor.CrearCommand(cnBD))
                    {
                        // Crosses company 1 with its bank rows for the configured bank code. Each
                        // CASE returns the company account type and number when such a bank row
                        // exists and '0' otherwise. The bank code column is the constant 23 or 0.
                        cmdEncabezado.CommandText =
                                                    @"SELECT 
                                                        CONCAT(P.NitPersonaJuridica, P.DigitoVerificacion) IDORIGINADOR,
                                                        (CASE WHEN EXISTS(SELECT 1 FROM BANCOSEMPRESA_TCL WHERE CODBANCO = (SELECT CONFIGURACION_FRH(6121) FROM DUAL)) THEN TO_CHAR(AliasNumero_FRTH('BANDAVTIPOCUENTA',BEm.Tipocuenta)) ELSE '0' END) AS TipoCuenta,
                                                        (CASE WHEN EXISTS(SELECT 1 FROM BANCOSEMPRESA_TCL WHERE CODBANCO = (SELECT CONFIGURACION_FRH(6121) FROM DUAL)) THEN TO_CHAR(BEm.Cuenta) ELSE '0' END) AS NumeroCuenta,
                                                        (CASE WHEN EXISTS(SELECT 1 FROM BANCOSEMPRESA_TCL WHERE CODBANCO = (SELECT CONFIGURACION_FRH(6121) FROM DUAL)) THEN 23 ELSE 0 END) CODIGOBANCO,
                                                        P.PersonaJuridica
                                                    FROM
                                                        PersonaJuridica_TPP P, 
                                                        BancosEmpresa_TCL BEm
                                                    WHERE
                                                        P.CodPersonaJuridica = 1
                                                        AND BEm.CodBanco = (SELECT CONFIGURACION_FRH(6121) FROM DUAL)";

                        using (IDataReader drEncabezado = cmdEncabezado.ExecuteReader())
                        {
                            // When there are several rows, each one overwrites the values, so the
                            // last row read wins.
                            while (drEncabezado.Read())
                            {
                                // Spaces are removed before parsing, so NIT 800100200 with check
                                // digit 3 gives 8001002003. A value that is not numeric makes
                                // decimal.Parse throw, which ends the run in Error.
                                string sNitEmpresa = drEncabezado.GetValue(0).ToString().Replace(" ", "");
                                NitEmpresa = decimal.Parse(sNitEmpresa);
                                // Column 1 is the company account type, whatever the variable name
                                // says.
                                sTipoNit = drEncabezado.GetValue(1).ToString();
                                // Column 2 is the company account number. It is parsed as decimal,
                                // so leading zeros are dropped before the line pads it again with
                                // zeros.
                                nRazSocNomRemitente = decimal.Parse(drEncabezado.GetValue(2).ToString());
                                sContratoEspecial = drEncabezado.GetValue(4).ToString();
                            }
                        }
                    }

                    using (var cmd = this.Motor.CrearCommand(cnBD))
                    {
                        // Selects employees with a payroll account (CUENTANOMINA = 1), their most
                        // recent active hiring record, its detail of type 2, and the bank of the
                        // account. JUSTIFICACION is '1' for an account at the configured bank and
                        // '2' for another bank. The cost center matches as a prefix, so '01'
                        // matches '01', '010' and '0123'.
                        cmd.CommandText = @"Select
                                                     2 TIPOREGISTRO,
                                                     EV.EMPLEADO NOMBRE,
                                                     EV.NumDocumento,
                                                     AliasNumero_FRTH('BANDAVTIPODOC', TO_CHAR(e.CodTipoDocumento)) TIPOIDENTIFICACION,
                                                     (CASE WHEN(IB.NUMCUENTA != '' OR IB.NUMCUENTA IS NOT NULL) THEN(CASE WHEN IB.CODBANCO = (SELECT CONFIGURACION_FRH(6121) FROM DUAL) THEN '1' ELSE '2' END)  ELSE '0' END) AS JUSTIFICACION,
                                                     IB.NUMCUENTA,
                                                     AliasNumero_FRTH('BANDAVTIPOCUENTA', IB.CODCUENTATIPO) TIPOCUENTA,
                                                     (SELECT CODSUPERBANCARIA  FROM  BANCO_TH   WHERE CODBANCO=" + this.Motor.Sql.Owner() + "CONFIGURACION_FRH(6121)) AS CODBANCO, " +
                                                   @"
                                                     (CASE WHEN (CONFIGURACION_FRH(1163) IS NOT NULL) THEN CONFIGURACION_FRH(1163) ELSE  '1000000000' END) VALORMAXIMO,
                                                     1 TIPOAVISO,
                                                     TO_CHAR(TO_DATE(TO_CHAR(sysdate, 'YYYYMMDD'), 'YYYYMMDD'), 'YYYYMMDD') FECHACREACION,
                                                     TO_CHAR(TO_DATE(TO_CHAR(sysdate, 'YYYYMMDD'), 'YYYYMMDD'), 'YYYYMMDD') FECHAMODIFICACION,
                                                     --NO VA FAX, CIUDAD E INDICATIVO
                                                     E.EMAIL EMAIL1,
                                                     E.MOVIL CELULAR1,
                                                     E.TELEFONO TELEFONO1,
                                                     BAT.CODSUPERBANCARIA
                                                     From
                                                     Empleado_VIPP ev
                                                     INNER JOIN EMPLEADO_TPP E ON E.CODEMPLEADO = EV.CODEMPLEADO
                                                     INNER JOIN INFORMACIONBANCARIA_TPP IB ON IB.CODEMPLEADO = EV.CODEMPLEADO AND IB.CUENTANOMINA = 1
                                                     INNER JOIN vinculacion_tpp v ON v.CODEMPLEADO=ib.CODEMPLEADO and v.CODVINCULACIONESTADO=1 AND V.FECHAINGRESOEMPRESA=(SELECT MAX(V2.FECHAINGRESOEMPRESA) FROM VINCULACION_TPP V2 WHERE V2.CODEMPLEADO=E.CODEMPLEADO AND V2.CODVINCULACIONESTADO=1)
                                                     INNER JOIN VINCULACIONDET_TPP VD ON VD.NUMVINCULACION = V.NUMVINCULACION AND VD.TIPOREG = 2
                                                     INNER JOIN BANCO_TH BAT ON BAT.CODBANCO=IB.CODBANCO
                                                     Where
                                                     vd.CodCentroCosto like CONCAT(" + Motor.CrearParam(cmd, "CentroCosto") + ", '%')";

                        // Both parameters must have TipoDato F, or the cast to DateTime throws.
                        DateTime fechaInicio = (DateTime)ResultadoParametro(1);
                        DateTime fechaFin = (DateTime)ResultadoParametro(2);

                        // The account start-date filter is added when neither date is in month 1,
                        // or when both years are 2019 or later. For example, a start in month 1 of
                        // year 2018 fails both tests, so no date filter applies and every account
                        // in the cost center is listed.
                        if (fechaInicio.Month != 1 && fechaFin.Month != 1)
                        {
                            // The placeholders are created inside the text and given their values
                            // right after.
                            cmd.CommandText += "AND " + Motor.Sql.TruncDate("IB.FECHAINI") + " BETWEEN " + Motor.CrearParam(cmd, "FechaIni") + " AND " + Motor.CrearParam(cmd, "FechaFin");
                            Motor.ValorParam(cmd, "FechaIni", ResultadoParametro(1));
                            Motor.ValorParam(cmd, "FechaFin", ResultadoParametro(2));
                        }
                        else if (fechaInicio.Year >= 2019 && fechaFin.Year >= 2019)
                        {
                            cmd.CommandText += "AND " + Motor.Sql.TruncDate("IB.FECHAINI") + " BETWEEN " + Motor.CrearParam(cmd, "FechaIni") + " AND " + Motor.CrearParam(cmd, "FechaFin");
                            Motor.ValorParam(cmd, "FechaIni", ResultadoParametro(1));
                            Motor.ValorParam(cmd, "FechaFin", ResultadoParametro(2));
                        }

                        // CentroCosto's placeholder already exists in the query text; its value is
                        // set here, before execution.
                        Motor.ValorParam(cmd, "CentroCosto", ResultadoParametro(0));
                        using (IDataReader drGeneral = cmd.ExecuteReader())
                        {
                            while (drGeneral.Read())
                            {
                                // The buffer is shared across rows, so it is emptied first to hold
                                // only this employee.
                                sbDetalle.Clear();
                                this.dFila += 1;
                                this.bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + this.dFila.ToString());

                                //DETALLE
                                sbDetalle.Append(Funcion.LPad(NitEmpresa.ToString(), 10, ' '));
                                // After the company NIT (10 characters, padded with spaces) the
                                // line continues: company account type (2), company account (16),
                                // employee account type (2), employee account (16), bank code (4),
                                // name (100, padded right), document type (2), document number
                                // (10) and maximum value (18). That totals 180 characters when
                                // every field fits.
                                sbDetalle.Append(Funcion.LPad(sTipoNit, 2, '0'));
                                sbDetalle.Append(Funcion.LPad(nRazSocNomRemitente.ToString(), 16, '0'));
                                sbDetalle.Append(Funcion.LPad(drGeneral.GetValue(6).ToString(), 2, '0'));
                                // A JUSTIFICACION of 0, 1 or 2 appends the employee account padded
                                // to 16 characters. Any other number appends nothing and shortens
                                // the line. A value that is not numeric throws.
                                switch (decimal.Parse(drGeneral.GetValue(4).ToString()))
                                {
                                    case 0:
                                        sbDetalle.Append(Funcion.LPad(drGeneral.GetValue(5).ToString(), 16, '0'));
                                        break;
                                    case 1:
                                        sbDetalle.Append(Funcion.LPad(drGeneral.GetValue(5).ToString(), 16, '0'));
                                        break;
                                    case 2:
                                        sbDetalle.Append(Funcion.LPad(drGeneral.GetValue(5).ToString(), 16, '0'));
                                        break;
                                }
                                // Column 15 is the CODSUPERBANCARIA of the employee's own bank,
                                // not the CODBANCO in column 7.
                                sbDetalle.Append(Funcion.LPad(drGeneral.GetValue(15).ToString(), 4, '0'));
                                sbDetalle.Append(Funcion.RPad(drGeneral.GetValue(1).ToString(), 100, ' '));
                                sbDetalle.Append(Funcion.LPad(drGeneral.GetValue(3).ToString(), 2, '0'));
                                sbDetalle.Append(Funcion.LPad(drGeneral.GetValue(2).ToString(), 10, '0'));
                                // Two zeros are appended before padding: the default 1000000000
                                // becomes 100000000000 and then 000000100000000000.
                                sbDetalle.Append(Funcion.LPad(drGeneral.GetValue(8).ToString() + "00", 18, '0'));
                                // Replacement runs on the finished line, so it covers every field.
                                if (this.bCterEspeciales) 
                                    sbDetalle = this.prcHerramientas.ReemplazarCaracteresEspeciales(sbDetalle);

                                // The same reader row is given to GenerarNodoGuia before its line
                                // is written.
                                this.prcHerramientas.GenerarNodoGuia(drGeneral);
                                this.prcHerramientas.EscribirLinea(sbDetalle, true, false, 0);
                            }
                        }
                    }

                    // The file is finished before it is inserted, and the request is marked
                    // Terminado only after the insert succeeds.
                    this.bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Termina Generacion de Archivo");
                    this.prcHerramientas.TerminarGeneracionArchivo();
                    this.bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Inserta Archivo");
                    this.prcHerramientas.InsertarArchivoPlano(this.bArchivoBase, this.CodPeticion, "TXT");
                    this.bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                }
            }
            catch (Exception ex)
            {
                // The failure is logged and its full text is stored as the request's Error status.
                // No later step runs.
                UtilHG.EventoCatch(ex);
                this.bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
            }
            finally
            {
                // The using block already disposes the connection; this closes it only if it is
                // still open.
                if (this.cnBD != null && this.cnBD.State == ConnectionState.Open)
                    this.cnBD.Close();
            }
        }

        /// <summary>
        /// Stores the request XML, request code and flags that Ejecutar reads, and creates a new
        /// PeticionBD that marks the request as starting. Call it before Ejecutar.
        /// </summary>
        public void Inicializar(string ParamXML, Int64 pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            CterEspeciales = CterEspeciales;
            ArchivoBase = ArchivoBase;
            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;

            bdPeticion = new PeticionBD(Motor);
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }

        /// <summary>
        /// Parses the whole XML on every call and returns the Valor of the zero-based iIndex-th
        /// Param under the first PeticionReporte's Params node. Index 0 is the cost center, and 1
        /// and 2 are the date range. TipoDato F gives a DateTime read as yyyy/MM/dd; any other type
        /// gives the text. An index past the last Param, or a missing child node, throws.
        /// </summary>
        private object ResultadoParametro(int iIndex)
        {
            decimal cod;
            object valor;
            string tipodata;

            XmlDocument oXML = new XmlDocument();
            oXML.LoadXml(sParamXML);
            XmlNode oPeticionReporte = oXML.GetElementsByTagName("PeticionReporte")[0];
            XmlNode oParametro = oPeticionReporte.SelectSingleNode("Params").SelectNodes("Param")[iIndex];

            // Cod must parse as a number or the call throws, even though its value is not
            // returned.
            cod = decimal.Parse(oParametro.SelectSingleNode("Cod").InnerText);

            tipodata = oParametro.SelectSingleNode("TipoDato").InnerText.ToString();

            if (tipodata == "F")
                valor = DateTime.ParseExact(oParametro.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                valor = oParametro.SelectSingleNode("Valor").InnerText.ToString();

            return valor;
        }
    }
}
