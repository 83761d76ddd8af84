/*
 * Builds the same three-part Banco de Occidente payment file, "01" header, "03" details and "99"
 * trailer, but with Oracle-only SQL and scoped to one area. Parameter 9 selects the area, and
 * ObtenerCuenta maps that value to the company account used in the header. The detail amounts come
 * from the per-area income and deduction view. Inicializar stores the parameter XML and flags and
 * must run before Ejecutar. The finally block of Ejecutar disposes and nulls the connection, the
 * report helper and the request helper. The request's final description combines configuration
 * 6518, the area value and parameter 0.
 */
using System;
using System.Data;
using System.Text;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using System.Xml;

namespace EvbeLio.Rpt.CL
{
    public class ArchivoMaestroBancoOccidenteV4 : BaseBD, IArchivosPLanos
    {
        /// <summary>
        /// Opened in Ejecutar and disposed, then set to null, in its finally block.
        /// </summary>
        IDbConnection _connection;
        HerramientasReportes _herramientasReportes;
        PeticionBD _peticionBD;
        UtilHG _utilHG;

        string _paramXML = "";
        bool _archivoBase = false;
        long _codPeticion = 0;
        bool _cterEspeciales = false;

        public ArchivoMaestroBancoOccidenteV4(Motor motor) : base(motor)
        {
            _herramientasReportes = new HerramientasReportes(motor);
            _peticionBD = new PeticionBD(motor);
            _utilHG = new UtilHG();
        }
        /// <summary>
        /// Must run before Ejecutar. It replaces the constructor's PeticionBD, which Ejecutar's
        /// finally disposes, and sets the request to Proceso with "Iniciando...".
        /// </summary>
        public void Inicializar(string ParamXML, long CodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            _paramXML = ParamXML;
            _codPeticion = CodPeticion;
            _cterEspeciales = CterEspeciales;
            _archivoBase = ArchivoBase;
            _peticionBD = new PeticionBD(Motor);
            _peticionBD.CambiarEstado(_codPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }

        /// <summary>
        /// Reads Param number index under PeticionReporte/Params. Unlike V3 it does not read Cod,
        /// and it returns a blank Valor unchanged as a string before the date check, so a blank "F"
        /// parameter does not reach ParseExact.
        /// </summary>
        private object ResultadoParametro(int index)
        {
            XmlDocument xmlParams = new XmlDocument();
            xmlParams.LoadXml(_paramXML);
            XmlNode xmlRoot = xmlParams.GetElementsByTagName("PeticionReporte")[0];
            XmlNode xmlParam = xmlRoot.SelectSingleNode("Params").SelectNodes("Param")[index];

            string dataType = xmlParam.SelectSingleNode("TipoDato").InnerText.ToString();
            string paramValue = xmlParam.SelectSingleNode("Valor").InnerText;

            if (string.IsNullOrWhiteSpace(paramValue))
                return paramValue;

            // Non-blank date values must match yyyy/MM/dd exactly.
            if (dataType == "F")
                return DateTime.ParseExact(xmlParam.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);

            return xmlParam.SelectSingleNode("Valor").InnerText;
        }

        public void Ejecutar(object o)
        {
            Ejecutar();
        }

        /// <summary>
        /// Errors inside the try set the request to Error: ApplicationException stores only its
        /// Message, and every other exception stores its full text.
        /// </summary>
        public void Ejecutar()
        {
            string sCodProceso = "ArchivoMaestroBancoOccidente";
            string sTipoProceso = "ArchivoMaestroBancoOccidente";
            string sFecha, sSede = "yyyyMMdd";
            string codigoEmpresa;

            decimal cantRegistros = 0;
            decimal totalValor = 0;

            // Configuration 6518 and parameter 0 are read before the try, so a failure here
            // propagates to the caller instead of marking the request as Error.
            string infoDispersion = Motor.LeerConfiguracion(6518, "");
            string tipoDocumento = ResultadoParametro(0).ToString();

            try
            {
                _connection = Motor.CrearConnection();
                _connection.Open();

                // 0. Inicializar archivo
                _herramientasReportes.inicializarGeneracionArchivo(sCodProceso, sTipoProceso, _archivoBase);

                // Variables con las que contamos
                sFecha = DateTime.Parse(ResultadoParametro(5).ToString()).ToString(sSede); //p_FecProceso
                // Parameters 5 to 8 play the same roles as in V3: promise date, company code, a
                // numeric value right-aligned in 12 characters, and a 56-character text field.
                codigoEmpresa = ResultadoParametro(6).ToString();
                decimal cuenta = decimal.Parse(ResultadoParametro(7).ToString());
                string apellido1 = ResultadoParametro(8).ToString();

                string fuenteTipo = ResultadoParametro(9).ToString();
                // The area value is mapped to a company account number; this fails, and the run
                // ends in the catch, when the mapping query returns nothing parseable.
                decimal codigoCuenta = ObtenerCuenta(fuenteTipo);

                // For example, a 6518 value of "Dispersion", area "A1" and parameter 0 "15" give
                // "Dispersion A1(15)".
                infoDispersion = $"{infoDispersion} {fuenteTipo}({tipoDocumento})";

                StringBuilder strTxt = new StringBuilder();

                // Enlistando cuenta
                {
                    using (IDbCommand cmdCabecera = Motor.CrearCommand(_connection))
                    {
                        // Oracle-only header query: the BANCOSEMPRESA_TCL row must match both the
                        // bank configured under 6109 and the account from ObtenerCuenta. That
                        // account is written directly into the SQL as a decimal. If nothing
                        // matches, no header is written.
                        cmdCabecera.CommandText = @" 
                            SELECT 
                            TO_CHAR(TO_DATE(TO_CHAR(SYSDATE, 'YYYYMMDD'), 'YYYYMMDD'), 'YYYYMMDD') FECHA,
                            (CASE WHEN EXISTS(SELECT 1 FROM BANCOSEMPRESA_TCL WHERE CODBANCO = (SELECT CONFIGURACION_FRH(6109) FROM DUAL)) THEN TO_CHAR(BEM.CUENTA) ELSE '0' END) AS NUMEROCUENTA,
                            TO_CHAR(TO_DATE(TO_CHAR(SYSDATE, 'HH24MISS'), 'HH24MISS'), 'HH24MISS') HORA
                            FROM PERSONAJURIDICA_TPP P
                            INNER JOIN TERCEROS_TCL T ON T.CODTERCERO = P.CODTERCERO, 
                            BANCOSEMPRESA_TCL BEM
                            WHERE P.CODPERSONAJURIDICA = 1
                            AND BEM.CODBANCO = (SELECT CONFIGURACION_FRH(6109) FROM DUAL) AND BEM.CUENTA = " + codigoCuenta;

                        using (IDataReader drDato = cmdCabecera.ExecuteReader())
                        {
                            while (drDato.Read())
                            {
                                strTxt.Clear();
                                strTxt.Append("01"); // Cod de identificación del registro
                                strTxt.Append(drDato.GetValue(0).ToString()); // Fecha de Proceso en formato AAAAMMDD
                                strTxt.Append(_utilHG.RPad(drDato.GetValue(1).ToString(), 16, ' ')); // Numero de cuenta
                                // Each header row advances the day's file counter; see
                                // ValidarSecuenciaArchivo.
                                strTxt.Append(_utilHG.LPad(ValidarSecuenciaArchivo().ToString(), 6, '0')); //Consecutivo De Archivos
                                strTxt.Append(_utilHG.LPad("0", 6, '0')); // Número de cheques automáticos
                                strTxt.Append(_utilHG.LPad("0", 4, '0')); // Número de nominas
                                strTxt.Append(_utilHG.LPad("0", 4, '0')); // Número de proveedores
                                strTxt.Append(drDato.GetValue(0).ToString()); // Fecha de Aplicación del proceso AAAAMMDD
                                strTxt.Append(drDato.GetValue(2).ToString());
                                // The header is 215 characters, as in V3.
                                strTxt.Append(_utilHG.RPad("2", 155, ' '));
                                if (_cterEspeciales)
                                    strTxt = _herramientasReportes.ReemplazarCaracteresEspeciales(strTxt);

                                _herramientasReportes.EscribirLinea(strTxt, true, false, 0);
                            }
                        }
                    }
                }

                using (IDbCommand cmdDato = Motor.CrearCommand(_connection))
                {
                    // Same shape as the V3 detail query, but it reads
                    // SUMINGRESOSEGRESOSXAREA_VICL, keeps only rows of the requested area, and
                    // uses CONCAT and unqualified function names.
                    cmdDato.CommandText = @"
                            SELECT
                            E.CODEMPLEADO,
                            E.NUMDOCUMENTO,
                            ALIASNUMERO_FRH('ARCMAEOCCTIPODOC',E.CODTIPODOCUMENTO),
                            EV.APELLIDO1,
                            EV.APELLIDO2,
                            EV.NOMBRE1,
                            EV.NOMBRE2,
                            EV.EMPLEADO,
                            B.CODSUPERBANCARIA,
                            ALIASNUMERO_FRH('ARCMAEOCCTIPOCUEN',LB.TIPOCUENTA),
                            LB.NUMCUENTA,
                            SUM(S.SUMAINGRESOS),
                            SUM(S.SUMAEGRESOS),
                            (CASE WHEN LB.CODBANCO = CONFIGURACION_FRH(6109) THEN 2 ELSE 3 END) FORMAPAGO
                            FROM
                            EMPLEADO_TPP E,
                            EMPLEADO_VIPP EV,
                            VINCULACION_TPP V,
                            VINCULACIONDET_TPP VD,
                            LIQUIDACIONBASE_TCL LB INNER JOIN BANCO_TH B ON B.CODBANCO=LB.CODBANCO,
                            SUMINGRESOSEGRESOSXAREA_VICL S
                            WHERE
                            VD.NUMVINCULACION=LB.NUMVINCULACION
                            AND VD.VINCULACIONDET=LB.VINCULACIONDET
                            AND V.NUMVINCULACION=LB.NUMVINCULACION
                            AND E.CODEMPLEADO=V.CODEMPLEADO
                            AND EV.CODEMPLEADO = E.CODEMPLEADO
                            AND S.CODNOMINA=LB.CODNOMINA
                            AND S.NUMVINCULACION=LB.NUMVINCULACION
                            AND LB.CODNOMINA=" + Motor.CrearParam(cmdDato, "Liquidacion") + @"
                            AND VD.CODCENTROCOSTO LIKE CONCAT(" + Motor.CrearParam(cmdDato, "CentroCosto") + @",'%')
                            AND EXISTS(
                                SELECT 'X' FROM ESQUEMAGRUPODET_TCL EG,GRUPOPROCEDENCIADET_TCL GP,BANCOGRUPODET_TCL BG
                                WHERE EG.CODESQUEMA=VD.CODESQUEMA AND GP.CODPROCEDENCIA=S.CODPROCEDENCIA AND BG.CODBANCO=LB.CODBANCO
                                AND EG.CODESQUEMAGRUPO=" + Motor.CrearParam(cmdDato, "Esquemas") + @"
                                AND GP.CODGRUPOPROCEDENCIA=" + Motor.CrearParam(cmdDato, "Procedencias") + @"
                                AND BG.CODBANCOGRUPO=" + Motor.CrearParam(cmdDato, "BancoGrupo") + @"
                            )
                            AND S.AREA = " + Motor.CrearParam(cmdDato, "Area") + @"
                            GROUP BY
                            E.CODEMPLEADO,
                            E.NUMDOCUMENTO,
                            E.CODTIPODOCUMENTO,
                            EV.APELLIDO1,
                            EV.APELLIDO2,
                            EV.NOMBRE1,
                            EV.NOMBRE2,
                            EV.EMPLEADO,
                            B.CODSUPERBANCARIA,
                            LB.TIPOCUENTA,
                            LB.NUMCUENTA,
                            LB.CODBANCO";

                    Motor.ValorParam(cmdDato, "Liquidacion", ResultadoParametro(0));
                    Motor.ValorParam(cmdDato, "Esquemas", ResultadoParametro(1));
                    Motor.ValorParam(cmdDato, "Procedencias", ResultadoParametro(2));
                    Motor.ValorParam(cmdDato, "CentroCosto", ResultadoParametro(3));
                    Motor.ValorParam(cmdDato, "BancoGrupo", ResultadoParametro(4));
                    // Parameter 9 serves both as the area filter here and as the ObtenerCuenta
                    // input above.
                    Motor.ValorParam(cmdDato, "Area", ResultadoParametro(9));

                    using (IDataReader drDato = cmdDato.ExecuteReader())
                    {
                        string codigoBancoOrigen = Motor.LeerConfiguracion(6107, "0");
                        string cuentaOrigen = Motor.LeerConfiguracion(6106, "0");
                        while (drDato.Read())
                        {
                            cantRegistros += 1;
                            // Income minus deductions, truncated toward zero; 900.99 - 100.50 =
                            // 800.49 is written as 800.
                            decimal valor = decimal.Parse(drDato.GetValue(11).ToString()) - decimal.Parse(drDato.GetValue(12).ToString());
                            valor = Decimal.Truncate(valor);
                            totalValor += valor;

                            strTxt.Clear();

                            strTxt.Append("03"); // Identificador
                            strTxt.Append(_utilHG.RPad(codigoEmpresa, 16, ' ')); // Código Empresa
                            strTxt.Append(sFecha); // Fecha Promesa Pago
                            strTxt.Append(drDato.GetValue(13).ToString()); // Forma de Pago
                            // The truncated whole amount goes into 18 zero-padded digits followed
                            // by "00".
                            strTxt.Append(_utilHG.LPad(long.Parse(valor.ToString()).ToString(), 18, '0') + "00");  // Valor Programado
                            strTxt.Append(_utilHG.RPad(drDato.GetValue(2).ToString(), 1, ' ')); // Tipo Documento
                            strTxt.Append(_utilHG.RPad(drDato.GetValue(1).ToString(), 14, ' ')); // Identificacion   
                            strTxt.Append(_utilHG.RPad(drDato.GetValue(7).ToString(), 30, ' ')); // Nombre o Razon Social             
                            strTxt.Append(_utilHG.LPad(drDato.GetValue(8).ToString(), 4, '0')); // Codigo Banco            
                            strTxt.Append(_utilHG.RPad(drDato.GetValue(9).ToString(), 1, ' ')); // Tipo Cuenta
                            // The account field is 16 characters here (20 in V3), and the filler
                            // below is 10 (6 in V3), so the detail still totals 215.
                            strTxt.Append(_utilHG.RPad(drDato.GetValue(10).ToString(), 16, ' ')); // Número Cuenta
                            strTxt.Append(_utilHG.LPad(cuenta.ToString(), 12, ' '));
                            strTxt.Append("TR");
                            strTxt.Append(_utilHG.LPad(codigoBancoOrigen, 3, '0'));
                            strTxt.Append("DM");
                            strTxt.Append(_utilHG.RPad(cuentaOrigen, 17, ' '));
                            strTxt.Append(_utilHG.RPad(apellido1, 56, ' '));
                            strTxt.Append(_utilHG.RPad("", 10, ' '));

                            if (_cterEspeciales)
                                strTxt = _herramientasReportes.ReemplazarCaracteresEspeciales(strTxt);

                            _herramientasReportes.EscribirLinea(strTxt, true, false, 0);
                        }
                    }
                }

                // Counts and total are final once the detail reader has been consumed.
                strTxt.Clear();

                strTxt.Append("99"); // Cuenta Cotrol de Cuenta Cheques
                // Header and trailer are included: 4 details give 00006.
                strTxt.Append(_utilHG.LPad((cantRegistros + 2).ToString(), 5, '0'));
                strTxt.Append(_utilHG.LPad("", 5, '0')); // Cuenta Control de Pagos por Credito CTA
                strTxt.Append(_utilHG.LPad(cantRegistros.ToString(), 5, '0')); // Cuenta control de Pagos por Credito Div
                strTxt.Append(_utilHG.LPad(long.Parse(totalValor.ToString()).ToString(), 18, '0') + "00");  // Valor Sumatorio de Pagos
                strTxt.Append(_utilHG.LPad("", 5, '0')); // Cuenta Control de Pagos Efectivo CTA
                strTxt.Append(_utilHG.LPad("", 5, '0')); // Cuenta Control de Pagos Efectivo Div
                strTxt.Append(_utilHG.LPad("", 18, '0') + "00"); // Valor Total de Pagos Efectivo
                strTxt.Append(_utilHG.RPad("", 148, ' '));

                if (_cterEspeciales)
                    strTxt = _herramientasReportes.ReemplazarCaracteresEspeciales(strTxt);

                // Only the trailer passes true as the third argument.
                _herramientasReportes.EscribirLinea(strTxt, true, true, 0);
                _peticionBD.CambiarEstado(_codPeticion, enumPeticionEstado.Proceso, "Termina Generacion de Archivo");

                _herramientasReportes.TerminarGeneracionArchivo();

                _peticionBD.CambiarEstado(_codPeticion, enumPeticionEstado.Proceso, "Inserta Archivo");

                _herramientasReportes.InsertarArchivoPlano(_archivoBase, _codPeticion, "TXT");

                _peticionBD.CambiarEstado(_codPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                // Stores the combined dispersion text instead of V3's fixed description.
                _peticionBD.ActualizarPeticion(_codPeticion, infoDispersion);
            }
            catch (ApplicationException ex)
            {
                UtilHG.EventoCatch(ex);
                _peticionBD.CambiarEstado(_codPeticion, enumPeticionEstado.Error, ex.Message);
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                _peticionBD.CambiarEstado(_codPeticion, enumPeticionEstado.Error, ex.ToString());
            }
            finally
            {
                // Cleanup runs on success and on error; afterwards _herramientasReportes and
                // _peticionBD are null, and only _peticionBD is recreated, by Inicializar.
                if (_connection != null)
                {
                    if (_connection.State == ConnectionState.Open)
                        _connection.Close();
                    _connection.Dispose();
                }
                _connection = null;
                _herramientasReportes.Dispose();
                _herramientasReportes = null;
                _peticionBD.Dispose();
                _peticionBD = null;
            }
        }

        /// <summary>
        /// Looks up CODSALIDA in alias table OCCARCCUENTA for the given input value, keeping only
        /// values that exist as an account of the bank configured under 6109. The scalar is parsed
        /// as a decimal.
        /// </summary>
        public decimal ObtenerCuenta(string fuenteTipo)
        {
            using (IDbConnection connection = Motor.CrearConnection())
            using (IDbCommand cmd = Motor.CrearCommand(connection))
            {
                cmd.CommandText = @"  SELECT
                                         CODSALIDA
                                         FROM aliasnumerodet_th ad
                                         INNER JOIN BANCOSEMPRESA_TCL be ON be.cuenta = ad.codsalida
                                         WHERE codaliasnumero = 'OCCARCCUENTA'
                                         AND codentrada = " + Motor.CrearParam(cmd, "fuenteTipo") + @"
                                         AND be.codbanco = (SELECT CONFIGURACION_FRH(6109) FROM DUAL)";
                Motor.ValorParam(cmd, "fuenteTipo", fuenteTipo);
                return decimal.Parse(Motor.LeerEscalar(cmd, 0).ToString());
            }
        }

        /// <summary>
        /// Same daily counter as V3: when the day of the month stored in ARCMAEBANOCC1 differs from
        /// today, it is updated and ARCMAEBANOCC2 is reset to 0 before its value is read.
        /// </summary>
        public decimal ValidarSecuenciaArchivo()
        {
            DateTime fechaActual = DateTime.Now;

            //Se valida si ya hay un archivo con la misma secuencia
            if (fechaActual.Day != int.Parse(Motor.LeerEscalar(@"SELECT SECUENCIA FROM SECUENCIA_TH WHERE CODSECUENCIA='ARCMAEBANOCC1'", "0").ToString()))
            {
                // Today's day is written into the UPDATE text, and ARCMAEBANOCC2 is zeroed before
                // its value is read below.
                Motor.LeerEscalar(@"UPDATE SECUENCIA_TH SET SECUENCIA=" + fechaActual.Day.ToString() + " WHERE CODSECUENCIA='ARCMAEBANOCC1'");
                Motor.LeerEscalar(@"UPDATE SECUENCIA_TH SET SECUENCIA=0 WHERE CODSECUENCIA='ARCMAEBANOCC2'");

                return decimal.Parse(Motor.ValorSecuencia("ARCMAEBANOCC2").ToString());
            }
            else
            {
                return decimal.Parse(Motor.ValorSecuencia("ARCMAEBANOCC2").ToString());
            }
        }
    }
}
