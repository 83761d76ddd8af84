using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using System;
using System.Text;
namespace EvbeLio.Rpt.CL
{
    public class BancoColpatriaArchivoV2 : BaseBD, IArchivosPLanos
    {

        private HerramientasReportes prcHerramientas;
        /// <summary>
        /// Shared by the header and detail commands; closed in the finally block of Ejecutar.
        /// </summary>
        private System.Data.IDbConnection cnBD;
        private PeticionBD bdPeticion;
        private UtilHG Funcion;
        private UtilRptBD Util;
        /// <summary>
        /// Request XML with the ordered parameters; it is reparsed on every ResultadoParametro
        /// call.
        /// </summary>
        private string sParamXML = "";
        private long CodPeticion;
        /// <summary>
        /// When true, header, detail and control lines each pass through
        /// ReemplazarCaracteresEspeciales.
        /// </summary>
        private bool bCterEspeciales;
        /// <summary>
        /// Passed both when the file is started and when it is stored.
        /// </summary>
        private bool bArchivoBase;

        public BancoColpatriaArchivoV2(Motor MotorBD)
            : base(MotorBD)
        {
            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
            Funcion = new UtilHG();
            Util = new UtilRptBD(Motor);
        }

        /// <summary>
        /// Ignores the argument and runs the parameterless generation.
        /// </summary>
        public void Ejecutar(object o)
        {
            Ejecutar();
        }

        /// <summary>
        /// Parameters by position: 0 is bound to lb.CodNomina and also printed in variant 2, 1 to 4
        /// are the detail filters, 5 is the payroll code compared with the bank column and passed
        /// to CuentaEmpresa, 6 is the legal entity, 7 is the payment date, 8 and 9 are header
        /// texts, 10 is the entity code printed on each detail and 11 selects the variant. Any
        /// failure is caught and stored as the Error state.
        /// </summary>
        public void Ejecutar()
        {
            string sNombreArchivo = "BancoColpatria";
            string sExt = "BancoColpatria";
            string TipoCuenta = "0";
            string NumCuenta = "0";
            decimal _intVal = 0;
            decimal nValorNomina = 0;
            decimal cuentaEmpresa = 0;
            string cuentaEmpleado;
            StringBuilder sb;
            string apellido;
            string nombre;
            string fecha;
            string liqSecun;
            int codNomina;
            string nominaNombre;
            string CodPersonaJuridica;
            long i = 0;
            int numPagos;
            // Declared at method scope so the control record section can refer to it after the
            // detail block.
            System.Data.IDataReader reader;
            try
            {
                #region "Parametros"
                cnBD = Motor.CrearConnection();
                cnBD.Open();

                prcHerramientas.inicializarGeneracionArchivo(sNombreArchivo, sExt, bArchivoBase);
                // With type F the value is a DateTime that is turned into text and parsed back.
                // Otherwise the Valor text itself must parse under the current culture.
                DateTime dtFechaPago = DateTime.Parse(ResultadoParametro(7).ToString());
                codNomina = int.Parse(ResultadoParametro(5).ToString());
                liqSecun = ResultadoParametro(8).ToString();
                fecha = ResultadoParametro(9).ToString();
                CodPersonaJuridica = ResultadoParametro(10).ToString();
                nominaNombre = ResultadoParametro(0).ToString();
                numPagos = int.Parse(ResultadoParametro(11).ToString());
                #endregion

                #region "Encabezado bancario"
                // One header line is written per row returned for the legal entity. With no row
                // there is no header, and i stays 0.
                using (System.Data.IDbCommand cmd1 = Motor.CrearCommand(cnBD))
                {
                    cmd1.CommandText = " Select pj.PersonaJuridica, pj.NitPersonaJuridica, pj.DigitoVerificacion From "+
                                       " PersonaJuridica_TPP pj Where pj.CodPersonaJuridica=" + Motor.CrearParam(cmd1, "PersonaJuridica");
                    Motor.ValorParam(cmd1, "PersonaJuridica", ResultadoParametro(6));
                    using (System.Data.IDataReader readerEnc = cmd1.ExecuteReader())
                    {
                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Encabezado");

                        while (readerEnc.Read())
                        {
                            sb = new StringBuilder();
                            // Both variants write sequence 00001, type 01, the payment date as
                            // ddMMyyyy, the NIT joined with its check digit and zero-padded to 11,
                            // and the company account. Variant 1 puts parameter 8 in the
                            // 10-character field and parameter 9 in the 4-character field; variant
                            // 2 swaps them. With any other value the builder stays empty and is
                            // still written.
                            if (numPagos == 1)
                            {
                                sb.Append("00001");
                                sb.Append("01");
                                sb.Append(dtFechaPago.ToString("ddMMyyyy"));
                                sb.Append(Funcion.LPad(readerEnc.GetValue(1).ToString() + readerEnc.GetValue(2).ToString(), 11, '0'));
                                sb.Append(Funcion.RPad(liqSecun, 10, ' '));
                                sb.Append(Funcion.LPad("|", 6, '|'));
                                sb.Append(Funcion.LPad(fecha, 4, '0'));
                                sb.Append(Funcion.LPad(Util.CuentaEmpresa(1, codNomina, 1, "0"), 12, '0'));
                                sb.Append(Funcion.LPad(" ", 142, ' '));
                            }

                            if (numPagos == 2)
                            {
                                sb = new StringBuilder();
                                sb.Append("00001");
                                sb.Append("01");
                                sb.Append(dtFechaPago.ToString("ddMMyyyy"));
                                sb.Append(Funcion.LPad(readerEnc.GetValue(1).ToString() + readerEnc.GetValue(2).ToString(), 11, '0'));
                                sb.Append(Funcion.RPad(fecha, 10, ' '));
                                sb.Append(Funcion.LPad("|", 6, '|'));
                                sb.Append(Funcion.LPad(liqSecun, 4, '0'));
                                sb.Append(Funcion.LPad(Util.CuentaEmpresa(1, codNomina, 1, "0"), 12, '0'));
                                sb.Append(Funcion.LPad(" ", 142, ' '));
                            }

                            if (bCterEspeciales) sb = prcHerramientas.ReemplazarCaracteresEspeciales(sb);

                            prcHerramientas.GenerarNodoGuia(readerEnc);

                            // Unlike the detail lines, the header call passes a third flag set to
                            // true and an index, and keeps the returned value in i.
                            i = prcHerramientas.EscribirLinea(sb, true, true, i);

                            
                        }
                    }
                }
                #endregion

                #region "Detalle"
                // Net pay sums per employee, bank and account, limited to the legal entity in
                // parameter 6 and to schemas, origins and banks in the groups of parameters 1, 2
                // and 4. The cost center is matched with like against parameter 3. Names come
                // straight from Empleado_TPP, and the loop reads columns by index, so the select
                // order must stay as listed.
                using (System.Data.IDbCommand cmd = Motor.CrearCommand(cnBD))
                {
                    cmd.CommandText =
                    "Select e.CodEmpleado, " +
                            "e.NumDocumento, " +
                            "e.CodTipoDocumento, " +
                            "e.Apellido1, " +
                            "e.Apellido2, " +
                            "e.Nombre1, " +
                            "e.Nombre2, " +
                            "lb.CodBanco, " +
                            "lb.TipoCuenta, " +
                            "lb.NumCuenta, " +
                            "Sum(s.SumaIngresos), " +
                            "Sum(s.SumaEgresos), " +
                            "ep.NitPersonaJuridica, " +
                            "ep.DigitoVerificacion, " +
                            "b.CodACH, " +
                            "ep.PersonaJuridica " +
                        "From Empleado_TPP e, " +
                        "Vinculacion_TPP v, " +
                        "VinculacionDet_TPP vd, " +
                        "LiquidacionBase_TCL lb, " +
                        "SumIngresosEgresos_VICL s, " +
                        "Banco_TH b, " +
                        "PersonaJuridica_TPP ep " +
                        "Where vd.NumVinculacion=lb.NumVinculacion " +
                        "And vd.VinculacionDet=lb.VinculacionDet " +
                        "And v.NumVinculacion=lb.NumVinculacion " +
                        "And e.CodEmpleado=v.CodEmpleado " +
                        "And s.CodNomina=lb.CodNomina " +
                        "And s.NumVinculacion=lb.NumVinculacion " +
                        "And b.CodBanco=lb.CodBanco " +
                        "And lb.CodNomina=" + Motor.CrearParam(cmd, "Liquidacion") + " " +
                        "And vd.CodCentroCosto like " + Motor.CrearParam(cmd, "CentroCosto") + " " +
                        "And ep.CodPersonaJuridica=" + Motor.CrearParam(cmd, "PersonaJuridica") + " " +
                        "And Exists( " +
                                    "Select 'X' " +
                                        "From EsquemaGrupoDet_TCL eg,GrupoProcedenciaDet_TCL gp,BancoGrupoDet_TCL bg " +
                                    "Where eg.CodEsquema=vd.CodEsquema " +
                                        "And gp.CodProcedencia=s.CodProcedencia " +
                                        "And bg.CodBanco=lb.CodBanco " +
                                        "And eg.CodEsquemaGrupo=" + Motor.CrearParam(cmd, "Esquemas") + " " +
                                        "And gp.CodGrupoProcedencia=" + Motor.CrearParam(cmd, "Procedencias") + " " +
                                        "And bg.CodBancoGrupo=" + Motor.CrearParam(cmd, "BancoGrupo") + " " +
                                    ") " +
                        "Group by e.CodEmpleado, e.NumDocumento, e.CodTipoDocumento, e.Apellido1, " +
                                "e.Apellido2, e.Nombre1, e.Nombre2, " +
                                "lb.CodBanco, lb.TipoCuenta, lb.NumCuenta, " +
                                "ep.NitPersonaJuridica, ep.DigitoVerificacion, b.CodACH, " +
                                "ep.PersonaJuridica";
                    Motor.ValorParam(cmd, "Liquidacion", ResultadoParametro(0));
                    Motor.ValorParam(cmd, "Esquemas", ResultadoParametro(1));
                    Motor.ValorParam(cmd, "Procedencias", ResultadoParametro(2));
                    Motor.ValorParam(cmd, "CentroCosto", ResultadoParametro(3));
                    Motor.ValorParam(cmd, "BancoGrupo", ResultadoParametro(4));
                    Motor.ValorParam(cmd, "PersonaJuridica", ResultadoParametro(6));

                    using (reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // Counted from 1; status is written on row 1 and then on every 500th
                            // row.
                            _intVal += decimal.One;
                            if (_intVal == decimal.One || _intVal % 500 == decimal.Zero) bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + _intVal.ToString());

                            // Column 7 is lb.CodBanco. When it equals the payroll code from
                            // parameter 5, the account number fills the 12-digit field; otherwise
                            // that field is 0.
                            cuentaEmpresa = decimal.Parse(Funcion.Nvl(reader, 7, "0").ToString());
                            TipoCuenta = Funcion.Nvl(reader, 8, "0").ToString();

                            if (cuentaEmpresa == decimal.Parse(codNomina.ToString()))
                            {
                                NumCuenta = Funcion.Nvl(reader, 9, " " ).ToString();
                                cuentaEmpleado = "0";
                            }
                            else
                            {
                                NumCuenta = "0";
                                cuentaEmpleado = Funcion.Nvl(reader, 9, " ").ToString();
                            }

                            // The 17-character employee account field holds column 9 only when
                            // parameter 10 is exactly "911"; any other entity code gives 0.
                            if(CodPersonaJuridica == "911")
                            {
                                cuentaEmpleado = Funcion.Nvl(reader, 9, " ").ToString();
                            }
                            else
                            {
                                cuentaEmpleado = "0";
                            }

                            // Each pair of name parts is trimmed and joined with one space, and
                            // the outer Trim drops the space left by an empty second part, so
                            // "GOMEZ" and "" give "GOMEZ".
                            apellido = (reader.GetValue(3).ToString().Trim() + " " + reader.GetValue(4).ToString().Trim()).Trim();
                            nombre = (reader.GetValue(5).ToString().Trim() + " " + reader.GetValue(6).ToString().Trim()).Trim();
                            nValorNomina = decimal.Parse(reader.GetValue(10).ToString()) - decimal.Parse(reader.GetValue(11).ToString());
                            // Truncate drops the cents before 00 is appended: 1300000.75 becomes
                            // 1300000, then "130000000", then "000000130000000" after padding to
                            // 15.
                            nValorNomina = decimal.Truncate(nValorNomina);

                            sb = new StringBuilder();
                            if(numPagos == 1)
                            { 
                                // The sequence is row count plus one because the header is 00001:
                                // the first employee gets 00002 and the third gets 00004.
                                sb.Append(Funcion.LPad((_intVal + decimal.One).ToString(), 5, '0'));
                                sb.Append("02");
                                sb.Append(Funcion.LPad(NumCuenta, 12, '0'));
                                sb.Append(Funcion.LPad(reader.GetValue(1).ToString(), 11, '0'));
                                sb.Append(Funcion.RPad(apellido + " " + nombre, 40, ' '));
                                sb.Append(Funcion.RPad(CodPersonaJuridica, 3, '0'));
                                sb.Append("01");
                                sb.Append(Funcion.LPad(nValorNomina.ToString() + "00", 15, '0'));
                                sb.Append(Funcion.LPad(" ", 10, ' '));
                                sb.Append("000001");
                                sb.Append("000000000000000");
                                sb.Append("000000000000000");
                                sb.Append(dtFechaPago.ToString("ddMMyyyy"));
                                sb.Append("0000000000");
                                sb.Append("000000000000000");
                                sb.Append(Funcion.LPad(fecha.ToString(), 8, '0'));
                                sb.Append(Funcion.LPad(cuentaEmpleado, 17, '0'));
                                // Decode maps account type 1 to 2 and 2 to 1; the document type is
                                // looked up by AliasNumero under BANCPTTIPODOC.
                                sb.Append(Funcion.Decode(TipoCuenta, "1", "2", "2", "1"));
                                sb.Append(Util.AliasNumero("BANCPTTIPODOC", reader.GetValue(2).ToString(), " "));
                                sb.Append(Funcion.LPad(" ", 4, ' '));
                            }
                            // Same as variant 1, except the 10-character field is zeros instead of
                            // spaces and a trailing 80-character text holds PAGO NOMINA plus
                            // parameter 0.
                            if (numPagos == 2)
                            {
                                sb.Append(Funcion.LPad((_intVal + decimal.One).ToString(), 5, '0'));
                                sb.Append("02");
                                sb.Append(Funcion.LPad(NumCuenta, 12, '0'));
                                sb.Append(Funcion.LPad(reader.GetValue(1).ToString(), 11, '0'));
                                sb.Append(Funcion.RPad(apellido + " " + nombre, 40, ' '));
                                sb.Append(Funcion.RPad(CodPersonaJuridica, 3, '0'));
                                sb.Append("01");
                                sb.Append(Funcion.LPad(nValorNomina.ToString() + "00", 15, '0'));
                                sb.Append(Funcion.LPad("0", 10, '0'));
                                sb.Append("000001");
                                sb.Append("000000000000000");
                                sb.Append("000000000000000");
                                sb.Append(dtFechaPago.ToString("ddMMyyyy"));
                                sb.Append("0000000000");
                                sb.Append("000000000000000");
                                sb.Append(Funcion.LPad(fecha.ToString(), 8, '0'));
                                sb.Append(Funcion.LPad(cuentaEmpleado, 17, '0'));
                                sb.Append(Funcion.Decode(TipoCuenta, "1", "2", "2", "1"));
                                sb.Append(Util.AliasNumero("BANCPTTIPODOC", reader.GetValue(2).ToString(), " "));
                                sb.Append(Funcion.LPad(" ", 4, ' '));
                                sb.Append(Funcion.RPad("PAGO NOMINA " + nominaNombre, 80, ' '));
                            }

                            if (bCterEspeciales) sb = prcHerramientas.ReemplazarCaracteresEspeciales(sb);

                            prcHerramientas.GenerarNodoGuia(reader);

                            prcHerramientas.EscribirLinea(sb, true, false);

                        }
                    }
                }
                #endregion

                #region "Registro de control"
                // Control record type 03 takes sequence rows plus two, after the header and all
                // details. With 3 employees the details are 00002 to 00004 and this line is 00005.
                // Variant 1 writes 000005 in the 6-digit field, while variant 2 writes the
                // employee count, 000003.
                if (numPagos == 1)
                {
                    decimal aux = _intVal + decimal.Parse("2");
                    sb = new StringBuilder();
                    sb.Append(Funcion.LPad(aux.ToString(), 5, '0'));
                    sb.Append("03");
                    sb.Append(Funcion.LPad(aux.ToString(), 6, '0'));
                    sb.Append(Funcion.LPad(" ", 187, ' '));
                    if (bCterEspeciales) sb = prcHerramientas.ReemplazarCaracteresEspeciales(sb);
                    prcHerramientas.GenerarNodoGuia(reader);
                    prcHerramientas.EscribirLinea(sb, true, false);
                }

                if (numPagos == 2)
                {
                    decimal aux = _intVal + decimal.Parse("2");
                    sb = new StringBuilder();
                    sb.Append(Funcion.LPad(aux.ToString(), 5, '0'));
                    sb.Append("03");
                    sb.Append(Funcion.LPad(_intVal.ToString(), 6, '0'));
                    sb.Append(Funcion.LPad(" ", 187, ' '));
                    if (bCterEspeciales) sb = prcHerramientas.ReemplazarCaracteresEspeciales(sb);
                    prcHerramientas.GenerarNodoGuia(reader);
                    prcHerramientas.EscribirLinea(sb, true, false);
                }
                #endregion

                #region "Encabezado bancario actualizar"
                if (numPagos == 1)
                {
                    decimal aux = _intVal + decimal.Parse("2");
                    prcHerramientas.SobreEscribir(1, Funcion.LPad(aux.ToString(), 6, '0'));
                }

                if (numPagos == 2)
                {
                    prcHerramientas.SobreEscribir(1, Funcion.LPad(_intVal.ToString(), 6, '0'));
                }
                #endregion

                // The file is finished, then stored as TXT, then marked Terminado; a failure at
                // any step goes to the catch block instead.
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Termina Generacion de Archivo");
                prcHerramientas.TerminarGeneracionArchivo();
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Inserta Archivo");
                prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT");
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
            }
            catch (Exception ex)
            {
                // EventoCatch receives the exception first; the request then gets the Error state
                // with the full exception text.
                UtilHG.EventoCatch(ex);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
            }
            finally
            {
                // Runs on both success and failure; only an open connection is closed.
                if (cnBD != null && cnBD.State == System.Data.ConnectionState.Open) cnBD.Close();
            }

        }

        /// <summary>
        /// Appends the message as a line of the current output file through the same helper.
        /// </summary>
        public void ErrorControlado(string Mensaje)
        {
            System.Text.StringBuilder data = new StringBuilder(Mensaje);
            prcHerramientas.EscribirLinea(data, true, false);
        }
        /// <summary>
        /// Must precede Ejecutar, which reads every parameter from the XML saved here and reports
        /// under this request id. It also sets the request to in process.
        /// </summary>
        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            CterEspeciales = CterEspeciales;
            ArchivoBase = ArchivoBase;
            bdPeticion = new PeticionBD(Motor);
            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }

        /// <summary>
        /// Loads the stored XML and returns the Param at zero-based position iIndex under the first
        /// PeticionReporte/Params. Type F returns a DateTime read with the exact pattern
        /// yyyy/MM/dd; other types return the Valor text. A missing node or position, or a
        /// non-numeric Cod, throws.
        /// </summary>
        private object ResultadoParametro(int iIndex)
        {
            decimal liCod;
            object ValorRetorno;
            string lsTipoDato;

            System.Xml.XmlDocument Xdoc = new System.Xml.XmlDocument();
            Xdoc.LoadXml(sParamXML);

           System.Xml.XmlNode Peticion = Xdoc.GetElementsByTagName("PeticionReporte")[0];
           System.Xml.XmlNode Parametro = Peticion.SelectSingleNode("Params").SelectNodes("Param")[iIndex];
            liCod = decimal.Parse(Parametro.SelectSingleNode("Cod").InnerText);
            lsTipoDato = Parametro.SelectSingleNode("TipoDato").InnerText.ToString();

            if (lsTipoDato == "F")
                ValorRetorno = System.DateTime.ParseExact(Parametro.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                ValorRetorno = Parametro.SelectSingleNode("Valor").InnerText.ToString();

            return ValorRetorno;
        }

    }
}
