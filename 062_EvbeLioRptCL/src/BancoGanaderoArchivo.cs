/*
 * Builds a fixed-width payroll payment text file for one bank from the net pay of each employee
 * account. Inicializar stores the request XML, request code and two flags in fields and marks the
 * request as in process; Ejecutar must run after it, because it reads those fields. Ejecutar takes
 * the layout number and filters from the XML through ResultadoParametro and runs one query whose
 * columns are already padded. It then turns each row into one line for layouts 1 to 8, writes the
 * lines through HerramientasReportes, stores the file against the request and sets the request to
 * finished, or to error if anything throws.
 */
using System;
using System.Data;
using System.Xml;
using System.Text;

using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;

namespace EvbeLio.Rpt.CL
{
    /// <summary>
    /// Writer for one bank's flat-file layouts; the shared helpers, the request record and the
    /// connection are held in fields, so one instance serves one request at a time.
    /// </summary>
    public class BancoGanaderoArchivo : BaseBD, IArchivosPLanos
    {
        /// <summary>
        /// Owns the output file: it starts the file, writes each line, closes it and stores it
        /// against the request.
        /// </summary>
        private HerramientasReportes prcHerramientas;
        /// <summary>
        /// Set by the using block in Ejecutar and checked again in its finally block.
        /// </summary>
        private System.Data.IDbConnection cnBD;
        private PeticionBD bdPeticion;
        /// <summary>
        /// Request code that every state change and the stored file are filed under; it is set only
        /// by Inicializar.
        /// </summary>
        private long CodPeticion;
        /// <summary>
        /// When true, each finished line goes through ReemplazarCaracteresEspeciales before it is
        /// written.
        /// </summary>
        private bool bCterEspeciales;
        private bool bArchivoBase;
        public UtilHG Funcion;
        /// <summary>
        /// Request XML read by ResultadoParametro; it stays empty until Inicializar runs.
        /// </summary>
        private string sParamXML = "";

        /// <summary>
        /// Builds the helpers on the same Motor as the base class, so the query, the request
        /// updates and the file helpers all use one database engine.
        /// </summary>
        public BancoGanaderoArchivo(Motor MotorBD): base(MotorBD)
        {
            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
            Funcion = new UtilHG();
        }

        /// <summary>
        /// The argument is ignored; the call goes to the parameterless overload.
        /// </summary>
        public void Ejecutar(Object o)
        {
            Ejecutar();
        }
            
        /// <summary>
        /// Errors do not escape this method: any exception is caught and recorded as the request's
        /// error state with the full exception text.
        /// </summary>
        public void Ejecutar()
        {
            string sGenerador = "BancoGanaderoArchivo";
            string sGrupoCodigo = "BancoGanadero";
            StringBuilder sbLinea;
            int Plantilla = 0;
            int iBanco = 0;
            try
            {
                using (cnBD = Motor.CrearConnection())
                {
                cnBD.Open();
                // The file is set up before any parameter is read, using the ArchivoBase flag
                // passed to Inicializar.
                prcHerramientas.inicializarGeneracionArchivo(sGenerador, sGrupoCodigo, bArchivoBase);
                // Parameter 4 is the layout number and parameter 1 the bank code. A value that is
                // not an integer makes int.Parse throw, which ends in the error state before the
                // query runs.
                Plantilla = int.Parse(ResultadoParametro(4).ToString());
                iBanco = int.Parse(ResultadoParametro(1).ToString());
                
                //CODIGO SEGUN PLANTILLA
                    using (System.Data.IDbCommand cmd = Motor.CrearCommand())
                    {
                        // Oracle query returning one row per employee, account and bank with every
                        // field already padded for all layouts. Rows are grouped by document,
                        // account, account type, address and full name, so an employee with two
                        // accounts yields two lines. HAVING keeps only groups whose net pay is
                        // above zero, and it tests the untruncated sum. Amounts are in cents: the
                        // summed net is multiplied by 100 and then truncated. For example, a net of
                        // 1500000.75 gives 150000075, which ValorE1 pads to "0000150000075".
                        // Oracle LPAD and RPAD cut values longer than the target width, so every
                        // field has a fixed size.
                        cmd.CommandText = " Select '00013     ' as Emisor, '00001' as Ruta, '013' as Transito, decode(LBa.TipoCuenta,'C','01','A','02','2','01','1','02','01') as TipoCuenta, nvl(rpad(trim(LBa.NumCuenta),20),rpad(' ',20)) as CuentaE1, rpad(trim(Emp.NumDocumento),15) as NumeroDocumento, rpad(trim(trim(Apellido1) || ' ' || trim(Apellido2) || ' ' || trim(Nombre1) || ' ' || trim(Nombre2)),22) as Empleado, lpad(trunc(sum(SIE.SumaIngresos-SIE.SumaEgresos)*100),13,'0') as ValorE1, rpad(' ',20) as Filler, lpad(trunc(sum(SIE.SumaIngresos-SIE.SumaEgresos)*100),16,'0') as ValorE2, nvl(lpad(trim(LBa.NumCuenta),17),lpad(' ',17)) as CuentaE2, lpad(trim(Emp.NumDocumento),15) as NumeroDocumentoE2, lpad(nvl(trim(Ban.CodSuperBancaria),'0'),4,'0') as CodSuperBancaria, nvl(AliasNumero_FRTH('BANGANTIPODOC',Emp.CodTipoDocumento),'00') as tipodocumento, lpad(trim(Emp.NumDocumento),15,'0')||'0' as NumeroDocumentoE3, lpad(Ban.CodBanco,4,'0') as CodBancoE3, Lpad(Nvl(Decode(Trim(Ban.CodBanco),13, '0'||Substr(Trim(LBa.NumCuenta),1,3) || '00' || Decode(LBa.TipoCuenta,'C','0100','A','0200','2','0100','1','0200') || substr(Trim(LBa.NumCuenta),-6)),' '),16,' ') as NumCuentaE3, Lpad(Nvl(Decode(Trim(Ban.CodBanco),13, '0'||Substr(Trim(LBa.NumCuenta),1,3) || '00' || Decode(LBa.TipoCuenta,'C','01','A','02','2','01','1','02') || substr(Trim(LBa.NumCuenta),-8)),' '),16,' ') as NumCuentaE4, Decode(Ban.CodBanco,13,'00',Decode(LBa.TipoCuenta,'C','01','A','02','2','01','1','02')) as TipoCuentaNacham, Decode(Ban.CodBanco,13,'00000000000000000',Lpad(Nvl(Trim(LBa.NumCuenta),' '),17,' ')) as NumCuentaNacham, lpad(trunc(sum(SIE.SumaIngresos-SIE.SumaEgresos)*100),15,'0') as ValorE3, lpad(trim(trim(Apellido1) || ' ' || trim(Apellido2) || ' ' || trim(Nombre1) || ' ' || trim(Nombre2)),36) as EmpleadoE3, lpad(nvl(Emp.Direccion,' '),36) as Direccion, lpad(' ',84) as FillerE3, lpad('NOMINA',40) as ConceptoE3, nvl(lpad(lpad(trim(LBa.NumCuenta),9,0),20),lpad(' ',20)) as NumCuenta5, lpad(trim(Emp.NumDocumento),15) as NumDocumento5, lpad(trim(trim(Apellido1) || ' ' || trim(Apellido2) || ' ' || trim(Nombre1) || ' ' || trim(Nombre2)),22) as Empleado5, Rpad(trim(trim(Apellido1) || ' ' || trim(Apellido2) || ' ' || trim(Nombre1) || ' ' || trim(Nombre2)),36) as Empleado6, Rpad(nvl(Emp.Direccion,' '),36) as Direccion2, Rpad('PAGO DE NOMINA',40) as ConceptoE6 From LiquidacionBase_TCL LBa, VinculacionDet_TPP vd, SumaIngresosEgresos_VICL SIE, Empleado_TPP Emp, Banco_TH Ban Where LBa.NumVinculacion = SIE.NumVinculacion And LBa.CodNomina = SIE.CodNomina And vd.NumVinculacion = LBa.NumVinculacion And vd.VinculacionDet = LBa.VinculacionDet And Emp.CodEmpleado = SIE.CodEmpleado And Ban.CodBanco = LBa.CodBanco And LBa.CodNomina =" + Motor.CrearParam(cmd, "Liquidacion") + " And Ban.CodBanco =" + Motor.CrearParam(cmd, "Banco") + " And vd.CodCentroCosto like " + Motor.CrearParam(cmd, "CentroCosto") + "||'%' And Exists ( Select * From EsquemaGrupoDet_TCL EGD Where EGD.CodEsquema = SIE.CodEsquema And EGD.CodEsquemaGrupo =" + Motor.CrearParam(cmd, "Esquemas") + " ) And Exists ( Select * From GrupoProcedenciaDet_TCL GPD Where GPD.CodProcedencia = SIE.CodProcedencia And GPD.CodGrupoProcedencia =" + Motor.CrearParam(cmd, "Procedencias") + " ) Group by Emp.CodTipoDocumento, Ban.CodBanco, Emp.Direccion, LBa.NumCuenta, Emp.NumDocumento, LBa.TipoCuenta, Ban.CodSuperBancaria, trim(Apellido1) || ' ' || trim(Apellido2) || ' ' || trim(Nombre1) || ' ' || trim(Nombre2) having sum(SIE.SumaIngresos-SIE.SumaEgresos) > 0";
                        // Parameter slots 0, 1, 2, 3 and 5 feed the query. CentroCosto is matched
                        // as a prefix through LIKE with '%', so "01" also selects cost centre
                        // "0105". Esquemas and Procedencias are group codes that are tested
                        // through the two EXISTS subqueries.
                        Motor.ValorParam(cmd, "Liquidacion", ResultadoParametro(0));
                        Motor.ValorParam(cmd, "Banco", ResultadoParametro(1));
                        Motor.ValorParam(cmd, "Esquemas", ResultadoParametro(2));
                        Motor.ValorParam(cmd, "Procedencias", ResultadoParametro(3));
                        Motor.ValorParam(cmd, "CentroCosto", ResultadoParametro(5));
                        cmd.Connection = cnBD;
                        // Each row read produces exactly one written line. A run with no matching
                        // rows still gets an empty file, stored and marked finished.
                        using (System.Data.IDataReader reader = cmd.ExecuteReader())
                        {
                            while(reader.Read())
                            {
                                // A new builder is made for each row. A layout number outside 1 to
                                // 8 leaves it empty, and an empty line is still written for that
                                // row.
                                sbLinea = new StringBuilder();
                                //numero1
                                if(Plantilla==1)
                                    {
                                    // Layout 1 puts the fixed issuer, route and transit columns
                                    // before the account and the 13-digit cent amount.
                                    sbLinea.Append(reader["Emisor"]);
                                    sbLinea.Append(reader["Ruta"]);
                                    sbLinea.Append(reader["Transito"]);
                                    sbLinea.Append(reader["TipoCuenta"]);
                                    sbLinea.Append(reader["CuentaE1"]);
                                    sbLinea.Append(reader["NumeroDocumento"]);
                                    sbLinea.Append(reader["Empleado"]);
                                    sbLinea.Append(reader["ValorE1"]);
                                    sbLinea.Append(reader["Filler"]);
                                    }
                                //número2
                                if(Plantilla==2)
                                    {
                                    // Layout 2 starts with the 16-digit amount, followed by the
                                    // left-padded account and document, the account type code and
                                    // the bank's SuperBancaria code.
                                    sbLinea.Append(reader["ValorE2"]);
                                    sbLinea.Append(reader["CuentaE2"]);
                                    sbLinea.Append(reader["NumeroDocumentoE2"]);
                                    sbLinea.Append(reader["TipoCuenta"]);
                                    sbLinea.Append(reader["CodSuperBancaria"]);
                                    sbLinea.Append(reader["Empleado"]);
                                    }
                                //número3
                                if(Plantilla==3)
                                    {
                                    // iBanco comes from the same parameter that filters the
                                    // query's Banco, so every row of one run takes the same
                                    // branch.
                                    if(iBanco == 13)
                                        {
                                        // The document field is the ID left-padded with zeros to
                                        // 15 plus a trailing "0", 16 characters in all.
                                        // NumCuentaNacham for bank 13 is seventeen zeros from the
                                        // query's DECODE.
                                        sbLinea.Append(reader["tipodocumento"]);
                                        sbLinea.Append(reader["NumeroDocumentoE3"]);
                                        sbLinea.Append("1");
                                        sbLinea.Append(reader["CodBancoE3"]);
                                        // NumCuentaE3 is filled only for bank 13; for example
                                        // account "1234567890" of type 'A' gives "0" + "123" +
                                        // "00" + "0200" + "567890" = "0123000200567890". Other
                                        // banks get 16 spaces.
                                        sbLinea.Append(reader["NumCuentaE3"]);

                                        sbLinea.Append(reader["TipoCuentaNacham"]);
                                        sbLinea.Append(reader["NumCuentaNacham"]);

                                        sbLinea.Append(reader["ValorE3"]);
                                        sbLinea.Append("000000000000");
                                        sbLinea.Append(reader["EmpleadoE3"]);
                                        sbLinea.Append(reader["Direccion"]);
                                        sbLinea.Append(reader["FillerE3"]);
                                        sbLinea.Append(reader["ConceptoE3"]);
                                        }
                                    else
                                        {
                                        sbLinea.Append(reader["tipodocumento"]);
                                        sbLinea.Append(reader["NumeroDocumentoE3"]);
                                        sbLinea.Append("1");
                                        sbLinea.Append(reader["CodBancoE3"]);
                                        sbLinea.Append(reader["NumCuentaE3"]);
                                        sbLinea.Append(reader["TipoCuentaNacham"]);
                                        // The 17-wide left-padded account is trimmed and
                                        // right-padded back to 17, the width that bank 13 and
                                        // layouts 4, 7 and 8 write. For example, "12345" becomes
                                        // "12345" followed by 12 spaces.
                                        sbLinea.Append(reader["NumCuentaNacham"].ToString().Trim().PadRight(17));
                                        sbLinea.Append(reader["ValorE3"]);
                                        sbLinea.Append("000000000000");
                                        sbLinea.Append(reader["EmpleadoE3"]);
                                        sbLinea.Append(reader["Direccion"]);
                                        sbLinea.Append(reader["FillerE3"]);
                                        sbLinea.Append(reader["ConceptoE3"]);
                                        }
                                    }
                                //número4
                                if(Plantilla==4)
                                    {
                                    // Same as layout 3 for bank 13, except that it uses
                                    // NumCuentaE4, which keeps the last 8 digits with a 2-digit
                                    // type. For example, "1234567890" of type 'A' gives
                                    // "0123000234567890".
                                    sbLinea.Append(reader["tipodocumento"]);
                                    sbLinea.Append(reader["NumeroDocumentoE3"]);
                                    sbLinea.Append("1");
                                    sbLinea.Append(reader["CodBancoE3"]);
                                    sbLinea.Append(reader["NumCuentaE4"]);

                                    sbLinea.Append(reader["TipoCuentaNacham"]);
                                    sbLinea.Append(reader["NumCuentaNacham"]);

                                    sbLinea.Append(reader["ValorE3"]);
                                    sbLinea.Append("000000000000");
                                    sbLinea.Append(reader["EmpleadoE3"]);
                                    sbLinea.Append(reader["Direccion"]);
                                    sbLinea.Append(reader["FillerE3"]);
                                    sbLinea.Append(reader["ConceptoE3"]);
                                    }
                                //número5
                                if(Plantilla==5)
                                    {
                                    // Layout 5 reads by ordinal, not by name. In the SELECT order,
                                    // 25, 26 and 27 are NumCuenta5, NumDocumento5 and Empleado5,
                                    // and 7 and 8 are ValorE1 and Filler. Adding or moving a
                                    // column before them shifts these values.
                                    sbLinea.Append("00000007280000101302");
                                    sbLinea.Append(reader.GetValue(25));
                                    sbLinea.Append(reader.GetValue(26));
                                    sbLinea.Append(reader.GetValue(27));
                                    sbLinea.Append(reader.GetValue(7));
                                    sbLinea.Append(reader.GetValue(8));
                                    }
                                // Layout 6 is layout 1 with a different fixed literal in place of
                                // the Emisor column.
                                if(Plantilla == 6)
                                    {
                                    //número6
                                    sbLinea.Append("0000004463");
                                    sbLinea.Append(reader["Ruta"]);
                                    sbLinea.Append(reader["Transito"]);
                                    sbLinea.Append(reader["TipoCuenta"]);
                                    sbLinea.Append(reader["CuentaE1"]);
                                    sbLinea.Append(reader["NumeroDocumento"]);
                                    sbLinea.Append(reader["Empleado"]);
                                    sbLinea.Append(reader["ValorE1"]);
                                    sbLinea.Append(reader["Filler"]);
                                    }
                                //número7
                                if(Plantilla==7)
                                    {
                                    // Layout 7 uses the layout 4 account, but the name, address
                                    // and concept are right-padded columns (Empleado6, Direccion2,
                                    // ConceptoE6) rather than left-padded ones.
                                    sbLinea.Append(reader["tipodocumento"]);
                                    sbLinea.Append(reader["NumeroDocumentoE3"]);
                                    sbLinea.Append("1");
                                    sbLinea.Append(reader["CodBancoE3"]);
                                    sbLinea.Append(reader["NumCuentaE4"]);

                                    sbLinea.Append(reader["TipoCuentaNacham"]);
                                    sbLinea.Append(reader["NumCuentaNacham"]);

                                    sbLinea.Append(reader["ValorE3"]);
                                    sbLinea.Append("000000000000");
                                    sbLinea.Append(reader["Empleado6"]);
                                    sbLinea.Append(reader["Direccion2"]);
                                    sbLinea.Append(reader["FillerE3"]);
                                    sbLinea.Append(reader["ConceptoE6"]);
                                    }

                                if(Plantilla == 8)
                                    {
                                    sbLinea.Append(reader["tipodocumento"]);
                                    // Unlike the other layouts, the document goes through
                                    // UtilHG.LPad: a "0" is put in front of the 16-character
                                    // NumeroDocumentoE3 and the result is padded to width 16 with
                                    // '0'.
                                    sbLinea.Append(Funcion.LPad("0" + reader["NumeroDocumentoE3"]?.ToString(), 16, '0'));
                                    sbLinea.Append("1");
                                    sbLinea.Append(reader["CodBancoE3"]);
                                    // Layout 8 uses the NumCuentaE3 account form of layout 3 but
                                    // writes NumCuentaNacham unchanged for every bank.
                                    sbLinea.Append(reader["NumCuentaE3"]);

                                    sbLinea.Append(reader["TipoCuentaNacham"]);
                                    sbLinea.Append(reader["NumCuentaNacham"]);

                                    sbLinea.Append(reader["ValorE3"]);
                                    sbLinea.Append("000000000000");
                                    sbLinea.Append(reader["EmpleadoE3"]);
                                    sbLinea.Append(reader["Direccion"]);
                                    sbLinea.Append(reader["FillerE3"]);
                                    sbLinea.Append(reader["ConceptoE3"]);
                                    }

                                //fin codigo por plantilla
                                if (bCterEspeciales)
                                    sbLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sbLinea);
                                // Called for each row while the reader is still on that row,
                                // before the row's line is written.
                                prcHerramientas.GenerarNodoGuia(reader);
                                prcHerramientas.EscribirLinea(sbLinea, true, false, 0);
                            }
                        }
                    }
                // These three steps run only after every row has been written. An exception in any
                // of them skips the finished state and goes to the catch.
                prcHerramientas.TerminarGeneracionArchivo();
                prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT", null);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                }
            }
            catch (Exception e)
            {
                UtilHG.EventoCatch(e);
                // The request moves to the error state with e.ToString(), so the stack trace is
                // stored along with the message.
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, e.ToString());
            }
            finally
            {
                // Closes the connection only if it is still open, for example after a failure once
                // the connection had been opened.
                if (cnBD != null && cnBD.State == ConnectionState.Open)
                    cnBD.Close();
            }
        }

        /// <summary>
        /// Must run before Ejecutar. It stores the request XML, code and flags, and sets the
        /// request to the in-process state with "Iniciando...".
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
        /// Reparses the whole request XML on each call and returns the Valor of the iIndex-th Param
        /// under PeticionReporte/Params. Type "F" is parsed as a date in yyyy/MM/dd format, for
        /// example "2024/01/31"; any other type comes back as the raw string. A missing node or a
        /// badly formatted date throws, and inside Ejecutar that ends as the error state.
        /// </summary>
        private object ResultadoParametro(int iIndex)
        {
            decimal nCodigoParametro;
            String sTipoDeDato;
            Object oValorParametro;
            XmlDocument XmlDoc = new XmlDocument();
            XmlDoc.LoadXml(sParamXML);
            XmlNode pNodo = XmlDoc.GetElementsByTagName("PeticionReporte")[0];
            XmlNode pNodoParams = pNodo.SelectSingleNode("Params").SelectNodes("Param")[iIndex];
            // The Cod value is parsed, so a Cod that is not numeric throws, but the parsed value
            // is not used afterwards.
            nCodigoParametro = decimal.Parse(pNodoParams.SelectSingleNode("Cod").InnerText);
            sTipoDeDato= pNodoParams.SelectSingleNode("TipoDato").InnerText.ToString();
            if (sTipoDeDato == "F")
                oValorParametro = DateTime.ParseExact(pNodoParams.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd",null);
            else
                oValorParametro = pNodoParams.SelectSingleNode("Valor").InnerText.ToString();
            return oValorParametro;
        }
    }
}
