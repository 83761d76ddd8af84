/*
 * Generates a fixed-width payment flat file for Banco de Occidente from a payroll liquidation and
 * records it against a report request. Inicializar must run first, because it stores the parameter
 * XML, the request code and the special-character and base-file flags. Ejecutar then reads
 * parameters by position through ResultadoParametro and writes a "01" header from the company's
 * bank account. It writes one "03" detail per employee account and a "99" trailer with counts and
 * totals, all through HerramientasReportes. The header's file sequence comes from
 * ValidarSecuenciaArchivo, which restarts a counter when the day of the month changes.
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
    /// <summary>
    /// Every record built here is 215 characters wide when each value fits its field width, and the
    /// request state in PeticionBD is advanced at each stage.
    /// </summary>
    public class ArchivoMaestroBancoOccidenteV3 : BaseBD, IArchivosPLanos
    {
        HerramientasReportes prcHerramientas;
        /// <summary>
        /// Kept as a field rather than a local so the finally block in Ejecutar can still reach it
        /// after an exception and close it if it is open.
        /// </summary>
        IDbConnection cnBD;
        PeticionBD bdPeticion;

        UtilHG Funcion;
        UtilRptBD Util;

        /// <summary>
        /// Request whose state is changed at each stage; it is only set by Inicializar, so Ejecutar
        /// before Inicializar reports against code 0.
        /// </summary>
        long CodPeticion;
        /// <summary>
        /// When true, each header, detail and trailer record passes through
        /// ReemplazarCaracteresEspeciales before it is written.
        /// </summary>
        bool bCterEspeciales;
        bool bArchivoBase;

        /// <summary>
        /// ResultadoParametro parses this again on every call; while it is still the empty string,
        /// LoadXml throws.
        /// </summary>
        string sParamXML = "";

        public ArchivoMaestroBancoOccidenteV3(Motor MotorBD) : base(MotorBD)
        {
            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
            Funcion = new UtilHG();
            Util = new UtilRptBD(Motor);
        }

        /// <summary>
        /// Ignores its argument and runs the parameterless Ejecutar.
        /// </summary>
        public void Ejecutar(object o)
        {
            Ejecutar();
        }

        /// <summary>
        /// Any failure, including bad parameters or SQL errors, is caught below: it is logged
        /// through UtilHG.EventoCatch and the request is set to Error with the full exception text.
        /// </summary>
        public void Ejecutar()
        {
            string sCodProceso = "ArchivoMaestroBancoOccidente";
            string sTipoProceso = "ArchivoMaestroBancoOccidente";
            // sSede is the "yyyyMMdd" format applied to the promise date; sFecha is assigned
            // inside the try.
            string sFecha, sSede = "yyyyMMdd";
            string codigoEmpresa;
            // Both are decimal running totals over the detail loop, and both feed the trailer.
            decimal cantRegistros = 0;
            decimal totalValor = 0;
            try
            {
                using (cnBD = Motor.CrearConnection())
                {
                    cnBD.Open();
                    // 0. Inicializar archivo
                    prcHerramientas.inicializarGeneracionArchivo(sCodProceso, sTipoProceso, bArchivoBase);

                    // Parameter 5 comes back as a DateTime when its TipoDato is "F", and is
                    // otherwise a string; either way it goes through ToString and DateTime.Parse
                    // and ends up as 8 digits in yyyyMMdd.
                    sFecha = DateTime.Parse(ResultadoParametro(5).ToString()).ToString(sSede);
                    codigoEmpresa = ResultadoParametro(6).ToString();
                    // Parameter 7 must parse as a decimal; if it does not, the exception reaches
                    // the catch before any line is written.
                    decimal cuenta = decimal.Parse(ResultadoParametro(7).ToString());
                    // Parameter 8 is written unchanged, in a 56-character field, into every detail
                    // record; it is not read from the employee query.
                    string apellido1 = ResultadoParametro(8).ToString();

                    // One builder is reused for every record and cleared before each one is
                    // assembled.
                    StringBuilder strTxt = new StringBuilder();

                    using (IDbCommand cmdCabecera = Motor.CrearCommand(cnBD))
                    {

                        // The Oracle branch uses SYSDATE, DUAL and a comma cross join filtered in
                        // WHERE; the other branch uses getdate, FORMAT and an explicit join with
                        // the same bank filter.
                        if (Motor.Certificado.TipoBD.Equals(EnumTipoBD.Oracle))
                        {
                            cmdCabecera.CommandText = @"SELECT 
                                                        TO_CHAR(TO_DATE(TO_CHAR(sysdate, 'YYYYMMDD'), 'YYYYMMDD'), 'YYYYMMDD') FECHA,
                                                        (CASE WHEN EXISTS(SELECT 1 FROM BANCOSEMPRESA_TCL WHERE CODBANCO = (SELECT CONFIGURACION_FRH(6109) FROM DUAL)) THEN TO_CHAR(BEm.Cuenta) ELSE '0' END) AS NumeroCuenta,
                                                        TO_CHAR(TO_DATE(TO_CHAR(sysdate, 'hh24miss'), 'hh24miss'), 'hh24miss') HORA
                                                    FROM
                                                        PersonaJuridica_TPP P INNER JOIN TERCEROS_TCL T ON T.CODTERCERO = P.CODTERCERO , 
                                                        BancosEmpresa_TCL BEm
                                                    WHERE
                                                        P.CodPersonaJuridica = 1
                                                        AND BEm.CodBanco = (SELECT CONFIGURACION_FRH(6109) FROM DUAL)";
                        }
                        else
                        {
                            cmdCabecera.CommandText = @"select 
                                                        FORMAT(getdate(),'yyyyMMdd') FECHA,
                                                        (CASE WHEN EXISTS(SELECT 1 FROM BANCOSEMPRESA_TCL WHERE CODBANCO = (SELECT dbo.CONFIGURACION_FRH(6109)))
                                                        THEN Convert(varchar,BEm.Cuenta) ELSE '0' END) AS NumeroCuenta,
                                                        FORMAT(getdate(),'HHmmss') HORA
                                                        FROM
                                                        PersonaJuridica_TPP P 
                                                        inner JOIN TERCEROS_TCL T ON T.CODTERCERO = P.CODTERCERO 
                                                        inner  JOIN BancosEmpresa_TCL BEm on BEm.CodBanco = (SELECT dbo.CONFIGURACION_FRH(6109))
                                                        WHERE
                                                        P.CodPersonaJuridica = 1";
                        }
                        // One "01" line is written per returned row, so no matching company row
                        // means no header, and each row calls ValidarSecuenciaArchivo and advances
                        // the sequence.
                        using (IDataReader drDato = cmdCabecera.ExecuteReader())
                        {
                            while (drDato.Read())
                            {
                                strTxt.Clear();

                                strTxt.Append("01");                                                 // Cod de identificación del registro
                                strTxt.Append(drDato.GetValue(0).ToString());                        // Fecha de Proceso en formato AAAAMMDD
                                // Column 1 is the company account for the bank configured under
                                // 6109, or '0' when BANCOSEMPRESA_TCL has no row for that bank.
                                strTxt.Append(Funcion.RPad(drDato.GetValue(1).ToString(), 16, ' '));// Numero de cuenta
                                // The day's file number comes back as a decimal and is left-padded
                                // with zeros to 6 digits.
                                strTxt.Append(Funcion.LPad(ValidarSecuenciaArchivo().ToString(), 6, '0'));//Consecutivo De Archivos
                                strTxt.Append(Funcion.LPad("0", 6, '0'));                            // Número de cheques automáticos
                                strTxt.Append(Funcion.LPad("0", 4, '0'));                            // Número de nominas
                                strTxt.Append(Funcion.LPad("0", 4, '0'));                            // Número de proveedores
                                strTxt.Append(drDato.GetValue(0).ToString());                        // Fecha de Aplicación del proceso AAAAMMDD
                                // Column 2 is the current time as 6 digits, HHmmss.
                                strTxt.Append(drDato.GetValue(2).ToString());
                                // A "2" followed by spaces to 155 characters; with
                                // 2+8+16+6+6+4+4+8+6+155 the header is 215 characters.
                                strTxt.Append(Funcion.RPad("2", 155, ' '));
                                if (bCterEspeciales)
                                    strTxt = prcHerramientas.ReemplazarCaracteresEspeciales(strTxt);

                                // The third argument is false for headers and details and true
                                // only for the trailer.
                                prcHerramientas.EscribirLinea(strTxt, true, false, 0);
                            }
                        }
                    }

                    using (IDbCommand cmdDato = Motor.CrearCommand(cnBD))
                    {
                        // Returns one row per employee, bank and account for liquidation parameter
                        // 0, summing income and deductions from SumIngresosEgresos_VICL. Column
                        // 13, FORMAPAGO, is 2 when the employee's bank is the one configured under
                        // 6109 and 3 otherwise. Motor.Sql.Owner prefixes the database functions,
                        // and the cost-center parameter is matched as a LIKE prefix.
                        cmdDato.CommandText = @"Select
                                                     e.CodEmpleado,
                                                     e.NumDocumento," + Motor.Sql.Owner() + @"ALIASNUMERO_FRH('ARCMAEOCCTIPODOC',e.CodTipoDocumento),
                                                     ev.Apellido1,
                                                     ev.Apellido2,
                                                     ev.Nombre1,
                                                     ev.Nombre2,
                                                     ev.Empleado,
                                                     B.CODSUPERBANCARIA," + Motor.Sql.Owner() + @"ALIASNUMERO_FRH('ARCMAEOCCTIPOCUEN',lb.TipoCuenta),
                                                     lb.NumCuenta,
                                                     Sum(s.SumaIngresos),
                                                     Sum(s.SumaEgresos),
                                                     (CASE WHEN LB.CODBANCO = " + Motor.Sql.Owner() + @"CONFIGURACION_FRH(6109) THEN 2 ELSE 3 END) FORMAPAGO
                                                 From
                                                     Empleado_TPP e,
                                                     Empleado_VIPP ev,
                                                     Vinculacion_TPP v,
                                                     VinculacionDet_TPP vd,
                                                     LiquidacionBase_TCL lb inner join BANCO_TH B ON B.CODBANCO=LB.CODBANCO,
                                                     SumIngresosEgresos_VICL s
                                                 Where
                                                     vd.NumVinculacion=lb.NumVinculacion
                                                     And vd.VinculacionDet=lb.VinculacionDet
                                                     And v.NumVinculacion=lb.NumVinculacion
                                                     And e.CodEmpleado=v.CodEmpleado
                                                     AND ev.CodEmpleado = e.CodEmpleado
                                                     And s.CodNomina=lb.CodNomina
                                                     And s.NumVinculacion=lb.NumVinculacion
                                                     And lb.CodNomina=" + Motor.CrearParam(cmdDato, "Liquidacion") + @"
                                                     AND vd.CodCentroCosto like " + Motor.CrearParam(cmdDato, "CentroCosto") + Motor.Sql.Concat() + @" '%'
                                                     And Exists(
                                                      Select 'X' From EsquemaGrupoDet_TCL eg,GrupoProcedenciaDet_TCL gp,BancoGrupoDet_TCL bg
                                                      Where eg.CodEsquema=vd.CodEsquema And gp.CodProcedencia=s.CodProcedencia And bg.CodBanco=lb.CodBanco
                                                      And eg.CodEsquemaGrupo=" + Motor.CrearParam(cmdDato, "Esquemas") + @"
                                                      And gp.CodGrupoProcedencia=" + Motor.CrearParam(cmdDato, "Procedencias") + @"
                                                      And bg.CodBancoGrupo=" + Motor.CrearParam(cmdDato, "BancoGrupo") + @"
                                                     )
                                                 Group by
                                                     e.CodEmpleado,
                                                     e.NumDocumento,
                                                     e.CodTipoDocumento,
                                                     ev.Apellido1,
                                                     ev.Apellido2,
                                                     ev.Nombre1,
                                                     ev.Nombre2,
                                                     ev.Empleado,
                                                     B.CODSUPERBANCARIA,
                                                     lb.TipoCuenta,
                                                     lb.NumCuenta,
                                                     LB.CODBANCO";

                        // Parameter positions are fixed: 0 liquidation, 1 scheme group, 2 origin
                        // group, 3 cost-center prefix, 4 bank group.
                        Motor.ValorParam(cmdDato, "Liquidacion", ResultadoParametro(0));
                        Motor.ValorParam(cmdDato, "Esquemas", ResultadoParametro(1));
                        Motor.ValorParam(cmdDato, "Procedencias", ResultadoParametro(2));
                        Motor.ValorParam(cmdDato, "CentroCosto", ResultadoParametro(3));
                        Motor.ValorParam(cmdDato, "BancoGrupo", ResultadoParametro(4));

                        using (IDataReader drDato = cmdDato.ExecuteReader())
                        {
                            // Origin bank (6107) and origin account (6106) are read once per run,
                            // defaulting to "0", and go into every detail.
                            string codigoBancoOrigen = Motor.LeerConfiguracion(6107, "0");
                            string cuentaOrigen = Motor.LeerConfiguracion(6106, "0");
                            while (drDato.Read())
                            {
                                cantRegistros += 1;
                                // Net amount is income minus deductions, cut toward zero; for
                                // example, 1500000.75 - 200000.30 = 1300000.45 becomes 1300000.
                                decimal valor = decimal.Parse(drDato.GetValue(11).ToString()) - decimal.Parse(drDato.GetValue(12).ToString());
                                valor = Decimal.Truncate(valor);
                                totalValor += valor;

                                strTxt.Clear();

                                strTxt.Append("03");                                            // Identificador
                                strTxt.Append(Funcion.RPad(codigoEmpresa, 16, ' '));            // Código Empresa
                                strTxt.Append(sFecha);                                           // Fecha Promesa Pago
                                strTxt.Append(drDato.GetValue(13).ToString());                  // Forma de Pago
                                // The whole amount is padded to 18 digits and "00" is appended as
                                // cents, so 1300000 is written as 000000000001300000 followed by
                                // 00.
                                strTxt.Append(Funcion.LPad(long.Parse(valor.ToString()).ToString(), 18, '0') + "00");  // Valor Programado
                                // The document-type and account-type aliases occupy one character
                                // each.
                                strTxt.Append(Funcion.RPad(drDato.GetValue(2).ToString(), 1, ' '));     // Tipo Documento
                                strTxt.Append(Funcion.RPad(drDato.GetValue(1).ToString(), 14, ' '));    // Identificacion   
                                strTxt.Append(Funcion.RPad(drDato.GetValue(7).ToString(), 30, ' '));    // Nombre o Razon Social             
                                // The bank's CODSUPERBANCARIA is left-padded with zeros to 4
                                // digits.
                                strTxt.Append(Funcion.LPad(drDato.GetValue(8).ToString(), 4, '0'));     // Codigo Banco            
                                strTxt.Append(Funcion.RPad(drDato.GetValue(9).ToString(), 1, ' '));     // Tipo Cuenta
                                strTxt.Append(Funcion.RPad(drDato.GetValue(10).ToString(), 20, ' '));    // Número Cuenta
                                // Parameter 7 is right-aligned in 12 characters with leading
                                // spaces; for example, 12345 becomes seven spaces then 12345.
                                strTxt.Append(Funcion.LPad(cuenta.ToString(), 12, ' '));
                                strTxt.Append("TR");
                                strTxt.Append(Funcion.LPad(codigoBancoOrigen, 3, '0'));
                                strTxt.Append("DM");
                                strTxt.Append(Funcion.RPad(cuentaOrigen, 17, ' '));
                                strTxt.Append(Funcion.RPad(apellido1, 56, ' '));
                                // This 6-space filler brings the detail to
                                // 2+16+8+1+20+1+14+30+4+1+20+12+2+3+2+17+56+6 = 215 characters.
                                strTxt.Append(Funcion.RPad("", 6, ' '));

                                if (bCterEspeciales)
                                    strTxt = prcHerramientas.ReemplazarCaracteresEspeciales(strTxt);

                                prcHerramientas.EscribirLinea(strTxt, true, false, 0);
                            }
                        }
                    }

                    // The trailer is built after the detail reader is closed, so cantRegistros and
                    // totalValor hold their final values.
                    strTxt.Clear();

                    strTxt.Append("99");                                              // Cuenta Cotrol de Cuenta Cheques
                    // Adding 2 counts the header and trailer as well; 3 details give 00005.
                    strTxt.Append(Funcion.LPad((cantRegistros + 2).ToString(), 5, '0'));
                    strTxt.Append(Funcion.LPad("", 5, '0'));                            // Cuenta Control de Pagos por Credito CTA
                    strTxt.Append(Funcion.LPad(cantRegistros.ToString(), 5, '0'));      // Cuenta control de Pagos por Credito Div
                    // totalValor is a sum of truncated amounts, so its string has no fraction and
                    // long.Parse accepts it.
                    strTxt.Append(Funcion.LPad(long.Parse(totalValor.ToString()).ToString(), 18, '0') + "00");  // Valor Sumatorio de Pagos
                    strTxt.Append(Funcion.LPad("", 5, '0'));         // Cuenta Control de Pagos Efectivo CTA
                    strTxt.Append(Funcion.LPad("", 5, '0'));           // Cuenta Control de Pagos Efectivo Div
                    strTxt.Append(Funcion.LPad("", 18, '0') + "00");      // Valor Total de Pagos Efectivo
                    // With 2+5+5+5+20+5+5+20+148 the trailer is also 215 characters.
                    strTxt.Append(Funcion.RPad("", 148, ' '));

                    if (bCterEspeciales)
                        strTxt = prcHerramientas.ReemplazarCaracteresEspeciales(strTxt);

                    prcHerramientas.EscribirLinea(strTxt, true, true, 0);

                    // The order matters: the file is finished, then inserted against the request
                    // with extension "TXT", and only then marked Terminado.
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Termina Generacion de Archivo");

                    prcHerramientas.TerminarGeneracionArchivo();

                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Inserta Archivo");

                    prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT");

                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                    // Stores a fixed description on the request.
                    bdPeticion.ActualizarPeticion(CodPeticion, "Archivo Maestro Pago Banco Occidente Multipago");
                }
            }
            catch (Exception e)
            {
                // The request's state becomes Error with the full exception text, including the
                // stack trace.
                UtilHG.EventoCatch(e);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, e.ToString());
            }
            finally
            {
                // Closes the shared connection only when it is still open.
                if (cnBD != null && cnBD.State == ConnectionState.Open)
                    cnBD.Close();
            }
        }

        /// <summary>
        /// Row ARCMAEBANOCC1 holds the day of the month of the last file and ARCMAEBANOCC2 holds
        /// the counter. When today's day differs, the stored day is updated and the counter is
        /// reset to 0 before reading its value, so numbering restarts on a new day. Only the day
        /// number is compared, not the month.
        /// </summary>
        public decimal ValidarSecuenciaArchivo()
        {
            DateTime fechaActual = DateTime.Now;

            //Se valida si ya hay un archivo con la misma secuencia
            if (fechaActual.Day != int.Parse(Motor.LeerEscalar(@"SELECT SECUENCIA FROM SECUENCIA_TH WHERE CODSECUENCIA='ARCMAEBANOCC1'", "0").ToString()))
            {
                // Motor.LeerEscalar runs both UPDATE statements; today's day is written into the
                // SQL text as an integer.
                Motor.LeerEscalar(@"UPDATE SECUENCIA_TH SET SECUENCIA=" + fechaActual.Day.ToString() + " WHERE CODSECUENCIA='ARCMAEBANOCC1'");
                Motor.LeerEscalar(@"UPDATE SECUENCIA_TH SET SECUENCIA=0 WHERE CODSECUENCIA='ARCMAEBANOCC2'");

                return decimal.Parse(Motor.ValorSecuencia("ARCMAEBANOCC2").ToString());
            }
            else
            {
                return decimal.Parse(Motor.ValorSecuencia("ARCMAEBANOCC2").ToString());
            }
        }

        /// <summary>
        /// Must run before Ejecutar. The PeticionBD created in the constructor is replaced, and the
        /// request is set to Proceso with "Iniciando...".
        /// </summary>
        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            CterEspeciales = CterEspeciales;
            ArchivoBase = ArchivoBase;

            // These copies are what Ejecutar reads.
            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;
            bdPeticion = new PeticionBD(Motor);
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }

        /// <summary>
        /// Returns the Valor of the Param at position iIndex under PeticionReporte/Params, as a
        /// DateTime when TipoDato is "F" and as a string otherwise.
        /// </summary>
        private object ResultadoParametro(int iIndex)
        {
            decimal decCod;
            object objRes;
            string sTipoDato;
            XmlDocument xmlParams;
            XmlNode xmlRoot;
            XmlNode xmlParam;
            xmlParams = new XmlDocument();
            xmlParams.LoadXml(sParamXML);
            // A missing PeticionReporte, Params, Param at that index, or Cod, TipoDato or Valor
            // child throws, and inside Ejecutar that ends in the catch.
            xmlRoot = xmlParams.GetElementsByTagName("PeticionReporte")[0];
            xmlParam = xmlRoot.SelectSingleNode("Params").SelectNodes("Param")[iIndex];
            // Cod must parse as a decimal even though its value is never used, so a non-numeric
            // Cod still throws.
            decCod = Decimal.Parse(xmlParam.SelectSingleNode("Cod").InnerText);
            sTipoDato = xmlParam.SelectSingleNode("TipoDato").InnerText.ToString();
            // Date values must match yyyy/MM/dd exactly.
            if (sTipoDato == "F")
                objRes = DateTime.ParseExact(xmlParam.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                objRes = xmlParam.SelectSingleNode("Valor").InnerText.ToString();
            return objRes;
        }
    }
}
