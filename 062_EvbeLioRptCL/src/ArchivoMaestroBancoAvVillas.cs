/*
 * Builds a fixed-width payroll payment text file for the bank, with one header line, one detail
 * line per employee account and a closing control line, and stores it against a report request.
 * Inicializar must run first, because it keeps the XML parameters, the request code and the two
 * flags that Ejecutar later reads. Ejecutar opens one connection and runs a header query and then
 * a detail query, whose parameter values come from ResultadoParametro by position. Every line it
 * builds goes to HerramientasReportes for writing. The request status in PeticionBD is updated at
 * each stage, and is set to error with the exception text if anything fails.
 */
#region Librerias
using System;
using System.Data;
using System.Xml;
using System.Text;

using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EvbeLio.CL.Modelo;
using EVROLIN.HG.Proceso;
#endregion

namespace EvbeLio.Rpt.CL
{
    /// <summary>
    /// Define la implementacion de la interfaz <seealso cref="IArchivosPLanos"/> que define los 
    /// archivos planos que deben implementar los motores de reportes.
    /// </summary>
    public class ArchivoMaestroBancoAvVillas : BaseBD, IArchivosPLanos
    {
        #region Variables
        /// <summary>
        /// Raw XML holding the report request parameters; ResultadoParametro parses it again on
        /// every call, so Inicializar must set it before any query runs.
        /// </summary>
        private string sParamXML = "";

        /// <summary>
        /// Writes the file lines and stores the finished file; generation is started before the
        /// first line and ended before insertion, in the order Ejecutar follows.
        /// </summary>
        private HerramientasReportes prcHerramientas;
        /// <summary>
        /// Kept as a field so the finally block in Ejecutar can close the connection if it is still
        /// open.
        /// </summary>
        private IDbConnection cnBD = null;
        private PeticionBD bdPeticion;
        private UtilHG Funcion;
        private UtilRptBD Util;
        /// <summary>
        /// Request whose status is updated at every stage and under which the finished file is
        /// inserted.
        /// </summary>
        private long CodPeticion;
        /// <summary>
        /// When true, each line passes through ReemplazarCaracteresEspeciales before it is written.
        /// </summary>
        private bool bCterEspeciales;
        /// <summary>
        /// Passed both when file generation starts and when the file is inserted.
        /// </summary>
        private bool bArchivoBase;
        #endregion

        #region Constructor
        /// <summary>
        /// Crea una nueva instancia de la clase <seealso cref="ArchivoMaestroBancoAvVillas"/>.
        /// </summary>
        /// <param name="MotorBD">Motor de base de datos</param>
        public ArchivoMaestroBancoAvVillas(Motor MotorBD)
            : base(MotorBD)
        {
            // All helpers share the same database engine that was given to the base class.
            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
            Funcion = new UtilHG();
            Util = new UtilRptBD(Motor);
        }
        #endregion


        #region IArchivosPlanos Members

        /// <summary>
        /// Ejecuta el proceso para la generación del archivo plano.
        /// </summary>
        /// <param name="o">Parámetro de Inicialización</param>
        public void Ejecutar(object o)
        {
            // The initialization argument is ignored; all input comes from what Inicializar
            // stored.
            Ejecutar();
        }

        /// <summary>
        /// Produces the whole file in one pass: header, details, control record, then it closes and
        /// inserts the file. The counters iNumeroReg and iValorPagar build up across the detail
        /// loop and feed the control record.
        /// </summary>
        public void Ejecutar()
        {
            string sTituloArchivo = "ArchivoMaestroBancoAvVillas";
            string sTipoArchivo = "ArchivoMaestroBancoAvVillas";
            string  sCtaEmpresa = "0";
            decimal iNumeroReg = 0;
            StringBuilder sbGenerarArchivo;
            decimal iValorPagar = 0;
            decimal valor=0;
            int Registro = 0;
            DateTime dFecha = DateTime.Now;

            try
            {
                sbGenerarArchivo = new StringBuilder();

                using (cnBD = Motor.CrearConnection())
                {
                    cnBD.Open();
                    prcHerramientas.inicializarGeneracionArchivo(sTituloArchivo, sTipoArchivo, bArchivoBase);

                    //Imprime el registro Enzabezado!
                    using (IDbCommand cmdComando = Motor.CrearCommand(cnBD))
                    {
                        // Looks up the company account and the company for the bank given in
                        // parameter 5, with the account type translated through AliasNumero_FRTH
                        // using the BANAVVITIPOCUEN list.
                        cmdComando.CommandText = "Select be.cuenta," + Motor.Sql.Owner() + @" AliasNumero_FRTH('BANAVVITIPOCUEN',be.tipocuenta) TIPOCUENTA , e.nitempresa, e.empresa from bancosempresa_tcl be, empresa_tpp e where be.codbanco = " + Motor.CrearParam(cmdComando, "BancoDebitar")
                                                + @" And e.codempresa= be.codempresa";
                        Motor.ValorParam(cmdComando, "BancoDebitar", this.ResultadoParametro(5));

                        using (IDataReader drReader = cmdComando.ExecuteReader())
                        {
                            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Encabezado");
                            // Only the first row is used; if none is found, no header line is
                            // written, but the details and the control line still follow.
                            if (drReader.Read())
                            {
                                sbGenerarArchivo.Clear();
                                // Header layout: type 1, company account to 17, account type,
                                // configuration 1206 (default PP), today as yyyyMMdd, company tax
                                // id to 15 with zeros, fixed 03, company name to 16, configuration
                                // 1207 to 4, fixed PPD, parameter 6 to 6, and a closing 4.
                                sbGenerarArchivo.Append("1");
                                sbGenerarArchivo.Append(Funcion.RPad(drReader.GetString(0),17, ' '));
                                sbGenerarArchivo.Append(Funcion.LPad(drReader.GetValue(1).ToString(), 1, '0'));
                                sbGenerarArchivo.Append(Motor.LeerConfiguracion(1206, "PP"));
                                sbGenerarArchivo.Append(dFecha.ToString("yyyyMMdd"));
                                sbGenerarArchivo.Append(Funcion.LPad(drReader.GetString(2), 15, '0'));
                                sbGenerarArchivo.Append("03");
                                sbGenerarArchivo.Append(Funcion.RPad(drReader.GetString(3), 16, ' '));
                                sbGenerarArchivo.Append(Funcion.LPad(Motor.LeerConfiguracion(1207, "0735"), 4, '0'));
                                sbGenerarArchivo.Append("PPD");
                                sbGenerarArchivo.Append(Funcion.LPad(this.ResultadoParametro(6).ToString(), 6, '0'));
                                sbGenerarArchivo.Append("4");
                                if (bCterEspeciales)
                                    sbGenerarArchivo = prcHerramientas.ReemplazarCaracteresEspeciales(sbGenerarArchivo);

                                prcHerramientas.EscribirLinea(sbGenerarArchivo, true, false, 0);
                            }
                        }
                    }

                    //Imprime el registro Detalle!
                    using (IDbCommand cmdComando = Motor.CrearCommand(cnBD))
                    {
                        // One row per group of employee, account and bank, with income and expense
                        // sums totalled per group. Rows are limited to company 1, the payroll in
                        // parameter 0 and cost centres starting with parameter 3. They are kept
                        // only where the scheme group, origin group and bank group from parameters
                        // 1, 2 and 4 match in the Exists clause.
                        cmdComando.CommandText =
                            @" Select e.CodEmpleado, e.NumDocumento, e.CodTipoDocumento, ev.Empleado,
                                ev.Apellido1, ev.Apellido2, ev.Nombre1, ev.Nombre2, lb.CodBanco,
                                " + Motor.Sql.Owner() + @" AliasNumero_FRTH('BANAVVITIPOCUEN',lb.TipoCuenta) TipoCuenta, 
                                lb.NumCuenta, Sum(s.SumaIngresos), Sum(s.SumaEgresos), ep.NitEmpresa, ep.DigitoVerificacion, e.Direccion, e.Telefono, ep.Empresa, ep.Direccion, ep.Telefono
                                , b.codsuperbancaria,be.cuenta, be.tipocuenta
                            From Empleado_TPP e, Empleado_VIPP ev, Vinculacion_TPP v,
                            VinculacionDet_TPP vd, LiquidacionBase_TCL lb, SumIngresosEgresos_VICL s, Banco_TH b, Empresa_TPP ep, BancosEmpresa_TCL be
                            Where vd.NumVinculacion=lb.NumVinculacion
                                And vd.VinculacionDet=lb.VinculacionDet
                                And v.NumVinculacion=lb.NumVinculacion
                                And e.CodEmpleado=v.CodEmpleado
                                And ev.CodEmpleado=e.CodEmpleado
                                And s.CodNomina=lb.CodNomina
                                And s.NumVinculacion=lb.NumVinculacion
                                And b.CodBanco=lb.CodBanco
                                And be.CodEmpresa= ep.CodEmpresa
                                And be.codbanco = lb.codbanco
                                And ep.CodEmpresa=1
                                And lb.CodNomina=" + Motor.CrearParam(cmdComando, "Liquidacion") +
                                @" And vd.CodCentroCosto LIKE concat(" + Motor.CrearParam(cmdComando, "CentroCosto") + @",'%')
                                    And Exists(
                                        Select 'X' From EsquemaGrupoDet_TCL eg,
                                        GrupoProcedenciaDet_TCL gp,BancoGrupoDet_TCL bg
                                        Where eg.CodEsquema=vd.CodEsquema
                                        And gp.CodProcedencia=s.CodProcedencia
                                        And bg.CodBanco=lb.CodBanco 
                                        And eg.CodEsquemaGrupo=" + Motor.CrearParam(cmdComando, "Esquemas") +
                                        " And gp.CodGrupoProcedencia=" + Motor.CrearParam(cmdComando, "Procedencias") +
                                        " And bg.CodBancoGrupo=" + Motor.CrearParam(cmdComando, "BancoGrupo") +
                                        ")" +
                            @" Group by e.CodEmpleado, e.NumDocumento, e.CodTipoDocumento, ev.Empleado,
                                ev.Apellido1, ev.Apellido2, ev.Nombre1, ev.Nombre2, lb.CodBanco, lb.TipoCuenta,
                                lb.NumCuenta, ep.NitEmpresa, ep.DigitoVerificacion, e.Direccion, e.Telefono, ep.Empresa, ep.Direccion, ep.Telefono
                                , b.codsuperbancaria,be.cuenta,be.tipocuenta";
                        // Parameters are read by their position in the XML Param list, so the
                        // order there must match these indices.
                        Motor.ValorParam(cmdComando, "Liquidacion", this.ResultadoParametro(0));
                        Motor.ValorParam(cmdComando, "Esquemas", this.ResultadoParametro(1));
                        Motor.ValorParam(cmdComando, "Procedencias", this.ResultadoParametro(2));
                        Motor.ValorParam(cmdComando, "CentroCosto", this.ResultadoParametro(3));
                        Motor.ValorParam(cmdComando, "BancoGrupo", this.ResultadoParametro(4));
                        

                        using (IDataReader drReader = cmdComando.ExecuteReader())
                        {
                            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle");
                            // Built once from configuration 6107 followed by 6106, and written
                            // into every detail line.
                            string nproveedor = Motor.LeerConfiguracion(6107, "") + Motor.LeerConfiguracion(6106, "");
                            while (drReader.Read())
                            {
                                sbGenerarArchivo.Clear();
                                Registro =int.Parse( Funcion.Nvl(drReader, 8, "0").ToString());
                                sCtaEmpresa = Funcion.Nvl(drReader, 10, "0").ToString();
                                iNumeroReg = iNumeroReg + 1;
                                // Net pay is column 11 minus column 12, that is income minus
                                // expenses; for example 1800000 minus 200000 gives 1600000, which
                                // is also added to the running total.
                                valor= decimal.Parse(drReader.GetValue(11).ToString()) - decimal.Parse(drReader.GetValue(12).ToString());
                                iValorPagar += valor;

                                // Detail layout: type 2, configuration 6127, the bank code from
                                // column 20, configuration 1207, document number padded with
                                // spaces to 15, document type, account number to 17, account type,
                                // full name to 22, fixed 0, amount to 18, fixed 1, and the
                                // provider text to 16.
                                sbGenerarArchivo.Append("2");
                                sbGenerarArchivo.Append(Funcion.LPad(Motor.LeerConfiguracion(6127, "0"),2,'0'));
                                sbGenerarArchivo.Append(Funcion.LPad(drReader.GetValue(20).ToString(), 4, '0'));
                                sbGenerarArchivo.Append(Funcion.LPad(Motor.LeerConfiguracion(1207, "0735"), 4, '0'));
                                sbGenerarArchivo.Append(Funcion.LPad(drReader.GetValue(1).ToString(), 15, ' '));
                                sbGenerarArchivo.Append(Funcion.LPad(drReader.GetValue(2).ToString(), 2, '0'));
                                sbGenerarArchivo.Append(Funcion.RPad(drReader.GetValue(10).ToString(), 17, ' '));
                                sbGenerarArchivo.Append(Funcion.LPad(drReader.GetValue(9).ToString(), 1, '0'));
                                sbGenerarArchivo.Append(Funcion.RPad(drReader.GetValue(3).ToString(), 22, ' '));
                                sbGenerarArchivo.Append("0");
                                // Two zeros are appended so the amount is expressed in cents: a
                                // net of 1600000 becomes the text 160000000 before padding to 18.
                                sbGenerarArchivo.Append(Funcion.LPad(valor.ToString()+"00", 18, '0'));
                                sbGenerarArchivo.Append("1");
                                sbGenerarArchivo.Append(Funcion.RPad(nproveedor, 16, ' '));
                                
                                if (bCterEspeciales)
                                    sbGenerarArchivo = prcHerramientas.ReemplazarCaracteresEspeciales(sbGenerarArchivo);

                                // Receives the current row before the line is written, so the
                                // reader must still be positioned on it.
                                prcHerramientas.GenerarNodoGuia(drReader);
                                prcHerramientas.EscribirLinea(sbGenerarArchivo, true, false, 0);
                            }
                        }
                    }
 
                    //Imprime el registro del control.
                    iValorPagar=decimal.Parse(iValorPagar.ToString()+"00");
                    sbGenerarArchivo.Clear();
                    sbGenerarArchivo.Append("4");
                    // With 3 details this gives 00000003, and the total above becomes
                    // 000000000250000000; PadLeft adds characters only and never shortens a longer
                    // value.
                    sbGenerarArchivo.Append(iNumeroReg.ToString().PadLeft(8,'0'));
                    sbGenerarArchivo.Append(iValorPagar.ToString().PadLeft(18,'0'));
                    if (bCterEspeciales)
                        sbGenerarArchivo = prcHerramientas.ReemplazarCaracteresEspeciales(sbGenerarArchivo);
                    prcHerramientas.EscribirLinea(sbGenerarArchivo, true, false, 0);
                    
                    // The file is closed before it is inserted, and the Terminado state is set
                    // only after the insertion returns.
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Termina Generacion de Archivo");
                    prcHerramientas.TerminarGeneracionArchivo();
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Inserta Archivo");
                    prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT", null);
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                }
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                // The exception is not rethrown; the request is marked as error with the full
                // exception text.
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
            }
            finally
            {
                if (cnBD != null && cnBD.State == ConnectionState.Open)
                    cnBD.Close();
            }
        }

        #endregion

        /// <summary>
        /// Stores the inputs that Ejecutar depends on and marks the request as starting, so it must
        /// be called before Ejecutar. The PeticionBD created in the constructor is replaced by a
        /// new one on the same engine.
        /// </summary>
        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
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
        /// Returns the value of the Param at position iIndex under PeticionReporte/Params of the
        /// stored XML, parsing the document again each time. Values of type F are parsed as
        /// yyyy/MM/dd dates, and all others are returned as strings. The Cod element must hold a
        /// number or decimal.Parse throws. An index past the last Param gives a null node and a
        /// NullReferenceException, which Ejecutar catches.
        /// </summary>
        private object ResultadoParametro(int iIndex)
        {
            decimal lCodigoParametro = 0;
            object oValor = null;
            XmlDocument xmlParamRecibido = new XmlDocument();
            xmlParamRecibido.LoadXml(sParamXML);
            XmlNode xmlPeticionReporte = xmlParamRecibido.GetElementsByTagName("PeticionReporte")[0];
            XmlNode xmlParametro = xmlPeticionReporte.SelectSingleNode("Params").SelectNodes("Param")[iIndex];
            lCodigoParametro = decimal.Parse(xmlParametro.SelectSingleNode("Cod").InnerText);
            string TipoDato = xmlParametro.SelectSingleNode("TipoDato").InnerText.ToString();
            if (TipoDato == "F")
                oValor = DateTime.ParseExact(xmlParametro.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                oValor = xmlParametro.SelectSingleNode("Valor").InnerText.ToString();
            return oValor;
        }
    }
}
