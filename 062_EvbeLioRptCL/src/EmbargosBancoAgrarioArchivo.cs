using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;

using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Comun;
using System.Data;
using System.Data.OleDb;

namespace EvbeLio.Rpt.CL
{
    /// <summary>
    /// Exposes an object overload of Ejecutar, so the run can be started from a callback that
    /// passes a state object.
    /// </summary>
    public class EmbargosBancoAgrarioArchivo : BaseBD, IArchivosPLanos
    {
        private HerramientasReportes prcHerramientas;
        private IDbConnection cnBD;
        private PeticionBD bdPeticion;
        private UtilHG Funcion;

        /// <summary>
        /// Stays 0 until Inicializar sets it, and every CambiarEstado call uses it.
        /// </summary>
        private long CodPeticion;
        /// <summary>
        /// Holds the request XML that ResultadoParametro parses again on each call.
        /// </summary>
        private String sParamXML = "";
        private bool bCterEspeciales;
        private bool bArchivoBase;

        public EmbargosBancoAgrarioArchivo(Motor MotorBD) : base(MotorBD)
        {
            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
            Funcion = new UtilHG();
        }
        /// <summary>
        /// Ignores the argument and runs the same generation.
        /// </summary>
        public void Ejecutar(object o) { Ejecutar(); }
        public void Ejecutar()
        {
            string cPrograma = "EmbargosBancoAgrarioArchivo";
            string cTipoReporte = "EmbargosBancoAgrario";
            string sArchivoLinea;
            System.Text.StringBuilder cLinea = new StringBuilder();
            long conTxt = 0;
            int iFormato = 0;
            // Reads configuration 102 with default "N". Only the value "S" changes the Consecutivo
            // prefix in the detail query.
            sArchivoLinea = Motor.LeerConfiguracion(102, "N");
            int ContRecords = 0;
            try
            {
                // The connection is stored in the field so the finally block can also close it if
                // it is still open.
                using (cnBD = Motor.CrearConnection())
                {
                cnBD.Open();

                prcHerramientas.inicializarGeneracionArchivo(cPrograma, cTipoReporte, bArchivoBase);
                // Parameter 6 selects the layout. Only 1, 2 and 3 append anything, so any other
                // number leaves every line empty.
                iFormato = Int32.Parse(ResultadoParametro(6).ToString());

                using (IDbCommand cmd = Motor.CrearCommand())
                {
                    // The header columns come padded from SQL. Format 1 reads them by name and
                    // skips NumeroGiros. Formats 2 and 3 read the raw columns by ordinal: 8
                    // nitempresa, 9 digitoverificacion, 10 empresa.
                    cmd.CommandText = " Select lpad(' ', 23, ' ') as Filler1, null as NumeroGiros, LPad(' ', 40, ' ') as Filler2, '3 ' as Codigo, lpad(trim(NitEmpresa)||trim(DigitoVerificacion),10,' ') as Nit, LPad(' ', 12, ' ') as Filler3, rpad(trim(Empresa), 40, ' ') as Empresa, LPad(' ', 51, ' ') as Filler4, nitempresa, digitoverificacion, empresa From	Empresa_TPP";
                    cmd.Connection = cnBD;
                    using (IDataReader dr = cmd.ExecuteReader())
                    {
                        while (dr.Read())
                        {
                            // The builder is shared across rows, so it must be emptied before each
                            // line.
                            cLinea.Remove(0, cLinea.Length);
                            if (iFormato == 1)
                            {
                                // Format 1 widths are 23+10+40+2+10+12+40+51, giving 188
                                // characters. The run of ten '|' is as wide as the ten-digit count
                                // later passed to SobreEscribir.
                                cLinea.Append(dr["Filler1"]);
                                cLinea.Append("|".PadLeft(10, '|'));
                                cLinea.Append(dr["Filler2"]);
                                cLinea.Append(dr["Codigo"]);
                                cLinea.Append(dr["Nit"]);
                                cLinea.Append(dr["Filler3"]);
                                cLinea.Append(dr["Empresa"]);
                                cLinea.Append(dr["Filler4"]);
                            }
                            if (iFormato == 2)
                            {
                                // Format 2 builds the fields in code instead of SQL. It writes "3"
                                // without the trailing space, right-pads NIT plus check digit to
                                // 11, and ends with a 40-space filler instead of 51.
                                cLinea.Append(Funcion.LPad(" ", 23, ' '));
                                cLinea.Append(Funcion.LPad("|", 10, '|'));
                                cLinea.Append(Funcion.LPad(" ", 40, ' '));
                                cLinea.Append("3");
                                cLinea.Append(Funcion.RPad(dr.GetValue(8).ToString() + dr.GetValue(9).ToString(), 11, ' '));
                                cLinea.Append(Funcion.LPad(" ", 12, ' '));
                                cLinea.Append(Funcion.RPad(dr.GetValue(10).ToString(), 40, ' '));
                                cLinea.Append(Funcion.LPad(" ", 40, ' '));
                            }
                            if (iFormato == 3)
                            {
                                // Format 3 differs from format 2 only by a space after "3" and an
                                // 11-space filler instead of 12. This moves the NIT one position
                                // right while keeping the following columns where they were.
                                cLinea.Append(Funcion.LPad(" ", 23, ' '));
                                cLinea.Append(Funcion.LPad("|", 10, '|'));
                                cLinea.Append(Funcion.LPad(" ", 40, ' '));
                                cLinea.Append("3");
                                cLinea.Append(" ");
                                cLinea.Append(Funcion.RPad(dr.GetValue(8).ToString() + dr.GetValue(9).ToString(), 11, ' '));
                                cLinea.Append(Funcion.LPad(" ", 11, ' '));
                                cLinea.Append(Funcion.RPad(dr.GetValue(10).ToString(), 40, ' '));
                                cLinea.Append(Funcion.LPad(" ", 40, ' '));
                            }

                            // Replacement happens after the whole line is built and before it is
                            // written. The returned builder replaces cLinea.
                            if (bCterEspeciales)
                                cLinea = prcHerramientas.ReemplazarCaracteresEspeciales(cLinea);
                            //Creamos el registro de referencia en la tabla de control de soportes,  por cada línea en el archivo,  cuando se vuelve masiva
                            prcHerramientas.GenerarNodoGuia(dr);


                            // The header call passes true as the third argument, while detail
                            // lines pass false. conTxt is returned and fed back so the helper
                            // keeps its own running count.
                            conTxt = prcHerramientas.EscribirLinea(cLinea, true, true, conTxt);

                        }
                    }
                }
                using (IDbCommand cmd = Motor.CrearCommand())
                {
                    // rownum is taken in the outer query over the ordered inline view, so
                    // consecutives follow emp.numdocumento order. For row 7 this gives "500007"
                    // when configuration 102 is "S", otherwise "000007". Both forms are six
                    // characters.
                    cmd.CommandText = " Select";
                    if (sArchivoLinea == "S")
                        cmd.CommandText += " '5'||lpad(rownum,5,'0') as Consecutivo,e.* from(";
                    else
                        cmd.CommandText += " lpad(rownum,6,'0') as Consecutivo, e.* from(";
                    // Valor is the truncated sum padded to 13, then '.', then the last two
                    // characters of sum*100. A sum of 1234.5 gives "0000000001234.50". VALOR2
                    // subtracts concepts of class 'RI' instead of adding them: 1000 plus an RI row
                    // of 200 gives 800. Reader ordinals are 0 Consecutivo, 17 VALOR2 and 18
                    // Referencia.
                    cmd.CommandText += " select to_Char(" + Motor.CrearParam(cmd, "FechaCreacion", DbType.Date) + ", 'yyyymmdd') as FechaCreacion, lpad(" + Motor.CrearParam(cmd, "Oficina") + ",4,'0') as OfiOrigen, nvl(lpad(TerJ.CodAlterno,4,'0'),'0000') as OfiDestino, nvl(to_char(Emb.CodEmbargoTipo),'0') as CodEmbargoTipo, lpad(nvl(trim(Emb.Referencia),'0'),10,'0') as NumExpediente, lpad(trim(Emb.CodTerceroJuzgado),12,'0') as CodJuzgado, lpad(decode(Emb.EsCuentaDemandante,'N','0',nvl(Emb.NumeroCuenta,'0')),12,'0') as NumeroCuenta, lpad(to_Char(trunc(Sum(Liq.Valor))), 13, '0') || '.' || Substr(To_Char(Sum(Liq.Valor)*100),-2) as Valor, lpad(nvl(AliasNumero_FRTH('EMBARTIPODOC',Emb.TipoDoc),'0'),1,'0') as TipoDocDemandante, lpad(trim(Emb.NumDocDemandante),11,'0') as NumDocDemandante, lpad(nvl(AliasNumero_FRTH('EMBARTIPODOC',Emp.CodTipoDocumento),'0'),1,'0') as TipoDocDemandado, lpad(trim(Emp.NumDocumento),11,'0') as NumDocDemandado, rpad(nvl(trim(Emb.ApellidosDemandante),' '),20,' ') as ApellidosDemandante, rpad(nvl(trim(Emb.NombresDemandante),' '),20,' ') as NombresDemandante, rpad((trim(Emp.Apellido1)||' '||trim(Emp.Apellido2)),20,' ') as ApellidosDemandado, rpad((trim(Emp.Nombre1)||' '||trim(Emp.Nombre2)),20,' ') as NombresDemandado, trunc(SUM( CASE Liq.ClaseConcepto WHEN 'RI' THEN Liq.Valor * ( -1 ) ELSE Liq.Valor END )) as VALOR2, Emb.Referencia ";
                    cmd.CommandText += " From  Embargo_TCL Emb,	Empleado_TPP Emp, Liquidacion_TCL Liq,	EsquemaGrupoDet_TCL EGd,	EsquemaGrupo_TCL EGr,	GrupoProcedenciaDet_TCL GPd,	GrupoProcedencia_TCL GPr,	Terceros_TCL Ter,	Terceros_TCL TerJ,	NovPeriodica_TCL NPe,CuentaTipo_TPP CTi";
                    // CodNomina is matched with LIKE, so parameter 0 may carry wildcards. A
                    // liquidation row counts only if it comes from a periodic novelty with Origen
                    // 2 for this embargo, and if its dates fall inside the novelty's range. A null
                    // FechaFin leaves the range open.
                    cmd.CommandText += " Where Emp.CodEmpleado = Liq.CodEmpleado And Emb.NumVinculacion = Liq.NumVinculacion   And EGd.CodEsquema = Liq.CodEsquema   And EGr.CodEsquemaGrupo = EGd.CodEsquemaGrupo   And GPd.CodProcedencia = Liq.CodProcedencia And GPr.CodGrupoProcedencia = GPd.CodGrupoProcedencia   And Ter.CodTercero = Emb.CodTercero   And TerJ.CodTercero = Emb.CodTerceroJuzgado And NPe.NumVinculacion = Liq.NumVinculacion And Liq.CodConcepto = NPe.CodConcepto And NPe.Origen = 2 And Emb.NumEmbargo = NPe.DetOrigen And CTi.CodCuentaTipo(+) = Emb.TipoCuenta And Liq.Fecha >= NPe.FechaIni And ((Liq.FechaIni <= NPe.FechaFin) Or (NPe.FechaFin is null)) And Liq.CodNomina LIKE " + Motor.CrearParam(cmd, "Liquidacion") + " And EGr.CodEsquemaGrupo =" + Motor.CrearParam(cmd, "Esquemas") + " And GPr.CodGrupoProcedencia =" + Motor.CrearParam(cmd, "Procedencias") + " And Emb.CodTercero =" + Motor.CrearParam(cmd, "Tercero");
                    // Each group produces one detail line, so several liquidation rows of the same
                    // embargo and employee add into one Valor.
                    cmd.CommandText += " Group by TerJ.CodAlterno, Emb.CodEmbargoTipo, Emb.Referencia, Emb.CodTerceroJuzgado, Emb.EsCuentaDemandante, Emb.NumeroCuenta, Emb.TipoDoc, Emb.NumDocDemandante, Emp.CodTipoDocumento, Emp.NumDocumento, Emb.ApellidosDemandante, Emb.NombresDemandante, trim(Emp.Apellido1)||' '||trim(Emp.Apellido2), trim(Emp.Nombre1)||' '||trim(Emp.Nombre2) Order by emp.numdocumento) e";
                    // Parameter index mapping: 0 payroll pattern, 1 tercero, 2 scheme group, 3
                    // origin group, 4 creation date (bound as DbType.Date), 5 office. Values are
                    // bound by the names used in CrearParam above.
                    Motor.ValorParam(cmd, "Esquemas", ResultadoParametro(2));
                    Motor.ValorParam(cmd, "Procedencias", ResultadoParametro(3));
                    Motor.ValorParam(cmd, "Liquidacion", ResultadoParametro(0));
                    Motor.ValorParam(cmd, "Tercero", ResultadoParametro(1));
                    Motor.ValorParam(cmd, "FechaCreacion", ResultadoParametro(4));
                    Motor.ValorParam(cmd, "Oficina", ResultadoParametro(5));
                    cmd.Connection = cnBD;
                    using (IDataReader dr = cmd.ExecuteReader())
                    {
                        while (dr.Read())
                        {
                            //Filler para sobreescribir al final el número total de registros
                            ContRecords = ContRecords + 1;
                            cLinea.Remove(0, cLinea.Length);

                            if (iFormato == 1)
                            {
                                // Format 1 writes the SQL-padded columns as they are. The
                                // expediente is Referencia zero-padded to 10, or "0000000000" when
                                // Referencia is empty.
                                cLinea.Append(dr["Consecutivo"]);
                                cLinea.Append(dr["FechaCreacion"]);
                                cLinea.Append(dr["OfiOrigen"]);
                                cLinea.Append(dr["OfiDestino"]);
                                cLinea.Append(dr["CodEmbargoTipo"]);
                                cLinea.Append(dr["NumExpediente"]);
                                cLinea.Append(dr["CodJuzgado"]);
                                cLinea.Append(dr["NumeroCuenta"]);
                                cLinea.Append(dr["Valor"]);
                                cLinea.Append(dr["TipoDocDemandante"]);
                                cLinea.Append(dr["NumDocDemandante"]);
                                cLinea.Append(dr["TipoDocDemandado"]);
                                cLinea.Append(dr["NumDocDemandado"]);
                                cLinea.Append(dr["ApellidosDemandante"]);
                                cLinea.Append(dr["NombresDemandante"]);
                                cLinea.Append(dr["ApellidosDemandado"]);
                                cLinea.Append(dr["NombresDemandado"]);
                            }
                            if (iFormato == 2 || iFormato == 3)
                            {
                                cLinea.Append(dr["Consecutivo"]);
                                cLinea.Append(dr["FechaCreacion"]);
                                cLinea.Append(dr["OfiOrigen"]);
                                cLinea.Append(dr["OfiDestino"]);
                                cLinea.Append(dr["CodEmbargoTipo"]);
                                // Formats 2 and 3 replace NumExpediente with raw Referencia
                                // (ordinal 18) right-padded with spaces to 10.
                                cLinea.Append(Funcion.RPad(Funcion.Nvl(dr, 18, " ").ToString(), 10, ' '));
                                cLinea.Append(dr["CodJuzgado"]);
                                cLinea.Append(dr["NumeroCuenta"]);
                                // They also use VALOR2 zero-padded to 16, where format 1 writes
                                // the 16-character Valor with its decimals.
                                cLinea.Append(Funcion.LPad(dr.GetValue(17).ToString(), 16, '0'));
                                cLinea.Append(dr["TipoDocDemandante"]);
                                cLinea.Append(dr["NumDocDemandante"]);
                                cLinea.Append(dr["TipoDocDemandado"]);
                                cLinea.Append(dr["NumDocDemandado"]);
                                cLinea.Append(dr["ApellidosDemandante"]);
                                cLinea.Append(dr["NombresDemandante"]);
                                cLinea.Append(dr["ApellidosDemandado"]);
                                cLinea.Append(dr["NombresDemandado"]);
                            }

                            if (bCterEspeciales)
                                cLinea = prcHerramientas.ReemplazarCaracteresEspeciales(cLinea);
                            //Creamos el registro de referencia en la tabla de control de soportes,  por cada línea en el archivo,  cuando se vuelve masiva
                            prcHerramientas.GenerarNodoGuia(dr);
                            conTxt = prcHerramientas.EscribirLinea(cLinea, true, false, conTxt);
                        }
                    }
                }
                if (iFormato == 1)
                {
                    // A count of 42 becomes "0000000042". Substring keeps exactly ten characters.
                    prcHerramientas.SobreEscribir(1, ContRecords.ToString().PadLeft(10, '0').Substring(0,10));
                }
                if (iFormato == 2 || iFormato == 3)
                {
                    prcHerramientas.SobreEscribir(1, Funcion.LPad( ContRecords.ToString(), 10, '0'));
                }
                // The file is finished before InsertarArchivoPlano stores it, and the petition is
                // marked Terminado only after both steps.
                prcHerramientas.TerminarGeneracionArchivo();
                prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT");
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                }
            }
            catch (Exception ex)
            {
                // Any failure, including a bad parameter index or date, is logged and stored as
                // the petition's Error text with the full exception. Nothing is rethrown to the
                // caller.
                UtilHG.EventoCatch(ex);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
            }
            finally
            {
                // Runs after success or failure, closing the field connection if the using block
                // did not already close it.
                if (cnBD != null && cnBD.State == ConnectionState.Open) cnBD.Close();
            }
        }

        /// <summary>
        /// Stores the request data that Ejecutar reads, then records the petition as in process
        /// under the given code.
        /// </summary>
        public void Inicializar(String ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            CterEspeciales = CterEspeciales;
            ArchivoBase = ArchivoBase;
            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;
            // Creates a fresh PeticionBD, replacing the one built in the constructor, before the
            // first status change.
            bdPeticion = new PeticionBD(Motor);
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso,  "Iniciando...");
        }
        /// <summary>
        /// Returns the Valor of the zero-based Param at iIndex under Params of the first
        /// PeticionReporte element. Cod must parse as a decimal, and an index with no Param node
        /// throws. When TipoDato is "F", Valor is parsed as a DateTime in yyyy/MM/dd form, for
        /// example "2020/01/31". Any other TipoDato returns the text itself.
        /// </summary>
        private object ResultadoParametro(int iIndex)
        {
            decimal iCodigo;
            object sValor;
            string iTipoDato;
            XmlDocument xmlRes = new XmlDocument();
            xmlRes.LoadXml(sParamXML);
            XmlNode nodeReporte = xmlRes.GetElementsByTagName("PeticionReporte")[0];
            XmlNode nodeParam = nodeReporte.SelectSingleNode("Params").SelectNodes("Param")[iIndex];
            iCodigo = decimal.Parse(nodeParam.SelectSingleNode("Cod").InnerText);
            iTipoDato = nodeParam.SelectSingleNode("TipoDato").InnerText.ToString();
            if (iTipoDato == "F") sValor = DateTime.ParseExact(nodeParam.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else sValor = nodeParam.SelectSingleNode("Valor").InnerText.ToString();
            return sValor;
        }
    }
}
